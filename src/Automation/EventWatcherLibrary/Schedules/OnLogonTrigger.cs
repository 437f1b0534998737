/*
 * A trigger whose public constructor sets only its type, EVENT_TRIGGER_AT_LOGON, with no start
 * time, while the internal constructor wraps an existing trigger instead.
 */
using System;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Schedules
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class OnLogonTrigger : Trigger
    {
        static OnLogonTrigger()
        {
            LicenseManager.Validate(typeof(OnLogonTrigger));
        }

        public OnLogonTrigger()
        {
            taskTrigger.Type = TaskTriggerType.EVENT_TRIGGER_AT_LOGON;            
        }

        internal OnLogonTrigger(ITaskTrigger iTrigger) : base(iTrigger) { }

    }
}
