using System.ComponentModel;
using Automation.EventWatcherLibrary.Schedules;
using Automation.EventWatcherLibrary.Triggers;
using Xunit;

namespace Automation.EventWatcher.Tests
{
    // No licence file exists on this machine: every class marked with the provider is refused.
    public class LicensingTests
    {
        // GetLicense must clear its in-progress flag after a refusal; left set, the next check
        // would be handed an evaluation license and pass.
        [Fact]
        public void Validate_SecondLicensedClassAfterRefusal_IsRefusedToo()
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(Schedule)));
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(TriggerCollection)));
        }
    }
}
