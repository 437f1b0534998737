namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// Base for stored triggers; subclasses write themselves through Insert, and Update takes the
    /// Id of the entry to replace.
    /// </summary>
    public abstract class ITrigger
    {
        private string _id;
        private string _taskPath;
        private bool _enabled;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string TaskPath
        {
            get { return _taskPath; }
            set { _taskPath = value; }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public abstract string Insert();
        public abstract string Update(string ID);
    }
}
