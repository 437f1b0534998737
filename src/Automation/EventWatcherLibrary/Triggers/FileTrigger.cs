/*
 * Holds a file path and a FileActions value for a trigger and stores them as XML. The node
 * constructor reads FilePath and Action back from the child elements named by Attribs.
 * BuildElements writes TaskPath, FilePath, Action and Enabled for Insert, which saves a new node,
 * and for Update, which passes the given ID to TaskXmlStore. PreviousAction, CurrentAction and
 * WatcherIndex are not written, so they are not saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Triggers
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class FileTrigger:ITrigger
    {
        public string FilePath;
        public FileActions Action;
        public FileActions PreviousAction;
        public FileActions CurrentAction;
        public int WatcherIndex;

        static FileTrigger()
        {
            LicenseManager.Validate(typeof(FileTrigger));
        }

        public FileTrigger()
        { 
            
        }

        public FileTrigger(System.Xml.XmlNode node) : base(node)
        {
            // A missing element throws NullReferenceException, and Enum.Parse throws
            // ArgumentException for a name FileActions lacks.
            FilePath = node[Attribs.FilePath.ToString()].InnerText;
            Action = (FileActions)Enum.Parse(typeof(FileActions), node[Attribs.Action.ToString()].InnerText);
        }
        
        public override string Insert()
        {
            return TaskStorage.TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.File.ToString(), BuildElements());
        
        }
        public override string Update(string ID)
        {
            return TaskStorage.TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, BuildElements(), TriggerType.File);
            
        }

        private List<Element> BuildElements()
        {
            List<Element> elementsList = new List<Element>();
            elementsList.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            elementsList.Add(new Element(Attribs.FilePath.ToString(), FilePath));                        
            // The action is stored by enum name so the node constructor's Enum.Parse can read it
            // back.
            elementsList.Add(new Element(Attribs.Action.ToString(), Action.ToString()));
            elementsList.Add(new Element(Attribs.Enabled.ToString(), Enabled.ToString()));
            return elementsList;
        }
        
    }
}
