/*
 * Builds a trigger that fires once at the given date and time, copying year, month, day, hour and
 * minute into taskTrigger, so seconds are dropped.
 */
using System;

namespace Automation.EventWatcherLibrary.Schedules
{
    public class RunOnceTrigger : StartableTrigger
    {


        public RunOnceTrigger(System.DateTime runDateTime)        
        {
            // The date parts are written before the start time, and an invalid hour or minute
            // cannot occur here because DateTime already limits them.
            taskTrigger.BeginYear = System.Convert.ToUInt16(runDateTime.Year);
            taskTrigger.BeginMonth = System.Convert.ToUInt16(runDateTime.Month);
            taskTrigger.BeginDay = System.Convert.ToUInt16(runDateTime.Day);
            // Set time
            SetStartTime(System.Convert.ToUInt16(runDateTime.Hour), System.Convert.ToUInt16(runDateTime.Minute));
            taskTrigger.Type = TaskTriggerType.TIME_TRIGGER_ONCE;
        }

        internal RunOnceTrigger(ITaskTrigger iTrigger)
            : base(iTrigger)
        {

        }
    }
}
