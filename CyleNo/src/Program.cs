/*
 * Stops a running Java process tied to the working directory. It takes the last segment of the
 * current directory's path, looks through processes named java, and kills the first one whose
 * executable path contains that segment, ignoring case.
 */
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
                // The relative path resolves against the current working directory.
                DirectoryInfo dirInfo = new DirectoryInfo(".");
                string dirName = dirInfo.Name;
                foreach (var process in Process.GetProcessesByName("java"))
                {
                    // A process whose module cannot be read, such as one with denied access, is
                    // skipped and the search goes on.
                    string moduleName;
                    try { moduleName = process.MainModule.FileName; }
                    catch (Exception) { continue; }
                
                    if (moduleName.ToUpper().Contains(dirName.ToUpper()))
                    {
                        process.Kill();
                        Console.WriteLine("BrirotoTransactScannerService stoped..");
                        // Only the first match is killed; any later matches keep running.
                        break;
                    }
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.Message); }
        }
    }
}
