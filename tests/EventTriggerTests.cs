/*
 * Tests the event trigger classes, the XML trigger store in TaskXmlStore and the GlobalMembers
 * helpers around them. xUnit builds a new instance for each test, so the constructor gives every
 * test its own temp folder. It points the trigger file and error log there after saving each
 * GlobalMembers static the tests change, and Dispose restores those statics and deletes the
 * folder. Most tests first create an empty store with NewStore, then insert triggers whose ids
 * start at 1 and check the nodes read back through XPath.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Automation.EventWatcherLibrary;
using Automation.EventWatcherLibrary.Triggers;
using TaskStorage;
using Xunit;

namespace Automation.EventWatcher.Tests
{
    /// <summary>
    /// Event triggers and their XML store: each test works on its own temp folder and puts back the
    /// GlobalMembers state it changes.
    /// </summary>
    public class EventTriggerTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the folders of different tests apart.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EventTriggerTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _triggerFile, _errorLog, _exeName, _mainApp, _secondaryApp;
        private readonly bool _logErrors, _watching, _initialized, _automationScheduler;

        public EventTriggerTests()
        {
            // These are statics shared by the whole library, so each one a test sets must be saved
            // here for Dispose to put back.
            _triggerFile = GlobalMembers.TriggerFilePath; _errorLog = GlobalMembers.ErrorLogFilePath;
            _exeName = GlobalMembers.MainAppExeName; _mainApp = GlobalMembers.MainAppPath; _secondaryApp = GlobalMembers.SecondaryAppPath;
            _logErrors = GlobalMembers.bLogErrors; _watching = GlobalMembers.IsWatchingEnabled;
            _initialized = GlobalMembers.IsInitialized; _automationScheduler = GlobalMembers.IsAutomationScheduler;

            Directory.CreateDirectory(_dir);
            GlobalMembers.TriggerFilePath = Path.Combine(_dir, "Triggers.xml");
            GlobalMembers.ErrorLogFilePath = Path.Combine(_dir, "ErrorLog.txt");
        }

        public void Dispose()
        {
            GlobalMembers.TriggerFilePath = _triggerFile; GlobalMembers.ErrorLogFilePath = _errorLog;
            GlobalMembers.MainAppExeName = _exeName; GlobalMembers.MainAppPath = _mainApp; GlobalMembers.SecondaryAppPath = _secondaryApp;
            GlobalMembers.bLogErrors = _logErrors; GlobalMembers.IsWatchingEnabled = _watching;
            GlobalMembers.IsInitialized = _initialized; GlobalMembers.IsAutomationScheduler = _automationScheduler;
            Directory.Delete(_dir, true);
        }

        private static FolderTrigger Folder(string taskPath, string folderPath)
        {
            return new FolderTrigger { TaskPath = taskPath, FolderPath = folderPath, Action = FolderActions.Folder_Renamed, IsSubFolder = true, Enabled = true };
        }

        private static XmlNode[] Nodes(string xpath)
        {
            // SelectTaskNodes gives null when there is no store or watching is off, and Cast would
            // then throw, so use this only after NewStore.
            return TaskXmlStore.SelectTaskNodes(xpath).Cast<XmlNode>().ToArray();
        }

        private void NewStore()
        {
            // An empty answer means a new file was made; an existing file gives "File - " and its
            // path instead.
            Assert.Equal("", GlobalMembers.CreateTriggerXmlFile(GlobalMembers.TriggerFilePath));
        }

        [Fact]
        public void FolderTrigger_IsStoredUpdatedAndReadBack()
        {
            NewStore();
            // Insert answers the new id as text; a fresh store starts at "1".
            Assert.Equal("1", Folder("a.tsk", "/in").Insert());
            Assert.Equal("2", Folder("b.tsk", "/out").Insert());

            var changed = Folder("c.tsk", "/new");
            changed.Action = FolderActions.File_Deleted;
            changed.IsSubFolder = false;
            changed.Enabled = false;
            // Update on id 1 replaces every field, including Enabled and IsSubFolder, and answers
            // "" on success.
            Assert.Equal("", changed.Update("1"));

            XmlNode node = Nodes("//Trigger[@Id='1']").Single();
            Assert.Equal("Folder", node.Attributes["Type"].Value);
            var read = new FolderTrigger(node);
            Assert.Equal(new object[] { "1", "c.tsk", "/new", FolderActions.File_Deleted, false, false },
                         new object[] { read.Id, read.TaskPath, read.FolderPath, read.Action, read.IsSubFolder, read.Enabled });
            // Updating in place adds no node, so the next id after 1 and 2 is 3.
            Assert.Equal("3", Folder("d.tsk", "/x").Insert());
        }

        [Fact]
        public void HotKeyTrigger_IsStoredUpdatedAndReadBack()
        {
            NewStore();
            var hotKey = new HotKeyTrigger { TaskPath = "a.tsk", Key = "Ctrl+F5", ExePath = "/opt/app.exe", Enabled = true };
            string id = hotKey.Insert();
            hotKey.Key = "Alt+F6";
            hotKey.Enabled = false;
            Assert.Equal("", hotKey.Update(id));

            var read = new HotKeyTrigger(Nodes("//Trigger[@Type='HotKey']").Single());
            Assert.Equal(new object[] { id, "a.tsk", "Alt+F6", "/opt/app.exe", false },
                         new object[] { read.Id, read.TaskPath, read.Key, read.ExePath, read.Enabled });
        }

        [Theory]
        [InlineData("<Triggers />", "1")]
        [InlineData("<Triggers><Trigger Id='9' /><Trigger Id='10' /><Trigger Id='2' /></Triggers>", "11")]
        public void GetNextId_FollowsTheLargestId(string xml, string expected)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            Assert.Equal(expected, TaskXmlStore.GetNextId(doc));
        }

        [Fact]
        public void SelectTaskNodes_FindsByTypeAndByTaskPath()
        {
            NewStore();
            Folder("a.tsk", "/in").Insert();
            new HotKeyTrigger { TaskPath = "a.tsk", Key = "F2", ExePath = "x.exe" }.Insert();
            Folder("b.tsk", "/out").Insert();

            // The expressions readTriggerNodes builds for a type and for a task path.
            Assert.Equal(new[] { "2" }, Nodes("//Trigger[@Type='HotKey']").Select(n => new HotKeyTrigger(n).Id));
            Assert.Equal(new[] { "/in", "/out" }, Nodes("//Trigger[@Type='Folder']").Select(n => new FolderTrigger(n).FolderPath));
            // TaskPath is a child element, not an attribute, and matches ids 1 and 2, which share
            // a.tsk.
            Assert.Equal(new[] { "1", "2" }, Nodes("//Trigger[TaskPath='a.tsk']").Select(n => n.Attributes["Id"].Value));
        }

        [Fact]
        public void RemoveTaskNode_DeletesOnlyThatId()
        {
            NewStore();
            Folder("a.tsk", "/in").Insert();
            Folder("b.tsk", "/out").Insert();

            Assert.Equal("", TaskXmlStore.RemoveTaskNode(ServiceType.Trigger, "1"));
            // Removing an id that isn't there still answers "".
            Assert.Equal("", TaskXmlStore.RemoveTaskNode(ServiceType.Trigger, "7"));
            Assert.Equal(new[] { "b.tsk" }, Nodes("//Trigger").Select(n => new FolderTrigger(n).TaskPath));
        }

        [Fact]
        public void SetNodeValues_EnablesAndDisablesById()
        {
            NewStore();
            Folder("a.tsk", "/in").Insert();
            Folder("b.tsk", "/out").Insert();

            // The unknown id 9 is passed over, and the answer is still "".
            Assert.Equal("", TaskXmlStore.SetNodeValues(new[] { "1", "9" }, false));
            Assert.Equal(new[] { false, true }, Nodes("//Trigger").Select(n => new FolderTrigger(n).Enabled));
            Assert.Equal("", TaskXmlStore.SetNodeValues(new[] { "1" }, true));
            Assert.True(new FolderTrigger(Nodes("//Trigger[@Id='1']").Single()).Enabled);
        }

        [Fact]
        public void Store_AnswersWithoutTouchingTheFile_WhenMissingOrWatchingIsOff()
        {
            // With no file yet, Update answers "File Not Exists" joined straight to the path, with
            // no separator.
            Assert.Equal("File Not Exists" + GlobalMembers.TriggerFilePath, Folder("a.tsk", "/in").Update("1"));
            Assert.Null(TaskXmlStore.SelectTaskNodes("//Trigger"));

            NewStore();
            Folder("a.tsk", "/in").Insert();
            string before = File.ReadAllText(GlobalMembers.TriggerFilePath);
            // With watching off the store answers "0" or null and never writes, which the
            // unchanged file text shows.
            GlobalMembers.IsWatchingEnabled = false;
            Assert.Equal("0", Folder("b.tsk", "/out").Update("1"));
            Assert.Equal("0", TaskXmlStore.RemoveTaskNode(ServiceType.Trigger, "1"));
            Assert.Null(TaskXmlStore.SelectTaskNodes("//Trigger"));
            Assert.Equal(before, File.ReadAllText(GlobalMembers.TriggerFilePath));
        }

        [Fact]
        public void LicensedTriggerClasses_AreRefusedWithoutLicence()
        {
            // The licence check runs in each class's static constructor, so the runtime wraps the
            // LicenseException in a TypeInitializationException.
            var collection = Assert.Throws<TypeInitializationException>(() => new TriggerCollection());
            Assert.IsType<LicenseException>(collection.InnerException);
            var email = Assert.Throws<TypeInitializationException>(() => new EmailTrigger());
            Assert.IsType<LicenseException>(email.InnerException);
        }

        [Fact]
        public void VerifyWindowsLoginCredentials_ChecksTheListedAccounts()
        {
            // Each line of the accounts file is name:domain:password, and the password Secr:3t
            // holds a colon, so only the first two colons may split a line.
            const string variable = "ADVAPI32_ACCOUNTS_FILE";
            string accounts = Path.Combine(_dir, "accounts.txt");
            File.WriteAllText(accounts, "other:" + Environment.UserDomainName + ":x\ntester:" + Environment.UserDomainName + ":Secr:3t\n");
            string saved = Environment.GetEnvironmentVariable(variable);
            Environment.SetEnvironmentVariable(variable, accounts);
            try
            {
                Assert.True(GlobalMembers.VerifyWindowsLoginCredentials("tester", "Secr:3t"));
                // Changing only the case of the password must fail, with the domain given
                // explicitly here.
                Assert.False(GlobalMembers.VerifyWindowsLoginCredentials("tester", "secr:3t", Environment.UserDomainName));
            }
            finally
            {
                // Restored in finally so a failed assertion doesn't leave the variable for other
                // tests.
                Environment.SetEnvironmentVariable(variable, saved);
            }
        }

        [Fact]
        public void CreateTriggerXmlFile_CreatesOnceThenNamesTheExistingFile()
        {
            string path = GlobalMembers.TriggerFilePath;
            NewStore();
            var doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal("ScheduleTriggerParameters", doc.DocumentElement.Name);

            Folder("a.tsk", "/in").Insert();
            string stored = File.ReadAllText(path);
            // A second call leaves the existing file untouched, which the unchanged text shows.
            Assert.Equal("File - " + path, GlobalMembers.CreateTriggerXmlFile(path));
            Assert.Equal(stored, File.ReadAllText(path));
        }

        [Fact]
        public void InitializeLibrary_SetsTheExePathsUnderTheInstallationFolder()
        {
            // InitializeLibrary also resets TriggerFilePath to the application folder, away from
            // the temp folder; Dispose puts it back.
            Assert.Equal("", GlobalMembers.InitializeLibrary(_dir));

            Assert.Contains(GlobalMembers.MainAppExeName, new[] { "REPGUARDScheduleX.exe", "SPALifecycleSearchSchedule.exe" });
            Assert.Equal(Path.Combine(_dir, GlobalMembers.MainAppExeName), GlobalMembers.MainAppPath);
            // The secondary exe adds Lib to the main name: REPGUARDScheduleX.exe gives
            // REPGUARDScheduleXLib.exe.
            Assert.Equal(Path.Combine(_dir, Path.GetFileNameWithoutExtension(GlobalMembers.MainAppExeName) + "Lib.exe"), GlobalMembers.SecondaryAppPath);
            Assert.Equal(Path.Combine(Automation.Common.Routines.GetApplicationPath(), Automation.Common.EnvironmentVariables.TriggerFileName), GlobalMembers.TriggerFilePath);
        }

        [Fact]
        public void WriteEventLogEntry_AppendsALineOnlyWhileLoggingIsOn()
        {
            string log = GlobalMembers.ErrorLogFilePath;
            // Relies on logging being on when the test starts; the second entry, written with
            // logging off, must not appear.
            GlobalMembers.writeEventLogEntry("Method", "first");
            GlobalMembers.bLogErrors = false;
            GlobalMembers.writeEventLogEntry("Method", "second");

            string line = File.ReadAllLines(log).Single();
            Assert.EndsWith(" - Method - first", line);
            // Each line is date and time, " - ", method, " - ", message; the text before the first
            // " - " must parse as a date.
            Assert.True(DateTime.TryParse(line.Substring(0, line.IndexOf(" - ")), out _));
        }
    }
}
