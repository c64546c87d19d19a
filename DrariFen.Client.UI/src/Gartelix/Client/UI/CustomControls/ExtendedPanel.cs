using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MiviTec.EvriMex.DataAccess.Components;
using DrariFen.Utility;

namespace Gartelix.Client.UI.CustomControls
{
    /// <summary>
    /// Items are positioned by absolute Top values computed in this class rather than by docking or
    /// flow layout, so every add, remove, collapse or expand must shift each control below the
    /// change by exactly the height that appeared or disappeared, or rows will overlap or leave
    /// gaps.
    /// </summary>
    public class ExtendedPanel : System.Windows.Forms.Panel
    {
        #region Private Members
        /// <summary>
        /// Parent items, ordered by the comparer given to InitPanel; null until InitPanel runs,
        /// which is why ParentItemsCount checks it. Each parent's own Items list holds its
        /// children, and the panel subscribes to the add and remove events of both levels.
        /// </summary>
        private CustomSortedList<IExtendedPanelKey, IParentUserControl> mItems;
        /// <summary>
        /// Expansion state per parent, true meaning expanded. AddItem enters each new parent as
        /// true and ItemRemoved drops it again, so IsExpanded returns null for any control without
        /// an entry.
        /// </summary>
        private Dictionary<IParentUserControl, Boolean> nodeStates = new Dictionary<IParentUserControl, Boolean>();
        /// <summary>
        /// When true, the item controls draw their own selection through SetSelection and
        /// RemoveSelection; when false, the panel marks selection by swapping BackColor and keeps
        /// the item's previous colour in mItemOldColor.
        /// </summary>
        private Boolean userControlSelection = false;
        /// <summary>
        /// When true, the panel leaves BackColor alone on hover and only calls SetHover and
        /// RemoveHover; when false, it also paints the hover colours and remembers the previous
        /// colour in beforeHoverColor and hoveredControl.
        /// </summary>
        private Boolean userControlHovering = false;
        /// <summary>
        /// Set by InitPanel; AddItem, AddSubItem, RemoveItem and RemoveSubItem throw
        /// InvalidOperationException while it is false.
        /// </summary>
        private Boolean isInitialized = false;
        /// <summary>
        /// The selected item, either a parent or a child; a pair of nulls means nothing is
        /// selected. For a child the key is its key in its parent's child list, not a key of
        /// mItems, so parent-only lookups such as IndexOfKey do not find it.
        /// </summary>
        private KeyValuePair<IExtendedPanelKey, ICustomUserControl> selectedItem =
            new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
        /// <summary>
        /// The four colours are only applied in BackColor mode: the selected colours when
        /// userControlSelection is false, the hover colours when userControlHovering is false.
        /// Parents and children get separate colours.
        /// </summary>
        private Color parentSelectedColor;
        private Color childSelectedColor;
        private Color parentItemHoverColor;
        private Color childItemHoverColor;
        /// <summary>
        /// BackColor the selected item had before it was painted as selected. It is written
        /// whenever selection moves through SelectParentItem, the arrow keys or a click, and
        /// written back to the old item when selection leaves it, but only in BackColor mode.
        /// </summary>
        private Color mItemOldColor;
        /// <summary>
        /// Left offset and width reduction, in pixels, for child items. It is read only when a
        /// child is placed, so changing it affects children added afterwards and leaves existing
        /// ones where they are.
        /// </summary>
        private int indentSize = 30;
        /// <summary>
        /// Small rectangle around the last mouse-down point, in the pressed control's coordinates;
        /// Rectangle.Empty means no drag is pending. MouseMoveOnControl starts a drag once the left
        /// button is held and the pointer leaves this box.
        /// </summary>
        private Rectangle dragOriginBox = Rectangle.Empty;
        #endregion

        #region Properties
        Dictionary<IParentUserControl, Boolean> NodeStates
        {
            get { return nodeStates; }
        }

        CustomSortedList<IExtendedPanelKey, IParentUserControl> Items
        {
            get { return mItems; }
        }

