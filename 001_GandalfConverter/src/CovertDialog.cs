/*
 * Converts a .gnd text file in place from the 2009 or 2011 layout, after first copying it to a
 * ".old" backup. The source version either arrives as a constructor argument, which hides the
 * version picker and closes the dialog after one run, or comes from the combo box. The 2011 path
 * rewrites the line above each "subitem_status = 1" line, and the 2009 path adds [SubItem] blocks
 * and unit lines. Every edit goes through InsertLineInFile, which rereads and rewrites the whole
 * file. Each pass therefore either edits from the bottom up or keeps the line count unchanged, so
 * positions recorded earlier stay valid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GandalfConverter
{
    public partial class CovertDialog : Form
    {
        /// <summary>
        /// Source version, either "2009" or "2011" from the combo; any other argument value reaches
        /// the error message in button_Convert_Click.
        /// </summary>
        string _version = "";
        string _default_title = "Convert GND file from version XXX to version 2012";
        /// <summary>
        /// Set only when the version came from the constructor argument.
        /// </summary>
        bool _autoclose = false;

        public CovertDialog(string fromversion)
        {
            InitializeComponent();

            if(fromversion.Length > 0)
            {
                label_VER.Visible = false;
                combo_VER.Visible = false;

                _version = fromversion;
                this.Text = _default_title.Replace("XXX", _version);
                _autoclose = true;
            }
            else
            {
                // Setting index 1 raises combo_VER_SelectedIndexChanged, which InitializeComponent
                // has already wired, so _version starts as "2011" and the title is filled in.
                combo_VER.SelectedIndex = 1;
            }
            
        }
        /// <summary>
        /// Collects every line directly above a line whose trimmed text starts with "subitem_status
        /// = 1". It then replaces each collected line with its first value inverted and its second
        /// negated. Each replacement swaps one line for one line, so the order in which the
        /// positions are used does not matter.
        /// </summary>
        private void convert2011()
        {
            Dictionary<int, string> rows2Swap = new Dictionary<int, string>();

            StreamReader reader = new StreamReader(txb_File.Text, Encoding.Default);
            int i=0;
            string line, prevline = "";

            line = reader.ReadLine();
            i++;
            while (line != null)
            {
                try
                {
                    if(line.Trim().StartsWith("subitem_status = 1"))
                    {
                        // i is the 1-based number of the current line, so the key i - 1 is
                        // prevline's 1-based number. A status line on the very first line stores
                        // an empty prevline, which then fails to parse and is reported.
                        rows2Swap.Add(i - 1, prevline);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
                prevline = line;
                line = reader.ReadLine();
                i++;
            }

            reader.Close();

            foreach (KeyValuePair<int, string> kvpair in rows2Swap)
            {
                try
                {
                    int p1, p2, p3, l2;
                    string val2, valnew;

                    // value
                    p1 = kvpair.Value.IndexOf('=');
                    // The value starts two characters after '=' and ends at the next comma, which
                    // assumes "= " and ", " spacing. For "a = 0.5, 10, b": p1 = 2, p2 = 7, l2 = 3,
                    // so val2 = "0.5".
                    p2 = kvpair.Value.IndexOf(',', p1 + 1);
                    l2 = p2 - p1 - 2;
                    val2 = kvpair.Value.Substring(p1+2, l2);
                    double d = double.Parse(val2, CultureInfo.InvariantCulture);
                    // Zero has no reciprocal, so such a line is left unchanged.
                    if (d == 0) continue;
                    // In the example, 0.5 becomes 2.
                    d = Math.Round(1 / d, 4);

                    // offset
                    p2 = kvpair.Value.IndexOf(',', p2 + 1);
                    // The offset starts after the value and its ", " (p1 + l2 + 4) and runs to the
                    // following comma. In the example p2 = 11 and p3 = 2, so val2 = "10", which is
                    // negated to -10.
                    p3 = p2 - (p1 + l2 + 4);
                    val2 = kvpair.Value.Substring(p1+l2+4, p3);
                    double d1 = double.Parse(val2, CultureInfo.InvariantCulture);
                    d1 *= -1;

                    // creating new subitem
                    valnew = kvpair.Value;
                    // The offset lies further right, so replacing it first leaves p1 + 2 and l2
                    // still pointing at the value; the example becomes "a = 2, -10, b".
                    valnew = valnew.Remove(p1 + l2 + 4, p3);
                    // ToString follows the current culture, so a decimal comma is turned back into
                    // a point.
                    valnew = valnew.Insert(p1 + l2 + 4, d1.ToString().Replace(',', '.'));
                    valnew = valnew.Remove(p1 + 2, l2);
                    valnew = valnew.Insert(p1 + 2, d.ToString().Replace(',', '.'));
                    valnew += "\n";

                    // Key - 1 is the 0-based index of the collected line, and rewriteExisting
                    // drops the old copy; the trailing "\n" stands in for that line's break.
                    InsertLineInFile(txb_File.Text, valnew, kvpair.Key - 1, true);

                    
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }

        /// <summary>
        /// Walks the items after "[Items]" and reads each item's info name, its units and the third
        /// item_values entry. It then checks whether any [SubItem] before "EndSect  // Item"
        /// already uses those units. Each item without such a subitem becomes a SubItem record; the
        /// records are written back, and then a unit_name line is added below every matching "item
        /// = '...'" line. A parse failure throws out of this method to the click handler.
        /// </summary>
        private void convert2009()
        {
            List<SubItem> extensions = new List<SubItem>();

            StreamReader reader = new StreamReader(txb_File.Text, Encoding.Default);
            int i = 0;
            string line = reader.ReadLine();
            i++;

            try
            {
                // skip starting rows
                while (line != null && line.Trim() != "[Items]")
                {
                    line = reader.ReadLine();
                    i++;
                }

                line = reader.ReadLine();
                i++;

                // Each outer pass reads forward to the next units line, so other item lines before
                // it are passed over.
                while (line != null && line.Trim() != "[Item]")
                {
                    line = reader.ReadLine();
                    i++;
                }

                while (line != null)
                {
                    string units = "";
                    string info_p1 = "";
                    string subitem_p4 = "";
                    int seek4InsertItemRows = 0;

                    line = reader.ReadLine();
                    i++;
                    while (line != null && line.Trim().StartsWith("units = '") == false)
                    {
                        if(line.Trim().StartsWith("info = '"))
                        {
                            // The name lies between the quote at index 7 of the trimmed line and
                            // the next quote; units below use index 8 the same way.
                            int p1 = line.Trim().IndexOf('\'', 8);
                            info_p1 = line.Trim().Substring(8, p1 - 8);        // angle[deg]
                        }

                        line = reader.ReadLine();
                        i++;
                    }
                    if (line != null)
                    {
                        bool unitsequalsinproject = false;
                        int existing_subitem_startpos = 0;
                        int existing_subitem_endpos = 0;

                        int p2 = line.Trim().IndexOf('\'', 9);
                        units = line.Trim().Substring(9, p2 - 9);           // deg

                        line = reader.ReadLine();
                        i++;

                        // If the line after units is not item_values, scanning stops for the rest
                        // of the file.
                        if (line.Trim().StartsWith("item_values = "))
                        {
                            // "item_values = -5.000000, -400.000000, 0.001000"

                            // value1
                            int p1, p3;
                            // Entries are taken as separated by ", ". Only the third is kept, as
                            // the scaling value, and it must be followed by another comma.
                            p1 = line.Trim().IndexOf(',', 14);
                            string item_values_p1 = line.Trim().Substring(14, p1 - 14);
                            // value2
                            p2 = line.Trim().IndexOf(',', p1 + 1);
                            string item_values_p2 = line.Trim().Substring(p1 + 2, p2 - p1 - 2);
                            // value3
                            p3 = line.Trim().IndexOf(',', p2 + 1);
                            subitem_p4 = line.Trim().Substring(p2 + 2, p3 - p2 - 2);

                            // i is the item_values line's 1-based number; used as a 0-based
                            // position, it puts the new item rows directly below that line.
                            seek4InsertItemRows = i;
                        
                            // searching of units definition
                            int prevline_seek = 0;
                            string searchstring;
                            // The end marker is matched with two spaces.
                            while (line != null && line.Trim() != "EndSect  // Item")
                            {
                                if(line.Trim().StartsWith("[SubItem]"))
                                {
                                    prevline_seek = i;
                                }
                                line = reader.ReadLine();
                                i++;

                                searchstring = "units = '" + units + "'";
                                if(line.Trim().StartsWith(searchstring))
                                {
                                    unitsequalsinproject = true;
                                    existing_subitem_startpos = prevline_seek;
                                }
                                if(line.Trim().StartsWith("EndSect  // SubItem"))
                                {
                                    if(unitsequalsinproject && existing_subitem_endpos == 0)
                                       existing_subitem_endpos = i;

                                }
                            }

                            // storing subitem
                            if(unitsequalsinproject == false)
                            {
                                // i is now the end marker's 1-based number, so i - 1 is its
                                // 0-based index and the block goes just above it.
                                SubItem s = new SubItem(txb_File.Text, i - 1, seek4InsertItemRows, info_p1);
                                s._units = units;
                                s._subitem_values_p4 = subitem_p4;

                                if (unitsequalsinproject)
                                {
                                    s._existing_subitem_start_pos = existing_subitem_startpos;
                                    s._existing_subitem_end_pos = existing_subitem_endpos;
                                }

                                // Prepending keeps the list in descending file order, so each
                                // record is written before any record above it and does not shift
                                // their positions.
                                extensions.Insert(0, s);
                            }
                        
                        }
                        else
                        {
                            break;
                        }
                   
                    }
                    if (line == null) break;
                }
            }
            finally
            {
                reader.Close();
            }


            foreach (SubItem s in extensions)
            {
                s.write2File();
            }


            // --------------------------------
            // new lines in profile defintions

            string unit_line_prefix = "               ";
            // Maps the 1-based numbers of matching "item = '...'" lines to unit_name lines; used
            // as 0-based positions, each insert lands just below its match.
            Dictionary<int, string> prodefdic = new Dictionary<int, string>();
            foreach (SubItem s in extensions)
            {
                try
                {
                    i = 0;
                    string searchstring = String.Format("item = '{0}'", s._info_p1);
                    string changestring = String.Format("{0}unit_name = '{1}'\n", unit_line_prefix, s._info_p1);

                    // The file is rescanned after all blocks were written, so the numbers reflect
                    // the new layout. If two records share a name, Add throws on the repeated
                    // line, the error is shown, and the rest of that record's scan is skipped.
                    using (StreamReader reader2 = new StreamReader(txb_File.Text, Encoding.Default))
                    {
                        line = reader2.ReadLine();
                        i++;
                        while (line != null)
                        {
                            if (line.Trim().StartsWith(searchstring))
                            {
                                prodefdic.Add(i, changestring);
                            }
                            line = reader2.ReadLine();
                            i++;
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }


            // writing from the behind side
            foreach (KeyValuePair<int,string> kvpair in prodefdic.OrderByDescending(kvpair => kvpair.Key))
            {
                try
                {
                    InsertLineInFile(txb_File.Text, kvpair.Value, kvpair.Key, false);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }
            
        }

        void button_Convert_Click(object sender, EventArgs e)
        {
            // An empty path does nothing: no backup, no message.
            if (txb_File.Text.Length == 0) return;
            try
            {
                 // An existing backup is overwritten.
                 System.IO.File.Copy(txb_File.Text, txb_File.Text + ".old", true);
                 System.Threading.Thread.Sleep(500);

                if (_version == "2009")
                {
                    convert2009();
                }
                else if (_version == "2011")
                {
                    convert2011();
                }
                else
                {
                    MessageBox.Show("Incorrect input parameter (GND version).");
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            // Shown even after an error, since every exception above is caught.
            MessageBox.Show("Finished.");
            if (_autoclose)
            {
                this.Close();
            }
            
        }

        /// <summary>
        /// Reads every line, truncates the file and writes it back, with text placed before the
        /// 0-based line at position, or over it when rewriteExisting is true. Text is written as
        /// given, so callers supply its line breaks. Position 0 inserts at the top, and a position
        /// past the line count throws inside the first loop.
        /// </summary>
        public static void InsertLineInFile(string path, string text, int position, bool rewriteExisting)
        {
            string[] existing_lines = File.ReadAllLines(path, Encoding.Default);

            using (StreamWriter writer = new StreamWriter(path, false, Encoding.Default))
            {
                // we write all previous lines (begining)
                for (int i = 0; i < position; i++)
                {
                    writer.WriteLine(existing_lines[i]);
                }

                writer.Write(text);

                // Skipping existing_lines[position] turns the insert into a replacement.
                if (rewriteExisting) // to rewrite existing line
                    position++;
                // we wirte all following lines
                for (int i = position; i < existing_lines.Length; i++)
                {
                    writer.WriteLine(existing_lines[i]);
                }
            }

            System.Threading.Thread.Sleep(100);
        }

        // ********************************************************************
        public class SubItem
        {
            /// <summary>
            /// Each SubItem holds one subitem that convert2009 found missing, together with two
            /// 0-based insert positions in the file; the caller sets only the name, units and
            /// scaling, and the other fields keep these defaults.
            /// </summary>
            string _filepath;
            /// <summary>
            /// 0-based line just above the item's end marker, where the [SubItem] block goes.
            /// </summary>
            long _seek4InsertSubitem;
            /// <summary>
            /// 0-based line just below item_values, where item_defunit and item_status go.
            /// </summary>
            long _seek4InsertItemRows;
            
            public string _info_p1;             // name of unit
            string _info_p2 = "false";          // timedep?
            string _info_p3 = "false";          // quaity data?
            string _info_p4 = "true";           // existance?  -(1 - true, 0 - false) -> [0,1]
            public string _units = "-";         // unit
            string _subitem_values_p1 = "1";    // timedependent order
            string _subitem_values_p2 = "0";    // hidden [0,5]
            string _subitem_values_p3 = "false";// none
            public string _subitem_values_p4 = "0";    // scaling    0 = 10^0  1 = 10   2 = 100;

            public int _existing_subitem_start_pos;
            public int _existing_subitem_end_pos;

            public SubItem(string filepath, long seek4InsertSubitem, long seek4InsertItemRows, string info_p1)
            {
                _filepath = filepath;
                _seek4InsertSubitem = seek4InsertSubitem;
                _seek4InsertItemRows = seek4InsertItemRows;
                _info_p1 = info_p1;
            }

            /// <summary>
            /// The block lies below the item rows, so inserting it first leaves the item row
            /// position valid. The leading "\n" adds a blank line before the block, and errors are
            /// shown, not rethrown.
            /// </summary>
            public void write2File()
            {
                try
                {
                    string tabulator = "         ";
                    string text = "";

                    text += String.Format("\n{0}[SubItem]", tabulator);
                    text += String.Format("\n{0} info = '{1}', {2}, {3}, {4}", tabulator, _info_p1, _info_p2, _info_p3, _info_p4);
                    text += String.Format("\n{0} units = '{1}'", tabulator, _units);
                    text += String.Format("\n{0} subitem_values = {1}, {2}, {3}, {4}", tabulator, _subitem_values_p1, _subitem_values_p2, _subitem_values_p3, _subitem_values_p4);
                    text += String.Format("\n{0} subitem_status  = 0", tabulator);
                    text += String.Format("\n{0}EndSect // SubItem", tabulator);
                    text += "\n";

                    string toEditItem = "";
                    toEditItem += String.Format("{0}item_defunit = '{1}'", tabulator, _info_p1);
                    toEditItem += String.Format("\n{0}item_status  = 0\n", tabulator);

                    // writing
                    InsertLineInFile(_filepath, text, (int)_seek4InsertSubitem, false);
                    InsertLineInFile(_filepath, toEditItem, (int)_seek4InsertItemRows, false);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Gandalf data file (*.gnd)|*.gnd";

            // Only an existing file can be picked; cancelling keeps the current path.
            ofd.CheckFileExists = true;
            

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                txb_File.Text = ofd.FileName;
            }
        }

        /// <summary>
        /// Runs when the constructor selects index 1 and on each user pick; the item's text sets
        /// both _version and the title.
        /// </summary>
        private void combo_VER_SelectedIndexChanged(object sender, EventArgs e)
        {
            _version = combo_VER.GetItemText(combo_VER.Items[combo_VER.SelectedIndex]);
            this.Text = _default_title.Replace("XXX", _version);
        }
    }
}
