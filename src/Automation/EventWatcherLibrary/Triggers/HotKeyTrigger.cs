/*
 * Keeps a hotkey trigger's key and exe path, loads them from a stored trigger node, and writes
 * them back through TaskXmlStore as HotKey trigger data. Insert and Update both send the element
 * list built by GetData.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TaskStorage;

namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// A hotkey that runs its task through the exe at ExePath; stored as a task node in TaskXmlStore.
    /// </summary>
    public class HotKeyTrigger : ITrigger
    {
        public string Key;
        public string ExePath;

        public HotKeyTrigger()
        {

        }

        /// <summary>
        /// Reads the Key and ExePath child elements by their Attribs names; the XmlNode indexer
        /// gives null for a missing element, so a node without one makes this throw.
        /// </summary>
        public HotKeyTrigger(XmlNode node) : base(node)
        {
            Key = node[Attribs.Key.ToString()].InnerText;
            ExePath = node[Attribs.ExePath.ToString()].InnerText;
        }

        public override string Insert()
        {
            return TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.HotKey.ToString(), GetData());
        }

        /// <summary>
        /// ID selects the stored node to replace; the HotKey type is passed along with the new
        /// data.
        /// </summary>
        public override string Update(string ID)
        {
            return TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, GetData(), TriggerType.HotKey);
        }

        private List<Element> GetData()
        {
            List<Element> elements = new List<Element>();

            // The elements are added in this order: TaskPath, Key, ExePath, Enabled.
            elements.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            elements.Add(new Element(Attribs.Key.ToString(), Key));
            elements.Add(new Element(Attribs.ExePath.ToString(), ExePath));
            elements.Add(new Element(Attribs.Enabled.ToString(), Enabled.ToString()));

            return elements;
        }
    }
}
