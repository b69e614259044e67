/*
 * These xUnit tests drive Form1 the way a user does: they reach its private fields and methods by
 * reflection, raise toolbar clicks by a button's Tag, and answer the modal dialogs those clicks
 * open from a background thread that polls Application.OpenForms for a window title. Every test
 * gets a new, shown Form1 and its own temporary folder of one-second test videos, and both are
 * disposed or deleted afterwards. Parallel runs are turned off because the tests share the
 * open-forms list, the ffmpeg executable beside the program and lastcmd.bat.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WinViCo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives Form1 as a user does, through its toolbar, menus and the dialogs they open, with the real
/// ffmpeg beside the program and tiny videos made from ffmpeg's test source.
/// </summary>
public class Form1Tests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with a fresh form and
    /// folder.
    /// </summary>
    readonly Form1 form = new Form1();
    /// <summary>
    /// The Guid in "N" format gives a unique folder name with no separators. The folder is created
    /// while the fields are initialised, before the constructor runs.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
    readonly List<string> answered = new List<string>();

    public Form1Tests()
    {
        // Showing the form creates its window handle, which Invoke and InvokeRequired need.
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        // The recursive delete also removes the converted outputs written beside the sources.
        Directory.Delete(dir, true);
    }

    static T Get<T>(object o, string name)
    {
        // GetField returns null for an unknown name, so a misspelled field ends in a
        // NullReferenceException; a field of a different type fails the cast.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Raise(object o, string method, object args)
    {
        // An exception thrown inside the method arrives wrapped in a TargetInvocationException.
        o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new[] { args });
    }

    ListView List { get { return Get<ListView>(form, "lvFiles"); } }

    void Click(string tag)
    {
        // A button is clicked for each button whose Tag matches; an unknown tag clicks nothing and
        // raises no error.
        ToolBar bar = Get<ToolBar>(form, "toolBar1");
        foreach (ToolBarButton b in bar.Buttons)
            if ((string)b.Tag == tag)
                Raise(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(b));
    }

    // Answers the next window titled title: act runs on the window's own thread.
    void Answer(string title, Action<Form> act)
    {
        new Thread(() =>
        {
            // The loop polls every 100 ms, 600 times, which is about a minute. If no window
            // appears, the thread just ends, and callers find out through Answered.
            for (int i = 0; i < 600; i++, Thread.Sleep(100))
            {
                Form found = null;
                // The open-forms collection can change while this thread enumerates it, which
                // throws; the next poll simply retries. If several visible windows match, the last
                // one found wins.
                try { foreach (Form f in Application.OpenForms) if (f.Text == title && f.Visible) found = f; }
                catch (InvalidOperationException) { }
                if (found != null)
                {
                    // The title is recorded before act runs, so Answered is already true while act
                    // is still working, for example while it shows a nested message box.
                    found.Invoke(new MethodInvoker(() => { lock (answered) answered.Add(title); act(found); }));
                    return;
                }
            }
        }) { IsBackground = true }.Start();
    }

    bool Answered(string title)
    {
        lock (answered) return answered.Contains(title);
    }

    /// <summary>
    /// DoEvents pumps the test thread's messages so timer ticks and Invoke calls queued there can
    /// run. The loop gives up after about a minute and then fails the assertion.
    /// </summary>
    void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(100);
        }
        Assert.True(done());
    }

    string Video(string name)
    {
        string file = Path.Combine(dir, name);
        // This writes a one-second, 64x48, 25 fps clip, and ffmpeg picks the container from the
        // file's extension. It uses the ffmpeg found on the search path, and waiting for it to
        // exit ensures the file is complete.
        Process.Start("ffmpeg", "-nostdin -v error -f lavfi -i testsrc=size=64x48:rate=25 -t 1 \"" + file + "\"").WaitForExit();
        return file;
    }

    void AddFiles(params string[] files)
    {
        Answer("Open", f =>
        {
            // Only the empty combo box gets the text: every path quoted and separated by spaces,
            // so ("x", "y") becomes "x" "y" with each name in quotes.
            foreach (Control c in f.Controls)
                if (c is ComboBox && c.Text == "")
                    c.Text = "\"" + string.Join("\" \"", files) + "\"";
            ((Button)f.AcceptButton).PerformClick();
        });
        // Answer must be set up first, because the Open dialog is modal and Click does not return
        // until it closes.
        Click("OPEN");
    }

    void Convert()
    {
        bool onFormThread = false;
        // The title must match exactly, including the trailing space. InvokeRequired is false only
        // when the callback runs on the form's thread.
        Answer("Ready ", f => { onFormThread = !form.InvokeRequired; f.Close(); });
        Click("START");
        WaitFor(() => Answered("Ready "));
        Assert.True(onFormThread);   // the batch runs on the window's thread, not the timer's
    }

    [Fact]
    public void MainShowsWindowUntilFileExit()
    {
        // Hiding the test's form leaves the window that Main creates as the only visible one with
        // this title.
        form.Hide();
        List<string> shown = new List<string>();
        Answer("WinViCo - Windows Video Converter", f =>
        {
            shown.Add(Get<StatusBarPanel>(f, "statusBarPanel1").Text);
            shown.Add(Get<StatusBarPanel>(f, "statusBarPanel2").Text);
            shown.Add(Get<ComboBox>(f, "cbSource").Text);
            shown.Add(Get<ComboBox>(f, "cbTarget").Text);
            foreach (MenuItem m in f.Menu.MenuItems)
                shown.Add(m.Text);
            foreach (ToolBarButton b in Get<ToolBar>(f, "toolBar1").Buttons)
                if (b.Visible)
                    shown.Add(b.ToolTipText);
            shown.Add(Get<ImageList>(f, "imageList1").Images.Count + " images, " + Get<ListView>(f, "lvFiles").Items.Count + " files");
            // Main does not return until this click ends its window.
            Get<MenuItem>(f, "menuItem2").PerformClick();
        });
        // Main runs on the test thread and blocks it until the window closes, while the background
        // thread inspects it.
        typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        // Only visible toolbar buttons are counted, so buttons hidden at start do not appear here.
        Assert.Equal(new[] { "v0.2.3 - 16.08.2007", "Ready", "MPG", "MPEG2 ", "File", "Help", "Select Files", "Clear File List",
            "Start Conversion", "Stop Conversion", "Program Settings", "9 images, 0 files" }, shown);
    }

    [Fact]
    public void SelectFilesAddsRowsUnderSourceFilter()
    {
        string a = Video("a.avi");
        // Index 1 selects avi, as the filter assertion below shows.
        Get<ComboBox>(form, "cbSource").SelectedIndex = 1;
        AddFiles(a);
        Assert.Equal("avi|*.avi|All Files|*.*", Get<OpenFileDialog>(form, "openFiles").Filter);
        FileInfo fi = new FileInfo(a);
        string[] row = new string[5];
        for (int i = 0; i < 5; i++)
            row[i] = List.Items[0].SubItems[i].Text;
        // The row holds the position, name, folder, size in bytes and last write time in the
        // current culture's format.
        Assert.Equal(new[] { "1", "a.avi", dir, fi.Length.ToString(), fi.LastWriteTime.ToString() }, row);
    }

    [Fact]
    public void ClearOrFormatChangeEmptiesList()
    {
        // Rows added directly bypass the dialog; clearing the list or changing either format must
        // remove them.
        List.Items.Add("1");
        Click("CLEARLIST");
        Assert.Empty(List.Items);
        List.Items.Add("1");
        Get<ComboBox>(form, "cbSource").SelectedIndex = 2;
        Assert.Empty(List.Items);
        List.Items.Add("1");
        Get<ComboBox>(form, "cbTarget").SelectedIndex = 2;
        Assert.Empty(List.Items);
    }

    [Fact]
    public void ConvertsBatchBesideSources()
    {
        string d = Path.Combine(dir, "d");
        // The clip is made with an extension so ffmpeg knows the container, then renamed so the
        // source has none.
        File.Move(Video("d.mpg"), d);
        AddFiles(d, Video("a.mpg"), Video("b c.mpg"));
        Convert();
        foreach (ListViewItem item in List.Items)
        {
            // After conversion each row has nine cells: the five from selection plus the output's
            // size at 5, name at 6 and folder at 7.
            Assert.Equal(9, item.SubItems.Count);
            Assert.Equal(dir, item.SubItems[7].Text);
            Assert.Equal(new FileInfo(Path.Combine(dir, item.SubItems[6].Text)).Length.ToString(), item.SubItems[5].Text);
        }
        // MPEG2 keeps the .mpg extension, so "_" keeps the sources from being overwritten
        Assert.Equal("d.mpg", List.Items[0].SubItems[6].Text);   // a source without extension gets one
        Assert.Equal("a_.mpg", List.Items[1].SubItems[6].Text);
        Assert.Equal("b c_.mpg", List.Items[2].SubItems[6].Text);
        // lastcmd.bat holds the last file's command, with the path that contains a space kept in
        // quotes.
        Assert.Contains("\"" + Path.Combine(dir, "b c.mpg") + "\"", File.ReadAllText(Path.Combine(Application.StartupPath, "lastcmd.bat")));
    }

    [Fact]
    public void StopKillsRunningEncoder()
    {
        string pipe = Path.Combine(dir, "slow.mpg");
        // Opening a FIFO for reading blocks until a writer appears, so the encoder hangs on it.
        Process.Start("mkfifo", "\"" + pipe + "\"").WaitForExit();   // ffmpeg waits on it until killed
        // the row SelectFiles would add; the file dialog itself would wait on the pipe too
        List.Items.Add(new ListViewItem(new[] { "1", "slow.mpg", dir, "0", "" })).Tag = pipe;
        Click("START");
        // START creates the encoder process before the click returns.
        Process encoder = Get<Process>(form, "myCmdProcess");
        // Both format boxes stay locked while a batch runs.
        Assert.False(Get<ComboBox>(form, "cbSource").Enabled || Get<ComboBox>(form, "cbTarget").Enabled);
        List.Items[0].Selected = true;
        Get<MenuItem>(form, "menuItem7").PerformClick();   // the explorer leaves the encoder alone
        Assert.Same(encoder, Get<Process>(form, "myCmdProcess"));
        Answer("abort ", f => f.Close());
        Click("STOP");
        // STOP kills the encoder before it returns.
        Assert.True(encoder.HasExited);
        Assert.True(Answered("abort "));
        Assert.Equal(0, Get<int>(form, "FileIndex"));
        // The row was never finished, so it keeps its five cells and FileIndex is back to 0.
        Assert.Equal(5, List.Items[0].SubItems.Count);
    }

    [Fact]
    public void StartNeedsFfmpegAndFiles()
    {
        // With an empty list, START launches nothing.
        Click("START");
        Assert.Null(Get<Process>(form, "myCmdProcess"));
        string bad = Path.Combine(dir, "bad.mpg");
        File.WriteAllText(bad, "no video");
        AddFiles(Video("a.mpg"), bad);
        string ffmpeg = Path.Combine(Application.StartupPath, "ffmpeg", "ffmpeg.exe");
        // Renaming ffmpeg.exe simulates a missing encoder. The finally block restores it even if
        // the click throws, because the later tests need it.
        File.Move(ffmpeg, ffmpeg + ".off");
        try
        {
            Answer("Error - Executable Missing", f => f.Close());
            Click("START");
        }
        finally
        {
            File.Move(ffmpeg + ".off", ffmpeg);
        }
        Assert.True(Answered("Error - Executable Missing"));
        Assert.Null(Get<Process>(form, "myCmdProcess"));
        // an encoder that fails ends the batch with an error instead of stalling it
        Answer("Eror", f => f.Close());
        // With ffmpeg restored, bad.mpg holds no video, so its conversion fails and the error
        // dialog has to end the batch.
        Click("START");
        WaitFor(() => Answered("Eror"));
        Assert.True(Get<ToolBarButton>(form, "toolBarButtonStart").Enabled);
    }

    [Fact]
    public void SettingsOptionsAndOutputFolderReachConversion()
    {
        string outDir = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
        bool refused = false;
        Answer("Program Settings", f =>
        {
            Get<CheckBox>(f, "cbSameDir").Checked = false;
            Answer("Settings", m => m.Close());
            Get<Button>(f, "buOK").PerformClick();
            // The first OK was refused if its message box appeared and the dialog was still
            // visible afterwards.
            refused = Answered("Settings") && f.Visible;
            Get<TextBox>(f, "tbOptions").Text = "-s 320x240";
            Get<TextBox>(f, "tbOutDir").Text = outDir;
            Get<Button>(f, "buOK").PerformClick();
        });
        Click("SETUP");
        Assert.True(refused);
        // Index 1 makes the output .avi, as the file check below shows.
        Get<ComboBox>(form, "cbTarget").SelectedIndex = 1;
        AddFiles(Video("a.mpg"));
        Convert();
        Assert.True(File.Exists(Path.Combine(outDir, "a.avi")));
        // The options arrive framed by the spaces GetVideoOption adds, between the quoted source
        // and output.
        Assert.Contains("\" -s 320x240 \"", File.ReadAllText(Path.Combine(Application.StartupPath, "lastcmd.bat")));
        List.Items[0].Selected = true;
        Get<MenuItem>(form, "menuItem8").PerformClick();
        // menuItem8 opens the output folder, which here is the one set in the settings.
        Assert.Equal(outDir, Get<Process>(form, "myExplorerProc").StartInfo.Arguments);
    }

    [Fact]
    public void ExplorerOpensSourceFolder()
    {
        AddFiles(Video("a.mpg"));
        List.Items[0].Selected = true;
        Get<MenuItem>(form, "menuItem7").PerformClick();
        Assert.Equal("explorer.exe", Get<Process>(form, "myExplorerProc").StartInfo.FileName);
        Assert.Equal(dir, Get<Process>(form, "myExplorerProc").StartInfo.Arguments);
        // with same-folder output, the output folder is the source's
        Get<MenuItem>(form, "menuItem8").PerformClick();
        Assert.Equal(dir, Get<Process>(form, "myExplorerProc").StartInfo.Arguments);
    }

    [Fact]
    public void DebugWindowShowsLogAndConvertedFiles()
    {
        // Ctrl+D in the file list shows the debug toggle and the debug group box.
        Raise(List, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.D));
        ToolBarButton toggle = Get<ToolBarButton>(form, "toolBarButtonDebug");
        Assert.True(toggle.Visible && Get<GroupBox>(form, "gbDebug").Visible);
        // Click does not change Pushed, so the test sets the pushed state the handler reads before
        // each click.
        toggle.Pushed = true;
        Click("DEBUG");
        WinDebug debug = Get<WinDebug>(form, "DebugWin");
        Assert.True(debug.Visible);
        // The debug window opens against the form's right edge.
        Assert.Equal(form.Left + form.Width, debug.Left);
        AddFiles(Video("a.mpg"));
        Convert();
        string log = "";
        foreach (string line in Get<ListBox>(debug, "lbLog").Items)
        {
            Assert.StartsWith(DateTime.Today.ToShortDateString(), line);
            log += line + "\n";
        }
        Assert.Contains("Files Added: 1", log);
        Assert.Contains("MPEG -> MPEG2", log);
        Assert.Contains("Ready: " + Path.Combine(dir, "a.mpg") + " processed", log);
        ListViewItem file = Get<ListView>(debug, "lvFiles").Items[0];
        Assert.Equal(Path.Combine(dir, "a_.mpg"), file.Text);
        // The form's arg field holds the arguments of the last file it converted.
        Assert.Equal(Get<string>(form, "arg"), file.SubItems[1].Text);
        debug.Close();   // its close box only hides it, so the toggle can show it again
        Assert.False(debug.Visible);
        Click("DEBUG");
        Assert.True(debug.Visible);
        toggle.Pushed = false;
        Click("DEBUG");
        Assert.False(debug.Visible);
    }

    [Fact]
    public void DosBoxRepeatsLastCommand()
    {
        AddFiles(Video("a.mpg"));
        Convert();
        string output = Path.Combine(dir, "a_.mpg");
        // The output is deleted so that its reappearance shows the repeated command ran.
        File.Delete(output);
        Raise(List, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.D));
        Get<Button>(form, "buRepeat").PerformClick();
        WaitFor(() => File.Exists(output) && new FileInfo(output).Length > 0);
        // This only checks that opening the console does not throw.
        Get<Button>(form, "buOpenDosBox").PerformClick();
    }

    [Fact]
    public void PlayOpensSourceOrConvertedFile()
    {
        string a = Video("a.mpg");
        AddFiles(a);
        List.Items[0].Selected = true;
        // Before conversion there is no output yet, so no player starts.
        Get<MenuItem>(form, "miPlayConverted").PerformClick();
        Assert.Null(Get<Process>(form, "myPlayProc"));
        Get<MenuItem>(form, "miPlaySource").PerformClick();
        Process player = Get<Process>(form, "myPlayProc");
        Assert.EndsWith("ffplay.exe", player.StartInfo.FileName);
        Assert.Equal("\"" + a + "\"", player.StartInfo.Arguments);
        // The player is stopped before the conversion starts.
        Click("PLAYSTOP");
        Convert();
        List.Items[0].Selected = true;
        Get<MenuItem>(form, "miPlayConverted").PerformClick();
        player = Get<Process>(form, "myPlayProc");
        Assert.Equal("\"" + Path.Combine(dir, "a_.mpg") + "\"", player.StartInfo.Arguments);
        Click("PLAYSTOP");
    }

    [Fact]
    public void AboutShowsProgramInfos()
    {
        List<string> shown = new List<string>();
        Answer("About", f =>
        {
            foreach (Control c in f.Controls)
                if (c is Label)
                    shown.Add(c.Text);
            Get<Button>(f, "buOK").PerformClick();
        });
        // menuItem6 opens About modally, and the answer callback collects its labels in control
        // order.
        Get<MenuItem>(form, "menuItem6").PerformClick();
        Assert.Equal(new[] { "v0.2.3 - 16.08.2007", "Max Mustermann", "contact@videoconverter.example", "http:\\\\www.videoconverter.example" }, shown);
    }
}
