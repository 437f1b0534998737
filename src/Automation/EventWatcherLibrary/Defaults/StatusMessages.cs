/*
 * Shared status strings, one read from the string table by key and one literal; C# runs the field
 * initializers, including that lookup, before the static constructor's license check.
 */
using System.ComponentModel;
using System.Text;

namespace Automation.EventWatcherLibrary.Defaults
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    static class StatusMessages
    {
        public static string DefaultName = App.Licensing.StringTable.StringLookup.GetString(12524);
        public static string ScheduleNotCreated = "Schedule could not be created.";

        static StatusMessages()
        {
            LicenseManager.Validate(typeof(StatusMessages));
        }
    }
}
