/*
 * Tests the Task Scheduler interop layer below the licensed classes. The wrapper creates, lists
 * and deletes named tasks, and the registry enumerates the same tasks. Unlicensed trigger classes
 * are bound to a work item with Bind and rebuilt from it with ReadBack, which shows which values
 * reach the work item and survive a round trip. Tests that save tasks delete them in finally
 * blocks, because the scheduler's store is shared across tests.
 */
using System;
using System.Linq;
using Automation.EventWatcherLibrary.Schedules;
using TaskSchedulerInterop;
using Xunit;

namespace Automation.EventWatcher.Tests
{
    /// <summary>
    /// The Windows Task Scheduler layer over the in-memory stand-in of the service. Schedule and the
    /// work item's trigger collection are licensed, so these tests go through the wrapper, the
    /// registry and the unlicensed trigger classes bound to a stand-in work item. Each test deletes
    /// the tasks it saves.
    /// </summary>
    public class TaskSchedulerTests
    {
        private static string NewName()
        {
            // A GUID suffix keeps names unique, so each test can pick its own tasks out of a
            // shared list.
            return "TaskSchedulerTests-" + Guid.NewGuid().ToString("N");
        }

        private static Trigger Bind(ITaskDefinitionCom workItem, Trigger trigger)
        {
            // The work item fills in the index and the trigger interface; the index is not used
            // because triggers are created in order and read back as 0, 1 and 2.
            ushort index = 0;
            ITaskTrigger iTrigger = null;
            workItem.CreateTrigger(ref index, ref iTrigger);
            // Once bound, the Trigger writes its values through to the work item's trigger.
            trigger.Bind(iTrigger);
            return trigger;
        }

        private static Trigger ReadBack(ITaskDefinitionCom workItem, ushort index)
        {
            ITaskTrigger iTrigger;
            workItem.GetTrigger(index, out iTrigger);
            // CreateTrigger chooses the Trigger subclass from the stored trigger, which is what
            // the IsType checks below rely on.
            return Trigger.CreateTrigger(iTrigger);
        }

        [Fact]
        public void ScheduleAndWorkItemTriggers_AreRefusedWithoutLicence()
        {
            // Here the refusal surfaces as a TypeInitializationException rather than a bare
            // LicenseException.
            Assert.Throws<TypeInitializationException>(() => new Schedule());
            RegisteredTask task = new RegisteredTask(new CTask(NewName()), "x");
            // Reading Triggers is where the licensed trigger collection gets created, so the
            // property throws.
            Assert.Throws<TypeInitializationException>(() => task.Triggers);
        }

        [Fact]
        public void SavedTask_IsListedFoundRefusedAgainAndDeleted()
        {
            string name = NewName();
            TaskSchedulerWrapper scheduler = new TaskSchedulerWrapper();
            RegisteredTask task = scheduler.CreateTask(name);
            // Quoted values are stored verbatim, quotes included, as the later comparison shows.
            task.SetApplicationToRun("\"/opt/app/runner.exe\"");
            task.SetApplicationArgument("\"/tasks/a.tsk /Execute\"");
            task.SetTaskDescription("nightly");
            task.Save();
            try
            {
                Assert.Contains(name, scheduler.GetTaskNames());
                RegisteredTask found = new ScheduleRegistry().GetTasks().FindByName(name);
                Assert.Equal(new[] { "\"/opt/app/runner.exe\"", "\"/tasks/a.tsk /Execute\"", "nightly" },
                    new[] { found.GetApplicationToRun(), found.GetApplicationArgument(), found.GetDescription() });
                // Creating a task whose name already exists throws instead of overwriting it.
                Assert.Throws<ArgumentException>(() => scheduler.CreateTask(name));
            }
            finally
            {
                // This runs in finally so the task is removed even when an assertion fails; true
                // means the task existed.
                Assert.True(scheduler.TryDeleteTask(name));
            }
            Assert.Null(new ScheduleRegistry().GetTasks().FindByName(name));
            // Deleting a name that is gone returns false instead of throwing.
            Assert.False(scheduler.TryDeleteTask(name));
        }

        // The wrapper fetches names in batches of ten; a list longer than one batch must come
        // back whole.
        [Fact]
        public void GetTaskNames_ListsEveryTaskAcrossBatches()
        {
            TaskSchedulerWrapper scheduler = new TaskSchedulerWrapper();
            // Twenty-three names fill two full batches of ten plus a partial third.
            string[] names = Enumerable.Range(0, 23).Select(i => NewName()).ToArray();
            foreach (string name in names)
            {
                scheduler.CreateTask(name).Save();
            }
            try
            {
                string[] listed = scheduler.GetTaskNames();
                // Other tasks may exist, so the test only checks that every created name is
                // listed.
                Assert.Empty(names.Except(listed));
                // No name repeats, so batch boundaries do not duplicate entries.
                Assert.Equal(listed.Length, listed.Distinct().Count());
                Assert.Equal(names.OrderBy(n => n), new ScheduleRegistry().GetTasks().Select(t => t.GetName()).Where(names.Contains).OrderBy(n => n));
            }
            finally
            {
                foreach (string name in names)
                {
                    scheduler.TryDeleteTask(name);
                }
            }
        }

