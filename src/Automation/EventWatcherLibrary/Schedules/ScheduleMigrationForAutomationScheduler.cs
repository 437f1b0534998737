/*
 * Moves this product's schedules out of the Windows scheduler and into the product's own schedule
 * store. MigrateToAutomationScheduler gets candidate schedules from
 * GetSchedulesFromWindowsScheduler, writes each one through
 * ReadWriteTaskSchedules.AddUpdateSchedule and only then deletes the Windows entry. Errors are
 * gathered as text rather than thrown. GetSchedulesFromWindowsScheduler keeps only tasks whose
 * application path and extension match the product, and turns each pipe-delimited task record and
 * its trigger data into a TaskStructure.ScheduleInfo. Both public entry points clear
 * GlobalMembers.IsAutomationScheduler while they read and set it back to true in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.IO;

using Automation;
using Automation.Common;

using Automation.SchedulerLibrary;
using System.Diagnostics;
using System.Globalization;

using ScheduleMapping;

namespace Automation.EventWatcherLibrary.Schedules
{
    public class ScheduleMigrationForAutomationScheduler
    {
        /// <summary>
        /// This is the prefix that a task's application path must start with to be picked up. When
        /// it is empty, Routines.GetApplicationPath() is used in its place.
        /// </summary>
        private string mApplicationPath = string.Empty;
        /// <summary>
        /// Passed to AddUpdateSchedule for every migrated schedule. It stays empty unless
        /// SetMigrationInfo is called; no default is substituted.
        /// </summary>
        private string mLoggedInUser = string.Empty;

        /// <summary>
        /// Credentials go to the static ReadWriteUserInfo rather than into a field. Migration info
        /// is left empty until SetMigrationInfo is called.
        /// </summary>
        public ScheduleMigrationForAutomationScheduler(string username, string password)
        {
            mApplicationPath = string.Empty;
            mLoggedInUser = string.Empty;

            SetUserInfo(username, password);
        }

        public void SetUserInfo(string username, string password)
        {
            ReadWriteUserInfo.SetUserInfo(username, password);
        }

        public ScheduleMigrationForAutomationScheduler()
        {
            mApplicationPath = string.Empty;
            mLoggedInUser = string.Empty;
        }

        /// <summary>
        /// Must be called before migrating for a specific install path or user, because the
        /// constructors leave both values empty.
        /// </summary>
        public void SetMigrationInfo(string applicationPath, string loggedInUser)
        {
            mApplicationPath = applicationPath;
            mLoggedInUser = loggedInUser;
        }

        /// <summary>
        /// Returns all error text joined together, or an empty string when every schedule was read,
        /// added and deleted cleanly. A null scheduleName migrates every matching schedule; a name
        /// migrates only that one.
        /// </summary>
        public string MigrateToAutomationScheduler(string scheduleName =null)
        {
            string errorMessage = string.Empty;
            string errMsg = string.Empty;

            try
            {
                // The flag stays false for the whole read-and-move phase. The finally block
                // restores it to true even when an exception escapes.
                GlobalMembers.IsAutomationScheduler = false;

                List<TaskStructure.ScheduleInfo> schInfoList = GetSchedulesFromWindowsScheduler(out errorMessage, scheduleName);
                // Read errors already end in a newline each, so they are appended unchanged. The
                // loop still runs over whatever schedules were read successfully.
                if (!string.IsNullOrEmpty(errorMessage)) errMsg += errorMessage;

                Schedule schedule = new Schedule();
                foreach (TaskStructure.ScheduleInfo schedInfo in schInfoList)
                {
                    // The Windows task is deleted only when the add returns empty text, so a
                    // failed add leaves the original task in place. If the add succeeds but the
                    // delete fails, the schedule exists in both places and the delete error is
                    // reported.
                    errorMessage = ReadWriteTaskSchedules.AddUpdateSchedule(schedInfo.Argument, schedInfo, mLoggedInUser);
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = schedule.DeleteScheduleByName(schedInfo.Name);
                    }
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        // Each failure is logged and appended, and the loop moves on to the next
                        // schedule.
                        Logger.Write(SchedulerModules.EventWatcher, Automation.SchedulerLibrary.SchedulerLogTypes.Info, new StackFrame().GetMethod().Name, "MigrateToAutomationScheduler: " + errorMessage);
                        errMsg += errorMessage + Environment.NewLine;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown outside the per-schedule calls reach here, and they end
                // the loop for the schedules that remain.
                errorMessage = ex.Message;
                errMsg += errorMessage + Environment.NewLine;
            }
            finally
            {
                GlobalMembers.IsAutomationScheduler = true;
            }

            return errMsg;
        }

        /// <summary>
        /// errMsg is always assigned. The returned list is never null but may be empty. A failure
        /// in one schedule skips only that schedule; a failure while listing schedules returns
        /// whatever list has been built so far.
        /// </summary>
        public List<TaskStructure.ScheduleInfo> GetSchedulesFromWindowsScheduler(out string errMsg, string scheduleName = null)
        {
            DateTime expTime = new DateTime();

            DateTime minTime = DateTime.MinValue;

            Schedule schedule = new Schedule();

            string expectedAppPath = mApplicationPath;

            if (string.IsNullOrEmpty(expectedAppPath))
                expectedAppPath = Automation.Common.Routines.GetApplicationPath();

            errMsg = string.Empty;
            string[] schedules = null;
            string scheduleData;
            string[] ScheduleValues;
            string[] triggerValues;

            List<TaskStructure.ScheduleInfo> listSchedule = new List<TaskStructure.ScheduleInfo>();

            // Task date text is parsed with the current culture's short date pattern and long time
            // pattern, separated by one space. On en-US, for example, this gives "M/d/yyyy h:mm:ss
            // tt".
            string shortDatePart = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            string timeformatpart = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

            string dateTimeFormat = shortDatePart + " " + timeformatpart;

            try
            {
                if (string.IsNullOrEmpty(scheduleName))
                {
                    schedules = schedule.GetScheduleList();
                }
                else
                {
                    schedules = new string[1];
                    schedules[0] = scheduleName;
                }

                // A null list from GetScheduleList yields an empty result and no error text.
                if (schedules != null)
                {
                    foreach (string schname in schedules)
                    {
                        // Having a try block per schedule means a malformed record only drops that
                        // schedule and adds its message to errMsg.
                        try
                        {
                            scheduleData = schedule.GetScheduleData(schname);

                            // Record fields used below: 1 status text, 2 start date-time text, 4
                            // application path fallback, 5 parameters, 6 end-date flag, 7 end
                            // date, 8 repeat duration, 9 repeat interval. A record with fewer than
                            // 10 fields is skipped without any message.
                            ScheduleValues = scheduleData.Split('|');

                            if (ScheduleValues.Length < 10) continue;
                            // The schedule-name parameter marker is stripped before the task path
                            // is taken from the parameters.
                            ScheduleValues[5] = ScheduleValues[5].Replace(Constants.APARAM_SCHNAME, string.Empty);
                            string AppPath = schedule.GetTaskPathFromParameter(ScheduleValues[5]);
                            // A path found in the parameters takes priority; field 4 is used only
                            // when the parameters give none.
                            if (string.IsNullOrEmpty(AppPath)) AppPath = ScheduleValues[4];
                            // StartsWith here is a case-sensitive, culture-aware prefix test, so a
                            // path that differs only in letter case from expectedAppPath is
                            // skipped.
                            if (!AppPath.StartsWith(expectedAppPath)) continue;
                            if (AppPath.IndexOf(Constants.APARAM_SCHEDULE_RUN) >= 0) continue;

                            // The extension is lowercased so it can match the product extension
                            // list. Files ending in sdsch or alertinfo are excluded even when that
                            // list contains them.
                            string AppExt = Path.GetExtension(AppPath).ToLower();
                            if (!Automation.Common.Routines.GetProductExensions().Contains(AppExt)) continue;
                            if (AppExt == Constants.FILE_EXT_SDSCH || AppExt == Constants.FILE_EXT_ALERTINFO) continue;

                            // Hours and minutes stay 0 when the trigger data is too short to
                            // supply them.
                            int minutes = 0;

                            int hours = 0;

                            TaskStructure.ScheduleInfo info = new TaskStructure.ScheduleInfo(schname);
                            info.Argument = AppPath;
                            info.Description = schedule.GetDescriptionByScheduleName(schname);
                            info.Status = GetScheduleStatusText(ScheduleValues[1]);
                            info.TargetPath = schedule.GetExecutorPath(AppPath);
                            info.UserId = ReadWriteUserInfo.GetUserID();
                            info.Author = Automation.Common.Routines.GetProductTitle();

                            // The trigger branches are tested in order with Contains, and the
                            // first match wins. A type that matches none of them leaves Type and
                            // both sub-infos unset, but the schedule is still added.
                            string scheduleType = schedule.GetScheduleType(schname);

                            if (scheduleType.Contains(Constants.TASK_TRIGGER_DAILY))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.DateTime;
                                info.DateTimeScheduleInfo = new TaskStructure.DateTimeScheduleInfo();
                                info.DateTimeScheduleInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.Daily;
                                // The default interval of 1 survives only when the trigger data
                                // has 3 fields or fewer. When the field exists but fails to parse,
                                // TryParse writes 0.
                                info.DateTimeScheduleInfo.DaysInterval = 1;
                                string dailySch = schedule.GetDailyScheduleData(schname);
                                triggerValues = dailySch.Split('|');
                                if (triggerValues != null)
                                {
                                    // Daily trigger fields: 1 days interval, 2 hour, 3 minute.
                                    if (triggerValues.Length > 3)
                                    {
                                        int.TryParse(triggerValues[1], out info.DateTimeScheduleInfo.DaysInterval);
                                        int.TryParse(triggerValues[2], out hours);
                                        int.TryParse(triggerValues[3], out minutes);
                                    }
                                }
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_WEEKLY))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.DateTime;
                                info.DateTimeScheduleInfo = new TaskStructure.DateTimeScheduleInfo();
                                info.DateTimeScheduleInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.Weekly;
                                info.DateTimeScheduleInfo.WeeksInterval = 1;
                                string weeknSch = schedule.GetWeeklyScheduleData(schname);
                                triggerValues = weeknSch.Split('|');
                                if (triggerValues != null)
                                {
                                    // Weekly trigger fields: 1 weekday text, copied unchanged; 2
                                    // weeks interval; 3 hour; 4 minute.
                                    if (triggerValues.Length > 4)
                                    {
                                        info.DateTimeScheduleInfo.WeekDays = triggerValues[1];
                                        int.TryParse(triggerValues[2], out info.DateTimeScheduleInfo.WeeksInterval);
                                        int.TryParse(triggerValues[3], out hours);
                                        int.TryParse(triggerValues[4], out minutes);
                                    }
                                }
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_MONTHLY))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.DateTime;
                                info.DateTimeScheduleInfo = new TaskStructure.DateTimeScheduleInfo();
                                info.DateTimeScheduleInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.Monthly;
                                string monthSch = schedule.GetMonthlyScheduleData(schname);
                                triggerValues = monthSch.Split('|');
                                if (triggerValues != null)
                                {
                                    if (triggerValues.Length > 4)
                                    {
                                        // Field 1 is read as a bit mask of days. When parsing
                                        // fails, TryParse sets days to 0, the log step is skipped,
                                        // and the result is day 1.
                                        long days = -1;
                                        if (long.TryParse(triggerValues[1], out days))
                                        {
                                            // The base-2 log turns the bit into a zero-based day
                                            // index. For example, 16 gives 4, which becomes day 5.
                                            // When several bits are set, the fraction is
                                            // truncated: 20 gives 4.32, then 4, then day 5.
                                            days = (long)Math.Log(days, 2);
                                        }
                                        info.DateTimeScheduleInfo.MonthlyDayOfMonth = (int)(days + 1);
                                        info.DateTimeScheduleInfo.MonthsOfYear = triggerValues[2];
                                        int.TryParse(triggerValues[3], out hours);
                                        int.TryParse(triggerValues[4], out minutes);
                                    }
                                }
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_MOTHLY_DOW))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.DateTime;
                                info.DateTimeScheduleInfo = new TaskStructure.DateTimeScheduleInfo();
                                info.DateTimeScheduleInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.MonthlyDOW;
                                string monthSch = schedule.GetMonthlyDowScheduleData(schname);
                                triggerValues = monthSch.Split('|');
                                if (triggerValues != null)
                                {
                                    // Monthly day-of-week fields: 1 day-of-week text, converted by
                                    // ScheduleConverter.ParseDaysOfWeek and narrowed to short; 2
                                    // week of month; 3 months text; 4 hour; 5 minute.
                                    if (triggerValues.Length > 5)
                                    {
                                        info.DateTimeScheduleInfo.MonthlyDayOfWeek = (short)ScheduleConverter.ParseDaysOfWeek(triggerValues[1]);

                                        int.TryParse(triggerValues[2], out info.DateTimeScheduleInfo.MonthlyWeekOfMonth);
                                        info.DateTimeScheduleInfo.MonthsOfYear = triggerValues[3];
                                        int.TryParse(triggerValues[4], out hours);
                                        int.TryParse(triggerValues[5], out minutes);
                                    }
                                }
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_ONCE))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.DateTime;
                                info.DateTimeScheduleInfo = new TaskStructure.DateTimeScheduleInfo();
                                info.DateTimeScheduleInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.RunOnce;
                                string onceSch = schedule.GetRunOnceScheduleData(schname);
                                triggerValues = onceSch.Split('|');
                                if (triggerValues != null)
                                {
                                    // Run-once trigger fields: 1 hour, 2 minute.
                                    if (triggerValues.Length > 2)
                                    {
                                        int.TryParse(triggerValues[1], out hours);
                                        int.TryParse(triggerValues[2], out minutes);
                                    }
                                }
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_START_SYS))
                            {
                                // System triggers set no start, end or repeat values, because the
                                // date block below runs only for DateTime schedules.
                                info.Type = TaskStructure.ScheduleInfo.SchType.System;
                                info.SystemScheduleInfo = new TaskStructure.SystemScheduleInfo();
                                info.SystemScheduleInfo.Type = TaskStructure.ScheduleInfo.SystemSchType.OnSystemStart;
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_START_LOGON))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.System;
                                info.SystemScheduleInfo = new TaskStructure.SystemScheduleInfo();
                                info.SystemScheduleInfo.Type = TaskStructure.ScheduleInfo.SystemSchType.OnLogon;
                            }
                            else if (scheduleType.Contains(Constants.TASK_TRIGGER_ON_IDLE))
                            {
                                info.Type = TaskStructure.ScheduleInfo.SchType.System;
                                info.SystemScheduleInfo = new TaskStructure.SystemScheduleInfo();
                                info.SystemScheduleInfo.Type = TaskStructure.ScheduleInfo.SystemSchType.OnIdle;

                                int idleMinutes = 0;
                                string idleSch = schedule.GetIdleScheduleData(schname);
                                string[] vals = idleSch.Split('|');
                                // Idle minutes come from field 1 and default to 0 when that field
                                // is absent.
                                if (vals.Length > 1) int.TryParse(vals[1], out idleMinutes);
                                info.SystemScheduleInfo.IdleMinutes = idleMinutes;
                            }

                            if ((info.Type == TaskStructure.ScheduleInfo.SchType.DateTime) && (info.DateTimeScheduleInfo != null))
                            {
                                string startDateTime = string.Empty;

                                // The last space-separated token of field 2 is dropped before
                                // parsing. Text with no space makes Substring throw, and the
                                // per-schedule catch then skips the schedule. When parsing fails,
                                // StartDateTime stays empty.
                                if (DateTime.TryParseExact(ScheduleValues[2].Substring(0, ScheduleValues[2].LastIndexOf(' ')), dateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out expTime))
                                {
                                    // Replaces the hour and minute with the trigger values and
                                    // keeps the seconds. For example, 10:15:30 with hours 8 and
                                    // minutes 5 becomes 8:15:30 after AddHours(-2) and 8:05:30
                                    // after AddMinutes(-10).
                                    expTime = expTime.AddHours(hours - expTime.Hour).AddMinutes(minutes - expTime.Minute);
                                    startDateTime = expTime.ToString(Constants.DATE_TIME_FORMAT, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                                }

                                // A failed parse leaves DateTime.MinValue. The comparison of
                                // short-date strings maps that value to DateTime.MaxValue, which
                                // is written as the end date.
                                DateTime.TryParseExact(ScheduleValues[7], shortDatePart, CultureInfo.CurrentCulture, DateTimeStyles.None, out expTime);
                                if (expTime.ToShortDateString() == minTime.ToShortDateString()) expTime = DateTime.MaxValue;
                                string endDatTime = expTime.ToString(Constants.DATE_TIME_FORMAT, Automation.SchedulerLibrary.Routines.SchCultureInfo);

                                // HasEndDate is true when field 6 reads "True".
                                info.DateTimeScheduleInfo.HasEndDate = ScheduleValues[6].ToLower() == "true";
                                info.DateTimeScheduleInfo.StartDateTime = startDateTime;
                                info.DateTimeScheduleInfo.EndDate = endDatTime;

                                int repeatDuation = 0;
                                int repeatIterval = 0;

                                int.TryParse(ScheduleValues[8], out repeatDuation);
                                info.DateTimeScheduleInfo.RepeatDuration = repeatDuation;

                                int.TryParse(ScheduleValues[9], out repeatIterval);
                                info.DateTimeScheduleInfo.RepeatInterval = repeatIterval;

                                // Repeat is on only when both values are nonzero. For example, a
                                // duration of 60 with an interval of 0 leaves it off.
                                info.DateTimeScheduleInfo.IsRepeatOn = repeatDuation != 0 && repeatIterval != 0;
                            }

                            listSchedule.Add(info);
                        }
                        catch (Exception ex)
                        {
                            Logger.Write(SchedulerModules.EventWatcher, Automation.SchedulerLibrary.SchedulerLogTypes.Error, new StackFrame().GetMethod().Name, ex.Message);
                            errMsg += ex.Message + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached mainly when GetScheduleList throws. In that case the returned list is
                // empty.
                Logger.Write(SchedulerModules.EventWatcher, Automation.SchedulerLibrary.SchedulerLogTypes.Error, new StackFrame().GetMethod().Name, ex.Message);
                errMsg += ex.Message + Environment.NewLine;
            }

            return listSchedule;
            
        }

        /// <summary>
        /// Maps Windows status text to the product's status constants by exact, case-sensitive
        /// match. Any other text, including null, becomes the disabled status.
        /// </summary>
        public string GetScheduleStatusText(string scheduleStatus)
        {
            string status = Constants.TASK_STATUS_DISABLED;

            switch (scheduleStatus)
            {
                case "Ready":
                    status = Constants.TASK_STATUS_READY;
                    break;
                case "Running":
                    status = Constants.TASK_STATUS_RUNNING;
                    break;
                case "Queued":
                    status = Constants.TASK_STATUS_QUEUED;
                    break;
                case "Completed":
                    status = Constants.TASK_STATUS_COMPLETED;
                    break;
                case "Not Completed":
                    status = Constants.TASK_STATUS_NOT_COMPLETED;
                    break;
                case "Depleted":
                    status = Constants.TASK_STATUS_DEPLETED;
                    break;
                case "Expired":
                    status = Constants.TASK_STATUS_EXPIRED;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Returns true when at least one schedule passes the filters in
        /// GetSchedulesFromWindowsScheduler. Read errors in errMsg are ignored, and the flag is
        /// cleared and restored in the same way as in MigrateToAutomationScheduler.
        /// </summary>
        public bool IsProductsScheduleFoundInWindowsScheduler()
        {
            bool found = false;

            string errMsg = string.Empty;

            try
            {
                GlobalMembers.IsAutomationScheduler = false;

                List<TaskStructure.ScheduleInfo> schInfoList = GetSchedulesFromWindowsScheduler(out errMsg);
                if (schInfoList != null && schInfoList.Count > 0)
                    found = true;
                else
                    Logger.Write(SchedulerModules.EventWatcher, Automation.SchedulerLibrary.SchedulerLogTypes.Error, new StackFrame().GetMethod().Name, "schedules not identified in win scheduler");
            }
            catch (Exception ex)
            {
                Logger.Write(SchedulerModules.EventWatcher, Automation.SchedulerLibrary.SchedulerLogTypes.Error, new StackFrame().GetMethod().Name, ex.Message);
            }
            finally
            {
                GlobalMembers.IsAutomationScheduler = true;
            }

            return found;
        }
    }
}
