/*
 * Holds process-wide static state and helpers for the event watcher library: paths to the trigger
 * XML file, the error log and the companion executables, flags that gate trigger store work, and
 * small checks on product type, OS version and Windows credentials. InitializeLibrary fills the
 * paths and executable names from the installation path and product type, then hands the task
 * descriptions to the scheduler library. Access to the trigger file goes through a busy flag.
 * OpenTriggerFile waits for the flag to clear, sets it and opens a read stream. ReleaseFileLock
 * must be called afterwards to clear the flag, or every later open keeps waiting. Failures in the
 * file helpers are logged and appended to a text error log rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Automation.Common;

namespace Automation.EventWatcherLibrary
{
    public class GlobalMembers
    {
        internal const int NameValueSeparatorCode = 0xe0;
        internal const int ParameterSeparatorCode = 0xe8;
        internal const string InvalidSecurityInfoMessage = "Invalid security info provided!";

        /// <summary>
        /// Empty until InitializeLibrary picks an executable name by product type; MainAppPath
        /// joins this name to the installation path.
        /// </summary>
        public static string MainAppExeName = "";

        /// <summary>
        /// Set to true by InitializeLibrary when the certificate type is Scheduler, which never
        /// sets it back to false; it decides whether the scheduler library gets initialized.
        /// </summary>
        public static bool IsAutomationScheduler = false;

        static internal string SecondaryAppPath = "";

        static internal string MainAppPath = "";

        /// <summary>
        /// Computed once when the type loads, from the application path, and recomputed the same
        /// way by InitializeLibrary.
        /// </summary>
        static internal string TriggerFilePath = System.IO.Path.Combine(Automation.Common.Routines.GetApplicationPath(), Automation.Common.EnvironmentVariables.TriggerFileName);

        /// <summary>
        /// Target of writeEventLogEntry, joined from the application path and
        /// EnvironmentVariables.BackupFileList here and again in InitializeLibrary.
        /// </summary>
        static internal string ErrorLogFilePath = System.IO.Path.Combine(Automation.Common.Routines.GetApplicationPath(), Automation.Common.EnvironmentVariables.BackupFileList);

        /// <summary>
        /// When false, writeEventLogEntry returns without writing anything; InitializeLibrary sets
        /// it back to true.
        /// </summary>
        static internal bool bLogErrors = true;

        static internal bool IsInitialized = true;

        /// <summary>
        /// While this is false, the trigger store does not update, remove, select or launch
        /// (TaskXmlStore.UpdateTaskNode, RemoveTaskNode, SelectTaskNodes, LaunchFile) and GetNextId
        /// answers "1"; SaveTaskNode and SetNodeValues still write. A host may turn it off.
        /// </summary>
        public static bool IsWatchingEnabled = true;

        /// <summary>
        /// Set by every trigger store operation; the watching service reads it to reload the file.
        /// </summary>
        public static bool IsTriggersFileChanged = false;

        /// <summary>
        /// The licence answer for Schedule, asked of the licence provider on every read.
        /// </summary>
        static internal bool IsSchedulerLicensed
        {
            get { return System.ComponentModel.LicenseManager.IsValid(typeof(Schedules.Schedule)); }
        }

        /// <summary>
        /// Both descriptions are built once at type load as the product name, a word ("Scheduled"
        /// or "Deployed") and the TaskWord value, joined by spaces; InitializeLibrary copies them
        /// into the scheduler library's Routines.
        /// </summary>
        public static string ScheduledTaskDescription = string.Format("{0} {1} {2}", Automation.Common.Routines.GetProductName(true), "Scheduled", Automation.Common.EnvironmentVariables.TaskWord);

        public static string DeployedTaskDescription = string.Format("{0} {1} {2}", Automation.Common.Routines.GetProductName(true), "Deployed", Automation.Common.EnvironmentVariables.TaskWord);

        /// <summary>
        /// The stream last handed out by OpenTriggerFile; it is closed before a new one is opened,
        /// and CloseTriggerFile drops it.
        /// </summary>
        private static FileStream TriggerXmlFileStream = null;

        /// <summary>
        /// Lock object that guards the check and set of TriggerFileOperationFlag in
        /// WaitForTriggerFileSync.
        /// </summary>
        private static object objTriggerFileOperationsSync = true;

        /// <summary>
        /// True while a caller holds the trigger file; WaitForTriggerFileSync sets it and
        /// ReleaseFileLock is what clears it.
        /// </summary>
        private static bool TriggerFileOperationFlag = false;

        /// <summary>
        /// Windows API that reads an INI section and entry into a caller-supplied char buffer;
        /// ReadKeyNames passes the buffer together with its full length.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, char[] lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// Windows API that checks a user name, domain and password and, on success, writes a token
        /// handle into phToken.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
        public static extern bool LogonUser(string pszUsername, string pszDomain, string pszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);


        /// <summary>
        /// Polls every 100 ms until the flag is clear, then sets it. The whole wait runs inside the
        /// lock, so other callers block on the lock while one caller waits.
        /// </summary>
        private static void WaitForTriggerFileSync()
        {
            lock (objTriggerFileOperationsSync)
            {
                while (TriggerFileOperationFlag) System.Threading.Thread.Sleep(100);

                TriggerFileOperationFlag = true;
            }
        }

        /// <summary>
        /// Waits for the busy flag, closes any earlier stream, and opens the trigger file read-only
        /// while letting others read and write it. On failure it logs, returns null and leaves the
        /// flag set, so callers need ReleaseFileLock in both cases.
        /// </summary>
        internal static FileStream OpenTriggerFile()
        {
            FileStream FileStrm = null;

            try
            {
                WaitForTriggerFileSync();

                if (TriggerXmlFileStream != null) CloseTriggerFile();

                FileStrm = File.Open(GlobalMembers.TriggerFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                TriggerXmlFileStream = FileStrm;
            }
            catch (Exception e)
            {
                Log.Write(Log.Modules.SchedulerLibrary, Log.LogTypes.Error, Messages.ErrorMessages.ErrorDuringXmlFileOps, string.Empty, e);
                writeEventLogEntry(new StackFrame().GetMethod().Name, e.Message);
            }

            return FileStrm;
        }

        /// <summary>
        /// Clears the busy flag so the next WaitForTriggerFileSync caller can proceed; it does not
        /// close the stream.
        /// </summary>
        internal static void ReleaseFileLock()
        {
            TriggerFileOperationFlag = false;
        }

        internal static void SetTriggersFileChanged()
        {
            IsTriggersFileChanged = true;
        }

        /// <summary>
        /// Closes the current stream if it can still be read, then drops the reference so the next
        /// open starts fresh; the busy flag is left as it is.
        /// </summary>
        internal static void CloseTriggerFile()
        {
            try
            {
                if (TriggerXmlFileStream != null)
                {
                    if (TriggerXmlFileStream.CanRead) TriggerXmlFileStream.Close();

                    TriggerXmlFileStream = null;
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.Modules.SchedulerLibrary, Log.LogTypes.Error, Messages.ErrorMessages.ErrorDuringXmlFileOps, string.Empty, e);
                writeEventLogEntry(new StackFrame().GetMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Appends one line, "time - method - message", to ErrorLogFilePath and creates the file
        /// first if it is missing; if writing fails, the exception goes to Log instead of being
        /// thrown.
        /// </summary>
        public static void writeEventLogEntry(string strErrorGenMethodName, string strErrorMessage)
        {
            // This method write events into error log file.
            if (!bLogErrors) return;

            try
            {
                // Fallback when the path has been emptied: ErrorLog.txt in the user's Personal
                // folder.
                if (string.IsNullOrEmpty(ErrorLogFilePath)) ErrorLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\ErrorLog.txt";

                if (!File.Exists(ErrorLogFilePath))
                {
                    var logFile = File.Create(ErrorLogFilePath);
                    logFile.Close();
                }

                var writer = File.AppendText(ErrorLogFilePath);
                writer.WriteLine(string.Format("{0} - {1} - {2}", DateTime.Now.ToString(), strErrorGenMethodName, strErrorMessage));
                writer.Close();
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SchedulerLibrary, Log.LogTypes.Error, Messages.ErrorMessages.ErrorDuringExceptionLogging, string.Empty, ex);
            }
        }

        /// <summary>
        /// Reads a section and entry into a buffer of 8193 chars. Each '\0' ends the current item,
        /// and a second '\0' in a row adds an empty item and stops the loop. An empty result (length
        /// 0) yields a list holding one empty string.
        /// </summary>
        internal static List<string> ReadKeyNames(string sSection, string sEntry, string sFileName)
        {
            //Get all the values from the ini file for required section and entry
            char[] sRetVal;
            System.Text.StringBuilder strbld;
            int intCount = 0;
            List<string> strList = null;
            // A new char array is all '\0', so any index past the returned text reads as a
            // terminator.
            sRetVal = new char[8192 + 1];
            strbld = new System.Text.StringBuilder();
            intCount = 0;
            strList = new List<string>();
            // Example: a buffer holding "a\0b\0\0" with length 4 gives "a" at index 1, "b" at
            // index 3, and then "" at index 4, where the second '\0' in a row ends the loop.
            int length = GetPrivateProfileString(sSection, sEntry, "", sRetVal, sRetVal.Length, sFileName);
            int inti = 0;
            // The bound is inclusive, so the terminator at index length is read and the last item is
            // added.
            while (inti <= length)
            {
                if (!sRetVal[inti].Equals('\0'))
                {
                    intCount = 0;
                    strbld.Append(sRetVal[inti]);
                }
                else
                {
                    strList.Add(strbld.ToString());
                    strbld.Length = 0;
                    // Counts consecutive terminators; any ordinary character resets the count to
                    // zero.
                    intCount++;
                    if (intCount > 1)
                        break;
                }
                inti++;
            }
            return strList;
        }

        /// <summary>
        /// Example: old "C:\Env\a.txt", env "C:\Env" and new "D:\X" give "D:\X\a.txt". If any
        /// argument is null or empty, or the prefix does not match, the old path comes back
        /// unchanged.
        /// </summary>
        internal static string ReplacePathPrefix(string strOldPath, string strEnvPath, string strNewPath)
        {
            // This function replaces the leading part of a path with a new one.
            try
            {
                if (!string.IsNullOrEmpty(strNewPath) & !string.IsNullOrEmpty(strEnvPath) & !string.IsNullOrEmpty(strOldPath))
                {
                    if (strOldPath.StartsWith(strEnvPath))
                    {
                        return strNewPath + strOldPath.Substring(strEnvPath.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SchedulerLibrary, Log.LogTypes.Error, Messages.ErrorMessages.ErrorDuringExceptionLogging, string.Empty, ex);
                writeEventLogEntry(new StackFrame().GetMethod().Name, ex.Message);
            }
            return strOldPath;
        }   

        /// <summary>
        /// Sets the scheduler flag from the certificate type, picks the executable names by product
        /// type and joins them to installationPath, and resets the trigger path, the error log path
        /// and the logging flags. It initializes the scheduler library in scheduler mode, but
        /// copies the task descriptions in both modes. It returns that library's result, an
        /// exception message, or an empty string.
        /// </summary>
        public static string InitializeLibrary(string installationPath)
        {
            string strResult = string.Empty;

            try
            {
                if (Routines.GetCertificateType() == Routines.CertificateTypes.Scheduler) IsAutomationScheduler = true;

                TriggerFilePath = System.IO.Path.Combine(Automation.Common.Routines.GetApplicationPath(), Automation.Common.EnvironmentVariables.TriggerFileName);

                string schedulerExeFileName;
                Automation.Common.Routines.ProductTypes ptype = Automation.Common.Routines.GetProductType();

                // ADC, DataStore and BULK_DEPLOY share one pair of executables; every other
                // product type gets the second pair.
                if (ptype == Automation.Common.Routines.ProductTypes.ADC || ptype == Automation.Common.Routines.ProductTypes.DataStore || ptype == Automation.Common.Routines.ProductTypes.BULK_DEPLOY)
                {
                    MainAppExeName = "REPGUARDScheduleX.exe";
                    schedulerExeFileName = "REPGUARDScheduleXLib.exe";
                }
                else
                {
                    MainAppExeName = "SPALifecycleSearchSchedule.exe";
                    schedulerExeFileName = "SPALifecycleSearchScheduleLib.exe";
                }

                MainAppPath = System.IO.Path.Combine(installationPath, MainAppExeName);
                SecondaryAppPath = System.IO.Path.Combine(installationPath, schedulerExeFileName);

                ErrorLogFilePath = System.IO.Path.Combine(Automation.Common.Routines.GetApplicationPath(), Automation.Common.EnvironmentVariables.BackupFileList);
                IsInitialized = true;
                bLogErrors = true;

                // Outside scheduler mode strResult stays empty.
                if (IsAutomationScheduler)
                    strResult = Automation.SchedulerLibrary.Routines.InitializeLibrary(Automation.Common.EnvironmentVariables.BaseProductName, Automation.SchedulerLibrary.Routines.ApplicationSourceType.EventWatcher);

                Automation.SchedulerLibrary.Routines.ScheduledTaskDescription = ScheduledTaskDescription;
                Automation.SchedulerLibrary.Routines.DeployedTaskDescription = DeployedTaskDescription;
            }
            catch (Exception ex)
            {
                strResult = ex.Message;
            }

            return strResult;
        }

        /// <summary>
        /// Writes a new file that holds an XML declaration and an empty ScheduleTriggerParameters
        /// root, then returns an empty string. If the file already exists it is left untouched and
        /// "File - " plus the path is returned. Exceptions from Save are not caught.
        /// </summary>
        public static string CreateTriggerXmlFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlElement xmlelem = xmldoc.CreateElement("ScheduleTriggerParameters");
                XmlDeclaration xmldecl;
                xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
                xmldoc.AppendChild(xmldecl);
                xmldoc.AppendChild(xmlelem);
                xmldoc.Save(filePath);

                return "";
            }
            else return "File - " + filePath;
        }

        /// <summary>
        /// Tries logon type 2 and falls back to type 3; any exception from the call counts as a
        /// failure. Returns true if either attempt succeeds.
        /// </summary>
        public static bool VerifyWindowsLoginCredentials(string username, string password, string domainName)
        {
            bool loginOk = false;
            IntPtr tokenHandle = new IntPtr(0);

            try
            {
                loginOk = LogonUser(username, domainName, password, 2, 0, ref tokenHandle);

                if (!loginOk) loginOk = LogonUser(username, domainName, password, 3, 0, ref tokenHandle);  // 2 = local logon, 3= Network logon
            }
            catch (Exception)
            {
            }

            return loginOk;
        }

        /// <summary>
        /// Uses the domain of the user the process runs as.
        /// </summary>
        public static bool VerifyWindowsLoginCredentials(string username, string password)
        {
            return VerifyWindowsLoginCredentials(username, password, Environment.UserDomainName);
        }

        /// <summary>
        /// Email triggers are offered for every product type except LSA.
        /// </summary>
        public static bool IsEmailTriggerAvailable()
        {
            if (Automation.Common.Routines.GetProductType() == Common.Routines.ProductTypes.LSA) return false;
            else return true;
        }

        /// <summary>
        /// Service triggers are withheld only for LSA combined with a Guard certificate.
        /// </summary>
        public static bool IsServiceTriggerAvailable()
        {
            if (Routines.GetProductType() == Routines.ProductTypes.LSA && Routines.GetCertificateType() == Routines.CertificateTypes.Guard) return false;
            else return true;
        }

        /// <summary>
        /// A major version of 6 or higher counts as Vista or later, so 6.1 and 10.0 give true and
        /// 5.1 gives false.
        /// </summary>
        public static bool IsVistaOrHigherOS()
        {
            OperatingSystem OSInfo = Environment.OSVersion;

            if (OSInfo.Version.Major >= 6) return true;
            else return false;
        }
 
        public static string GetProductVersion()
        {
            return Routines.ProductVersion;
        }

        public static string GetProductName()
        {
            return Routines.GetProductName(true);
        }
    }
}
