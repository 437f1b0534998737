using System;
using System.Runtime.InteropServices;

namespace Automation.EventWatcherLibrary.Schedules
{
    internal enum TaskTriggerType
    {
        TIME_TRIGGER_ONCE = 0,
        TIME_TRIGGER_DAILY = 1,
        TIME_TRIGGER_WEEKLY = 2,
        TIME_TRIGGER_MONTHLYDATE = 3,
        TIME_TRIGGER_MONTHLYDOW = 4,
        EVENT_TRIGGER_ON_IDLE = 5,
        EVENT_TRIGGER_AT_SYSTEMSTART = 6,
        EVENT_TRIGGER_AT_LOGON = 7
    }

    /// <summary>
    /// Work item flags of the Task Scheduler.
    /// </summary>
    [Flags]
    internal enum TaskFlags : uint
    {
        SystemRequired = 0x1000
    }

    /// <summary>
    /// The Task Scheduler's trigger record: when a trigger begins and ends, when it starts each
    /// day, how it repeats, and the data of its type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TaskTrigger
    {
        public ushort BeginYear;
        public ushort BeginMonth;
        public ushort BeginDay;
        public ushort EndYear;
        public ushort EndMonth;
        public ushort EndDay;
        public ushort StartHour;
        public ushort StartMinute;
        public uint MinutesDuration;
        public uint MinutesInterval;
        public uint Flags;
        public TaskTriggerType Type;
        public TriggerTypeData Data;
    }

    /// <summary>
    /// The data of each trigger type share one storage, so monthlyDate.Months and
    /// monthlyDOW.Months are the same field.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct TriggerTypeData
    {
        [FieldOffset(0)] public DailyTriggerData daily;
        [FieldOffset(0)] public WeeklyTriggerData weekly;
        [FieldOffset(0)] public MonthlyDateTriggerData monthlyDate;
        [FieldOffset(0)] public MonthlyDOWTriggerData monthlyDOW;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DailyTriggerData
    {
        public ushort DaysInterval;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WeeklyTriggerData
    {
        public ushort WeeksInterval;
        public ushort DaysOfTheWeek;
    }

    /// <summary>
    /// Days holds day d of the month in bit d-1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MonthlyDateTriggerData
    {
        public uint Days;
        public ushort Months;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MonthlyDOWTriggerData
    {
        public ushort WhichWeek;
        public ushort DaysOfTheWeek;
        public ushort Months;
    }
}
