// TriggerCollection, WindowTrigger and PerformanceTrigger import this namespace but use no type
// from it; it is declared here so that the import resolves.
namespace Automation.EventWatcherLibrary.Properties
{
}
