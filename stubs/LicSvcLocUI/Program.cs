// Stand-in for the License Administrator (LicSvcLocUI.exe), the separate program that LicSys's
// "Open License Administrator" menu item starts. It only opens a window that says what it is:
// no licence logic, and it writes nothing.
using System;
using System.Windows.Forms;

namespace LicSvcLocUI {
    static class Program {
        [STAThread]
        static void Main() {
            Application.Run(new Form { Text = "License Administrator (stand-in)" });
        }
    }
}
