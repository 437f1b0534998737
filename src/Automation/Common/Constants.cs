namespace Automation.Common
{
    public static class Constants
    {
        /// <summary>What ProductConfiguration answers for a setting that is not there.</summary>
        public const string NotFound = "<NotFound>";

        /// <summary>The product scheduler's date and time pattern (with Routines.SchCultureInfo).</summary>
        public const string DATE_TIME_FORMAT = "ddd-dd-MMM-yyyy HH:mm:ss";

        // The names of the schedule trigger classes: a task's first trigger type name contains
        // one of them. None contains another (MonthlyDOWTrigger does not contain MonthlyTrigger).
        public const string TASK_TRIGGER_ONCE = "RunOnceTrigger";
        public const string TASK_TRIGGER_DAILY = "DailyTrigger";
        public const string TASK_TRIGGER_WEEKLY = "WeeklyTrigger";
        public const string TASK_TRIGGER_MONTHLY = "MonthlyTrigger";
        public const string TASK_TRIGGER_MOTHLY_DOW = "MonthlyDOWTrigger";
        public const string TASK_TRIGGER_ON_IDLE = "OnIdleTrigger";
        public const string TASK_TRIGGER_START_LOGON = "OnLogonTrigger";
        public const string TASK_TRIGGER_START_SYS = "OnSystemStartTrigger";

        // The product scheduler's status texts.
        public const string TASK_STATUS_READY = "Ready";
        public const string TASK_STATUS_RUNNING = "Running";
        public const string TASK_STATUS_QUEUED = "Queued";
        public const string TASK_STATUS_COMPLETED = "Completed";
        public const string TASK_STATUS_NOT_COMPLETED = "Not Completed";
        public const string TASK_STATUS_DEPLETED = "Depleted";
        public const string TASK_STATUS_EXPIRED = "Expired";
        public const string TASK_STATUS_DISABLED = "Disabled";

        // Task arguments: the schedule-name flag (Schedule.ScheduleFlag) and the flag of the
        // product's own schedule runs.
        public const string APARAM_SCHNAME = " /sch";
        public const string APARAM_SCHEDULE_RUN = "/schrun";

        // Product file types that are never migrated to the product scheduler.
        public const string FILE_EXT_SDSCH = ".sdsch";
        public const string FILE_EXT_ALERTINFO = ".alertinfo";

        // Names of the product's three reserved hotkeys in the Configurator settings.
        public const string DefaultHotKey1 = "DefaultHotKey1";
        public const string DefaultHotKey2 = "DefaultHotKey2";
        public const string DefaultHotKey3 = "DefaultHotKey3";

        // Keys of the legacy migration log.
        public const string Key_State = "State";
        public const string Key_TaskName = "TaskName";
        public const string Key_ScheduleTime = "ScheduleTime";
        public const string Key_CommandLine = "CommandLine";
    }
}
