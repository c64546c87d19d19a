// Stands in for DevAge.Drawing (part of the SourceGrid / DevAge grid library, not served):
// alignments, borders, anchors and the drawing cache that the grid's views paint with.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        TopLeft, TopCenter, TopRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        BottomLeft, BottomCenter, BottomRight,
    }

    public enum HeaderSortStyle { None, Ascending, Descending }

    /// <summary>Overlap draws every element over the whole area; ReverseHorizontal packs them
    /// one after another, each taking its share of the area.</summary>
    public enum ElementsDrawMode { Overlap, ReverseHorizontal }

    public struct BorderLine
    {
        public static readonly BorderLine NoBorder = new BorderLine(Color.Empty, 0);

        internal BorderLine(Color color, int width)
        {
            Color = color;
            Width = width;
        }

        internal Color Color;
        internal int Width;
    }

    public struct RectangleBorder
    {
        public static readonly RectangleBorder NoBorder = new RectangleBorder(BorderLine.NoBorder, BorderLine.NoBorder, BorderLine.NoBorder, BorderLine.NoBorder);

        public RectangleBorder(BorderLine top, BorderLine bottom, BorderLine left, BorderLine right)
        {
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
        }

        internal BorderLine Top;
        internal BorderLine Bottom;
        internal BorderLine Left;
        public BorderLine Right;

        public void SetWidth(int width)
        {
            Top.Width = Bottom.Width = Left.Width = Right.Width = width;
        }

        internal void Draw(GraphicsCache g, RectangleF r)
        {
            Fill(g, Top, r.Left, r.Top, r.Width, Top.Width);
            Fill(g, Bottom, r.Left, r.Bottom - Bottom.Width, r.Width, Bottom.Width);
            Fill(g, Left, r.Left, r.Top, Left.Width, r.Height);
            Fill(g, Right, r.Right - Right.Width, r.Top, Right.Width, r.Height);
        }

        static void Fill(GraphicsCache g, BorderLine line, float x, float y, float width, float height)
        {
            if (line.Width > 0 && line.Color.A > 0)
                g.Graphics.FillRectangle(g.BrushFor(line.Color), x, y, width, height);
        }
    }

    /// <summary>Where an element sits in its area; stretched elements fill it.</summary>
    public class AnchorArea
    {
        public AnchorArea(ContentAlignment alignment, bool stretch)
        {
            Alignment = alignment;
            Stretch = stretch;
        }

        internal readonly ContentAlignment Alignment;
        internal readonly bool Stretch;

        internal bool HasTop { get { return Alignment <= ContentAlignment.TopRight; } }
        public bool HasBottom { get { return Alignment >= ContentAlignment.BottomLeft; } }
        internal bool HasLeft { get { return (int)Alignment % 3 == 0; } }
        internal bool HasRight { get { return (int)Alignment % 3 == 2; } }
    }

    /// <summary>The Graphics a paint pass draws on, with the brushes it has used.</summary>
    public class GraphicsCache : IDisposable
    {
        readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        internal Brush BrushFor(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                brushes.Add(color, brush);
            }
            return brush;
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in brushes.Values)
                brush.Dispose();
            brushes.Clear();
        }
    }

    /// <summary>Scope for measuring while drawing; the elements measure on the cache's Graphics,
    /// so there is nothing of its own to free.</summary>
    public class MeasureHelper : IDisposable
    {
        public MeasureHelper(GraphicsCache graphics)
        {
        }

        public void Dispose()
        {
        }
    }
}
