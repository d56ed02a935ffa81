using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs the built programs from the install folder under mono, as their users start them.
    /// </summary>
    static class Install
    {
        public static readonly string Dir = Path.GetFullPath(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "install"));

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "install-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Process Start(string program, string arguments, string workingDirectory)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = workingDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process process = Process.Start(info);
            process.StandardInput.Close();
            return process;
        }

        /// <summary>Runs one of the console programs to its end and returns what it printed.</summary>
        public static string Run(string exe, string workingDirectory)
        {
            using (Process process = Start("mono", "\"" + Path.Combine(Dir, exe) + "\"", workingDirectory))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>Starts ScannerUIEnabler through its launcher, so that its process bears its name.</summary>
        public static Process StartScannerUIEnabler(string workingDirectory)
        {
            return Start(Path.Combine(Dir, "ScannerUIEnabler"),
                "\"" + Path.Combine(Dir, "ScannerUIEnabler.exe") + "\"", workingDirectory);
        }

        /// <summary>Shows, in another process, one window a title, in the order given.</summary>
        public static Process ShowWindows(params string[] titles)
        {
            return Start("mono", "\"" + typeof(Install).Assembly.Location + "\" \"" + string.Join("\" \"", titles) + "\"",
                Path.GetTempPath());
        }

        public static void Main(string[] titles)
        {
            foreach (string title in titles)
            {
                new Form { Text = title }.Show();
            }
            Application.Run();
        }
    }
}
