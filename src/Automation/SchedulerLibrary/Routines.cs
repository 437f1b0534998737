using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TaskStructure;

namespace Automation.SchedulerLibrary
{
    /// <summary>
    /// State of the product's own scheduler: its store, loaded by InitializeLibrary from one file in
    /// the product's folder, and the date pattern its schedules are kept in.
    /// </summary>
    internal static class Routines
    {
        public enum ApplicationSourceType { EventWatcher }

        public static string ScheduledTaskDescription = string.Empty;

        public static string DeployedTaskDescription = string.Empty;

        /// <summary>
        /// One entry per task file. Writes replace the dictionary rather than change it, so a
        /// caller walking the one it got is not disturbed by deletes.
        /// </summary>
        public static Dictionary<int, TaskSchedules> TaskSchedulesDictionary = new Dictionary<int, TaskSchedules>();

        /// <summary>
        /// False: the schedule lists answer only the schedules of the user set through
        /// ReadWriteUserInfo. True: those of every user.
        /// </summary>
        public static bool IsFetchSystemSchedules = false;

        public static readonly CultureInfo SchCultureInfo = CultureInfo.InvariantCulture;

        public static readonly string SchDateTimeFormat = Automation.Common.Constants.DATE_TIME_FORMAT;

        internal static string ProductFolder = Automation.Common.Routines.GetApplicationPath();

        /// <summary>
        /// Empty until InitializeLibrary: writes fail rather than replace a store never read.
        /// </summary>
        internal static string ScheduleFilePath = string.Empty;

        internal static readonly object StoreLock = new object();

        public static string GetSchDateTimeFormat()
        {
            return SchDateTimeFormat;
        }

        /// <summary>
        /// Loads the store file of the product (none yet gives an empty store) and starts the
        /// watcher that reloads it when the file changes. Returns "" or the error text.
        /// </summary>
        public static string InitializeLibrary(string baseProductName, ApplicationSourceType sourceType)
        {
            try
            {
                ScheduleFilePath = Path.Combine(ProductFolder, baseProductName + "Schedules.xml");
                string result = ReadWriteTaskSchedules.LoadStore();
                RefreshScheduleAlgorithm.StartScheduleDirectoryWatcher(ScheduleFilePath);
                Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Info, "InitializeLibrary", sourceType + ": " + ScheduleFilePath);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Error, "InitializeLibrary", ex.Message);
                return ex.Message;
            }
        }
    }
}
