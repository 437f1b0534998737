// Stand-in for a work item of the Windows Task Scheduler service and its triggers (the COM objects
// behind ITask and ITaskTrigger), which can't be had on this machine. A work item keeps its
// settings and triggers in memory; Save registers a copy under its name with CTaskScheduler.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Automation.EventWatcherLibrary.Schedules;

namespace TaskSchedulerInterop
{
    [Guid("148BD520-A2AB-11CE-B11F-00AA00530503")]
    internal class CTask : ITaskDefinitionCom
    {
        // A stand-in work item never runs.
        private const int SCHED_S_TASK_HAS_NOT_RUN = 0x00041303;

        private string name;
        private string applicationName = "";
        private string parameters = "";
        private string comment = "";
        private string creator = "";
        private string accountName = "";
        private string password;
        private uint flags;
        private uint priority;
        // The service's idle wait for a new work item.
        private ushort idleMinutes = 10;
        private ushort deadlineMinutes = 60;
        private List<CTaskTrigger> triggers = new List<CTaskTrigger>();

        internal CTask(string name)
        {
            this.name = name;
        }

        internal CTask Copy()
        {
            CTask copy = (CTask)MemberwiseClone();
            copy.triggers = triggers.ConvertAll(trigger => new CTaskTrigger { record = trigger.record });
            return copy;
        }

        public void CreateTrigger(ref ushort newTriggerIndex, ref ITaskTrigger trigger)
        {
            CTaskTrigger newTrigger = new CTaskTrigger();
            newTriggerIndex = (ushort)triggers.Count;
            triggers.Add(newTrigger);
            trigger = newTrigger;
        }

        public void DeleteTrigger(ushort triggerIndex)
        {
            triggers.RemoveAt(triggerIndex);
        }

        public void GetTriggerCount(out ushort count)
        {
            count = (ushort)triggers.Count;
        }

        public void GetTrigger(ushort triggerIndex, out ITaskTrigger trigger)
        {
            trigger = triggers[triggerIndex];
        }

        public void SetIdleWait(ushort idleMinutes, ushort deadlineMinutes)
        {
            this.idleMinutes = idleMinutes;
            this.deadlineMinutes = deadlineMinutes;
        }

        public void GetIdleWait(out ushort idleMinutes, out ushort deadlineMinutes)
        {
            idleMinutes = this.idleMinutes;
            deadlineMinutes = this.deadlineMinutes;
        }

        public void GetStatus(out int status)
        {
            // True of every task here: this stand-in keeps tasks but never runs one.
            status = SCHED_S_TASK_HAS_NOT_RUN;
        }

        public void SetComment(string comment)
        {
            this.comment = comment;
        }

        public void GetComment(out string comment)
        {
            comment = this.comment;
        }

        public void SetCreator(string creator)
        {
            this.creator = creator;
        }

        public void SetFlags(uint flags)
        {
            this.flags = flags;
        }

        public void SetAccountInformation(string accountName, string password)
        {
            this.accountName = accountName;
            this.password = password;
        }

        public void SetApplicationName(string applicationName)
        {
            this.applicationName = applicationName;
        }

        public void GetApplicationName(out string applicationName)
        {
            applicationName = this.applicationName;
        }

        public void SetParameters(string parameters)
        {
            this.parameters = parameters;
        }

        public void GetParameters(out string parameters)
        {
            parameters = this.parameters;
        }

        public void SetPriority(uint priority)
        {
            this.priority = priority;
        }

        public void Save()
        {
            // Here the saved copy lives only in memory for the process; the service writes the
            // work item to a .job file that outlasts it.
            CTaskScheduler.SavedWorkItems[name] = Copy();
        }
    }

    internal class CTaskTrigger : ITaskTrigger
    {
        internal TaskTrigger record;

        public void SetTrigger(ref TaskTrigger trigger)
        {
            record = trigger;
        }

        public void GetTrigger(out TaskTrigger trigger)
        {
            trigger = record;
        }

        /// <summary>
        /// A short text of the trigger in the manner of the service's.
        /// </summary>
        public void GetTriggerString(out string text)
        {
            string at = string.Format("At {0}:{1:00}", record.StartHour, record.StartMinute);
            string begin = new DateTime(record.BeginYear, record.BeginMonth, record.BeginDay).ToShortDateString();
            string starting = ", starting " + begin;
            switch (record.Type)
            {
                case TaskTriggerType.TIME_TRIGGER_ONCE:
                    text = at + " on " + begin;
                    break;
                case TaskTriggerType.TIME_TRIGGER_DAILY:
                    text = at + " every " + record.Data.daily.DaysInterval + " day(s)" + starting;
                    break;
                case TaskTriggerType.TIME_TRIGGER_WEEKLY:
                    text = at + " every " + record.Data.weekly.WeeksInterval + " week(s) on " + (DaysOfTheWeek)record.Data.weekly.DaysOfTheWeek + starting;
                    break;
                case TaskTriggerType.TIME_TRIGGER_MONTHLYDATE:
                    // Unlike the service's text, which follows the user's locale and names the
                    // days, this one uses fixed English words, a 24-hour hour and the raw day
                    // mask, so days 1 and 3 print as 5.
                    text = at + " on the days in mask " + record.Data.monthlyDate.Days + " of " + (MonthsOfTheYear)record.Data.monthlyDate.Months + starting;
                    break;
                case TaskTriggerType.TIME_TRIGGER_MONTHLYDOW:
                    text = at + " in week " + (WhichWeek)record.Data.monthlyDOW.WhichWeek + " on " + (DaysOfTheWeek)record.Data.monthlyDOW.DaysOfTheWeek + " of " + (MonthsOfTheYear)record.Data.monthlyDOW.Months + starting;
                    break;
                case TaskTriggerType.EVENT_TRIGGER_ON_IDLE:
                    text = "When the computer is idle";
                    break;
                case TaskTriggerType.EVENT_TRIGGER_AT_SYSTEMSTART:
                    text = "At system startup";
                    break;
                default:
                    text = "At logon";
                    break;
            }
        }
    }
}
