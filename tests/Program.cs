using System;
using System.Runtime.InteropServices;

/// <summary>
/// Runs the tests and ends the process with their result. Mono's own shutdown may fail afterwards
/// while it finalizes the dialogs the tests leave behind, so it is skipped.
/// </summary>
static class Program
{
    [DllImport("libc")]
    static extern void _exit(int status);

    static int Main(string[] args)
    {
        int result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
        Console.Out.Flush();
        _exit(result);
        return result;
    }
}
