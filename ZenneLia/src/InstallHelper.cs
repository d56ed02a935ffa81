/*
 * Prepares a set of batch files in the current working directory and then launches one of them.
 * First the start batch file is rebuilt from a template, with the directory filled in. Next, three
 * .lnk shortcuts are built for the batch files. Those shortcuts are then copied into the user's
 * Startup folder and into a Start Menu subfolder. Every bare file name is resolved against the
 * current directory, so the program must run from the folder that holds the batch files, the
 * template and the icon.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace ZenneLia
{
    public static class InstallHelper
    {
        /// <summary>
        /// Start and stop batch files that the shortcuts point to; both become full paths under the
        /// current directory.
        /// </summary>
        static string BrirotoStartFile = "BrirotoScannerServiceStart.bat";
        static string BrirotoStopFile = "CyleNo.bat";

        /// <summary>
        /// Must equal the names passed to CreateShortcut in CreateShotCutFiles plus ".lnk", because
        /// the copy methods look up the shortcut files by these names.
        /// </summary>
        static string BrirotoStartShortCut = "BrirotoTransactScannerServiceStart.lnk";
        static string BrirotoStopShortCut = "BrirotoTransactScannerServiceStop.lnk";

        static string BrirotoUninstallFile = "BrirotoScannerServiceUninstall.bat";
        static string BrirotoUninstallShortCut = "UninstallBrirotoTransactScannerService.lnk";
        // in bat file to replace.
        static string backup_file = "ESSStart_Backup.bat";

        /// <summary>
        /// This method replace file path in BrirotoScannerServiceStart.bat
        /// </summary>
        public static void UpdateFileforStartUP()
        {
            // Reads the template rather than the start file, so the template keeps its placeholder
            // and a rerun can rebuild the start file.
            try {
                string newfilePath = Path.GetFullPath(
                    BrirotoStartFile);

                string directoryName = Path.GetDirectoryName(
                    newfilePath);

                string backup_filePath = Path.GetFullPath(
                    backup_file);

                string backupfileContent = File.ReadAllText(backup_filePath);

                // Replaces every occurrence: when run from C:\Tools, a line "cd @@INSTALLDIR@@"
                // becomes "cd C:\Tools".
                backupfileContent = backupfileContent.Replace(
                    "@@INSTALLDIR@@", directoryName);
                // Overwrites any existing start file; on any failure the error is printed and the
                // caller carries on.
                File.WriteAllText(newfilePath, backupfileContent);
            }
            catch (Exception ex) {
                //some exception
                Console.WriteLine(ex.ToString());
            }
        }
        
        /// <summary>
        ///  This method copy file to startup folder
        /// </summary>
        public static void CopyFileToStartUpFolder()
        {
            try {
                string sourceFile = Path.GetFullPath(
                    BrirotoStartShortCut);

                string copyFile = Environment.GetFolderPath(
                    Environment.SpecialFolder.Startup) + "\\" +
                    BrirotoStartShortCut;

                // Removes an earlier copy first, although the overwrite flag on the copy also
                // covers that case.
                if (File.Exists(copyFile)) {
                    File.Delete(copyFile);
                }
                File.Copy(sourceFile, copyFile, true);
            }
            catch (Exception ex) {
                //some exception
                Console.WriteLine(ex.ToString());
            }
        }

        public static void CopyFileToStartMenu()
        {
            try {
                string sourceFile = Path.GetFullPath(
                    BrirotoStartShortCut);

                string sourceFile1 = Path.GetFullPath(
                    BrirotoStopShortCut);

                string sourceFile2 = Path.GetFullPath(
                   BrirotoUninstallShortCut);


                // The subfolder is deleted with its contents and recreated on every run, so
                // shortcuts left from an earlier run are cleared before the three copies.
                string folderlocation = Environment.GetFolderPath(
                Environment.SpecialFolder.StartMenu) +
                "\\BrirotoTransactScannerService";

                string copyFile = Environment.GetFolderPath(
                Environment.SpecialFolder.StartMenu) +
                "\\BrirotoTransactScannerService" + "\\" +
                BrirotoStartShortCut;

                string copyFile1 = Environment.GetFolderPath(
                Environment.SpecialFolder.StartMenu) +
                "\\BrirotoTransactScannerService" + "\\" +
                BrirotoStopShortCut;

                string copyFile2 = Environment.GetFolderPath(
                Environment.SpecialFolder.StartMenu) +
                "\\BrirotoTransactScannerService" + "\\" +
                BrirotoUninstallShortCut;


                if (Directory.Exists(folderlocation)) {
                    Directory.Delete(folderlocation, true);
                }
                Directory.CreateDirectory(folderlocation);
                Thread.Sleep(1000);
                // If one copy throws, the copies after it are skipped and the error is printed.
                File.Copy(sourceFile, copyFile, true);
                File.Copy(sourceFile1, copyFile1, true);
                File.Copy(sourceFile2, copyFile2, true);
                

            }
            catch (Exception ex) {
                //some exception
                Console.WriteLine(ex.ToString());
            }
        }


        public static void CreateShotCutFiles()
        {
            var working_dir = Path.GetDirectoryName(BrirotoStartFile);

            string targetFileLocationStart = Path.GetFullPath(BrirotoStartFile);
            string targetFileLocationStop = Path.GetFullPath(BrirotoStopFile);
            string targetFileLocationUninstall = Path.GetFullPath(BrirotoUninstallFile);

            // No exception is caught here, so a failure ends Main before the copy and start steps.
            CreateShortcut("BrirotoTransactScannerServiceStart",
                    working_dir, targetFileLocationStart);

            CreateShortcut("BrirotoTransactScannerServiceStop",
                    working_dir, targetFileLocationStop);

            CreateShortcut("UninstallBrirotoTransactScannerService",
                    working_dir, targetFileLocationUninstall);

        }

        public static void CreateShortcut(string shortcutName, string shortcutPath, string targetFileLocation)
        {
            // Looks for the icon as Briroto.ico in the current directory; the path is set on the
            // shortcut without checking that the file exists.
            string iconlocation = Path.GetFullPath("Briroto.ico");

            string shortcutLocation = Path.Combine(shortcutPath, shortcutName + ".lnk");
            // Uses the Windows Script Host COM object; nothing is written to disk until Save is
            // called.
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();

            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutLocation);

            // The shortcut runs the batch file with the batch file's own folder as its working
            // directory.
            string workingdir = Path.GetDirectoryName(targetFileLocation);
            shortcut.Description = shortcutName;
            shortcut.IconLocation = iconlocation;
            shortcut.TargetPath = targetFileLocation;
            shortcut.WorkingDirectory = workingdir;
            shortcut.Save();

        }

        public static bool ExecuteCommand()
        {
            try {
                // Returns true when Process.Start does not throw, which shows only that the launch
                // was made, not that the batch file succeeded.
                Process.Start(BrirotoStartFile);
                return true;
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
