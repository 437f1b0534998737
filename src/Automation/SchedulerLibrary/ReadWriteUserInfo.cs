using System;
using System.Collections.Generic;

namespace Automation.SchedulerLibrary
{
    /// <summary>
    /// The user new schedules are filed under. The store keeps each user's name once, under the id
    /// of its place in Users (1-based); the password is neither kept nor stored.
    /// </summary>
    internal static class ReadWriteUserInfo
    {
        private static string userName = string.Empty;

        internal static List<string> Users = new List<string>();

        public static void SetUserInfo(string username, string password)
        {
            userName = username ?? string.Empty;
        }

        /// <summary>
        /// A user the store does not know yet is added to it.
        /// </summary>
        public static int GetUserID()
        {
            lock (Routines.StoreLock)
            {
                int index = Users.FindIndex(u => string.Equals(u, userName, StringComparison.OrdinalIgnoreCase));
                if (index >= 0) return index + 1;
                Users.Add(userName);
                if (!string.IsNullOrEmpty(Routines.ScheduleFilePath)) ReadWriteTaskSchedules.SaveStore(Routines.TaskSchedulesDictionary);
                return Users.Count;
            }
        }
    }
}
