namespace TaskStructure
{
    /// <summary>
    /// One schedule of the product's own scheduler. Type says which of DateTimeScheduleInfo and
    /// SystemScheduleInfo holds its timing; the type names are those of the trigger classes that
    /// run them.
    /// </summary>
    public class ScheduleInfo
    {
        public enum SchType { DateTime, System }

        public enum DateTimeSchType { RunOnce, Daily, Weekly, Monthly, MonthlyDOW }

        public enum SystemSchType { OnIdle, OnLogon, OnSystemStart }

        public enum SchSource { Template, Content, Deployment }

        public bool Enabled;
        public string Name;
        public string Author;
        public string Description;
        public SchSource Source;
        public SchType Type;
        public string TargetPath;
        public string Argument;
        public int UserId;
        public string Status = Automation.Common.Constants.TASK_STATUS_READY;
        public DateTimeScheduleInfo DateTimeScheduleInfo;
        public SystemScheduleInfo SystemScheduleInfo;

        public ScheduleInfo()
        {
        }

        public ScheduleInfo(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Timing of a date and time schedule. StartDateTime and EndDate are text in
    /// Automation.SchedulerLibrary.Routines.SchDateTimeFormat under SchCultureInfo; WeekDays and
    /// MonthsOfYear are the names of the DaysOfTheWeek and MonthsOfTheYear flags.
    /// </summary>
    public class DateTimeScheduleInfo
    {
        public ScheduleInfo.DateTimeSchType Type;
        public string StartDateTime;
        public bool HasEndDate;
        public string EndDate;
        public int DaysInterval;
        public int WeeksInterval;
        public string WeekDays;
        public int MonthlyDayOfMonth;
        public int MonthlyWeekOfMonth;
        public short MonthlyDayOfWeek;
        public string MonthsOfYear;
        public bool IsRepeatOn;
        public int RepeatDuration;
        public int RepeatInterval;
    }

    /// <summary>
    /// Timing of a schedule run by a system event; IdleMinutes applies to OnIdle only.
    /// </summary>
    public class SystemScheduleInfo
    {
        public ScheduleInfo.SystemSchType Type;
        public int IdleMinutes;
    }
}
