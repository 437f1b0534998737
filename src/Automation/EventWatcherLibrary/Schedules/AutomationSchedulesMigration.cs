/*
 * Moves task schedules from the existing store into new entries created through the Schedule
 * class, and deletes each source record once its new entry has been added. ScheduleMigration
 * drives the whole run. It stops the directory watcher, keeps the credentials in fields that
 * AddSchedule later reads, and recreates the log file beside Logger's log. It raises
 * setMaxScheduleCount once, then raises onProgressChanged for each schedule as it filters it and
 * converts it. AddSchedule picks the matching Add call for each schedule's type and subtype, using
 * GetDaysOfTheWeek and GetMonthsOfTheYear to turn text into flags. MigrationLogFilePath is shared
 * state, so WriteMigrationLog and OpenLogFile only do anything after CreateSchedulerLogFile has
 * run.
 */
using Automation.SchedulerLibrary;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Security.Principal;


namespace Automation.EventWatcherLibrary.Schedules
{
    public partial class AutomationSchedulesMigration
    {
        /// <summary>
        /// These credentials are copied from ScheduleMigration's arguments, and AddSchedule assigns
        /// them to every Schedule it builds; they stay empty until a migration starts.
        /// </summary>
        private string LoginUserName;
        private string LoginPassword;
        /// <summary>
        /// This holds the full path of the log once CreateSchedulerLogFile has set it; while it is
        /// empty, WriteMigrationLog writes nothing.
        /// </summary>
        private string MigrationLogFilePath;
        private string MigrationLogFileName;

