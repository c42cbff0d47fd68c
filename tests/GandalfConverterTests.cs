/*
 * Tests drive the GND converter dialog without a user. Each conversion test writes the input to a
 * temporary file, puts its path into the dialog's private file box and calls the private
 * per-version conversion method through reflection. It then compares the rewritten file line by
 * line, and the file is deleted even if the conversion throws.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GandalfConverter;
using Xunit;

// WinForms under Mono wants its forms on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GandalfConverterTests
{
    /// <summary>
    /// GetField returns null for a misspelt field name, so a wrong name fails here with a
    /// NullReferenceException rather than a clear message.
    /// </summary>
    static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    // Runs the version's private conversion on a file typed into the dialog's box, as the Convert
    // button does before its closing MessageBox.
    static string[] Convert(string version, string content)
    {
        string path = Path.GetTempFileName();
        try
        {
            // Verbatim literals carry the source file's line endings, so CRLF is folded to LF to
            // give the conversion the same input however the tests were checked out.
            File.WriteAllText(path, content.Replace("\r\n", "\n"));
            using (var dialog = new CovertDialog(version))
            {
                ((TextBox)Field(dialog, "txb_File")).Text = path;
                // The method takes no arguments: it reads the path from txb_File and rewrites that
                // file in place, which is why the result is read back from path.
                typeof(CovertDialog).GetMethod("convert" + version, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
            }
            return File.ReadAllLines(path);
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void StartWithoutVersionShowsSelectorWith2011AndWithVersionHidesIt()
    {
        using (var dialog = new CovertDialog(""))
        {
            // Show is needed because a WinForms control reports Visible as false while its form is
            // not shown, which would make the combo check meaningless.
            dialog.Show();
            // An empty version falls back to 2011 in the title and leaves the version selector
            // visible.
            Assert.Equal("Convert GND file from version 2011 to version 2012", dialog.Text);
            Assert.True(((ComboBox)Field(dialog, "combo_VER")).Visible);
        }
        using (var dialog = new CovertDialog("2009"))
        {
            dialog.Show();
            Assert.Equal("Convert GND file from version 2009 to version 2012", dialog.Text);
            Assert.False(((ComboBox)Field(dialog, "combo_VER")).Visible);
        }
    }

    [Fact]
    public void Convert2011InvertsAndNegatesOnlyActiveNonZeroSubitems()
    {
        var lines = Convert("2011", @"[Items]
   subitem_values = 3, 5, 0, 1
   subitem_status = 1
   subitem_values = 4, 2, 0, 1
   subitem_status = 0
   subitem_values = 0, 7, 0, 1
   subitem_status = 1
   other = 1, 2, 3
");
        // Only the active line with a non-zero first value changes: 3 becomes 1/3, written to four
        // places as 0.3333, and 5 becomes -5. The inactive line, the active line starting with 0
        // and the unrelated key stay as written.
        Assert.Equal(new[] {
            "[Items]",
            "   subitem_values = 0.3333, -5, 0, 1",
            "   subitem_status = 1",
            "   subitem_values = 4, 2, 0, 1",
            "   subitem_status = 0",
            "   subitem_values = 0, 7, 0, 1",
            "   subitem_status = 1",
            "   other = 1, 2, 3" }, lines);

        // The file's points stay decimal points under a comma culture.
        var culture = Thread.CurrentThread.CurrentCulture;
        // German culture writes decimals with a comma, yet 1/2.5 must come out as 0.4 and the
        // negated value as -1.5.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try { lines = Convert("2011", "[Items]\n   subitem_values = 2.5, 1.5, 0, 1\n   subitem_status = 1\n"); }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
        Assert.Equal("   subitem_values = 0.4, -1.5, 0, 1", lines[1]);
    }

    [Fact]
    public void Convert2009AddsSubItemsOnlyToItemsWithoutTheirUnits()
    {
        var lines = Convert("2009", @"[Header]
   version = 2009
[Items]
   [Item]
      info = 'angle', x
      units = 'deg'
      item_values = -5.0, -400.0, 0.001, 1
   EndSect  // Item
   [Item]
      info = 'speed', x
      units = 'm/s'
      item_values = 1, 2, 3, 4
      [SubItem]
         units = 'm/s'
      EndSect  // SubItem
   EndSect  // Item
   [Item]
      info = 'temp', x
      units = 'C'
      item_values = 1, 2, 7, 4
   EndSect  // Item
EndSect  // Items
[Profiles]
   item = 'angle'
   item = 'speed'
   item = 'temp'
");
        // Inserted lines use a fixed nine-space indent, unlike the six spaces of the surrounding
        // item.
        string t = "         ";
        // 'angle' and 'temp' have no SubItem, so each gains item_defunit, item_status, a blank
        // line and a SubItem. That SubItem repeats the item name and units and ends with the third
        // item value (0.001, 7). 'speed' already has a SubItem and is untouched, and only
        // converted items gain a Profiles unit_name line.
        Assert.Equal(new[] {
            "[Header]",
            "   version = 2009",
            "[Items]",
            "   [Item]",
            "      info = 'angle', x",
            "      units = 'deg'",
            "      item_values = -5.0, -400.0, 0.001, 1",
            t + "item_defunit = 'angle'",
            t + "item_status  = 0",
            "",
            t + "[SubItem]",
            t + " info = 'angle', false, false, true",
            t + " units = 'deg'",
            t + " subitem_values = 1, 0, false, 0.001",
            t + " subitem_status  = 0",
            t + "EndSect // SubItem",
            "   EndSect  // Item",
            "   [Item]",
            "      info = 'speed', x",
            "      units = 'm/s'",
            "      item_values = 1, 2, 3, 4",
            "      [SubItem]",
            "         units = 'm/s'",
            "      EndSect  // SubItem",
            "   EndSect  // Item",
            "   [Item]",
            "      info = 'temp', x",
            "      units = 'C'",
            "      item_values = 1, 2, 7, 4",
            t + "item_defunit = 'temp'",
            t + "item_status  = 0",
            "",
            t + "[SubItem]",
            t + " info = 'temp', false, false, true",
            t + " units = 'C'",
            t + " subitem_values = 1, 0, false, 7",
            t + " subitem_status  = 0",
            t + "EndSect // SubItem",
            "   EndSect  // Item",
            "EndSect  // Items",
            "[Profiles]",
            "   item = 'angle'",
            "               unit_name = 'angle'",
            "   item = 'speed'",
            "   item = 'temp'",
            "               unit_name = 'temp'" }, lines);
    }
}
