/*
 * Keeps a session log in a list box and a table of converted files with their encoder arguments.
 * AddLog and AddFile may be called from any thread: off the UI thread they re-enter themselves
 * through Invoke, so the controls are only touched on the window's own thread. The user's close
 * box hides the window instead of disposing it, so the same instance can be shown again later and
 * IsOpen reports its visibility.
 */
using System;
using System.Windows.Forms;

namespace WinViCo
{
    /// <summary>
    /// Debug window: the log lines with date and time, and the converted files with the ffmpeg
    /// arguments that made them. Form1 creates it once and shows or hides it.
    /// </summary>
    public class WinDebug : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListBox lbLog;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ListView lvFiles;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;

        public WinDebug()
        {
            InitializeComponent();
        }

        // AddLog and AddFile are also called from the conversion timer's thread

        public void AddLog(String txt)
        {
            // Invoke blocks the calling thread until the UI thread has run the re-entrant call.
            // The return stops the line from being added a second time.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { AddLog(txt); }));
                return;
            }
            // DateTime.Now.ToString follows the current culture, so each line starts with the
            // short date and then the time.
            lbLog.Items.Add(DateTime.Now.ToString() + "  " + txt);
        }

        public void AddFile(String file, String arg)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { AddFile(file, arg); }));
                return;
            }
            // The file goes in the first column and the argument string in the second column's
            // subitem.
            ListViewItem item = new ListViewItem(file);
            item.SubItems.Add(arg);
            lvFiles.Items.Add(item);
        }

        public void ShowDebug()
        {
            Show();
        }

        public void CloseDebug()
        {
            Hide();
        }

        /// <summary>
        /// This is false after the close box as well, since that only hides the window.
        /// </summary>
        public bool IsOpen()
        {
            return Visible;
        }

        #region Vom Windows Form-Designer generierter Code
        private void InitializeComponent()
        {
            this.lbLog = new System.Windows.Forms.ListBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lvFiles = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lbLog
            // 
            this.lbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbLog.HorizontalScrollbar = true;
            this.lbLog.Location = new System.Drawing.Point(0, 0);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(400, 264);
            this.lbLog.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 264);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(400, 3);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // lvFiles
            // 
            this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvFiles.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.GridLines = true;
            this.lvFiles.Location = new System.Drawing.Point(0, 267);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(400, 150);
            this.lvFiles.TabIndex = 2;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "converted file";
            this.columnHeader1.Width = 150;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ffmpeg arguments";
            this.columnHeader2.Width = 400;
            // 
            // WinDebug
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(400, 417);
            this.Controls.Add(this.lbLog);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.lvFiles);
            this.Name = "WinDebug";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Debug";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WinDebug_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion

        private void WinDebug_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The close box only hides the window, so the Debug toggle can show it again.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Other close reasons, such as the application exiting, are not cancelled and
                // close the window for real.
                e.Cancel = true;
                Hide();
            }
        }
    }
}
