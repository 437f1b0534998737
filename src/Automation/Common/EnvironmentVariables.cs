namespace Automation.Common
{
    /// <summary>
    /// Fixed names of the product's files and words, shared by the product's components.
    /// </summary>
    public static class EnvironmentVariables
    {
        /// <summary>The trigger XML file, in the application folder.</summary>
        public const string TriggerFileName = "EventTriggers.xml";

        /// <summary>The library's error log (GlobalMembers.writeEventLogEntry), in the application folder.</summary>
        public const string BackupFileList = "ErrorLog.txt";

        public const string TaskWord = "Task";

        /// <summary>The product's base name: its folder name and the name the scheduler library runs under.</summary>
        public const string BaseProductName = "Automation";

        /// <summary>The extension of the product's task files.</summary>
        public const string EXT_TASKFILE = ".tsk";
    }
}
