using System;
using Gartelix.Client.UI.CustomControls;

namespace MiviTec.EvriMex.DataAccess.Components
{
    /// <summary>
    /// What ItemAdded and ItemRemoved tell about the item: its index in the list and, for a child
    /// control, the parent control whose list it is in.
    /// </summary>
    public class ItemOperationEventArgs : EventArgs
    {
        private readonly IParentUserControl _parent;
        private readonly int _position;

        public ItemOperationEventArgs(IParentUserControl parent, int position)
        {
            _parent = parent;
            _position = position;
        }

        public IParentUserControl Parent
        {
            get { return _parent; }
        }

        public int Position
        {
            get { return _position; }
        }
    }
}
