// Stands in for SourceGrid.Selection (part of the SourceGrid / DevAge grid library, not served):
// the grid's selection of whole rows, with the active (focused) position and its change event.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevAge.Drawing;

namespace SourceGrid.Selection
{
    public class RowSelection
    {
        readonly GridVirtual grid;
        readonly HashSet<int> rows = new HashSet<int>();

        internal RowSelection(GridVirtual grid)
        {
            this.grid = grid;
            EnableMultiSelection = true;
            BackColor = Color.FromArgb(90, SystemColors.Highlight);
            FocusBackColor = Color.FromArgb(130, SystemColors.Highlight);
            BorderLine line = new BorderLine(SystemColors.Highlight, 1);
            Border = new RectangleBorder(line, line, line, line);
            ActivePosition = Position.Empty;
        }

        public event RangeRegionChangedEventHandler SelectionChanged;

        public bool EnableMultiSelection { get; set; }
        /// <summary>The line drawn around the active row.</summary>
        public RectangleBorder Border { get; set; }
        public Color BackColor { get; set; }
        public Color FocusBackColor { get; set; }
        public Position ActivePosition { get; private set; }

        /// <summary>Makes the position's row the active one and selects it (alone when
        /// resetSelection), scrolling it into view; false for a position that is no data row.</summary>
        public bool Focus(Position position, bool resetSelection)
        {
            if (!IsDataRow(position.Row))
                return false;
            if (resetSelection)
                rows.Clear();
            rows.Add(position.Row);
            ActivePosition = position;
            grid.ShowRow(position.Row);
            Changed();
            return true;
        }

        public bool IsSelectedRow(int row)
        {
            return rows.Contains(row);
        }

        public bool IsSelectedCell(Position position)
        {
            return rows.Contains(position.Row);
        }

        /// <summary>Deselects every row; the active position stays when mantainFocus.</summary>
        public void ResetSelection(bool mantainFocus)
        {
            rows.Clear();
            if (!mantainFocus)
                ActivePosition = Position.Empty;
            Changed();
        }

        public void SelectRange(Range range, bool select)
        {
            for (int row = range.Start.Row; row <= range.End.Row; row++)
                SelectRow(row, select);
            Changed();
        }

        public void SelectCell(Position position, bool select)
        {
            SelectRow(position.Row, select);
            Changed();
        }

        public RangeRegion GetSelectionRegion()
        {
            return new RangeRegion(rows);
        }

        void SelectRow(int row, bool select)
        {
            if (!select)
                rows.Remove(row);
            else if (IsDataRow(row))
                rows.Add(row);
        }

        bool IsDataRow(int row)
        {
            return row >= grid.FixedRows && row < grid.Rows.Count;
        }

        /// <summary>Selects exactly these rows, the first one active.</summary>
        internal void Set(IList<int> selected)
        {
            rows.Clear();
            rows.UnionWith(selected.Where(IsDataRow));
            ActivePosition = rows.Count == 0 ? Position.Empty : new Position(selected.First(IsDataRow), 0);
            Changed();
        }

        /// <summary>Follows the rows when data rows are inserted (count &gt; 0) or removed
        /// (count &lt; 0) at a row.</summary>
        internal void Shift(int atRow, int count)
        {
            int[] old = rows.ToArray();
            rows.Clear();
            foreach (int row in old)
                if (count > 0 || row != atRow)
                    rows.Add(row >= atRow ? row + count : row);
            if (ActivePosition.Row >= atRow)
                ActivePosition = count < 0 && ActivePosition.Row == atRow ? Position.Empty : new Position(ActivePosition.Row + count, ActivePosition.Column);
            if (count < 0 && old.Contains(atRow))
                Changed();
        }

        void Changed()
        {
            grid.Invalidate();
            RangeRegionChangedEventHandler handler = SelectionChanged;
            if (handler != null)
                handler(grid, new RangeRegionChangedEventArgs());
        }
    }
}
