/*
 * A settings dialog whose getters read the controls' current state on each call, so Form1 always
 * sees the latest input without any copying. The OK button sets DialogResult, which closes the
 * modal dialog, only when same-folder output is checked or the folder box has text. Otherwise it
 * shows a message and leaves the dialog open. The browse button opens the folder picker at the
 * folder already typed and copies the choice back only when the user confirms it.
 */
using System;
using System.Windows.Forms;

namespace WinViCo
{
    /// <summary>
    /// Program settings: extra ffmpeg options, the output folder and the encoder console. Form1
    /// creates it once, so the values are kept for the session.
    /// </summary>
    public class WinFfmpegCfg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbOptions;
        private System.Windows.Forms.CheckBox cbSameDir;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbOutDir;
        private System.Windows.Forms.Button buSelectDir;
        private System.Windows.Forms.CheckBox cbDosBox;
        private System.Windows.Forms.Button buOK;
        private System.Windows.Forms.FolderBrowserDialog fbOutDir;

        public WinFfmpegCfg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Form1 puts this string straight between the quoted source and destination, so it
        /// carries a space on both sides.
        /// </summary>
        public String GetVideoOption()
        {
            // Input made only of spaces counts as empty. The single space returned then still
            // keeps the two quoted paths apart.
            if (tbOptions.Text.Trim().Length == 0)
            {
                return " ";
            }
            // For example, "  -s 320x240 " becomes " -s 320x240 ".
            return " " + tbOptions.Text.Trim() + " ";
        }

        public bool UseSameDir()
        {
            return cbSameDir.Checked;
        }

        public String GetSelectedPath()
        {
            // The text is returned exactly as typed: it is not checked to exist and is empty if no
            // folder was ever set.
            return tbOutDir.Text;
        }

        public bool ShowToolDosBox()
        {
            return cbDosBox.Checked;
        }

        #region Vom Windows Form-Designer generierter Code
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbOptions = new System.Windows.Forms.TextBox();
            this.cbSameDir = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOutDir = new System.Windows.Forms.TextBox();
            this.buSelectDir = new System.Windows.Forms.Button();
            this.cbDosBox = new System.Windows.Forms.CheckBox();
            this.buOK = new System.Windows.Forms.Button();
            this.fbOutDir = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(320, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Additional ffmpeg options (e.g. -s 320x240)";
            // 
            // tbOptions
            // 
            this.tbOptions.Location = new System.Drawing.Point(16, 40);
            this.tbOptions.Name = "tbOptions";
            this.tbOptions.Size = new System.Drawing.Size(320, 20);
            this.tbOptions.TabIndex = 1;
            // 
            // cbSameDir
            // 
            this.cbSameDir.Checked = true;
            this.cbSameDir.Location = new System.Drawing.Point(16, 72);
            this.cbSameDir.Name = "cbSameDir";
            this.cbSameDir.Size = new System.Drawing.Size(320, 24);
            this.cbSameDir.TabIndex = 2;
            this.cbSameDir.Text = "Output into the source file's folder";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 104);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(320, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Output folder";
            // 
            // tbOutDir
            // 
            this.tbOutDir.Location = new System.Drawing.Point(16, 128);
            this.tbOutDir.Name = "tbOutDir";
            this.tbOutDir.Size = new System.Drawing.Size(280, 20);
            this.tbOutDir.TabIndex = 4;
            // 
            // buSelectDir
            // 
            this.buSelectDir.Location = new System.Drawing.Point(304, 127);
            this.buSelectDir.Name = "buSelectDir";
            this.buSelectDir.Size = new System.Drawing.Size(32, 23);
            this.buSelectDir.TabIndex = 5;
            this.buSelectDir.Text = "...";
            this.buSelectDir.Click += new System.EventHandler(this.buSelectDir_Click);
            // 
            // cbDosBox
            // 
            this.cbDosBox.Location = new System.Drawing.Point(16, 160);
            this.cbDosBox.Name = "cbDosBox";
            this.cbDosBox.Size = new System.Drawing.Size(320, 24);
            this.cbDosBox.TabIndex = 6;
            this.cbDosBox.Text = "Show the encoder's DOS box";
            // 
            // buOK
            // 
            this.buOK.Location = new System.Drawing.Point(136, 200);
            this.buOK.Name = "buOK";
            this.buOK.Size = new System.Drawing.Size(80, 23);
            this.buOK.TabIndex = 7;
            this.buOK.Text = "OK";
            this.buOK.Click += new System.EventHandler(this.buOK_Click);
            // 
            // WinFfmpegCfg
            // 
            this.AcceptButton = this.buOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(352, 240);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbOptions);
            this.Controls.Add(this.cbSameDir);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbOutDir);
            this.Controls.Add(this.buSelectDir);
            this.Controls.Add(this.cbDosBox);
            this.Controls.Add(this.buOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WinFfmpegCfg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Program Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void buSelectDir_Click(object sender, System.EventArgs e)
        {
            // Seeding the picker with the typed text lets it open at that folder.
            fbOutDir.SelectedPath = tbOutDir.Text;

            if (fbOutDir.ShowDialog() == DialogResult.OK)
            {
                tbOutDir.Text = fbOutDir.SelectedPath;
            }
        }

        private void buOK_Click(object sender, System.EventArgs e)
        {
            // Without same-folder output the files need a folder to go to.
            if ((cbSameDir.Checked == false) && (tbOutDir.Text.Length == 0))
            {
                MessageBox.Show("Please select an output folder !", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // buOK has no DialogResult set in the designer, so this assignment is the only way OK
            // closes the dialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
