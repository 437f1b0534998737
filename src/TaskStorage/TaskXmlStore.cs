/*
 * Stores trigger entries in one XML file at GlobalMembers.TriggerFilePath. Each call loads the
 * whole file, changes or queries it, and saves it back. SaveTaskNode appends an entry with an Id
 * from GetNextId, UpdateTaskNode replaces an entry under the same Id, RemoveTaskNode deletes one,
 * SetNodeValues sets Enabled text, SelectTaskNodes runs an XPath query, and LaunchFile starts a
 * process. Most methods return an empty string on success and the exception message on failure.
 * UpdateTaskNode, RemoveTaskNode, SelectTaskNodes and LaunchFile stop early when watching is
 * disabled. Every method except LaunchFile calls SetTriggersFileChanged in a finally block, so it
 * runs even on early returns and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Automation.Common;
using Automation.EventWatcherLibrary;
using Automation.EventWatcherLibrary.Triggers;

namespace TaskStorage
{
    static class TaskXmlStore
    {
        #region Event-Watcher related methods

        /// <summary>
        /// Returns the new Id, "0" for a null list, or the exception message. This method does not
        /// check IsWatchingEnabled itself, but in that state GetNextId gives "1".
        /// </summary>
        internal static string SaveTaskNode(ServiceType serviceType, string triggerType, List<Element> elements)
        {
            try
            {
                if (elements == null)
                    return "0";

                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                XmlElement parentXML;
                XmlDeclaration xmldecl = null;
                if (!File.Exists(GlobalMembers.TriggerFilePath))
                {
                    xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                    // A new file gets a root named after the service type plus "s", for example
                    // Trigger gives Triggers.
                    parentXML = doc.CreateElement(serviceType.ToString() + 's');
                }
                else
                {
                    doc.Load(GlobalMembers.TriggerFilePath);
                    parentXML = doc.DocumentElement;
                }

                XmlNode taskNode = doc.CreateNode(XmlNodeType.Element, serviceType.ToString(), null);
                XmlAttribute idAttribute = doc.CreateAttribute("Id");
                // The Id is computed before the new entry is added, from Trigger entries only.
                string newId = GetNextId(doc);
                idAttribute.Value = newId;
                taskNode.Attributes.Append(idAttribute);

                XmlAttribute taskAttr = doc.CreateAttribute("Type");
                taskAttr.Value = triggerType;
                taskNode.Attributes.Append(taskAttr);

                foreach (Element elem in elements)
                {
                    // Any element named id, in any case, is dropped so the Id attribute is the
                    // only Id.
                    if (elem.Name.ToLower().Equals("id"))
                        continue;

                    XmlNode newElem = doc.CreateNode(XmlNodeType.Element, elem.Name, string.Empty);
                    newElem.InnerText = elem.Value;
                    taskNode.AppendChild(newElem);
                }

                parentXML.AppendChild(taskNode);
                // For a new document this makes the root the document element. For a loaded one
                // the root is already in the tree, and AppendChild moves it back to the same
                // place.
                doc.AppendChild(parentXML);
                // The file is still missing at this point on the first save, so the declaration is
                // placed before the new root.
                if (!File.Exists(GlobalMembers.TriggerFilePath))
                {
                    doc.InsertBefore(xmldecl, doc.DocumentElement);
                }
                doc.Save(GlobalMembers.TriggerFilePath);
                return newId;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error adding task node", string.Empty, ex);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.SetTriggersFileChanged();
            }
        }

        /// <summary>
        /// Returns "1" when watching is off, "0" when doc or its root is null or on error;
        /// otherwise the largest Id plus one, or "1" when there is none.
        /// </summary>
        internal static string GetNextId(XmlDocument doc)
        {
            try
            {
                if (!GlobalMembers.IsWatchingEnabled)
                    return "1";
                if ((doc != null) && (doc.DocumentElement != null))
                {
                    int maxId = 1;
                    // Picks the Id attribute for which no Trigger Id is numerically greater, which
                    // is the maximum. For example, Ids 1, 4 and 2 select 4, giving "5". If the
                    // selected value is not an integer, Convert throws and the method returns "0".
                    XmlNode maxNode = doc.SelectSingleNode("//Trigger/@Id[not(. < //Trigger/@Id)]");
                    if (maxNode != null)
                        maxId = Convert.ToInt32(maxNode.Value) + 1;
                    return maxId.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error getting next id", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
            }
            return "0";
        }

        internal static string UpdateTaskNode(ServiceType serviceType, string taskId, List<Element> elements, TriggerType triggerType)
        {
            try
            {
                if (!GlobalMembers.IsWatchingEnabled)
                    return "0";

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // The path is appended to the message with no separator.
                if (!File.Exists(GlobalMembers.TriggerFilePath))
                    return "File Not Exists" + GlobalMembers.TriggerFilePath;
                doc.Load(GlobalMembers.TriggerFilePath);
                XmlElement parentXML = doc.DocumentElement;

                XmlNode childNode = parentXML.SelectSingleNode("//" + serviceType.ToString() + "[@Id='" + taskId + "']");

                // If no entry matches, a new one is still appended with the given Id, so an update
                // also acts as an insert.
                if (childNode != null)
                    doc.DocumentElement.RemoveChild(childNode);

                XmlNode newTaskNode = doc.CreateNode(XmlNodeType.Element, serviceType.ToString(), null);
                XmlAttribute idAttr = doc.CreateAttribute("Id");
                idAttr.Value = taskId;
                newTaskNode.Attributes.Append(idAttr);

                XmlAttribute triggerTypeAttr = doc.CreateAttribute("Type");
                triggerTypeAttr.Value = triggerType.ToString();
                newTaskNode.Attributes.Append(triggerTypeAttr);

                foreach (Element element in elements)
                {
                    if (element.Name.ToLower().Equals("id"))
                        continue;
                    XmlNode newElem = doc.CreateNode(XmlNodeType.Element, element.Name, string.Empty);
                    newElem.InnerText = element.Value;
                    newTaskNode.AppendChild(newElem);
                }

                // The rebuilt entry goes at the end of the root, so updating moves an entry after
                // its siblings.
                doc.DocumentElement.AppendChild(newTaskNode);
                doc.Save(GlobalMembers.TriggerFilePath);
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error updating task node", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.SetTriggersFileChanged();
            }
        }

        internal static string RemoveTaskNode(ServiceType serviceType, string taskId)
        {
            try
            {
                if (!GlobalMembers.IsWatchingEnabled)
                    return "0";
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // There is no existence check here: a missing file throws, and the exception
                // message is returned.
                doc.Load(GlobalMembers.TriggerFilePath);
                XmlElement parentXML = doc.DocumentElement;

                XmlNode taskNode = parentXML.SelectSingleNode("//" + serviceType.ToString() + "[@Id='" + taskId + "']");
                // An Id with no match also returns an empty string, the same as a removal.
                if (taskNode != null)
                {
                    doc.DocumentElement.RemoveChild(taskNode);
                    doc.Save(GlobalMembers.TriggerFilePath);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error removing task node", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.SetTriggersFileChanged();
            }
        }

        /// <summary>
        /// Enabled is only written on entries that already have an Enabled child; Ids with no
        /// match are skipped without error.
        /// </summary>
        internal static string SetNodeValues(string[] triggerIds, bool enabled)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GlobalMembers.TriggerFilePath);
                for (int c = 0; c < triggerIds.Length; c++)
                {
                    XmlNode taskNode = doc.DocumentElement.SelectSingleNode("//Trigger[@Id='" + triggerIds[c] + "']");
                    if (taskNode != null && taskNode["Enabled"] != null)
                        taskNode["Enabled"].InnerText = (enabled).ToString();
                }
                // The file is saved even when no Id matched.
                doc.Save(GlobalMembers.TriggerFilePath);
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error setting node values", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.SetTriggersFileChanged();
            }
        }

        /// <summary>
        /// Returns null when watching is off, when the file is missing, or on error, so callers
        /// cannot tell these apart. The nodes belong to a document kept nowhere else, so editing
        /// them does not change the file.
        /// </summary>
        internal static XmlNodeList SelectTaskNodes(string xpath)
        {
            try
            {
                if (!GlobalMembers.IsWatchingEnabled)
                    return null;
                if (!File.Exists(GlobalMembers.TriggerFilePath))
                    return null;

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GlobalMembers.TriggerFilePath);
                return doc.DocumentElement.SelectNodes(xpath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error selecting task nodes", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return null;
            }
            finally
            {
                // This read-only query also marks the triggers file as changed.
                GlobalMembers.SetTriggersFileChanged();
            }
        }

        /// <summary>
        /// Returns "" once the process is started, without waiting for it. Returns "0" when
        /// watching is off, and otherwise a fixed message for an empty or missing path, or the
        /// exception message.
        /// </summary>
        static internal string LaunchFile(string filePath)
        {
            try
            {
                if (!GlobalMembers.IsWatchingEnabled)
                    return "0";
                if (!string.IsNullOrEmpty(filePath))
                {
                    if (File.Exists(filePath))
                    {
                        System.Diagnostics.Process.Start(filePath);
                        return "";
                    }
                    return "Script File not found";
                }
                else
                    return "Script File path is empty";
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.SCHEDULER, Log.LogTypes.Error, "Error launching file", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
        }

        #endregion
    }
}
