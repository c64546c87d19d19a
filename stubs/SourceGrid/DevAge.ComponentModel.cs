// Stands in for DevAge.ComponentModel (part of the SourceGrid / DevAge grid library, not served):
// the bound list a DataGrid shows, wrapping the caller's list and telling the grid of changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DevAge.ComponentModel
{
    public interface IBoundList
    {
        int Count { get; }
        object this[int index] { get; }
        int IndexOf(object item);
        void ApplySort(ListSortDescriptionCollection sorts);
        PropertyDescriptorCollection GetItemProperties();
        event ListChangedEventHandler ListChanged;
    }

    public class BoundList<T> : IBoundList
    {
        readonly IList<T> list;

        public BoundList(IList<T> list)
        {
            this.list = list;
            AllowNew = true;
            AllowEdit = true;
        }

        public event ListChangedEventHandler ListChanged;

        public bool AllowNew { get; set; }
        public bool AllowEdit { get; set; }

        public bool IsListNull()
        {
            return list == null;
        }

        public virtual int Count
        {
            get { return list.Count; }
        }

        public T this[int index]
        {
            get { return list[index]; }
        }

        object IBoundList.this[int index]
        {
            get { return this[index]; }
        }

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        int IBoundList.IndexOf(object item)
        {
            return item is T ? IndexOf((T)item) : -1;
        }

        /// <summary>Appends the item OnGetInstance gives and returns its index.</summary>
        public int BeginAddNew()
        {
            list.Add(OnGetInstance());
            int index = list.Count - 1;
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            return index;
        }

        protected virtual T OnGetInstance()
        {
            return (T)Activator.CreateInstance(typeof(T));
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        /// <summary>Reorders the wrapped list by each description in turn (a stable sort), then
        /// tells the grid the whole list changed.</summary>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            if (list == null || sorts == null || sorts.Count == 0)
                return;
            IOrderedEnumerable<T> ordered = null;
            foreach (ListSortDescription sort in sorts)
            {
                PropertyDescriptor property = sort.PropertyDescriptor;
                Func<T, object> key = item => property.GetValue(item);
                bool descending = sort.SortDirection == ListSortDirection.Descending;
                if (ordered == null)
                    ordered = descending ? list.OrderByDescending(key, Comparer<object>.Default) : list.OrderBy(key, Comparer<object>.Default);
                else
                    ordered = descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
            }
            T[] sorted = ordered.ToArray();
            for (int i = 0; i < sorted.Length; i++)
                list[i] = sorted[i];
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public PropertyDescriptorCollection GetItemProperties()
        {
            return TypeDescriptor.GetProperties(typeof(T));
        }

        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            ListChangedEventHandler handler = ListChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
