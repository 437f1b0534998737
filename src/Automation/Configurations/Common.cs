namespace Automation.Configurations
{
    /// <summary>
    /// File names and setting keys of the legacy product that the trigger migration reads.
    /// </summary>
    public static class Common
    {
        /// <summary>The folder, under the legacy automation folder, holding the task metadata files.</summary>
        public const string TaskConfigurationFiles = "Configuration";

        /// <summary>The legacy trigger data (an INI file: section = task path, key = trigger id).</summary>
        public const string TaskMetaDataFileName = "TaskMetaData.ini";

        /// <summary>The legacy hotkey trigger data, laid out as TaskMetaDataFileName.</summary>
        public const string TaskHotKeyMetaDataFileName = "TaskHotKeyMetaData.ini";

        /// <summary>The legacy migration log (an INI file of migrated scheduled tasks).</summary>
        public const string MigrationLog = "MigrationLog.ini";

        // Section and key of the product's hotkeys in the Configurator settings.
        public const string Key_Settings = "Settings";
        public const string Key_HotKeys = "HotKeys";
    }
}
