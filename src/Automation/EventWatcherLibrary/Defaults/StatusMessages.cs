using System.ComponentModel;
using System.Text;

namespace Automation.EventWatcherLibrary.Defaults
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    static class StatusMessages
    {
        /// <summary>
        /// This initializer runs before the static constructor body, so the lookup happens ahead of
        /// the license check.
        /// </summary>
        public static string DefaultName = TextResources.StringLookup.GetString(12524);

        static StatusMessages()
        {
            LicenseManager.Validate(typeof(StatusMessages));
        }
    }
}
