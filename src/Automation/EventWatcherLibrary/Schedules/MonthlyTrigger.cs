/*
 * Describes a trigger of type TIME_TRIGGER_MONTHLYDATE: a start time, a months mask and a 32-bit
 * day mask in which day d is bit d-1. Callers pass and receive days as an int array. The two
 * private helpers convert between that array and the mask: one ORs bits in, the other walks them
 * back out in ascending order. Setters store the new value and then call SyncTrigger.
 */
using System;
using System.ComponentModel;

namespace Automation.EventWatcherLibrary.Schedules
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    public class MonthlyTrigger : StartableTrigger
    {
        static MonthlyTrigger()
        {
            LicenseManager.Validate(typeof(MonthlyTrigger));
        }

        public MonthlyTrigger(short hour, short minutes, int[] daysOfMonth, MonthsOfTheYear months)
        {
            SetStartTime(Convert.ToUInt16(hour), Convert.ToUInt16(minutes));            
            taskTrigger.Type = TaskTriggerType.TIME_TRIGGER_MONTHLYDATE;
            taskTrigger.Data.monthlyDate.Months = Convert.ToUInt16(months);
            // Each given day d sets bit d-1, as the Days setter does; a day outside 1-31 throws.
            taskTrigger.Data.monthlyDate.Days = Convert.ToUInt32(IntArrayToBitArray(daysOfMonth));
        }

        /// <summary>
        /// Uses 0xfff as the months mask when none is given.
        /// </summary>
        public MonthlyTrigger(short hour, short minutes, int[] daysOfMonth)
            : this(hour, minutes, daysOfMonth, (MonthsOfTheYear)0xfff)
        {

        }
                
        /// <summary>
        /// Sets no fields itself, so Days and Months report what the given trigger already holds.
        /// </summary>
        internal MonthlyTrigger(ITaskTrigger iTrigger) : base(iTrigger) { }

        public MonthsOfTheYear Months
        { 
            get { return (MonthsOfTheYear)taskTrigger.Data.monthlyDate.Months; }
            set
            {
                taskTrigger.Data.monthlyDOW.Months = Convert.ToUInt16(value);
                SyncTrigger();
            }
        }
        public int[] Days
        {
            // An empty mask reads back as null rather than an empty array.
            get { return BitArrayToIntArray(Convert.ToInt32(taskTrigger.Data.monthlyDate.Days)); }
            set 
            { 
                taskTrigger.Data.monthlyDate.Days = Convert.ToUInt32(IntArrayToBitArray(value));
                SyncTrigger();
            }
        }

        /// <summary>
        /// Counts the set bits first to size the array, then fills it in a second pass with
        /// ascending day numbers. For example, 5 (binary 101) counts two bits and returns [1, 3].
        /// Each loop stops once no higher set bit remains.
        /// </summary>
        private static int[] BitArrayToIntArray(int num)
        {
            int j;
            if (num == 0)
            {
                // Zero means no days, and the result is null, not an empty array, so users of Days
                // must handle null.
                return null;
            }
            else
            {
                int i;
                for (j = 0, i = 0; (num >> i) != 0; i++)
                {
                    j += (1 & (num >> i));
                }
                int[] retVal = new int[j];

                for (j = 0, i = 0; (num >> i) != 0; i++)
                {
                    if ((1 & (num >> i)) == 1)
                    {
                        retVal[j] = (i + 1);
                        j++;
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Duplicates are harmless because bits are ORed, and order does not matter: [3, 1, 3] and
        /// [1, 3] both give 5. One day outside 1-31 throws even if the others were valid, and no
        /// mask is returned.
        /// </summary>
        private static int IntArrayToBitArray(int[] days)
        {
            if (days != null)
            {
                int bitrep = 0;
                foreach (int day in days)
                {
                    if (day < 1 || day > 31)
                    {
                        throw new ArgumentException("Specified day of Month not in range (1 - 31).");
                    }
                    // Subtraction binds tighter than the shift, so this is 1 << (day - 1). Day 31
                    // gives 1 << 30, which stays clear of the sign bit.
                    bitrep = bitrep | 1 << day - 1;
                }
                return bitrep;
            }
            else
            {
                // A null array yields an empty mask, which Days then reads back as null.
                return 0;
            }
        }

    }
}
