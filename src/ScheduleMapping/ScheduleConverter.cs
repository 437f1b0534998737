/*
 * Turns a stored schedule description into a trigger object, and builds schedule descriptions from
 * task definitions. CreateTrigger branches on the schedule kind. For date-time schedules it parses
 * the start and end strings with one fixed format and picks a trigger class for each repeat type,
 * using ParseDaysOfWeek and ParseMonthsOfYear to turn name lists into flag sets. For system
 * schedules it picks an event trigger that begins today. Each method catches any exception, logs
 * it under the watcher module with its own method name, and returns whatever it had built up to
 * that point.
 */
using System;
using System.Linq;
using Automation.EventWatcherLibrary.Schedules;
using TaskStructure;
using Routines = Automation.SchedulerLibrary.Routines;
using Logger = Automation.SchedulerLibrary.Logger;
using SchedulerModules = Automation.SchedulerLibrary.SchedulerModules;
using SchedulerLogTypes = Automation.SchedulerLibrary.SchedulerLogTypes;

namespace ScheduleMapping
{
    internal class ScheduleConverter
    {
        /// <summary>
        /// Returns null for a null schedule or an unhandled kind or type. If an exception is
        /// logged, it returns the trigger as far as it was built, which may be null or partly set.
        /// </summary>
        public static Trigger CreateTrigger(TaskStructure.ScheduleInfo schedule)
        {
            Trigger trigger = null;
            if (schedule == null) return trigger;
            try
            {
                DateTime startDate, endDate;
                TaskStructure.DateTimeScheduleInfo dateTimeInfo;
                RunOnceTrigger onceTrigger;
                TaskStructure.SystemScheduleInfo systemInfo;
                switch (schedule.Type)
                {
                    case TaskStructure.ScheduleInfo.SchType.DateTime:
                        dateTimeInfo = schedule.DateTimeScheduleInfo;
                        // A failed parse is not reported: it leaves startDate at
                        // DateTime.MinValue, so a bad string gives a trigger at midnight of that
                        // minimum date. The format is an abbreviated day name, the day, an
                        // abbreviated month name, a four-digit year and a 24-hour time, with names
                        // read through Routines.SchCultureInfo.
                        DateTime.TryParseExact(dateTimeInfo.StartDateTime, "ddd-dd-MMM-yyyy HH:mm:ss", Routines.SchCultureInfo, System.Globalization.DateTimeStyles.None, out startDate);
                        // The end string is parsed even when there is no end date; the result is
                        // only used when HasEndDate is true below.
                        DateTime.TryParseExact(dateTimeInfo.EndDate, "ddd-dd-MMM-yyyy HH:mm:ss", Routines.SchCultureInfo, System.Globalization.DateTimeStyles.None, out endDate);
                        switch (dateTimeInfo.Type)
                        {
                            case TaskStructure.ScheduleInfo.DateTimeSchType.RunOnce:
                                onceTrigger = new RunOnceTrigger(startDate);
                                onceTrigger.BeginDate = startDate.Date;
                                onceTrigger.StartHour = (short)startDate.Hour;
                                onceTrigger.StartMinute = (short)startDate.Minute;
                                trigger = onceTrigger;
                                break;
                            case TaskStructure.ScheduleInfo.DateTimeSchType.Daily:
                                // Only the hour and minute of the start are passed here; the start
                                // day is applied later through BeginDate.
                                trigger = new DailyTrigger((short)startDate.Hour, (short)startDate.Minute, (short)dateTimeInfo.DaysInterval);
                                break;
                            case TaskStructure.ScheduleInfo.DateTimeSchType.Weekly:
                                // WeekDays is scanned for day names, so its separators do not
                                // matter.
                                trigger = new WeeklyTrigger((short)startDate.Hour, (short)startDate.Minute, ParseDaysOfWeek(dateTimeInfo.WeekDays), (short)dateTimeInfo.WeeksInterval);
                                break;
                            case TaskStructure.ScheduleInfo.DateTimeSchType.Monthly:
                                // Only one day of the month is supported; it is wrapped in a
                                // one-element array.
                                trigger = new MonthlyTrigger((short)startDate.Hour, (short)startDate.Minute, new int[] { dateTimeInfo.MonthlyDayOfMonth }, ParseMonthsOfYear(dateTimeInfo.MonthsOfYear));
                                trigger.BeginDate = startDate.Date;
                                break;
                            case TaskStructure.ScheduleInfo.DateTimeSchType.MonthlyDOW:
                                // Both integers are cast straight to enums, so the stored values
                                // must equal the enum members' numeric values.
                                trigger = new MonthlyDOWTrigger((short)startDate.Hour, (short)startDate.Minute, (DaysOfTheWeek)dateTimeInfo.MonthlyDayOfWeek, (WhichWeek)dateTimeInfo.MonthlyWeekOfMonth, ParseMonthsOfYear(dateTimeInfo.MonthsOfYear));
                                break;
                            default:
                                break;
                        }
                        if (trigger != null)
                        {
                            // Overrides the BeginDate set in the RunOnce and Monthly cases with the
                            // same value, so every date trigger begins on the start date's day.
                            trigger.BeginDate = startDate.Date;
                            // When HasEndDate is false, EndDate is left as the trigger class sets
                            // it.
                            if (dateTimeInfo.HasEndDate) trigger.EndDate = endDate;
                            // Keeps the repeat interval below the duration, e.g. interval 60 with
                            // duration 30 becomes 29, and 0 with duration 0 (no repetition). This
                            // writes back into the caller's schedule object.
                            if (dateTimeInfo.RepeatInterval > dateTimeInfo.RepeatDuration)
                                dateTimeInfo.RepeatInterval = (short)Math.Max(dateTimeInfo.RepeatDuration - 1, 0);
                            // This runs after the clamp above, so DurationMinutes and
                            // IntervalMinutes always satisfy interval <= duration.
                            trigger.DurationMinutes = dateTimeInfo.RepeatDuration;
                            trigger.IntervalMinutes = dateTimeInfo.RepeatInterval;
                        }
                        break;
                    case TaskStructure.ScheduleInfo.SchType.System:
                        systemInfo = schedule.SystemScheduleInfo;
                        switch (systemInfo.Type)
                        {
                            case TaskStructure.ScheduleInfo.SystemSchType.OnIdle:
                                trigger = new OnIdleTrigger();
                                break;
                            case TaskStructure.ScheduleInfo.SystemSchType.OnLogon:
                                trigger = new OnLogonTrigger();
                                break;
                            case TaskStructure.ScheduleInfo.SystemSchType.OnSystemStart:
                                trigger = new OnSystemStartTrigger();
                                break;
                            default:
                                break;
                        }
                        if (trigger != null)
                        {
                            // System triggers start today, with no end and no repetition, whatever
                            // the stored schedule holds.
                            trigger.BeginDate = DateTime.Today.Date;
                            trigger.HasEndDate = false;
                            trigger.DurationMinutes = 0;
                            trigger.IntervalMinutes = 0;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(SchedulerModules.WATCHER, SchedulerLogTypes.Error, (new System.Diagnostics.StackFrame()).GetMethod().Name, ex.Message);
            }
            return trigger;
        }

        /// <summary>
        /// Always returns a ScheduleInfo, even after a logged exception. For example, a null
        /// TargetPath throws at the Replace call, leaving Type and the later fields unset.
        /// </summary>
        public static TaskStructure.ScheduleInfo BuildScheduleInfo(ScheduleConverter.TaskDefinition definition)
        {
            TaskStructure.ScheduleInfo info = new TaskStructure.ScheduleInfo();
            try
            {
                info.Enabled = true;
                info.Name = definition.Name;
                // definition.Author replaces this value further down;
                // TaskDefinition.SetProductAuthor sets that field to the same product title.
                info.Author = Automation.Common.Routines.GetProductTitle();
                info.Description = definition.Description;
                Automation.Common.Routines.ProductTypes productType = Automation.Common.Routines.GetProductType();
                // Deployment is matched by description ignoring case; a null description is no
                // deployment.
                if ((definition.Description ?? string.Empty).ToLower().Equals(Automation.EventWatcherLibrary.GlobalMembers.DeployedTaskDescription.ToLower()))
                {
                    info.Source = TaskStructure.ScheduleInfo.SchSource.Deployment;
                }
                else
                    if ((productType == Automation.Common.Routines.ProductTypes.ContentDirector)
                    || (productType == Automation.Common.Routines.ProductTypes.AutomationDirector)
                    || (productType == Automation.Common.Routines.ProductTypes.AutomationAgent)
                    || (productType == Automation.Common.Routines.ProductTypes.AddAgent))
                {
                    info.Source = TaskStructure.ScheduleInfo.SchSource.Content;
                }
                else
                {
                    info.Source = TaskStructure.ScheduleInfo.SchSource.Template;
                }

                info.Type = definition.ScheduleType;
                // Removes every double quote, not just surrounding ones, so a quoted path comes
                // back bare.
                info.TargetPath = definition.TargetPath.Replace('"'.ToString(), string.Empty);
                info.Argument = definition.Argument;
                info.UserId = definition.UserId;
                info.Author = definition.Author;
                // Only the sub-schedule matching ScheduleType is copied; the other keeps
                // ScheduleInfo's default.
                if (definition.ScheduleType == TaskStructure.ScheduleInfo.SchType.System)
                {
                    info.SystemScheduleInfo = definition.SystemSchedule;
                }
                else
                {
                    info.DateTimeScheduleInfo = definition.DateTimeSchedule;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(SchedulerModules.WATCHER, SchedulerLogTypes.Error, (new System.Diagnostics.StackFrame()).GetMethod().Name, ex.Message);
            }
            return info;
        }

        /// <summary>
        /// Matches each day name as a case-sensitive substring and ORs its flag in. For example,
        /// "Monday,Friday" gives Monday | Friday, and a string with no names gives 0. A null string
        /// throws inside the try, so it is logged and 0 is returned. The first test assigns rather
        /// than ORs, which is equal because result starts at 0.
        /// </summary>
        public static DaysOfTheWeek ParseDaysOfWeek(string days)
        {
            DaysOfTheWeek result = (DaysOfTheWeek)0;
            try
            {
                if (days.Contains(DaysOfTheWeek.Monday.ToString())) result = DaysOfTheWeek.Monday;
                if (days.Contains(DaysOfTheWeek.Tuesday.ToString())) result |= DaysOfTheWeek.Tuesday;
                if (days.Contains(DaysOfTheWeek.Wednesday.ToString())) result |= DaysOfTheWeek.Wednesday;
                if (days.Contains(DaysOfTheWeek.Thursday.ToString())) result |= DaysOfTheWeek.Thursday;
                if (days.Contains(DaysOfTheWeek.Friday.ToString())) result |= DaysOfTheWeek.Friday;
                if (days.Contains(DaysOfTheWeek.Saturday.ToString())) result |= DaysOfTheWeek.Saturday;
                if (days.Contains(DaysOfTheWeek.Sunday.ToString())) result |= DaysOfTheWeek.Sunday;
            }
            catch (Exception ex)
            {
                Logger.Write(SchedulerModules.WATCHER, SchedulerLogTypes.Error, (new System.Diagnostics.StackFrame()).GetMethod().Name, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Works the same way as ParseDaysOfWeek for the twelve month names: for example, "January
        /// March" gives January | March. Null or empty input ends as 0.
        /// </summary>
        private static MonthsOfTheYear ParseMonthsOfYear(string months)
        {
            MonthsOfTheYear result = (MonthsOfTheYear)0;
            try
            {
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.January.ToString())) result = MonthsOfTheYear.January;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.February.ToString())) result |= MonthsOfTheYear.February;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.March.ToString())) result |= MonthsOfTheYear.March;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.April.ToString())) result |= MonthsOfTheYear.April;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.May.ToString())) result |= MonthsOfTheYear.May;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.June.ToString())) result |= MonthsOfTheYear.June;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.July.ToString())) result |= MonthsOfTheYear.July;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.August.ToString())) result |= MonthsOfTheYear.August;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.September.ToString())) result |= MonthsOfTheYear.September;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.October.ToString())) result |= MonthsOfTheYear.October;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.November.ToString())) result |= MonthsOfTheYear.November;
                if (months.Contains(Automation.EventWatcherLibrary.Schedules.MonthsOfTheYear.December.ToString())) result |= MonthsOfTheYear.December;
            }
            catch (Exception ex)
            {
                Logger.Write(SchedulerModules.WATCHER, SchedulerLogTypes.Error, (new System.Diagnostics.StackFrame()).GetMethod().Name, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// A struct, so assigning or passing it copies all fields, including the schedule
        /// references.
        /// </summary>
        public struct TaskDefinition
        {
            public string Name;
            public string Description;
            public int UserId;
            public string Author;
            public string TargetPath;
            public string Argument;
            public TaskStructure.ScheduleInfo.SchType ScheduleType;
            public TaskStructure.DateTimeScheduleInfo DateTimeSchedule;
            public TaskStructure.SystemScheduleInfo SystemSchedule;
            /// <summary>
            /// Being a struct method, this changes only the instance it is called on; calling it on
            /// a copy leaves the original's Author unchanged.
            /// </summary>
            public void SetProductAuthor()
            {
                Author = Automation.Common.Routines.GetProductTitle();
            }
        }
    }
}