        /// <summary>
        /// Reports zero before InitPanel has created the list, so it can be read at any time
        /// without a null check by the caller.
        /// </summary>
        public int ParentItemsCount
        {
            get
            {
                if (mItems != null)
                {
                    return mItems.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Read by the child branch of ItemAdded only; existing children keep the indent they were
        /// placed with.
        /// </summary>
        public int IndentSize
        {
            get { return indentSize; }
            set { indentSize = value; }
        }

        /// <summary>
        /// Deselection reads the current value, so an item selected under one mode is undone with
        /// whatever mode is set at the moment selection moves away from it.
        /// </summary>
        public Boolean UserControlSelection
        {
            get { return userControlSelection; }
            set { userControlSelection = value; }
        }

        /// <summary>
        /// MouseLeaveOnControl reads the current value, so a hover started in one mode is ended in
        /// whichever mode is set when the pointer leaves.
        /// </summary>
        public Boolean UserControlHovering
        {
            get { return userControlHovering; }
            set { userControlHovering = value; }
        }

        /// <summary>
        /// True from the first InitPanel call onward; nothing in this class sets it back to false.
        /// </summary>
        public Boolean IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// Returned by value as a pair. Changing the selection goes through SelectParentItem or the
        /// mouse and keyboard handlers, which also recolour items and raise SelectedItemChanged.
        /// </summary>
        public KeyValuePair<IExtendedPanelKey, ICustomUserControl> SelectedItem
        {
            get { return selectedItem; }
        }

        public Color ParentSelectedColor
        {
            get { return parentSelectedColor; }
            set { parentSelectedColor = value; }
        }

        public Color ChildSelectedColor
        {
            get { return childSelectedColor; }
            set { childSelectedColor = value; }
        }

        public Color ParentItemHoverColor
        {
            get { return parentItemHoverColor; }
            set { parentItemHoverColor = value; }
        }

        public Color ChildItemHoverColor
        {
            get { return childItemHoverColor; }
            set { childItemHoverColor = value; }
        }
        #endregion
                
        /// <summary>
        /// Only runs the empty designer layout; the add and remove methods throw until InitPanel
        /// has been called.
        /// </summary>
        public ExtendedPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// this function will empty the panel.  If want to use the panel, after run this function, 
        /// you will need to manully re-add each single user control (parent control and its children)
        /// into the panel.
        /// </summary>
        public void InitPanel(IComparer comparer)
        {
            // Detaches every parent and child control from the panel; WinForms does not dispose
            // controls removed with Controls.Clear.
            Controls.Clear();
            if (mItems != null)
            {
                // The previous parent list is disposed and replaced; the new list gets its own
                // subscriptions to the layout handlers just below.
                mItems.Dispose();
                mItems = null;
            }

            // The comparer fixes the order of parents and so their vertical order, because
            // ItemAdded computes Top from the position reported in the event arguments.
            mItems = new CustomSortedList<IExtendedPanelKey, IParentUserControl>(comparer);
            // These two handlers do all the layout work. They treat the event sender as the added
            // or removed control, both for this list and for every parent's child list wired up in
            // AddItem.
            mItems.ItemAdded += new EventHandler<ItemOperationEventArgs>(ItemAdded);
            mItems.ItemRemoved += new EventHandler<ItemOperationEventArgs>(ItemRemoved);

            // Expansion states of the discarded parents no longer apply to anything.
            nodeStates.Clear();
            nodeStates = new Dictionary<IParentUserControl, bool>();

            // Double buffering reduces flicker while many Top values change in a row.
            DoubleBuffered = true;

            // Focus lets the panel receive the navigation keys handled in ProcessCmdKey.
            Focus();

            // Clears the old selection's own hover and selection drawing through its interface
            // before the reference is dropped.
            if (selectedItem.Value != null)
            {
                selectedItem.Value.RemoveHover();
                selectedItem.Value.RemoveSelection();
            }
            selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);

            // The add and remove methods accept calls only from here on.
            isInitialized = true;
            Refresh();

        }

        #region Collapse/Expand
        /// <summary>
        /// Finds a control's key by locating it in the list that owns it: the parent list for a
        /// parent, or the child list of child.ParentUserControl for a child. Returns null for a
        /// control that implements neither interface; a child must have ParentUserControl set, as
        /// AddSubItem does.
        /// </summary>
        public IExtendedPanelKey GetKeyForValue(ICustomUserControl ctrl)
        {
            IParentUserControl parent = ctrl as IParentUserControl;
            if (parent != null)
            {
                int index = mItems.IndexOfValue(parent);
                return mItems.GetKey(index);
            }

            IChildUserControl child = ctrl as IChildUserControl;
            if (child != null)
            {
                int index = child.ParentUserControl.Items.IndexOfValue(child);
                return child.ParentUserControl.Items.GetKey(index);
            }
            return null;
        }

        /// <summary>
        /// The index is a position in the parent list only. An index outside 0..Count-1 yields a
        /// pair of nulls instead of throwing, which GetPreviousItem and GetNextItem rely on at
        /// either end; for example, with 3 parents GetItem(3) returns (null, null).
        /// </summary>
        public KeyValuePair<IExtendedPanelKey, IParentUserControl> GetItem(int index)
        {
            if (index >= 0 && index < mItems.Count)
            {
                return new KeyValuePair<IExtendedPanelKey, IParentUserControl>(
                    mItems.GetKey(index),
                    mItems.GetByIndex(index));
            }
            else
            {
                return new KeyValuePair<IExtendedPanelKey, IParentUserControl>(null, null);
            }
        }

        /// <summary>
        /// Only parent keys are searched; a key not found among the parents gives null.
        /// </summary>
        public IParentUserControl GetValueForKey(IExtendedPanelKey key)
        {
            int index = mItems.IndexOfKey(key);
            if (index >= 0)
                return mItems.GetByIndex(index);

            return null;
        }

        /// <summary>
        /// Searches parent keys only, so the key of a selected child is not found in this list.
        /// </summary>
        public int IndexOfKey(IExtendedPanelKey key)
        {
            return mItems.IndexOfKey(key);
        }

        /// <summary>
        /// Steps back by parent index from the selected key; with the first parent selected the
        /// call becomes GetItem(-1), a pair of nulls. The selection itself is left unchanged.
        /// </summary>
        public KeyValuePair<IExtendedPanelKey, IParentUserControl> GetPreviousItem()
        {
            int index = IndexOfKey(selectedItem.Key);
            return GetItem(index - 1);
        }

        /// <summary>
        /// Steps forward by parent index; with the last of N parents selected the call becomes
        /// GetItem(N), a pair of nulls. The selection is left unchanged.
        /// </summary>
        public KeyValuePair<IExtendedPanelKey, IParentUserControl> GetNextItem()
        {
            int index = IndexOfKey(selectedItem.Key);
            return GetItem(index + 1);
        }

        /// <summary>
        /// collapse the control
        /// </summary>
        public void Collapse(IParentUserControl ctrl)
        {
            // Only an expanded parent is changed, so collapsing twice has no further effect.
            // Indexing nodeStates throws KeyNotFoundException for a control never added with
            // AddItem, and the catch passes that exception on unchanged.
            try
            {
                if (nodeStates[ctrl])
                {
                    // Children are hidden in place and their heights summed. They keep their Top,
                    // so Expand only has to show them again; for example, children 20, 20 and 25
                    // high give a height of 65.
                    int height = 0;

                    for (int i = 0; i < ctrl.Items.Count; i++)
                    {
                        UserControl uc = ctrl.Items.GetByIndex(i) as UserControl;
                        uc.Visible = false;
                        height += uc.Height;
                    }

                    // Every later parent and all of its children, hidden or not, move up by the
                    // summed height, so in the example a parent at Top 200 moves to 135. Moving
                    // hidden children as well keeps them aligned under their own parent for a
                    // later Expand.
                    int index = Items.IndexOfValue(ctrl);

                    for (int i = index + 1; i < Items.Count; i++)
                    {
                        UserControl parentUc = Items.GetByIndex(i) as UserControl;
                        parentUc.Top -= height;

                        IParentUserControl parent = parentUc as IParentUserControl;
                        for (int j = 0; j < parent.Items.Count; j++)
                        {
                            UserControl uc = parent.Items.GetByIndex(j) as UserControl;
                            uc.Top -= height;
                        }
                    }

                    // The state flips only after the layout has moved. The event carries the
                    // parent's index in the parent list, with the parent as sender.
                    nodeStates[ctrl] = false;

                    if (ItemCollapsed != null)
                    {
                        ItemCollapsed(ctrl, new ItemStateChangedEventArgs(index));
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Expand the control
        /// </summary>
        public void Expand(IParentUserControl ctrl)
        {
            // Mirror of Collapse: acts only on a collapsed parent and throws KeyNotFoundException
            // for a parent the panel does not track.
            try
            {
                if (!nodeStates[ctrl])
                {
                    // The children still sit at the Top they had when collapsed, directly under
                    // their parent, because every shift also moved them. Showing them and pushing
                    // later items down by their total height therefore restores the layout.
                    int height = 0;

                    for (int i = 0; i < ctrl.Items.Count; i++)
                    {
                        UserControl uc = ctrl.Items.GetByIndex(i) as UserControl;
                        height += uc.Height;
                        uc.Visible = true;
                    }

                    int index = Items.IndexOfValue(ctrl);

                    for (int i = index + 1; i < Items.Count; i++)
                    {
                        UserControl parentUc = Items.GetByIndex(i) as UserControl;
                        parentUc.Top += height;

                        IParentUserControl parent = parentUc as IParentUserControl;
                        for (int j = 0; j < parent.Items.Count; j++)
                        {
                            UserControl uc = parent.Items.GetByIndex(j) as UserControl;
                            uc.Top += height;
                        }
                    }

                    // Set only after the move, so a parent counts as expanded only once its
                    // children's space has been claimed.
                    nodeStates[ctrl] = true;

                    if (ItemExpanded != null)
                    {
                        ItemExpanded(ctrl, new ItemStateChangedEventArgs(index));
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Three-valued: true or false for tracked parents, and null for any other control,
        /// including children and removed parents. Callers in this class compare with == true or ==
        /// false, so an untracked control counts as neither.
        /// </summary>
        public Nullable<Boolean> IsExpanded(IParentUserControl ctrl)
        {
            if (nodeStates.ContainsKey(ctrl))
            {
                return nodeStates[ctrl];
            }

            return null;
        }

        /// <summary>
        /// Does nothing unless both key and control are given, so the pairs of nulls from GetItem
        /// at the ends are ignored. The old selection is undone before the new item's BackColor is
        /// saved, which means reselecting the current item saves its restored colour rather than
        /// the selection colour.
        /// </summary>
        public void SelectParentItem(KeyValuePair<IExtendedPanelKey, IParentUserControl> itemToSelect)
        {
            if (itemToSelect.Value != null && itemToSelect.Key != null)
            {
                KeyValuePair<IExtendedPanelKey, ICustomUserControl> oldItem =
                    new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
                if (selectedItem.Value != null)
                {
                    if (userControlSelection)
                    {
                        selectedItem.Value.RemoveSelection();
                    }
                    else
                    {
                        (selectedItem.Value as UserControl).BackColor = mItemOldColor;
                    }
                    oldItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                }

                // Saved before the selection colour is applied, so it holds the colour to put back
                // on the next deselection.
                mItemOldColor = (itemToSelect.Value as UserControl).BackColor;
                selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(itemToSelect.Key, itemToSelect.Value);
                if (userControlSelection)
                {
                    itemToSelect.Value.SetSelection();
                }
                else
                {
                    (itemToSelect.Value as UserControl).BackColor = parentSelectedColor;
                }

                (itemToSelect.Value as Control).Select();

                // Scrolls the chosen parent into view, which matters after Home, End or paging
                // jumps past the visible rows.
                ScrollControlIntoView(itemToSelect.Value as Control);

                // The sender is the newly selected control; the arguments carry the previous key
                // and control, both null if nothing was selected before.
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(itemToSelect.Value,
                        new SelectedItemChangedEventArgs(oldItem.Key, oldItem.Value));
                }
            }
        }

        /// <summary>
        /// Returns whatever the list's Clone produces, cast back to the list type; the as-cast
        /// yields null if Clone returns another type.
        /// </summary>
        public CustomSortedList<IExtendedPanelKey, IParentUserControl> GetAllParentItemsClone()
        {
            return mItems.Clone() as CustomSortedList<IExtendedPanelKey, IParentUserControl>;
        }
        #endregion

        #region Add or Remove Items
        /// <summary>
        /// This function will handle the required reposition action when an items is to be
        /// removed
        /// </summary>
        /// <param name="sender">The item that is going to be removed</param>
        /// <param name="e">The additional info about the operation like the postion of removal</param>
        private void ItemRemoved(object sender, ItemOperationEventArgs e)
        {
            // Handles removals from both levels, with the sender being the removed control. A
            // parent sender comes from mItems; any other UserControl is treated as a child of
            // e.Parent.
            try
            {
                UserControl childUc = sender as UserControl;
                IParentUserControl parent = sender as IParentUserControl;

                // The control leaves the panel before any shifting, on both the parent and the
                // child path.
                Controls.Remove(childUc);

                if (parent != null)
                {
                    // Only the parent's own height is subtracted. RemoveItem removes all children
                    // first, and each removal runs this handler's child branch, which has already
                    // closed their gap if the parent was expanded.
                    int height = childUc.Height;

                    // A removed selected item leaves the selection empty, so the arrow keys have
                    // no starting point until something is selected again.
                    if (childUc.Equals(selectedItem.Value))
                    {
                        selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
                    }

                    // Later parents and their children move up by the removed height; for example,
                    // removing a 40-pixel parent moves one at Top 120 to 80.
                    for (int i = e.Position + 1; i < Items.Count; i++)
                    {
                        UserControl parentUc = Items.GetByIndex(i) as UserControl;
                        parentUc.Top -= height;

                        IParentUserControl parentControl = parentUc as IParentUserControl;
                        for (int j = 0; j < parentControl.Items.Count; j++)
                        {
                            UserControl uc = parentControl.Items.GetByIndex(j) as UserControl;
                            uc.Top -= height;
                        }
                    }
                    // Dropping the state means IsExpanded returns null for the removed control
                    // afterwards.
                    nodeStates.Remove(childUc as IParentUserControl);
                }
                else
                {
                    if (childUc != null)
                    {
                        // Later siblings in the same parent move up first to close the child's
                        // gap.
                        int height = childUc.Height;

                        if (childUc.Equals(selectedItem.Value))
                        {
                            selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
                        }

                        for (int i = e.Position + 1; i < e.Parent.Items.Count; i++)
                        {
                            UserControl uc = e.Parent.Items.GetByIndex(i) as UserControl;
                            uc.Top -= height;
                        }

                        // Recheck if the child is expanded, then the controls under the its
                        // parent's hierarchy needs to be modified
                        if (IsExpanded((sender as IChildUserControl).ParentUserControl) == true)
                        {
                            // A collapsed parent's hidden children take no space, so later parents
                            // and their children move up only when the parent is expanded. For
                            // example, removing a 25-pixel child from an expanded parent shifts
                            // everything below that parent up by 25.
                            int index = Items.IndexOfValue(e.Parent);
                            for (int j = index + 1; j < Items.Count; j++)
                            {
                                UserControl uc = Items.GetByIndex(j) as UserControl;
                                uc.Top -= height;
                                IParentUserControl parentUc = uc as IParentUserControl;
                                for (int k = 0; k < parentUc.Items.Count; k++)
                                {
                                    UserControl childUserCtrl = parentUc.Items.GetByIndex(k) as UserControl;
                                    childUserCtrl.Top -= height;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes a parent after first removing each of its children; a null key is ignored
        /// without error. Every child removal runs the child layout path before the parent's own
        /// removal closes the parent's gap.
        /// </summary>
        public void RemoveItem(IExtendedPanelKey key)
        {
            if (IsInitialized)
            {
                if (key != null)
                {
                    try
                    {
                        if (Items[key] != null)
                        {
                            // remove its children
                            IParentUserControl parentItem = Items[key];
                            // Index 0 is taken every round because each removal moves the
                            // remaining children up one position, until the child list is empty.
                            while (parentItem.Items.Count > 0)
                            {
                                IExtendedPanelKey itemKey = parentItem.Items.GetKey(0);
                                RemoveSubItem(itemKey, key);
                            }
                        }
                        mItems.Remove(key);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("The component has not been initialized. Call the InitPanel() method before using the component.");
            }
        }

        /// <summary>
        /// Removes one child from the parent found by parentKey; if either key is null nothing
        /// happens. The removal goes through the parent's child list, which AddItem wired to
        /// ItemRemoved, so the layout is updated there.
        /// </summary>
        public void RemoveSubItem(IExtendedPanelKey key, IExtendedPanelKey parentKey)
        {
            if (IsInitialized)
            {
                if (key != null && parentKey != null)
                {
                    try
                    {
                        if (mItems[parentKey] != null && mItems[parentKey].Items[key] != null)
                        {
                            mItems[parentKey].Items.Remove(key);
                        }
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("The component has not been initialized. Call the InitPanel() method before using the component.");
            }
        }

        /// <summary>
        /// This function will handle the required reposition action when an items is being
        /// added to the list.
        /// </summary>
        /// <param name="sender">The item that is going to be added</param>
        /// <param name="e">The additional info about the operation like the postion of addition</param>
        private void ItemAdded(object sender, ItemOperationEventArgs e)
        {
            // Places a newly added control. A parent sender is laid out at full width in the
            // parent column; any other UserControl is laid out as a child of e.Parent, indented by
            // indentSize.
            try
            {
                IParentUserControl parent = sender as IParentUserControl;
                UserControl childUc = sender as UserControl;

                if (parent != null)
                {
                    // Parents span the client width and stretch with the panel through the
                    // anchors.
                    childUc.Width = ClientSize.Width;
                    childUc.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

                    // Accumulates the new parent's Y offset in content coordinates: each earlier
                    // parent's height, plus its children's heights if that parent is expanded. For
                    // example, earlier parents of 40 and 40, the first expanded with two 20-pixel
                    // children, give 120 for position 2.
                    int height = 0;

                    // Work out the top position of the item to be placed by checking 
                    // to see all the previous controls to the left of the item.  All its children
                    // will also be present there.
                    for (int i = 0; i < e.Position; i++)
                    {
                        UserControl uc = Items.GetByIndex(i) as UserControl;
                        height += uc.Height;
                        if (IsExpanded(Items.GetByIndex(i)) == true)
                        {
                            for (int j = 0; j < Items.GetByIndex(i).Items.Count; j++)
                            {
                                UserControl childUserCtrl = Items.GetByIndex(i).Items.GetByIndex(j) as UserControl;
                                height += childUserCtrl.Height;
                            }
                        }
                    }

                    // Top is in client coordinates, which move with scrolling, so the scroll
                    // offset is subtracted; with the 120 above and the view scrolled down by 50,
                    // the parent gets Top 70.
                    childUc.Top = (height) - VerticalScroll.Value;

                    // Shuffle the top location of everything under the item that has been newly added
                    for (int i = e.Position + 1; i < Items.Count; i++)
                    {
                        (Items.GetByIndex(i) as UserControl).Top += childUc.Height;
                        // Children move with their parent whether visible or not, matching
                        // Collapse and Expand, which also shift hidden children.
                        for (int j = 0; j < Items.GetByIndex(i).Items.Count; j++)
                        {
                            UserControl childUserCtrl = Items.GetByIndex(i).Items.GetByIndex(j) as UserControl;
                            childUserCtrl.Top += childUc.Height;
                        }
                    }
                }
                else
                {
                    if (childUc != null)
                    {
                        // Children are indented; with the default of 30 and a 400-pixel client
                        // width, a child gets Left 30 and Width 370.
                        childUc.Width = ClientSize.Width - indentSize;
                        childUc.Left = indentSize;
                        childUc.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

                        // A child's Top starts directly below its parent. The parent's Top already
                        // includes the scroll offset, so nothing is subtracted here; for example,
                        // a parent at Top 80 that is 40 high, with two earlier 20-pixel siblings,
                        // puts the child at 160.
                        int top = (e.Parent as UserControl).Top;
                        int height = 0;
                        height = top + (e.Parent as UserControl).Height;
                        for (int i = 0; i < e.Position; i++)
                        {
                            UserControl uc = e.Parent.Items.GetByIndex(i) as UserControl;
                            height += uc.Height;
                        }

                        childUc.Top = height;

                        // Shuffle the top location of everything under the item that has been newly added
                        for (int i = e.Position + 1; i < e.Parent.Items.Count; i++)
                        {
                            UserControl uc = e.Parent.Items.GetByIndex(i) as UserControl;
                            uc.Top += childUc.Height;
                        }
                        
                        // Recheck if the child is expanded, then the controls under the its
                        // parent's hierarchy needs to be modified
                        if (IsExpanded((sender as IChildUserControl).ParentUserControl) == true)
                        {
                            // Only an expanded parent's children occupy space, so later parents
                            // and their children move down only then. A child added to a collapsed
                            // parent is positioned but hidden by AddSubItem, and Expand later
                            // counts its height with the rest.
                            int parentItemIndex = Items.IndexOfValue(e.Parent);
                            for (int j = parentItemIndex + 1; j < Items.Count; j++)
                            {
                                UserControl uc = Items.GetByIndex(j) as UserControl;
                                uc.Top += childUc.Height;
                                for (int k = 0; k < Items.GetByIndex(j).Items.Count; k++)
                                {
                                    UserControl childUserCtrl = Items.GetByIndex(j).Items.GetByIndex(k) as UserControl;
                                    childUserCtrl.Top += childUc.Height;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false without changes when the key is already present, and false after reporting
        /// through DBG.ERROR when an exception occurs. Throws ArgumentException when the control is
        /// not a UserControl and InvalidOperationException before InitPanel.
        /// </summary>
        public Boolean AddItem(IExtendedPanelKey key, IParentUserControl ctrlToAdd)
        {
            if (IsInitialized)
            {
                UserControl uc = ctrlToAdd as UserControl;
                if (uc != null)
                {
                    try
                    {
                        if (mItems.IndexOfKey(key) != -1)
                        {
                            return false;
                        }

                        // The sorted list decides the position; ItemAdded, subscribed in
                        // InitPanel, places the control from that position.
                        mItems.Add(key, ctrlToAdd);

                        // A mouse-down on the item itself selects it; nested controls get the same
                        // handler through SubscribeForEvents.
                        uc.MouseDown += new MouseEventHandler(UserControlSelect);

                        // Removing before adding keeps a single DoubleClick and MouseMove
                        // subscription on the item if the same control is added again.
                        try
                        {
                            uc.DoubleClick -= new EventHandler(ControlDoubleClick);
                        }
                        catch (Exception)
                        {

                        }
                        uc.DoubleClick += new EventHandler(ControlDoubleClick);
                        try
                        {
                            uc.MouseMove -= new MouseEventHandler(MouseMoveOnControl);
                        }
                        catch (Exception)
                        {

                        }
                        uc.MouseMove += new MouseEventHandler(MouseMoveOnControl);
                        // Clears and re-adds the handlers on every nested control, so each ends up
                        // with exactly one subscription even if it was wired before.
                        UnSubscribeFromEvents(uc);
                        SubscribeForEvents(uc);

                        // New parents start expanded. That is why AddSubItem shows their children
                        // at once and ItemAdded counts those children's heights when placing later
                        // parents.
                        NodeStates.Add(ctrlToAdd, true);
                       
                        Controls.Add(ctrlToAdd as UserControl);
                        // While the vertical scroll bar is showing, ClientSize excludes it, so the
                        // width is set again to fit beside the bar.
                        if (VScroll)
                        {
                            (ctrlToAdd as UserControl).Width = ClientSize.Width;
                        }

                        // Wires the parent's child list to the same layout handlers, unsubscribing
                        // first so that re-adding a control does not double them. Children added
                        // after this point go through ItemAdded's child branch.
                        if (ctrlToAdd.Items != null)
                        {
                            ctrlToAdd.Items.ItemAdded -= new EventHandler<ItemOperationEventArgs>(ItemAdded);
                            ctrlToAdd.Items.ItemRemoved -= new EventHandler<ItemOperationEventArgs>(ItemRemoved);
                            ctrlToAdd.Items.ItemAdded += new EventHandler<ItemOperationEventArgs>(ItemAdded);
                            ctrlToAdd.Items.ItemRemoved += new EventHandler<ItemOperationEventArgs>(ItemRemoved);
                        }

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        DBG.ERROR("ExtendedPanel - AddItem: " + ex.Message);
                        return false;
                    }
                }
                else
                {
                    throw new ArgumentException("The parameter does not inherit System.Windows.Forms.UserControl.");
                }
            }
            else
            {
                throw new InvalidOperationException("The component has not been initialized. Call the InitPanel() method before using the component.");
            }
        }

        /// <summary>
        /// Adds a child under a parent. Returns false when parent is null or an exception occurs,
        /// and throws when either control is not a UserControl or before InitPanel.
        /// </summary>
        public Boolean AddSubItem(IExtendedPanelKey key, IChildUserControl ctrlToAdd, IParentUserControl parent)
        {
            if (IsInitialized)
            {
                UserControl uc = ctrlToAdd as UserControl;
                if (uc != null)
                {
                    if (parent != null)
                    {
                        UserControl parentUc = parent as UserControl;
                        if (parentUc != null)
                        {
                            try
                            {
                                // ParentUserControl is set before the list add because the layout
                                // handlers read it to decide whether later parents move.
                                // GetKeyForValue, keyboard navigation and click selection also
                                // find the child's list through it.
                                ctrlToAdd.ParentUserControl = parent;
                                parent.Items.Add(key, ctrlToAdd);
                                // Only MouseDown is wired on the child itself; its nested controls
                                // get the full set of handlers below.
                                uc.MouseDown += new MouseEventHandler(UserControlSelect);

                                UnSubscribeFromEvents(uc);

                                SubscribeForEvents(uc);
                                // Children of a collapsed or untracked parent start hidden; their
                                // space is claimed when Expand runs.
                                if (IsExpanded(parent) == true)
                                {
                                    uc.Visible = true;
                                }
                                else
                                {
                                    uc.Visible = false;
                                }
                                Controls.Add(ctrlToAdd as UserControl);

                                return true;
                            }
                            catch (System.Exception ex)
                            {
                                DBG.ERROR("ExtendedPanel - AddSubItem" + ex.Message);
                                return false;
                            }
                        }
                        else
                        {
                            throw new ArgumentException("The parameter does not inherit System.Windows.Forms.UserControl.");
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("The parameter does not inherit System.Windows.Forms.UserControl.");
                }
            }
            else
            {
                throw new InvalidOperationException("The component has not been initialized. Call the InitPanel() method before using the component.");
            }

            // Reached only when parent is null; every other path returns or throws earlier.
            return false;
        }

        /// <summary>
        /// This function recursively subscribes for the mouse event to select the item.
        /// This is done since the user controls are designed and have other components
        /// like labels and tables which makes it difficult to find and chose the actual 
        /// user control to subscribe to its mouse down event.  we are required 
        /// to subscribe to each contained control recursively.
        /// </summary>
        /// <param name="ctrl">The control whose contained items are about to be subscribed to</param>
        private void SubscribeForEvents(Control ctrl)
        {
            // Walks the descendants depth-first without subscribing the control passed in, so
            // top-level items rely on the handlers AddItem and AddSubItem attach directly. Each
            // nested control forwards mouse, double-click and drag events to the panel's handlers,
            // which climb back to the item row with GetTopUserControl.
            foreach (Control c in ctrl.Controls)
            {
                c.MouseDown += new MouseEventHandler(UserControlSelect);
                c.DoubleClick += new EventHandler(ControlDoubleClick);
                c.MouseEnter += new EventHandler(MouseEnterOnControl);
                c.MouseLeave += new EventHandler(MouseLeaveOnControl);
                c.MouseUp += new MouseEventHandler(MouseUpOnControl);
                c.MouseMove += new MouseEventHandler(MouseMoveOnControl);
                c.DragEnter += new DragEventHandler(DragEnterOnControl);
                c.DragDrop += new DragEventHandler(DragDropOnControl);
                if (c.HasChildren)
                {
                    SubscribeForEvents(c);
                }
            }
        }

        /// <summary>
        /// Exact inverse of SubscribeForEvents over the same tree. Removing a handler that was
        /// never added has no effect, which lets the add methods call it on fresh controls.
        /// </summary>
        private void UnSubscribeFromEvents(Control ctrl)
        {
            foreach (Control c in ctrl.Controls)
            {
                c.MouseDown -= new MouseEventHandler(UserControlSelect);
                c.DoubleClick -= new EventHandler(ControlDoubleClick);
                c.MouseEnter -= new EventHandler(MouseEnterOnControl);
                c.MouseLeave -= new EventHandler(MouseLeaveOnControl);
                c.MouseUp -= new MouseEventHandler(MouseUpOnControl);
                c.MouseMove -= new MouseEventHandler(MouseMoveOnControl);
                c.DragEnter -= new DragEventHandler(DragEnterOnControl);
                c.DragDrop -= new DragEventHandler(DragDropOnControl);
                if (c.HasChildren)
                {
                    UnSubscribeFromEvents(c);
                }
            }
        }
        #endregion

        #region Handlers for events to functions
        /// <summary>
        /// Forwards a drag entering any nested control to the panel's own DragEnter, so a drag
        /// target handler on the panel sees drags over every item.
        /// </summary>
        private void DragEnterOnControl(object sender, DragEventArgs e)
        {
            this.OnDragEnter(e);
        }

        /// <summary>
        /// Likewise raises the panel's DragDrop for a drop on any nested control.
        /// </summary>
        private void DragDropOnControl(object sender, DragEventArgs e)
        {
            this.OnDragDrop(e);
        }

        /// <summary>
        /// Hover applies to the whole item row, found from whichever nested control the pointer
        /// entered. In BackColor mode, the item's current colour and identity are saved before
        /// painting, so leaving can restore the colour and a click can reuse it.
        /// </summary>
        private void MouseEnterOnControl(object sender, EventArgs e)
        {
            try
            {
                UserControl uc = GetTopUserControl(sender as Control);
                ICustomUserControl ctrl = uc as ICustomUserControl;

                // A control not inside an item of this panel yields null and is ignored.
                if (uc == null)
                {
                    return;
                }

                if (!userControlHovering)
                {
                    IParentUserControl parent = uc as IParentUserControl;
                    // Saved so MouseLeaveOnControl can restore it and UserControlSelect can use it
                    // if the item is clicked while hovered.
                    beforeHoverColor = uc.BackColor;
                    hoveredControl = uc;
                    if (parent != null)
                    {
                        uc.BackColor = parentItemHoverColor;
                    }
                    else
                    {
                        uc.BackColor = childItemHoverColor;
                    }
                    ctrl.SetHover();
                }
                else
                {
                    ctrl.SetHover();
                }
            }
            catch (Exception except)
            {
                DBG.ERROR(except.Message + except.StackTrace);
            }
        }

        /// <summary>
        /// Colour of the hovered item before the hover colour was painted; meaningful only while
        /// hoveredControl is not null.
        /// </summary>
        Color beforeHoverColor;
        /// <summary>
        /// The item currently painted with the panel's hover colour, or null.
        /// </summary>
        UserControl hoveredControl;
        /// <summary>
        /// In BackColor mode, a selected item gets its selection colour back rather than
        /// beforeHoverColor, which would otherwise erase the selection. Example with a white item,
        /// light hover and blue selection: Enter saves white, a click keeps white in mItemOldColor
        /// and paints blue, Leave repaints blue, and a later deselection restores white.
        /// </summary>
        private void MouseLeaveOnControl(object sender, EventArgs e)
        {
            try
            {
                UserControl uc = GetTopUserControl(sender as Control);
                ICustomUserControl ctrl = uc as ICustomUserControl;

                if (uc == null)
                {
                    return;
                }

                if (!userControlHovering)
                {
                    IParentUserControl parent = uc as IParentUserControl;
                    // Cleared first, so a click after leaving reads the item's real BackColor into
                    // mItemOldColor.
                    hoveredControl = null;
                    if (!userControlSelection && uc.Equals(selectedItem.Value as UserControl))
                    {
                        uc.BackColor = (parent != null) ? parentSelectedColor : childSelectedColor;
                    }
                    else if (parent != null)
                    {
                        uc.BackColor = beforeHoverColor;
                    }
                    else
                    {
                        uc.BackColor = beforeHoverColor;
                    }
                    ctrl.RemoveHover();
                }
                else
                {
                    ctrl.RemoveHover();
                }
            }
            catch (Exception except)
            {
                DBG.ERROR(except.Message + except.StackTrace);
            }
        }

        /// <summary>
        /// A right-button release runs the same selection as a mouse-down, so right-clicking an
        /// item makes it the selection.
        /// </summary>
        private void MouseUpOnControl(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    UserControlSelect(sender, e);
                }
            }
            catch (Exception except)
            {
                DBG.ERROR(except.Message + except.StackTrace);
            }
        }

        /// <summary>
        /// Starts a drag only while dragOriginBox is armed, the left button is held at this moment
        /// and the pointer has left the box. Because the live button state is checked, moving after
        /// release never drags; a press at (10,10) with a 4x4 DragSize arms (8,8,4,4), and a move
        /// to (12,10) lies outside it.
        /// </summary>
        private void MouseMoveOnControl(object sender, MouseEventArgs e)
        {
            if (dragOriginBox != Rectangle.Empty
                && System.Windows.Forms.Control.MouseButtons == MouseButtons.Left
                && !dragOriginBox.Contains(e.X, e.Y))
            {
                // Other apps will receive this data type.
                DataObject dao = new DataObject("MiviTec.ActivityItem", SelectedItem.Key);

                // DoDragDrop returns when the drag ends. The payload is the selected key, which
                // the preceding mouse-down selected, and clearing the box afterwards means a new
                // press is needed to drag again.
                this.DoDragDrop(dao, DragDropEffects.All);
                dragOriginBox = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Selects the item first, so SelectedItem refers to the clicked one, then toggles a
        /// parent's expansion. ItemDoubleClick is raised for parents and children alike.
        /// </summary>
        private void ControlDoubleClick(object sender, EventArgs e)
        {
            try
            {
                UserControlSelect(sender, e);
                IParentUserControl parent = SelectedItem.Value as IParentUserControl;

                if (parent != null)
                {
                    if (!IsExpanded(parent).Value)
                    {
                        Expand(parent);
                    }
                    else
                    {
                        Collapse(parent);
                    }

                    if (ItemDoubleClick != null)
                    {
                        ItemDoubleClick();
                    }
                }
                else
                {
                    if (ItemDoubleClick != null)
                    {
                        ItemDoubleClick();
                    }
                }
            }
            catch (Exception except)
            {
                DBG.ERROR(except.Message + except.StackTrace);
            }
        }
        #endregion

        #region Key to Process
        /// <summary>
        /// Keyboard navigation in display order: a parent, then its children when expanded, then
        /// the next parent. Only the tested message kind is processed; for any other message false
        /// is returned without consulting the base class. Enter, Delete and F5 raise their events
        /// but return false, so normal key processing continues.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Boolean bHandled = false;

            if (msg.Msg == 0x0100)
            {
                switch (keyData)
                {
                    // Down moves to the row below in display order and does nothing when nothing
                    // is selected.
                    case Keys.Down:
                        KeyValuePair<IExtendedPanelKey, ICustomUserControl> oldParent =
                            new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
                        if (selectedItem.Value != null)
                        {
                            // A parent missing from nodeStates gives a null state, and Down then
                            // leaves the selection where it is.
                            if (selectedItem.Value is IParentUserControl)
                            {
                                Nullable<Boolean> expanded = IsExpanded(selectedItem.Value as IParentUserControl);
                                if (expanded.HasValue)
                                {
                                    // An expanded parent with children steps into its first child.
                                    if (expanded.Value && (selectedItem.Value as IParentUserControl).Items.Count > 0)
                                    {
                                        oldParent = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                        if (userControlSelection)
                                        {
                                            oldParent.Value.RemoveSelection();
                                            (oldParent.Value as UserControl).Refresh();
                                        }
                                        else
                                        {
                                            (oldParent.Value as UserControl).BackColor = mItemOldColor;
                                        }
                                        IChildUserControl newItemUc = (selectedItem.Value as IParentUserControl).Items.GetByIndex(0);
                                        IExtendedPanelKey newItemKey = (selectedItem.Value as IParentUserControl).Items.GetKey(0);
                                        selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, newItemUc);
                                        mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                        if (userControlSelection)
                                        {
                                            selectedItem.Value.SetSelection();
                                        }
                                        else
                                        {
                                            (selectedItem.Value as UserControl).BackColor = childSelectedColor;
                                        }
                                    }
                                    else
                                    {
                                        // A collapsed or childless parent steps to the next
                                        // parent; on the last parent nothing changes.
                                        int index = Items.IndexOfValue(selectedItem.Value as IParentUserControl);
                                        if (index < Items.Count - 1)
                                        {
                                            oldParent = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                            if (userControlSelection)
                                            {
                                                oldParent.Value.RemoveSelection();
                                                (oldParent.Value as UserControl).Refresh();
                                            }
                                            else
                                            {
                                                (oldParent.Value as UserControl).BackColor = mItemOldColor;
                                            }
                                            IParentUserControl newItemUc = Items.GetByIndex(index + 1);
                                            IExtendedPanelKey newItemKey = Items.GetKey(index + 1);
                                            selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, newItemUc);
                                            mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                            if (userControlSelection)
                                            {
                                                selectedItem.Value.SetSelection();
                                            }
                                            else
                                            {
                                                (selectedItem.Value as UserControl).BackColor = parentSelectedColor;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (selectedItem.Value is IChildUserControl)
                            {
                                // From a child, Down goes to the next sibling, or from the last
                                // child to the next parent; the last child of the last parent
                                // stays selected.
                                IParentUserControl parent = (selectedItem.Value as IChildUserControl).ParentUserControl;
                                int parentIndex = Items.IndexOfValue(parent);
                                // The child's position comes from its key in the parent's list.
                                int childIndex = parent.Items.IndexOfKey(selectedItem.Key);
                                if (childIndex < parent.Items.Count - 1)
                                {
                                    oldParent = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                    if (userControlSelection)
                                    {
                                        oldParent.Value.RemoveSelection();
                                        (oldParent.Value as UserControl).Refresh();
                                    }
                                    else
                                    {
                                        (oldParent.Value as UserControl).BackColor = mItemOldColor;
                                    }
                                    IChildUserControl newItemUc = parent.Items.GetByIndex(childIndex + 1);
                                    IExtendedPanelKey newItemKey = parent.Items.GetKey(childIndex + 1);
                                    selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, newItemUc);
                                    mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                    if (userControlSelection)
                                    {
                                        selectedItem.Value.SetSelection();
                                    }
                                    else
                                    {
                                        (selectedItem.Value as UserControl).BackColor = childSelectedColor;
                                    }
                                }
                                else if (childIndex == parent.Items.Count - 1)
                                {
                                    if (parentIndex < Items.Count - 1)
                                    {
                                        oldParent = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                        if (userControlSelection)
                                        {
                                            oldParent.Value.RemoveSelection();
                                            (oldParent.Value as UserControl).Refresh();
                                        }
                                        else
                                        {
                                            (oldParent.Value as UserControl).BackColor = mItemOldColor;
                                        }
                                        IParentUserControl newItemUc = Items.GetByIndex(parentIndex + 1);
                                        IExtendedPanelKey newItemKey = Items.GetKey(parentIndex + 1);
                                        selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, newItemUc);
                                        mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                        if (userControlSelection)
                                        {
                                            selectedItem.Value.SetSelection();
                                        }
                                        else
                                        {
                                            (selectedItem.Value as UserControl).BackColor = parentSelectedColor;
                                        }
                                    }
                                }
                            }
                            // SelectedItemChanged is raised after every Down with a selection,
                            // with a null sender; if nothing moved, the old key and control in the
                            // arguments are null.
                            ScrollControlIntoView(selectedItem.Value as Control);
                            if (SelectedItemChanged != null)
                            {
                                SelectedItemChanged(null,
                                    new SelectedItemChangedEventArgs(oldParent.Key, oldParent.Value));
                            }
                        }
                        bHandled = true;
                        break;
                    // Up moves to the row above in display order and does nothing when nothing is
                    // selected.
                    case Keys.Up:
                        KeyValuePair<IExtendedPanelKey, ICustomUserControl> oldChild =
                            new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
                        if (selectedItem.Value != null)
                        {
                            if (selectedItem.Value is IParentUserControl)
                            {
                                int index = Items.IndexOfValue(selectedItem.Value as IParentUserControl);
                                // The first parent has nothing above it, so Up leaves it selected.
                                if (index > 0)
                                {
                                    IParentUserControl newItemUc = Items.GetByIndex(index - 1);
                                    // A previous parent that is collapsed or has no children is
                                    // selected itself; otherwise its last child is selected, since
                                    // that is the row directly above.
                                    Boolean collapsed = IsExpanded(newItemUc) == false;
                                    if (collapsed || (newItemUc.Items.Count == 0))
                                    {
                                        oldChild = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                        if (userControlSelection)
                                        {
                                            oldChild.Value.RemoveSelection();
                                            (oldChild.Value as UserControl).Refresh();
                                        }
                                        else
                                        {
                                            (oldChild.Value as UserControl).BackColor = mItemOldColor;
                                        }
                                        IExtendedPanelKey newItemKey = Items.GetKey(index - 1);
                                        selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, newItemUc);
                                        mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                        if (userControlSelection)
                                        {
                                            selectedItem.Value.SetSelection();
                                        }
                                        else
                                        {
                                            (selectedItem.Value as UserControl).BackColor = parentSelectedColor;
                                        }
                                    }
                                    else
                                    {
                                        oldChild = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                        if (userControlSelection)
                                        {
                                            oldChild.Value.RemoveSelection();
                                            (oldChild.Value as UserControl).Refresh();
                                        }
                                        else
                                        {
                                            (oldChild.Value as UserControl).BackColor = mItemOldColor;
                                        }
                                        IExtendedPanelKey newItemKey = newItemUc.Items.GetKey(newItemUc.Items.Count - 1);
                                        IChildUserControl child = newItemUc.Items.GetByIndex(newItemUc.Items.Count - 1);
                                        selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, child);
                                        mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                        if (userControlSelection)
                                        {
                                            selectedItem.Value.SetSelection();
                                        }
                                        else
                                        {
                                            (selectedItem.Value as UserControl).BackColor = childSelectedColor;
                                        }
                                    }
                                }
                            }
                            else if (selectedItem.Value is IChildUserControl)
                            {
                                IParentUserControl parent = (selectedItem.Value as IChildUserControl).ParentUserControl;
                                int parentIndex = Items.IndexOfValue(parent);
                                int childIndex = parent.Items.IndexOfKey(selectedItem.Key);
                                // From a child, Up goes to the previous sibling, or from the first
                                // child to its own parent.
                                if (childIndex > 0)
                                {
                                    oldChild = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                    if (userControlSelection)
                                    {
                                        oldChild.Value.RemoveSelection();
                                        (oldChild.Value as UserControl).Refresh();
                                    }
                                    else
                                    {
                                        (oldChild.Value as UserControl).BackColor = mItemOldColor;
                                    }
                                    IChildUserControl newItemUc = parent.Items.GetByIndex(childIndex - 1);
                                    IExtendedPanelKey newItemKey = parent.Items.GetKey(childIndex - 1);
                                    selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, newItemUc);
                                    mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                    if (userControlSelection)
                                    {
                                        selectedItem.Value.SetSelection();
                                    }
                                    else
                                    {
                                        (selectedItem.Value as UserControl).BackColor = childSelectedColor;
                                    }
                                }
                                else if (childIndex == 0)
                                {
                                    oldChild = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                                    if (userControlSelection)
                                    {
                                        oldChild.Value.RemoveSelection();
                                        (oldChild.Value as UserControl).Refresh();
                                    }
                                    else
                                    {
                                        (oldChild.Value as UserControl).BackColor = mItemOldColor;
                                    }
                                    // The parent's key is read by its index in the parent list,
                                    // because child keys and parent keys live in different lists.
                                    IExtendedPanelKey newItemKey = Items.GetKey(parentIndex);
                                    selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(newItemKey, parent);
                                    mItemOldColor = (selectedItem.Value as UserControl).BackColor;
                                    if (userControlSelection)
                                    {
                                        selectedItem.Value.SetSelection();
                                    }
                                    else
                                    {
                                        (selectedItem.Value as UserControl).BackColor = parentSelectedColor;
                                    }
                                }
                            }
                            // As with Down, the change event fires even when the selection stayed
                            // where it was.
                            ScrollControlIntoView(selectedItem.Value as Control);
                            if (SelectedItemChanged != null)
                            {
                                SelectedItemChanged(null,
                                    new SelectedItemChangedEventArgs(oldChild.Key, oldChild.Value));
                            }
                        }
                        bHandled = true;
                        break;
                    // Right and Left expand or collapse a selected parent, and are consumed even
                    // when a child or nothing is selected.
                    case Keys.Right:
                        if (selectedItem.Value is IParentUserControl)
                        {
                            Expand(selectedItem.Value as IParentUserControl);
                        }
                        bHandled = true;
                        break;
                    case Keys.Left:
                        if (selectedItem.Value is IParentUserControl)
                        {
                            Collapse(selectedItem.Value as IParentUserControl);
                        }
                        bHandled = true;
                        break;
                    // Enter is reported as a double-click but not marked handled.
                    case Keys.Enter:
                        if (ItemDoubleClick != null)
                        {
                            ItemDoubleClick();
                        }
                        break;
                    // Delete only raises a request; this method removes nothing itself.
                    case Keys.Delete:
                        if (ItemDeleteRequest != null)
                        {
                            ItemDeleteRequest();
                        }
                        break;
                    // End and Home select the last or first parent, never a child, through
                    // SelectParentItem; on an empty list they still consume the key.
                    case Keys.End:
                        if ((mItems.Count) > 0)
                        {
                            KeyValuePair<IExtendedPanelKey, IParentUserControl> lastItem = GetItem(mItems.Count - 1);
                            if (lastItem.Key != null && lastItem.Value != null)
                            {
                                SelectParentItem(lastItem);
                            }
                        }
                        bHandled = true;
                        break;
                    case Keys.Home:
                        if ((mItems.Count) > 0)
                        {
                            KeyValuePair<IExtendedPanelKey, IParentUserControl> firstItem = GetItem(0);
                            if (firstItem.Key != null && firstItem.Value != null)
                            {
                                SelectParentItem(firstItem);
                            }
                        }
                        bHandled = true;
                        break;
                    // Page Up estimates rows per page from the panel height and the first parent's
                    // height, counting parents only. For example, Height 300 and 40-pixel items
                    // give 7 (7.5 truncated); from parent index 10 it selects index 3, and from
                    // index 5 it clamps to index 0.
                    case Keys.Prior:
                        if ((mItems.Count) > 0)
                        {
                            KeyValuePair<IExtendedPanelKey, IParentUserControl> item = GetItem(0);
                            int controlHeight = (item.Value as UserControl).Height;
                            int itemsPerPage = (int)((float)Height / (float)controlHeight);
                            int selectedItemIndex = IndexOfKey(selectedItem.Key);

                            if ((selectedItemIndex - itemsPerPage) >= 0)
                            {
                                KeyValuePair<IExtendedPanelKey, IParentUserControl> itemToSelect = GetItem(selectedItemIndex - itemsPerPage);
                                SelectParentItem(itemToSelect);
                            }
                            else
                            {
                                SelectParentItem(GetItem(0));
                            }
                            // Marked handled only when there are parents; on an empty list the key
                            // falls through with false.
                            bHandled = true;
                        }
                        break;
                    // Page Down needs a current selection, then moves the same page size down and
                    // clamps to the last parent. For example, with 7 per page and 12 parents, from
                    // index 8 the target 15 is past the end, so index 11 is selected.
                    case Keys.Next:
                        if (((mItems.Count) > 0) && (selectedItem.Key != null))
                        {
                            int nCtrlHeight = (GetItem(0).Value as UserControl).Height;

                            int itemsPerPage = (int)((float)Height / (float)nCtrlHeight);
                            int selectedItemIndex = IndexOfKey(selectedItem.Key);

                            if (((selectedItemIndex + itemsPerPage) < mItems.Count))
                            {
                                KeyValuePair<IExtendedPanelKey, IParentUserControl> itemToSelect = GetItem(selectedItemIndex + itemsPerPage);
                                SelectParentItem(itemToSelect);
                            }
                            else
                            {
                                SelectParentItem(GetItem(mItems.Count - 1));
                            }
                            bHandled = true;
                        }
                        break;
                    // F5 raises RefreshRequested and leaves the key unhandled.
                    case Keys.F5:
                        if (RefreshRequested != null)
                        {
                            RefreshRequested(this, EventArgs.Empty);
                        }
                        break;
                    // Other keys keep the standard command-key processing.
                    default:
                        bHandled = base.ProcessCmdKey(ref msg, keyData);
                        break;
                }
            }

            return bHandled;
        }
        #endregion

        #region Event to get the selected item
        public delegate void SelectionChangeEventHandler(object sender, SelectedItemChangedEventArgs e);
        public delegate void DoubleClickEventHandler();
        public delegate void SingleClickEventHandler();
        public delegate void DeleteRequestHandler();
        public delegate void ItemStateChangeEventHandler(object sender, ItemStateChangedEventArgs e);
        /// <summary>
        /// Raised with the previous key and control in the arguments. The sender is the new control
        /// from SelectParentItem, the control that received the click from UserControlSelect, and
        /// null from arrow-key moves.
        /// </summary>
        public event SelectionChangeEventHandler SelectedItemChanged;

        public event DoubleClickEventHandler ItemDoubleClick;

        /// <summary>
        /// Raised on every selecting click or right-button release, even when the item was already
        /// selected.
        /// </summary>
        public event SingleClickEventHandler ItemClick;

        public event DeleteRequestHandler ItemDeleteRequest;

        /// <summary>
        /// Raised after Collapse or Expand has moved the layout, with the parent as sender and its
        /// index in the parent list.
        /// </summary>
        public event ItemStateChangeEventHandler ItemCollapsed;

        public event ItemStateChangeEventHandler ItemExpanded;

        public event EventHandler RefreshRequested;

        /// <summary>
        /// Selects the item row containing the clicked control, raises ItemClick every time, and
        /// arms a drag for mouse events. The selection work runs only when a different item is
        /// clicked, so clicking the selected item again changes no colours.
        /// </summary>
        private void UserControlSelect(object sender, EventArgs e)
        {
            try
            {
                UserControl uc = GetTopUserControl(sender as Control);

                if (uc == null)
                {
                    return;
                }
                uc.Focus();

                if (!uc.Equals(selectedItem.Value as UserControl))
                {
                    KeyValuePair<IExtendedPanelKey, ICustomUserControl> oldParent =
                        new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(null, null);
                    if (selectedItem.Value != null)
                    {
                        if (userControlSelection)
                        {
                            selectedItem.Value.RemoveSelection();
                        }
                        else
                        {
                            (selectedItem.Value as UserControl).BackColor = mItemOldColor;
                        }
                        oldParent = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(selectedItem.Key, selectedItem.Value);
                    }

                    // If the panel is currently painting this item's hover colour, its real colour
                    // is beforeHoverColor, not BackColor; saving BackColor would put the hover
                    // colour back on deselection.
                    mItemOldColor = (!userControlHovering && uc.Equals(hoveredControl)) ? beforeHoverColor : uc.BackColor;
                    IParentUserControl parent = uc as IParentUserControl;
                    ICustomUserControl ctrl = uc as ICustomUserControl;
                    if (parent != null)
                    {
                        // Keys are looked up by the control's position: in the parent list for a
                        // parent, or in the owning parent's child list for a child.
                        IExtendedPanelKey itemKey = Items.GetKey(Items.IndexOfValue(parent));
                        selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(itemKey, ctrl);
                        if (userControlSelection)
                        {
                            parent.SetSelection();
                        }
                        else
                        {
                            uc.BackColor = parentSelectedColor;
                        }
                    }
                    else
                    {
                        IChildUserControl child = uc as IChildUserControl;
                        if (child != null)
                        {
                            IParentUserControl parentUc = child.ParentUserControl;
                            // A child's key is read from its owning parent's list, reached through
                            // ParentUserControl.
                            IExtendedPanelKey childItemKey = parentUc.Items.GetKey(parentUc.Items.IndexOfValue(child));
                            selectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(childItemKey, ctrl);
                            if (userControlSelection)
                            {
                                child.SetSelection();
                            }
                            else
                            {
                                uc.BackColor = childSelectedColor;
                            }
                        }
                    }
                    if (SelectedItemChanged != null)
                    {
                        SelectedItemChanged(sender,
                            new SelectedItemChangedEventArgs(oldParent.Key, oldParent.Value));
                    }
                }

                if (ItemClick != null)
                {
                    ItemClick();
                }

                // Only mouse events arm a drag, since DoubleClick passes plain EventArgs. The box
                // is DragSize centred on the press point in the sender's coordinates; for example,
                // a 4x4 DragSize at (10,10) gives (8,8,4,4).
                if (e is MouseEventArgs)
                {
                    MouseEventArgs dd = e as MouseEventArgs;
                    Size dragSize = SystemInformation.DragSize;
                    dragOriginBox = new Rectangle(new Point(dd.X - (dragSize.Width / 2), dd.Y - (dragSize.Height / 2)), dragSize);
                }

            }
            catch (Exception except)
            {
                DBG.ERROR("ExtendedPanel - UserControlSelect: " + except.Message + except.StackTrace);
            }
        }

        /// <summary>
        /// Climbs the parent chain from any nested control to the UserControl whose direct Parent
        /// is this panel, that is, the item row; UserControls nested deeper are passed through.
        /// Returns null on reaching a UserControl that has no parent.
        /// </summary>
        private UserControl GetTopUserControl(Control control)
        {
            UserControl uc = control as UserControl;
            if (uc != null)
            {
                if (uc.Parent != null)
                {
                    if (control.Parent.Equals(this))
                    {
                        return uc;
                    }
                    else
                    {
                        return GetTopUserControl(control.Parent);
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return GetTopUserControl(control.Parent);
            }
        }

        #endregion
        /// <summary>
        /// Designer stub that only suspends and resumes layout; it adds no controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ExtendedPanel
            //
            this.ResumeLayout(false);
        }
    }
}
