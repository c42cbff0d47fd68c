/*
 * Polls once a second for a requestTime marker file in the common application data folder; if that
 * file was created within the last 1.2 seconds, it reads SelectedProject from LicSvcLoc.xml beside
 * it and shows that value in a balloon on the tray icon. Program uses the form only for its icon
 * and timer.
 */
using System;
using System.Windows.Forms;

namespace LANNOLOR.LicSys {
    public class frmProjectNotify : Form {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer requestTimer;
        public System.Windows.Forms.NotifyIcon notifyIconProject;

        public frmProjectNotify() {
            InitializeComponent();
        }

        private void requestTimer_Tick(object sender, EventArgs e) {
            checkfileDate();
            requestTimer.Enabled = true;
        }

        void checkfileDate() {
            string cmnAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string cmndir = cmnAppData + @"\LANNOLOR\LicSys\";
            string fname = cmndir + "requestTime";

            if (System.IO.File.Exists(fname)) {
                DateTime fdate = System.IO.File.GetCreationTimeUtc(fname);
                TimeSpan dif = DateTime.UtcNow - fdate;

                // The 1.2-second window is just over the 1-second tick, so one file creation
                // normally gives one balloon: a file created 0.5 s before a tick is shown, and it
                // is 1.5 s old by the next tick.
                if (dif < TimeSpan.FromSeconds(1.2)) {
                    string xmlLocFilename = cmndir + "LicSvcLoc.xml";
                    if (System.IO.File.Exists(xmlLocFilename)) {
                        LicXmlFile LicSvcLocFile = new LicXmlFile(xmlLocFilename, false);
                        // 'empty' is shown when the root has no SelectedProject child.
                        string requestId = LicSvcLocFile.GetElementValue("SelectedProject", "empty");
                        notifyIconProject.BalloonTipText = requestId;
                    }
                    else {
                        notifyIconProject.BalloonTipText = "error";
                    }
                    notifyIconProject.ShowBalloonTip(2000); // close after 2 sec;
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProjectNotify));
            this.requestTimer = new System.Windows.Forms.Timer(this.components);
            this.notifyIconProject = new System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            //
            // requestTimer
            //
            this.requestTimer.Enabled = true;
            this.requestTimer.Interval = 1000;
            this.requestTimer.Tick += new System.EventHandler(this.requestTimer_Tick);
            //
            // notifyIconProject
            //
            this.notifyIconProject.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIconProject.BalloonTipTitle = "License request logged with ID:..  ";
            this.notifyIconProject.Text = "LANNOLOR License Administration";
            this.notifyIconProject.Visible = true;
            //
            // frmProjectNotify
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmProjectNotify";
            this.Text = "LANNOLOR License Project Logging";
            this.ResumeLayout(false);
        }
    }
}
