using System;
using System.Runtime.InteropServices;

namespace TaskSchedulerInterop
{
    /// <summary>
    /// The Task Scheduler service (ITaskScheduler), with the calls the wrapper makes. A failing call
    /// throws; an unknown name makes Activate and Delete throw FileNotFoundException.
    /// </summary>
    [Guid("148BD527-A2AB-11CE-B11F-00AA00530503")]
    internal interface ITaskSchedulerCom
    {
        void SetTargetComputer(string computer);
        void Enum(ref IStringEnumerator enumWorkItems);
        void Activate(string name, ref Guid riid, ref object unknown);
        void Delete(string name);
        void NewWorkItem(string taskName, ref Guid rclsid, ref Guid riid, ref object unknown);
    }

    /// <summary>
    /// Enumerates the names of the work items (IEnumWorkItems). Next hands out up to celt names as
    /// an array of pointers to Unicode strings; the array and each string are in task memory that
    /// the caller frees. It returns 0 when celt names came and 1 when fewer did.
    /// </summary>
    internal interface IStringEnumerator
    {
        int Next(uint celt, ref IntPtr rgpwszNames, ref uint pceltFetched);
    }
}

namespace Automation.EventWatcherLibrary.Schedules
{
    /// <summary>
    /// A work item of the Task Scheduler (ITask): its program, settings and triggers. Nothing
    /// reaches the scheduler until Save, which registers the work item under its name.
    /// </summary>
    [Guid("148BD524-A2AB-11CE-B11F-00AA00530503")]
    internal interface ITaskDefinitionCom
    {
        void CreateTrigger(ref ushort newTriggerIndex, ref ITaskTrigger trigger);
        void DeleteTrigger(ushort triggerIndex);
        void GetTriggerCount(out ushort count);
        void GetTrigger(ushort triggerIndex, out ITaskTrigger trigger);
        void SetIdleWait(ushort idleMinutes, ushort deadlineMinutes);
        void GetIdleWait(out ushort idleMinutes, out ushort deadlineMinutes);
        void GetStatus(out int status);
        void SetComment(string comment);
        void GetComment(out string comment);
        void SetCreator(string creator);
        void SetFlags(uint flags);
        void SetAccountInformation(string accountName, string password);
        void SetApplicationName(string applicationName);
        void GetApplicationName(out string applicationName);
        void SetParameters(string parameters);
        void GetParameters(out string parameters);
        void SetPriority(uint priority);
        void Save();
    }

    /// <summary>
    /// One trigger of a work item (ITaskTrigger): its record and the text the scheduler shows for
    /// it.
    /// </summary>
    internal interface ITaskTrigger
    {
        void SetTrigger(ref TaskTrigger trigger);
        void GetTrigger(out TaskTrigger trigger);
        void GetTriggerString(out string text);
    }
}
