/*
 * A fixed-size dialog whose four labels show the text a caller passes to SetInfos. Its OK button,
 * also reached with Enter through AcceptButton, closes it with DialogResult.OK when it is shown
 * with ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace WinViCo
{
    /// <summary>
    /// The About dialog: version, author, e-mail and web address.
    /// </summary>
    public class About : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Label lbAuthor;
        private System.Windows.Forms.Label lbEmail;
        private System.Windows.Forms.Label lbWeb;
        private System.Windows.Forms.Button buOK;

        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The labels exist only after the constructor has run. Call this between creating the
        /// dialog and showing it; each argument replaces one label's text, in the order version,
        /// author, e-mail, web.
        /// </summary>
        public void SetInfos(String version, String author, String email, String web)
        {
            lbVersion.Text = version;
            lbAuthor.Text = author;
            lbEmail.Text = email;
            lbWeb.Text = web;
        }

        #region Vom Windows Form-Designer generierter Code
        private void InitializeComponent()
        {
            this.lbVersion = new System.Windows.Forms.Label();
            this.lbAuthor = new System.Windows.Forms.Label();
            this.lbEmail = new System.Windows.Forms.Label();
            this.lbWeb = new System.Windows.Forms.Label();
            this.buOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbVersion
            // 
            this.lbVersion.Location = new System.Drawing.Point(16, 16);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new System.Drawing.Size(256, 23);
            this.lbVersion.TabIndex = 0;
            // 
            // lbAuthor
            // 
            this.lbAuthor.Location = new System.Drawing.Point(16, 40);
            this.lbAuthor.Name = "lbAuthor";
            this.lbAuthor.Size = new System.Drawing.Size(256, 23);
            this.lbAuthor.TabIndex = 1;
            // 
            // lbEmail
            // 
            this.lbEmail.Location = new System.Drawing.Point(16, 64);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Size = new System.Drawing.Size(256, 23);
            this.lbEmail.TabIndex = 2;
            // 
            // lbWeb
            // 
            this.lbWeb.Location = new System.Drawing.Point(16, 88);
            this.lbWeb.Name = "lbWeb";
            this.lbWeb.Size = new System.Drawing.Size(256, 23);
            this.lbWeb.TabIndex = 3;
            // 
            // buOK
            // 
            this.buOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buOK.Location = new System.Drawing.Point(104, 120);
            this.buOK.Name = "buOK";
            this.buOK.Size = new System.Drawing.Size(80, 23);
            this.buOK.TabIndex = 4;
            this.buOK.Text = "OK";
            // 
            // About
            // 
            this.AcceptButton = this.buOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(288, 160);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.lbAuthor);
            this.Controls.Add(this.lbEmail);
            this.Controls.Add(this.lbWeb);
            this.Controls.Add(this.buOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
