using System;

namespace Automation.EventWatcherLibrary.Schedules
{
    /// <summary>
    /// Weekdays as the Task Scheduler keeps them, one bit each. ToString of several days gives a
    /// comma-separated list of names, which the product scheduler stores and parses back.
    /// </summary>
    [Flags]
    public enum DaysOfTheWeek
    {
        Sunday = 0x1,
        Monday = 0x2,
        Tuesday = 0x4,
        Wednesday = 0x8,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    /// <summary>
    /// Months as the Task Scheduler keeps them, one bit each; 0xfff is every month.
    /// </summary>
    [Flags]
    public enum MonthsOfTheYear
    {
        January = 0x1,
        February = 0x2,
        March = 0x4,
        April = 0x8,
        May = 0x10,
        June = 0x20,
        July = 0x40,
        August = 0x80,
        September = 0x100,
        October = 0x200,
        November = 0x400,
        December = 0x800
    }

    /// <summary>
    /// The week of the month a monthly day-of-week schedule runs in.
    /// </summary>
    public enum WhichWeek
    {
        FirstWeek = 1,
        SecondWeek = 2,
        ThirdWeek = 3,
        FourthWeek = 4,
        LastWeek = 5
    }
}
