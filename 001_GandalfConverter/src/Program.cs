/*
 * Starts the conversion dialog, passing the first command-line argument as the source version.
 */
using System;
using System.Windows.Forms;

namespace GandalfConverter
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // An empty version makes the dialog show its version picker; a given one hides it and
            // closes after conversion.
            String version = "";
            if(args.Length >0)
            {
                version = args[0];
            }
            Application.Run(new CovertDialog(version));
        }
    }
}
