using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace WinViCo
{
    /// <summary>
    /// Starts the outside programs: ffmpeg and ffplay from the "ffmpeg" subfolder of the program
    /// directory, and the DOS box.
    /// </summary>
    public class ConverterWrapper
    {
        // start the encoder with the given arguments

        public static Process Ffmpeg(String arg, bool ShowWindow)
        {
            return StartProc(Application.StartupPath + "\\ffmpeg\\ffmpeg.exe", arg, Application.StartupPath, ShowWindow);
        }

        // play a video in the external player

        public static Process PlayVideo(String file, bool ShowWindow)
        {
            return StartProc(Application.StartupPath + "\\ffmpeg\\ffplay.exe", file, Application.StartupPath, ShowWindow);
        }

        public static void OpenDosBox(String path, bool ShowWindow)
        {
            StartProc("cmd.exe", "", path, ShowWindow);
        }

        // repeat the last encoder command, saved by Form1 in lastcmd.bat

        public static void FfmpegDebug(String path, bool ShowWindow)
        {
            StartProc("cmd.exe", "/c lastcmd.bat", path, ShowWindow);
        }

        private static Process StartProc(String file, String arg, String dir, bool ShowWindow)
        {
            Process proc = new Process();

            proc.StartInfo.FileName = file;
            // Form1 joins paths with "\"; where the folder separator is "/", the arguments get that.
            proc.StartInfo.Arguments = arg.Replace('\\', Path.DirectorySeparatorChar);
            proc.StartInfo.WorkingDirectory = dir;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = !ShowWindow;

            proc.Start();

            return proc;
        }
    }
}
