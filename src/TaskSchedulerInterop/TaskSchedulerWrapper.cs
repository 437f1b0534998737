/*
 * Wraps the COM task scheduler in a disposable class. Each constructor creates the scheduler
 * coclass and casts it to ITaskSchedulerCom, and one of them also sets a target computer. Every
 * other method goes through that interface to list, create, open and delete work items. Opened and
 * created items are returned inside RegisteredTask. Failures in create, find and delete are logged
 * and returned as null or false. Dispose releases the COM reference, after which the instance
 * cannot be used.
 */
using System;
using System.Runtime.InteropServices;

using Automation.Common;

using Automation.EventWatcherLibrary.Schedules;
using System.Diagnostics;

namespace TaskSchedulerInterop
{
    internal class TaskSchedulerWrapper : IDisposable
    {
        private ITaskSchedulerCom iTaskScheduler;

        /// <summary>
        /// Marshal.GenerateGuidForType returns a type's GuidAttribute value when it has one. The
        /// class and interface IDs computed here are passed by ref to NewWorkItem and Activate.
        /// </summary>
        internal static Guid _CLSID_TaskScheduler = Marshal.GenerateGuidForType(typeof(CTaskScheduler));
        internal static Guid schedulerInterfaceGuid = Marshal.GenerateGuidForType(typeof(ITaskSchedulerCom));
        internal static Guid _CLSID_Task = Marshal.GenerateGuidForType(typeof(CTask));
        internal static Guid taskInterfaceGuid = Marshal.GenerateGuidForType(typeof(ITaskDefinitionCom));

        public TaskSchedulerWrapper(string computerName)
        {
            iTaskScheduler = null;
            CTaskScheduler cTaskScheduler = new CTaskScheduler();
            iTaskScheduler = (ITaskSchedulerCom)cTaskScheduler;
            iTaskScheduler.SetTargetComputer(computerName);
        }

        public TaskSchedulerWrapper()
        {
            iTaskScheduler = null;

            CTaskScheduler cTaskScheduler = new CTaskScheduler();
            iTaskScheduler = (ITaskSchedulerCom)cTaskScheduler;
        }

        /// <summary>
        /// Returns a new array whose length is the old length plus cItems. Existing entries are
        /// copied and the new slots are null; a null input counts as length 0.
        /// </summary>
        private string[] pwszArrayAppend(string[] pwszArray, uint cItems)
        {
            int lenAry = 0;
            if(pwszArray != null)
            {
                lenAry = pwszArray.Length;
            }
            String[] temp = new String[lenAry + cItems];
            for (int i = 0; i < lenAry; i++)
            {
                temp[i] = pwszArray[i];
            }
            return (temp);
        }

        public string[] GetTaskNames()
        {
            string[] pwszTaskNames = null;
            int i = 0;
            IStringEnumerator pEnumWorkItems = null;

            iTaskScheduler.Enum(ref pEnumWorkItems);
            uint cFetch = 0;
            IntPtr rgpwszNames = IntPtr.Zero;

            // Fetches names in batches of up to 10 and stops when Next fails or returns none.
            // Within a batch, pointers are read from last to first, so a batch a, b, c is stored
            // as c, b, a after the earlier names. Each string is freed first and then the batch
            // array. The result is null when there are no tasks.
            while (pEnumWorkItems.Next(10, ref rgpwszNames, ref cFetch) >= 0 & cFetch != 0)
            {
                pwszTaskNames = pwszArrayAppend(pwszTaskNames, cFetch);
                while (cFetch != 0)
                {
                    cFetch--;
                    IntPtr pwszName = Marshal.ReadIntPtr(rgpwszNames, Convert.ToInt32(cFetch * IntPtr.Size));
                    i++;
                    pwszTaskNames[i - 1] = Marshal.PtrToStringUni(pwszName);
                    Marshal.FreeCoTaskMem(pwszName);
                }

                Marshal.FreeCoTaskMem(rgpwszNames);
            }

            return pwszTaskNames;
        }

        public RegisteredTask CreateTask(string taskName)
        {
            // An existing task with this name is closed and an ArgumentException is thrown, so
            // this method never hands back an already registered task.
            RegisteredTask existingTask = FindTask(taskName);
            if (existingTask != null)
            {
                existingTask.Close();
                throw (new ArgumentException("Task " + taskName + " does not exist."));
            }
            try
            {
                object pUnk = null;
                // Any failure in creating or casting the item is logged and returns null, so
                // callers must check for null.
                iTaskScheduler.NewWorkItem(taskName, ref _CLSID_Task, ref taskInterfaceGuid, ref pUnk);
                ITaskDefinitionCom itask = (ITaskDefinitionCom)pUnk;
                RegisteredTask taskInstance = new RegisteredTask(itask, taskName);

                return taskInstance;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventWatcher, Log.LogTypes.Error, new StackFrame().GetMethod().Name, string.Empty, ex);
                return null;
            }

        }

        public bool TryDeleteTask(string taskName)
        {
            try
            {
                iTaskScheduler.Delete(taskName);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventWatcher, Log.LogTypes.Error, new StackFrame().GetMethod().Name, string.Empty, ex);
                return false;
            }
        }

        public RegisteredTask FindTask(string taskName)
        {
            try
            {
                object pUnk = null;
                // When Activate fails, for example because no task has this name, the error is
                // logged and null is returned. CreateTask relies on that null to go ahead.
                iTaskScheduler.Activate(taskName, ref taskInterfaceGuid, ref pUnk);
                ITaskDefinitionCom task = (ITaskDefinitionCom)pUnk;
                return new RegisteredTask(task, taskName);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventWatcher, Log.LogTypes.Error, new StackFrame().GetMethod().Name, string.Empty, ex);
                return null;
            }
        }

        public void Dispose()
        {
            // After Dispose the interface field is null, so any later call on this instance
            // throws.
            Marshal.ReleaseComObject(iTaskScheduler);
            iTaskScheduler = null;
        }

    }
}
