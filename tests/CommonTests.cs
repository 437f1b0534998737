/*
 * Tests the product settings and password encryption through the library's public calls. The
 * constructor keeps the text of the settings file beside the library, or null when there is none.
 * Dispose writes that text back, or deletes any file a test wrote, so tests that rewrite or delete
 * the file leave the folder as they found it. WriteSettings builds a minimal settings file from a
 * product type, a certificate type and the inner XML of the Configurator Settings element.
 */
using System;
using System.IO;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Common.Security;
using Automation.EventWatcherLibrary;
using Xunit;

namespace Automation.EventWatcher.Tests
{
    /// <summary>
    /// The product layer: settings read from ProductSettings.xml beside the library, and the
    /// password encryption. Each test that writes the settings file restores the shipped one.
    /// </summary>
    public class CommonTests : IDisposable
    {
        private readonly string settingsPath = Path.Combine(Routines.GetApplicationPath(), ProductConfiguration.SettingsFileName);
        private readonly string shipped;

        public CommonTests()
        {
            // Null stands for a missing file, so Dispose knows to delete rather than restore.
            shipped = File.Exists(settingsPath) ? File.ReadAllText(settingsPath) : null;
        }

        public void Dispose()
        {
            if (shipped != null) File.WriteAllText(settingsPath, shipped);
            else if (File.Exists(settingsPath)) File.Delete(settingsPath);
        }

        private void WriteSettings(string productType, string certificateType, string hotKeys)
        {
            // GetValue(Configurator, "Settings", "HotKeys", "DefaultHotKey1") reads
            // ProductSettings/Configurator/Settings/HotKeys/@DefaultHotKey1 from this text, so the
            // hot key cases only need to vary the inner XML.
            File.WriteAllText(settingsPath, string.Format(
                "<ProductSettings ProductType=\"{0}\" CertificateType=\"{1}\"><Configurator><Settings>{2}</Settings></Configurator></ProductSettings>",
                productType, certificateType, hotKeys));
        }

        [Fact]
        public void SettingsShippedWithTheLibraryAreRead()
        {
            // Runs before any test changes the file, since the constructor read it, so it checks
            // the file as shipped.
            Assert.NotNull(shipped);
            Assert.NotEqual(Constants.NotFound, ProductConfiguration.GetValue(ProductComponents.Configurator, "Settings", "HotKeys", Constants.DefaultHotKey1));
        }

        /// <summary>
        /// A missing attribute, a missing element and a missing file each give Constants.NotFound
        /// instead of an exception.
        /// </summary>
        [Theory]
        [InlineData("<HotKeys DefaultHotKey1=\"Ctrl+F9\" />", "HotKeys", "DefaultHotKey1", "Ctrl+F9")]
        [InlineData("<HotKeys DefaultHotKey1=\"Ctrl+F9\" />", "HotKeys", "DefaultHotKey2", Constants.NotFound)]
        [InlineData("<HotKeys DefaultHotKey1=\"Ctrl+F9\" />", "Other", "DefaultHotKey1", Constants.NotFound)]
        [InlineData(null, "HotKeys", "DefaultHotKey1", Constants.NotFound)]
        public void GetValueAnswersTheValueOrNotFound(string hotKeys, string key, string name, string expected)
        {
            if (hotKeys == null) File.Delete(settingsPath);
            else WriteSettings("AutomationDirector", "Guard", hotKeys);

            Assert.Equal(expected, ProductConfiguration.GetValue(ProductComponents.Configurator, "Settings", key, name));
        }

        [Theory]
        [InlineData("LSA", "Guard", false, false)]
        [InlineData("LSA", "Scheduler", false, true)]
        [InlineData("AutomationDirector", "Guard", true, true)]
        public void ProductAndCertificateTypeFromTheSettingsGateTheTriggers(string productType, string certificateType, bool email, bool service)
        {
            // Empty hot keys leave only the two root attributes to vary.
            WriteSettings(productType, certificateType, string.Empty);

            Assert.Equal(email, GlobalMembers.IsEmailTriggerAvailable());
            Assert.Equal(service, GlobalMembers.IsServiceTriggerAvailable());
        }

        [Fact]
        public void ProductVersionAndNameComeFromTheAssembly()
        {
            Assert.Equal("1.0.0.0", GlobalMembers.GetProductVersion());
            Assert.EndsWith("Automation.EventWatcher", GlobalMembers.GetProductName());
        }

        [Theory]
        [InlineData("a key")]
        public void PasswordEncryptedThenDecryptedComesBack(string key)
        {
            SecurityMethods sm = new SecurityMethods();
            // The ö checks that characters beyond ASCII survive the round trip.
            string encrypted = sm.EncryptString("pa$$wörd", key);

            Assert.NotEqual("pa$$wörd", encrypted);
            Assert.Equal("pa$$wörd", sm.DecryptString(encrypted, key));

            string withOtherKey;
            // A wrong key may throw or give other text; null stands for the throw, so either
            // outcome passes.
            try { withOtherKey = sm.DecryptString(encrypted, key + "x"); }
            catch (System.Security.Cryptography.CryptographicException) { withOtherKey = null; }
            Assert.NotEqual("pa$$wörd", withOtherKey);
        }
    }
}
