/*
 * Runs the install steps in a fixed order and reports progress on the console. The start batch
 * file is regenerated before shortcuts to it are made, and the shortcuts exist before they are
 * copied to the Startup folder and the Start Menu. The batch file is launched last, and the window
 * stays open until a key is pressed.
 */
using System;

namespace ZenneLia
{
    class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("Please don't close this windows....");
            Console.WriteLine("updating folder path in  files....");
            Console.WriteLine("....");
            InstallHelper.UpdateFileforStartUP();

            InstallHelper.CreateShotCutFiles();

            Console.WriteLine("Copying file to startup folder");
            Console.WriteLine("....");

            InstallHelper.CopyFileToStartUpFolder();

            Console.WriteLine("Copying file to start menu");
            Console.WriteLine("....");

            InstallHelper.CopyFileToStartMenu();

            Console.WriteLine("Installation complete....");
            Console.WriteLine("Starting service....");

            // A failure here is printed, and the service is then not reported as started.
            if (InstallHelper.ExecuteCommand())
                Console.WriteLine("Service started sucessfully....");
            Console.WriteLine("Thanks for installing Briroto Scanner Service ....");
            Console.WriteLine("Press any key to continue...");
            Console.ReadKey();
        }
    }
}
