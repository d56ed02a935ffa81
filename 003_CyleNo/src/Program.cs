using System;
using System.IO;
using System.Diagnostics;
namespace CyleNo
{
    public class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                string dir = Directory.GetCurrentDirectory();
                DirectoryInfo dirInfo = new DirectoryInfo(".");
                string dirName = dirInfo.Name;
                // Only java processes are checked; the first whose executable path contains the
                // current folder name, compared case-insensitively, is killed, and any others are
                // left running.
                foreach (var process in Process.GetProcessesByName("java"))
                {
                    // Any exception here, such as denied module access, ends the whole search.
                    string moduleName = process.MainModule.FileName;
                
                    if (moduleName.ToUpper().Contains(dirName.ToUpper()))
                    {
                        process.Kill();
                        Console.WriteLine("BrirotoTransactScannerService stoped..");
                        break;
                    }
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.Message); }
        }
    }
}
