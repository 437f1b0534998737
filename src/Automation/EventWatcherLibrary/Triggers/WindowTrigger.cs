using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Mail;
using System.Windows;
using System.Windows.Forms;
using Automation.Common;
using Automation.EventWatcherLibrary.Properties;
using TaskStorage;

namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// Serializes the Window Trigger
    /// </summary>
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class WindowTrigger : ITrigger
    {
        /// <summary>
        /// Represents the Window Trigger.
        /// </summary>
        public WindowTrigger() { }

        /// <summary>
        /// Reads the trigger back from its stored node.
        /// </summary>
        public WindowTrigger(System.Xml.XmlNode node) : base(node)
        {
            WindowTitle = node[Attribs.Title.ToString()].InnerText;
            Action = (Actions)Enum.Parse(typeof(Actions), node[Attribs.Action.ToString()].InnerText);
        }

        /// <summary>
        /// Represents the title of the active windows.
        /// </summary>
        public string WindowTitle = string.Empty;

        /// <summary>
        /// Represents the Actions.
        /// </summary>
        public Actions Action;

        /// <summary>
        /// Represents the Actions used in the previous instance of the record.
        /// </summary>
        public Actions PreviousAction;

        /// <summary>
        /// Represents the Actions used in the current instance of the record.
        /// </summary>
        public Actions CurrentAction;

        /// <summary>
        ///  Represents the Previous Window Instance Count used in the previous instance of the record.
        /// </summary>
        public int PreviousInstanceCount = 0;

        /// <summary>
        ///  Represents the Previous Window Instance Count used in the current instance of the record.
        /// </summary>
        public int CurrentInstanceCount = 0;

        /// <summary>
        /// Add the trigger info to the xml file.
        /// </summary>
        /// <returns>Returns the ID</returns>
        public override string Insert()
        {
            // The Window type name is what readTriggerNodes parses back to pick WindowTrigger.
            return TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.Window.ToString(), BuildElements());
        }

        /// <summary>
        /// Update the trigger info in the xml file.
        /// </summary>
        /// <param name="ID">Represents the ID of the trigger to be updated.</param>
        /// <returns>Returns null if successful, else the error message.</returns>
        public override string Update(string ID)
        {
            // Passing Window keeps the node's type on update.
            return TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, BuildElements(), TriggerType.Window);
        }

        /// <summary>
        /// Returns the trigger attributes as an array list.
        /// </summary>
        /// <returns>Returns trigger attributes as an array list.</returns>
        private List<Element> BuildElements()
        {

            // Only the title, action, path and enabled value are stored; the previous and current
            // action and instance counts are kept only in memory.
            List<Element> lstAttribs = new List<Element>();
            lstAttribs.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            // The title may be an empty string, since that is its default.
            lstAttribs.Add(new Element(Attribs.Title.ToString(), WindowTitle));
            lstAttribs.Add(new Element(Attribs.Action.ToString(), Action.ToString()));
            lstAttribs.Add(new Element(Attribs.Enabled.ToString(), Enabled.ToString()));

            return lstAttribs;
        }

        /// <summary>
        /// The license check runs once per type; a failure makes the type unusable for the rest of
        /// the process.
        /// </summary>
        static WindowTrigger()
        {
            LicenseManager.Validate(typeof(WindowTrigger));
        }
    }
}
