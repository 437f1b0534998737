using System;
using System.Collections.Generic;
using Automation.Common;
using System.ComponentModel;
using TaskStorage;

namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// Serializes the Service Trigger
    /// </summary>
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class ServiceTrigger : ITrigger
    {
        /// <summary>
        /// Represents the Service Trigger.
        /// </summary>
        public ServiceTrigger() { }

        /// <summary>
        /// Reads the trigger back from its stored node.
        /// </summary>
        public ServiceTrigger(System.Xml.XmlNode node) : base(node)
        {
            ServiceName = node[Attribs.ServiceName.ToString()].InnerText;
            DisplayName = node[Attribs.DisplayName.ToString()].InnerText;
            Action = (ServiceActions)Enum.Parse(typeof(ServiceActions), node[Attribs.Action.ToString()].InnerText);
        }

        /// <summary>
        /// Represents the name of the service.
        /// </summary>
        public string ServiceName = string.Empty;

        /// <summary>
        /// Represents the Serviceaction.
        /// </summary>
        public ServiceActions Action;

        /// <summary>
        /// Represents the Serviceaction used in the previous instance of the record.
        /// </summary>
        public ServiceActions PreviousAction;

        /// <summary>
        /// Represents the Serviceaction used in the current instance of the record.
        /// </summary>
        public ServiceActions CurrentAction;

        /// <summary>
        /// DisplayName of the Serveice
        /// </summary>
        public string DisplayName = string.Empty;

        /// <summary>
        /// Add the trigger info to the xml file.
        /// </summary>
        /// <returns>Returns the ID</returns>
        public override string Insert()
        {
            // The type name written here must match a TriggerType name for readTriggerNodes to
            // build a ServiceTrigger again.
            return TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.Service.ToString(), BuildElements());
        }

        /// <summary>
        /// Update the trigger info in the xml file.
        /// </summary>
        /// <param name="ID">Represents the ID of the trigger to be updated.</param>
        /// <returns>Returns null if successful, else the error message.</returns>
        public override string Update(string ID)
        {
            // Passing Service keeps the stored node's type on update.
            return TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, BuildElements(), TriggerType.Service);
        }

        /// <summary>
        /// Returns the trigger attributes as an array list.
        /// </summary>
        /// <returns>Returns trigger attributes as an array list.</returns>
        private List<Element> BuildElements()
        {

            // Both the service name and the display name are stored; either may be an empty
            // string.
            List<Element> lstAttribs = new List<Element>();
            lstAttribs.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            lstAttribs.Add(new Element(Attribs.ServiceName.ToString(), ServiceName));
            lstAttribs.Add(new Element(Attribs.DisplayName.ToString(), DisplayName));
            // Action is stored as its enum name, so renaming a ServiceActions member leaves old
            // entries unparseable.
            lstAttribs.Add(new Element(Attribs.Action.ToString(), this.Action.ToString()));
            lstAttribs.Add(new Element(Attribs.Enabled.ToString(), Enabled.ToString()));

            return lstAttribs;
        }

        /// <summary>
        /// Failed validation makes every use of the type throw a type initializer error.
        /// </summary>
        static ServiceTrigger()
        {
            LicenseManager.Validate(typeof(ServiceTrigger));
        }
    }
}
