/*
 * Exposes the triggers of one task definition as an IList, keeping triggerList in step with the
 * definition so list position i matches the definition's trigger index i. Add asks the definition
 * for a new trigger and binds the caller's object to it. The indexer setter rebinds the
 * definition's trigger at an index to a new object. RemoveAt unbinds, drops the list entry and
 * deletes the trigger at the same index, so later positions shift down in both. Object-typed
 * overloads cast to Trigger and throw InvalidCastException for other types. Dispose unbinds the
 * triggers and drops both references, after which the collection cannot be used.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using Automation.EventWatcherLibrary.Schedules;

namespace Automation.EventWatcherLibrary.TriggerCollections
{
    [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
    internal partial class TriggerCollection : ICollection,IList,IDisposable
    { 
        static TriggerCollection()
        {
            LicenseManager.Validate(typeof(TriggerCollection));
        }

        #region IList Members

        public bool IsReadOnly
        {
            get { return false; }
        }

        public object this[int index]
        {
            get
            {
                // Only the upper bound is checked here; a negative index passes this test and is
                // rejected by ArrayList instead.
                if (index < Count)
                {
                    return (Trigger)triggerList[index];
                }
                else
                {
                    throw new ArgumentOutOfRangeException(App.Licensing.StringTable.StringLookup.GetString(11956), index, App.Licensing.StringTable.StringLookup.GetString(11970));
                }
            }
            set
            {
                if (index < Count)
                {
                    Trigger oldValue = (Trigger)triggerList[index];
                    // The new trigger takes the old one's place in the task too.
                    ITaskTrigger iTrigger;
                    // The definition's trigger is fetched before the old object is unbound. The
                    // old object stays unbound, so it can be added again later, since Add only
                    // rejects bound triggers.
                    taskDefinition.GetTrigger(Convert.ToUInt16(index), out iTrigger);
                    oldValue.Unbind();
                    ((Trigger)value).Bind(iTrigger);
                    triggerList[index] = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException(App.Licensing.StringTable.StringLookup.GetString(12018), index, App.Licensing.StringTable.StringLookup.GetString(12032));
                }
            }
        }
        /// <summary>
        /// Reads and writes through the indexer at currentIndex, so the same bounds check and
        /// rebinding apply.
        /// </summary>
        private object Current
        {
            get { return this[currentIndex]; }
            set { this[currentIndex] = (Trigger)value; }
        }

        #endregion

        #region IList Members
        public bool IsFixedSize
        {
            get { return false; }
        }

        public void RemoveAt(int index)
        {
            if (index < Count)
            {
                ((Trigger)triggerList[index]).Unbind();
                // List and definition lose the entry at the same index, so later entries shift
                // down by one in both and stay aligned.
                triggerList.RemoveAt(index);
                taskDefinition.DeleteTrigger(Convert.ToUInt16(index));
            }
            else
            {
                throw new ArgumentOutOfRangeException(App.Licensing.StringTable.StringLookup.GetString(12080), index, App.Licensing.StringTable.StringLookup.GetString(12094));
            }
        }
        void IList.Insert(int index, object value)
        {
            Insert(index, value);
        }

        /// <summary>
        /// Does nothing when the trigger is not in the collection.
        /// </summary>
        public void Remove(Trigger value)
        {
            int index = IndexOf(value);
            if (index != -1)
            {
                RemoveAt(index);
            }
        }

        void IList.Remove(object value)
        {
            Remove(value);
        }

        public void Remove(object value)
        {
            Remove((Trigger)value);
        }

        public bool Contains(Trigger value)
        {
            if (IndexOf(value) != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        bool IList.Contains(object value)
        {
            return Contains(value);
        }
        public bool Contains(object value)
        {
            return Contains((Trigger)value);
        }

        public void Clear()
        {
            int index;
            // Removes from the end, so each RemoveAt leaves the remaining lower indices unchanged.
            // On an empty collection the loop does not run.
            for (index = Count-1; !(index < 0);index--)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Calls Equals on each stored trigger, so a match depends on how Trigger defines equality.
        /// Returns -1 when none match, including for null.
        /// </summary>
        public int IndexOf(Trigger value)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Equals(value))
                {
                    return i;
                }
            }
            return -1;
        }
        int IList.IndexOf(object value)
        {
            return IndexOf(value);
        }

        public int IndexOf(object value)
        {
            return IndexOf((Trigger)value);
        }

        public int Add(Trigger value)
        {
            // A trigger already bound is refused, so one object cannot back two entries.
            if (value.Bound)
            {
                throw new ArgumentException(App.Licensing.StringTable.StringLookup.GetString(12268));
            }
            ITaskTrigger iTrigger = null;
            ushort newTriggerIndex = 0;
            // The definition picks the new index and hands back a fresh trigger through the ref
            // parameters; the caller's object is bound to it before joining the list.
            taskDefinition.CreateTrigger(ref newTriggerIndex, ref iTrigger);
            value.Bind(iTrigger);
            int index = triggerList.Add(value);
            // ArrayList.Add returns the new list position, which must equal the definition's index
            // to keep both aligned; a mismatch throws ApplicationException.
            if (index != Convert.ToInt32(newTriggerIndex))
            {
                throw new System.ApplicationException(App.Licensing.StringTable.StringLookup.GetString(12378));
            }
            return Convert.ToInt32(newTriggerIndex);
        }
        int IList.Add(object value)
        {
            return Add(value);
        }
        public int Add(object value)
        {
            return Add((Trigger)value);
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            // Throws when fewer than Count slots remain from index on. For example, 3 triggers,
            // array length 5 and index 3 leave 2 slots, so it throws.
            if (triggerList.Count > array.Length - index)
            {
                throw new ArgumentException(App.Licensing.StringTable.StringLookup.GetString(12416));
            }
            for (int i = 0; i < triggerList.Count; i++)
            {
                Trigger trigger = (Trigger)triggerList[i];
                // Unlike the enumerator, which yields the stored objects, CopyTo fills the array
                // with clones.
                array.SetValue(trigger.Clone(), index + i);
            }
        }

        public int Count
        {
            get { return triggerList.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // No lock object is offered and IsSynchronized is false, so callers must synchronize
            // by other means.
            get { return null; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion
        /// <summary>
        /// Unbinds the triggers before dropping the references. Afterwards Count and the members
        /// that use it dereference a null list and throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            foreach (object trigger in triggerList)
	        {
                ((Trigger)trigger).Unbind();
	        }
            ///Release the objects

            triggerList = null;
            taskDefinition = null;
        }
        /// <summary>
        /// The task definition whose trigger indices mirror triggerList positions.
        /// </summary>
        private ITaskDefinitionCom taskDefinition;
        private ArrayList triggerList;
        /// <summary>
        /// Position used by the private Current property.
        /// </summary>
        private int currentIndex;

        [LicenseProvider(typeof(App.Licensing.CipherLicenseProvider))]
        private class Enumerator : IEnumerator
        {
            /// <summary>
            /// The collection's list is read on each call, so adding or removing while enumerating
            /// changes what is seen rather than throwing.
            /// </summary>
            private 
                TriggerCollection collection;
            private 
                int currentPos=-1;

            static Enumerator()
            {
                LicenseManager.Validate(typeof(Enumerator));
            }

            internal Enumerator(TriggerCollection collection)
            {
                this.collection = collection; 
            }

            #region IEnumerator Members

            public object Current
            {
                // Returns the stored trigger, not a clone. Reading before MoveNext or past the end
                // indexes -1 or Count, and ArrayList throws.
                get { return collection.triggerList[currentPos]; }
            }

            public bool MoveNext()
            {
                currentPos++;
                return (currentPos < collection.triggerList.Count);
            }

            public void Reset()
            {
                currentPos = -1;
            }

            #endregion
        }
    }
}
