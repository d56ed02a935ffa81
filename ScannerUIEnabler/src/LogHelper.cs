using System;
using System.IO;

namespace ScannerUIEnabler
{
    /// <summary>
    /// Process-wide singleton that appends timestamped lines to a log file; every call opens and
    /// closes the file, so no handle is held between writes.
    /// </summary>
    public class LogHelper
    {
        //Lock object to handle multithreading necessities.
        public const string LockObject = "LogHelper";

        //Name of log file into which Log information is stored
        public const string logFileName = "ScannerUIlog.txt";

        //Singleton class instance
        public static LogHelper instanceVariable = null;

        private LogHelper()
        {
        }

        //Returns instance of the LogHelper
        public static LogHelper Instance
        {
            get
            {
                // Locking on a string constant means any other code locking on the same interned
                // literal shares this lock.
                lock (LockObject)
                {
                    if (instanceVariable == null)
                    {
                        instanceVariable = new LogHelper();
                    }
                    return instanceVariable;
                }
            }
        }

        //Function to write the messages of any type to log file
        public void WriteToLogFile(string level, string message)
        {
            System.IO.StreamWriter sw = null;
            try
            {
                // An empty level becomes "INFO"; a null level throws here and the catch below
                // swallows it, so the line is not written.
                if (level.Length == 0)
                    level = "INFO : ";
                else
                    level = level + " : ";
                string time = DateTime.Now.ToString() + " : ";
                // The relative name resolves against the current working directory, and append
                // mode creates the file on first use.
                sw = new System.IO.StreamWriter(logFileName, true);
                sw.WriteLine(time + level + message);
            }
            catch (Exception ex)
            {
                // Logging failures never reach the caller; only the stack trace goes to the
                // console.
                Console.WriteLine("*************" + ex.StackTrace);
            }
            finally
            {
                // The writer is null when the constructor failed, and a failing Close is ignored
                // so the finally block cannot throw.
                if (sw != null)
                {
                    try { sw.Close(); }
                    catch (Exception) { }
                }
            }
        }
    }
}
