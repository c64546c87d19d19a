/*
 * Extends a SourceGrid data grid of ActivityItem rows with a remembered multi-key sort, per-row
 * click areas and a list-changed callback. SortByColumn sets the header arrows, then has
 * GetSortDescriptions build and store a sort collection, which SortDataSource applies to the
 * BoundListEx data source. Bind reapplies that stored sort whenever data is rebound, then resizes
 * the columns. The stored collection is shared state: SortDataSource does nothing until
 * GetSortDescriptions has stored one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Controllers;
using DrariFen.Client.UI.Classes;
using System.Drawing.Imaging;

namespace DrariFen.Client.UI.Classes
{
    [System.ComponentModel.ToolboxItem(true)]
    internal class ActivityItemGrid : SourceGrid.DataGrid
    {
        #region Constructor
        public ActivityItemGrid()
            : base()
        {
            fileClickList = new Dictionary<int, ActivityItemCellClickEvent.ClickAreas>();
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Reused one-element array for restoring the selection after a sort, because
        /// SelectedDataRows is assigned as an array.
        /// </summary>
        ActivityItem[] focusRow = new ActivityItem[1];
        /// <summary>
        /// Last sort built by GetSortDescriptions; stays null until a call yields at least one
        /// description, and is kept unchanged when a later call yields none.
        /// </summary>
        System.ComponentModel.ListSortDescriptionCollection lastListSortDescriptionCollection = null;
        /// <summary>
        /// Filled lazily by GetClickAreaForRow and keyed by row index; nothing here removes
        /// entries.
        /// </summary>
        Dictionary<int, ActivityItemCellClickEvent.ClickAreas> fileClickList;
        /// <summary>
        /// Invoked after the base grid has handled a change in the bound list.
        /// </summary>
        public ListChangedDelegate OnListChanged;
        
        /// <summary>
        /// ReadOnly folder indicator.
        /// </summary>
        public bool IsReadOnlyFolderSelected = false;
        #endregion


        #region Methods

        /// <summary>
        /// Reapplies the stored sort, and is skipped when none is stored or the list is null. With
        /// keepSelection, the first selected item is remembered and re-selected afterwards, because
        /// sorting reorders the rows.
        /// </summary>
        public void SortDataSource(bool keepSelection) 
        {
            if (lastListSortDescriptionCollection != null && !((BoundListEx<ActivityItem>)base.DataSource).IsListNull())
            {
                ActivityItem itemToFocus = null;
                if (keepSelection && this.SelectedDataRows.Length > 0)
                {
                    itemToFocus = (ActivityItem)this.SelectedDataRows[0];
                }

                base.DataSource.ApplySort(this.lastListSortDescriptionCollection);
                if (itemToFocus != null)
                {
                    focusRow[0] = itemToFocus;
                    this.SelectedDataRows = focusRow;
                }
            }
        }

        /// <summary>
        /// Returns the click areas for a row index, creating and caching an empty instance on first
        /// request so that repeated calls return the same object.
        /// </summary>
        public ActivityItemCellClickEvent.ClickAreas GetClickAreaForRow(int row)
        {
            if (!this.fileClickList.ContainsKey(row))
            {
                this.fileClickList.Add(row, new ActivityItemCellClickEvent.ClickAreas());
            }

            return this.fileClickList[row];           
        }

        /// <summary>
        /// Sort the browser grid by a given column
        /// </summary>
        /// <param name="column">Which column to be sorted by</param>
        /// <param name="direction">The sorting direction</param>
        public void SortByColumn(SourceGrid.DataGridColumn column, System.ComponentModel.ListSortDirection direction)
        {            
            // Set column arrow for all columns
            foreach (SourceGrid.DataGridColumn columns in this.Columns)
            {
                DevAge.Drawing.HeaderSortStyle sstyle = DevAge.Drawing.HeaderSortStyle.None;
                SortableHeader headerModel = (SortableHeader)columns.HeaderCell.Model.FindModel(typeof(ISortableHeader));

                if (columns.Equals(column))
                {
                    if (direction == System.ComponentModel.ListSortDirection.Descending)
                        sstyle = DevAge.Drawing.HeaderSortStyle.Descending;
                    else
                        sstyle = DevAge.Drawing.HeaderSortStyle.Ascending;
                }

                // Every column except the chosen one gets HeaderSortStyle.None, so only the sorted
                // column shows an arrow.
                headerModel.SortStatus = new SortStatus(sstyle, null);
            }

            // Sort Grid
            SourceGrid.SortRangeRowsEventArgs e = new SourceGrid.SortRangeRowsEventArgs(new SourceGrid.Range(), column.Index, direction == System.ComponentModel.ListSortDirection.Ascending, null);
            // The returned array is not used here because GetSortDescriptions stores it, and
            // SortDataSource then applies it without keeping the selection.
            this.GetSortDescriptions(e);
            this.SortDataSource(false);
        }

        /// <summary>
        /// Builds up to two sort keys: the key column's property, then a fixed tie-breaker. The
        /// tie-breaker is the first date-cell column, descending, or the first name-cell column,
        /// ascending, when the key already is that date property. For example, keying on a name
        /// column gives name then date descending, while keying on the date column gives date then
        /// name ascending. resetLength counts the keys so the array has no empty slots.
        /// </summary>
        protected override System.ComponentModel.ListSortDescription[] GetSortDescriptions(SourceGrid.SortRangeRowsEventArgs e)
        {
            System.ComponentModel.PropertyDescriptor keyProperty = this.Columns[e.KeyColumn].PropertyColumn;

            System.ComponentModel.ListSortDescription keyListSort = null;
            System.ComponentModel.ListSortDescription dateListSort = null;
            System.ComponentModel.ListSortDescription nameListSort = null;
            System.ComponentModel.ListSortDescription[] reset = null;
            int resetLength = 0;

            if (keyProperty != null)
            {
                System.ComponentModel.ListSortDirection direction;
                if (e.Ascending)
                    direction = System.ComponentModel.ListSortDirection.Ascending;
                else
                    direction = System.ComponentModel.ListSortDirection.Descending;

                keyListSort = new System.ComponentModel.ListSortDescription(keyProperty, direction);
                resetLength++;
            }

            // Find static sort on created/modified date column
            foreach (SourceGrid.DataGridColumn column in this.Columns)
            {
                // The first column whose data view is an ActivityItemDateCell supplies the
                // secondary key, and later date columns are ignored.
                if (column.DataCell.View.GetType() == typeof(ActivityItemDateCell))
                {
                    dateListSort = new System.ComponentModel.ListSortDescription(column.PropertyColumn, System.ComponentModel.ListSortDirection.Descending);
                    resetLength++;
                    break;
                }
            }

            // Use static sort on file/folder name instead if the key sort is already on the date column
            if (keyListSort != null && dateListSort != null && keyListSort.PropertyDescriptor.Equals(dateListSort.PropertyDescriptor))
            {
                // Dropping the date key avoids sorting twice on the same property.
                dateListSort = null;
                resetLength--;

                foreach (SourceGrid.DataGridColumn column in this.Columns)
                {
                    if (column.DataCell.View.GetType() == typeof(ActivityItemNameCell))
                    {
                        nameListSort = new System.ComponentModel.ListSortDescription(column.PropertyColumn, System.ComponentModel.ListSortDirection.Ascending);
                        resetLength++;
                        break;
                    }
                }
            }

            // When no key is found, null is returned and the previously stored sort stays in
            // effect.
            if (resetLength > 0)
            {
                int resetCount = 0;
                reset = new System.ComponentModel.ListSortDescription[resetLength];

                // Use key sort as primary sort
                if (keyListSort != null)
                {
                    reset[resetCount++] = keyListSort;
                }
                
                // Use date sorting as secondary sort
                if (dateListSort != null)
                {
                    reset[resetCount++] = dateListSort;
                }

                // Use name sorting as secondary sort when sorting by date
                if (nameListSort != null)
                {
                    reset[resetCount++] = nameListSort;
                }

                // Stored so that Bind and SortDataSource can reapply the same sort later.
                this.lastListSortDescriptionCollection = new System.ComponentModel.ListSortDescriptionCollection(reset);
            }

            return reset;
        }

        /// <summary>
        /// Binds data to the grid. Method available only for inheriting classes.
        /// </summary>
        protected override void Bind()
        {
            base.Bind();

            // Reapplies the remembered sort to the freshly bound data before the columns are
            // sized.
            if (!((BoundListEx<ActivityItem>)this.DataSource).IsListNull())
            {
                SortDataSource(false);                
            }

            ResizeColumns();
        }

        public void ResizeColumns()
        {
            // Sizes the columns to their content first, then stretches them to fill the grid
            // width.
            this.Columns.AutoSize(true);
            this.Columns.StretchToFit();
        }

        protected override void mBoundList_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Base handling runs first, so listeners are called after the grid has processed the
            // change.
            base.mBoundList_ListChanged(sender, e);

            // Now forward to our listeners
            if (this.OnListChanged != null)
            {
                this.OnListChanged();
            }
        }

        public delegate void ListChangedDelegate();
        #endregion
    }
}
