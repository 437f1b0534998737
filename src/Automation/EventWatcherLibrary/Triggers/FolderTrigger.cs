/*
 * Holds a folder trigger's watched path, folder action and subfolder flag, reads them from an XML
 * node, and saves them back through TaskXmlStore as a Folder trigger.
 */
using System;
using System.Collections.Generic;
using TaskStorage;

namespace Automation.EventWatcherLibrary.Triggers
{
    public class FolderTrigger : ITrigger
    {
        public string FolderPath;
        public FolderActions Action;
        public FolderActions PreviousAction;
        public FolderActions CurrentAction;
        public bool IsSubFolder;
        public int WatcherIndex;

        public FolderTrigger()
        {

        }

        /// <summary>
        /// A missing element makes the indexer return null, so InnerText throws. Enum.Parse and
        /// bool.Parse also throw on unrecognised text.
        /// </summary>
        public FolderTrigger(System.Xml.XmlNode node) : base(node)
        {
            FolderPath = node[Attribs.FolderName.ToString()].InnerText;
            Action = (FolderActions)Enum.Parse(typeof(FolderActions), node[Attribs.Action.ToString()].InnerText);
            IsSubFolder = bool.Parse(node[Attribs.IsSubFolder.ToString()].InnerText);
        }

        public override string Insert()
        {
            return TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.Folder.ToString(), GetData());
        }

        public override string Update(string ID)
        {
            return TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, GetData(), TriggerType.Folder);
        }

        /// <summary>
        /// This list fixes what Insert and Update persist: TaskPath and Enabled plus this class's
        /// three fields. PreviousAction, CurrentAction and WatcherIndex are not stored.
        /// </summary>
        private List<Element> GetData()
        {
            List<Element> elements = new List<Element>();

            elements.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            elements.Add(new Element(Attribs.FolderName.ToString(), FolderPath));
            elements.Add(new Element(Attribs.Action.ToString(), Action.ToString()));
            elements.Add(new Element(Attribs.Enabled.ToString(), Enabled.ToString()));
            elements.Add(new Element(Attribs.IsSubFolder.ToString(), IsSubFolder.ToString()));

            return elements;
        }
    }
}
