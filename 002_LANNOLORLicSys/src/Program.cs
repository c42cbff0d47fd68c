/*
 * Shows a tray icon with a menu that either starts the license administrator from the startup
 * folder or exits, then runs a message loop without showing any form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LANNOLOR.LicSys {
    internal static class Program {
        [STAThread]
        static void Main() {

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string binPath = Application.StartupPath;


            var form = new frmProjectNotify();
            using (var notifyIcon = form.notifyIconProject) {
                    notifyIcon.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                    notifyIcon.ContextMenu = new ContextMenu(new[] {
                        new MenuItem("Open License Administrator", (s, e) => System.Diagnostics.Process.Start(binPath + @"\LicSvcLocUI.exe")),
                        new MenuItem("Exit", (s, e) => Application.Exit())
                    });

                notifyIcon.Visible = true;
                // Run without a form returns once Exit is chosen from the menu; the icon is hidden
                // afterwards so that it leaves the tray.
                Application.Run();
                notifyIcon.Visible = false;
            }
        }
    }
}
