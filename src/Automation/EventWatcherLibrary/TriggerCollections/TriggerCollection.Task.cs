using System;
using System.Collections;
using Automation.EventWatcherLibrary.Schedules;

namespace Automation.EventWatcherLibrary.TriggerCollections
{
    internal partial class TriggerCollection
    {
        /// <summary>
        /// Loads the work item's triggers in index order, each as the trigger class of its type, so
        /// list position equals trigger index.
        /// </summary>
        internal TriggerCollection(ITaskDefinitionCom iTask)
        {
            taskDefinition = iTask;
            triggerList = new ArrayList();
            ushort count;
            iTask.GetTriggerCount(out count);
            for (ushort index = 0; index < count; index++)
            {
                ITaskTrigger iTrigger;
                iTask.GetTrigger(index, out iTrigger);
                triggerList.Add(Trigger.CreateTrigger(iTrigger));
            }
        }

        /// <summary>
        /// The task can only add a trigger at the end, so the trigger is added there and the
        /// triggers from index onward are bound one place further on, each taking its record along.
        /// Positions and trigger indexes stay equal.
        /// </summary>
        public void Insert(int index, object value)
        {
            if (index > Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "Index is beyond the end of the collection.");
            }
            Trigger trigger = (Trigger)value;
            Add(trigger);
            for (int position = Count - 1; position >= index; position--)
            {
                Trigger moved = position == index ? trigger : (Trigger)triggerList[position - 1];
                ITaskTrigger iTrigger;
                taskDefinition.GetTrigger(Convert.ToUInt16(position), out iTrigger);
                moved.Bind(iTrigger);
                triggerList[position] = moved;
            }
        }
    }
}
