// Stands in for the small SourceGrid types (part of the SourceGrid / DevAge grid library, not
// served): cell positions, ranges, the context handed to views and controllers, and the enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SourceGrid.Cells;

namespace SourceGrid
{
    [Flags]
    public enum GridSpecialKeys { Shift = 1, Control = 2 }

    public enum GridSelectionMode { Row }

    [Flags]
    public enum AutoSizeMode { None = 0, EnableStretch = 1, EnableAutoSizeView = 2 }

    public struct Position
    {
        public static readonly Position Empty = new Position(-1, -1);

        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public readonly int Row;
        public readonly int Column;

        public bool IsEmpty()
        {
            return Row < 0 || Column < 0;
        }

        public static bool operator ==(Position a, Position b)
        {
            return a.Row == b.Row && a.Column == b.Column;
        }

        public static bool operator !=(Position a, Position b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Position && this == (Position)obj;
        }

        public override int GetHashCode()
        {
            return Row * 397 ^ Column;
        }
    }

    /// <summary>The cells between two corners; an empty corner takes the other one.</summary>
    public class Range
    {
        public Range()
            : this(Position.Empty, Position.Empty)
        {
        }

        public Range(Position start, Position end)
        {
            if (start.IsEmpty()) start = end;
            if (end.IsEmpty()) end = start;
            Start = new Position(Math.Min(start.Row, end.Row), Math.Min(start.Column, end.Column));
            End = new Position(Math.Max(start.Row, end.Row), Math.Max(start.Column, end.Column));
        }

        internal readonly Position Start;
        internal readonly Position End;

        public static Range From(Position start, int rows, int columns)
        {
            return new Range(start, new Position(start.Row + rows - 1, start.Column + columns - 1));
        }
    }

    /// <summary>The selected rows.</summary>
    public class RangeRegion
    {
        readonly int[] rows;

        internal RangeRegion(IEnumerable<int> rows)
        {
            this.rows = rows.OrderBy(row => row).ToArray();
        }

        public int[] GetRowsIndex()
        {
            return (int[])rows.Clone();
        }
    }

    public class RangeRegionChangedEventArgs : EventArgs
    {
    }

    public delegate void RangeRegionChangedEventHandler(object sender, RangeRegionChangedEventArgs e);

    public class SortRangeRowsEventArgs : EventArgs
    {
        public SortRangeRowsEventArgs(Range range, int keyColumn, bool ascending, IComparer cellComparer)
        {
            KeyColumn = keyColumn;
            Ascending = ascending;
        }

        public int KeyColumn { get; private set; }
        public bool Ascending { get; private set; }
    }

    /// <summary>A cell being drawn or receiving an event: its grid, position and (virtual) cell.</summary>
    public class CellContext
    {
        public CellContext(GridVirtual grid, Position position, ICellVirtual cell)
        {
            Grid = grid;
            Position = position;
            Cell = cell;
        }

        public GridVirtual Grid { get; private set; }
        public Position Position { get; private set; }
        public ICellVirtual Cell { get; private set; }

        /// <summary>The cell's value, from its value model.</summary>
        public object Value
        {
            get { return Cell == null || Cell.Model.ValueModel == null ? null : Cell.Model.ValueModel.GetValue(this); }
        }

        public void Invalidate()
        {
            Grid.InvalidateCell(Position);
        }
    }

    /// <summary>The rows of a grid: the fixed rows and the data rows below them.</summary>
    public abstract class GridRows
    {
        public abstract int Count { get; }
    }
}
