/*
 * Declares plain value types for schedule and trigger data: a name/value pair, an all-string
 * scheduler record, and typed records for daily, weekly, monthly, day-of-week monthly, run-once
 * and system-trigger schedules. Each type does no work beyond its static constructor, which asks
 * LicenseManager to validate that type. The trigger classes build lists of Element pairs, one per
 * stored child value, and hand them to the task store.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Security.Principal;
using Automation.Common;

#pragma warning disable 1591
#pragma warning disable 1570

namespace Automation.EventWatcherLibrary
{
    /// <summary>
    /// One stored child value of a trigger node: for example, a disabled trigger contributes
    /// ("Enabled", "False"), because the trigger classes pass the bool's ToString() output.
    /// </summary>
    public struct Element
    {
        public string Name;
        public string Value;
        /// <summary>
        /// Calling this declared constructor is one of the events that runs the static constructor
        /// below. A default(Element) value does not run it.
        /// </summary>
        public Element(string lName, string lValue)
        {
            this.Name = lName;
            this.Value = lValue;
        }

        /// <summary>
        /// Validate throws LicenseException when no valid license is granted. Thrown from a static
        /// constructor, it surfaces as TypeInitializationException, and the type then stays
        /// unusable for the rest of the application domain.
        /// </summary>
        static Element()
        {
            LicenseManager.Validate(typeof(Element));
        }
    }

    /// <summary>
    /// Every field is a string, so no parsing or range checking happens here; converting to dates,
    /// times or numbers is left to whatever reads the record.
    /// </summary>
    public struct SchedulerData
    {
        public string ID;
        public string TaskName;
        public string TaskFilePath;
        public string TriggerType;
        public string Start_date;
        public string End_date;
        public string Start_time;
        public string is_end_date;
        public string is_repeat_time;
        public string Repeat_every;
        public string Repeat_every_unit;
        public string Repeat_until_time;
        public string Repeat_for_time_duration;
        public string Day_type;
        public string After_days;
        public string After_every_week;
        public string Selected_days;
        public string Month_type;
        public string FixedDay;
        public string Pattern_week_no;
        public string Pattern_day_name;
        public string Selected_months;

        static SchedulerData()
        {
            LicenseManager.Validate(typeof(SchedulerData));
        }
    }

    /// <summary>
    /// The start time is kept as two separate shorts, StartHour and StartMinute, rather than inside
    /// BeginDate.
    /// </summary>
    public struct DailyScheduleData
    {
        public short StartHour;
        public short StartMinute;
        public DateTime BeginDate;
        public bool HasEndDate;
        public DateTime EndDate;
        public int DurationMinutes;
        public int IntervalMinutes;
        public string TaskFilePath;
        public short DaysInterval;

        static DailyScheduleData()
        {
            LicenseManager.Validate(typeof(DailyScheduleData));
        }
    }

    public struct WeeklyScheduleData
    {
        public string TaskName;
        public short StartHour;
        public short StartMinute;
        public DateTime BeginDate;
        public DateTime EndDate;
        public bool HasEndDate;
        public int DurationMinutes;
        public int IntervalMinutes;
        public Schedules.DaysOfTheWeek DaysOfTheWeek1;
        public short WeeksInterval;
        public string TaskFilePath;

        static WeeklyScheduleData()
        {
            LicenseManager.Validate(typeof(WeeklyScheduleData));
        }
    }

    public struct MonthlyScheduleData
    {
        public string TaskName;
        public short StartHour;
        public short StartMinute;
        public DateTime BeginDate;
        public DateTime EndDate;
        public bool HasEndDate;
        public int DurationMinutes;
        public int IntervalMinutes;
        /// <summary>
        /// In a default-initialised struct this array is null, not empty, so readers have to check
        /// it before indexing.
        /// </summary>
        public int[] DaysOfMonth;
        public Schedules.MonthsOfTheYear Months;
        public string TaskFilePath;

        static MonthlyScheduleData()
        {
            LicenseManager.Validate(typeof(MonthlyScheduleData));
        }
    }

    public struct MonthlyDOWScheduleData
    {
        public string TaskName;
        public short StartHour;
        public short StartMinute;
        public DateTime BeginDate;
        public DateTime EndDate;
        public bool HasEndDate;
        public int DurationMinutes;
        public int IntervalMinutes;
        public Schedules.DaysOfTheWeek DaysOfTheWeek1;
        public Schedules.MonthsOfTheYear Months;
        public Schedules.WhichWeek WhichWeek;
        public string TaskFilePath;

        static MonthlyDOWScheduleData()
        {
            LicenseManager.Validate(typeof(MonthlyDOWScheduleData));
        }
    }

    public struct RunOnceData
    {
        public string TaskName;
        public short StartHour;
        public short StartMinute;
        public DateTime BeginDate;
        public DateTime EndDate;
        public bool HasEndDate;
        public int DurationMinutes;
        public int IntervalMinutes;
        public string TaskFilePath;

        static RunOnceData()
        {
            LicenseManager.Validate(typeof(RunOnceData));
        }
    }

    /// <summary>
    /// Unlike the other schedule records, this one has no start date or start hour and minute
    /// fields.
    /// </summary>
    public struct SystemTriggerData
    {
        public string TaskName;
        public DateTime EndDate;
        public bool HasEndDate;
        public int DurationMinutes;
        public int IntervalMinutes;
        public string TaskFilePath;
        public int IdleTime;

        static SystemTriggerData()
        {
            LicenseManager.Validate(typeof(SystemTriggerData));
        }
    }
}
