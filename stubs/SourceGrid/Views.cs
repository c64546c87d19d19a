// Stands in for SourceGrid.Cells.Views (part of the SourceGrid / DevAge grid library, not served):
// the views that paint a cell. A view is shared by all the cells of a column: before drawing a
// cell it is prepared from that cell (PrepareView), then draws its background and its elements.
using System.Collections.Generic;
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using SourceGrid.Cells.Models;

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// Paints a grid cell. Draw first fills the view's elements from the cell (PrepareView), then
    /// paints the background, a selection fill (FocusBackColor on the active row, BackColor on
    /// other selected rows), the elements inside the border and a 2-pixel padding, and last the
    /// border. In Overlap mode each element gets the whole content area; in ReverseHorizontal mode
    /// CalculateRemainingArea narrows it after each element. MeasureWidth takes the widest element
    /// when overlapping, otherwise sums widths per top, middle and bottom line, then adds padding
    /// and side borders. ColumnHeader adds a middle-right sort arrow and paints its Background
    /// element, when set, instead of the colour fill.
    /// </summary>
    public class Cell
    {
        const int Padding = 2;

        public Cell()
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            BorderLine line = new BorderLine(Color.Gainsboro, 1);
            Border = new RectangleBorder(BorderLine.NoBorder, line, BorderLine.NoBorder, line);
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
            ElementsDrawMode = ElementsDrawMode.Overlap;
            ElementText = new Text();
            ElementImage = new ImageElement();
        }

        public Cell(Cell other)
        {
            BackColor = other.BackColor;
            ForeColor = other.ForeColor;
            Font = other.Font;
            Border = other.Border;
            TextAlignment = other.TextAlignment;
            ImageAlignment = other.ImageAlignment;
            ElementsDrawMode = other.ElementsDrawMode;
            ElementText = (Text)other.ElementText.Clone();
            ElementImage = (ImageElement)other.ElementImage.Clone();
        }

        public RectangleBorder Border { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        /// <summary>The text font; none means the grid's font.</summary>
        public Font Font { get; set; }
        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; }
        public DevAge.Drawing.ContentAlignment ImageAlignment { get; set; }
        public ElementsDrawMode ElementsDrawMode { get; set; }
        public Text ElementText { get; private set; }
        public ImageElement ElementImage { get; private set; }

        public virtual object Clone()
        {
            return new Cell(this);
        }

        protected virtual void PrepareView(CellContext context)
        {
            PrepareVisualElementText(context);
            PrepareVisualElementImage(context);
        }

        /// <summary>Sets the text element from the cell's value.</summary>
        protected virtual void PrepareVisualElementText(CellContext context)
        {
            object value = context.Value;
            ElementText.Value = value == null ? string.Empty : value.ToString();
            ElementText.Font = Font ?? context.Grid.Font;
            ElementText.ForeColor = ForeColor;
            ElementText.AnchorArea = new AnchorArea(TextAlignment, false);
        }

        /// <summary>Sets the image element from the cell's image model, if it has one.</summary>
        protected virtual void PrepareVisualElementImage(CellContext context)
        {
            IImage image = (IImage)context.Cell.Model.FindModel(typeof(IImage));
            ElementImage.Value = image == null ? null : image.ImageValue;
            ElementImage.AnchorArea = new AnchorArea(ImageAlignment, false);
        }

        protected virtual IEnumerable<IVisualElement> GetElements()
        {
            if (ElementImage.Value != null)
                yield return ElementImage;
            if (!string.IsNullOrEmpty(ElementText.Value))
                yield return ElementText;
        }

        protected virtual void OnDrawBackground(GraphicsCache graphics, RectangleF area)
        {
            if (BackColor.A > 0)
                graphics.Graphics.FillRectangle(graphics.BrushFor(BackColor), area);
        }

        protected virtual void OnDrawContent(GraphicsCache graphics, RectangleF area)
        {
            foreach (IVisualElement element in GetElements())
            {
                RectangleF drawArea;
                element.Draw(graphics, area, out drawArea);
                if (ElementsDrawMode == ElementsDrawMode.ReverseHorizontal)
                    area = CalculateRemainingArea(area, element.AnchorArea, drawArea);
            }
        }

        /// <summary>What is left of the area once an element has been drawn at drawArea when
        /// elements are packed: elements on the middle or bottom line take the width up to their
        /// far edge, bottom ones also the strip beneath their top; top ones share the area with
        /// the line below them and take nothing.</summary>
        protected RectangleF CalculateRemainingArea(RectangleF area, AnchorArea anchor, RectangleF drawArea)
        {
            if (anchor == null || anchor.Stretch || anchor.HasTop)
                return area;
            if (anchor.HasBottom)
                area.Height = drawArea.Top - area.Top;
            if (anchor.HasLeft)
            {
                area.Width = area.Right - drawArea.Right;
                area.X = drawArea.Right;
            }
            else if (anchor.HasRight)
                area.Width = drawArea.Left - area.Left;
            return area;
        }

        /// <summary>Paints the cell: background, selection, content, border.</summary>
        internal void Draw(CellContext context, GraphicsCache graphics, RectangleF area)
        {
            PrepareView(context);
            OnDrawBackground(graphics, area);
            Selection.RowSelection selection = context.Grid.Selection;
            if (selection.IsSelectedCell(context.Position))
            {
                Color color = selection.ActivePosition.Row == context.Position.Row ? selection.FocusBackColor : selection.BackColor;
                graphics.Graphics.FillRectangle(graphics.BrushFor(color), area);
            }
            OnDrawContent(graphics, ContentArea(area));
            Border.Draw(graphics, area);
        }

        /// <summary>The width the cell's content needs: the widest line of elements.</summary>
        internal float MeasureWidth(CellContext context, GraphicsCache graphics)
        {
            PrepareView(context);
            float top = 0, middle = 0, bottom = 0;
            foreach (IVisualElement element in GetElements())
            {
                float width = element.Measure(graphics).Width;
                AnchorArea anchor = element.AnchorArea;
                if (ElementsDrawMode == ElementsDrawMode.Overlap)
                    middle = System.Math.Max(middle, width);
                else if (anchor != null && anchor.HasTop)
                    top += width;
                else if (anchor != null && anchor.HasBottom)
                    bottom += width;
                else
                    middle += width;
            }
            return System.Math.Max(top, System.Math.Max(middle, bottom)) + 2 * Padding + Border.Left.Width + Border.Right.Width;
        }

        RectangleF ContentArea(RectangleF area)
        {
            RectangleBorder border = Border;
            return RectangleF.FromLTRB(area.Left + border.Left.Width + Padding, area.Top + border.Top.Width + Padding,
                area.Right - border.Right.Width - Padding, area.Bottom - border.Bottom.Width - Padding);
        }
    }

    /// <summary>A column header: its background element under the text, the image and the sort
    /// arrow of the column's sort state.</summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader()
        {
            Background = new DevAge.Drawing.VisualElements.ColumnHeader();
            ElementSort = new SortIndicator();
            Font = new Font(System.Windows.Forms.Control.DefaultFont, FontStyle.Bold);
            Border = RectangleBorder.NoBorder;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        public ColumnHeader(ColumnHeader other)
            : base(other)
        {
            Background = other.Background == null ? null : (IVisualElement)other.Background.Clone();
            ElementSort = (SortIndicator)other.ElementSort.Clone();
        }

        public IVisualElement Background { get; set; }
        public SortIndicator ElementSort { get; set; }

        public override object Clone()
        {
            return new ColumnHeader(this);
        }

        protected override void PrepareView(CellContext context)
        {
            base.PrepareView(context);
            PrepareVisualElementSortIndicator(context);
        }

        protected virtual void PrepareVisualElementSortIndicator(CellContext context)
        {
            ISortableHeader header = (ISortableHeader)context.Cell.Model.FindModel(typeof(ISortableHeader));
            ElementSort.SortStyle = header == null || header.SortStatus == null ? HeaderSortStyle.None : header.SortStatus.Style;
            ElementSort.ForeColor = ForeColor;
            ElementSort.AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.MiddleRight, false);
        }

        protected override IEnumerable<IVisualElement> GetElements()
        {
            foreach (IVisualElement element in base.GetElements())
                yield return element;
            if (ElementSort.SortStyle != HeaderSortStyle.None)
                yield return ElementSort;
        }

        protected override void OnDrawBackground(GraphicsCache graphics, RectangleF area)
        {
            if (Background != null)
                Background.Draw(graphics, area);
            else
                base.OnDrawBackground(graphics, area);
        }
    }
}
