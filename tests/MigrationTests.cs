/*
 * Runs the three schedule migrations against a scheduler store kept in a fresh temp folder while
 * Schedule's licence is refused. The constructor points the product folder at that temp folder and
 * initializes the library. Dispose resets the static state in order: it stops the directory
 * watcher, then restores paths, the schedule dictionary, users and flags, and deletes the folder
 * last. Each test checks two things: that the refusal is what the migration reports, and that
 * stored schedules neither move nor vanish. Refusal builds the expected text by constructing
 * Schedule itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Automation.EventWatcherLibrary;
using Automation.EventWatcherLibrary.Schedules;
using Automation.SchedulerLibrary;
using TaskStructure;
using Xunit;
using SchRoutines = Automation.SchedulerLibrary.Routines;

namespace Automation.EventWatcher.Tests
{
    /// <summary>
    /// The three migrations as a host calls them, with the product scheduler's store in a temp
    /// folder. Schedule is refused here, so no schedule may move or be lost.
    /// </summary>
    public class MigrationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own store folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MigrationTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor overwrites the product folder, so Dispose can put the
        /// original back.
        /// </summary>
        private readonly string productFolder = SchRoutines.ProductFolder;

        public MigrationTests()
        {
            Directory.CreateDirectory(folder);
            SchRoutines.ProductFolder = folder;
            // An empty string means success; any other text is an error message, which fails the
            // constructor and with it the test.
            Assert.Equal("", SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher));
        }

        public void Dispose()
        {
            // Stopped first so no watcher is left running on the folder that is deleted below.
            RefreshScheduleAlgorithm.StopScheduleDirectoryWatcher();
            SchRoutines.ProductFolder = productFolder;
            SchRoutines.ScheduleFilePath = string.Empty;
            SchRoutines.TaskSchedulesDictionary = new Dictionary<int, TaskSchedules>();
            SchRoutines.IsFetchSystemSchedules = false;
            ReadWriteUserInfo.Users = new List<string>();
            ReadWriteUserInfo.SetUserInfo("", "");
            GlobalMembers.IsAutomationScheduler = false;
            // The recursive delete also removes the migration log written into this folder.
            Directory.Delete(folder, true);
        }

        private static string Refusal()
        {
            // Comparing against the live message keeps the tests independent of the licence
            // check's exact wording.
            return Record.Exception(() => new Schedule()).Message;
        }

        [Fact]
        public void ScheduleMigration_EachScheduleFailsAtScheduleAndKeepsItsRecord()
        {
            string task = Path.Combine(Automation.Common.Routines.GetApplicationPath(), "night.tsk");
            ScheduleInfo info = new ScheduleInfo("Night") { Enabled = true, Description = "Scheduled Task", TargetPath = "run.exe", Argument = task, UserId = ReadWriteUserInfo.GetUserID() };
            info.DateTimeScheduleInfo = new DateTimeScheduleInfo { Type = ScheduleInfo.DateTimeSchType.Daily, StartDateTime = "Tue-02-Jan-2024 09:05:00", DaysInterval = 1 };
            Assert.Equal("", ReadWriteTaskSchedules.AddUpdateSchedule(task, info, ""));
            AutomationSchedulesMigration migration = new AutomationSchedulesMigration();
            List<int> progress = new List<int>();
            // The maximum count is stored negated so one list records both events in order; with
            // one schedule the expected list is {-1, 1}, meaning a count of 1 followed by progress
            // 1.
            migration.setMaxScheduleCount += n => progress.Add(-n);
            migration.onProgressChanged += n => progress.Add(n);

            string result = migration.ScheduleMigration("user", "");

            Assert.Equal(Refusal(), result);
            Assert.Equal(new[] { -1, 1 }, progress);
            // The log file sits in the product folder, which the constructor redirected to the
            // temp folder.
            Assert.Contains("Task Migration is Failed", File.ReadAllText(Path.Combine(folder, "UCATaskSchedulerMigration.Log")));
            // Reloading from disk proves the record survived in the file, not just in memory.
            Assert.Equal("", SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher));
            Assert.Equal(task, ScheduleRetrievalMethods.GetScheduleByName("Night").Schedule.Argument);
        }

        [Fact]
        public void MigrateToAutomationScheduler_ReportsScheduleRefusal()
        {
            string result = new ScheduleMigrationForAutomationScheduler("user", "").MigrateToAutomationScheduler();

            // The refusal text comes back followed by a newline.
            Assert.Equal(Refusal() + Environment.NewLine, result);
            // An empty task path lists every schedule, so an empty result means the migration
            // added none.
            Assert.Empty(ScheduleRetrievalMethods.GetScheduleNamesList(""));
        }

        [Fact]
        public void MigrateHotkeyTriggerSchedules_IsRefusedWithoutLicence()
        {
            Exception ex = Record.Exception(() => new MigrateHotkeyTriggerSchedules(folder, folder));
            // The refusal may arrive wrapped in a TypeInitializationException when a static
            // initializer raises it, so the inner exception is checked in that case.
            Assert.IsType<LicenseException>(ex is TypeInitializationException ? ex.InnerException : ex);
        }
    }
}
