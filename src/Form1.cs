/*
 * Runs as a Windows Forms window that batch-converts a list of video files by launching an
 * external ffmpeg executable, one file after another. The user picks a source format, adds files
 * to the list view and picks a target format. StartConversion resets state, then StartSdl switches
 * the state machine to FFMPEG and calls ConvertSdl, which launches ffmpeg for the row at
 * FileIndex, advances FileIndex and starts a 100 ms poll timer. When the process exits with code
 * 0, the timer calls ConvertSdl again. That call writes the results into the finished row, then
 * starts the next file or ends the batch through ResetConversion. A nonzero exit code aborts the
 * batch; the fields FileIndex, destfile, arg, SdlState and myCmdProcess carry state between these
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Timers;

namespace WinViCo
{
    /// <summary>
    /// Zusammenfassung für Form1.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Controls built and wired in InitializeComponent; toolBar1_ButtonClick tells the tool bar
        /// buttons apart by their Tag strings, not by reference.
        /// </summary>
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.OpenFileDialog openFileWav;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.StatusBarPanel statusBarPanel1;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.StatusBarPanel statusBarPanel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton toolBarButtonOpen;
        private System.Windows.Forms.ToolBarButton toolBarButtonStart;
        private System.Windows.Forms.ToolBarButton toolBarButtonOggPlay;
        private System.Windows.Forms.ToolBarButton toolBarButtonOggStop;
        private System.Windows.Forms.ToolBarButton toolBarButtonClearList;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Panel panel4;
        /// <summary>
        /// Each row's Tag holds the full source path. SelectFiles fills subitems 0–4, and
        /// ConvertSdl appends subitems 5–8 once that file has converted, so a row has 9 subitems
        /// only after conversion.
        /// </summary>
        private System.Windows.Forms.ListView lvFiles;
        private System.Windows.Forms.OpenFileDialog openFiles;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.FolderBrowserDialog fbOutDir;
        private System.Windows.Forms.ToolBarButton toolBarButtonSetup;
        private System.Windows.Forms.ToolBarButton toolBarButtonDebug;

        /// <summary>
        /// Settings object queried at each launch for UseSameDir, GetSelectedPath, GetVideoOption
        /// and ShowToolDosBox.
        /// </summary>
        private WinFfmpegCfg VideoCoderSetup;
        /// <summary>
        /// Receives log lines through AddLog and per-file records through AddFile; it is created in
        /// the constructor but shown only through the debug tool button.
        /// </summary>
        private WinDebug DebugWin;
        private MenuItem menuItem8;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private Label Source;
        private ComboBox cbSource;
        private Label label3;
        private ComboBox cbTarget;
        private MenuItem miPlayConverted;
        private MenuItem miPlaySource;

        /// <summary>
        /// Shown in the first status bar panel and passed to the About dialog.
        /// </summary>
        private string VERSION = "v0.2.3 - 16.08.2007";
        private string AUTHOR = "Max Mustermann";
        private string EMAIL = "contact@videoconverter.example";
        private string WEB = "http:\\\\www.videoconverter.example";

        /// <summary>
        /// Executable name expected under the "ffmpeg" subfolder of the startup path;
        /// StartConversion refuses to start if it is missing there.
        /// </summary>
        private string FFMPEG = "ffmpeg.exe";

        private DateTime StartSessionTime; // starting time of current converison
        /// <summary>
        /// Set just before each ffmpeg launch; GetActualTimeSpan measures the per-file conversion
        /// time from it.
        /// </summary>
        private DateTime StartConversionTime;

        /// <summary>
        /// When true at the end of a batch, Test_Verify runs once and the flag is cleared.
        /// </summary>
        private bool isTestCaseActive = false;

        /// <summary>
        /// Index of the next list row to convert. After ConvertSdl launches a file, this field
        /// equals that row's index plus one, so FileIndex - 1 addresses the row being converted.
        /// </summary>
        private int FileIndex = 0;

        /// <summary>
        /// Counts poll timer ticks; progress and session time update on every second tick, i.e.
        /// every 200 ms.
        /// </summary>
        private int Tick = 0;

        /// <summary>
        /// arg and destfile hold the ffmpeg arguments and the output path of the running job.
        /// ConvertSdl reads them back after the process exits, so they must not change between
        /// launch and completion.
        /// </summary>
        private string arg = "";
        private string destfile = "";

        /// <summary>
        /// Only its name is written to the log when a batch starts.
        /// </summary>
        private VIDEO_CONV eVideoConv = VIDEO_CONV.AVI;

        /// <summary>
        /// SelectFiles casts the cbSource index straight to VIDEO_CONV, and StartConversion casts
        /// the cbTarget index to VIDEO_CONV_TARGET, so the enum member order must match the combo
        /// box item order.
        /// </summary>
        private VIDEO_CONV eVideoConvSource = VIDEO_CONV.MPEG;
        private VIDEO_CONV_TARGET eVideoConvTarget = VIDEO_CONV_TARGET.MPEG2;

        /// <summary>
        /// ConvertSdl launches a file only while this is FFMPEG; ResetConversion puts it back to
        /// IDLE.
        /// </summary>
        private SDL_STATE SdlState = SDL_STATE.IDLE;

        /// <summary>
        /// The current ffmpeg process. It is null until the first launch; Kill_Proc and
        /// bIsConversionProcessReady swallow the exceptions that a null or finished process causes.
        /// </summary>
        private Process myCmdProcess;
        private Process myPlayProc;
        private Process myExplorerProc;

        /// <summary>
        /// A System.Timers.Timer whose SynchronizingObject is the form, so Elapsed runs on the UI
        /// thread and may touch controls directly.
        /// </summary>
        private System.Timers.Timer ProcTimer;
        private Button buRepeat;
        private Button buOpenDosBox;
        private GroupBox gbDebug;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must run first, because every following line uses controls it
        /// creates.
        /// </summary>
        public Form1()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();

            statusBarPanel1.Text = VERSION;
            WriteStatus("Ready");

            InitTimer();
            InitProgressBar();
            VideoCoderSetup = new WinFfmpegCfg();



            DebugWin = new WinDebug();

            // Setting SelectedIndex raises the SelectedIndexChanged handlers, which clear lvFiles;
            // this is harmless here because the list is still empty.
            cbSource.SelectedIndex = 0;
            cbTarget.SelectedIndex = 0;

            // The debug button stays hidden until Ctrl+D is pressed in the file list.
            toolBarButtonDebug.Visible = false;
        }


        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Kills a still-running ffmpeg process as the form is disposed; Kill_Proc swallows the
            // error when no process is running.
            Kill_Proc();

            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.openFileWav = new System.Windows.Forms.OpenFileDialog();
            this.lvFiles = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.miPlaySource = new System.Windows.Forms.MenuItem();
            this.miPlayConverted = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.openFiles = new System.Windows.Forms.OpenFileDialog();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbTarget = new System.Windows.Forms.ComboBox();
            this.Source = new System.Windows.Forms.Label();
            this.cbSource = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbDebug = new System.Windows.Forms.GroupBox();
            this.buOpenDosBox = new System.Windows.Forms.Button();
            this.buRepeat = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonOpen = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonClearList = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonStart = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonOggPlay = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonOggStop = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSetup = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDebug = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel3 = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.fbOutDir = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbDebug.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 395);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1,
            this.statusBarPanel2});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(552, 22);
            this.statusBar1.TabIndex = 1;
            this.statusBar1.Text = "statusBar1";
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.statusBarPanel1.Text = "---";
            this.statusBarPanel1.Width = 25;
            // 
            // statusBarPanel2
            // 
            this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel2.Text = "Status";
            this.statusBarPanel2.Width = 511;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem3});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2});
            this.menuItem1.Text = "File";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Text = "Exit";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem4,
            this.menuItem5,
            this.menuItem6});
            this.menuItem3.Text = "Help";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 0;
            this.menuItem4.Text = "Test ogg->mp3";
            this.menuItem4.Visible = false;
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "Test mp3->ogg";
            this.menuItem5.Visible = false;
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "about";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // openFileWav
            // 
            this.openFileWav.Filter = "Wav Files|*.wav|All Files|*.*";
            this.openFileWav.InitialDirectory = "c:\\";
            this.openFileWav.Multiselect = true;
            this.openFileWav.RestoreDirectory = true;
            this.openFileWav.Title = "Add WavFiles";
            // 
            // lvFiles
            // 
            this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader3,
            this.columnHeader1,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.lvFiles.ContextMenu = this.contextMenu1;
            this.lvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.GridLines = true;
            this.lvFiles.Location = new System.Drawing.Point(0, 0);
            this.lvFiles.MultiSelect = false;
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(552, 243);
            this.lvFiles.TabIndex = 3;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            this.lvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvFiles_KeyDown);
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Nr";
            this.columnHeader4.Width = 31;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Filename";
            this.columnHeader3.Width = 292;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Path";
            this.columnHeader1.Width = 382;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Size";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Date";
            this.columnHeader6.Width = 140;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "converted filesize";
            this.columnHeader7.Width = 120;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "converted filename";
            this.columnHeader8.Width = 120;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "converted filepath";
            this.columnHeader9.Width = 120;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "conversion time";
            this.columnHeader10.Width = 120;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miPlaySource,
            this.miPlayConverted,
            this.menuItem7,
            this.menuItem8});
            // 
            // miPlaySource
            // 
            this.miPlaySource.Index = 0;
            this.miPlaySource.Text = "Play Source File";
            this.miPlaySource.Click += new System.EventHandler(this.miPlaySource_Click);
            // 
            // miPlayConverted
            // 
            this.miPlayConverted.Index = 1;
            this.miPlayConverted.Text = "Play Converted File";
            this.miPlayConverted.Click += new System.EventHandler(this.miPlayConverted_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 2;
            this.menuItem7.Text = "Explorer from here";
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 3;
            this.menuItem8.Text = "Explorer Output Path";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Filename";
            this.columnHeader2.Width = 376;
            // 
            // openFiles
            // 
            this.openFiles.Filter = "Ogg Files|*.ogg|All Files|*.*";
            this.openFiles.InitialDirectory = "c:\\";
            this.openFiles.Multiselect = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.cbTarget);
            this.groupBox2.Controls.Add(this.Source);
            this.groupBox2.Controls.Add(this.cbSource);
            this.groupBox2.Location = new System.Drawing.Point(8, 32);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(360, 96);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Select Formats";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(48, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 23);
            this.label3.TabIndex = 19;
            this.label3.Text = "Target";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbTarget
            // 
            this.cbTarget.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbTarget.Items.AddRange(new object[] {
            "MPEG2 ",
            "AVI",
            "FLV",
            "WMV",
            "ASF",
            "MOV"});
            this.cbTarget.Location = new System.Drawing.Point(112, 48);
            this.cbTarget.Name = "cbTarget";
            this.cbTarget.Size = new System.Drawing.Size(232, 21);
            this.cbTarget.TabIndex = 18;
            this.cbTarget.Text = "MPG";
            this.cbTarget.SelectedIndexChanged += new System.EventHandler(this.cbTarget_SelectedIndexChanged);
            // 
            // Source
            // 
            this.Source.Location = new System.Drawing.Point(48, 24);
            this.Source.Name = "Source";
            this.Source.Size = new System.Drawing.Size(56, 23);
            this.Source.TabIndex = 17;
            this.Source.Text = "Source";
            this.Source.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbSource
            // 
            this.cbSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSource.Items.AddRange(new object[] {
            "MPG",
            "AVI",
            "FLV",
            "WMV",
            "ASF",
            "MOV"});
            this.cbSource.Location = new System.Drawing.Point(112, 24);
            this.cbSource.Name = "cbSource";
            this.cbSource.Size = new System.Drawing.Size(232, 21);
            this.cbSource.TabIndex = 16;
            this.cbSource.Text = "MPG";
            this.cbSource.SelectedIndexChanged += new System.EventHandler(this.cbSource_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.gbDebug);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.toolBar1);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(552, 152);
            this.panel1.TabIndex = 10;
            // 
            // gbDebug
            // 
            this.gbDebug.Controls.Add(this.buOpenDosBox);
            this.gbDebug.Controls.Add(this.buRepeat);
            this.gbDebug.Location = new System.Drawing.Point(376, 32);
            this.gbDebug.Name = "gbDebug";
            this.gbDebug.Size = new System.Drawing.Size(160, 96);
            this.gbDebug.TabIndex = 13;
            this.gbDebug.TabStop = false;
            this.gbDebug.Text = "Debug";
            this.gbDebug.Visible = false;
            // 
            // buOpenDosBox
            // 
            this.buOpenDosBox.Location = new System.Drawing.Point(16, 16);
            this.buOpenDosBox.Name = "buOpenDosBox";
            this.buOpenDosBox.Size = new System.Drawing.Size(136, 23);
            this.buOpenDosBox.TabIndex = 14;
            this.buOpenDosBox.Text = "Open DOS Box";
            this.buOpenDosBox.Click += new System.EventHandler(this.buOpenDosBox_Click);
            // 
            // buRepeat
            // 
            this.buRepeat.Location = new System.Drawing.Point(16, 40);
            this.buRepeat.Name = "buRepeat";
            this.buRepeat.Size = new System.Drawing.Size(136, 23);
            this.buRepeat.TabIndex = 13;
            this.buRepeat.Text = "Repeat in DOS Box";
            this.buRepeat.Click += new System.EventHandler(this.buRepeat_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.progressBar1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 136);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(552, 16);
            this.panel4.TabIndex = 12;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(552, 16);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 12;
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonOpen,
            this.toolBarButtonClearList,
            this.toolBarButtonStart,
            this.toolBarButton3,
            this.toolBarButtonOggPlay,
            this.toolBarButtonOggStop,
            this.toolBarButtonSetup,
            this.toolBarButtonDebug});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(552, 28);
            this.toolBar1.TabIndex = 11;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonOpen
            // 
            this.toolBarButtonOpen.ImageIndex = 0;
            this.toolBarButtonOpen.Tag = "OPEN";
            this.toolBarButtonOpen.ToolTipText = "Select Files";
            // 
            // toolBarButtonClearList
            // 
            this.toolBarButtonClearList.ImageIndex = 5;
            this.toolBarButtonClearList.Tag = "CLEARLIST";
            this.toolBarButtonClearList.ToolTipText = "Clear File List";
            // 
            // toolBarButtonStart
            // 
            this.toolBarButtonStart.ImageIndex = 6;
            this.toolBarButtonStart.Tag = "START";
            this.toolBarButtonStart.ToolTipText = "Start Conversion";
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.ImageIndex = 2;
            this.toolBarButton3.Tag = "STOP";
            this.toolBarButton3.ToolTipText = "Stop Conversion";
            // 
            // toolBarButtonOggPlay
            // 
            this.toolBarButtonOggPlay.ImageIndex = 3;
            this.toolBarButtonOggPlay.Tag = "PLAYSTART";
            this.toolBarButtonOggPlay.ToolTipText = "Play File in external Player";
            this.toolBarButtonOggPlay.Visible = false;
            // 
            // toolBarButtonOggStop
            // 
            this.toolBarButtonOggStop.ImageIndex = 4;
            this.toolBarButtonOggStop.Tag = "PLAYSTOP";
            this.toolBarButtonOggStop.ToolTipText = "Stop Player";
            this.toolBarButtonOggStop.Visible = false;
            // 
            // toolBarButtonSetup
            // 
            this.toolBarButtonSetup.ImageIndex = 7;
            this.toolBarButtonSetup.Tag = "SETUP";
            this.toolBarButtonSetup.ToolTipText = "Program Settings";
            // 
            // toolBarButtonDebug
            // 
            this.toolBarButtonDebug.ImageIndex = 8;
            this.toolBarButtonDebug.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonDebug.Tag = "DEBUG";
            this.toolBarButtonDebug.ToolTipText = "Debug Window";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lvFiles);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 152);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(552, 243);
            this.panel3.TabIndex = 12;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(0, 152);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 243);
            this.splitter1.TabIndex = 13;
            this.splitter1.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(552, 417);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusBar1);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "WinViCo - Windows Video Converter";
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.gbDebug.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs the message loop until the main form closes or Application.Exit is called.
            Application.Run(new Form1());
        }


        /// <summary>
        /// Ctrl+D while the list has focus reveals the debug tool button and the Debug group box
        /// with its two buttons.
        /// </summary>
        private void lvFiles_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.D) && (e.Modifiers == Keys.Control))
            {
                toolBarButtonDebug.Visible = true;
                gbDebug.Visible = true;
            }
        }

        /// <summary>
        /// Any change of source format empties the file list, including the change made in the
        /// constructor.
        /// </summary>
        private void cbSource_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lvFiles.Items.Clear();
        }

        private void buRepeat_Click(object sender, System.EventArgs e)
        {
            // SaveLastCommand writes lastcmd.bat into this same startup folder.
            ConverterWrapper.FfmpegDebug(Application.StartupPath, true);
        }

        private void buOpenDosBox_Click(object sender, System.EventArgs e)
        {
            ConverterWrapper.OpenDosBox(Application.StartupPath, true);
        }
        //
        // Debug Window Stuff
        //
        #region DEBUGWINDOW

        private void KlebeDebugWin()
        {
            // Places the debug window's top-left corner at this form's top-right corner; a form at
            // (100,50) that is 552 wide puts it at (652,50).
            Point p;

            p = this.Location;
            p.X += this.Size.Width;
            DebugWin.Location = p;
        }


        /// <summary>
        /// ButtonPressed is the toggle state of the debug button. A press opens and docks the
        /// window only if it is not already open; a release closes it.
        /// </summary>
        private void HandleDebugWindow(bool ButtonPressed)
        {
            if (ButtonPressed)
            {
                if (!DebugWin.IsOpen())
                {
                    DebugWin.ShowDebug();
                    KlebeDebugWin();
                }

            }
            else
            {
                DebugWin.CloseDebug();
            }
        }
        #endregion // DEBUGWINDOW

        //
        // Wrapper for convert Process
        //

        #region ConvertStuff

        private void StartExplorer(FileInfo fi)
        {
            // Opens Explorer on the folder that contains the given file. Each call replaces the
            // stored process reference, and earlier Explorer processes are not tracked.
            myExplorerProc = new Process();

            myExplorerProc.StartInfo.FileName = "explorer.exe";
            myExplorerProc.StartInfo.Arguments = fi.DirectoryName;

            myExplorerProc.Start();
        }

        private void StartExplorer(DirectoryInfo di)
        {
            myExplorerProc = new Process();

            myExplorerProc.StartInfo.FileName = "explorer.exe";
            myExplorerProc.StartInfo.Arguments = di.FullName;

            myExplorerProc.Start();

        }

        /// <summary>
        /// Used to lock input while a batch runs; the Stop and Debug buttons are not touched, so
        /// Stop stays available to abort.
        /// </summary>
        private void SetControls(bool enabled)
        {
            toolBarButtonOpen.Enabled = enabled;
            toolBarButtonStart.Enabled = enabled;
            toolBarButtonClearList.Enabled = enabled;
            toolBarButtonSetup.Enabled = enabled;
            cbSource.Enabled = enabled;
            cbTarget.Enabled = enabled;
        }

        private void WriteStatus(String txt)
        {
            statusBarPanel2.Text = txt;
        }

        private void AddLog(String txt)
        {
            DebugWin.AddLog(txt);
        }

        /// <summary>
        /// Formats hours, minutes and seconds without zero padding, so 65 s gives "0:1:5";
        /// TimeSpan.Hours drops whole days.
        /// </summary>
        private String GetActualTimeSpan()
        {
            TimeSpan act_time_span = DateTime.Now - StartConversionTime;
            string act = act_time_span.Hours.ToString() + ":" +
                         act_time_span.Minutes.ToString() + ":" +
                         act_time_span.Seconds.ToString();
            return (act);
        }

        private String GetSessionTime()
        {
            // Same format as GetActualTimeSpan, measured from the start of the whole batch.
            TimeSpan session_time_span = DateTime.Now - StartSessionTime;
            string session = session_time_span.Hours.ToString() + ":" +
                             session_time_span.Minutes.ToString() + ":" +
                             session_time_span.Seconds.ToString();
            return (session);
        }


        // timer polls the running conversion process
        // and updates the progress display

        private void InitTimer()
        {

            // Poll interval of 100 ms; the timer runs only between a launch in Start_Proc_FFMPEG
            // and the process exit.
            ProcTimer = new System.Timers.Timer(100);
            ProcTimer.SynchronizingObject = this; // ticks run on the window's thread

            ProcTimer.Stop(); // timer is not running
            ProcTimer.Elapsed += new System.Timers.ElapsedEventHandler(ProcTimer_Elapsed);

        }

        /// <summary>
        /// Fires every 100 ms while a conversion runs. A nonzero exit code aborts the whole batch.
        /// Exit code 0 stops polling and moves the state machine to the next file.
        /// Start_Proc_FFMPEG restarts the timer.
        /// </summary>
        private void ProcTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Returns false while ffmpeg runs or when no process exists, so those ticks only
            // update the progress display.
            if (bIsConversionProcessReady() == true)
            {
                // ExitCode is read only after HasExited is true, because the value is not
                // available before the process ends.
                if (myCmdProcess.ExitCode != 0)
                {
                    ProcTimer.Stop();
                    AddLog("Exitcode: " + myCmdProcess.ExitCode.ToString());
                    AddLog("ERROR - Conversion Job aborted !");
                    MessageBox.Show("Error occured during conversion !", "Eror", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    // Stops the timer, returns the state machine to IDLE with FileIndex 0 and
                    // re-enables the controls.
                    ResetConversion();
                    return;
                }
                else
                {
                    // Polling stops before ConvertSdl runs, which either restarts it through
                    // Start_Proc_FFMPEG or ends the batch. After the batch ends, Tick was reset to
                    // 0, so the increment below makes it 1 and no step happens.
                    ProcTimer.Stop();
                    ConvertSdl();
                }
            }

            // update the session time and progressbar
            Tick++;
            // Overwrites the status text with the elapsed session time, replacing what WriteStatus
            // set.
            if (Tick % 2 == 0)
            {
                // update session time
                StepProgressBar();
                statusBarPanel2.Text = GetSessionTime();
            }


        }

        private void InitProgressBar()
        {

            // 200 steps of 1 at one step per 200 ms fill the bar in 40 s, after which
            // StepProgressBar wraps it. The bar therefore shows activity, not percent done.
            progressBar1.Value = 0;
            progressBar1.Maximum = 200;
            progressBar1.Step = 1;
        }

        private void StepProgressBar()
        {
            // At 200 the value is reset to 0, then stepped to 1.
            if (progressBar1.Value == progressBar1.Maximum)
            {
                progressBar1.Value = 0;
            }
            progressBar1.PerformStep();
        }

        // select input files

        private void SelectFiles()
        {
            // Reads the format currently chosen; the filter chain below covers the six combo
            // entries, and any other value keeps the previous filter.
            eVideoConvSource = (VIDEO_CONV)cbSource.SelectedIndex;

            if (eVideoConvSource == VIDEO_CONV.MPEG)
            {
                openFiles.Filter = "mpg|*.mpg|mpeg|*.mpeg|All Files|*.*";
            }
            else if (eVideoConvSource == VIDEO_CONV.AVI)
            {
                openFiles.Filter = "avi|*.avi|All Files|*.*";
            }
            else if (eVideoConvSource == VIDEO_CONV.FLV)
            {
                openFiles.Filter = "flv|*.flv|All Files|*.*";
            }
            else if (eVideoConvSource == VIDEO_CONV.WMV)
            {
                openFiles.Filter = "wmv|*.wmv|All Files|*.*";
            }
            else if (eVideoConvSource == VIDEO_CONV.ASF)
            {
                openFiles.Filter = "asf|*.asf|All Files|*.*";
            }
            else if (eVideoConvSource == VIDEO_CONV.MOV)
            {
                openFiles.Filter = "mov|*.mov|All Files|*.*";
            }

            // Replaces the designer's initial directory with the program's startup folder on every
            // call.
            openFiles.InitialDirectory = Application.StartupPath;

            if (openFiles.ShowDialog() == DialogResult.OK)
            {
                // Appends every chosen file; numbering continues from the current row count, so 3
                // rows plus 2 files gives rows "4" and "5".
                foreach (String str in openFiles.FileNames)
                {

                    FileInfo fi = new FileInfo(str);

                    string ext = fi.Extension;


                    // set list as default
                    ListViewItem item = new ListViewItem(Convert.ToString(lvFiles.Items.Count + 1));
                    // ConvertSdl, the play items and the Explorer items read the source path back
                    // from here.
                    item.Tag = str;
                    item.SubItems.Add(fi.Name);
                    item.SubItems.Add(fi.DirectoryName);
                    // Size in bytes.
                    item.SubItems.Add((fi.Length).ToString());
                    item.SubItems.Add(fi.LastWriteTime.ToString());
                    lvFiles.Items.Add(item);
                }
                AddLog("Files Added: " + lvFiles.Items.Count.ToString());

            }



        }

        // delete file

        private void DeleteFile(String file)
        {
            try
            {
                // A failed delete is reported in a message box instead of being thrown to the
                // caller.
                File.Delete(file);
            }
            catch (Exception exp)
            {
                MessageBox.Show("Can't delete  " + file, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        // start converting job

        private void StartConversion()
        {
            // ffmpeg must sit at <startup>\ffmpeg\ffmpeg.exe; lastcmd.bat uses the same relative
            // path.
            string dir = Application.StartupPath + "\\ffmpeg\\";

            if (File.Exists(dir + FFMPEG) == false)
            {
                MessageBox.Show("Can't find  " + FFMPEG, "Error - Executable Missing", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;

            }

            // An empty list just returns, without a message.
            if (lvFiles.Items.Count == 0)
            {
                return;
            }
            // Clears row colours, the timer and the state before the new target is read.
            ResetConversion();
            // set target
            eVideoConvTarget = (VIDEO_CONV_TARGET)cbTarget.SelectedIndex;

            StartSessionTime = DateTime.Now;

            // From here on, the batch continues through the timer and ConvertSdl.
            StartSdl();
        }


        // converting job done

        private void ResetConversion()
        {
            foreach (ListViewItem item in lvFiles.Items)
            {
                item.UseItemStyleForSubItems = true;
                item.BackColor = Color.White;
                lvFiles.Update();

            }
            WriteStatus("Ready");
            ProcTimer.Stop();

            // stop state machine
            SdlState = SDL_STATE.IDLE;

            // select at first file for next conversion job
            FileIndex = 0;

            Tick = 0;

            // Re-enables the controls that StartSdl disabled, so the list and settings cannot
            // change mid-batch.
            SetControls(true);

            InitProgressBar();

        }

        // state machine

        private void StartSdl()

        {
            // ConvertSdl launches only in FFMPEG state, and FileIndex 0 makes it skip the
            // result-recording step for the first file.
            SdlState = SDL_STATE.FFMPEG;
            // select at first file 
            FileIndex = 0;

            // Locks the list and the settings so they cannot change mid-batch; ResetConversion
            // unlocks them.
            SetControls(false);

            // add DATE/Time log 
            AddLog("Start " + eVideoConv.ToString());

            ConvertSdl();
        }

        // special file operation 
        // set new extension

        String SetNewFileExtension(String file, String ext)
        {
            String destfile = "";

            FileInfo fi = new FileInfo(file);

            // Replaces the extension, or adds one where the name has none. For example, "C:\v\a.avi"
            // with ext "mpg" gives "C:\v\a.mpg", and "C:\v\a" gives "C:\v\a.mpg".
            destfile = file.Substring(0, file.Length - fi.Extension.Length) + "." + ext;

            return destfile;

        }

        // special file operation 
        // append to name

        String AppendToFileName(String file, String append)
        {
            String destfile = "";

            // Inserts text before the extension, so "C:\v\a.mpg" with "_" gives "C:\v\a_.mpg".
            FileInfo fi = new FileInfo(file);

            destfile = file.Substring(0, file.Length - fi.Extension.Length);

            return destfile + append + fi.Extension;

        }


        /// <summary>
        /// Stores its result in the destfile field rather than returning it. The output folder is
        /// either the configured path or the source file's own folder.
        /// </summary>
        void SetDestFileName(String SrcFile, String ext)
        {
            FileInfo fi = new FileInfo(SrcFile);

            // set file name based on output path
            if (VideoCoderSetup.UseSameDir() == false)
            {
                DirectoryInfo di = new DirectoryInfo(VideoCoderSetup.GetSelectedPath());
                destfile = SetNewFileExtension(di.FullName + "\\" + fi.Name, ext);
            }
            else
            {
                destfile = SetNewFileExtension(SrcFile, ext);
            }

            // check for file double name !
            while (File.Exists(destfile))
            {
                destfile = AppendToFileName(destfile, "_");
            }
        }

        private String CopyTemp(String file)
        {
            FileInfo fi = new FileInfo(file);

            // Copies the file into the user's temp folder, overwriting any file of the same name
            // there; returns null after showing a message box if the copy fails.
            String destfile = Path.GetTempPath() + @"\" + fi.Name;
            AddLog("Copy " + file + " to " + destfile);

            try
            {
                File.Copy(file, destfile, true);
            }
            catch (Exception e)
            {

                MessageBox.Show("Error: Copy to Tmp: " + e.Message, "Error ", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return (null);
            }

            return (destfile);

        }

        private void ConvertSdl()
        {

            // FileIndex is 0 only for the first call of a batch; any later call first records the
            // job that just finished.
            if (FileIndex != 0)
            {

                // old item - record the results of the finished conversion

                String srcfile = (String)lvFiles.Items[FileIndex - 1].Tag;
                String session = "Conversion time: " + GetActualTimeSpan();

                // destfile and arg still describe the finished job at this point, because the next
                // launch has not happened yet.
                DebugWin.AddFile(destfile, arg);

                AddLog("Ready: " + srcfile + " processed - " + GetActualTimeSpan());

                // restore color
                lvFiles.Items[FileIndex - 1].BackColor = System.Drawing.Color.White;


                FileInfo ffi = new FileInfo(destfile);

                // These four appends become columns 5–8 (converted size, name, path, time),
                // matching the header order; miPlayConverted reads 6 and 7.
                lvFiles.Items[FileIndex - 1].SubItems.Add((ffi.Length).ToString());
                lvFiles.Items[FileIndex - 1].SubItems.Add(ffi.Name);
                lvFiles.Items[FileIndex - 1].SubItems.Add(ffi.DirectoryName);

                lvFiles.Items[FileIndex - 1].SubItems.Add(GetActualTimeSpan());

                // The last row has finished, so the batch ends here instead of launching another
                // file.
                if (FileIndex == lvFiles.Items.Count)
                {
                    if (isTestCaseActive == true)
                    {
                        isTestCaseActive = false;
                        Test_Verify();
                    }
                    // ResetConversion does not touch StartSessionTime, so the overall time below
                    // is still measured from the batch start.
                    ResetConversion();
                    AddLog("Ready --- Overall Conversion Time: " + GetSessionTime());
                    MessageBox.Show("Conversion OK ! " + "\nTime: " + GetSessionTime(), "Ready ", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    return;
                }
            }

            // new item
            String file = (String)lvFiles.Items[FileIndex].Tag;

            switch (SdlState)
            {
                // In IDLE no process is started; FileIndex returns to 0 and polling resumes.
                case SDL_STATE.IDLE:
                    FileIndex = 0;
                    ProcTimer.Start();
                    break;

                case SDL_STATE.FFMPEG:
                    // FileIndex is incremented before the launch, so FileIndex - 1 identifies this
                    // row when the job completes.
                    FileIndex++;
                    SetDestFileName(file, GetDestExtension());
                    StartConversionTime = DateTime.Now;
                    Start_Proc_FFMPEG(file, destfile);
                    break;

            }
        }

        /// <summary>
        /// Maps the target format to a file extension; a value outside the six cases yields "",
        /// which SetNewFileExtension turns into a name ending in ".".
        /// </summary>
        private String GetDestExtension()
        {
            String ext = "";

            if (eVideoConvTarget == VIDEO_CONV_TARGET.ASF)
            {
                ext = "asf";
            }
            else if (eVideoConvTarget == VIDEO_CONV_TARGET.AVI)
            {
                ext = "avi";
            }
            else if (eVideoConvTarget == VIDEO_CONV_TARGET.FLV)
            {
                ext = "flv";
            }
            else if (eVideoConvTarget == VIDEO_CONV_TARGET.MOV)
            {
                ext = "mov";
            }
            else if (eVideoConvTarget == VIDEO_CONV_TARGET.MPEG2)
            {
                ext = "mpg";
            }
            else if (eVideoConvTarget == VIDEO_CONV_TARGET.WMV)
            {
                ext = "wmv";
            }

            return ext;

        }


        private void Kill_Proc()
        {


            try
            {
                // Throws when no process was started or it has already ended; that case is
                // ignored.
                myCmdProcess.Kill();
            }
            catch (Exception exc)
            {

                ; // no running process - no problem
            }


        }

        private void SaveLastCommand(String cmd)
        {
            // save the command in temporary file for analysis 

            StreamWriter objWriter = null;

            try
            {
                // Overwrites lastcmd.bat in the startup folder with the ffmpeg command line
                // followed by "cmd". Write errors are ignored, and the writer is closed in
                // finally.
                objWriter = new StreamWriter(Application.StartupPath + "\\lastcmd.bat");
                objWriter.WriteLine("ffmpeg\\ffmpeg.exe " + cmd);
                objWriter.WriteLine("cmd");
            }
            catch (Exception exc)
            {
                // ignore errors !
            }
            finally
            {
                if (objWriter != null)
                    objWriter.Close();
            }

        }



        private void Start_Proc_FFMPEG(String SourceFile, String DestFile)
        {
            // Compares the source with the destfile field, which equals DestFile when called from
            // ConvertSdl. A "No" answer returns without restarting the timer.
            if (SourceFile.Equals(destfile))
            {
                if (MessageBox.Show("Overwrite Source File ?", "Warning", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
            }


            AddLog(eVideoConvSource.ToString() + " -> " + eVideoConvTarget.ToString());

            InitProgressBar();


            if (eVideoConvTarget == VIDEO_CONV_TARGET.MPEG2) // as it's DVD Standard it can't be customized - so far !!!
            {
                // For example: -i "C:\v\a.avi" -vcodec mpeg2video   -acodec mp2
                // <options>"C:\out\a.mpg". The options from the settings come straight before the
                // quoted output path.
                arg = "-i \"" + SourceFile + "\" " + "-vcodec mpeg2video   -acodec mp2 " + VideoCoderSetup.GetVideoOption() + "\"" + DestFile + "\"";
            }
            else
            {
                // The options text follows the closing quote of the input path directly, so any
                // separating space must come from GetVideoOption.
                arg = "-i \"" + SourceFile + "\"" + VideoCoderSetup.GetVideoOption() + "\"" + DestFile + "\"";
            }


            // The returned process's StartInfo.Arguments is what gets saved to lastcmd.bat below.
            myCmdProcess = ConverterWrapper.Ffmpeg(arg, VideoCoderSetup.ShowToolDosBox());

            SaveLastCommand(myCmdProcess.StartInfo.Arguments);

            // Restarts polling; ProcTimer_Elapsed notices the exit and advances the batch.
            ProcTimer.Start();

        }

        private bool bIsConversionProcessReady()
        {
            try
            {
                // Throws when myCmdProcess is null or was never started; that case counts as "not
                // ready".
                return myCmdProcess.HasExited;
            }
            catch (Exception e)
            {
                ;
            }
            return (false);

        }

        #endregion // ConvertStuff

        private void menuItem7_Click(object sender, System.EventArgs e)
        {
            // Works only with exactly one selected row and opens Explorer on that source file's
            // folder.
            if (lvFiles.SelectedItems.Count != 1)
            {
                return;
            }
            String file = (String)lvFiles.SelectedItems[0].Tag;
            FileInfo fi = new FileInfo(file);
            StartExplorer(fi);
        }

        //
        // Main menu selection: file->exit
        //

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            Application.Exit();
        }

        //
        // Main menu  selection: help->about
        //

        private void menuItem6_Click(object sender, System.EventArgs e)
        {
            About ab = new About();
            ab.SetInfos(VERSION, AUTHOR, EMAIL, WEB);
            ab.ShowDialog();
        }

        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Dispatches on the Tag strings set in InitializeComponent.
            String cmd = (String)e.Button.Tag;

            switch (cmd)
            {
                case "PLAYSTOP":
                    try
                    {
                        // If the kill fails, for example because no player was started, the
                        // reference is dropped.
                        myPlayProc.Kill();
                    }
                    catch (Exception ex)
                    {
                        myPlayProc = null;
                    }
                    break;

                case "PLAYSTART":

                    // Plays the source file of the first selected row; with no selection, nothing
                    // happens.
                    if (lvFiles.SelectedItems.Count == 0)
                    {
                        return;
                    }
                    String str = (String)lvFiles.SelectedItems[0].Tag;
                    FileInfo fi = new FileInfo(str);

                    myPlayProc = ConverterWrapper.PlayVideo(str, true);
                    break;

                case "OPEN":
                    SelectFiles();
                    break;

                case "START":
                    StartConversion();
                    break;

                case "STOP":
                    // Kills ffmpeg first, then ResetConversion stops the timer, so no later tick
                    // sees the killed process.
                    Kill_Proc();
                    ResetConversion();
                    MessageBox.Show("Conversion aborted !", "abort ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;

                case "SETUP":
                    // Modal dialog; the button is disabled during a batch, so changed settings
                    // take effect on the next batch.
                    VideoCoderSetup.ShowDialog();
                    break;

                case "DEBUG":
                    HandleDebugWindow(e.Button.Pushed);
                    break;

                case "CLEARLIST":
                    // Clears the rows; a running batch cannot be affected, because this button is
                    // disabled then.
                    lvFiles.Items.Clear();
                    AddLog("file list cleared");
                    break;
            }
        }

        // verify test cases

        private void Test_Verify()
        {

        }

        // start test, select mp3 files and convert to ogg

        private void Test_Start_Ogg2Mp3()
        {

        }
        private void menuItem8_Click(object sender, System.EventArgs e)
        {
            // With the same-folder setting, opens the selected source file's folder; otherwise it
            // opens the configured output folder and needs no selection.
            if (VideoCoderSetup.UseSameDir() == true)
            {
                if (lvFiles.SelectedItems.Count != 1)
                {
                    return;
                }
                String file = (String)lvFiles.SelectedItems[0].Tag;
                FileInfo fi = new FileInfo(file);
                StartExplorer(fi);
            }
            else
            {
                StartExplorer(new System.IO.DirectoryInfo(VideoCoderSetup.GetSelectedPath()));
            }
        }

        private void miPlayConverted_Click(object sender, System.EventArgs e)
        {

            if (lvFiles.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = lvFiles.SelectedItems[0];

            // Fewer than 9 subitems means the row has not been converted yet.
            if (item.SubItems.Count < 9)
            {
                return;
            }

            // Rebuilds the output path from the converted path (7) and converted name (6) that
            // ConvertSdl appended.
            string str = item.SubItems[7].Text + "\\" + item.SubItems[6].Text;

            if (File.Exists(str) == false)
            {
                return;
            }

            FileInfo fi = new FileInfo(str);
            // The path is wrapped in quotes so names with spaces stay one argument.
            myPlayProc = ConverterWrapper.PlayVideo("\"" + str + "\"", true);
        }

        private void miPlaySource_Click(object sender, System.EventArgs e)
        {
            if (lvFiles.SelectedItems.Count == 0)
            {
                return;
            }
            String str = (String)lvFiles.SelectedItems[0].Tag;
            FileInfo fi = new FileInfo(str);

            myPlayProc = ConverterWrapper.PlayVideo("\"" + str + "\"", true);
        }

        private void cbTarget_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A change of target format also empties the file list.
            lvFiles.Items.Clear();
        }
    }
}