        [Fact]
        public void BoundTriggers_KeepTheirValuesInTheWorkItem()
        {
            ITaskDefinitionCom workItem = new CTask(NewName());

            DailyTrigger daily = (DailyTrigger)Bind(workItem, new DailyTrigger(9, 30));
            // Set after binding: each setter must write through to the work item.
            daily.DaysInterval = 2;
            // The 17:00 time is dropped: BeginDate reads back as the date alone.
            daily.BeginDate = new DateTime(2024, 3, 5, 17, 0, 0);
            daily.EndDate = new DateTime(2024, 6, 30);
            daily.DurationMinutes = 60;
            daily.IntervalMinutes = 15;

            // These values are set before binding, so Bind must carry them into the work item.
            WeeklyTrigger weekly = new WeeklyTrigger(7, 5, DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, 3);
            weekly.BeginDate = new DateTime(2024, 1, 8);
            Bind(workItem, weekly);

            // The seconds are dropped: this reads back as 1 July, hour 14, minute 35.
            Bind(workItem, new RunOnceTrigger(new DateTime(2024, 7, 1, 14, 35, 50)));

            // A clone is unbound: changing it leaves the work item as it was.
            Trigger copy = (Trigger)daily.Clone();
            // The clone's change to 23 must not reach the work item; the read-back below still
            // shows hour 9.
            Assert.False(copy.Bound);
            ((DailyTrigger)copy).StartHour = 23;

            DailyTrigger dailyBack = Assert.IsType<DailyTrigger>(ReadBack(workItem, 0));
            // HasEndDate is true only because EndDate was set.
            Assert.Equal(new object[] { (short)2, (short)9, (short)30, new DateTime(2024, 3, 5), true, new DateTime(2024, 6, 30), 60, 15 },
                new object[] { dailyBack.DaysInterval, dailyBack.StartHour, dailyBack.StartMinute, dailyBack.BeginDate, dailyBack.HasEndDate, dailyBack.EndDate, dailyBack.DurationMinutes, dailyBack.IntervalMinutes });

            WeeklyTrigger weeklyBack = Assert.IsType<WeeklyTrigger>(ReadBack(workItem, 1));
            Assert.Equal(new object[] { DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, (short)3, (short)7, (short)5, new DateTime(2024, 1, 8), false },
                new object[] { weeklyBack.WeekDays, weeklyBack.WeeksInterval, weeklyBack.StartHour, weeklyBack.StartMinute, weeklyBack.BeginDate, weeklyBack.HasEndDate });

            RunOnceTrigger onceBack = Assert.IsType<RunOnceTrigger>(ReadBack(workItem, 2));
            // A run-once trigger without an end reads back EndDate as DateTime.MinValue with zero
            // duration and interval.
            Assert.Equal(new object[] { new DateTime(2024, 7, 1), (short)14, (short)35, false, DateTime.MinValue, 0, 0 },
                new object[] { onceBack.BeginDate, onceBack.StartHour, onceBack.StartMinute, onceBack.HasEndDate, onceBack.EndDate, onceBack.DurationMinutes, onceBack.IntervalMinutes });
        }

        [Theory]
        [InlineData(true, (short)24)]
        [InlineData(false, (short)-1)]
        public void StartTimeOutOfRange_ThrowsAndKeepsTheOldValue(bool hour, short value)
        {
            ITaskDefinitionCom workItem = new CTask(NewName());
            DailyTrigger daily = (DailyTrigger)Bind(workItem, new DailyTrigger(9, 30));

            // Hour 24 and minute -1 are both out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => { if (hour) daily.StartHour = value; else daily.StartMinute = value; });

            DailyTrigger back = (DailyTrigger)ReadBack(workItem, 0);
            // The first two values come from the trigger object and the last two from the work
            // item; both keep 9:30.
            Assert.Equal(new short[] { 9, 30, 9, 30 }, new[] { daily.StartHour, daily.StartMinute, back.StartHour, back.StartMinute });
        }

        // MonthlyTrigger's Months setter writes monthlyDOW.Months and its getter reads
        // monthlyDate.Months: the two must share storage, apart from the days.
        [Fact]
        public void MonthlyDataOfBothKinds_ShareTheMonths()
        {
            TaskTrigger record = new TaskTrigger();
            record.Data.monthlyDate.Days = 0x40000010;
            record.Data.monthlyDOW.Months = 0x0a5;
            Assert.Equal(0x0a5, record.Data.monthlyDate.Months);
            // The days written earlier through monthlyDate must still read back after months are
            // written through monthlyDOW, so the months field does not overlap the days.
            Assert.Equal(0x40000010u, record.Data.monthlyDate.Days);
        }
    }
}
