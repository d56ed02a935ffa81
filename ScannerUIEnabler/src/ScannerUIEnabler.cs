using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Management;
using System.IO;
using System.Configuration;

namespace ScannerUIEnabler
{
    /// <summary>
    /// Finds the scanner tool's windows and forces them to the foreground. Each method returns the
    /// set of handles already brought forward, so repeated calls skip them.
    /// </summary>
    public class ScannerUIEnabler
    {
        //DLL imports to Show Window on Top

        [DllImport("User32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("USER32.DLL")]
        static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool EnumThreadWindows(int dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool EnumDesktopWindows(IntPtr hDesktop, EnumDelegate lpEnumCallbackFunction, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("User32.dll", SetLastError = true)]
        static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowThreadProcessId(IntPtr hWnd, int lpdwProcessId);

        [DllImport("user32.dll")]
        static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);

        [DllImport("kernel32.dll")]
        static extern int GetCurrentThreadId();

        /// <summary>
        /// Arguments of SetWindowPos; the SWP_ flags combine by OR.
        /// </summary>
        private const int HWND_TOPMOST = -1;
        private const int HWND_TOP = 0;
        private const int HWND_NOTOPMOST = -2;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOSIZE = 0x0001;

        private delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

        private delegate bool EnumWindowsProc(
            IntPtr hwnd,
            IntPtr lParam
         );

        delegate bool EnumDelegate(
            IntPtr hWnd,
            int lParam
        );

        static string loggingEnabled = ConfigurationManager.AppSettings["loggingEnabled"] ?? "false";

        //This method gets the Text of a Window given its Handle
        static string GetText(IntPtr hWnd)
        {
            // Allocate correct string length first
            int length = GetWindowTextLength(hWnd);
            // One extra slot leaves room for the terminating null; for a 10-character title the
            // capacity is 11.
            StringBuilder sb = new StringBuilder(length + 1);
            GetWindowText(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// This method returns Command line arguments of a process
        /// </summary>
        static string GetCommandLine(Process process)
        {
            // The result starts with the executable path when it can be read; if that or the WMI
            // query fails, the error is logged and callers still never get null here.
            StringBuilder Sb = new StringBuilder();

            try
            {
                Sb.Append(process.MainModule.FileName);
                // Every appended part is followed by a space, so patterns match against "path
                // cmdline ".
                Sb.Append(" ");
                using (ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
                {
                    // The query filters on a single process id, so at most one row is expected.
                    foreach (ManagementObject @object in searcher.Get())
                    {
                        Sb.Append(@object["CommandLine"]);
                        Sb.Append(" ");
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.WriteToLogFile("ERROR", "Error in GetCommandLine Method " + e.Message);
            }
            return Sb.ToString();

        }

        /// <summary>
        /// This method gets all window handles for a given Process
        /// </summary>
        static IEnumerable<IntPtr> EnumerateProcessWindowHandles(int processId)
        {
            var handles = new List<IntPtr>();

            // Only top-level windows owned by each thread are enumerated; the callback returns
            // true to continue enumeration.
            foreach (ProcessThread thread in Process.GetProcessById(processId).Threads)
                EnumThreadWindows(thread.Id,
                    (hWnd, lParam) => { handles.Add(hWnd); return true; }, IntPtr.Zero);

            return handles;
        }

        /// <summary>
        /// This method will return the handle to the window that is currently selected
        /// </summary>
        public static IntPtr getTopWindow()
        {
            IntPtr hWnd;
            StringBuilder winText = new StringBuilder(256);
            hWnd = GetForegroundWindow();
            // A return of 0 means the foreground window has no title or the call failed; the
            // handle is returned either way.
            if (GetWindowText(hWnd, winText, 256) > 0)
            {
                Console.WriteLine(winText.ToString());
            }
            return hWnd;
        }

        /// <summary>
        /// This method brings to the front the windows whose titles match the patterns in the given file
        /// </summary>
        public static HashSet<long> getProcessWindowByFile(String filename, HashSet<long> handleSet)
        {
            try
            {
                //Read all lines in the text file into a string array
                string[] textlines = File.ReadAllLines(filename);
                var result = new List<ProgramNode>();
                // Only visible windows with a non-empty title are collected; returning true keeps
                // the enumeration going.
                EnumDelegate delegateEnumerator = delegate(IntPtr hWnd, int lParam)
                {
                    //Retrieve the title of the window.
                    StringBuilder sb = new StringBuilder(255);
                    // The length passed is one more than the builder's capacity.
                    GetWindowText(hWnd, sb, sb.Capacity + 1);
                    string title = sb.ToString();
                    //Check if the Handle belongs to a visible window
                    if (IsWindowVisible(hWnd) && !string.IsNullOrEmpty(title))
                    {
                        ProgramNode node = new ProgramNode();
                        node.title = title;
                        node.handle = hWnd;
                        result.Add(node);
                    }
                    return true;
                };
                // Matching runs only if the desktop enumeration reports success; otherwise the set
                // is returned unchanged.
                if (EnumDesktopWindows(IntPtr.Zero, delegateEnumerator, IntPtr.Zero))
                {
                    foreach (ProgramNode node in result)
                    {
                        //Check if the Window title contains any of the string from the text file
                        foreach (string line in textlines)
                        {
                            //Bring Window to the front if it contains the string in the text File using REGEX comparison;
                            //a blank line would match every title, so it is skipped
                            if (!string.IsNullOrWhiteSpace(line) && Regex.IsMatch(node.title, line, RegexOptions.IgnoreCase))
                            {
                                // Handles are stored as 64-bit values, so the set works the same
                                // in 32-bit and 64-bit processes.
                                if (!handleSet.Contains(node.handle.ToInt64()))
                                {
                                    // Windows whose title matches "theAwtToolkitWindow" are
                                    // skipped even when a pattern matches them.
                                    if (!Regex.IsMatch(GetText(node.handle).Trim(), "theAwtToolkitWindow",
                                                            RegexOptions.IgnoreCase))
                                    {
                                        if (loggingEnabled.Equals("true"))
                                            LogHelper.Instance.WriteToLogFile("Info",
                                                "Inside Show Window by file v3 by Process :" + node.handle.ToString());

                                        // Get thread id of the current window
                                        int foreThread = GetWindowThreadProcessId(GetForegroundWindow(), (int)IntPtr.Zero);

                                        // Get the thread iD of the window to be brought to foreground
                                        int appThread = GetWindowThreadProcessId(node.handle, (int)IntPtr.Zero);

                                        // Check if the window is minimized
                                        if (IsIconic(node.handle))
                                        {
                                            // 9 is SW_RESTORE, which un-minimizes the window; the
                                            // async form does not wait for the target thread to
                                            // respond.
                                            ShowWindowAsync(node.handle, 9);
                                        }

                                        // Attach both the thread to make the window visible
                                        AttachThreadInput(foreThread, appThread, true);
                                        // These calls run while the input queues are attached,
                                        // which lets a background process take the foreground.
                                        SetForegroundWindow(node.handle);
                                        SwitchToThisWindow(node.handle, true);

                                        // SWP_NOMOVE | SWP_NOSIZE keep position and size, so only
                                        // the Z-order changes.
                                        SetWindowPos(node.handle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);

                                        // A handle is recorded only when BringWindowToTop
                                        // succeeds, so a failed window is tried again on the next
                                        // call.
                                        if (BringWindowToTop(node.handle))
                                        {
                                            ShowWindow(node.handle, 5);
                                            handleSet.Add(node.handle.ToInt64());
                                        }
                                        // Detaching must always follow the attach above, or the
                                        // two threads keep sharing input state.
                                        AttachThreadInput(foreThread, appThread, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (loggingEnabled.Equals("true"))
                    LogHelper.Instance.WriteToLogFile("ERROR",
                            "Error in getProcessWindowByFile Method " + e.Message);
            }
            // The same set instance is returned, and on error it holds whatever was added before
            // the exception.
            return handleSet;
        }

        /// <summary>
        /// This method gets all the child processes for a given process using Win32 Process Query
        /// </summary>
        public static List<int> getChildProcesses(Process process)
        {
            List<int> children = new List<int>();
            ManagementObjectCollection mos;
            // Child processes are found by ParentProcessId; the recursion goes only one level
            // deep.
            string query = string.Format("select * from win32_process where ParentProcessId={0}", process.Id);
            ObjectQuery objectQuery = new ObjectQuery(query);
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(objectQuery))
            using (mos = searcher.Get())
            {
                foreach (ManagementObject mo in mos)
                {
                    try
                    {
                        // A row that cannot be converted is logged and skipped, so the rest of the
                        // children are still returned.
                        int childId = Convert.ToInt32(mo["ProcessId"].ToString());
                        children.Add(childId);
                    }
                    catch (Exception e)
                    {
                        if (loggingEnabled.Equals("true"))
                            LogHelper.Instance.WriteToLogFile("ERROR", e.Message);

                    }
                }
            }
            return children;
        }

        /// <summary>
        /// This method brings the window to the front depending upon the Scanner Application Process
        /// </summary>
        public static HashSet<long> showWindowByProcess(Process[] process, HashSet<long> handleSet)
        {
            try
            {
                foreach (Process scannerProcess in process)
                {
                    string comandLineArgument = GetCommandLine(scannerProcess);
                    // The match is a case-insensitive regex, so each dot in the pattern matches
                    // any character.
                    if ((comandLineArgument != null) && (Regex.IsMatch(comandLineArgument, "com.briroto.scannertoolkit.Application", RegexOptions.IgnoreCase)))
                    {
                        foreach (IntPtr windowHandle in
                                     EnumerateProcessWindowHandles(scannerProcess.Id))
                        {
                            // Already-handled windows are skipped, which keeps repeated timer
                            // calls from refocusing the same window.
                            if (!handleSet.Contains(windowHandle.ToInt64()))
                            {
                                // Unlike the title-file path, this also requires the window to be
                                // visible, since thread enumeration also returns hidden windows.
                                if (!Regex.IsMatch(GetText(windowHandle).Trim(), "theAwtToolkitWindow",
                                                       RegexOptions.IgnoreCase)
                                        && IsWindowVisible(windowHandle)
                                  )
                                {
                                    if (loggingEnabled.Equals("true"))
                                        LogHelper.Instance.WriteToLogFile("Info",
                                              "Inside Show Window by Process v1 by Process :" + windowHandle.ToString());

                                    // Get thread id of the current window
                                    int foreThread = GetWindowThreadProcessId(GetForegroundWindow(), (int)IntPtr.Zero);
                                    // Get the thread iD of the window to be brought to foreground
                                    int appThread = GetWindowThreadProcessId(windowHandle, (int)IntPtr.Zero);

                                    //Check if the window is minimized .. 

                                    if (IsIconic(windowHandle))
                                    {
                                        ShowWindowAsync(windowHandle, 9);
                                    }
                                    // Attach both the thread to make the window visible
                                    AttachThreadInput(foreThread, appThread, true);

                                    SetForegroundWindow(windowHandle);

                                    SwitchToThisWindow(windowHandle, true);

                                    SetWindowPos(windowHandle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);

                                    if (BringWindowToTop(windowHandle))
                                    {
                                        ShowWindow(windowHandle, 5);
                                        handleSet.Add(windowHandle.ToInt64());
                                    }
                                    AttachThreadInput(foreThread, appThread, false);
                                }
                            }
                        }

                        // Process the windows of the child processes

                        foreach (int childProcessId in getChildProcesses(scannerProcess))
                        {
                            // Child process windows go through the same filter and activation
                            // sequence as the parent's windows.
                            foreach (IntPtr windowHandle in EnumerateProcessWindowHandles(childProcessId))
                            {
                                if (!handleSet.Contains(windowHandle.ToInt64()))
                                {
                                    if (!Regex.IsMatch(GetText(windowHandle).Trim(), "theAwtToolkitWindow",
                                                           RegexOptions.IgnoreCase)
                                                           && IsWindowVisible(windowHandle)
                                    )
                                    {
                                        if (loggingEnabled.Equals("true"))
                                            LogHelper.Instance.WriteToLogFile("Info",
                                            "Inside Show Window by process threads v2 by Process :" + windowHandle);

                                        // Get thread id of the current window
                                        int foreThread = GetWindowThreadProcessId(GetForegroundWindow(), (int)IntPtr.Zero);
                                        // Get the thread iD of the window to be brought to foreground
                                        int appThread = GetWindowThreadProcessId(windowHandle, (int)IntPtr.Zero);
                                        //Check if the window is minimized .. 

                                        if (IsIconic(windowHandle))
                                        {
                                            ShowWindowAsync(windowHandle, 9);
                                        }
                                        // Attach both the thread to make the window visible
                                        AttachThreadInput(foreThread, appThread, true);

                                        SetForegroundWindow(windowHandle);
                                        SwitchToThisWindow(windowHandle, true);
                                        SetWindowPos(windowHandle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);

                                        if (BringWindowToTop(windowHandle))
                                        {
                                            ShowWindow(windowHandle, 5);
                                            handleSet.Add(windowHandle.ToInt64());
                                        }
                                        AttachThreadInput(foreThread, appThread, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (loggingEnabled.Equals("true"))
                    LogHelper.Instance.WriteToLogFile("ERROR", "Error in showWindowByProcess Method " + e.Message);
            }
            // Any exception stops processing the remaining processes, but the handles gathered so
            // far are kept.
            return handleSet;
        }
    }
}
