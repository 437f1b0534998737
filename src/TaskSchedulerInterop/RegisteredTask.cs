using System;
using System.Diagnostics;
using Automation.EventWatcherLibrary.Schedules;
using Automation.EventWatcherLibrary.TriggerCollections;

namespace TaskSchedulerInterop
{
    /// <summary>
    /// A work item of the Task Scheduler under its name. Changes reach the scheduler only on Save;
    /// Close unbinds its triggers and lets the work item go.
    /// </summary>
    internal class RegisteredTask
    {
        private const int SCHED_S_TASK_READY = 0x00041300;
        private const int SCHED_S_TASK_RUNNING = 0x00041301;
        private const int SCHED_S_TASK_HAS_NOT_RUN = 0x00041303;

        private ITaskDefinitionCom iTask;
        private string name;
        private TriggerCollection triggers;

        public RegisteredTask(ITaskDefinitionCom iTask, string name)
        {
            this.iTask = iTask;
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// The name without the ".job" extension of the scheduler's task files.
        /// </summary>
        public string GetDisplayName()
        {
            return name.EndsWith(".job", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
        }

        /// <summary>
        /// "Ready" for a task waiting for its next run or that has not run yet, "Running" while it
        /// runs, and "Disabled" for every other state the scheduler reports.
        /// </summary>
        public string GetStatus()
        {
            int status;
            iTask.GetStatus(out status);
            switch (status)
            {
                case SCHED_S_TASK_READY:
                case SCHED_S_TASK_HAS_NOT_RUN:
                    return "Ready";
                case SCHED_S_TASK_RUNNING:
                    return "Running";
                default:
                    return "Disabled";
            }
        }

        public void SetApplicationToRun(string applicationPath)
        {
            iTask.SetApplicationName(applicationPath);
        }

        public string GetApplicationToRun()
        {
            string applicationPath;
            iTask.GetApplicationName(out applicationPath);
            return applicationPath;
        }

        public void SetApplicationArgument(string argument)
        {
            iTask.SetParameters(argument);
        }

        public string GetApplicationArgument()
        {
            string argument;
            iTask.GetParameters(out argument);
            return argument;
        }

        /// <summary>
        /// Sets how long the computer must be idle before the task starts; how long the scheduler
        /// waits for that stays as it was.
        /// </summary>
        public void SetIdleTimeInMinutes(short minutes)
        {
            ushort idleMinutes, deadlineMinutes;
            iTask.GetIdleWait(out idleMinutes, out deadlineMinutes);
            iTask.SetIdleWait(Convert.ToUInt16(minutes), deadlineMinutes);
        }

        public short GetIdleMinutes()
        {
            ushort idleMinutes, deadlineMinutes;
            iTask.GetIdleWait(out idleMinutes, out deadlineMinutes);
            return Convert.ToInt16(idleMinutes);
        }

        /// <summary>
        /// Replaces the task's flags with this one.
        /// </summary>
        public void SetTaskFlag(TaskFlags flag)
        {
            iTask.SetFlags((uint)flag);
        }

        public void SetTaskPriority(ProcessPriorityClass priority)
        {
            iTask.SetPriority((uint)priority);
        }

        public void SetUserInfo(string userName, string password)
        {
            iTask.SetAccountInformation(userName, password);
        }

        public void SetTaskDescription(string description)
        {
            iTask.SetComment(description);
        }

        public string GetDescription()
        {
            string description;
            iTask.GetComment(out description);
            return description;
        }

        /// <summary>
        /// The product is recorded as the task's creator.
        /// </summary>
        public void SetTaskProductName(string productName)
        {
            iTask.SetCreator(productName);
        }

        /// <summary>
        /// Loaded from the work item on first use and kept until Close.
        /// </summary>
        public TriggerCollection Triggers
        {
            get
            {
                if (triggers == null)
                {
                    triggers = new TriggerCollection(iTask);
                }
                return triggers;
            }
        }

        public void Save()
        {
            iTask.Save();
        }

        public void Close()
        {
            if (triggers != null)
            {
                triggers.Dispose();
                triggers = null;
            }
            iTask = null;
        }
    }
}
