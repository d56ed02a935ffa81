/*
 * Tests ScannerUIEnabler both as the installed program and by calling its static methods directly.
 * The first test starts the program in a temporary folder that holds a title-pattern file, opens
 * two windows in another process and counts the log lines written each time a window is brought
 * forward. The other two tests switch the current directory to a fresh folder so that the log file
 * lands there, and restore it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ScannerUIEnabler;
using Xunit;

namespace Tests
{
    public class ScannerUIEnablerTests
    {
        static string TopWindowTitle()
        {
            // getTopWindow prints the top window's title instead of returning it, so console
            // output is captured in a StringWriter and the original writer is put back even if the
            // call throws.
            TextWriter console = Console.Out;
            var title = new StringWriter();
            Console.SetOut(title);
            try { global::ScannerUIEnabler.ScannerUIEnabler.getTopWindow(); }
            finally { Console.SetOut(console); }
            return title.ToString().Trim();
        }

        static int BroughtForward(string log)
        {
            // Counts the log lines that mark a window being brought forward; a missing log, as
            // before the first timer tick, counts as zero.
            return File.Exists(log) ? File.ReadAllLines(log).Count(l => l.Contains("Inside Show Window by file")) : 0;
        }

        [Fact]
        public void BringsTheWindowWhoseTitleMatchesToTheFront()
        {
            string dir = Install.NewFolder();
            string log = Path.Combine(dir, LogHelper.logFileName);
            // A single pattern line; the test expects it to match only the first of the two window
            // titles.
            File.WriteAllText(Path.Combine(dir, ScannerUIEnablerFrm.titlesFileName), "scanner t[a-z]+\n");
            var enabler = Install.StartScannerUIEnabler(dir);
            var windows = Install.ShowWindows("Briroto Scanner Toolkit", "Other window");
            try
            {
                // Polls every 200 ms for at most 100 tries, about 20 seconds, until the first
                // bring-forward is logged.
                for (int i = 0; i < 100 && BroughtForward(log) == 0; i++)
                    Thread.Sleep(200);
                // A few more ticks, in which the other window must not be brought forward.
                Thread.Sleep(3000);
                // Exactly one entry, so the later ticks neither raise the matched window again nor
                // raise the other window.
                Assert.Equal(1, BroughtForward(log));
                Assert.Equal("Briroto Scanner Toolkit", TopWindowTitle());
            }
            finally
            {
                // Both processes are killed even when an assertion fails, since the enabler would
                // otherwise keep ticking.
                enabler.Kill();
                windows.Kill();
            }
        }

        [Fact]
        public void AProcessThatCannotBeOpenedDoesNotStopTheNextOneFromBeingChecked()
        {
            // `true` exits at once, and waiting for it means the Process refers to a finished
            // process whose details can no longer be read.
            Process exited = Process.Start("true");
            exited.WaitForExit();
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Install.NewFolder());
            try
            {
                global::ScannerUIEnabler.ScannerUIEnabler.showWindowByProcess(
                    new[] { exited, Process.GetCurrentProcess() }, new HashSet<long>());
                // Both command lines are looked up: reading the exited one's path fails, and under
                // Mono so does every WMI query; each failure is logged.
                Assert.Equal(2, File.ReadAllLines(LogHelper.logFileName).Count(l => l.Contains("Error in GetCommandLine Method")));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void LogHelperWritesAnEmptyLevelAsInfo()
        {
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Install.NewFolder());
            try
            {
                // An empty level is expected to be written as INFO, and lines are expected to
                // appear in call order.
                LogHelper.Instance.WriteToLogFile("", "first");
                LogHelper.Instance.WriteToLogFile("ERROR", "second");
                string[] lines = File.ReadAllLines(LogHelper.logFileName);
                Assert.EndsWith(" : INFO : first", lines[0]);
                Assert.EndsWith(" : ERROR : second", lines[1]);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
