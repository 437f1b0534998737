using System;
using System.IO;

namespace Automation.SchedulerLibrary
{
    internal enum SchedulerModules
    {
        EventWatcher,
        WATCHER = EventWatcher,
        Scheduler
    }

    internal enum SchedulerLogTypes
    {
        Info,
        Error,
        Exception
    }

    /// <summary>
    /// The scheduler's log: one line per entry in a file in the product's folder.
    /// </summary>
    internal static class Logger
    {
        private static readonly object sync = new object();

        public static string LogFilePath
        {
            get { return Path.Combine(Routines.ProductFolder, "Scheduler.log"); }
        }

        /// <summary>
        /// Appends "time [type] module method: message". Never throws.
        /// </summary>
        public static void Write(SchedulerModules module, SchedulerLogTypes type, string method, string message)
        {
            try
            {
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} {3}: {4}", DateTime.Now, type, module, method, message);
                lock (sync)
                {
                    File.AppendAllText(LogFilePath, line + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
