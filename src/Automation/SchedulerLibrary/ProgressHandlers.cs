namespace Automation.SchedulerLibrary
{
    /// <summary>
    /// Raised once with the number of schedules a migration will walk.
    /// </summary>
    public delegate void setMaxScheduleCountHandler(int maxCount);

    /// <summary>
    /// Raised once per schedule with the running 1-based count.
    /// </summary>
    public delegate void onProgressChangedHandler(int count);
}
