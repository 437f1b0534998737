/*
 * Builds a trigger that fires on the chosen weekdays every WeeksInterval weeks at a set time,
 * keeping the day value and the interval in taskTrigger's weekly data and syncing after each
 * property change.
 */
using System;

namespace Automation.EventWatcherLibrary.Schedules
{
    public class WeeklyTrigger : StartableTrigger
    {


        /// <summary>
        /// The days value is stored as a ushort, and a negative weeksInterval throws an
        /// OverflowException during the conversion.
        /// </summary>
        public WeeklyTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek, short weeksInterval)
        {
            SetStartTime(System.Convert.ToUInt16(hour), System.Convert.ToUInt16(minutes));
            taskTrigger.Type = TaskTriggerType.TIME_TRIGGER_WEEKLY;
            taskTrigger.Data.weekly.WeeksInterval = System.Convert.ToUInt16(weeksInterval);
            taskTrigger.Data.weekly.DaysOfTheWeek = System.Convert.ToUInt16(daysOfTheWeek);
        }


        /// <summary>
        /// Defaults to firing every week.
        /// </summary>
        public WeeklyTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek)
            : this(hour, minutes, daysOfTheWeek, 1)
        {
        }


        internal WeeklyTrigger(ITaskTrigger iTrigger)
            : base(iTrigger)
        {
        }


        public short WeeksInterval
        {
            get { return System.Convert.ToInt16(taskTrigger.Data.weekly.WeeksInterval); }

            set 
            {
                // A negative value overflows in the conversion before SyncTrigger runs.
                taskTrigger.Data.weekly.WeeksInterval = System.Convert.ToUInt16(value);
                SyncTrigger();
            }
        }


        public DaysOfTheWeek WeekDays
        {
            // Reads back the stored ushort and casts it to DaysOfTheWeek.
            get { return (DaysOfTheWeek)taskTrigger.Data.weekly.DaysOfTheWeek; }

            set
            {
                taskTrigger.Data.weekly.DaysOfTheWeek = System.Convert.ToUInt16(value);
                SyncTrigger();
            }
        }
    }
}
