/*
 * Abstract base for triggers that keeps an Id, a task path and an enabled flag. Subclasses supply
 * Insert and Update, which each return a string.
 */
namespace Automation.EventWatcherLibrary.Triggers
{
    public abstract class ITrigger
    {
        private string _id;
        private string _taskPath;
        private bool _enabled;

        protected ITrigger() { }

        /// <summary>
        /// Reads back a stored node: the Id attribute and the TaskPath and Enabled elements.
        /// </summary>
        protected ITrigger(System.Xml.XmlNode node)
        {
            _id = node.Attributes["Id"].Value;
            _taskPath = node[Attribs.TaskPath.ToString()].InnerText;
            // bool.Parse accepts only "True" or "False", ignoring case, and throws on any other
            // text. A missing TaskPath or Enabled element or Id attribute makes the indexer return
            // null, so this constructor throws.
            _enabled = bool.Parse(node[Attribs.Enabled.ToString()].InnerText);
        }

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
