/*
 * Describes a trigger of type TIME_TRIGGER_MONTHLYDOW, storing a start time plus week, weekday and
 * month masks in the monthlyDOW part of the wrapped task trigger. The constructors fill these
 * fields directly and never call SyncTrigger. Each property setter writes one field and then calls
 * SyncTrigger.
 */
using System;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Schedules
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class MonthlyDOWTrigger : StartableTrigger
    {
        static MonthlyDOWTrigger()
        {
            LicenseManager.Validate(typeof(MonthlyDOWTrigger));
        }

        /// <summary>
        /// Hour and minutes are converted before SetStartTime runs, so a negative value throws
        /// OverflowException first. A negative mask only throws after the type has already been
        /// set.
        /// </summary>
        public MonthlyDOWTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks, MonthsOfTheYear months)
        {
            SetStartTime(Convert.ToUInt16(hour), Convert.ToUInt16(minutes));            
            taskTrigger.Type = TaskTriggerType.TIME_TRIGGER_MONTHLYDOW;
            taskTrigger.Data.monthlyDOW.WhichWeek = Convert.ToUInt16(whichWeeks);
            taskTrigger.Data.monthlyDOW.DaysOfTheWeek = Convert.ToUInt16(daysOfTheWeek);
            taskTrigger.Data.monthlyDOW.Months = Convert.ToUInt16(months);
        }
        /// <summary>
        /// Passes 0xfff as the months mask, so callers that omit months get that mask rather than
        /// zero.
        /// </summary>
        public MonthlyDOWTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks)
            : this(hour,minutes,daysOfTheWeek,whichWeeks,(MonthsOfTheYear)0xfff)
        {

        }

        /// <summary>
        /// Sets no fields itself, so the properties report whatever the given trigger already
        /// holds.
        /// </summary>
        internal MonthlyDOWTrigger(ITaskTrigger iTrigger) : base(iTrigger) { }

        public short WhichWeeks
        { 
            // The stored value is unsigned 16-bit, and Convert.ToInt16 throws OverflowException if
            // it is above 32767.
            get { return Convert.ToInt16(taskTrigger.Data.monthlyDOW.WhichWeek); }
            set 
            { 
                // Each setter stores the field first and calls SyncTrigger second. A negative
                // value throws in the conversion and leaves the field unchanged.
                taskTrigger.Data.monthlyDOW.WhichWeek = Convert.ToUInt16(value);
                SyncTrigger();
            }
        }
        public DaysOfTheWeek WeekDays
        { 
            // The getter is a plain cast, so a stored combination with no named enum member still
            // comes back as its number.
            get { return (DaysOfTheWeek)taskTrigger.Data.monthlyDOW.DaysOfTheWeek; }
            set 
            { 
                taskTrigger.Data.monthlyDOW.DaysOfTheWeek = Convert.ToUInt16(value);
                SyncTrigger();
            }
        }
        public MonthsOfTheYear Months
        {
            get {return (MonthsOfTheYear)taskTrigger.Data.monthlyDOW.Months;}
            set 
            { 
                taskTrigger.Data.monthlyDOW.Months = Convert.ToUInt16(value);
                SyncTrigger();
            }
        }
    }

}
