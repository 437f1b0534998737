using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaskStructure
{
    /// <summary>
    /// The schedules of one task file, kept in Routines.TaskSchedulesDictionary under Key.
    /// </summary>
    public class TaskSchedules
    {
        [XmlAttribute]
        public int Key;
        [XmlAttribute]
        public string TaskPath;
        [XmlElement("Schedule")]
        public List<ScheduleInfo> _schedules = new List<ScheduleInfo>();
    }

    /// <summary>
    /// A schedule with the key of the task entry it is kept under; Schedule is null when a lookup
    /// found nothing.
    /// </summary>
    internal struct ScheduleInfoWithKey
    {
        public int TaskScheduleKey;
        public ScheduleInfo Schedule;
    }
}
