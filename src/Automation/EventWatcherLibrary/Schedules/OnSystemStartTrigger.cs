/*
 * A trigger carrying only its type, EVENT_TRIGGER_AT_SYSTEMSTART, set by the public constructor;
 * it derives from Trigger, not StartableTrigger, and the internal constructor wraps an existing
 * trigger.
 */
using System;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Schedules
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class OnSystemStartTrigger : Trigger
    {
        static OnSystemStartTrigger()
        {
            LicenseManager.Validate(typeof(OnSystemStartTrigger));
        }

        public OnSystemStartTrigger()
        {
            taskTrigger.Type = TaskTriggerType.EVENT_TRIGGER_AT_SYSTEMSTART;            
        }

        internal OnSystemStartTrigger(ITaskTrigger iTrigger) : base(iTrigger) { }

    }
}
