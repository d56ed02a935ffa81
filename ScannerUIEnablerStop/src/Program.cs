/*
 * Finds running processes named ScannerUIEnabler, kills the first one and prints a stop message;
 * any exception is caught and its message printed.
 */
using System;
using System.Diagnostics;

namespace ScannerUIEnablerStop
{
    class Program
    {
        static void Main(string[] args)
        {

            try
            {
                // If none are running, the array is empty and nothing is printed.
                Process[] processes = Process.GetProcessesByName("ScannerUIEnabler");
                
                foreach (Process proc in processes)           
                {             
                    string targetFile = proc.MainModule.FileName;
                    proc.Kill();
                    Console.WriteLine("BrirotoScannerService stoped..");
                    // Leaving after one kill means any other matching instances keep running.
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
