/*
 * Runs the main form as a single instance across sessions via a Global named mutex; exceptions
 * escaping startup or the form are logged only when enabled.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Configuration;

namespace ScannerUIEnabler
{
    public class Program
    {
        static string appGuid = typeof(Program).GUID.ToString();

        static string loggingEnabled = ConfigurationManager.AppSettings["loggingEnabled"] ?? "false";

        [STAThread]
        public static void Main()
        {
            try
            {
                using (Mutex mutex = new Mutex(false, @"Global\" + appGuid))
                {
                    // A zero timeout returns at once; false means another instance owns the mutex,
                    // so this one exits silently.
                    if (!mutex.WaitOne(0, false))
                    {
                        return;
                    }
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new ScannerUIEnablerFrm());
                }
            }
            catch (Exception e)
            {
                // The comparison is exact and case-sensitive, so only "true" enables logging.
                if (loggingEnabled.Equals("true"))
                    LogHelper.Instance.WriteToLogFile("Info", "exception: " + e.Message);
            }
        }
    }

}
