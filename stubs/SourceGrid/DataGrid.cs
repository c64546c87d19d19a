// Stands in for SourceGrid.DataGrid and its columns and rows (part of the SourceGrid / DevAge grid
// library, not served): a grid bound to a bound list, one fixed header row and a row per item,
// one column per item property; a click on a header sorts the list through its ApplySort.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevAge.ComponentModel;
using DevAge.Drawing;
using SourceGrid.Cells;
using SourceGrid.Cells.Models;

namespace SourceGrid
{
    public class DataGrid : GridVirtual
    {
        IBoundList dataSource;
        readonly DataGridRows rows;

        public DataGrid()
        {
            rows = new DataGridRows(this);
            Columns = new DataGridColumns(this);
            FixedRows = 1;
            EnableSort = true;
        }

        public DataGridColumns Columns { get; private set; }

        public new DataGridRows Rows
        {
            get { return rows; }
        }

        /// <summary>The list shown; setting one binds the grid to it, null empties the grid.</summary>
        public IBoundList DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource != null)
                    dataSource.ListChanged -= mBoundList_ListChanged;
                dataSource = value;
                if (dataSource == null)
                {
                    Selection.ResetSelection(false);
                    RefreshLayout();
                    return;
                }
                dataSource.ListChanged += mBoundList_ListChanged;
                Bind();
            }
        }

        /// <summary>The items of the selected rows, in row order; setting selects their rows.</summary>
        public object[] SelectedDataRows
        {
            get
            {
                return Selection.GetSelectionRegion().GetRowsIndex()
                    .Select(row => rows.IndexToDataSourceRow(row)).Where(item => item != null).ToArray();
            }
            set
            {
                List<int> selected = new List<int>();
                if (dataSource != null && value != null)
                    foreach (object item in value)
                    {
                        int index = dataSource.IndexOf(item);
                        if (index >= 0)
                            selected.Add(rows.DataSourceIndexToGridRowIndex(index));
                    }
                Selection.Set(selected);
                if (selected.Count > 0)
                    ShowRow(selected[0]);
            }
        }

        /// <summary>Kept for the callers; the grid itself deletes no rows, so it never asks.</summary>
        public string DeleteQuestionMessage { get; set; }
        /// <summary>Whether a click on a column header sorts by that column.</summary>
        public bool EnableSort { get; set; }
        /// <summary>Whether the stretchable columns fill the width whenever it changes.</summary>
        public bool AutoStretchColumnsToFitWidth { get; set; }
        public GridSelectionMode SelectionMode { get; set; }

        /// <summary>Takes the columns' properties from the list's items and shows its rows.</summary>
        protected virtual void Bind()
        {
            foreach (DataGridColumn column in Columns)
                column.Bind(dataSource);
            Selection.ResetSelection(false);
            Stretch();
        }

        /// <summary>Follows a change of the list: the selection keeps to its rows where they
        /// moved by one insert or delete, and is dropped when the whole list changed.</summary>
        protected virtual void mBoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    Selection.Shift(rows.DataSourceIndexToGridRowIndex(e.NewIndex), 1);
                    break;
                case ListChangedType.ItemDeleted:
                    Selection.Shift(rows.DataSourceIndexToGridRowIndex(e.NewIndex), -1);
                    break;
                case ListChangedType.ItemChanged:
                    break;
                default:
                    Selection.ResetSelection(false);
                    break;
            }
            Stretch();
        }

        /// <summary>The sort a header click asks for: the clicked column's property.</summary>
        protected virtual ListSortDescription[] GetSortDescriptions(SortRangeRowsEventArgs e)
        {
            PropertyDescriptor property = Columns[e.KeyColumn].PropertyColumn;
            if (property == null)
                return null;
            return new[] { new ListSortDescription(property, e.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending) };
        }

        /// <summary>Sorts by the clicked column, ascending first, then flipping on each click;
        /// only the clicked header shows an arrow.</summary>
        internal override void OnFixedRowClick(int column)
        {
            if (!EnableSort || dataSource == null)
                return;
            SortableHeader header = (SortableHeader)Columns[column].HeaderCell.Model.FindModel(typeof(ISortableHeader));
            bool ascending = header == null || header.SortStatus == null || header.SortStatus.Style != HeaderSortStyle.Ascending;
            ListSortDescription[] sorts = GetSortDescriptions(new SortRangeRowsEventArgs(new Range(), column, ascending, null));
            if (sorts == null)
                return;
            foreach (DataGridColumn each in Columns)
            {
                SortableHeader model = (SortableHeader)each.HeaderCell.Model.FindModel(typeof(ISortableHeader));
                if (model != null)
                    model.SortStatus = new SortStatus(each.Index == column ? (ascending ? HeaderSortStyle.Ascending : HeaderSortStyle.Descending) : HeaderSortStyle.None, null);
            }
            dataSource.ApplySort(new ListSortDescriptionCollection(sorts));
        }

        internal override void OnColumnResized()
        {
            Stretch();
        }

        protected override void OnResize(EventArgs e)
        {
            if (AutoStretchColumnsToFitWidth)
                Columns.StretchToFit();
            base.OnResize(e);
        }

        void Stretch()
        {
            if (AutoStretchColumnsToFitWidth)
                Columns.StretchToFit();
            RefreshLayout();
        }

        internal override GridRows GetRows()
        {
            return rows;
        }

        internal override int ColumnCount
        {
            get { return Columns.Count; }
        }

        internal override int GetColumnWidth(int column)
        {
            return Columns[column].Width;
        }

        internal override void SetColumnWidth(int column, int width)
        {
            Columns[column].Width = width;
        }

        internal override ICellVirtual GetCell(Position position)
        {
            DataGridColumn column = Columns[position.Column];
            return position.Row < FixedRows ? column.HeaderCell : column.DataCell;
        }
    }

    public class DataGridRows : GridRows
    {
        readonly DataGrid grid;

        internal DataGridRows(DataGrid grid)
        {
            this.grid = grid;
        }

        public override int Count
        {
            get { return grid.FixedRows + (grid.DataSource == null ? 0 : grid.DataSource.Count); }
        }

        public int IndexToDataSourceIndex(int row)
        {
            return row - grid.FixedRows;
        }

        /// <summary>The item shown in the row; null for a header row or no row.</summary>
        public object IndexToDataSourceRow(int row)
        {
            int index = IndexToDataSourceIndex(row);
            IBoundList list = grid.DataSource;
            return list != null && index >= 0 && index < list.Count ? list[index] : null;
        }

        public int DataSourceIndexToGridRowIndex(int index)
        {
            return index + grid.FixedRows;
        }
    }

    public class DataGridColumn
    {
        readonly DataGrid grid;
        readonly string propertyName;
        int width = 80;

        internal DataGridColumn(DataGrid grid, string propertyName, string caption, ICellVirtual dataCell)
        {
            this.grid = grid;
            this.propertyName = propertyName;
            HeaderCell = new Cells.DataGrid.ColumnHeader(caption);
            DataCell = dataCell;
            dataCell.Model.ValueModel = new ItemValue(this);
            AutoSizeMode = AutoSizeMode.EnableStretch | AutoSizeMode.EnableAutoSizeView;
            Bind(grid.DataSource);
        }

        public int Width
        {
            get { return width; }
            set { width = value; grid.RefreshLayout(); }
        }

        public AutoSizeMode AutoSizeMode { get; set; }
        public ICellVirtual HeaderCell { get; private set; }
        public ICellVirtual DataCell { get; private set; }
        /// <summary>The item property the column shows, once the grid has a list.</summary>
        public PropertyDescriptor PropertyColumn { get; private set; }

        public int Index
        {
            get { return grid.Columns.IndexOf(this); }
        }

        internal void Bind(IBoundList list)
        {
            if (list != null)
                PropertyColumn = list.GetItemProperties().Find(propertyName, false);
        }

        /// <summary>A data cell's value: the column's property of the row's item.</summary>
        class ItemValue : IValueModel
        {
            readonly DataGridColumn column;

            public ItemValue(DataGridColumn column)
            {
                this.column = column;
            }

            public object GetValue(CellContext context)
            {
                object item = column.grid.Rows.IndexToDataSourceRow(context.Position.Row);
                return item == null || column.PropertyColumn == null ? null : column.PropertyColumn.GetValue(item);
            }
        }
    }

    public class DataGridColumns : IEnumerable<DataGridColumn>
    {
        const int MinStretchWidth = 40;
        readonly DataGrid grid;
        readonly List<DataGridColumn> columns = new List<DataGridColumn>();

        internal DataGridColumns(DataGrid grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public DataGridColumn this[int index]
        {
            get { return columns[index]; }
        }

        /// <summary>A column showing the items' property, its cells drawn as dataCell says.</summary>
        public DataGridColumn Add(string propertyName, string caption, ICellVirtual dataCell)
        {
            DataGridColumn column = new DataGridColumn(grid, propertyName, caption, dataCell);
            columns.Add(column);
            grid.RefreshLayout();
            return column;
        }

        /// <summary>A column with a plain cell for values of the type.</summary>
        public DataGridColumn Add(string propertyName, string caption, Type dataType)
        {
            return Add(propertyName, caption, new Cells.Virtual.CellVirtual());
        }

        public void RemoveRange(int index, int count)
        {
            columns.RemoveRange(index, count);
            grid.RefreshLayout();
        }

        public int IndexOf(DataGridColumn column)
        {
            return columns.IndexOf(column);
        }

        /// <summary>Sizes the columns that allow it to their widest content: the header and the
        /// visible rows, or every row with useAllRows.</summary>
        public void AutoSize(bool useAllRows)
        {
            int last = grid.Rows.Count - 1;
            if (!useAllRows)
                last = Math.Min(last, grid.FixedRows + grid.ClientSize.Height / GridVirtual.RowHeight);
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (GraphicsCache cache = new GraphicsCache(graphics))
                for (int index = 0; index < columns.Count; index++)
                {
                    DataGridColumn column = columns[index];
                    if ((column.AutoSizeMode & AutoSizeMode.EnableAutoSizeView) == 0)
                        continue;
                    float width = 0;
                    for (int row = 0; row <= last; row++)
                    {
                        ICellVirtual cell = row < grid.FixedRows ? column.HeaderCell : column.DataCell;
                        width = Math.Max(width, cell.View.MeasureWidth(new CellContext(grid, new Position(row, index), cell), cache));
                    }
                    column.Width = (int)Math.Ceiling(width);
                }
        }

        /// <summary>Widens or narrows the stretchable columns so that the columns fill the width.</summary>
        public void StretchToFit()
        {
            List<DataGridColumn> stretch = columns.Where(column => (column.AutoSizeMode & AutoSizeMode.EnableStretch) != 0).ToList();
            int extra = grid.AvailableWidth - columns.Sum(column => column.Width);
            for (int i = 0; i < stretch.Count; i++)
            {
                int share = extra / (stretch.Count - i);
                stretch[i].Width = Math.Max(MinStretchWidth, stretch[i].Width + share);
                extra -= share;
            }
        }

        public IEnumerator<DataGridColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
