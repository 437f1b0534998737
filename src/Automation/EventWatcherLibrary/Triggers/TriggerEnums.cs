namespace Automation.EventWatcherLibrary.Triggers
{
    /// <summary>
    /// Node names in the trigger file; the store names the root after the value plus 's'.
    /// </summary>
    public enum ServiceType
    {
        Trigger
    }

    /// <summary>
    /// Kept in the Type attribute of each stored node, in the order of the legacy type codes 0 to 7.
    /// </summary>
    public enum TriggerType
    {
        Window,
        File,
        Folder,
        Performance,
        Process,
        Service,
        Email,
        HotKey
    }

    /// <summary>
    /// Element names of the stored triggers (Type is the node's attribute).
    /// </summary>
    public enum Attribs
    {
        Type,
        TaskPath,
        Enabled,
        Action,
        Title,
        FilePath,
        FolderName,
        IsSubFolder,
        Category,
        Value,
        DriveName,
        ProcessName,
        ServiceName,
        DisplayName,
        HostName,
        Port,
        PollMins,
        UserName,
        Password,
        UseSSL,
        Protocol,
        Key,
        ExePath
    }

    public enum Actions
    {
        Open,
        Close
    }

    public enum FileActions
    {
        Create,
        Delete,
        Renamed,
        Modified
    }

    public enum FolderActions
    {
        File_Created,
        File_Deleted,
        File_Renamed,
        Folder_Created,
        Folder_Deleted,
        Folder_Renamed,
        Folder_Modified
    }

    public enum PerformanceCategories
    {
        CPU_Usage,
        Free_Disk_Space,
        Process_Count
    }

    public enum PerformaceActions
    {
        IsAbove,
        IsBelow
    }

    public enum ServiceActions
    {
        Started,
        Stopped,
        Resumed,
        Paused
    }

    public enum EmailActions
    {
        Arrives
    }

    /// <summary>
    /// The code names no protocol, so the stored value is the number ("0").
    /// </summary>
    public enum Protocol
    {
    }
}
