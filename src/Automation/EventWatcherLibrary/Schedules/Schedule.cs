/*
 * Creates, reads, updates and deletes scheduled runs of task files through one of two backends,
 * chosen on each call by GlobalMembers.IsAutomationScheduler. One backend is the scheduler
 * library, which receives a ScheduleConverter.TaskDefinition turned into a ScheduleInfo. The other
 * is TaskSchedulerWrapper with ScheduleRegistry, which builds a RegisteredTask holding a single
 * trigger. Every Add method takes its credentials and Description from the instance fields, and
 * maps the task file to a program and an argument through GetExecutorPath and
 * GetParameterFromTaskPath. The read methods return '|'-joined text, arrays of names or Trigger
 * objects, and most of them log exceptions and return "" or null instead of throwing.
 * GetTaskPathFromParameter reverses the argument wrapping, so lookups and deletes accept either
 * the plain path or the stored argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using Automation.EventWatcherLibrary.Defaults;
using ScheduleMapping;
using TaskSchedulerInterop;

namespace Automation.EventWatcherLibrary.Schedules
{
    /// <summary>
    /// LicenseManager.Validate in the static constructor consults the provider type named by this
    /// attribute to decide whether Schedule may be used.
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class Schedule
    {
        internal const string ForceFlag = "/f";
        internal const string ScheduleEndFlag = "/ssch/e";
        internal const string SpecialSettingsFlag = "/spsh/e";
        internal const string ScheduleFlag = " /sch";
        internal const string UiGroupFlag = "/smui/g/e";
        /// <summary>
        /// UserName and Password are instance state read by every Add method and by the
        /// three-argument UpdateTaskFileInSchedules, so set them before those calls. In the library
        /// branch they go to ReadWriteUserInfo.SetUserInfo, and in the wrapper branch to
        /// RegisteredTask.SetUserInfo. The four-argument UpdateTaskFileInSchedules declares
        /// parameters with the same names, and inside that method those parameters hide these
        /// fields.
        /// </summary>
        public string UserName = string.Empty;
        public string Password = string.Empty;
        /// <summary>
        /// Description is copied into every schedule the Add methods create. It also changes the
        /// argument that GetParameterFromTaskPath builds: when it equals
        /// GlobalMembers.DeployedTaskDescription, ignoring case, task-file arguments end in
        /// /soloJob instead of /Execute or /RunWorkFlow. GetScheduleListByTask rebuilds the
        /// expected argument the same way, so lookups by task path depend on this field as well.
        /// </summary>
        public string Description = string.Empty;

        /// <summary>
        /// The static constructor runs once, before the first use of Schedule in the application
        /// domain. If Validate throws, the runtime wraps the failure in a
        /// TypeInitializationException, and every later attempt to use the type fails with it.
        /// </summary>
        static Schedule()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(Schedule));
        }

        /// <summary>
        /// Registers a daily trigger built from the start hour, start minute and days interval. In
        /// the library branch the result is whatever AddUpdateSchedule returns. In the wrapper
        /// branch "" means the task was saved, StatusMessages.ScheduleNotCreated means no task was
        /// made, and any other text is an exception message. The duration and interval minutes
        /// describe a repeat window.
        /// </summary>
        public string AddDailySchedule(string dailyTaskName, string dailyTaskFilePath, short dailyStartHour, short dailyStartMinute, short dailyDaysInterval, DateTime dailyBeginDate, bool dailyHasEndDate, DateTime dailyEndDate, int dailyDurationMinutes, int dailyIntervalMinutes)
        {
            // The backend flag is read on each call, so one Schedule instance follows whichever
            // backend GlobalMembers selects at the moment of the call.
            if (GlobalMembers.IsAutomationScheduler)
            {
                // The library receives the instance credentials here, before GetUserID fills the
                // definition's UserId further down. Every Add method keeps these two calls in this
                // order.
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.DateTimeScheduleInfo DailyMetaInfo = new TaskStructure.DateTimeScheduleInfo();
                DailyMetaInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.Daily;
                // Moves the begin date to the requested start time and keeps its day, seconds and
                // smaller parts. Example: begin 02:45:30 with start 9:05 gives AddHours(9 − 2 = 7)
                // → 09:45:30, then AddMinutes(5 − 45 = −40) → 09:05:30. For start values in 0–23
                // and 0–59 the result stays on the begin day.
                dailyBeginDate = dailyBeginDate.AddHours(dailyStartHour - dailyBeginDate.Hour).AddMinutes(dailyStartMinute - dailyBeginDate.Minute);
                // The scheduler's own pattern and culture make the stored text the same on every
                // machine culture. Readers of StartDateTime and EndDate parse exactly this pattern.
                DailyMetaInfo.StartDateTime = dailyBeginDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                DailyMetaInfo.HasEndDate = dailyHasEndDate;
                // EndDate is formatted even when dailyHasEndDate is false, so readers of the
                // stored record must check HasEndDate before using it.
                DailyMetaInfo.EndDate = dailyEndDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                // Only DaysInterval carries a daily setting. The weekly and monthly fields are set
                // to zero or empty so that the record holds nothing left over from another type.
                DailyMetaInfo.DaysInterval = dailyDaysInterval;
                DailyMetaInfo.WeeksInterval = 0;
                DailyMetaInfo.WeekDays = string.Empty;
                DailyMetaInfo.MonthlyDayOfMonth = 0;
                DailyMetaInfo.MonthlyWeekOfMonth = 0;
                DailyMetaInfo.MonthlyDayOfWeek = 0;
                DailyMetaInfo.MonthsOfYear = string.Empty;
                // The repeat interval is kept below the duration. Example: interval 30 with
                // duration 20 becomes 19. With duration 0 and a positive interval, the result is
                // 0.
                if (dailyIntervalMinutes > dailyDurationMinutes)
                    dailyIntervalMinutes = Math.Max(dailyDurationMinutes - 1, 0);
                // Repeat is off only when both values are zero after the clamp. Example: interval
                // 15 with duration 0 becomes 0 and 0, so repeat is off. Interval 0 with duration
                // 60 leaves repeat on with an interval of 0.
                DailyMetaInfo.IsRepeatOn = (dailyIntervalMinutes == 0 && dailyDurationMinutes == 0) ? false : true;
                DailyMetaInfo.RepeatDuration = dailyDurationMinutes;
                DailyMetaInfo.RepeatInterval = dailyIntervalMinutes;
                // The TaskDefinition is the library's input. BuildScheduleInfo converts it into
                // the ScheduleInfo that AddUpdateSchedule receives below.
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = dailyTaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                // The author is the product title; BuildScheduleInfo keeps this one over the one it
                // sets itself.
                FileInfo.SetProductAuthor();
                // TargetPath is the quoted program chosen by extension, while Argument keeps the
                // plain task file path. The wrapper branch stores the quoted argument from
                // GetParameterFromTaskPath instead, so the two backends hold arguments in
                // different forms.
                FileInfo.TargetPath = GetExecutorPath(dailyTaskFilePath);
                FileInfo.Argument = dailyTaskFilePath;
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.DateTime;
                FileInfo.DateTimeSchedule = DailyMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                // The library gets the plain task file path together with the built info, and its
                // return text goes straight back to the caller.
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(dailyTaskFilePath, scheduleInfo, "");
            }
            else
            {
                // retry allows one second attempt after an ArgumentException. Each pass through
                // the loop builds a new wrapper and a new task from CreateTask.
                bool retry = false;
                while (true)
                {
                    // A new wrapper on each pass keeps the second attempt from using objects left
                    // over from the failed one.
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        // When CreateTask returns null, nothing is set and the loop breaks, so the
                        // caller gets ScheduleNotCreated rather than an exception.
                        newschedule = tsClass.CreateTask(dailyTaskName);

                        if (newschedule != null)
                        {
                            // The program and the argument are both chosen by the file extension.
                            // For an extension neither helper knows, both are empty strings and
                            // are set that way.
                            newschedule.SetApplicationToRun(GetExecutorPath(dailyTaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(dailyTaskFilePath));
                            // The idle time is fixed at 5 minutes in every Add method except
                            // AddSystemIdleSchedule, which passes its idleTime.
                            // GetIdleScheduleData reads this value back from the task.
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The wrapper trigger takes the start hour and minute as separate
                            // values. For that reason dailyBeginDate is assigned below without the
                            // hour and minute adjustment that the library branch applies.
                            DailyTrigger dailytrigger = new DailyTrigger(dailyStartHour, dailyStartMinute, dailyDaysInterval);
                            dailytrigger.BeginDate = dailyBeginDate;
                            // Without an end date, EndDate is not assigned, and the trigger keeps
                            // whatever value it already holds.
                            if (dailyHasEndDate)
                                dailytrigger.EndDate = dailyEndDate;
                            // The same clamp as in the library branch runs here because this
                            // branch never passes through the earlier code. Example: interval 30
                            // with duration 20 becomes 19.
                            if (dailyIntervalMinutes > dailyDurationMinutes)
                                dailyIntervalMinutes = Math.Max(dailyDurationMinutes - 1, 0);
                            dailytrigger.DurationMinutes = dailyDurationMinutes;
                            dailytrigger.IntervalMinutes = dailyIntervalMinutes;
                            // Only one trigger is added. Every read method in this class looks
                            // only at Triggers[0].
                            newschedule.Triggers.Add(dailytrigger);
                            // Nothing reaches the task store until Save. An exception before this
                            // line leaves only what CreateTask itself created.
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        // An ArgumentException from any setter or from Save is logged, the wrapper
                        // deletes the task by this name, and the loop runs again from CreateTask.
                        // A second ArgumentException skips the continue and reaches break, so the
                        // method returns ScheduleNotCreated and that exception's message never
                        // reaches the caller.
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(dailyTaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is logged to the module log and to the event log,
                        // and its message is returned at once, without the retry that
                        // ArgumentException gets.
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        // new StackFrame() with no arguments describes the current frame, so the
                        // event entry is labelled with this method's name, here AddDailySchedule.
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    // break is reached in two cases: CreateTask returned null, or a second
                    // ArgumentException occurred.
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Follows the same two-branch flow as AddDailySchedule but uses a weekly trigger. The
        /// parameter order differs from the daily method: the end date comes before the
        /// has-end-date flag, and the interval comes before the duration. Positional callers must
        /// follow this signature, not the daily one.
        /// </summary>
        public string AddWeeklySchedule(string weeklyTaskName, string weeklyTaskFilePath, short weeklyStartHour, short weeklyStartMinute, DaysOfTheWeek weeklyDaysOfTheWeek1, short weeklyWeeksInterval, DateTime weeklyBeginDate, DateTime weeklyEndDate, bool weeklyHasEndDate, int weeklyIntervalMinutes, int weeklyDurationMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.DateTimeScheduleInfo WeekMetaInfo = new TaskStructure.DateTimeScheduleInfo();
                WeekMetaInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.Weekly;
                // The same start-time adjustment as the daily method. Example: begin 23:10 with
                // start 6:00 gives AddHours(−17) → 06:10, then AddMinutes(−10) → 06:00 on the same
                // day.
                weeklyBeginDate = weeklyBeginDate.AddHours(weeklyStartHour - weeklyBeginDate.Hour).AddMinutes(weeklyStartMinute - weeklyBeginDate.Minute);
                WeekMetaInfo.StartDateTime = weeklyBeginDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                WeekMetaInfo.HasEndDate = weeklyHasEndDate;
                WeekMetaInfo.EndDate = weeklyEndDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                WeekMetaInfo.DaysInterval = 0;
                WeekMetaInfo.WeeksInterval = weeklyWeeksInterval;
                // The weekdays are stored as the enum's ToString text and DaysInterval is zero, so
                // readers must parse that same text form.
                WeekMetaInfo.WeekDays = weeklyDaysOfTheWeek1.ToString();
                WeekMetaInfo.MonthlyDayOfMonth = 0;
                WeekMetaInfo.MonthlyWeekOfMonth = 0;
                WeekMetaInfo.MonthlyDayOfWeek = 0;
                WeekMetaInfo.MonthsOfYear = string.Empty;
                // The interval is clamped below the duration exactly as in the daily method,
                // before IsRepeatOn is computed from the clamped values.
                if (weeklyIntervalMinutes > weeklyDurationMinutes)
                    weeklyIntervalMinutes = Math.Max(weeklyDurationMinutes - 1, 0);
                WeekMetaInfo.IsRepeatOn = (weeklyIntervalMinutes == 0 && weeklyDurationMinutes == 0) ? false : true;
                WeekMetaInfo.RepeatDuration = weeklyDurationMinutes;
                WeekMetaInfo.RepeatInterval = weeklyIntervalMinutes;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = weeklyTaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                // Argument is the plain task file path, as in every library-branch Add method.
                FileInfo.Argument = weeklyTaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(weeklyTaskFilePath);
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.DateTime;
                FileInfo.DateTimeSchedule = WeekMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(weeklyTaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(weeklyTaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(weeklyTaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(weeklyTaskFilePath));
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The weekly trigger takes the weekdays and the weeks interval, and it
                            // carries the start time itself, so the begin date below is not
                            // adjusted.
                            WeeklyTrigger weekly = new WeeklyTrigger(weeklyStartHour, weeklyStartMinute, weeklyDaysOfTheWeek1, weeklyWeeksInterval);
                            weekly.BeginDate = weeklyBeginDate;
                            if (weeklyHasEndDate)
                                weekly.EndDate = weeklyEndDate;
                            if (weeklyIntervalMinutes > weeklyDurationMinutes)
                                weeklyIntervalMinutes = Math.Max(weeklyDurationMinutes - 1, 0);
                            weekly.DurationMinutes = weeklyDurationMinutes;
                            weekly.IntervalMinutes = weeklyIntervalMinutes;
                            newschedule.Triggers.Add(weekly);
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        // As in the daily method, the first ArgumentException deletes the task by
                        // name and allows one more pass; a second one ends in ScheduleNotCreated.
                        tsClass.TryDeleteTask(weeklyTaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Registers a monthly trigger for one day number in the given months. The flow matches the
        /// daily method, and the parameter order matches the weekly method, with end date before
        /// the flag and interval before duration.
        /// </summary>
        public string AddMonthlySchedule(string monthlyTaskName, string monthlyTaskFilePath, short monthlyStartHour, short monthlyStartMinute, int monthlyDaysOfMonth, MonthsOfTheYear monthlyMonths, DateTime monthlyBeginDate, DateTime monthlyEndDate, bool monthlyHasEndDate, int monthlyIntervalMinutes, int monthlyDurationMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.DateTimeScheduleInfo MonthMetaInfo = new TaskStructure.DateTimeScheduleInfo();
                MonthMetaInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.Monthly;
                monthlyBeginDate = monthlyBeginDate.AddHours(monthlyStartHour - monthlyBeginDate.Hour).AddMinutes(monthlyStartMinute - monthlyBeginDate.Minute);
                MonthMetaInfo.StartDateTime = monthlyBeginDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                MonthMetaInfo.HasEndDate = monthlyHasEndDate;
                MonthMetaInfo.EndDate = monthlyEndDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                MonthMetaInfo.DaysInterval = 0;
                MonthMetaInfo.WeeksInterval = 0;
                MonthMetaInfo.WeekDays = string.Empty;
                // The library record holds a single day number. The week-of-month and day-of-week
                // fields stay zero because they belong to the MonthlyDOW type.
                MonthMetaInfo.MonthlyDayOfMonth = monthlyDaysOfMonth;
                MonthMetaInfo.MonthlyWeekOfMonth = 0;
                MonthMetaInfo.MonthlyDayOfWeek = 0;
                // The months are stored as the enum's ToString text, the same text form used for
                // WeekDays in the weekly method.
                MonthMetaInfo.MonthsOfYear = monthlyMonths.ToString();
                if (monthlyIntervalMinutes > monthlyDurationMinutes)
                    monthlyIntervalMinutes = Math.Max(monthlyDurationMinutes - 1, 0);
                MonthMetaInfo.IsRepeatOn = (monthlyIntervalMinutes == 0 && monthlyDurationMinutes == 0) ? false : true;
                MonthMetaInfo.RepeatDuration = monthlyDurationMinutes;
                MonthMetaInfo.RepeatInterval = monthlyIntervalMinutes;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = monthlyTaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                FileInfo.Argument = monthlyTaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(monthlyTaskFilePath);
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.DateTime;
                FileInfo.DateTimeSchedule = MonthMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(monthlyTaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(monthlyTaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(monthlyTaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(monthlyTaskFilePath));
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The wrapper trigger takes an array of days, so the single day is
                            // wrapped in a one-element array. For example, day 15 becomes { 15 }.
                            int[] daysOfMonth = new int[] { monthlyDaysOfMonth };
                            MonthlyTrigger monthly = new MonthlyTrigger(monthlyStartHour, monthlyStartMinute, daysOfMonth, monthlyMonths);
                            monthly.BeginDate = monthlyBeginDate;
                            if (monthlyHasEndDate)
                                monthly.EndDate = monthlyEndDate;
                            if (monthlyIntervalMinutes > monthlyDurationMinutes)
                                monthlyIntervalMinutes = Math.Max(monthlyDurationMinutes - 1, 0);
                            // The clamped interval is assigned here. The library-branch clamp
                            // earlier in the method does not run on this path.
                            monthly.DurationMinutes = monthlyDurationMinutes;
                            monthly.IntervalMinutes = monthlyIntervalMinutes;
                            newschedule.Triggers.Add(monthly);
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(monthlyTaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Registers a monthly trigger on a weekday within a given week of the month, such as a
        /// chosen weekday in a chosen week of each selected month. The flow is the same as
        /// AddMonthlySchedule.
        /// </summary>
        public string AddMonthlyDOWSchedule(string monthlyTaskName, string monthlyTaskFilePath, short monthlyStartHour, short monthlyStartMinute, DaysOfTheWeek monthlyDaysOfTheWeek1, WhichWeek monthlyWhichWeek, MonthsOfTheYear monthlyMonths, DateTime monthlyBeginDate, DateTime monthlyEndDate, bool monthlyHasEndDate, int monthlyIntervalMinutes, int monthlyDurationMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.DateTimeScheduleInfo MonthDOWMetaInfo = new TaskStructure.DateTimeScheduleInfo();
                MonthDOWMetaInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.MonthlyDOW;
                monthlyBeginDate = monthlyBeginDate.AddHours(monthlyStartHour - monthlyBeginDate.Hour).AddMinutes(monthlyStartMinute - monthlyBeginDate.Minute);
                MonthDOWMetaInfo.StartDateTime = monthlyBeginDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                MonthDOWMetaInfo.HasEndDate = monthlyHasEndDate;
                MonthDOWMetaInfo.EndDate = monthlyEndDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                MonthDOWMetaInfo.DaysInterval = 0;
                MonthDOWMetaInfo.WeeksInterval = 0;
                MonthDOWMetaInfo.WeekDays = string.Empty;
                MonthDOWMetaInfo.MonthlyDayOfMonth = 0;
                // The week and the weekday are stored as numbers by casting their enum values to
                // short, while the months are stored as enum text on the next line.
                MonthDOWMetaInfo.MonthlyWeekOfMonth = (short)monthlyWhichWeek;
                MonthDOWMetaInfo.MonthlyDayOfWeek = (short)monthlyDaysOfTheWeek1;
                MonthDOWMetaInfo.MonthsOfYear = monthlyMonths.ToString();
                if (monthlyIntervalMinutes > monthlyDurationMinutes)
                    monthlyIntervalMinutes = Math.Max(monthlyDurationMinutes - 1, 0);
                MonthDOWMetaInfo.IsRepeatOn = (monthlyIntervalMinutes == 0 && monthlyDurationMinutes == 0) ? false : true;
                MonthDOWMetaInfo.RepeatDuration = monthlyDurationMinutes;
                MonthDOWMetaInfo.RepeatInterval = monthlyIntervalMinutes;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = monthlyTaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                FileInfo.Argument = monthlyTaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(monthlyTaskFilePath);
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.DateTime;
                FileInfo.DateTimeSchedule = MonthDOWMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(monthlyTaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(monthlyTaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(monthlyTaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(monthlyTaskFilePath));
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The day-of-week trigger takes the weekday, the week and the months,
                            // and it carries the start hour and minute itself.
                            MonthlyDOWTrigger monthlydow = new MonthlyDOWTrigger(monthlyStartHour, monthlyStartMinute, monthlyDaysOfTheWeek1, monthlyWhichWeek, monthlyMonths);
                            monthlydow.BeginDate = monthlyBeginDate;
                            if (monthlyHasEndDate)
                                monthlydow.EndDate = monthlyEndDate;
                            if (monthlyIntervalMinutes > monthlyDurationMinutes)
                                monthlyIntervalMinutes = Math.Max(monthlyDurationMinutes - 1, 0);
                            monthlydow.DurationMinutes = monthlyDurationMinutes;
                            monthlydow.IntervalMinutes = monthlyIntervalMinutes;
                            newschedule.Triggers.Add(monthlydow);
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(monthlyTaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Registers a single run. In this method the start hour and start minute come last in the
        /// parameter list, after the repeat values, unlike in the other Add methods.
        /// </summary>
        public string AddRunOnceSchedule(string runonceTaskName, string runonceTaskFilePath, DateTime runonceBeginDate, DateTime runonceEndDate, bool runonceHasEndDate, int runonceIntervalMinutes, int runonceDurationMinutes, short runonceStartHour, short runonceStartMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.DateTimeScheduleInfo runonceMetaInfo = new TaskStructure.DateTimeScheduleInfo();
                runonceMetaInfo.Type = TaskStructure.ScheduleInfo.DateTimeSchType.RunOnce;
                // Example: begin 14:00:00 with start 8:30 gives AddHours(−6) → 08:00:00, then
                // AddMinutes(30) → 08:30:00.
                runonceBeginDate = runonceBeginDate.AddHours(runonceStartHour - runonceBeginDate.Hour).AddMinutes(runonceStartMinutes - runonceBeginDate.Minute);
                runonceMetaInfo.StartDateTime = runonceBeginDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                runonceMetaInfo.HasEndDate = runonceHasEndDate;
                runonceMetaInfo.EndDate = runonceEndDate.ToString(Automation.SchedulerLibrary.Routines.SchDateTimeFormat, Automation.SchedulerLibrary.Routines.SchCultureInfo);
                runonceMetaInfo.DaysInterval = 0;
                runonceMetaInfo.WeeksInterval = 0;
                runonceMetaInfo.WeekDays = string.Empty;
                runonceMetaInfo.MonthlyDayOfMonth = 0;
                runonceMetaInfo.MonthlyWeekOfMonth = 0;
                runonceMetaInfo.MonthlyDayOfWeek = 0;
                runonceMetaInfo.MonthsOfYear = string.Empty;
                if (runonceIntervalMinutes > runonceDurationMinutes)
                    runonceIntervalMinutes = Math.Max(runonceDurationMinutes - 1, 0);
                runonceMetaInfo.IsRepeatOn = (runonceIntervalMinutes == 0 && runonceDurationMinutes == 0) ? false : true;
                runonceMetaInfo.RepeatDuration = runonceDurationMinutes;
                runonceMetaInfo.RepeatInterval = runonceIntervalMinutes;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = runonceTaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                FileInfo.Argument = runonceTaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(runonceTaskFilePath);
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.DateTime;
                FileInfo.DateTimeSchedule = runonceMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(runonceTaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(runonceTaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(runonceTaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(runonceTaskFilePath));
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The trigger is built from the begin date as the caller passed it,
                            // without adjustment, and the start hour and minute are then set on
                            // the trigger separately.
                            RunOnceTrigger runonce = new RunOnceTrigger(runonceBeginDate);
                            runonce.StartHour = runonceStartHour;
                            runonce.StartMinute = runonceStartMinutes;
                            if (runonceHasEndDate)
                                runonce.EndDate = runonceEndDate;
                            if (runonceIntervalMinutes > runonceDurationMinutes)
                                runonceIntervalMinutes = Math.Max(runonceDurationMinutes - 1, 0);
                            runonce.DurationMinutes = runonceDurationMinutes;
                            runonce.IntervalMinutes = runonceIntervalMinutes;
                            newschedule.Triggers.Add(runonce);
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(runonceTaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Registers a trigger that fires when the machine is idle. The library branch records only
        /// the idle minutes. The end date, the has-end-date flag, the interval and the duration
        /// reach only the wrapper branch.
        /// </summary>
        public string AddSystemIdleSchedule(string idleTaskName, string idleTaskFilePath, DateTime idleEndDate, bool idleHasEndDate, int idleTime, int idleIntervalMinutes, int idleDurationMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.SystemScheduleInfo IdleMetaInfo = new TaskStructure.SystemScheduleInfo();
                IdleMetaInfo.Type = TaskStructure.ScheduleInfo.SystemSchType.OnIdle;
                // idleTime is stored as given. In the wrapper branch the same value becomes the
                // task's idle setting.
                IdleMetaInfo.IdleMinutes = idleTime;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = idleTaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                FileInfo.Argument = idleTaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(idleTaskFilePath);
                // ScheduleType is System here, not DateTime, so the definition carries a
                // SystemSchedule and no DateTimeSchedule.
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.System;
                FileInfo.SystemSchedule = IdleMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(idleTaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(idleTaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(idleTaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(idleTaskFilePath));
                            // The int is cast to short without a checked context, so only its low
                            // 16 bits are kept. Values from 0 to 32767 pass unchanged, while 40000
                            // would become −25536.
                            newschedule.SetIdleTimeInMinutes((short)idleTime);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The idle trigger gets no begin date or start time here. Only the end
                            // date and the repeat values are set on it.
                            OnIdleTrigger idleTrigger = new OnIdleTrigger();
                            if (idleHasEndDate)
                                idleTrigger.EndDate = idleEndDate;
                            // Example: interval 10 with duration 5 becomes 4. With duration 0, the
                            // interval becomes 0.
                            if (idleIntervalMinutes > idleDurationMinutes)
                                idleIntervalMinutes = Math.Max(idleDurationMinutes - 1, 0);
                            idleTrigger.DurationMinutes = idleDurationMinutes;
                            idleTrigger.IntervalMinutes = idleIntervalMinutes;
                            newschedule.Triggers.Add(idleTrigger);
                            newschedule.Save();//commit
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(idleTaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Registers a trigger that fires at logon, following the same flow as the idle method. The
        /// library branch does not store the end date or the repeat values.
        /// </summary>
        public string AddSystemLogOnSchedule(string TaskName, string TaskFilePath, DateTime EndDate, bool HasEndDate, int IntervalMinutes, int DurationMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.SystemScheduleInfo LogOnMetaInfo = new TaskStructure.SystemScheduleInfo();
                LogOnMetaInfo.Type = TaskStructure.ScheduleInfo.SystemSchType.OnLogon;
                // IdleMinutes is set to zero. Of the library-branch Add methods, only
                // AddSystemIdleSchedule stores a nonzero idle time.
                LogOnMetaInfo.IdleMinutes = 0;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = TaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                FileInfo.Argument = TaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(TaskFilePath);
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.System;
                FileInfo.SystemSchedule = LogOnMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(TaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(TaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(TaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(TaskFilePath));
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The logon trigger gets only the optional end date and the clamped
                            // repeat values.
                            OnLogonTrigger LogOnTrigger = new OnLogonTrigger();
                            if (HasEndDate)
                                LogOnTrigger.EndDate = EndDate;
                            if (IntervalMinutes > DurationMinutes)
                                IntervalMinutes = Math.Max(DurationMinutes - 1, 0);
                            LogOnTrigger.DurationMinutes = DurationMinutes;
                            LogOnTrigger.IntervalMinutes = IntervalMinutes;
                            newschedule.Triggers.Add(LogOnTrigger);
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(TaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Registers a trigger that fires at system start, following the same flow as the logon
        /// method. In the library branch only the type and zero idle minutes are recorded.
        /// </summary>
        public string AddSystemStartSchedule(string TaskName, string TaskFilePath, DateTime EndDate, bool HasEndDate, int IntervalMinutes, int DurationMinutes)
        {
            if (GlobalMembers.IsAutomationScheduler) 
            {
                Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                TaskStructure.SystemScheduleInfo StartupMetaInfo = new TaskStructure.SystemScheduleInfo();
                StartupMetaInfo.Type = TaskStructure.ScheduleInfo.SystemSchType.OnSystemStart;
                StartupMetaInfo.IdleMinutes = 0;
                ScheduleConverter.TaskDefinition FileInfo = new ScheduleConverter.TaskDefinition();
                FileInfo.Name = TaskName;
                FileInfo.Description = this.Description;
                FileInfo.UserId = Automation.SchedulerLibrary.ReadWriteUserInfo.GetUserID();
                FileInfo.SetProductAuthor();
                FileInfo.Argument = TaskFilePath;
                FileInfo.TargetPath = GetExecutorPath(TaskFilePath);
                FileInfo.ScheduleType = TaskStructure.ScheduleInfo.SchType.System;
                FileInfo.SystemSchedule = StartupMetaInfo;
                TaskStructure.ScheduleInfo scheduleInfo = ScheduleConverter.BuildScheduleInfo(FileInfo);
                return Automation.SchedulerLibrary.ReadWriteTaskSchedules.AddUpdateSchedule(TaskFilePath, scheduleInfo, "");
            }
            else
            {
                bool retry = false;
                while (true)
                {
                    TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                    RegisteredTask newschedule = null;
                    try
                    {
                        newschedule = tsClass.CreateTask(TaskName);

                        if (newschedule != null)
                        {
                            newschedule.SetApplicationToRun(GetExecutorPath(TaskFilePath));
                            newschedule.SetApplicationArgument(GetParameterFromTaskPath(TaskFilePath));
                            newschedule.SetIdleTimeInMinutes(5);
                            newschedule.SetTaskFlag(TaskFlags.SystemRequired);
                            newschedule.SetTaskPriority(System.Diagnostics.ProcessPriorityClass.Normal);
                            newschedule.SetUserInfo(UserName, Password);
                            newschedule.SetTaskDescription(Description);
                            newschedule.SetTaskProductName(Automation.Common.Routines.GetProductTitle());
                            // The start trigger gets the optional end date. The duration and
                            // interval are then assigned as the caller passed them.
                            OnSystemStartTrigger StartupTrigger = new OnSystemStartTrigger();
                            if (HasEndDate)
                                StartupTrigger.EndDate = EndDate;
                            StartupTrigger.DurationMinutes = DurationMinutes;
                            StartupTrigger.IntervalMinutes = IntervalMinutes;
                            newschedule.Triggers.Add(StartupTrigger);
                            newschedule.Save();//commit 
                            return "";
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        tsClass.TryDeleteTask(TaskName);
                        if (!retry)
                        {
                            retry = true;
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                        return ex.Message;
                    }
                    break;
                }
                return StatusMessages.ScheduleNotCreated;
            }
        }
        /// <summary>
        /// Deletes one schedule by name. It returns "" when the deletion was carried out in the
        /// wrapper branch, and in the other cases a message, or the library's text in the library
        /// branch.
        /// </summary>
        public string DeleteScheduleByName(string strScheduleTaskName)
        {
            // The license check comes before the name check, so an unlicensed call returns this
            // text even for an empty name.
            if (!GlobalMembers.IsSchedulerLicensed)
                return "Unable to delete schedule. Window Scheduler in not licensed.";
            try
            {
                // A null or empty name never reaches either backend and gets the "Task Name is
                // Empty." text.
                if (!string.IsNullOrEmpty(strScheduleTaskName))
                {
                    if (GlobalMembers.IsAutomationScheduler)
                        return Automation.SchedulerLibrary.ReadWriteTaskSchedules.DeleteScheduleByName(strScheduleTaskName);
                    else
                    {
                        TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                        // The wrapper branch falls through to return "" whether or not a task with
                        // that name existed, because the result of TryDeleteTask is not read.
                        tsClass.TryDeleteTask(strScheduleTaskName);
                    }
                    return "";
                }
                else
                    return ("Task Name is Empty.");
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return ex.Message;
            }
        }
        /// <summary>
        /// Deletes every schedule that runs the given task file. The input may be a plain path or
        /// the stored argument form.
        /// </summary>
        public string DeleteScheduleByTask(string strTaskPath)
        {
            if (!GlobalMembers.IsSchedulerLicensed)
                return "Unable to delete schedule. Window Scheduler in not licensed.";
            try
            {
                // The input is normalized first. Example: "\"C:\t\x.ext /Execute\"" becomes
                // C:\t\x.ext, so a caller holding a stored argument gets the same result as one
                // holding the plain path.
                strTaskPath = GetTaskPathFromParameter(strTaskPath);
                if (!string.IsNullOrEmpty(strTaskPath))
                {
                    if (GlobalMembers.IsAutomationScheduler)
                        return Automation.SchedulerLibrary.ReadWriteTaskSchedules.DeleteScheduleByTask(strTaskPath);
                    else
                    {
                        TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                        // GetScheduleListByTask rebuilds the expected argument using this
                        // instance's Description, so which schedules match depends on that field.
                        string[] scheduleList = GetScheduleListByTask(strTaskPath);
                        int index = 0;
                        // A null list, whether no schedule matched or the lookup failed, deletes
                        // nothing, and the method still returns "".
                        if (scheduleList != null)
                        {
                            for (index = 0; index <= scheduleList.Length - 1; index++)
                            {
                                tsClass.TryDeleteTask(scheduleList[index]);
                            }
                        }
                        return "";
                    }
                }
                else
                    return ("Task Name is Empty.");
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return ex.Message;
            }
        }
        /// <summary>
        /// Returns all schedule names from the current backend. This method has no try block, so
        /// backend exceptions reach the caller.
        /// </summary>
        public string[] GetScheduleList()
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                // An empty path is passed here, while GetScheduleListByTask passes a real task
                // path to the same call.
                return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleNamesList("");
            }
            else
            {
                TaskSchedulerWrapper tsClass = new TaskSchedulerWrapper();
                // The wrapper's name list is what GetScheduleListByTask iterates in its wrapper
                // branch.
                return tsClass.GetTaskNames();
            }
        }
        /// <summary>
        /// Returns the names of schedules that run the given task file, or null. In the wrapper
        /// branch, null also means no schedule matched, because the result array is created only on
        /// the first match.
        /// </summary>
        public string[] GetScheduleListByTask(string lTaskFilePath)
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                {
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleNamesList(lTaskFilePath);
                }
                else
                {
                    // Names come from TaskSchedulerWrapper through GetScheduleList, while details
                    // come from a separate ScheduleRegistry. Each name is looked up again with
                    // FindByName for every property the loop reads.
                    string[] AllTasks = GetScheduleList();
                    if (AllTasks == null) return null;
                    ScheduleRegistry TS = new ScheduleRegistry();
                    int I = 0;
                    string[] lstrScheduleNames = null;
                    int P = 0;
                    // The expected argument is computed once, before the loop. It is empty for
                    // extensions other than task, workflow, spreadsheet and .uis files.
                    string scheduleTaskpath = GetParameterFromTaskPath(lTaskFilePath);
                    bool foundtask = false;

                    for (I = 0; I <= AllTasks.Length - 1; I++)
                    {
                        foundtask = false;
                        // A task counts as a candidate only if it is found and has a non-null
                        // argument. This rule also applies to .exe matches, even though those
                        // compare the program rather than the argument.
                        if (TS.GetTasks().FindByName(AllTasks[I]) != null)
                            if (TS.GetTasks().FindByName(AllTasks[I]).GetApplicationArgument() != null)
                                foundtask = true;
                        if (foundtask)
                        {
                            foundtask = false;
                            // An empty parameter means the extension is not a task, workflow,
                            // spreadsheet or .uis file, such as an .exe. Those are matched on the
                            // program to run, in the quoted form the Add methods store.
                            if (string.IsNullOrEmpty(scheduleTaskpath))
                                foundtask = TS.GetTasks().FindByName(AllTasks[I]).GetApplicationToRun().ToUpper() == GetExecutorPath(lTaskFilePath).ToUpper() ? true : false;
                            else
                                foundtask = TS.GetTasks().FindByName(AllTasks[I]).GetApplicationArgument().ToUpper() == scheduleTaskpath.ToUpper() ? true : false;

                            if (foundtask)
                            {
                                // Array.Resize on a null reference creates a one-element array,
                                // and each later match grows it by one, so the array length always
                                // equals P.
                                Array.Resize(ref lstrScheduleNames, P + 1);
                                lstrScheduleNames[P] = TS.GetTasks().FindByName(AllTasks[I]).GetName();
                                P = P + 1;
                            }
                        }
                    }
                    // The result holds no duplicates unless the name list itself repeats a name,
                    // because each name is visited once.
                    return lstrScheduleNames;
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                // A failure is logged and returns null, the same value as "no match", so callers
                // cannot tell the two apart.
                return null;
            }
        }
        /// <summary>
        /// Returns the type of the first trigger. The wrapper branch has no try block, so a missing
        /// name or an empty trigger list fails in the caller.
        /// </summary>
        public string GetScheduleType(string lTaskName)
        {
            if (GlobalMembers.IsAutomationScheduler)
                return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleType(lTaskName);
            else
            {
                ScheduleRegistry TS = new ScheduleRegistry();
                // GetType().ToString() gives the trigger's full type name including its namespace,
                // not a short label.
                return TS.GetTasks().FindByName(lTaskName).Triggers[0].GetType().ToString();
            }
        }
        /// <summary>
        /// Returns the schedule as fields joined by '|', in this order: 0 display name, 1 status,
        /// then (if there is a trigger) 2 begin date in the culture's date and time followed by the
        /// start time H:mm, 3 trigger text, then 4 program, 5 argument, and (if there is a trigger)
        /// 6 has-end-date (True or False), 7 end date, 8 duration and 9 interval. Both migrations
        /// split on '|' and read these positions, so the order must not change.
        /// </summary>
        public string GetScheduleData(string lTaskName)
        {
            try
            {
                // The library branch returns ScheduleRetrievalMethods.GetScheduleData as it is.
                // The layout described above is built only in the wrapper branch below.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();

                string ScheduleList = "";
                // A name that is not found gives "" instead of an exception.
                if (TS.GetTasks().FindByName(lTaskName) == null) return ScheduleList;

                // Without a trigger the result has only four fields, and the program and argument
                // move to positions 2 and 3.
                ScheduleList = TS.GetTasks().FindByName(lTaskName).GetDisplayName() + "|" +
                 TS.GetTasks().FindByName(lTaskName).GetStatus();
                if (TS.GetTasks().FindByName(lTaskName).Triggers != null)
                {
                    if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                    {
                        Trigger TR = (Trigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                        // BeginDate is converted with the current culture. Only the minute is
                        // padded, so hour 9 and minute 5 append " 9:05".
                        ScheduleList = ScheduleList + "|" + TR.BeginDate + " " + TR.taskTrigger.StartHour + ":" + TR.taskTrigger.StartMinute.ToString("00") + "|" + TR.ToString();
                    }
                }
                ScheduleList = ScheduleList + "|" + TS.GetTasks().FindByName(lTaskName).GetApplicationToRun();
                ScheduleList = ScheduleList + "|" + TS.GetTasks().FindByName(lTaskName).GetApplicationArgument();
                if (TS.GetTasks().FindByName(lTaskName).Triggers != null)
                {
                    if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                    {
                        Trigger TR = (Trigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                        // The end date is written with ToShortDateString even when HasEndDate is
                        // False. Duration and interval are written as plain integers.
                        ScheduleList = ScheduleList + "|" + TR.HasEndDate.ToString() + "|" + TR.EndDate.ToShortDateString() + "|" + TR.DurationMinutes
                            + "|" + TR.IntervalMinutes;
                    }
                }
                // With a trigger the string has ten fields.
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns the first trigger of each schedule whose description matches. taskPaths and
        /// taskNames are filled in the same order, so index i in all three refers to one schedule.
        /// </summary>
        public Trigger[] GetSchedulesByDescription(string description, out List<string> taskPaths, out List<string> taskNames)
        {
            // The out lists are assigned before the try, so they exist even when the method
            // returns null. In that case they may still hold entries added before the failure.
            taskPaths = new List<string>();
            taskNames = new List<string>();
            try
            {
                List<Trigger> triggers = new List<Trigger>();

                if (GlobalMembers.IsAutomationScheduler)
                {
                    List<TaskStructure.ScheduleInfoWithKey> schedules = Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetSchedulesByDescription(description);
                    foreach (TaskStructure.ScheduleInfoWithKey schedule in schedules)
                    {
                        // A schedule is included only if its key is still in
                        // TaskSchedulesDictionary. The three lists grow together, or not at all.
                        if (Automation.SchedulerLibrary.Routines.TaskSchedulesDictionary.ContainsKey(schedule.TaskScheduleKey))
                        {
                            // The library branch adds the plain task path stored by the Add
                            // methods. The wrapper branch adds the quoted argument form instead.
                            taskPaths.Add(schedule.Schedule.Argument);
                            taskNames.Add(schedule.Schedule.Name);
                            triggers.Add(ScheduleConverter.CreateTrigger(schedule.Schedule));
                        }
                    }
                    return triggers.ToArray();
                }
                else
                {
                    ScheduleRegistry tsClass = new ScheduleRegistry();
                    foreach (RegisteredTask td in tsClass.GetTasks())
                    {
                        // Descriptions are compared after ToLower on both sides. A null
                        // description or a null description argument throws, and the method then
                        // returns null.
                        if (td.GetDescription().ToLower().Equals(description.ToLower()))
                        {
                            // A matching task without triggers is skipped entirely, so the lists
                            // stay aligned.
                            if (td.Triggers.Count > 0)
                            {
                                triggers.Add((Trigger)td.Triggers[0]);
                                taskPaths.Add(td.GetApplicationArgument());
                                taskNames.Add(td.GetName());
                            }
                        }
                    }
                    return triggers.ToArray();
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                // On failure, null is returned while the out lists keep whatever had been added so
                // far.
                return null;
            }
        }
        /// <summary>
        /// Returns begin date, days interval, start hour and start minute joined by '|'. If the
        /// first trigger is not a DailyTrigger the cast throws, and the method returns "".
        /// </summary>
        public string GetDailyScheduleData(string lTaskName)
        {
            try
            {
                // All seven type-specific getters make this same library call with the same
                // argument, so the getter chosen does not select a layout in the library branch.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();

                string ScheduleList = "";
                // A missing name makes FindByName return null. The property access then throws, is
                // caught, and the method returns "".
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    DailyTrigger TR = (DailyTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // The numbers are not padded. Example: begin date text, interval 1, 9 and 5
                    // gives "…|1|9|5".
                    ScheduleList = TR.BeginDate + "|" + TR.DaysInterval + "|" + TR.StartHour + "|" + TR.StartMinute;
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns begin date, weekdays, weeks interval, start hour and start minute joined by '|'.
        /// </summary>
        public string GetWeeklyScheduleData(string lTaskName)
        {
            try
            {
                // The library branch returns the same text here as for every other type-specific
                // getter.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();
                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    // A first trigger of another type makes the cast throw InvalidCastException,
                    // which is caught, and the method returns "".
                    WeeklyTrigger TR = (WeeklyTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // WeekDays is written with its ToString text, and the other values are written
                    // unpadded.
                    ScheduleList = TR.BeginDate + "|" + TR.WeekDays + "|" + TR.WeeksInterval + "|" + TR.StartHour + "|" + TR.StartMinute;
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns the monthly values joined by '|'. The number of fields depends on the days value,
        /// so readers must not assume a fixed position after the first field.
        /// </summary>
        public string GetMonthlyScheduleData(string lTaskName)
        {
            try
            {
                // As in the other getters, the library branch ignores the monthly layout below.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();
                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    // The cast limits this method to monthly date triggers. A day-of-week monthly
                    // task ends in the catch block and returns "".
                    MonthlyTrigger TR = (MonthlyTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // When Days is non-zero the output has five fields, with Days second. Otherwise
                    // it has four fields and Months is second.
                    if (TR.taskTrigger.Data.monthlyDate.Days != 0)
                        ScheduleList = TR.BeginDate + "|" + TR.taskTrigger.Data.monthlyDate.Days + "|" + TR.Months + "|" + TR.StartHour + "|" + TR.StartMinute;
                    else
                        ScheduleList = TR.BeginDate + "|" + TR.Months + "|" + TR.StartHour + "|" + TR.StartMinute;
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns begin date, weekdays, which week, months, start hour and start minute joined by
        /// '|'.
        /// </summary>
        public string GetMonthlyDowScheduleData(string lTaskName)
        {
            try
            {
                // The library branch returns the shared individual-schedule text.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();
                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    // The trigger must be a day-of-week monthly trigger, otherwise the cast throws
                    // and the method returns "".
                    MonthlyDOWTrigger TR = (MonthlyDOWTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // The result has six fields, with WhichWeeks third and Months fourth.
                    ScheduleList = TR.BeginDate + "|" + TR.WeekDays + "|" + TR.WhichWeeks + "|" + TR.Months + "|" + TR.StartHour + "|" + TR.StartMinute;
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns begin date, start hour and start minute joined by '|'.
        /// </summary>
        public string GetRunOnceScheduleData(string lTaskName)
        {
            try
            {
                // The library branch returns the shared individual-schedule text.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();
                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    RunOnceTrigger TR = (RunOnceTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // The result has three fields. The hour and minute come from the trigger, not
                    // from the begin date's own time.
                    ScheduleList = TR.BeginDate + "|" + TR.StartHour + "|" + TR.StartMinute;
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns only the begin date text of a system-start trigger, as a single field with no
        /// '|'. Any failure returns "".
        /// </summary>
        public string GetSystemStartUpScheduleData(string lTaskName)
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();
                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    OnSystemStartTrigger TR = (OnSystemStartTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // BeginDate is converted with the current culture's default DateTime format.
                    ScheduleList = TR.BeginDate.ToString();
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns only the begin date text of a logon trigger. A missing task or another trigger
        /// type returns "".
        /// </summary>
        public string GetLogonScheduleData(string lTaskName)
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();
                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    // The cast rejects other trigger types, and the catch then turns the failure
                    // into "".
                    OnLogonTrigger TR = (OnLogonTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    ScheduleList = TR.BeginDate.ToString();
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns the begin date and then the task's idle minutes, joined by '|'. The idle minutes
        /// are read from the task, not from the trigger.
        /// </summary>
        public string GetIdleScheduleData(string lTaskName)
        {
            try
            {
                // The library branch returns the shared individual-schedule text, not this
                // two-field layout.
                if (GlobalMembers.IsAutomationScheduler)
                    return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetIndividualScheduleData(lTaskName);
                ScheduleRegistry TS = new ScheduleRegistry();

                string ScheduleList = "";
                if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                {
                    OnIdleTrigger TR = (OnIdleTrigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                    // The idle minutes come from the value AddSystemIdleSchedule passed to
                    // SetIdleTimeInMinutes, or 5 for tasks made by the other Add methods.
                    ScheduleList = TR.BeginDate + "|" + TS.GetTasks().FindByName(lTaskName).GetIdleMinutes().ToString();
                }
                return ScheduleList;
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns the first trigger of the named schedule, or null when the scheduler is
        /// unlicensed, the name is missing or an error occurs.
        /// </summary>
        public Trigger getScheduleDataByName(string lScheduleName)
        {
            try
            {
                // An unlicensed scheduler returns null without logging, the same value as a
                // missing schedule.
                if (!GlobalMembers.IsSchedulerLicensed)
                    return null;
                if (GlobalMembers.IsAutomationScheduler)
                {
                    var Schedule = Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleByName(lScheduleName);
                    // The library schedule is converted into a Trigger with the same helper that
                    // GetSchedulesByDescription uses.
                    return ScheduleConverter.CreateTrigger(Schedule.Schedule);
                }
                else
                {
                    string scheduleTaskpath = "";
                    ScheduleRegistry TS = new ScheduleRegistry();
                    RegisteredTask TSDT = TS.GetTasks().FindByName(lScheduleName);
                    // A missing task skips this block and reaches the final return null.
                    if (TSDT != null)
                    {
                        scheduleTaskpath = TSDT.GetApplicationArgument();
                        // An empty trigger list makes Triggers[0] fail. The catch logs the
                        // failure, and the method returns null.
                        return (Trigger)TSDT.Triggers[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Reports whether a schedule with this name exists. There is no try block, so backend
        /// failures reach the caller.
        /// </summary>
        public bool IsScheduleNameExists(string lTaskName)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                // The library lookup always returns a wrapper object, and existence is decided by
                // whether its Schedule is null.
                return Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleByName(lTaskName).Schedule == null ? false : true;
            }
            else
            {
                ScheduleRegistry TS = new ScheduleRegistry();
                // FindByName returning null is the only "not found" signal in the wrapper branch.
                if (TS.GetTasks().FindByName(lTaskName) == null)
                {
                    return false;
                }
                return true;
            }

        }
        /// <summary>
        /// Returns the first trigger's text. The library branch returns "", the same value as a
        /// missing task or an error.
        /// </summary>
        public string GetScheduleTriggerText(string lTaskName)
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                {
                    return "";
                }
                else
                {
                    ScheduleRegistry TS = new ScheduleRegistry();
                    // A missing name throws on the property access, and a task without triggers
                    // skips the block. Both reach the final return "".
                    if (TS.GetTasks().FindByName(lTaskName).Triggers.Count > 0)
                    {
                        Trigger TR = (Trigger)TS.GetTasks().FindByName(lTaskName).Triggers[0];
                        return TR.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
            }
            return "";
        }
        /// <summary>
        /// Repoints every schedule whose argument names oldPath to newPath. The UserName and
        /// Password parameters hide the instance fields of the same names in this method.
        /// </summary>
        public string UpdateTaskFilesInSchedules(string oldPath, string newPath, string UserName = "", string Password = "")
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                {
                    // The credential parameters are not passed to the library, so in this branch
                    // they have no effect.
                    SchedulerLibrary.ReadWriteTaskSchedules.UpdateSchedulesWithNewTaskPath(oldPath, newPath);
                    return string.Empty;
                }
                else
                {
                    TaskSchedulerWrapper TS = new TaskSchedulerWrapper();
                    RegisteredTask tdata = null;
                    string[] scheduleTasks = TS.GetTaskNames();
                    // A null name list makes the foreach throw. The outer catch then returns the
                    // exception message.
                    foreach (string taskname in scheduleTasks)
                    {
                        // Each task has its own try, so a failure on one task is logged and the
                        // loop moves on to the rest.
                        try
                        {
                            // Empty names and names the wrapper cannot find are skipped without
                            // logging.
                            if (string.IsNullOrEmpty(taskname)) continue;
                            tdata = TS.FindTask(taskname);
                            if (tdata == null) continue;
                            // The old path must be followed directly by a quote or by a run flag's
                            // " /". This stops an old path that is a prefix of a longer one from
                            // matching. For example, C:\a\b does not match an argument holding C:\a\bc.
                            if (tdata.GetDescription().Equals(GlobalMembers.ScheduledTaskDescription) && (tdata.GetApplicationArgument().Contains(oldPath + "\"") || tdata.GetApplicationArgument().Contains(oldPath + " /")))
                            {
                                // This reads the parameter, not the field. Credentials change only
                                // when a non-blank user name is passed.
                                if(UserName.Trim().Length>0)
                                {
                                    tdata.SetUserInfo(UserName, Password);
                                }
                                tdata.SetApplicationArgument(tdata.GetApplicationArgument().Replace(oldPath, newPath));
                                // Each task is saved on its own, so the tasks processed before a
                                // failure stay updated.
                                tdata.Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                        }
                    }
                    return "";
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return ex.Message;
            }
        }
        /// <summary>
        /// Changes the task file of one named schedule. A call with three string arguments binds to
        /// the overload that takes newExePath, because C# prefers an overload that needs no default
        /// arguments.
        /// </summary>
        public string UpdateTaskFileInSchedules(string lTaskName, string newPath, string UserName = "", string Password = "")
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                {
                    // The parameters, not the fields, go to the library, even when they are empty
                    // strings.
                    Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                    var schedule = Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleByName(lTaskName);
                    if (schedule.Schedule != null)
                    {
                        // The library stores the plain path, so a stored argument passed as
                        // newPath is normalized first, the same way the Add methods store
                        // Argument.
                        schedule.Schedule.Argument = GetTaskPathFromParameter(newPath);
                    }
                    // UpdateSchedule is called even when no schedule with that name was found.
                    return SchedulerLibrary.ReadWriteTaskSchedules.UpdateSchedule(schedule);
                }
                else
                {
                    TaskSchedulerWrapper TS = new TaskSchedulerWrapper();
                    // A missing name gives null, and the next call throws. The catch then returns
                    // the exception message.
                    RegisteredTask tdata = TS.FindTask(lTaskName);
                    if (UserName.Trim().Length > 0)
                    {
                        tdata.SetUserInfo(UserName, Password);
                    }
                    // newPath is stored exactly as passed. Only the quoted form that
                    // GetParameterFromTaskPath builds keeps the task findable through
                    // GetScheduleListByTask.
                    tdata.SetApplicationArgument(newPath);
                    tdata.Save();
                    return ("");
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                GlobalMembers.writeEventLogEntry(new System.Diagnostics.StackFrame().GetMethod().Name, ex.Message);
                return ex.Message;
            }
        }
        /// <summary>
        /// Changes the task file and the program of one named schedule, and the description if this
        /// instance has one. Credentials and description come from the instance fields.
        /// </summary>
        public string UpdateTaskFileInSchedules(string lTaskName, string newPath, string newExePath)
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                {
                    // Here UserName and Password are the instance fields, because this overload
                    // declares no parameters with those names.
                    Automation.SchedulerLibrary.ReadWriteUserInfo.SetUserInfo(UserName, Password);
                    var schedule = Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleByName(lTaskName);
                    if (schedule.Schedule != null)
                    {
                        schedule.Schedule.Argument = GetTaskPathFromParameter(newPath);
                        // TargetPath is stored as passed. The Add methods store the quoted program
                        // from GetExecutorPath, and .exe matches in GetScheduleListByTask compare
                        // against that quoted form.
                        schedule.Schedule.TargetPath = newExePath;
                        // An empty Description field leaves the stored description unchanged.
                        if (!string.IsNullOrEmpty(Description)) schedule.Schedule.Description = Description;
                    }
                    return SchedulerLibrary.ReadWriteTaskSchedules.UpdateSchedule(schedule);
                }
                else
                {
                    TaskSchedulerWrapper TS = new TaskSchedulerWrapper();
                    RegisteredTask tdata = TS.FindTask(lTaskName);
                    // Credentials are set from the fields even when they are empty, unlike the
                    // four-argument overload, which skips a blank user name.
                    tdata.SetUserInfo(UserName, Password);
                    tdata.SetApplicationArgument(newPath);
                    tdata.SetApplicationToRun(newExePath);
                    if (!string.IsNullOrEmpty(Description))
                    {
                        tdata.SetTaskDescription(Description);
                    }
                    tdata.Save();
                    return "";
                }
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                // The event entry is labelled with the literal text "Method" rather than the
                // frame's method name.
                GlobalMembers.writeEventLogEntry("Method", ex.Message);
                return ex.Message;
            }
        }
        /// <summary>
        /// Removes the application folder from a path and returns the rest, starting at its first
        /// backslash. Example: C:\App with C:\App\Tasks\x.ext gives "Tasks\x.ext", then "\x.ext".
        /// </summary>
        public string getApplicationPath(string vstrApplicationpath, string vstrtempStr)
        {
            try
            {
                string vstrApplicationFolder = "";
                int iPos = 0;

                vstrApplicationFolder = vstrApplicationpath + @"\";
                // Replace removes every occurrence of the folder with its trailing backslash, not
                // only a leading one.
                vstrtempStr = vstrtempStr.Replace(vstrApplicationFolder, "");
                iPos = vstrtempStr.IndexOf(@"\");
                // The backslash is kept in the result. A string with no backslash gives IndexOf
                // −1, Substring throws, and the catch returns "".
                vstrtempStr = vstrtempStr.Substring(iPos);

                return vstrtempStr;

            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
                return "";
            }
        }
        /// <summary>
        /// Reverses GetParameterFromTaskPath. It strips quotes and the run flags to get back the
        /// plain task path, and it returns a non-wrapped path unchanged.
        /// </summary>
        public string GetTaskPathFromParameter(string parameter)
        {
            string val = parameter;
            if (string.IsNullOrEmpty(val))
                return string.Empty;
            try
            {
                // Quotes go first because task-file arguments put the flag inside the closing
                // quote. With the quote still there, the EndsWith checks below would never match.
                if (val.Contains("\""))
                    val = val.Replace("\"", string.Empty);
                // This Replace removes every "/c " in the string, not only the leading one.
                if (val.StartsWith("/c "))
                    val = val.Replace("/c ", string.Empty);
                // Example: "\"C:\t\x.uis\" /c" becomes C:\t\x.uis /c without its quotes, and then
                // C:\t\x.uis.
                if (val.EndsWith(" /c"))
                    val = val.Replace(" /c", string.Empty);
                // LastIndexOf cuts only the final flag. Example: C:\t\x.ext /Execute becomes
                // C:\t\x.ext.
                if (val.EndsWith(" /Execute"))
                    val = val.Substring(0, val.LastIndexOf(" /Execute"));
                if (val.EndsWith(" /soloJob"))
                    val = val.Substring(0, val.LastIndexOf(" /soloJob"));
                if (val.EndsWith(" /RunWorkFlow"))
                    val = val.Substring(0, val.LastIndexOf(" /RunWorkFlow"));
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.EventWatcher, Automation.Common.Log.LogTypes.Error, "", "", ex);
            }
            // After a caught error, the partly stripped value is returned as it stood at that
            // point.
            return val;
        }
        /// <summary>
        /// Builds the quoted argument a task file is run with, chosen by its extension and by this
        /// instance's Description. Other extensions, including .exe, get an empty argument.
        /// </summary>
        public string GetParameterFromTaskPath(string taskPath)
        {
            try
            {
                if (string.IsNullOrEmpty(taskPath)) return string.Empty;
                string extension = System.IO.Path.GetExtension(taskPath);
                // GetExtension keeps the dot, and the comparison is case-sensitive, so "x.XLSX"
                // matches none of these and gets "".
                if ((extension == Automation.Common.EnvironmentVariables.EXT_TASKFILE) || (extension == ".xaml") || (extension == ".xamlx") || (extension == ".xls") || (extension == ".xlsx"))
                {
                    // The Description check comes before the .xaml check, so a deployed .xaml file
                    // gets /soloJob rather than /RunWorkFlow.
                    if (Description != null)
                        if (Description.ToLower().Equals(GlobalMembers.DeployedTaskDescription.ToLower()))
                            return "\"" + taskPath + " /soloJob" + "\"";
                    if (System.IO.Path.GetExtension(taskPath).Equals(".xaml"))
                        return "\"" + taskPath + " /RunWorkFlow" + "\"";
                    // .xamlx, spreadsheet and task files share the /Execute flag, which is placed
                    // inside the quotes together with the path.
                    return "\"" + taskPath + " /Execute" + "\"";
                }
                // A .uis file is quoted on its own, and " /c" follows outside the quotes.
                if (extension == ".uis")
                    return "\"" + taskPath + "\"" + " /c";
                return string.Empty;
            }
            catch
            {
                // A path GetExtension cannot parse gives an empty argument instead of an
                // exception.
                return string.Empty;
            }
        }
        /// <summary>
        /// Chooses the quoted program that runs a task file. The choice is made by the file's
        /// extension, compared case-sensitively.
        /// </summary>
        public string GetExecutorPath(string taskPath)
        {
            try
            {
                if (string.IsNullOrEmpty(taskPath)) return string.Empty;
                string extension = System.IO.Path.GetExtension(taskPath);
                // Task, workflow and spreadsheet files run under the secondary application path.
                if ((extension == Automation.Common.EnvironmentVariables.EXT_TASKFILE) || (extension == ".xaml") || (extension == ".xamlx") || (extension == ".xls") || (extension == ".xlsx"))
                    return "\"" + GlobalMembers.SecondaryAppPath + "\"";
                // .uis files run under the main application path.
                if (extension == ".uis")
                    return "\"" + GlobalMembers.MainAppPath + "\"";
                // An .exe file runs itself, so its own path is the program and
                // GetParameterFromTaskPath adds no argument.
                if (extension == ".exe")
                    return "\"" + taskPath + "\"";
                // Other extensions give an empty program, which the Add methods still pass to
                // SetApplicationToRun or TargetPath.
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns a schedule's description, or "" when it is not found or an error occurs.
        /// </summary>
        public string GetDescriptionByScheduleName(string scheduleName)
        {
            try
            {
                if (GlobalMembers.IsAutomationScheduler)
                {
                    string description = string.Empty;
                    TaskStructure.ScheduleInfoWithKey schedule = Automation.SchedulerLibrary.ScheduleRetrievalMethods.GetScheduleByName(scheduleName);
                    if (schedule.Schedule != null)
                        description = schedule.Schedule.Description;
                    return description;
                }
                else
                {
                    ScheduleRegistry TS = new ScheduleRegistry();
                    // A missing name makes FindByName return null, so this line throws and the
                    // catch returns "".
                    return TS.GetTasks().FindByName(scheduleName).GetDescription();
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Deletes a named schedule only when it belongs to the given task file. The license check
        /// happens inside DeleteScheduleByName, so it is reached only on the wrapper path after a
        /// match.
        /// </summary>
        public string DeleteScheduleByNameAndTaskPath(string scheduleName, string taskFilePath)
        {
            if (GlobalMembers.IsAutomationScheduler)
            {
                return SchedulerLibrary.ReadWriteTaskSchedules.DeleteScheduleByNameAndTaskPath(scheduleName, taskFilePath);
            }
            // With the Windows scheduler, the named schedule is deleted only when it runs the task file.
            string[] schedules = GetScheduleListByTask(taskFilePath);
            // Names are compared ordinally, ignoring case. The task path goes through
            // GetScheduleListByTask, so a plain path and a stored argument both work.
            if (schedules != null && schedules.Any(name => string.Equals(name, scheduleName, StringComparison.OrdinalIgnoreCase)))
                return DeleteScheduleByName(scheduleName);
            // "No matching schedule" also returns "", the same text as a successful deletion.
            return "";
        }
    }
}
