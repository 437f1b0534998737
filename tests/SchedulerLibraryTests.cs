/*
 * Tests the product scheduler's schedule store directly: adding, finding, deleting and renaming
 * task paths. A test counts as passing only if the effect survives InitializeLibrary reloading the
 * file. Each test gets a temp product folder. Some state lives outside that folder, including the
 * settings file beside the application, static paths, the dictionary, users and flags. The
 * constructor snapshots this state and Dispose restores it, so tests leave no trace on one
 * another. ScheduleConverter is checked separately: CreateTrigger turns a stored ScheduleInfo into
 * a trigger, and BuildScheduleInfo picks a source from a task definition.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Automation.EventWatcherLibrary;
using Automation.EventWatcherLibrary.Schedules;
using Automation.SchedulerLibrary;
using ScheduleMapping;
using TaskStructure;
using Xunit;
using SchRoutines = Automation.SchedulerLibrary.Routines;

namespace Automation.EventWatcher.Tests
{
    /// <summary>
    /// The product's own scheduler behind Schedule's licence check: its store (in a temp product
    /// folder per test), its reads and ScheduleConverter. State the tests change is reset.
    /// </summary>
    public class SchedulerLibraryTests : IDisposable
    {
        /// <summary>
        /// A unique name per test instance keeps each store apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SchedulerLibraryTests-" + Guid.NewGuid().ToString("N"));
        private readonly string taskA, taskB;
        /// <summary>
        /// The settings file lives in the application folder, not the temp folder, so its original
        /// content must be saved and restored.
        /// </summary>
        private readonly string settingsPath = Path.Combine(Automation.Common.Routines.GetApplicationPath(), Automation.Common.Configuration.ProductConfiguration.SettingsFileName);
        private readonly string shippedSettings;
        private readonly string productFolder = SchRoutines.ProductFolder;

        public SchedulerLibraryTests()
        {
            Directory.CreateDirectory(folder);
            taskA = Path.Combine(folder, "a.tsk");
            taskB = Path.Combine(folder, "b.tsk");
            // Null records that no file existed, so Dispose deletes the one a test wrote instead
            // of leaving it behind.
            shippedSettings = File.Exists(settingsPath) ? File.ReadAllText(settingsPath) : null;
            SchRoutines.ProductFolder = folder;
            SchRoutines.ScheduledTaskDescription = "Scheduled Task";
            Assert.Equal("", SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher));
        }

        public void Dispose()
        {
            RefreshScheduleAlgorithm.StopScheduleDirectoryWatcher();
            SchRoutines.ProductFolder = productFolder;
            SchRoutines.ScheduleFilePath = string.Empty;
            SchRoutines.TaskSchedulesDictionary = new Dictionary<int, TaskSchedules>();
            SchRoutines.IsFetchSystemSchedules = false;
            SchRoutines.ScheduledTaskDescription = string.Empty;
            ReadWriteUserInfo.Users = new List<string>();
            ReadWriteUserInfo.SetUserInfo("", "");
            GlobalMembers.IsAutomationScheduler = false;
            // This restores the shipped settings, or removes a file that
            // BuildScheduleInfo_PicksTheSourceByDescriptionAndProductType created.
            if (shippedSettings != null) File.WriteAllText(settingsPath, shippedSettings);
            else if (File.Exists(settingsPath)) File.Delete(settingsPath);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Every field gets a distinct value so each can be traced: start 9:05 on 2 Jan 2024, end
        /// 31 Jan, day interval 2, week interval 3, Monday and Friday, duration 60 and interval 15;
        /// the type defaults to Daily.
        /// </summary>
        private static ScheduleInfo Stored(string name, string task, ScheduleInfo.DateTimeSchType type = ScheduleInfo.DateTimeSchType.Daily)
        {
            ScheduleInfo info = new ScheduleInfo(name) { Enabled = true, Description = "Scheduled Task", TargetPath = "run.exe", Argument = task, UserId = ReadWriteUserInfo.GetUserID() };
            info.DateTimeScheduleInfo = new DateTimeScheduleInfo { Type = type, StartDateTime = "Tue-02-Jan-2024 09:05:00", HasEndDate = true, EndDate = "Wed-31-Jan-2024 00:00:00",
                DaysInterval = 2, WeeksInterval = 3, WeekDays = "Monday, Friday", RepeatDuration = 60, RepeatInterval = 15 };
            return info;
        }

        [Fact]
        public void AddedSchedule_IsFoundByNameTaskAndDescription_SurvivesReload_FollowsNewTaskPath()
        {
            Assert.Equal("", ReadWriteTaskSchedules.AddUpdateSchedule(taskA, Stored("Night", taskA), ""));
            // Reinitializing reloads the store from its file, so the reads below check persisted
            // data.
            Assert.Equal("", SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher));

            // Asking for "night" finds "Night", so name lookup ignores case.
            Assert.Equal("Tue-02-Jan-2024 09:05:00", ScheduleRetrievalMethods.GetScheduleByName("night").Schedule.DateTimeScheduleInfo.StartDateTime);
            Assert.Equal(new[] { "Night" }, ScheduleRetrievalMethods.GetScheduleNamesList(taskA));
            Assert.Empty(ScheduleRetrievalMethods.GetScheduleNamesList(taskB));
            // Description matching also ignores case: "SCHEDULED TASK" finds the stored "Scheduled
            // Task".
            Assert.Equal("Night", ScheduleRetrievalMethods.GetSchedulesByDescription("SCHEDULED TASK").Single().Schedule.Name);

            // Renaming the task path rewrites the schedule's Argument, so the schedule moves from
            // taskA's list to taskB's.
            Assert.Equal("", ReadWriteTaskSchedules.UpdateSchedulesWithNewTaskPath(taskA, taskB));
            Assert.Equal("", SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher));
            Assert.Empty(ScheduleRetrievalMethods.GetScheduleNamesList(taskA));
            Assert.Equal(taskB, ScheduleRetrievalMethods.GetScheduleByName("Night").Schedule.Argument);
        }

        /// <summary>
        /// The last case names Night with taskB, which is not Night's task, so nothing is deleted
        /// even though the call still returns success.
        /// </summary>
        [Theory]
        [InlineData("name", true)]
        [InlineData("task", true)]
        [InlineData("name and task", true)]
        [InlineData("name and other task", false)]
        public void Delete_RemovesOnlyTheMatchingSchedule(string kind, bool gone)
        {
            ReadWriteTaskSchedules.AddUpdateSchedule(taskA, Stored("Night", taskA), "");
            ReadWriteTaskSchedules.AddUpdateSchedule(taskB, Stored("Noon", taskB), "");

            string result = kind == "name" ? ReadWriteTaskSchedules.DeleteScheduleByName("Night")
                : kind == "task" ? ReadWriteTaskSchedules.DeleteScheduleByTask(taskA)
                : ReadWriteTaskSchedules.DeleteScheduleByNameAndTaskPath("Night", kind == "name and task" ? taskA : taskB);

            Assert.Equal("", result);
            SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher);
            // The empty task path lists all schedules; sorting removes any reliance on stored
            // order.
            Assert.Equal(gone ? new[] { "Noon" } : new[] { "Night", "Noon" }, ScheduleRetrievalMethods.GetScheduleNamesList("").OrderBy(n => n));
        }

        [Fact]
        public void FailedWrite_LeavesTheStoreInMemoryAsItWas()
        {
            RefreshScheduleAlgorithm.StopScheduleDirectoryWatcher(); // its reload would read the failing path
            ReadWriteTaskSchedules.AddUpdateSchedule(taskA, Stored("Night", taskA), "");
            // The "missing" directory is never created, so writing the store file there fails.
            SchRoutines.ScheduleFilePath = Path.Combine(folder, "missing", "Test.xml");

            // A non-empty result is the error; the next line shows the in-memory store kept Night
            // after the failed delete.
            Assert.NotEqual("", ReadWriteTaskSchedules.DeleteScheduleByName("Night"));
            Assert.Equal(new[] { "Night" }, ScheduleRetrievalMethods.GetScheduleNamesList(taskA));
        }

        [Fact]
        public void Lists_AnswerTheCurrentUsersSchedulesUnlessSystemSchedulesAreFetched()
        {
            ReadWriteUserInfo.SetUserInfo("ann", "");
            ReadWriteTaskSchedules.AddUpdateSchedule(taskA, Stored("Night", taskA), "");
            int annId = ReadWriteUserInfo.GetUserID();
            ReadWriteUserInfo.SetUserInfo("bob", "");
            Assert.NotEqual(annId, ReadWriteUserInfo.GetUserID());
            // Schedules belong to the user who stored them, so bob's empty list shows ann's
            // schedule is hidden from him.
            Assert.Empty(ScheduleRetrievalMethods.GetScheduleNamesList(""));

            // With system schedules fetched, the user filter no longer applies and ann's schedule
            // appears.
            SchRoutines.IsFetchSystemSchedules = true;
            Assert.Equal(new[] { "Night" }, ScheduleRetrievalMethods.GetScheduleNamesList(""));

            SchRoutines.InitializeLibrary("Test", SchRoutines.ApplicationSourceType.EventWatcher);
            ReadWriteUserInfo.SetUserInfo("ANN", "");
            // After a reload, "ANN" maps to ann's id, so user ids survive reinitialization and
            // user names ignore case.
            Assert.Equal(annId, ReadWriteUserInfo.GetUserID());
        }

        // The migrations split Schedule's data on '|' and read fixed positions.
        [Fact]
        public void ScheduleData_HasTheWindowsBranchLayout()
        {
            ReadWriteTaskSchedules.AddUpdateSchedule(taskA, Stored("Night", taskA), "");

            string[] data = ScheduleRetrievalMethods.GetScheduleData("Night").Split('|');
            // Ten fields: name, status, start, trigger type name, target, argument, has-end flag,
            // end date, duration and interval. The start is the begin date's default text plus the
            // hour and a two-digit minute, here " 9:05".
            Assert.Equal(new[] { "Night", "Ready", new DateTime(2024, 1, 2) + " 9:05", typeof(DailyTrigger).FullName, "run.exe", taskA,
                "True", new DateTime(2024, 1, 31).ToShortDateString(), "60", "15" }, data);
            Assert.Equal(typeof(DailyTrigger).FullName, ScheduleRetrievalMethods.GetScheduleType("Night"));
            // Begin date, day interval, hour and minute: 2 Jan 2024, 2, 9 and 5.
            Assert.Equal(new DateTime(2024, 1, 2) + "|2|9|5", ScheduleRetrievalMethods.GetIndividualScheduleData("Night"));
        }

        [Fact]
        public void CreateTrigger_MakesTheStoredDailyWeeklyAndRunOnceTriggers()
        {
            DailyTrigger daily = (DailyTrigger)ScheduleConverter.CreateTrigger(Stored("d", taskA));
            WeeklyTrigger weekly = (WeeklyTrigger)ScheduleConverter.CreateTrigger(Stored("w", taskA, ScheduleInfo.DateTimeSchType.Weekly));
            ScheduleInfo once = Stored("o", taskA, ScheduleInfo.DateTimeSchType.RunOnce);
            once.DateTimeScheduleInfo.RepeatInterval = 90;
            RunOnceTrigger runOnce = (RunOnceTrigger)ScheduleConverter.CreateTrigger(once);

            foreach (StartableTrigger trigger in new StartableTrigger[] { daily, weekly, runOnce })
            {
                Assert.Equal(new DateTime(2024, 1, 2), trigger.BeginDate);
                Assert.Equal(new DateTime(2024, 1, 31), trigger.EndDate);
                // The trigger's duration comes from RepeatDuration, which is 60.
                Assert.Equal(new[] { 9, 5, 60 }, new[] { trigger.StartHour, trigger.StartMinute, trigger.DurationMinutes });
            }
            Assert.Equal(2, daily.DaysInterval);
            Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, weekly.WeekDays);
            Assert.Equal(3, weekly.WeeksInterval);
            // The run-once interval of 90 is not less than the 60-minute duration, so it becomes
            // 59; the daily and weekly intervals of 15 are kept.
            Assert.Equal(new[] { 15, 15, 59 }, new[] { daily.IntervalMinutes, weekly.IntervalMinutes, runOnce.IntervalMinutes });

            // An interval with no duration: no repetition, in the trigger and the schedule.
            ScheduleInfo noRepeat = Stored("n", taskA);
            noRepeat.DateTimeScheduleInfo.RepeatDuration = 0;
            Assert.Equal(0, ((DailyTrigger)ScheduleConverter.CreateTrigger(noRepeat)).IntervalMinutes);
            // CreateTrigger also writes the zero interval back into the ScheduleInfo it was given.
            Assert.Equal(0, noRepeat.DateTimeScheduleInfo.RepeatInterval);
        }

        [Theory]
        [InlineData(true, "LSA", ScheduleInfo.SchSource.Deployment)]
        [InlineData(false, "ContentDirector", ScheduleInfo.SchSource.Content)]
        [InlineData(false, "LSA", ScheduleInfo.SchSource.Template)]
        [InlineData(null, "LSA", ScheduleInfo.SchSource.Template)]
        public void BuildScheduleInfo_PicksTheSourceByDescriptionAndProductType(bool? deployed, string productType, ScheduleInfo.SchSource expected)
        {
            // BuildScheduleInfo reads ProductType from this file, so each case writes its own.
            File.WriteAllText(settingsPath, "<ProductSettings ProductType=\"" + productType + "\" CertificateType=\"Scheduler\" />");
            // The deployed case upper-cases the deployed description to show the comparison
            // ignores case; a null description counts as not deployed.
            ScheduleConverter.TaskDefinition definition = new ScheduleConverter.TaskDefinition { Name = "n", TargetPath = "\"run.exe\"", Argument = taskA,
                Description = deployed == null ? null : deployed.Value ? GlobalMembers.DeployedTaskDescription.ToUpper() : "Scheduled Task", ScheduleType = ScheduleInfo.SchType.DateTime };

            ScheduleInfo info = ScheduleConverter.BuildScheduleInfo(definition);

            // The source is Deployment when the description matches the deployed description;
            // otherwise it is Content for ContentDirector and Template for any other product type.
            Assert.Equal(expected, info.Source);
            // The quotes around the target path are stripped.
            Assert.Equal("run.exe", info.TargetPath);
        }
    }
}
