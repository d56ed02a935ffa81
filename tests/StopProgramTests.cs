/*
 * Checks the two stop programs: CyleNo must end only the process named java that was started from
 * its own working folder, and ScannerUIEnablerStop must end a running ScannerUIEnabler.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class StopProgramTests
    {
        static Process StartJava(string folder)
        {
            Directory.CreateDirectory(folder);
            // Copying sleep under the name java gives a process named java that just waits 60
            // seconds, without needing a Java runtime.
            File.Copy("/bin/sleep", Path.Combine(folder, "java"));
            return Install.Start(Path.Combine(folder, "java"), "60", folder);
        }

        [Fact]
        public void CyleNoEndsTheJavaStartedFromItsFolderOnly()
        {
            string dir = Install.NewFolder();
            Process own = StartJava(Path.Combine(dir, "ScannerService"));
            Process other = StartJava(Path.Combine(dir, "OtherTool"));
            try
            {
                // Running it from the ScannerService folder makes only the copy started there its
                // own, so the OtherTool copy must survive.
                string output = Install.Run("CyleNo.exe", Path.Combine(dir, "ScannerService"));

                Assert.Contains("BrirotoTransactScannerService stoped..", output);
                Assert.True(own.WaitForExit(5000));
                Assert.False(other.HasExited);
            }
            finally
            {
                if (!own.HasExited) own.Kill();
                other.Kill();
            }
        }

        [Fact]
        public void ScannerUIEnablerStopEndsTheRunningScannerUIEnabler()
        {
            string dir = Install.NewFolder();
            Process enabler = Install.StartScannerUIEnabler(dir);
            try
            {
                // Gives the enabler a second to start before the stop program looks for it.
                Thread.Sleep(1000);
                string output = Install.Run("ScannerUIEnablerStop.exe", Install.Dir);

                Assert.Contains("BrirotoScannerService stoped..", output);
                Assert.True(enabler.WaitForExit(5000));
            }
            finally
            {
                if (!enabler.HasExited) enabler.Kill();
            }
        }
    }
}
