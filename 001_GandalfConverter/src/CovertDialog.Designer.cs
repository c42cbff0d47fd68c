namespace GandalfConverter
{
    partial class CovertDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txb_File = new System.Windows.Forms.TextBox();
            this.button_Convert = new System.Windows.Forms.Button();
            this.button_Browse = new System.Windows.Forms.Button();
            this.label_VER = new System.Windows.Forms.Label();
            this.combo_VER = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "GND file:";
            // 
            // txb_File
            // 
            this.txb_File.Location = new System.Drawing.Point(85, 33);
            this.txb_File.Name = "txb_File";
            this.txb_File.Size = new System.Drawing.Size(287, 20);
            this.txb_File.TabIndex = 1;
            // 
            // button_Convert
            // 
            this.button_Convert.Location = new System.Drawing.Point(402, 31);
            this.button_Convert.Name = "button_Convert";
            this.button_Convert.Size = new System.Drawing.Size(75, 23);
            this.button_Convert.TabIndex = 2;
            this.button_Convert.Text = "Convert";
            this.button_Convert.UseVisualStyleBackColor = true;
            this.button_Convert.Click += new System.EventHandler(this.button_Convert_Click);
            // 
            // button_Browse
            // 
            this.button_Browse.Location = new System.Drawing.Point(374, 31);
            this.button_Browse.Name = "button_Browse";
            this.button_Browse.Size = new System.Drawing.Size(24, 23);
            this.button_Browse.TabIndex = 3;
            this.button_Browse.Text = "...";
            this.button_Browse.UseVisualStyleBackColor = true;
            this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
            // 
            // label_VER
            // 
            this.label_VER.AutoSize = true;
            this.label_VER.Location = new System.Drawing.Point(12, 13);
            this.label_VER.Name = "label_VER";
            this.label_VER.Size = new System.Drawing.Size(70, 13);
            this.label_VER.TabIndex = 4;
            this.label_VER.Text = "From version:";
            // 
            // combo_VER
            // 
            this.combo_VER.FormattingEnabled = true;
            this.combo_VER.Items.AddRange(new object[] {
            "2009",
            "2011"});
            this.combo_VER.Location = new System.Drawing.Point(85, 9);
            this.combo_VER.Name = "combo_VER";
            this.combo_VER.Size = new System.Drawing.Size(88, 21);
            this.combo_VER.TabIndex = 5;
            this.combo_VER.SelectedIndexChanged += new System.EventHandler(this.combo_VER_SelectedIndexChanged);
            // 
            // CovertDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 75);
            this.Controls.Add(this.combo_VER);
            this.Controls.Add(this.label_VER);
            this.Controls.Add(this.button_Browse);
            this.Controls.Add(this.button_Convert);
            this.Controls.Add(this.txb_File);
            this.Controls.Add(this.label1);
            this.Name = "CovertDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txb_File;
        private System.Windows.Forms.Button button_Convert;
        private System.Windows.Forms.Button button_Browse;
        private System.Windows.Forms.Label label_VER;
        private System.Windows.Forms.ComboBox combo_VER;
    }
}
