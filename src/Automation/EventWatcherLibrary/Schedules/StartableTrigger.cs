/*
 * Adds a start hour and minute to Trigger for the time-based trigger types, checking the range of
 * each value before writing it to taskTrigger and syncing after every change.
 */
using System;
using Automation.Common;

namespace Automation.EventWatcherLibrary.Schedules
{
    public abstract class StartableTrigger : Trigger
    {
        internal StartableTrigger()
        {
        }


        internal StartableTrigger(ITaskTrigger iTrigger)
            : base(iTrigger)
        {

        }


        public short StartHour
        {
            get { return  System.Convert.ToInt16(taskTrigger.StartHour); }
            
            set 
            { 
                // Negative values are rejected here, before the ushort conversion would overflow.
                if (value < 0 || value > 23)
                {
                    throw new ArgumentOutOfRangeException("StartHour", value, Messages.ErrorMessages.InvalidHour);
                }
                taskTrigger.StartHour = System.Convert.ToUInt16(value);
                SyncTrigger();
            }
        }

        public short StartMinute
        {
            get { return System.Convert.ToInt16(taskTrigger.StartMinute); }

            set
            {
                if (value < 0 || value > 59)
                {
                    throw new ArgumentOutOfRangeException("StartMinute", value, Messages.ErrorMessages.InvalidMinute);
                }
                taskTrigger.StartMinute = System.Convert.ToUInt16(value);
                SyncTrigger();
            }
        }


        /// <summary>
        /// Sets the hour before the minute, and each setter syncs on its own, so a single call
        /// syncs twice; for example, (24, 0) throws on the hour and writes nothing.
        /// </summary>
        protected void SetStartTime(ushort hour, ushort minute)
        {
            StartHour = System.Convert.ToInt16(hour);
            StartMinute = System.Convert.ToInt16(minute);
        }

    }
}
