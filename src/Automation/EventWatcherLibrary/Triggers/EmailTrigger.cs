/*
 * Holds host, port, credentials, SSL flag, action, protocol and polling settings for a trigger,
 * and converts them to and from a stored XML node. The node constructor reads each setting from
 * the child element named by the matching Attribs value, parsing numbers, flags and enums and
 * decrypting the password. BuildElements produces the elements for Insert, which saves a new node
 * through TaskXmlStore, and Update, which passes the given ID. BuildElements does not write
 * PreviousTotal, CurrentTotal or LastRetrievalTime, so these are not saved with the node.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Triggers
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class EmailTrigger:ITrigger
    {
        public string HostName;
        public string UserName;
        public int PortNo;
        public string Password;
        public bool UseSSL;
        public EmailActions Action;
        public int PreviousTotal;
        public int CurrentTotal;
        public Protocol Protocol;
        public string PollMins;
        public DateTime LastRetrievalTime;

        static EmailTrigger()
        {
            LicenseManager.Validate(typeof(EmailTrigger));
        }

        public EmailTrigger()
        { 

        }

        /// <summary>
        /// Reads the trigger back from its stored node; the password is decrypted with the key
        /// BuildElements encrypts it with.
        /// </summary>
        public EmailTrigger(System.Xml.XmlNode node) : base(node)
        {
            // A missing child element makes the indexer return null, so this line throws
            // NullReferenceException. int.Parse, bool.Parse and Enum.Parse throw on malformed
            // text.
            HostName = node[Attribs.HostName.ToString()].InnerText;
            PortNo = int.Parse(node[Attribs.Port.ToString()].InnerText);
            PollMins = node[Attribs.PollMins.ToString()].InnerText;
            UserName = node[Attribs.UserName.ToString()].InnerText;
            Password = new Common.Security.SecurityMethods().DecryptString(node[Attribs.Password.ToString()].InnerText, App.Licensing.StringTable.StringLookup.GetString(12710));
            Action = (EmailActions)Enum.Parse(typeof(EmailActions), node[Attribs.Action.ToString()].InnerText);
            UseSSL = bool.Parse(node[Attribs.UseSSL.ToString()].InnerText);
            Protocol = (Protocol)Enum.Parse(typeof(Protocol), node[Attribs.Protocol.ToString()].InnerText);
        }

        public override string Insert()
        {
            return TaskStorage.TaskXmlStore.SaveTaskNode(ServiceType.Trigger, TriggerType.Email.ToString(), BuildElements());            
        }
        public override string Update(string ID)
        {
            return TaskStorage.TaskXmlStore.UpdateTaskNode(ServiceType.Trigger, ID, BuildElements(), TriggerType.Email);
        }

        /// <summary>
        /// Builds ten elements in a fixed order. TaskPath and Enabled are written here but are not
        /// read by this class's node constructor.
        /// </summary>
        private List<Element> BuildElements()
        {
            List<Element> elementsList = new List<Element>();
            elementsList.Add(new Element(Attribs.HostName.ToString(), HostName));
            // Numbers and flags are written with ToString so the node constructor can parse them
            // back; Action and Protocol are stored by enum name, which Enum.Parse accepts.
            elementsList.Add(new Element(Attribs.Port.ToString(), PortNo.ToString()));
            elementsList.Add(new Element(Attribs.PollMins.ToString(), PollMins));
            elementsList.Add(new Element(Attribs.UserName.ToString(), UserName));

            Automation.Common.Security.SecurityMethods sm = new Common.Security.SecurityMethods();

            // The password is stored only in encrypted form, with its key taken from the string
            // table.
            elementsList.Add(new Element(Attribs.Password.ToString(), sm.EncryptString(Password, App.Licensing.StringTable.StringLookup.GetString(12710))));
            elementsList.Add(new Element(Attribs.Action.ToString(), Action.ToString()));
            elementsList.Add(new Element(Attribs.UseSSL.ToString(),UseSSL.ToString()));
            elementsList.Add(new Element(Attribs.TaskPath.ToString(), TaskPath));
            elementsList.Add(new Element(Attribs.Enabled.ToString(),Enabled.ToString()));
            elementsList.Add(new Element(Attribs.Protocol.ToString(),Protocol.ToString()));
            return elementsList;
        }
    }
}
