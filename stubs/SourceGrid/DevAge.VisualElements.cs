// Stands in for DevAge.Drawing.VisualElements (part of the SourceGrid / DevAge grid library, not
// served): the pieces a cell view is drawn from (text, image, header background, sort arrow).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace DevAge.Drawing.VisualElements
{
    public interface IVisualElement : ICloneable
    {
        AnchorArea AnchorArea { get; set; }
        SizeF Measure(GraphicsCache graphics);
        void Draw(GraphicsCache graphics, RectangleF area);
        void Draw(GraphicsCache graphics, RectangleF area, out RectangleF drawArea);
    }

    /// <summary>Places an element in its area by its anchor (no anchor: the whole area) and draws
    /// it there.</summary>
    public abstract class VisualElementBase : IVisualElement
    {
        public AnchorArea AnchorArea { get; set; }

        public virtual SizeF Measure(GraphicsCache graphics)
        {
            return SizeF.Empty;
        }

        protected abstract void OnDraw(GraphicsCache graphics, RectangleF area);

        public void Draw(GraphicsCache graphics, RectangleF area)
        {
            RectangleF drawArea;
            Draw(graphics, area, out drawArea);
        }

        public void Draw(GraphicsCache graphics, RectangleF area, out RectangleF drawArea)
        {
            drawArea = area;
            if (AnchorArea != null && !AnchorArea.Stretch)
            {
                SizeF size = Measure(graphics);
                float width = Math.Min(size.Width, area.Width), height = Math.Min(size.Height, area.Height);
                float x = AnchorArea.HasLeft ? area.X : AnchorArea.HasRight ? area.Right - width : area.X + (area.Width - width) / 2;
                float y = AnchorArea.HasTop ? area.Y : AnchorArea.HasBottom ? area.Bottom - height : area.Y + (area.Height - height) / 2;
                drawArea = new RectangleF(x, y, width, height);
            }
            if (drawArea.Width > 0 && drawArea.Height > 0)
                OnDraw(graphics, drawArea);
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class VisualElementList : IEnumerable<IVisualElement>
    {
        readonly List<IVisualElement> elements = new List<IVisualElement>();

        public void Add(IVisualElement element)
        {
            elements.Add(element);
        }

        public IVisualElement this[int index]
        {
            get { return elements[index]; }
        }

        /// <summary>A new list holding copies of the elements.</summary>
        public object Clone()
        {
            VisualElementList copy = new VisualElementList();
            foreach (IVisualElement element in elements)
                copy.Add((IVisualElement)element.Clone());
            return copy;
        }

        public IEnumerator<IVisualElement> GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>One line of text with a little room at its sides, cut with an ellipsis where it
    /// does not fit.</summary>
    public class Text : VisualElementBase
    {
        const int Margin = 2;
        static readonly StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter };

        public Text()
        {
            ForeColor = Color.Black;
        }

        public Text(string value)
            : this()
        {
            Value = value;
        }

        public Text(Text other)
        {
            Value = other.Value;
            Font = other.Font;
            ForeColor = other.ForeColor;
            AnchorArea = other.AnchorArea;
        }

        public string Value { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }

        Font UsedFont { get { return Font ?? System.Windows.Forms.Control.DefaultFont; } }

        public override SizeF Measure(GraphicsCache graphics)
        {
            if (string.IsNullOrEmpty(Value))
                return SizeF.Empty;
            SizeF size = graphics.Graphics.MeasureString(Value, UsedFont, new PointF(0, 0), format);
            return new SizeF((float)Math.Ceiling(size.Width) + 2 * Margin, (float)Math.Ceiling(size.Height));
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            if (!string.IsNullOrEmpty(Value))
                graphics.Graphics.DrawString(Value, UsedFont, graphics.BrushFor(ForeColor), RectangleF.Inflate(area, -Margin, 0), format);
        }
    }

    /// <summary>An image, shrunk to the area when it is larger.</summary>
    public class ImageElement : VisualElementBase
    {
        public System.Drawing.Image Value { get; set; }

        public override SizeF Measure(GraphicsCache graphics)
        {
            return Value == null ? SizeF.Empty : (SizeF)Value.Size;
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            if (Value == null)
                return;
            float scale = Math.Min(1, Math.Min(area.Width / Value.Width, area.Height / Value.Height));
            float width = Value.Width * scale, height = Value.Height * scale;
            graphics.Graphics.DrawImage(Value, area.X + (area.Width - width) / 2, area.Y + (area.Height - height) / 2, width, height);
        }
    }

    /// <summary>The background of a column header: a shaded fill with its border lines.</summary>
    public class ColumnHeader : VisualElementBase
    {
        public ColumnHeader()
        {
            BackColor = SystemColors.Control;
            BorderLine line = new BorderLine(SystemColors.ControlDark, 1);
            Border = new RectangleBorder(BorderLine.NoBorder, line, BorderLine.NoBorder, line);
        }

        public Color BackColor { get; set; }
        public RectangleBorder Border { get; set; }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(area, System.Windows.Forms.ControlPaint.Light(BackColor, 0.4f), BackColor, 90f))
                graphics.Graphics.FillRectangle(brush, area);
            Border.Draw(graphics, area);
        }
    }

    /// <summary>The arrow a sorted column header shows.</summary>
    public class SortIndicator : VisualElementBase
    {
        public SortIndicator()
        {
            ForeColor = SystemColors.ControlText;
        }

        public HeaderSortStyle SortStyle { get; set; }
        public Color ForeColor { get; set; }

        public override SizeF Measure(GraphicsCache graphics)
        {
            return SortStyle == HeaderSortStyle.None ? SizeF.Empty : new SizeF(12, 8);
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            float left = area.X + 1, right = area.Right - 3, top = area.Y + 1, bottom = area.Bottom - 1, middle = (left + right) / 2;
            PointF[] arrow = SortStyle == HeaderSortStyle.Ascending
                ? new[] { new PointF(left, bottom), new PointF(right, bottom), new PointF(middle, top) }
                : new[] { new PointF(left, top), new PointF(right, top), new PointF(middle, bottom) };
            graphics.Graphics.FillPolygon(graphics.BrushFor(ForeColor), arrow);
        }
    }
}
