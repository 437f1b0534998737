/*
 * Holds a process name and an Actions value for a trigger and stores them as XML. The node
 * constructor reads ProcessName and Action from the child elements named by Attribs. BuildElements
 * writes TaskPath, ProcessName, Action and Enabled for Insert, which saves a new node, and for
 * Update, which passes the given ID to TaskXmlStore. PreviousAction, CurrentAction and both
 * process counts are not written, so they are not saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Triggers
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class ProcessTrigger : ITrigger
    {
        public string ProcessName;
        public Actions Action;
        public Actions PreviousAction;
        public Actions CurrentAction;
        public int PreviousProcessCount;
        public int CurrentProcessCount;

        static ProcessTrigger()
        {
            LicenseManager.Validate(typeof(ProcessTrigger));
        }

        public ProcessTrigger()
        { 

        }

        public ProcessTrigger(System.Xml.XmlNode node) : base(node)
        {
            // A missing element throws NullReferenceException, and Enum.Parse throws
            // ArgumentException for a name Actions lacks.
            ProcessName = node[Attribs.ProcessName.ToString()].InnerText;
            Action = (Actions)Enum.Parse(typeof(Actions), node[Attribs.Action.ToString()].InnerText);
        }

        public override string Insert()
        {
            return TaskStorage.TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.Process.ToString(), BuildElements());
        }
        public override string Update(string ID)
        {
               return TaskStorage.TaskXmlStore.UpdateTaskNode(ServiceType.Trigger,ID,BuildElements(),TriggerType.Process);
        }

        private List<Element> BuildElements()
        {
            List<Element> elementsList = new List<Element>();
            elementsList.Add(new Element(Attribs.TaskPath.ToString(),TaskPath));
            elementsList.Add(new Element(Attribs.ProcessName.ToString(),ProcessName));
            // The action is stored by enum name so the node constructor's Enum.Parse can read it
            // back.
            elementsList.Add(new Element(Attribs.Action.ToString(),Action.ToString()));
            elementsList.Add(new Element(Attribs.Enabled.ToString(),Enabled.ToString()));
            return elementsList;
        }
    }
}