        /// <summary>
        /// The newline is put before each entry, not after, so the text starts on its own line
        /// after the previous entry. Any I/O error is swallowed so that logging can never interrupt
        /// the migration.
        /// </summary>
        private void WriteMigrationLog(string log)
        {
            try
            {
                if (!string.IsNullOrEmpty(MigrationLogFilePath))
                {
                    log = Environment.NewLine + log;
                    File.AppendAllText(MigrationLogFilePath, log, System.Text.Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Both events are optional and are null-checked before they are raised.
        /// setMaxScheduleCount receives the number of schedule names, and onProgressChanged
        /// receives the running schedule number.
        /// </summary>
        public event setMaxScheduleCountHandler setMaxScheduleCount;
        public event onProgressChangedHandler onProgressChanged;

        /// <summary>
        /// The log is placed in the directory of Logger.LogFilePath, and that directory is created
        /// if it is missing. Writing an empty string creates the file or truncates an old one, so
        /// each run starts with a fresh log.
        /// </summary>
        private void CreateSchedulerLogFile()
        {
            try
            {
                MigrationLogFilePath = System.IO.Path.GetDirectoryName(Logger.LogFilePath);

                if (!System.IO.Directory.Exists(MigrationLogFilePath))
                {
                    System.IO.Directory.CreateDirectory(MigrationLogFilePath);
                    Thread.Sleep(50);
                }
                MigrationLogFilePath = System.IO.Path.Combine(MigrationLogFilePath, MigrationLogFileName);
                System.IO.File.WriteAllText(MigrationLogFilePath, string.Empty);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Empty strings, not nulls, keep the IsNullOrEmpty check in WriteMigrationLog suppressing
        /// writes until the log file exists.
        /// </summary>
        public AutomationSchedulesMigration()
        {
            
            LoginUserName = string.Empty;
            LoginPassword = string.Empty;
            MigrationLogFilePath = string.Empty;

            MigrationLogFileName = "UCATaskSchedulerMigration.Log";
        }

        /// <summary>
        /// Returns either a summary text or an error message. resultMessage holds the result of the
        /// last AddSchedule or DeleteScheduleByName call, and an empty value means success. The
        /// summary is built only if resultMessage is empty at the end. So if the last schedule that
        /// reaches AddSchedule fails, its error text is returned instead of the summary.
        /// </summary>
        public string ScheduleMigration(string username, string password)
        {
            var resultMessage = string.Empty;
            // Rights are checked once, before the loop. When false, OnLogon and OnSystemStart
            // schedules and deployed tasks are skipped, and the summary gets two extra lines.
            var hasAdminRights = HasAdminRights();
            var isMigrationSuccess = true;

            try
            {
                RefreshScheduleAlgorithm.StopScheduleDirectoryWatcher();

                LoginUserName = username;
                LoginPassword = password;
                

                Routines.IsFetchSystemSchedules = true;

                TaskStructure.TaskSchedules scheduleDef = null;
                Dictionary<int, TaskStructure.TaskSchedules> tmpTaskSchedDic;
                var appPath = Automation.Common.Routines.GetApplicationPath();
                var scheduleCount = 0;

                CreateSchedulerLogFile();
              
                WriteMigrationLog("TaldeRen Migration Log");
                WriteMigrationLog("Migration Time : " + System.DateTime.Now);
                WriteMigrationLog("UserName : " + username);

                // This is set true before the names are read; AddSchedule sets it false each time
                // it runs, and nothing in this loop sets it back.
                GlobalMembers.IsAutomationScheduler = true;
                // The name list is used only for the maximum-count event and the log line; the
                // loop itself walks Routines.TaskSchedulesDictionary.
                var schedNames = ScheduleRetrievalMethods.GetScheduleNamesList("");
                if (setMaxScheduleCount != null) setMaxScheduleCount(schedNames.Count());

                WriteMigrationLog("Total Task Schedule Count : " + schedNames.Count());
                WriteMigrationLog("Task Schedules");
                WriteMigrationLog("");

                // One dictionary entry can hold several schedules, and scheduleCount numbers them
                // across all entries. For example, entries with 2 and 3 schedules produce Task No
                // 1 through 5.
                tmpTaskSchedDic = Routines.TaskSchedulesDictionary;
                foreach (var keyVal in tmpTaskSchedDic.Keys)
                {
                    try
                    {
                        if (!tmpTaskSchedDic.ContainsKey(keyVal)) continue;
                        scheduleDef = tmpTaskSchedDic[keyVal];

                        if (scheduleDef == null) continue;
                        if (scheduleDef._schedules != null && scheduleDef._schedules.Count > 0)
                        {
                            // ToArray enumerates a snapshot, so the list can change while the loop
                            // runs without breaking the enumeration.
                            foreach (var sched in scheduleDef._schedules.ToArray())
                            {
                                ++scheduleCount;

                                WriteMigrationLog("\tTask No : " + scheduleCount + ". Task Name: " + sched.Name);
                                WriteMigrationLog(MigrationLogFileName + "\t\tTask Argument : " + sched.Argument);

                                // Progress is raised before any filtering, so skipped schedules
                                // still advance the progress count.
                                if (onProgressChanged != null) onProgressChanged(scheduleCount);

                                // This is a case-insensitive prefix test that applies whether or
                                // not the user is an admin. For example, with an application path
                                // of C:\App\, the argument "c:\app\run.exe x" passes. A null
                                // Argument throws here, and the catch below then drops the rest of
                                // that entry's schedules.
                                if (!sched.Argument.ToLower().StartsWith(appPath.ToLower()))
                                {
                                    WriteMigrationLog(MigrationLogFileName + "\t\tTask Skipped because it belongs to another Automation");
                                    WriteMigrationLog(MigrationLogFileName + "\t\tSchedule Migration has Failed");
                                    WriteMigrationLog("");
                                    isMigrationSuccess = false;
                                    continue;
                                }

                                if (!hasAdminRights)
                                {
                                    var schType = sched.Type;
                                    // Only OnLogon and OnSystemStart are skipped; OnIdle and
                                    // DateTime schedules go on to the deployed-task check.
                                    if (schType == TaskStructure.ScheduleInfo.SchType.System)
                                    {
                                        switch (sched.SystemScheduleInfo.Type)
                                        {
                                            case TaskStructure.ScheduleInfo.SystemSchType.OnLogon:
                                            case TaskStructure.ScheduleInfo.SystemSchType.OnSystemStart:
                                                WriteMigrationLog(MigrationLogFileName + "\t\tTask Skipped because it is a system event");
                                                WriteMigrationLog(MigrationLogFileName + "\t\tSchedule Migration has Failed");
                                                WriteMigrationLog("");
                                                isMigrationSuccess = false;
                                                // In C#, continue inside a switch applies to the
                                                // enclosing foreach, so it moves on to the next
                                                // schedule.
                                                continue;
                                        }
                                    }

                                    // A deployed task is recognised by a case-insensitive match of
                                    // its description against
                                    // GlobalMembers.DeployedTaskDescription.
                                    if (sched.Description.ToLower() == GlobalMembers.DeployedTaskDescription.ToLower())
                                    {
                                        WriteMigrationLog(MigrationLogFileName + "\t\tTask Skipped because it is a deployed task");
                                        WriteMigrationLog(MigrationLogFileName + "\t\tSchedule Migration has Failed");
                                        WriteMigrationLog("");
                                        isMigrationSuccess = false;
                                        continue;
                                    }
                                }

                                // DoEvents pumps pending Windows Forms messages, which keeps a UI
                                // caller responsive during this synchronous loop.
                                Application.DoEvents();
                                resultMessage = AddSchedule(sched);
                                System.Windows.Forms.Application.DoEvents();
                                System.Windows.Forms.Application.DoEvents();

                                // The source record is deleted only after the new schedule was
                                // added without error, so a failed add leaves the original in
                                // place.
                                if (string.IsNullOrEmpty(resultMessage))
                                {
                                    resultMessage = ReadWriteTaskSchedules.DeleteScheduleByName(sched.Name);
                                    if (string.IsNullOrEmpty(resultMessage))
                                    {
                                        WriteMigrationLog(MigrationLogFileName + "\t\tTask Migration is Successful");
                                        WriteMigrationLog(MigrationLogFileName + "\t\tRecord Count has been decreased by one");
                                    }
                                    else
                                    {
                                        WriteMigrationLog(MigrationLogFileName + "\t\tTask Migration is Failed");
                                        WriteMigrationLog(MigrationLogFileName + "\t\tUnable to delete record because the error message below" + resultMessage);
                                        isMigrationSuccess = false;
                                    }
                                }
                                else
                                {
                                    WriteMigrationLog(MigrationLogFileName + "\t\tTask Migration is Failed");
                                    WriteMigrationLog(MigrationLogFileName + "\t\tUnable to delete record because the error message below" + resultMessage);
                                    isMigrationSuccess = false;
                                }
                                WriteMigrationLog("");
                                
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A new StackFrame here reports ScheduleMigration as the method name in
                        // the scheduler log.
                        Logger.Write(SchedulerModules.Scheduler, SchedulerLogTypes.Exception, new StackFrame().GetMethod().Name, ex.Message);
                        // This overwrites resultMessage with the exception text. The final summary
                        // is then not built and this message is returned instead, unless a later
                        // schedule clears it; the summary then reports the failure.
                        resultMessage = ex.Message;
                        isMigrationSuccess = false;
                    }
                }


            }
            catch (Exception ex)
            {
                // If an error occurs outside the per-entry loop, resultMessage becomes non-empty,
                // so this message is returned and no summary is built.
                resultMessage = ex.Message;
            }

            if (string.IsNullOrEmpty(resultMessage))
            {
                if (isMigrationSuccess)
                    resultMessage = "All Schedules has Successfully Migrated." +
                                          Environment.NewLine +
                                          "Please Check the log file to view the details.";
                else
                {
                    // The same text is used for every kind of failure counted by
                    // isMigrationSuccess: a foreign path, a skipped system or deployed task, an
                    // add error, a delete error, or an exception.
                    resultMessage = "Schedule Migration has been completed." +
                                         Environment.NewLine +
                                         "Few schedules have failed to migrate because of unauthorized access to referenced files. ";
                    resultMessage = resultMessage + Environment.NewLine +
                                         "Please Check the log file to view the details.";
                }

                // For non-admins, these lines are appended to whichever summary was chosen above.
                if (!hasAdminRights)
                {
                    resultMessage = resultMessage + Environment.NewLine + Environment.NewLine
                                      + "The above 'Failed' files cannot be migrated unless Work Orchestrator is installed with Administrator rights.";
                    resultMessage = resultMessage + Environment.NewLine
                                      + "Please run the migration again as an Administrator to migrate the remaining schedules.";
                }
            }

            return resultMessage;

        }

        /// <summary>
        /// Builds a Schedule carrying the stored credentials and the description, then dispatches
        /// on Type and its subtype. Because resultMessage starts as "ERROR", a type or subtype with
        /// no matching case returns that text, and ScheduleMigration counts it as a failure. An
        /// exception returns its message instead.
        /// </summary>
        private string AddSchedule(TaskStructure.ScheduleInfo sched)
        {
            var resultMessage = "ERROR";
            GlobalMembers.IsAutomationScheduler = false;

            try
            {
                WriteMigrationLog(MigrationLogFileName + "\t\tAdding Task : ");
                Schedule schedule = new Schedule();

                schedule.UserName = LoginUserName;
                schedule.Password = LoginPassword;
                schedule.Description = sched.Description;

                var name = sched.Name;
                var argument = sched.Argument;

                var isAutoEndDate = false;
                // For System types, endDate stays at MaxValue and isAutoEndDate stays false,
                // because only the DateTime branch overwrites them.
                var endDate = System.DateTime.MaxValue;

                switch (sched.Type)
                {
                    case TaskStructure.ScheduleInfo.SchType.DateTime:
                        var dt = new System.DateTime();
                        // TryParseExact sets its output to DateTime.MinValue when parsing fails,
                        // which gives hour 0 and minute 0. A value parsed as 14:30 gives hour 14
                        // and minute 30. Hour and minute use Routines.SchDateTimeFormat, while
                        // startDate and endDate use GetSchDateTimeFormat().
                        System.DateTime.TryParseExact(sched.DateTimeScheduleInfo.StartDateTime, Routines.SchDateTimeFormat,
                              Routines.SchCultureInfo, System.Globalization.DateTimeStyles.None, out dt);
                        var hour = (short)dt.Hour;
                        var minute = (short)dt.Minute;

                        var daysInterval = (short)sched.DateTimeScheduleInfo.DaysInterval;
                        var startDate = new System.DateTime();
                        System.DateTime.TryParseExact(sched.DateTimeScheduleInfo.StartDateTime, Routines.GetSchDateTimeFormat(),
                              Routines.SchCultureInfo, System.Globalization.DateTimeStyles.None, out startDate);


                        isAutoEndDate = sched.DateTimeScheduleInfo.HasEndDate;
                        // If EndDate does not parse, endDate becomes DateTime.MinValue rather than
                        // keeping its MaxValue default.
                        System.DateTime.TryParseExact(sched.DateTimeScheduleInfo.EndDate, Routines.GetSchDateTimeFormat(),
                              Routines.SchCultureInfo, System.Globalization.DateTimeStyles.None, out endDate);

                        // The order of these arguments differs between calls. The daily call takes
                        // start date, auto flag, end date, duration, interval, while the weekly,
                        // monthly and day-of-week calls take end date, auto flag, interval,
                        // duration. Keep each call's own order when editing.
                        var repeatDuration = sched.DateTimeScheduleInfo.RepeatDuration;
                        var repeatInterval = sched.DateTimeScheduleInfo.RepeatInterval;

                        switch (sched.DateTimeScheduleInfo.Type)
                        {
                            case TaskStructure.ScheduleInfo.DateTimeSchType.Daily:
                                resultMessage = schedule.AddDailySchedule(name, argument, hour, minute, daysInterval,
                                                                              startDate, isAutoEndDate, endDate,
                                                                              repeatDuration,
                                                                              repeatInterval);
                                break;

                            case TaskStructure.ScheduleInfo.DateTimeSchType.Weekly:
                                // The stored weekday text is converted into DaysOfTheWeek flags
                                // before the call.
                                var daysOfTheWeek = GetDaysOfTheWeek(sched.DateTimeScheduleInfo.WeekDays);
                                resultMessage = schedule.AddWeeklySchedule(name, argument,
                                                                               hour,
                                                                               minute,
                                                                               daysOfTheWeek,
                                                                               (short)
                                                                               sched.DateTimeScheduleInfo.WeeksInterval,
                                                                               startDate,
                                                                               endDate,
                                                                               isAutoEndDate,
                                                                               repeatInterval,
                                                                               repeatDuration
                                    );

                                break;

                            case TaskStructure.ScheduleInfo.DateTimeSchType.Monthly:
                                resultMessage = schedule.AddMonthlySchedule(name, argument, hour, minute,
                                                                                sched.DateTimeScheduleInfo.MonthlyDayOfMonth,
                                                                                GetMonthsOfTheYear(
                                                                                    sched.DateTimeScheduleInfo.MonthsOfYear),
                                                                                startDate, endDate,
                                                                                isAutoEndDate, repeatInterval,
                                                                                repeatDuration
                                    );
                                break;

                            case TaskStructure.ScheduleInfo.DateTimeSchType.MonthlyDOW:
                                // The day of week and the week of month are cast numerically, so
                                // their stored numbers must equal the values of DaysOfTheWeek and
                                // WhichWeek.
                                resultMessage = schedule.AddMonthlyDOWSchedule(name, argument, hour, minute,
                                                                                   (DaysOfTheWeek)
                                                                                   sched.DateTimeScheduleInfo.
                                                                                          MonthlyDayOfWeek,
                                                                                   (WhichWeek)
                                                                                    (short)
                                                                                   sched.DateTimeScheduleInfo.
                                                                                          MonthlyWeekOfMonth,
                                                                                   GetMonthsOfTheYear(
                                                                                       sched.DateTimeScheduleInfo.
                                                                                             MonthsOfYear),
                                                                                   startDate, endDate,
                                                                                   isAutoEndDate,
                                                                                   repeatInterval,
                                                                                   repeatDuration);
                                break;

                            case TaskStructure.ScheduleInfo.DateTimeSchType.RunOnce:
                                // For run-once schedules, hour and minute go last, after the
                                // repeat values.
                                resultMessage = schedule.AddRunOnceSchedule(name, argument, startDate, endDate, isAutoEndDate,
                                                                                repeatInterval,
                                                                                repeatDuration, hour, minute);
                                break;

                        }
                        break;
                    case TaskStructure.ScheduleInfo.SchType.System:
                        switch (sched.SystemScheduleInfo.Type)
                        {
                            case TaskStructure.ScheduleInfo.SystemSchType.OnSystemStart:
                                // The OnSystemStart and OnLogon calls take the same five
                                // arguments; OnIdle also passes IdleMinutes.
                                resultMessage = schedule.AddSystemStartSchedule(name, argument, endDate, isAutoEndDate, 0, 0);
                                break;
                            case TaskStructure.ScheduleInfo.SystemSchType.OnLogon:
                                resultMessage = schedule.AddSystemLogOnSchedule(name, argument, endDate, isAutoEndDate, 0, 0);
                                break;
                            case TaskStructure.ScheduleInfo.SystemSchType.OnIdle:
                                resultMessage = schedule.AddSystemIdleSchedule(name, argument, endDate, isAutoEndDate,
                                                                               sched.SystemScheduleInfo.IdleMinutes, 0, 0);
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                resultMessage = ex.Message;
            }

            return resultMessage;
        }

        /// <summary>
        /// Does a case-insensitive substring search for each day name and ORs the matching flags
        /// together. For example, "Monday, Friday" gives Monday | Friday, and text with no day
        /// names gives 0. A null input throws inside the try and also returns 0.
        /// </summary>
        private DaysOfTheWeek GetDaysOfTheWeek(string s)
        {
            DaysOfTheWeek daysOfTheWeek = 0;

            try
            {
                if (s.ToLower().Contains(DaysOfTheWeek.Monday.ToString().ToLower()))
                    daysOfTheWeek = DaysOfTheWeek.Monday;
                if (s.ToLower().Contains(DaysOfTheWeek.Tuesday.ToString().ToLower()))
                    daysOfTheWeek = daysOfTheWeek | DaysOfTheWeek.Tuesday;
                if (s.ToLower().Contains(DaysOfTheWeek.Wednesday.ToString().ToLower()))
                    daysOfTheWeek = daysOfTheWeek | DaysOfTheWeek.Wednesday;
                if (s.ToLower().Contains(DaysOfTheWeek.Thursday.ToString().ToLower()))
                    daysOfTheWeek = daysOfTheWeek | DaysOfTheWeek.Thursday;
                if (s.ToLower().Contains(DaysOfTheWeek.Friday.ToString().ToLower()))
                    daysOfTheWeek = daysOfTheWeek | DaysOfTheWeek.Friday;
                if (s.ToLower().Contains(DaysOfTheWeek.Saturday.ToString().ToLower()))
                    daysOfTheWeek = daysOfTheWeek | DaysOfTheWeek.Saturday;
                if (s.ToLower().Contains(DaysOfTheWeek.Sunday.ToString().ToLower()))
                    daysOfTheWeek = daysOfTheWeek | DaysOfTheWeek.Sunday;


            }
            catch
            {

            }

            return daysOfTheWeek;

        }
        /// <summary>
        /// Works the same way for months: "January,May" gives January | May. Any text containing
        /// "may" anywhere sets May, and a null or empty input returns 0.
        /// </summary>
        private MonthsOfTheYear GetMonthsOfTheYear(string s)
        {
            MonthsOfTheYear months = 0;
            try
            {
                if (s.ToLower().Contains(MonthsOfTheYear.January.ToString().ToLower())) months = MonthsOfTheYear.January;
                if (s.ToLower().Contains(MonthsOfTheYear.February.ToString().ToLower()))
                    months = months | MonthsOfTheYear.February;
                if (s.ToLower().Contains(MonthsOfTheYear.March.ToString().ToLower()))
                    months = months | MonthsOfTheYear.March;
                if (s.ToLower().Contains(MonthsOfTheYear.April.ToString().ToLower()))
                    months = months | MonthsOfTheYear.April;
                if (s.ToLower().Contains(MonthsOfTheYear.May.ToString().ToLower()))
                    months = months | MonthsOfTheYear.May;
                if (s.ToLower().Contains(MonthsOfTheYear.June.ToString().ToLower()))
                    months = months | MonthsOfTheYear.June;
                if (s.ToLower().Contains(MonthsOfTheYear.July.ToString().ToLower()))
                    months = months | MonthsOfTheYear.July;
                if (s.ToLower().Contains(MonthsOfTheYear.August.ToString().ToLower()))
                    months = months | MonthsOfTheYear.August;
                if (s.ToLower().Contains(MonthsOfTheYear.September.ToString().ToLower()))
                    months = months | MonthsOfTheYear.September;
                if (s.ToLower().Contains(MonthsOfTheYear.October.ToString().ToLower()))
                    months = months | MonthsOfTheYear.October;
                if (s.ToLower().Contains(MonthsOfTheYear.November.ToString().ToLower()))
                    months = months | MonthsOfTheYear.November;
                if (s.ToLower().Contains(MonthsOfTheYear.December.ToString().ToLower()))
                    months = months | MonthsOfTheYear.December;

            }
            catch (Exception ex)
            {
            }

            return months;

        }
        /// <summary>
        /// Returns false only when EnableLUA reads as 1 and the current identity is not in the
        /// Administrators role. A missing key or value throws inside the inner try, which returns
        /// true, and any value other than 1 also gives true. Under UAC, a non-elevated token is not
        /// reported in the Administrators role, so with UAC on this test passes only for an
        /// elevated process.
        /// </summary>
        public bool HasAdminRights()
        {
            try
            {
                string LOCAL_MACHINE_UAC_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";

                var rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(LOCAL_MACHINE_UAC_KEY, false);

                var isUacEnabled = false;

                try
                {
                    // A registry DWORD is read back as a boxed int, so Equals(1) matches a stored
                    // value of 1.
                    isUacEnabled = rk.GetValue("EnableLUA").Equals(1);
                }
                catch
                {
                    return true;
                }

                if (isUacEnabled)
                {
                    //used to check if current user is Admin
                    System.Security.Principal.WindowsPrincipal principal =
                        new System.Security.Principal.WindowsPrincipal(
                            System.Security.Principal.WindowsIdentity.GetCurrent());

                    var isAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);

                    if (!isAdmin)
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Reads the "Inno Setup: App Path" value from one of two uninstall keys under
        /// HKLM\SOFTWARE, chosen by isGetClientPath. If that key is missing, it retries under
        /// Wow6432Node, where 32-bit installs register on 64-bit Windows. It returns an empty
        /// string when neither key or the value exists, or when reading fails.
        /// </summary>
        public string GetInstallationPath(bool isGetClientPath = true)
        {
            var path = string.Empty;

            var softwareKeyPath = @"SOFTWARE\";
            var uninstallKeyPath = @"Microsoft\Windows\CurrentVersion\Uninstall\";

            try
            {
                if (isGetClientPath) uninstallKeyPath = uninstallKeyPath + "Setup_TeldeBex_is1";
                else uninstallKeyPath = uninstallKeyPath + "TaldeRen_is1";


                var loc = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(softwareKeyPath + uninstallKeyPath);

                if (loc == null)
                {
                    softwareKeyPath = softwareKeyPath + @"Wow6432Node\";
                    loc = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(softwareKeyPath + uninstallKeyPath);
                }

                if (loc != null)
                {
                    var val = loc.GetValue("Inno Setup: App Path");
                    if (val != null)
                        path = val.ToString();

                }

                if (path == "The") path = string.Empty;
            }
            catch (Exception ex)
            {
                path = string.Empty;
            }


            return path;
        }

        /// <summary>
        /// Nothing happens before a migration has created the log, because the path is empty until
        /// then; errors from starting Notepad are swallowed.
        /// </summary>
        public void OpenLogFile()
        {
            try
            {
                if (File.Exists(MigrationLogFilePath))
                {
                    Process.Start("notepad.exe", MigrationLogFilePath);
                }
                

            }
            catch
            {

            }
        }

    }
}
