/*
 * Reloads the schedule store whenever its file is changed, created, deleted or renamed, through
 * one watcher on that single file, and skips changes whose write time matches the store's last
 * recorded write.
 */
using System;
using System.IO;

namespace Automation.SchedulerLibrary
{
    /// <summary>
    /// Watches the store file's folder and reloads the store when the file is changed by someone
    /// else (the store's own saves are recognised by their write time).
    /// </summary>
    internal static class RefreshScheduleAlgorithm
    {
        private static FileSystemWatcher watcher;

        internal static void StartScheduleDirectoryWatcher(string storeFilePath)
        {
            // Disposing any earlier watcher first keeps a second start from leaving two watchers
            // reloading the store.
            StopScheduleDirectoryWatcher();
            watcher = new FileSystemWatcher(Path.GetDirectoryName(storeFilePath), Path.GetFileName(storeFilePath));
            watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
            watcher.Changed += OnStoreFileChanged;
            watcher.Created += OnStoreFileChanged;
            watcher.Deleted += OnStoreFileChanged;
            watcher.Renamed += OnStoreFileChanged;
            watcher.EnableRaisingEvents = true;
        }

        public static void StopScheduleDirectoryWatcher()
        {
            if (watcher == null) return;
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
            watcher = null;
        }

        private static void OnStoreFileChanged(object sender, FileSystemEventArgs e)
        {
            // StoreLock is the lock user lookups and saves take, so a reload cannot interleave
            // with them.
            lock (Routines.StoreLock)
            {
                // A matching write time marks the store's own save, so no reload; a missing file
                // skips this test and reloads.
                if (File.Exists(Routines.ScheduleFilePath) && File.GetLastWriteTimeUtc(Routines.ScheduleFilePath) == ReadWriteTaskSchedules.LastStoreWriteTime) return;
                ReadWriteTaskSchedules.LoadStore();
            }
        }
    }
}
