using System.Collections;
using System.Collections.Generic;

namespace TaskSchedulerInterop
{
    /// <summary>
    /// The tasks registered in the Task Scheduler. Each task is opened when it is listed or found;
    /// the caller owns it.
    /// </summary>
    internal class ScheduleRegistry
    {
        private TaskSchedulerWrapper scheduler = new TaskSchedulerWrapper();

        public TaskList GetTasks()
        {
            return new TaskList(scheduler);
        }

        internal class TaskList : IEnumerable<RegisteredTask>
        {
            private TaskSchedulerWrapper scheduler;

            internal TaskList(TaskSchedulerWrapper scheduler)
            {
                this.scheduler = scheduler;
            }

            /// <summary>
            /// Returns null when there is no task with this name.
            /// </summary>
            public RegisteredTask FindByName(string name)
            {
                return scheduler.FindTask(name);
            }

            /// <summary>
            /// A task deleted between listing and opening is left out.
            /// </summary>
            public IEnumerator<RegisteredTask> GetEnumerator()
            {
                string[] names = scheduler.GetTaskNames();
                if (names == null)
                {
                    yield break;
                }
                foreach (string name in names)
                {
                    RegisteredTask task = scheduler.FindTask(name);
                    if (task != null)
                    {
                        yield return task;
                    }
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
