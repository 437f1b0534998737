using System;
using System.Collections.Generic;
using System.Management;
using Automation.Common;
using Automation.EventWatcherLibrary.Properties;
using System.ComponentModel;
using TaskStorage;

namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// Serializes the Performance Trigger
    /// </summary>
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class PerformanceTrigger : ITrigger
    {
        /// <summary>
        /// Represents the Performance Trigger
        /// </summary>
        public PerformanceTrigger() { }

        /// <summary>
        /// Reads the trigger back from its stored node.
        /// </summary>
        public PerformanceTrigger(System.Xml.XmlNode node) : base(node)
        {
            DriveName = node[Attribs.DriveName.ToString()].InnerText;
            Value = node[Attribs.Value.ToString()].InnerText;
            Category = (PerformanceCategories)Enum.Parse(typeof(PerformanceCategories), node[Attribs.Category.ToString()].InnerText);
            Action = (PerformaceActions)Enum.Parse(typeof(PerformaceActions), node[Attribs.Action.ToString()].InnerText);
        }

        /// <summary>
        /// Represtents the name of the drive
        /// </summary>
        public string DriveName;

        /// <summary>
        /// Represtens the percent for memery
        /// </summary>
        public string Value;

        /// <summary>
        /// Represents the Performance Action.
        /// </summary>
        public PerformaceActions Action;

        /// <summary>
        /// Represents the Performance Action used in the previous instance of the record.
        /// </summary>
        public PerformaceActions PreviousAction;

        /// <summary>
        /// Represents the Performance Action used in the current instance of the record.
        /// </summary>
        public PerformaceActions CurrentAction;

        /// <summary>
        /// Represents the Performance Category
        /// </summary>
        public PerformanceCategories Category;

        /// <summary>
        /// Add the trigger info to the xml file.
        /// </summary>
        /// <returns>Returns the ID</returns>
        public override string Insert()
        {
            // The type name goes to the store as a separate argument rather than in the list, and
            // the reader compares it against the TriggerType names, so it must match a TriggerType
            // name exactly.
            return TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.Performance.ToString(), BuildElements());
        }

        /// <summary>
        /// Update the trigger info in the xml file.
        /// </summary>
        /// <param name="ID">Represents the ID of the trigger to be updated.</param>
        /// <returns>Returns null if successful, else the error message.</returns>
        public override string Update(string ID)
        {
            // The stored type is passed again on update so the node keeps its Performance type.
            return TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, BuildElements(), TriggerType.Performance);
        }

        /// <summary>
        /// Returns the trigger attributes as an array list.
        /// </summary>
        /// <returns>Returns trigger attributes as an array list.</returns>
        private List<Element> BuildElements()
        {

            // Order of entries follows the order they are added here; Enabled and Action are
            // stored as their ToString text, so renaming an enum member changes what is written.
            List<Element> lstAttribs = new List<Element>();
            lstAttribs.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            lstAttribs.Add(new Element(Attribs.DriveName.ToString(), DriveName));
            lstAttribs.Add(new Element(Attribs.Value.ToString(), Value));
            // Category and Action are written as enum names; a stored name that no longer exists
            // will not parse back into the enum.
            lstAttribs.Add(new Element(Attribs.Category.ToString(), Category.ToString()));
            lstAttribs.Add(new Element(Attribs.Action.ToString(), this.Action.ToString()));
            lstAttribs.Add(new Element(Attribs.Enabled.ToString(), Enabled.ToString()));

            return lstAttribs;
        }

        static PerformanceTrigger()
        {
            LicenseManager.Validate(typeof(PerformanceTrigger));
        }
    }
}
