using System;

namespace Automation.EventWatcherLibrary.Schedules
{
    /// <summary>
    /// Base of the schedule triggers. A trigger keeps its own record; once bound to a trigger of a
    /// work item, each setter writes the record through to it by SyncTrigger. Values that do not fit
    /// the record's unsigned fields throw OverflowException and are not stored.
    /// </summary>
    public abstract class Trigger
    {
        // TASK_TRIGGER_FLAG_HAS_END_DATE
        private const uint HasEndDateFlag = 0x1;

        internal TaskTrigger taskTrigger;
        private ITaskTrigger iTaskTrigger;

        /// <summary>
        /// A new trigger is unbound and begins today.
        /// </summary>
        internal Trigger()
        {
            BeginDate = DateTime.Today;
        }

        /// <summary>
        /// Wraps a trigger of a work item and reads its record.
        /// </summary>
        internal Trigger(ITaskTrigger iTrigger)
        {
            iTrigger.GetTrigger(out taskTrigger);
            iTaskTrigger = iTrigger;
        }

        /// <summary>
        /// Makes the trigger class that matches the type of a work item's trigger, bound to it.
        /// </summary>
        internal static Trigger CreateTrigger(ITaskTrigger iTrigger)
        {
            TaskTrigger record;
            iTrigger.GetTrigger(out record);
            switch (record.Type)
            {
                case TaskTriggerType.TIME_TRIGGER_ONCE:
                    return new RunOnceTrigger(iTrigger);
                case TaskTriggerType.TIME_TRIGGER_DAILY:
                    return new DailyTrigger(iTrigger);
                case TaskTriggerType.TIME_TRIGGER_WEEKLY:
                    return new WeeklyTrigger(iTrigger);
                case TaskTriggerType.TIME_TRIGGER_MONTHLYDATE:
                    return new MonthlyTrigger(iTrigger);
                case TaskTriggerType.TIME_TRIGGER_MONTHLYDOW:
                    return new MonthlyDOWTrigger(iTrigger);
                case TaskTriggerType.EVENT_TRIGGER_ON_IDLE:
                    return new OnIdleTrigger(iTrigger);
                case TaskTriggerType.EVENT_TRIGGER_AT_SYSTEMSTART:
                    return new OnSystemStartTrigger(iTrigger);
                case TaskTriggerType.EVENT_TRIGGER_AT_LOGON:
                    return new OnLogonTrigger(iTrigger);
                default:
                    throw new ArgumentException("Unknown trigger type " + record.Type + ".");
            }
        }

        public bool Bound
        {
            get { return iTaskTrigger != null; }
        }

        /// <summary>
        /// Binds the trigger to a trigger of a work item and writes its record there.
        /// </summary>
        internal void Bind(ITaskTrigger iTrigger)
        {
            iTaskTrigger = iTrigger;
            SyncTrigger();
        }

        /// <summary>
        /// The trigger keeps its record, so it can be added to another work item.
        /// </summary>
        internal void Unbind()
        {
            iTaskTrigger = null;
        }

        /// <summary>
        /// Returns an unbound copy with the same record.
        /// </summary>
        public object Clone()
        {
            Trigger copy = (Trigger)MemberwiseClone();
            copy.iTaskTrigger = null;
            return copy;
        }

        protected void SyncTrigger()
        {
            if (iTaskTrigger != null)
            {
                iTaskTrigger.SetTrigger(ref taskTrigger);
            }
        }

        /// <summary>
        /// Only the date is kept; the time of day is StartHour and StartMinute.
        /// </summary>
        public DateTime BeginDate
        {
            get { return new DateTime(taskTrigger.BeginYear, taskTrigger.BeginMonth, taskTrigger.BeginDay); }
            set
            {
                taskTrigger.BeginYear = Convert.ToUInt16(value.Year);
                taskTrigger.BeginMonth = Convert.ToUInt16(value.Month);
                taskTrigger.BeginDay = Convert.ToUInt16(value.Day);
                SyncTrigger();
            }
        }

        /// <summary>
        /// Setting an end date also sets HasEndDate. A trigger that never had one reads
        /// DateTime.MinValue.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                if (taskTrigger.EndYear == 0)
                {
                    return DateTime.MinValue;
                }
                return new DateTime(taskTrigger.EndYear, taskTrigger.EndMonth, taskTrigger.EndDay);
            }
            set
            {
                taskTrigger.EndYear = Convert.ToUInt16(value.Year);
                taskTrigger.EndMonth = Convert.ToUInt16(value.Month);
                taskTrigger.EndDay = Convert.ToUInt16(value.Day);
                taskTrigger.Flags |= HasEndDateFlag;
                SyncTrigger();
            }
        }

        public bool HasEndDate
        {
            get { return (taskTrigger.Flags & HasEndDateFlag) != 0; }
            set
            {
                taskTrigger.Flags = value ? taskTrigger.Flags | HasEndDateFlag : taskTrigger.Flags & ~HasEndDateFlag;
                SyncTrigger();
            }
        }

        /// <summary>
        /// How long the trigger keeps repeating after each start; 0 with IntervalMinutes 0 means it
        /// does not repeat.
        /// </summary>
        public int DurationMinutes
        {
            get { return Convert.ToInt32(taskTrigger.MinutesDuration); }
            set
            {
                taskTrigger.MinutesDuration = Convert.ToUInt32(value);
                SyncTrigger();
            }
        }

        public int IntervalMinutes
        {
            get { return Convert.ToInt32(taskTrigger.MinutesInterval); }
            set
            {
                taskTrigger.MinutesInterval = Convert.ToUInt32(value);
                SyncTrigger();
            }
        }

        /// <summary>
        /// The text the scheduler shows for a bound trigger; an unbound one gives its type name.
        /// </summary>
        public override string ToString()
        {
            if (iTaskTrigger == null)
            {
                return base.ToString();
            }
            string text;
            iTaskTrigger.GetTriggerString(out text);
            return text;
        }
    }
}
