using System;
using System.Collections.Generic;
using System.Linq;
using Automation.EventWatcherLibrary.Schedules;
using TaskStructure;

namespace Automation.SchedulerLibrary
{
    /// <summary>
    /// Reads of the product's scheduler. A schedule is found by its name; the lists answer the
    /// current user's schedules unless Routines.IsFetchSystemSchedules is set. The Data methods
    /// answer the text layout of Schedule's Windows branch.
    /// </summary>
    internal static class ScheduleRetrievalMethods
    {
        /// <summary>
        /// The names of the schedules that run taskPath; "" gives every schedule.
        /// </summary>
        public static string[] GetScheduleNamesList(string taskPath)
        {
            return Listed().Where(s => string.IsNullOrEmpty(taskPath) || ReadWriteTaskSchedules.PathEquals(s.Schedule.Argument, taskPath)).Select(s => s.Schedule.Name).ToArray();
        }

        public static ScheduleInfoWithKey GetScheduleByName(string scheduleName)
        {
            return All().FirstOrDefault(s => ReadWriteTaskSchedules.NameEquals(s.Schedule, scheduleName));
        }

        /// <summary>
        /// The description is matched ignoring case, as in the Windows branch.
        /// </summary>
        public static List<ScheduleInfoWithKey> GetSchedulesByDescription(string description)
        {
            return Listed().Where(s => string.Equals(s.Schedule.Description, description, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// The full name of the trigger class that runs the schedule, as the Windows branch answers
        /// its first trigger's type; "" for an unknown name.
        /// </summary>
        public static string GetScheduleType(string scheduleName)
        {
            ScheduleInfo schedule = GetScheduleByName(scheduleName).Schedule;
            if (schedule == null) return string.Empty;
            return typeof(DailyTrigger).Namespace + "." + TypeName(schedule) + "Trigger";
        }

        /// <summary>
        /// 0 name, 1 status, 2 begin date and start time H:mm, 3 trigger text (the trigger class, as
        /// an unbound trigger gives it), 4 program, 5 argument, 6 has-end-date (True or False), 7 end
        /// date, 8 duration, 9 interval; "" for an unknown name. System schedules begin today with
        /// no end date and no repetition, as ScheduleConverter.CreateTrigger makes them.
        /// </summary>
        public static string GetScheduleData(string scheduleName)
        {
            ScheduleInfo schedule = GetScheduleByName(scheduleName).Schedule;
            if (schedule == null) return string.Empty;
            DateTimeScheduleInfo info = schedule.Type == ScheduleInfo.SchType.DateTime ? schedule.DateTimeScheduleInfo : new DateTimeScheduleInfo();
            DateTime start = schedule.Type == ScheduleInfo.SchType.DateTime ? ParseDate(info.StartDateTime) : DateTime.Today;
            return string.Join("|", schedule.Name, schedule.Status, start.Date + " " + start.Hour + ":" + start.Minute.ToString("00"), GetScheduleType(scheduleName),
                schedule.TargetPath, schedule.Argument, info.HasEndDate, ParseDate(info.EndDate).ToShortDateString(), info.RepeatDuration, info.RepeatInterval);
        }

        /// <summary>
        /// The fields of the schedule's kind, in the order of Schedule's Get…ScheduleData for that
        /// kind, each beginning with the begin date; "" for an unknown name.
        /// </summary>
        public static string GetIndividualScheduleData(string scheduleName)
        {
            ScheduleInfo schedule = GetScheduleByName(scheduleName).Schedule;
            if (schedule == null) return string.Empty;
            if (schedule.Type == ScheduleInfo.SchType.System)
            {
                if (schedule.SystemScheduleInfo.Type == ScheduleInfo.SystemSchType.OnIdle)
                    return string.Join("|", DateTime.Today, schedule.SystemScheduleInfo.IdleMinutes);
                return DateTime.Today.ToString();
            }
            DateTimeScheduleInfo info = schedule.DateTimeScheduleInfo;
            DateTime start = ParseDate(info.StartDateTime);
            switch (info.Type)
            {
                case ScheduleInfo.DateTimeSchType.Daily:
                    return string.Join("|", start.Date, info.DaysInterval, start.Hour, start.Minute);
                case ScheduleInfo.DateTimeSchType.Weekly:
                    return string.Join("|", start.Date, info.WeekDays, info.WeeksInterval, start.Hour, start.Minute);
                case ScheduleInfo.DateTimeSchType.Monthly:
                    // The day goes out as the trigger's day bit mask, as the Windows branch reads it.
                    return string.Join("|", start.Date, 1L << (info.MonthlyDayOfMonth - 1), info.MonthsOfYear, start.Hour, start.Minute);
                case ScheduleInfo.DateTimeSchType.MonthlyDOW:
                    return string.Join("|", start.Date, (DaysOfTheWeek)info.MonthlyDayOfWeek, info.MonthlyWeekOfMonth, info.MonthsOfYear, start.Hour, start.Minute);
                default:
                    return string.Join("|", start.Date, start.Hour, start.Minute);
            }
        }

        private static string TypeName(ScheduleInfo schedule)
        {
            return schedule.Type == ScheduleInfo.SchType.DateTime ? schedule.DateTimeScheduleInfo.Type.ToString() : schedule.SystemScheduleInfo.Type.ToString();
        }

        private static DateTime ParseDate(string text)
        {
            DateTime date;
            DateTime.TryParseExact(text, Routines.SchDateTimeFormat, Routines.SchCultureInfo, System.Globalization.DateTimeStyles.None, out date);
            return date;
        }

        private static IEnumerable<ScheduleInfoWithKey> All()
        {
            foreach (KeyValuePair<int, TaskSchedules> entry in Routines.TaskSchedulesDictionary)
                foreach (ScheduleInfo schedule in entry.Value._schedules.ToArray())
                    yield return new ScheduleInfoWithKey { TaskScheduleKey = entry.Key, Schedule = schedule };
        }

        private static IEnumerable<ScheduleInfoWithKey> Listed()
        {
            if (Routines.IsFetchSystemSchedules) return All();
            int userId = ReadWriteUserInfo.GetUserID();
            return All().Where(s => s.Schedule.UserId == userId);
        }
    }
}
