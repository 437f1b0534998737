using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Diagnostics;
using Automation.Common;
using Automation.EventWatcherLibrary.Properties;
using System.ComponentModel;
using TaskStorage;

namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// Manages the stored Triggers
    /// </summary>
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class TriggerCollection
    {
        /// <summary>
        /// Adds a Trigger to the file.
        /// </summary>
        /// <param name="trigger">Represents the Trigger to be added.</param>
        /// <returns>Returns the Index.</returns>
        public string Add(ITrigger trigger)
        {
            // The trigger writes itself, so the store ID and any error text come from the
            // trigger's own Insert.
            return trigger.Insert();
        }

        /// <summary>
        /// Editis a Trigger to the file.
        /// </summary>
        /// <param name="editID">Represents the ID of the Trigger to be edited.</param>
        /// <param name="trigger">Represents the Trigger to be edited.</param>
        /// <returns>Returns error message.</returns>
        public string Edit(string editID, ITrigger trigger)
        {
            return trigger.Update(editID);
        }

        /// <summary>
        /// Deletes a Trigger from the file. 
        /// </summary>
        /// <param name="deleteID">Represents the ID of the Trigger to be deleted.</param>
        /// <returns>Returns error message.</returns>
        public string Delete(string deleteID)
        {
            return TaskXmlStore.RemoveTaskNode(ServiceType.Trigger, deleteID);
        }

        /// <summary>
        /// Returns Triggers from the file.
        /// </summary>
        /// <returns>Returns Triggers from the file.</returns>
        public ITrigger[] GetCollection()
        {
            // Passing Window with isType true means the type given here is ignored; each node's
            // own type attribute picks the class.
            return readTriggerNodes(TriggerType.Window, true, string.Empty);
        }

        /// <summary>
        /// Returns Triggers from the file.
        /// </summary>
        /// <param name="triggerType">Represents the type of Trigger.</param>
        /// <returns>Returns the Triggers of the specified server. </returns>
        public ITrigger[] GetCollection(TriggerType triggerType)
        {
            return readTriggerNodes(triggerType, false, string.Empty);
        }

        /// <summary>
        /// Returns Triggers from the file.
        /// </summary>
        /// <param name="triggerType">Represents the type of Trigger.</param>
        /// <param name="TaskFilePath">Represents the path of the task file.</param>
        /// <returns>Returns the Triggers of the specified server. </returns>
        public ITrigger[] GetCollection(TriggerType triggerType, string TaskFilePath)
        {
            return readTriggerNodes(triggerType, false, TaskFilePath);
        }

        /// <summary>
        /// Returns Triggers from the file.
        /// </summary>
        /// <param name="TaskFilePath">Represents the path of the task file.</param>
        /// <returns>Returns the Triggers of the specified server. </returns>
        public ITrigger[] GetCollection(string TaskFilePath)
        {
            return readTriggerNodes(TriggerType.Window, true, TaskFilePath);
        }

        /// <summary>
        /// Sets the enabled value on every given ID in a single call; the result is whatever text
        /// the store returns.
        /// </summary>
        public string ChangeEnableStatus(string[] triggerIDs, bool status)
        {
            return TaskXmlStore.SetNodeValues(triggerIDs, status);
        }

        /// <summary>
        /// Returns Triggers from the file.
        /// </summary>
        /// <param name="TriggerType">Represents the type of Trigger.</param>
        /// <param name="isType">Indicates whether the type is read from each node.</param>
        /// <param name="TaskFilePath">Represents the path of the task file.</param>
        /// <returns>Returns the Triggers of the specified server.</returns>
        private ITrigger[] readTriggerNodes(TriggerType TriggerType, bool isType, string TaskFilePath)
        {
            XmlNodeList lstNodes;
            string filePathExp = "";

            if (isType)
            {
                // No path means every trigger node; with a path the filter goes into the XPath,
                // quoted by getInXML.
                if (string.IsNullOrEmpty(TaskFilePath))
                {
                    filePathExp = "//" + ServiceType.Trigger;
                }
                else
                {
                    filePathExp = "//" + ServiceType.Trigger + "[" + Attribs.TaskPath + "=" + getInXML(TaskFilePath) + "]";
                }
            }
            else
            {
                // Filtering by type ignores TaskFilePath in the XPath; the path is matched
                // case-insensitively in the loop below.
                filePathExp = "//" + ServiceType.Trigger + "[@" + Attribs.Type + "='" + TriggerType.ToString() + "']";
            }

            lstNodes = TaskXmlStore.SelectTaskNodes(filePathExp);

            // A null node list gives null, not an empty array, so callers must check both.
            if (lstNodes != null)
            {
                List<ITrigger> lstTriggers = new List<ITrigger>();

                foreach (XmlNode node in lstNodes)
                {
                    // Enum.Parse throws if a node has no type attribute or holds a name that is
                    // not a TriggerType.
                    if (isType)
                        TriggerType = (TriggerType)Enum.Parse(typeof(TriggerType), node.Attributes[Attribs.Type.ToString()].InnerText);

                    // Nodes with no task path child are always kept, whatever path was asked for.
                    if (TaskFilePath.Equals(string.Empty) || node[Attribs.TaskPath.ToString()] == null || node[Attribs.TaskPath.ToString()].InnerText.ToLower().Equals(TaskFilePath.ToLower()))
                    {
                        // Types with no case here, such as those added later, are skipped without
                        // error.
                        switch (TriggerType)
                        {
                            case TriggerType.Email: lstTriggers.Add(new EmailTrigger(node)); break;
                            case TriggerType.File: lstTriggers.Add(new FileTrigger(node)); break;
                            case TriggerType.Folder: lstTriggers.Add(new FolderTrigger(node)); break;
                            case TriggerType.Performance: lstTriggers.Add(new PerformanceTrigger(node)); break;
                            case TriggerType.Process: lstTriggers.Add(new ProcessTrigger(node)); break;
                            case TriggerType.Service: lstTriggers.Add(new ServiceTrigger(node)); break;
                            case TriggerType.Window: lstTriggers.Add(new WindowTrigger(node)); break;
                            case TriggerType.HotKey: lstTriggers.Add(new HotKeyTrigger(node)); break;
                        }
                    }
                }
                return lstTriggers.ToArray();
            }
            else
                return null;
        }

        /// <summary>
        /// Escapes the special caharacters with the given string.
        /// </summary>
        /// <param name="value">Represents the Index.</param>
        /// <returns>Returns the filepath prepared for query.</returns>
        private string getInXML(string value)
        {
            // XPath 1.0 literals cannot escape quotes, so a value holding an apostrophe is split
            // on it and rejoined with concat, the apostrophe put back between the parts: for
            // "a'b" this builds concat("a","'","b").
            try
            {
                string strEscapedValue = "";

                if (value.Contains('\''))
                {
                    string[] strArrSplits = value.Split('\'');

                    foreach (string strSplit in strArrSplits)
                    {
                        if (strEscapedValue != "")
                            strEscapedValue += ",\"'\",";

                        strEscapedValue += "\"" + strSplit + "\"";
                    }

                    strEscapedValue = "concat(" + strEscapedValue + ")";
                    value = strEscapedValue;
                }
                else
                {
                    // With no apostrophe, the value is simply wrapped in single quotes.
                    value = "'" + value + "'";
                }
            }
            catch (Exception ex) { Log.Write(Log.Modules.Service, Log.LogTypes.Error, "Exception on getInXML", string.Empty, ex); value = "'" + value + "'"; }

            return value;
        }

        /// <summary>
        /// Updates the trigger task path	
        /// </summary>
        /// <param name="taskFilePath">Represents the path of the task file.</param>
        /// <param name="oldPath">Represents the old path.</param>
        /// <param name="newPath">Represents the new path.</param>
        /// <returns>Returns an empty string if successful, else the error message.</returns>
        public string UpdateTriggerTaskPath(string taskFilePath, string oldPath, string newPath)
        {
            try
            {
                // Lists only these trigger types; hotkey triggers are not visited.
                string[] arryTriggerType = { "File", "Folder", "Email", "Performance", "Process", "Service", "Window" };

                XmlDocument xdoc = new XmlDocument();
                int i = 0, j = 0, k = 0;
                XmlNodeList nodeList;

                // The trigger stream is opened by this load and closed in finally whether the save
                // succeeds or fails.
                xdoc.Load(GlobalMembers.OpenTriggerFile());

                i = 0;

                while (!(i > arryTriggerType.Length - 1))
                {
                    nodeList = xdoc.DocumentElement.SelectNodes("//" + ServiceType.Trigger + "[@" + Attribs.Type + "='" + arryTriggerType[i] + "' and " + Attribs.TaskPath + "=" + getInXML(taskFilePath) + "]");

                    j = 0;

                    while (!(j > nodeList.Count - 1))
                    {
                        k = 0;

                        while (!(k > nodeList[j].ChildNodes.Count - 1))
                        {
                            if ((nodeList[j].ChildNodes[k].Name == Attribs.TaskPath.ToString()))
                            {
                                // Each trigger of the listed types whose task path is taskFilePath
                                // gets it with the old prefix replaced; other triggers keep theirs.
                                // Only the first TaskPath child per node is changed.
                                nodeList[j].ChildNodes[k].InnerText = GlobalMembers.ReplacePathPrefix(taskFilePath, oldPath, newPath);
                                break;
                            }
                            k++;
                        }
                        j++;
                    }

                    i++;
                }
                xdoc.Save(GlobalMembers.TriggerFilePath);
                return "";
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Service, Log.LogTypes.Error, "Exception on UpdateTriggerTaskPath", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.CloseTriggerFile();
                GlobalMembers.ReleaseFileLock();
            }
        }

        /// <summary>
        /// Updates the trigger task path to the specified node.
        /// </summary>
        /// <param name="oldTaskPath">Represents the old task path.</param>
        /// <param name="newTaskPath">Represents the new task path.</param>
        /// <returns>Returns an empty string if successful, else the error message.</returns>
        public string UpdateTriggersForTaskPath(string oldTaskPath, string newTaskPath)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(GlobalMembers.OpenTriggerFile());

                // The old path sits inside double quotes in the XPath, so a path containing a
                // double quote breaks the query and the error text is returned.
                XmlNodeList nodes = xDoc.SelectNodes("//" + ServiceType.Trigger + "[" + Attribs.TaskPath + "=\"" + oldTaskPath + "\"]");
                foreach (XmlNode node in nodes) node[Attribs.TaskPath.ToString()].InnerText = newTaskPath;
                
                xDoc.Save(GlobalMembers.TriggerFilePath);
                return "";
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Service, Log.LogTypes.Error, "Exception on UpdateTriggersForTaskPath", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.CloseTriggerFile();
                GlobalMembers.ReleaseFileLock();
            }
        }

        /// <summary>
        /// Removes the unused triggers from the trigger store
        /// </summary>
        /// <returns>Returns an empty string if successful, else the error message.</returns>
        public string RemoveUnusedTriggers()
        {
            try
            {
            XmlDocument xDoc = new XmlDocument();

            xDoc.Load(GlobalMembers.OpenTriggerFile());

            XmlNodeList nodes = xDoc.SelectNodes("//" + ServiceType.Trigger);

            // Walks backwards so removing nodes does not shift the ones still to check.
            for (int i = nodes.Count - 1; !(i < 0); i--)
            {
                // Removal goes through DocumentElement, so it only works for trigger nodes that
                // are its direct children; a node missing the task path child throws and the whole
                // cleanup is abandoned unsaved.
                if (!File.Exists(nodes[i][Attribs.TaskPath.ToString()].InnerText))
                    xDoc.DocumentElement.RemoveChild(nodes[i]);
            }
                // Save is reached only if every node was checked without error.
                xDoc.Save(GlobalMembers.TriggerFilePath);
                return "";
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Service, Log.LogTypes.Error, "Exception on RemoveUnusedTriggers", string.Empty, ex);
                GlobalMembers.writeEventLogEntry((new StackFrame()).GetMethod().Name, ex.Message);
                return ex.Message;
            }
            finally
            {
                GlobalMembers.CloseTriggerFile();
                GlobalMembers.ReleaseFileLock();
            }
        }

        static TriggerCollection()
        {
            LicenseManager.Validate(typeof(TriggerCollection));
        }
    }
}
