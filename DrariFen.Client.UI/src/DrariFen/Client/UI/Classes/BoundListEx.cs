/*
 * Wraps an IList in a DevAge BoundList that disallows new and edited items through binding. It
 * lets a caller supply the object used by BeginAddNew, and it reports a count of 0 when no list is
 * present.
 */
using System.Collections.Generic;
using DevAge.ComponentModel;

namespace DrariFen.Client.UI.Classes
{
    public class BoundListEx<T> : BoundList<T>
    {
        private T newItem;

        public BoundListEx(IList<T> list) : base(list)
        {
            this.AllowNew = false;
            this.AllowEdit = false;
        }

        public int BeginAddNew(object item)
        {
            // Stashed for OnGetInstance, which hands it out once and then clears it.
            this.newItem = (T)item;

            return this.BeginAddNew();
        }

        protected override T OnGetInstance()
        {
            T tmpReturn = this.newItem;
            this.newItem = default(T);

            return tmpReturn;
        }

        public override int Count
        {
            get
            {
                if (this.IsListNull())
                {
                    return 0;
                }
                else
                {
                    return base.Count;
                }
            }
        }
    }
}
