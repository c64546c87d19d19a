using System;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// Arguments for the <see cref="ListNavigatorDropDown" />'s
    /// <see cref="ListNavigatorDropDown.PageChanged" /> event.
    /// </summary>
    public class ListNavigatorPageChangedEventArgs : EventArgs
    {
        private ListNavigatorAction action;
        private int topIndex;
        private int bottomIndex;

        /// <summary>
        /// Gets the <see cref="ListNavigatorAction" /> that describes
        /// why the page change happened.
        /// </summary>
        public ListNavigatorAction Action
        {
            get { return action; }
        }

        /// <summary>
        /// Gets the index of the first item in the new page.
        /// </summary>
        public int TopIndex
        {
            get { return topIndex; }
        }

        /// <summary>
        /// Gets the index of the last item in the new page.
        /// </summary>
        public int BottomIndex
        {
            get { return bottomIndex; }
        }

        /// <summary>
        /// Constructs a new <see cref="ListNavigatorPageChangedEventArgs" /> instance.
        /// </summary>
        /// <param name="topIndex">The <see cref="TopIndex" /> of the new <see cref="ListNavigatorDropDown" /> page.</param>
        /// <param name="bottomIndex">The <see cref="BottomIndex" /> of the new <see cref="ListNavigatorDropDown" /> page.</param>
        /// <param name="action">The <see cref="ListNavigatorAction" /> that after which this event happened.</param>
        public ListNavigatorPageChangedEventArgs(int topIndex, int bottomIndex, ListNavigatorAction action)
        {
            // The indexes and action are fixed at construction; the event args expose them
            // read-only so handlers cannot alter what the navigator reported.
            this.action = action;
            // No ordering check is made here, so the two indexes arrive exactly as the navigator
            // passed them.
            this.topIndex = topIndex;
            this.bottomIndex = bottomIndex;
        }
    }
}
