using System;
using System.IO;

namespace Automation.Common
{
    /// <summary>
    /// The product log: one line per entry, appended to a file in the application folder.
    /// </summary>
    public static class Log
    {
        public enum Modules
        {
            EventWatcher,
            Events,
            SCHEDULER,
            SchedulerLibrary,
            Service
        }

        public enum LogTypes
        {
            Error
        }

        private const string LogFileName = "Automation.log";

        private static readonly object sync = new object();

        /// <summary>
        /// Appends "time [type] module: message | detail | exception". Never throws: a log that
        /// cannot be written is skipped.
        /// </summary>
        public static void Write(Modules module, LogTypes type, string message, string detail, Exception exception)
        {
            try
            {
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}: {3} | {4} | {5}", DateTime.Now, type, module, message, detail,
                    exception == null ? string.Empty : exception.ToString().Replace(Environment.NewLine, " "));
                lock (sync)
                {
                    File.AppendAllText(Path.Combine(Routines.GetApplicationPath(), LogFileName), line + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
