using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TaskStructure;

namespace Automation.SchedulerLibrary
{
    /// <summary>
    /// Writes of the product's scheduler. Each one changes the store under the task file path the
    /// schedule runs (its Argument), saves the store file and answers "" or the error text.
    /// </summary>
    internal static class ReadWriteTaskSchedules
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<TaskSchedules>), new XmlRootAttribute("Schedules"));

        internal static DateTime LastStoreWriteTime;

        /// <summary>
        /// Adds the schedule under taskPath, replacing any schedule of the same name.
        /// loggedInUser, when given, is recorded in the log.
        /// </summary>
        public static string AddUpdateSchedule(string taskPath, ScheduleInfo schedule, string loggedInUser)
        {
            string result = Write(dic => { Remove(dic, s => NameEquals(s, schedule.Name)); Put(dic, taskPath, schedule); });
            if (string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(loggedInUser))
                Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Info, "AddUpdateSchedule", schedule.Name + " saved by " + loggedInUser);
            return result;
        }

        /// <summary>
        /// Saves a schedule got from ScheduleRetrievalMethods after it was changed; a changed
        /// Argument moves it to that task file's entry.
        /// </summary>
        public static string UpdateSchedule(ScheduleInfoWithKey schedule)
        {
            if (schedule.Schedule == null) return "Schedule not found.";
            return AddUpdateSchedule(schedule.Schedule.Argument, schedule.Schedule, "");
        }

        public static string DeleteScheduleByName(string scheduleName)
        {
            return Write(dic => Remove(dic, s => NameEquals(s, scheduleName)));
        }

        public static string DeleteScheduleByTask(string taskPath)
        {
            return Write(dic => Remove(dic, s => PathEquals(s.Argument, taskPath)));
        }

        public static string DeleteScheduleByNameAndTaskPath(string scheduleName, string taskPath)
        {
            return Write(dic => Remove(dic, s => NameEquals(s, scheduleName) && PathEquals(s.Argument, taskPath)));
        }

        /// <summary>
        /// Points every scheduled task (ScheduledTaskDescription) that runs oldPath at newPath, as
        /// the Windows branch of Schedule.UpdateTaskFilesInSchedules does.
        /// </summary>
        public static string UpdateSchedulesWithNewTaskPath(string oldPath, string newPath)
        {
            return Write(dic =>
            {
                List<ScheduleInfo> moved = Remove(dic, s => PathEquals(s.Argument, oldPath) && s.Description == Routines.ScheduledTaskDescription);
                foreach (ScheduleInfo schedule in moved)
                {
                    schedule.Argument = newPath;
                    Put(dic, newPath, schedule);
                }
            });
        }

        internal static bool NameEquals(ScheduleInfo schedule, string name)
        {
            return string.Equals(schedule.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        internal static bool PathEquals(string path, string otherPath)
        {
            return string.Equals(path, otherPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs change on a copy of the dictionary, each entry with its own schedule list, saves it
        /// and makes it the store's; on an error the store in memory stays as it was.
        /// </summary>
        private static string Write(Action<Dictionary<int, TaskSchedules>> change)
        {
            lock (Routines.StoreLock)
            {
                try
                {
                    if (string.IsNullOrEmpty(Routines.ScheduleFilePath)) return "The scheduler library is not initialized.";
                    Dictionary<int, TaskSchedules> dic = Routines.TaskSchedulesDictionary.ToDictionary(e => e.Key, e => new TaskSchedules { Key = e.Value.Key, TaskPath = e.Value.TaskPath, _schedules = new List<ScheduleInfo>(e.Value._schedules) });
                    change(dic);
                    string result = SaveStore(dic);
                    if (string.IsNullOrEmpty(result)) Routines.TaskSchedulesDictionary = dic;
                    return result;
                }
                catch (Exception ex)
                {
                    Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Error, "Write", ex.Message);
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// Takes the matching schedules out of their entries (an entry left empty goes) and
        /// answers them.
        /// </summary>
        private static List<ScheduleInfo> Remove(Dictionary<int, TaskSchedules> dic, Func<ScheduleInfo, bool> match)
        {
            List<ScheduleInfo> removed = new List<ScheduleInfo>();
            foreach (KeyValuePair<int, TaskSchedules> entry in dic.ToList())
            {
                removed.AddRange(entry.Value._schedules.Where(match));
                entry.Value._schedules.RemoveAll(s => match(s));
                if (entry.Value._schedules.Count == 0) dic.Remove(entry.Key);
            }
            return removed;
        }

        private static void Put(Dictionary<int, TaskSchedules> dic, string taskPath, ScheduleInfo schedule)
        {
            TaskSchedules entry = dic.Values.FirstOrDefault(t => PathEquals(t.TaskPath, taskPath));
            if (entry == null)
            {
                entry = new TaskSchedules();
                entry.Key = dic.Count == 0 ? 1 : dic.Keys.Max() + 1;
                entry.TaskPath = taskPath;
                dic.Add(entry.Key, entry);
            }
            entry._schedules.Add(schedule);
        }

        /// <summary>
        /// Reads the store file into TaskSchedulesDictionary and the user list; a missing file is an
        /// empty store. On an error the store in memory stays as it was.
        /// </summary>
        internal static string LoadStore()
        {
            lock (Routines.StoreLock)
            {
                try
                {
                    Dictionary<int, TaskSchedules> dic = new Dictionary<int, TaskSchedules>();
                    List<string> users = new List<string>();
                    if (File.Exists(Routines.ScheduleFilePath))
                    {
                        LastStoreWriteTime = File.GetLastWriteTimeUtc(Routines.ScheduleFilePath);
                        XmlDocument doc = new XmlDocument();
                        doc.Load(Routines.ScheduleFilePath);
                        foreach (XmlElement user in doc.DocumentElement.SelectNodes("User"))
                            users.Add(user.GetAttribute("Name"));
                        foreach (TaskSchedules entry in (List<TaskSchedules>)Serializer.Deserialize(new XmlNodeReader(doc)))
                            dic.Add(entry.Key, entry);
                    }
                    Routines.TaskSchedulesDictionary = dic;
                    ReadWriteUserInfo.Users = users;
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Error, "LoadStore", ex.Message);
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// Writes the users (as User elements, Id being the place in the list) and the task entries
        /// of dic to the store file.
        /// </summary>
        internal static string SaveStore(Dictionary<int, TaskSchedules> dic)
        {
            lock (Routines.StoreLock)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    using (XmlWriter writer = doc.CreateNavigator().AppendChild())
                        Serializer.Serialize(writer, dic.Values.OrderBy(t => t.Key).ToList());
                    for (int i = ReadWriteUserInfo.Users.Count - 1; i >= 0; i--)
                    {
                        XmlElement user = doc.CreateElement("User");
                        user.SetAttribute("Id", (i + 1).ToString());
                        user.SetAttribute("Name", ReadWriteUserInfo.Users[i]);
                        doc.DocumentElement.PrependChild(user);
                    }
                    doc.Save(Routines.ScheduleFilePath);
                    LastStoreWriteTime = File.GetLastWriteTimeUtc(Routines.ScheduleFilePath);
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Error, "SaveStore", ex.Message);
                    return ex.Message;
                }
            }
        }
    }
}
