// Stand-in for CTaskScheduler, the COM class of the Windows Task Scheduler service, which can't be
// had on this machine. It keeps the saved work items in memory for the life of the process and
// answers as the service does: Enum hands the names out in task memory, Activate gives a copy of
// a saved work item, Activate or Delete of an unknown name fails with file-not-found, and a work
// item is handed out only as the work item class and interface.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Automation.EventWatcherLibrary.Schedules;

namespace TaskSchedulerInterop
{
    [Guid("148BD52A-A2AB-11CE-B11F-00AA00530503")]
    internal class CTaskScheduler : ITaskSchedulerCom
    {
        // The saved work items by name; task names are not case-sensitive.
        internal static readonly Dictionary<string, CTask> SavedWorkItems = new Dictionary<string, CTask>(StringComparer.OrdinalIgnoreCase);

        // Only the local computer is here.
        public void SetTargetComputer(string computer)
        {
        }

        public void Enum(ref IStringEnumerator enumWorkItems)
        {
            enumWorkItems = new NameEnumerator(new List<string>(SavedWorkItems.Keys));
        }

        public void Activate(string name, ref Guid riid, ref object unknown)
        {
            if (riid != typeof(ITaskDefinitionCom).GUID) throw NoInterface();
            CTask workItem;
            if (!SavedWorkItems.TryGetValue(name, out workItem))
            {
                throw NotFound(name);
            }
            unknown = workItem.Copy();
        }

        public void Delete(string name)
        {
            if (!SavedWorkItems.Remove(name))
            {
                throw NotFound(name);
            }
        }

        /// <summary>
        /// The new work item is registered only when it is saved.
        /// </summary>
        public void NewWorkItem(string taskName, ref Guid rclsid, ref Guid riid, ref object unknown)
        {
            if (rclsid != typeof(CTask).GUID || riid != typeof(ITaskDefinitionCom).GUID) throw NoInterface();
            if (SavedWorkItems.ContainsKey(taskName))
            {
                throw new COMException("The file exists.", unchecked((int)0x80070050));
            }
            unknown = new CTask(taskName);
        }

        // E_NOINTERFACE, for a class or interface other than the work item's.
        private static Exception NoInterface()
        {
            return new InvalidCastException("No such interface supported");
        }

        // The service answers ERROR_FILE_NOT_FOUND, which interop raises as FileNotFoundException.
        private static Exception NotFound(string name)
        {
            return new FileNotFoundException("The system cannot find the file specified.", name);
        }

        private class NameEnumerator : IStringEnumerator
        {
            private List<string> names;
            private int next;

            internal NameEnumerator(List<string> names)
            {
                this.names = names;
            }

            public int Next(uint celt, ref IntPtr rgpwszNames, ref uint pceltFetched)
            {
                pceltFetched = (uint)Math.Min(celt, names.Count - next);
                rgpwszNames = IntPtr.Zero;
                if (pceltFetched > 0)
                {
                    rgpwszNames = Marshal.AllocCoTaskMem(IntPtr.Size * (int)pceltFetched);
                    for (int i = 0; i < pceltFetched; i++)
                    {
                        Marshal.WriteIntPtr(rgpwszNames, i * IntPtr.Size, Marshal.StringToCoTaskMemUni(names[next++]));
                    }
                }
                return pceltFetched == celt ? 0 : 1;
            }
        }
    }
}
