using System;
using System.IO;
using Automation.Common;
using Automation.EventWatcherLibrary;
using Automation.EventWatcherLibrary.Triggers;

/// <summary>
/// A host program's part, and no more: initialise the library for a folder, create the trigger
/// file, store two folder triggers, and ask a licensed class for its list.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
        Directory.CreateDirectory(folder);

        Console.WriteLine("InitializeLibrary: \"" + GlobalMembers.InitializeLibrary(folder) + "\"");

        string triggerFile = Path.Combine(Routines.GetApplicationPath(), EnvironmentVariables.TriggerFileName);
        Console.WriteLine("CreateTriggerXmlFile: \"" + GlobalMembers.CreateTriggerXmlFile(triggerFile) + "\"");

        foreach (FolderActions action in new[] { FolderActions.File_Created, FolderActions.File_Deleted })
        {
            var trigger = new FolderTrigger { FolderPath = folder, Action = action, Enabled = true, TaskPath = Path.Combine(folder, "Example.tsk") };
            Console.WriteLine("Folder trigger (" + action + ") stored with id " + trigger.Insert());
        }

        try
        {
            ITrigger[] triggers = new TriggerCollection().GetCollection();
            Console.WriteLine("TriggerCollection lists " + triggers.Length + " triggers");
        }
        catch (TypeInitializationException ex)
        {
            Console.WriteLine("TriggerCollection: " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message);
        }
    }
}
