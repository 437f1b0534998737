/*
 * A trigger with no start time or schedule data: the public constructor only sets the type to
 * EVENT_TRIGGER_ON_IDLE, and the internal one wraps an existing trigger.
 */
using System;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Schedules
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class OnIdleTrigger : Trigger
    {
        static OnIdleTrigger()
        {
            LicenseManager.Validate(typeof(OnIdleTrigger));
        }

        public OnIdleTrigger()
        {
            taskTrigger.Type = TaskTriggerType.EVENT_TRIGGER_ON_IDLE;            
        }

        internal OnIdleTrigger(ITaskTrigger iTrigger) : base(iTrigger) { }

    }
}
