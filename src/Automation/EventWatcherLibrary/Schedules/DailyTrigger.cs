/*
 * Builds a trigger that fires every DaysInterval days at a set hour and minute, keeping the values
 * in the inherited taskTrigger and pushing each edit through SyncTrigger.
 */
using System;

namespace Automation.EventWatcherLibrary.Schedules
{
    public class DailyTrigger : StartableTrigger
    {


        /// <summary>
        /// Hour and minute go through StartableTrigger's checked setters, so values outside 0-23 or
        /// 0-59 throw; a negative interval overflows in the ushort conversion.
        /// </summary>
        public DailyTrigger(short hour, short minutes, short daysInterval)
        {
            SetStartTime(System.Convert.ToUInt16(hour), System.Convert.ToUInt16(minutes));
            taskTrigger.Type = TaskTriggerType.TIME_TRIGGER_DAILY;
            taskTrigger.Data.daily.DaysInterval = System.Convert.ToUInt16(daysInterval);
        }


        /// <summary>
        /// Defaults to firing every day.
        /// </summary>
        public DailyTrigger(short hour, short minutes)
            : this(hour, minutes, 1)
        {

        }

        internal DailyTrigger(ITaskTrigger iTrigger)
            : base(iTrigger)
        {

        }

        public short DaysInterval
        {
            get { return System.Convert.ToInt16(taskTrigger.Data.daily.DaysInterval); }

            set 
            { 
                taskTrigger.Data.daily.DaysInterval = System.Convert.ToUInt16(value);
                SyncTrigger();
            }
        }
    }
}
