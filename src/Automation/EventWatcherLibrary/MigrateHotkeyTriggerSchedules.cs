/*
 * Migrates legacy automation triggers, hotkeys and scheduled tasks onto tasks that were already
 * copied to a new scheduler folder. GetMigratedTasksList must run first. It reads a
 * comma-separated migration log into _dictMigratedTasks, mapping each legacy task path to its
 * migrated path, and MigrateHotkeys, MigrateTriggers and MigrateSchedules return an empty string
 * without doing anything while that map is null. The hotkey and trigger paths read legacy INI
 * files through the Win32 profile API and hand each entry to MigrateTrigger, which builds a
 * trigger in the shared TriggerCollection and reports whether the legacy entry may now be deleted.
 * MigrateSchedules instead rewrites existing schedules so they point at the migrated tasks.
 * Results come back as message strings, where an empty string means nothing failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using Automation.Common;
using Automation.EventWatcherLibrary.Triggers;
using Automation.EventWatcherLibrary.Schedules;
using System.ComponentModel;
using App.Licensing;

namespace Automation.EventWatcherLibrary
{
    /// <summary>
    /// The static constructor below validates the licence through this provider, so an invalid
    /// licence makes the first use of the class fail with a TypeInitializationException that wraps
    /// the LicenseException.
    /// </summary>
    [LicenseProvider(typeof(CipherLicenseProvider))]
    public class MigrateHotkeyTriggerSchedules
    {
        #region Variables
        /// <summary>
        /// Legacy automation root. Migration logs and legacy INI files are resolved against it, and
        /// every legacy key in the map starts with it plus the base product name.
        /// </summary>
        private string _automationDirPath;
        /// <summary>
        /// Root that the migrated tasks live under; every map value starts with it plus the base
        /// product name.
        /// </summary>
        private string _schedulerDirPath;
        /// <summary>
        /// Receives every trigger that MigrateTrigger builds. MigrateHotkeys and MigrateTriggers
        /// replace it with a new instance at the start of each run, and hotkey conflicts are
        /// checked against whatever that instance returns.
        /// </summary>
        private TriggerCollection _triggerCollection;
        /// <summary>
        /// Maps a legacy absolute task path to its migrated path and is filled by
        /// GetMigratedTasksList. It stays null until a done line is read, and while it is null the
        /// migrate methods do nothing. It uses the default case-sensitive comparer, so lookup paths
        /// must match exactly, including case and trailing backslashes.
        /// </summary>
        public Dictionary<string, string> _dictMigratedTasks;
        /// <summary>
        /// Character code, cast to char, that splits a trigger data string into its fields.
        /// </summary>
        private int NameValueSeperator;
        /// <summary>
        /// Character code that splits one email field into host and port, or into user name and
        /// password.
        /// </summary>
        private int parameterSeperator;
        private string confirmationMsg;
        #endregion

        static MigrateHotkeyTriggerSchedules()
        {
            LicenseManager.Validate(typeof(MigrateHotkeyTriggerSchedules));
        }

        /// <summary>
        /// Takes the legacy automation folder and the scheduler folder the tasks were migrated to.
        /// </summary>
        public MigrateHotkeyTriggerSchedules(string automationDirPath, string schedulerDirPath)
        {
            _automationDirPath = automationDirPath;
            _schedulerDirPath = schedulerDirPath;
            // The separator codes are copied once here, so later changes to GlobalMembers do not
            // affect this instance.
            NameValueSeperator = GlobalMembers.NameValueSeparatorCode;
            parameterSeperator = GlobalMembers.ParameterSeparatorCode;
            // {0} is the hotkey, {1} the legacy task path and {2} the task that already has it.
            confirmationMsg = "The hotkey '{0}' of '{1}' is already assigned to '{2}'. Do you want to assign it to the migrated task instead?";
        }

        #region Win API Functions

        /// <summary>
        /// Bound to GetPrivateProfileString with a char array rather than a StringBuilder, so the
        /// null-separated lists returned when enumerating sections or keys survive marshalling. The
        /// return value is the number of characters written, not counting the final terminator.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileString")]
        private static extern uint GetPrivateProfileData(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            [In, Out] char[] lpReturnedString,
            uint nSize,
            string lpFileName);

        /// <summary>
        /// A null key deletes the whole section and a null string deletes only that key.
        /// MigrateTriggerData and UpdateMigrationStatusInLog use both forms to remove entries once
        /// they have been migrated.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileString")]
        private static extern bool WritePrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpString,
            string lpFileName);

        #endregion

        #region Public Methods

        /// <summary>
        /// To migrate all hotkey trigger schedules
        /// </summary>
        /// <returns></returns>
        public string MigrateHotkeys()
        {
            // Without the map from GetMigratedTasksList no task can be matched, so nothing is
            // migrated and no error is reported.
            if (_dictMigratedTasks == null) return string.Empty;

            string strRetVal = ValidateDirectories();

            if (!string.IsNullOrEmpty(strRetVal)) return strRetVal;

            // A fresh collection for this run; MigrateTrigger checks new hotkeys for conflicts
            // against it.
            _triggerCollection = new TriggerCollection();

            return UpdateMigrationStatusInLog();
        }

        /// <summary>
        /// To migrate all old scheduled tasks (GlobalView,Player,OS) to new platform
        /// </summary>
        /// <returns></returns>
        public string MigrateTriggers()
        {
            if (_dictMigratedTasks == null) return string.Empty;

            string strRetVal = string.Empty;

            strRetVal = ValidateDirectories();

            if (!string.IsNullOrEmpty(strRetVal)) return strRetVal;

            _triggerCollection = new TriggerCollection();

            // The two legacy INI files are processed in turn and their results are appended. A
            // missing first file therefore yields its message followed by whatever the second file
            // returns, rather than stopping the run.
            strRetVal = MigrateTriggerData(Path.Combine(Configurations.Common.TaskConfigurationFiles, Configurations.Common.TaskMetaDataFileName));

            strRetVal += MigrateTriggerData(Path.Combine(Configurations.Common.TaskConfigurationFiles, Configurations.Common.TaskHotKeyMetaDataFileName));

            return strRetVal;
        }

        /// <summary>
        /// To find the migrated path of a task, which must exist on disk
        /// </summary>
        /// <param name="taskPath"></param>
        /// <param name="migratedPath"></param>
        /// <returns></returns>
        private bool IsTaskInLogFile(string taskPath, out string migratedPath)
        {
            bool result = false;
            migratedPath = string.Empty;

            // Succeeds only when the exact legacy path is a key and its migrated file still
            // exists. If the key is missing, migratedPath stays empty. If the file is gone,
            // migratedPath holds the mapped path but the result is false.
            if (_dictMigratedTasks.ContainsKey(taskPath))
            {
                if (_dictMigratedTasks.TryGetValue(taskPath, out migratedPath)) result = true;
            }

            // A mapped task whose migrated file no longer exists counts as not migrated, so
            // callers leave its legacy entry in place.
            if (result) result = File.Exists(migratedPath);

            return result;
        }

        /// <summary>
        /// To migrate triggers data form old platform
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string MigrateTriggerData(string fileName)
        {
            try
            {
                // If the configuration path passed in is already absolute, Path.Combine returns it
                // unchanged and the automation folder is not prepended.
                fileName = Path.Combine(_automationDirPath, fileName);
                if (!File.Exists(fileName))
                    return "'" + fileName + "' file(which contains some gv automation details) doesn't exist.";

                string path = string.Empty;
                List<string> sections = new List<string>();
                List<string> sectionKeys = new List<string>();
                List<string> keyValues = new List<string>();
                List<string> availableSections = new List<string>();
                bool result = false;

                //read sections from the ini file
                sections = ReadSectionNames(string.Empty, string.Empty, fileName);

                // Walks section, then key, then value. The section name is passed as the legacy
                // task path, the key as the trigger id and each value as the trigger data. Each
                // list ends with an empty entry from the double-null terminator, and the blank
                // checks skip it.
                foreach (string section in sections)
                {
                    if (section.Trim().Length == 0) continue;

                    sectionKeys.Clear();

                    //read keys in the section
                    sectionKeys = ReadSectionNames(section, string.Empty, fileName);

                    foreach (string key in sectionKeys)
                    {
                        if (key.Trim().Length == 0) continue;

                        keyValues.Clear();

                        //read the trigger data stored against the key
                        keyValues = ReadSectionNames(section, key, fileName);

                        // MigrateTrigger returns NotFound when the entry is handled, the skip text
                        // for a declined or reserved hotkey, an empty string when the task is not
                        // migrated, and an exception message otherwise. Only an exception message
                        // stops the file.
                        foreach (string value in keyValues)
                        {
                            path = MigrateTrigger(section, key, value);
                            if (path == Constants.NotFound)
                            {
                                // The migrated key is deleted from the legacy file so a later run
                                // does not read it again.
                                result = WritePrivateProfileString(section, key, null, fileName);
                                if (result)
                                {
                                    // After the delete, a section with no keys left reads back as
                                    // a single empty entry. For example, a section whose only key
                                    // was just removed gives one empty string, and the section
                                    // header is then removed as well.
                                    availableSections = ReadSectionNames(section, string.Empty, fileName);
                                    if (availableSections != null) if (availableSections.Count == 1) if (availableSections[0] == string.Empty)
                                                result = WritePrivateProfileString(section, null, null, fileName);
                                }
                            }
                            else if (path == "HotKey already exists. Skipping it.") continue;
                            else if (path.Trim().Length > 0)
                            {
                                // The first exception text abandons the rest of the file, and
                                // entries already deleted stay deleted.
                                return "Unable to delete scheduled tasks.";
                            }
                        }
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                Common.Log.Write(Common.Log.Modules.Events, Common.Log.LogTypes.Error, "Unable to delete old non-hotkey schedules.", string.Empty, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// To migrate the hotkey tasks listed in the log file and remove the migrated ones from the migration log files
        /// </summary>
        /// <returns></returns>
        private string UpdateMigrationStatusInLog()
        {
            // The log in the automation folder drives the loop. The copy in the parent folder is
            // only cleaned, and only if it exists.
            string migratedlogFile = Path.Combine(_automationDirPath, Configurations.Common.MigrationLog);
            string migrationLogFile = Path.Combine(Directory.GetParent(_automationDirPath).FullName, Configurations.Common.MigrationLog);

            if (!File.Exists(migratedlogFile))
                return "Error in migration: '" + migratedlogFile + "' file doesn't exist.";

            try
            {
                StringCollection parameters = new StringCollection();
                StringCollection availableKeys = new StringCollection();
                List<string> availableSections = new List<string>();

                bool result = false;

                string strTaskState = ""; //current state of the task
                string strTaskName = ""; //name of the task
                string strScheduleTime = ""; //schedule time of the task
                string strCommandLine = ""; //command line of the task
                string strExepath = ""; //executable part of the command line
                string strTaskPath = ""; //task path taken from the command line
                string strResult = "";
                string[] arr;

                //read sections available
                parameters = ReadStringEntries(string.Empty, string.Empty, migratedlogFile);
                // Each non-empty section is one legacy scheduled entry; the empty entry that
                // closes the section list is skipped by the length check.
                foreach (string section in parameters)
                {
                    if (section.Length > 0)
                    {
                        availableKeys.Clear();
                        //To read the execution status
                        availableKeys = ReadStringEntries(section, Constants.Key_State, migratedlogFile);
                        // ReadStringEntries always adds the text before the first terminator, so a
                        // missing key comes back as one empty string.
                        if (availableKeys.Count > 0)
                            strTaskState = availableKeys[0].ToString();
                        else
                            strTaskState = "1";

                        availableKeys.Clear();
                        //To read the task name
                        availableKeys = ReadStringEntries(section, Constants.Key_TaskName, migratedlogFile);
                        if (availableKeys.Count > 0)
                            strTaskName = availableKeys[0].ToString();
                        else
                            strTaskName = string.Empty;

                        availableKeys.Clear();
                        //To read the task schedule time
                        availableKeys = ReadStringEntries(section, Constants.Key_ScheduleTime, migratedlogFile);
                        if (availableKeys.Count > 0)
                            strScheduleTime = availableKeys[0].ToString();
                        else
                            strScheduleTime = string.Empty;

                        availableKeys.Clear();
                        //To read the task command line
                        availableKeys = ReadStringEntries(section, Constants.Key_CommandLine, migratedlogFile);
                        if (availableKeys.Count > 0)
                            strCommandLine = availableKeys[0].ToString();
                        else
                            strCommandLine = string.Empty;

                        // Sections that lack either a hotkey or a command line, or whose command
                        // line does not contain the main application name, stay in both logs.
                        if (strTaskName.Trim().Length > 0 & strCommandLine.Trim().Length > 0)
                        {
                            if (strCommandLine.Contains(GlobalMembers.MainAppExeName))
                            {
                                // The expected command line is exe "taskpath", which splits on
                                // quotes into three parts. For any other shape, the exe and task
                                // path are empty, so no task is found and the section is kept.
                                arr = strCommandLine.Split('"');

                                if (arr.Length == 3)
                                {
                                    strExepath = arr[0].Trim();
                                    strTaskPath = arr[1].Trim();
                                    // A trailing backslash is dropped so the path can match map
                                    // keys that end without one. For example, main.exe
                                    // "C:\A\P\t1\" splits into main.exe, C:\A\P\t1\ and an empty
                                    // tail, which gives the task path C:\A\P\t1.
                                    if (strTaskPath.EndsWith("\\")) strTaskPath = strTaskPath.Substring(0, strTaskPath.Length - 1);
                                }
                                else
                                    strExepath = strTaskPath = string.Empty;

                                // Builds data in MigrateTrigger's format: type code 7, then the
                                // state (the hotkey is enabled only when it is 1), then the
                                // executable part, all joined by the name-value separator.
                                strResult = MigrateTrigger(strTaskPath, strTaskName, "7" + (char)NameValueSeperator + strTaskState + (char)NameValueSeperator + strExepath);

                                if (strResult == Constants.NotFound)
                                {
                                    // Removing the section from both logs marks the hotkey as
                                    // done, so later runs do not see it again.
                                    result = WritePrivateProfileString(section, null, null, migratedlogFile);
                                    if (File.Exists(migrationLogFile)) result = WritePrivateProfileString(section, null, null, migrationLogFile);
                                }
                                else
                                {
                                    // A declined or reserved hotkey keeps its section, so the same
                                    // question can come up again on a later run.
                                    if (strResult == "HotKey already exists. Skipping it.") continue;

                                    // An empty result means the task is not in the map and the
                                    // section is kept. Any other text is an exception message and
                                    // ends the whole method.
                                    if (strResult.Trim().Length > 0)
                                        return "Unable to migrate hotkey tasks.";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.Write(Common.Log.Modules.Events, Common.Log.LogTypes.Error, "Unable to update the migration log.", string.Empty, ex);
                return ex.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// To create the trigger of a migrated task from its old trigger data
        /// </summary>
        /// <param name="taskPath"></param>
        /// <param name="triggerId"></param>
        /// <param name="triggerData"></param>
        /// <returns></returns>
        private string MigrateTrigger(string taskPath, string triggerId, string triggerData)
        {
            try
            {
                // Kept so the conflict prompt can show the legacy path after the out argument
                // below replaces taskPath with the migrated one.
                string oldTaskPath = taskPath;

                // Tasks that are not migrated, or whose migrated file is missing, return empty,
                // which callers treat as leaving the entry in place.
                if (!IsTaskInLogFile(taskPath, out taskPath)) return string.Empty;

                // Field 0 is the trigger type code, field 1 is 1 when the trigger is enabled, and
                // the remaining fields depend on the type. Reading a field the data lacks throws,
                // and the catch below returns that exception's message.
                string[] parameters = triggerData.Split((char)NameValueSeperator);
                bool enabled = false;
                // Triggers store this relative form, and hotkey conflicts are compared against it.
                string relativePath = Common.Routines.ConvertToRelativePath(taskPath);
                int sno = 0;

                if (parameters.Length > 0)
                {
                    if (parameters[1] == "1") enabled = true;

                    // An unrecognised type code adds no trigger but still falls through to return
                    // NotFound, which callers treat as handled.
                    switch (parameters[0])
                    {
                        case "0":
                            WindowTrigger windowTrigger = new WindowTrigger();
                            windowTrigger.TaskPath = relativePath;
                            windowTrigger.Id = triggerId;
                            windowTrigger.Enabled = enabled;
                            windowTrigger.WindowTitle = parameters[2];
                            // Code 0 maps to Open; any other text maps to Close.
                            if (parameters[3] == "0")
                                windowTrigger.Action = Actions.Open;
                            else
                                windowTrigger.Action = Actions.Close;

                            _triggerCollection.Add(windowTrigger);

                            break;

                        case "1":
                            FileTrigger fileTrigger = new FileTrigger();
                            fileTrigger.TaskPath = relativePath;
                            fileTrigger.Id = triggerId;
                            fileTrigger.Enabled = enabled;
                            fileTrigger.FilePath = parameters[2];
                            // A non-numeric code leaves Action at whatever a new FileTrigger
                            // holds. 2, 3 and 7 map to delete, rename and modify, and any other
                            // number maps to create.
                            if (int.TryParse(parameters[3], out sno))
                            {
                                switch (sno)
                                {
                                    case 2:
                                        fileTrigger.Action = FileActions.Delete;
                                        break;
                                    case 3:
                                        fileTrigger.Action = FileActions.Renamed;
                                        break;
                                    case 7:
                                        fileTrigger.Action = FileActions.Modified;
                                        break;
                                    default:
                                        fileTrigger.Action = FileActions.Create;
                                        break;
                                }
                            }

                            _triggerCollection.Add(fileTrigger);

                            break;

                        case "2":
                            FolderTrigger folderTrigger = new FolderTrigger();
                            folderTrigger.TaskPath = relativePath;
                            folderTrigger.Id = triggerId;
                            folderTrigger.Enabled = enabled;
                            folderTrigger.FolderPath = parameters[2];
                            // A non-numeric code leaves Action as constructed. 2 to 6 and 8 map to
                            // the listed file and folder events, and any other number maps to file
                            // created.
                            if (int.TryParse(parameters[3], out sno))
                            {
                                switch (sno)
                                {
                                    case 2:
                                        folderTrigger.Action = FolderActions.File_Deleted;
                                        break;
                                    case 3:
                                        folderTrigger.Action = FolderActions.File_Renamed;
                                        break;
                                    case 4:
                                        folderTrigger.Action = FolderActions.Folder_Created;
                                        break;
                                    case 5:
                                        folderTrigger.Action = FolderActions.Folder_Deleted;
                                        break;
                                    case 6:
                                        folderTrigger.Action = FolderActions.Folder_Renamed;
                                        break;
                                    case 8:
                                        folderTrigger.Action = FolderActions.Folder_Modified;
                                        break;
                                    default:
                                        folderTrigger.Action = FolderActions.File_Created;
                                        break;
                                }
                            }

                            // The legacy flag is inverted: 0 means subfolders are included.
                            if (parameters[4] == "0")
                                folderTrigger.IsSubFolder = true;
                            else
                                folderTrigger.IsSubFolder = false;

                            _triggerCollection.Add(folderTrigger);

                            break;

                        case "3":
                            PerformanceTrigger performanceTrigger = new PerformanceTrigger();
                            performanceTrigger.TaskPath = relativePath;
                            performanceTrigger.Id = triggerId;
                            performanceTrigger.Enabled = enabled;
                            // 2 maps to free disk space and 3 to process count. Any other number
                            // maps to CPU usage, and non-numeric text leaves the category as
                            // constructed.
                            if (int.TryParse(parameters[2], out sno))
                            {
                                switch (sno)
                                {
                                    case 2:
                                        performanceTrigger.Category = PerformanceCategories.Free_Disk_Space;
                                        break;
                                    case 3:
                                        performanceTrigger.Category = PerformanceCategories.Process_Count;
                                        break;
                                    default:
                                        performanceTrigger.Category = PerformanceCategories.CPU_Usage;
                                        break;
                                }
                            }

                            // Each optional field is read only when the data is long enough to hold
                            // it.
                            if (!(parameters.Length < 4))
                            {
                                // Spaces and case are ignored, so Is Less Than becomes islessthan
                                // and maps to IsBelow; any other text maps to IsAbove.
                                if (parameters[3].ToLower().Replace(" ", string.Empty) == "islessthan")
                                    performanceTrigger.Action = PerformaceActions.IsBelow;
                                else
                                    performanceTrigger.Action = PerformaceActions.IsAbove;
                            }

                            if (!(parameters.Length < 5))
                            {
                                performanceTrigger.Value = parameters[4];
                            }

                            if (!(parameters.Length < 6))
                            {
                                // Only the text up to and including the first colon is kept, so
                                // D:\data becomes D:.
                                if (parameters[5].Contains(":"))
                                {
                                    int index = parameters[5].IndexOf(":");
                                    performanceTrigger.DriveName = parameters[5].Substring(0, index + 1);
                                }
                                else
                                {
                                    performanceTrigger.DriveName = parameters[5];
                                }
                            }

                            _triggerCollection.Add(performanceTrigger);

                            break;

                        case "4":
                            ProcessTrigger processTrigger = new ProcessTrigger();
                            processTrigger.TaskPath = relativePath;
                            processTrigger.Id = triggerId;
                            processTrigger.Enabled = enabled;

                            // 2 maps to Close, any other number to Open, and non-numeric text
                            // leaves Action as constructed.
                            if (int.TryParse(parameters[2], out sno))
                            {
                                switch (sno)
                                {
                                    case 2:
                                        processTrigger.Action = Actions.Close;
                                        break;
                                    default:
                                        processTrigger.Action = Actions.Open;
                                        break;
                                }
                            }

                            if (!(parameters.Length < 4))
                            {
                                processTrigger.ProcessName = parameters[3];
                            }

                            _triggerCollection.Add(processTrigger);

                            break;

                        case "5":
                            ServiceTrigger serviceTrigger = new ServiceTrigger();
                            serviceTrigger.TaskPath = relativePath;
                            serviceTrigger.Id = triggerId;
                            serviceTrigger.Enabled = enabled;

                            // 2, 3 and 4 map to stopped, resumed and paused, and any other number
                            // maps to started.
                            if (int.TryParse(parameters[2], out sno))
                            {
                                switch (sno)
                                {
                                    case 2:
                                        serviceTrigger.Action = ServiceActions.Stopped;
                                        break;
                                    case 3:
                                        serviceTrigger.Action = ServiceActions.Resumed;
                                        break;
                                    case 4:
                                        serviceTrigger.Action = ServiceActions.Paused;
                                        break;
                                    default:
                                        serviceTrigger.Action = ServiceActions.Started;
                                        break;
                                }
                            }

                            if (!(parameters.Length < 4))
                            {
                                serviceTrigger.ServiceName = parameters[3];
                            }

                            if (!(parameters.Length < 5))
                            {
                                serviceTrigger.DisplayName = parameters[4];
                            }

                            _triggerCollection.Add(serviceTrigger);

                            break;

                        case "6":
                            EmailTrigger emailTrigger = new EmailTrigger();
                            emailTrigger.TaskPath = relativePath;
                            emailTrigger.Id = triggerId;
                            emailTrigger.Enabled = enabled;
                            emailTrigger.UseSSL = false;
                            // Only 0 sets an action; any other value keeps the action a new
                            // EmailTrigger starts with.
                            if (parameters[2] == "0")
                                emailTrigger.Action = EmailActions.Arrives;

                            // Host and port share field 3, split by the parameter separator. A
                            // non-numeric port makes Convert.ToInt32 throw, and the exception
                            // message is returned, which stops the caller.
                            string[] arrHostname = parameters[3].Split((char)parameterSeperator);

                            if (arrHostname.Length == 2)
                            {
                                emailTrigger.HostName = arrHostname[0];
                                emailTrigger.PortNo = Convert.ToInt32(arrHostname[1]);
                            }

                            // User name and password share field 4 and are applied only when the
                            // split yields exactly two parts.
                            string[] arrLogin = parameters[4].Split((char)parameterSeperator);

                            if (arrLogin.Length == 2)
                            {
                                emailTrigger.UserName = arrLogin[0];
                                emailTrigger.Password = arrLogin[1];
                            }

                            // The poll interval is copied as text.
                            emailTrigger.PollMins = parameters[5];

                            _triggerCollection.Add(emailTrigger);

                            break;

                        case "7":
                            // Here triggerId is the key combination. Each hotkey trigger already
                            // in the collection is checked. If the same key belongs to another
                            // task, the user is asked and the existing trigger is deleted only on
                            // Yes. Any hotkey of this same task is deleted so the new one replaces
                            // it.
                            bool result = true;
                            ITrigger[] triggers = _triggerCollection.GetCollection(TriggerType.HotKey);
                            if (triggers != null) if (triggers.Length > 0)
                                {
                                    if (triggers != null)
                                    {
                                        if (triggers.Length > 0)
                                        {
                                            for (int i = 0; i < triggers.Length; i++)
                                            {
                                                var hotKey = (HotKeyTrigger)triggers[i];

                                                if (hotKey.Key == triggerId && hotKey.TaskPath != relativePath)
                                                {
                                                    string strMsg = string.Format(confirmationMsg, triggerId, oldTaskPath, Path.Combine(Common.Routines.GetApplicationPath(), hotKey.TaskPath));
                                                    // After one No, result stays false for the rest of
                                                    // the scan. Later conflicts are still shown to the
                                                    // user but are not deleted, and this hotkey is
                                                    // skipped.
                                                    if (MessageBox.Show(strMsg, "Information", MessageBoxButtons.YesNo) == DialogResult.No) result = false;

                                                    if (result) _triggerCollection.Delete(triggers[i].Id);
                                                }
                                                else if (hotKey.TaskPath == relativePath)
                                                    _triggerCollection.Delete(triggers[i].Id);
                                            }
                                        }
                                    }
                                }

                            string[] existingHotkeys = new string[3];

                            // Three hotkey values are read from the Configurator settings; a key
                            // that matches any of them counts as already taken and is skipped.
                            existingHotkeys[0] = Common.Configuration.ProductConfiguration.GetValue(Common.Configuration.ProductComponents.Configurator, Configurations.Common.Key_Settings, Configurations.Common.Key_HotKeys, Constants.DefaultHotKey1);
                            existingHotkeys[1] = Common.Configuration.ProductConfiguration.GetValue(Common.Configuration.ProductComponents.Configurator, Configurations.Common.Key_Settings, Configurations.Common.Key_HotKeys, Constants.DefaultHotKey2);
                            existingHotkeys[2] = Common.Configuration.ProductConfiguration.GetValue(Common.Configuration.ProductComponents.Configurator, Configurations.Common.Key_Settings, Configurations.Common.Key_HotKeys, Constants.DefaultHotKey3);

                            // Values equal to NotFound are dropped so that they cannot match
                            // triggerId.
                            if (existingHotkeys.Contains(Constants.NotFound))
                                existingHotkeys = existingHotkeys.Where(w => w != Constants.NotFound).ToArray();

                            if (existingHotkeys.Contains(triggerId))
                            {
                                result = false;
                            }

                            if (result)
                            {
                                HotKeyTrigger hotKey = new HotKeyTrigger();
                                hotKey.TaskPath = relativePath;
                                hotKey.Key = triggerId;
                                hotKey.Enabled = enabled;
                                hotKey.ExePath = GlobalMembers.MainAppPath;

                                _triggerCollection.Add(hotKey);
                            }
                            else
                            {
                                // This exact text is matched by UpdateMigrationStatusInLog and
                                // MigrateTriggerData to skip the entry without failing, so they
                                // must be changed together.
                                return "HotKey already exists. Skipping it.";
                            }

                            break;
                    }
                }
                // NotFound is the success signal that callers check before deleting the legacy
                // entry.
                return Constants.NotFound;
            }
            catch (Exception ex)
            {
                Common.Log.Write(Common.Log.Modules.Events, Common.Log.LogTypes.Error, "Unable to migrate the trigger.", string.Empty, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Reads an INI file with GetPrivateProfileString. An empty section lists the section
        /// names, an empty key lists the section's keys, and giving both returns that key's value.
        /// The buffer is split on nulls. The loop runs through index length to include the
        /// terminator and stops at two nulls in a row, so a\0b\0\0 gives a, b and a trailing empty
        /// entry, while a single value abc gives just abc. Data longer than the buffer is cut
        /// short.
        /// </summary>
        internal List<string> ReadSectionNames(string section, string key, string iniFile)
        {
            char[] buffer = new char[8193];
            StringBuilder strBuild = new StringBuilder();
            int nullCount = 0;
            List<string> Values = new List<string>();

            // Empty strings become null because the API reads a null section or key as a request
            // for the list.
            uint length = GetPrivateProfileData(section == string.Empty ? null : section, key == string.Empty ? null : key, String.Empty, buffer, (uint)buffer.Length, iniFile);

            for (uint i = 0; i <= length; i++)
            {
                if (buffer[i] != char.MinValue)
                {
                    nullCount = 0;
                    strBuild.Append(buffer[i]);
                    continue;
                }
                Values.Add(strBuild.ToString());
                strBuild.Length = 0;
                nullCount += 1;
                if (nullCount > 1)
                    break;
            }

            return Values;
        }

        /// <summary>
        /// Uses the same parsing as ReadSectionNames but returns a StringCollection, which
        /// UpdateMigrationStatusInLog works with.
        /// </summary>
        internal StringCollection ReadStringEntries(string section, string key, string iniFile)
        {
            char[] buffer = new char[8193];
            System.Text.StringBuilder sbData = new System.Text.StringBuilder();
            int numSet = 0;
            string temp = "";
            StringCollection strCollSection = new StringCollection();

            uint length = GetPrivateProfileData(section == string.Empty ? null : section, key == string.Empty ? null : key, String.Empty, buffer, (uint)buffer.Length, iniFile);

            for (uint i = 0; i <= length; i++)
            {
                if (buffer[i] != char.MinValue)
                {
                    numSet = 0;
                    sbData.Append(buffer[i]);
                    continue;
                }
                strCollSection.Add(sbData.ToString());
                sbData.Length = 0;
                numSet += 1;
                if (numSet > 1)
                    break;
            }

            return strCollSection;
        }

        /// <summary>
        /// To migrate all the old scheduler tasks to new platform         
        /// </summary>
        /// <returns></returns>
        public string MigrateSchedules(string username, string password)
        {
            // Without the map from GetMigratedTasksList no schedule can be matched, so nothing is
            // changed.
            if (_dictMigratedTasks == null) return string.Empty;

            string strRetVal = string.Empty;
            string paramValue = string.Empty;
            string exePath = string.Empty;
            string executorPath = string.Empty;

            strRetVal = ValidateDirectories();

            if (!string.IsNullOrEmpty(strRetVal)) return strRetVal;

            try
            {
                // The flag is cleared before the loop and again after each automation-scheduler
                // migration, so a true value after an update reflects only the current schedule.
                GlobalMembers.IsAutomationScheduler = false;

                ScheduleMigrationForAutomationScheduler objMigrateToAutomationScheduler = new ScheduleMigrationForAutomationScheduler(username, password);

                Schedule objSchedule = new Schedule();

                // A null list means there are no schedules, and the result stays empty.
                string[] schedules = objSchedule.GetScheduleList();

                if (schedules != null)
                {
                    foreach (string scheduleName in schedules)
                    {
                        //read schedule data from xml
                        string strData = objSchedule.GetScheduleData(scheduleName);
                        string[] strDataarr = strData.Split('|');

                        // Schedules with fewer than ten pipe-separated fields are skipped. Field 5
                        // holds the command parameters, and the main application path with its
                        // trailing space is removed before the task path is extracted.
                        if (strDataarr.Length < 10) continue;

                        strDataarr[5] = strDataarr[5].Replace(GlobalMembers.MainAppPath + " ", string.Empty);

                        exePath = objSchedule.GetTaskPathFromParameter(strDataarr[5]);

                        // Only tasks under the base product folder can be in the map that
                        // GetMigratedTasksList builds.
                        if (exePath.StartsWith(Path.Combine(_automationDirPath, Common.EnvironmentVariables.BaseProductName)))
                        {
                            // The trailing backslash is removed so the path can equal a map key.
                            if (exePath.EndsWith("\\")) exePath = exePath.Substring(0, exePath.Length - 1);

                            if (IsTaskInLogFile(exePath, out paramValue))
                            {
                                //To fetch executable name
                                executorPath = objSchedule.GetExecutorPath(paramValue);

                                //update schedule task file
                                paramValue = Path.Combine(_schedulerDirPath, paramValue);
                                // When the mapped path is rooted, Path.Combine returns it
                                // unchanged, so the scheduler folder is applied only to relative
                                // values.
                                paramValue = objSchedule.GetParameterFromTaskPath(paramValue);

                                // Credentials and the description are set on the one Schedule
                                // object before each update and stay set for the next schedule.
                                objSchedule.UserName = username;
                                objSchedule.Password = password;
                                objSchedule.Description = GlobalMembers.ScheduledTaskDescription;

                                // Each schedule's error is kept and added to those of the
                                // schedules before it.
                                string scheduleRetVal = objSchedule.UpdateTaskFileInSchedules(scheduleName, paramValue, executorPath);

                                if (string.IsNullOrEmpty(scheduleRetVal))
                                {
                                    // A true flag after the update sends this schedule through the
                                    // automation-scheduler migration as well, and its result
                                    // replaces the update's empty result.
                                    if (GlobalMembers.IsAutomationScheduler)
                                    {
                                        scheduleRetVal = objMigrateToAutomationScheduler.MigrateToAutomationScheduler(scheduleName);

                                        GlobalMembers.IsAutomationScheduler = false;
                                    }
                                }

                                if (!string.IsNullOrEmpty(scheduleRetVal))
                                    strRetVal = string.IsNullOrEmpty(strRetVal) ? scheduleRetVal : strRetVal + "\r\n" + scheduleRetVal;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.Write(Common.Log.Modules.Events, Common.Log.LogTypes.Error, "Exception in migration process.", string.Empty, ex);

                // An exception ends the loop. Its message is appended after the errors already
                // collected, so the results of earlier schedules are kept.
                strRetVal = string.IsNullOrEmpty(strRetVal) ? ex.Message : strRetVal + "\r\n" + ex.Message;

            }

            // Any collected error is also written to the event log, tagged with the name of this
            // method taken from the current stack frame.
            if (!string.IsNullOrEmpty(strRetVal))
                GlobalMembers.writeEventLogEntry(new StackFrame().GetMethod().Name, strRetVal);

            return strRetVal;
        }

        /// <summary>
        /// To validate the directories
        /// </summary>
        /// <returns></returns>
        private string ValidateDirectories()
        {
            // Checks stop at the first failure, in this order: automation path given, scheduler
            // path given, automation folder exists, scheduler folder exists. An empty result means
            // all four passed.
            string strRetVal = string.Empty;
            bool result = !string.IsNullOrEmpty(_automationDirPath);
            if (!result)
            {
                strRetVal = "Automation directory path is not specified.";
            }
            else
            {
                result = !string.IsNullOrEmpty(_schedulerDirPath);
                if (!result)
                {
                    strRetVal = "Scheduler directory path is not specified.";
                }
                else
                {
                    result = Directory.Exists(_automationDirPath);
                    if (!result)
                        strRetVal = "Automation directory doesn't exist.";
                    else
                    {
                        result = Directory.Exists(_schedulerDirPath);
                        if (!result)
                            strRetVal = "Scheduler directory doesn't exist.";
                    }
                }
            }
            return strRetVal;
        }

        /// <summary>
        /// To read the migrated tasks from migration log file
        /// </summary>
        /// <param name="migrationLogFileName"></param>
        /// <returns></returns>
        public string GetMigratedTasksList(string migrationLogFileName)
        {
            string strRetVal = ValidateDirectories();

            if (!string.IsNullOrEmpty(strRetVal)) return strRetVal;

            try
            {
                List<string> lines = null;

                // The log file name is resolved inside the automation folder.
                migrationLogFileName = Path.Combine(_automationDirPath, migrationLogFileName);

                if (!File.Exists(migrationLogFileName)) strRetVal = "Migration log file doesn't exist.";

                if (string.IsNullOrEmpty(strRetVal)) strRetVal = ReadMigrationLogFile(migrationLogFileName, out lines);

                if (lines == null && string.IsNullOrEmpty(strRetVal)) strRetVal = "Unable to read the migration log.";

                if (!string.IsNullOrEmpty(strRetVal)) return strRetVal;

                // Each line is comma-separated: a status that starts with done in any case, then
                // the legacy path suffix, then the migrated path suffix. Other lines, and done
                // lines with fewer than three fields, are ignored.
                for (int i = 0; i < lines.Count ; i++)
                {
                    string line = lines[i];
                    string[] data;
                    string scriptName, fromPath, toPath;

                    data = line.Split(',');
                    if (data[0].ToLower().StartsWith("done") && data.Length >= 3)
                    {
                        // The map is created only when the first usable done line appears, so a
                        // log without one leaves it null.
                        if (_dictMigratedTasks == null) _dictMigratedTasks = new Dictionary<string, string>();
                        scriptName = Common.EnvironmentVariables.BaseProductName;
                        // The suffixes are appended by plain concatenation, not Path.Combine, so
                        // they must carry their own leading backslash. With automation folder
                        // C:\A, base name P and field \t1, the key is C:\A\P\t1.
                        fromPath = Path.Combine(_automationDirPath, scriptName) + data[1].Trim();
                        toPath = Path.Combine(_schedulerDirPath, scriptName) + data[2].Trim();
                        // Add throws on a duplicate legacy path. A repeated line, or a second call
                        // on the same instance, therefore ends here with the exception message and
                        // a partly filled map.
                        _dictMigratedTasks.Add(fromPath, toPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.Write(Common.Log.Modules.Events, Common.Log.LogTypes.Error, "Unable to open migration log.", string.Empty, ex);
                strRetVal = ex.Message.ToString();
            }
            return strRetVal;
        }

        /// <summary>
        /// Read migration log data
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        private string ReadMigrationLogFile(string fileName, out List<string> lines)
        {
            // lines is never null on return; on failure it holds whatever was read before the
            // error.
            lines = new List<string>();
            string result;
            string strRetVal = string.Empty;

            try
            {

                if (!File.Exists(fileName))
                {
                    strRetVal = "Migration log file doesn't exist.";
                    return strRetVal;
                }

                // ReadWrite sharing lets the log be read while another process still has it open
                // for writing.
                FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                StreamReader streamReader = new StreamReader(fileStream);

                result = streamReader.ReadLine();
                while (result != null)
                {
                    lines.Add(result);
                    result = streamReader.ReadLine();
                }
                streamReader.Close();
                fileStream.Close();
            }
            catch (Exception ex)
            {
                Common.Log.Write(Common.Log.Modules.Events, Common.Log.LogTypes.Error, "Error reading migration log file.", string.Empty, ex);
                strRetVal = ex.Message.ToString();
            }
            return strRetVal;
        }
        #endregion
    }
}
