/*
 * Runs the installer in a fresh temporary folder and checks what it leaves behind: the start
 * script built from the backup script, a shortcut file for each row of Shortcuts, and copies of
 * those shortcuts in the start-menu and startup locations. Shortcut files are read as text, with
 * one key=value line per property.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class ZenneLiaTests
    {
        // Each shortcut, and the file in the install folder that it points at.
        static readonly string[,] Shortcuts = {
            { "BrirotoTransactScannerServiceStart.lnk", "BrirotoScannerServiceStart.bat" },
            { "BrirotoTransactScannerServiceStop.lnk", "CyleNo.bat" },
            { "UninstallBrirotoTransactScannerService.lnk", "BrirotoScannerServiceUninstall.bat" } };

        // Mono answers an empty Startup and Start-menu folder, so with MONO_IOMAP the copies land at the root.
        const string StartMenuFolder = "/BrirotoTransactScannerService";
        const string StartupCopy = "/BrirotoTransactScannerServiceStart.lnk";

        static string NewInstallFolder(bool withBackup)
        {
            string dir = Install.NewFolder();
            if (withBackup)
                File.Copy(Path.Combine(Install.Dir, "ESSStart_Backup.bat"), Path.Combine(dir, "ESSStart_Backup.bat"));
            // The start-menu and startup copies sit at fixed paths shared by every run, so
            // leftovers are removed first; otherwise a run that made no copies would still pass.
            // File.Delete does nothing when the file is absent.
            if (Directory.Exists(StartMenuFolder)) Directory.Delete(StartMenuFolder, true);
            File.Delete(StartupCopy);
            return dir;
        }

        static void AssertShortcutsMadeAndCopied(string dir)
        {
            for (int i = 0; i < Shortcuts.GetLength(0); i++)
            {
                // Each shortcut must lie in the install folder and point at its file there, for
                // example CyleNo.bat for the stop shortcut.
                Assert.Contains("TargetPath=" + Path.Combine(dir, Shortcuts[i, 1]),
                    File.ReadAllLines(Path.Combine(dir, Shortcuts[i, 0])));
                Assert.True(File.Exists(Path.Combine(StartMenuFolder, Shortcuts[i, 0])), Shortcuts[i, 0]);
            }
            Assert.True(File.Exists(StartupCopy));
        }

        [Fact]
        public void InstallsFromTheFolderItRunsIn()
        {
            string dir = NewInstallFolder(true);

            string output = Install.Run("ZenneLia.exe", dir);

            string script = File.ReadAllText(Path.Combine(dir, "BrirotoScannerServiceStart.bat"));
            // The start script must be the backup script with every @@INSTALLDIR@@ placeholder
            // replaced by the install folder's full path.
            Assert.Equal(File.ReadAllText(Path.Combine(dir, "ESSStart_Backup.bat")).Replace("@@INSTALLDIR@@", dir), script);
            Assert.DoesNotContain("@@INSTALLDIR@@", script);
            AssertShortcutsMadeAndCopied(dir);
            Assert.Contains("Thanks for installing", output);
        }

        [Fact]
        public void WithoutTheBackupScriptTheErrorIsPrintedAndTheOtherStepsRun()
        {
            string dir = NewInstallFolder(false);

            string output = Install.Run("ZenneLia.exe", dir);

            // A missing backup script only skips the start script: the error is printed rather
            // than ending the run, and the shortcut steps still take place.
            Assert.Contains("FileNotFoundException", output);
            Assert.False(File.Exists(Path.Combine(dir, "BrirotoScannerServiceStart.bat")));
            AssertShortcutsMadeAndCopied(dir);
        }
    }
}
