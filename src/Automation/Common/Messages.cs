/*
 * Holds fixed user-facing error texts for trigger file access, error logging and hour and minute
 * range checks.
 */
namespace Automation.Common
{
    public static class Messages
    {
        public static class ErrorMessages
        {
            /// <summary>
            /// The trigger XML file is the one named by EnvironmentVariables.TriggerFileName.
            /// </summary>
            public const string ErrorDuringXmlFileOps = "An error occurred while accessing the trigger XML file.";
            public const string ErrorDuringExceptionLogging = "An error occurred while writing to the error log.";
            public const string InvalidHour = "The hour must be between 0 and 23.";
            public const string InvalidMinute = "The minute must be between 0 and 59.";
        }
    }
}
