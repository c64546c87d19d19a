/*
 * Holds a list of ActivityItem objects that callers add to, look up by position, or remove from.
 * Both Items and GetAllItems hand out the same underlying List rather than a copy, so changes made
 * through either are seen by the collection.
 */
using System;
using System.Collections.Generic;

namespace DrariFen.Client.UI.Classes
{
    public class ActivityItemCollection
    {
        private List<ActivityItem> _items = new List<ActivityItem>();

        public List<ActivityItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public void AddItem(ActivityItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Only the upper bound is checked. An index at or beyond Count returns null, while a
        /// negative index reaches the List indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public ActivityItem GetItem(int index)
        {
            ActivityItem aItem = null;
            if (index < _items.Count)
            {
                aItem = _items[index];
            }

            return aItem;
        }

        public List<ActivityItem> GetAllItems()
        {
            return _items;
        }

        /// <summary>
        /// Remove matches by Equals, deletes the first match only, and returns false when the item
        /// is absent.
        /// </summary>
        public bool DeleteItem(ActivityItem item)
        {
            return _items.Remove(item);
        }
    }
}
