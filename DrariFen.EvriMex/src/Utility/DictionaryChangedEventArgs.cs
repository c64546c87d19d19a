/*
 * Event data for a change to a dictionary of T items: the kind of change, the affected item, and a
 * DelayUIUpdate flag. The flag defaults to false in the two-argument constructor, and all values
 * are set only at construction.
 */
using System;
using System.ComponentModel;

namespace DrariFen.EvriMex.Utility
{
    public class DictionaryChangedEventArgs<T> : EventArgs
    {
        public ListChangedType ChangedType { get; private set; }
        public T ChangedItem { get; private set; }
        public bool DelayUIUpdate { get; private set; }

        public DictionaryChangedEventArgs(ListChangedType type, T item) : this(type, item, false)
        {
        }

        public DictionaryChangedEventArgs(ListChangedType type, T item, bool delayUpdate)
        {
            ChangedType = type;
            ChangedItem = item;
            DelayUIUpdate = delayUpdate;
        }
    }

}
