using System;
using System.Collections;
using MiviTec.EvriMex.DataAccess.Components;

namespace Gartelix.Client.UI.CustomControls
{
    /// <summary>
    /// A list of key/value pairs kept in the order the comparer gives the keys (the keys'
    /// own order when it is null), reached by key or by index. ItemAdded is raised once the value
    /// is in place, ItemRemoved just before it leaves; the sender is the value, Position its
    /// index, and Parent the value's ParentUserControl when it is a child control.
    /// </summary>
    public class CustomSortedList<TKey, TValue> : IDisposable
    {
        private SortedList mList;

        public event EventHandler<ItemOperationEventArgs> ItemAdded;
        public event EventHandler<ItemOperationEventArgs> ItemRemoved;

        public CustomSortedList(IComparer comparer)
        {
            mList = comparer == null ? new SortedList() : new SortedList(comparer);
        }

        private CustomSortedList(SortedList list)
        {
            mList = list;
        }

        public int Count
        {
            get { return mList.Count; }
        }

        /// <summary>
        /// The value under the key; the default value when the key is not in the list.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                int index = mList.IndexOfKey(key);
                return index < 0 ? default(TValue) : (TValue)mList.GetByIndex(index);
            }
        }

        public void Add(TKey key, TValue value)
        {
            mList.Add(key, value);
            OnItemOperation(ItemAdded, value, mList.IndexOfKey(key));
        }

        /// <summary>
        /// Removes the key and its value; a key not in the list is ignored.
        /// </summary>
        public void Remove(TKey key)
        {
            int index = mList.IndexOfKey(key);
            if (index < 0)
                return;
            TValue value = (TValue)mList.GetByIndex(index);
            OnItemOperation(ItemRemoved, value, index);
            mList.RemoveAt(mList.IndexOfKey(key));
        }

        public TValue GetByIndex(int index)
        {
            return (TValue)mList.GetByIndex(index);
        }

        public TKey GetKey(int index)
        {
            return (TKey)mList.GetKey(index);
        }

        public int IndexOfKey(TKey key)
        {
            return mList.IndexOfKey(key);
        }

        public int IndexOfValue(TValue value)
        {
            return mList.IndexOfValue(value);
        }

        /// <summary>
        /// A copy of the list (the same keys and values, no event handlers).
        /// </summary>
        public object Clone()
        {
            return new CustomSortedList<TKey, TValue>((SortedList)mList.Clone());
        }

        public void Dispose()
        {
            mList.Clear();
            ItemAdded = null;
            ItemRemoved = null;
        }

        private void OnItemOperation(EventHandler<ItemOperationEventArgs> handler, TValue value, int position)
        {
            if (handler == null)
                return;
            IChildUserControl child = value as IChildUserControl;
            handler(value, new ItemOperationEventArgs(child != null ? child.ParentUserControl : null, position));
        }
    }
}
