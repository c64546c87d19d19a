/*
 * Paints a custom label control entirely in OnPaint: first an optional field box and progress
 * fill, then either the styled runs or the single formatted text, then an embossed two-pen line.
 * Each drawing helper returns the right edge of the text it drew, and OnPaint starts the line
 * beyond that edge. When AutoWidth is on, the drawing helpers measure the text and resize the
 * control during the paint; ResizeRedraw then queues another paint at the new size. Mouse enter
 * and leave keep the hover flag that link underlining reads, and can scroll a scrollable parent to
 * show the label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// A painted label: LabelText in the label's font, or, when LabelTextList holds runs, each run
    /// after the other in its own font and colour. It can draw a drop shadow under the text, an
    /// embossed line (LineColor1 over LineColor2) after the text, a progress bar (IsProgressBar,
    /// Percentage) and a field box (IsField), and underlines itself on hover when IsLink.
    /// AlignmentMode Line places the text at TextLeft/TextTop on one line; Rectangle aligns it in
    /// the label's rectangle (inset by TextLeftOnRectangle), wrapping at words when it is more
    /// than a line high. Text that does not fit is cut as TrimType says, or with an ellipsis
    /// when EnableHyphen is set.
    /// </summary>
    public class EmbosedLabel : Control
    {
        private string _labelText = string.Empty;
        private string _formatText = string.Empty;
        /// <summary>
        /// Created once in the constructor with this control passed in; being readonly,
        /// LabelTextList always returns this same instance.
        /// </summary>
        private readonly LableTextExCollection _labelTextList;
        private StringAlignment _alignmentHorizantal = StringAlignment.Near;
        private StringAlignment _alignmentVertical = StringAlignment.Center;
        private TextAlignMode _alignmentMode = TextAlignMode.Line;
        private int _autoHeight = 14;
        private bool _autoWidth = false;
        private bool _autoScrollParent = false;
        private bool _enableHyphen = false;
        private bool _isField = false;
        private bool _isLink = false;
        private bool _isProgressBar = false;
        private int _percentage = 0;
        private Color _lineColor1 = Color.White;
        private Color _lineColor2 = Color.Black;
        private Point _linePosition = new Point(0, 0);
        private int _lineThickness = 1;
        private bool _showLine = false;
        private Color _shadowColor = Color.Black;
        private int _shadowLeft = 1;
        private int _shadowTop = 1;
        private bool _showShadow = false;
        private int _textLeft = 0;
        private int _textTop = 0;
        private int _textLeftOnRectangle = 1;
        private TextRenderingHint _textRenderingType = TextRenderingHint.AntiAlias;
        private StringTrimming _trimType = StringTrimming.Character;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; only DrawSingle reads it, so runs are
        /// never underlined on hover.
        /// </summary>
        private bool _hover = false;

        public EmbosedLabel()
        {
            _labelTextList = new LableTextExCollection(this);
            // Double buffering and all-painting-in-WM_PAINT let OnPaint draw the whole label at
            // once. ResizeRedraw repaints on every resize, including the resizes AutoWidth makes.
            // Selectable false keeps the label from taking focus.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Selectable, false);
            UpdateStyles();
        }

        #region properties

        public string LabelText
        {
            get { return _labelText; }
            // Null is stored as empty, so DisplayText and DrawSingle never receive a null string.
            set { _labelText = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>
        /// A composite format ({0} is LabelText) for the text drawn; empty draws LabelText as is.
        /// </summary>
        public string FormatText
        {
            get { return _formatText; }
            set { _formatText = value ?? string.Empty; Invalidate(); }
        }

        public LableTextExCollection LabelTextList
        {
            get { return _labelTextList; }
        }

        public StringAlignment AlignmentHorizantal
        {
            get { return _alignmentHorizantal; }
            set { _alignmentHorizantal = value; Invalidate(); }
        }

        public StringAlignment AlignmentVertical
        {
            get { return _alignmentVertical; }
            set { _alignmentVertical = value; Invalidate(); }
        }

        public TextAlignMode AlignmentMode
        {
            get { return _alignmentMode; }
            set { _alignmentMode = value; Invalidate(); }
        }

        /// <summary>
        /// The height the label takes when AutoWidth sizes it to its text.
        /// </summary>
        public int AutoHeight
        {
            get { return _autoHeight; }
            set { _autoHeight = value; Invalidate(); }
        }

        public bool AutoWidth
        {
            get { return _autoWidth; }
            set { _autoWidth = value; Invalidate(); }
        }

        /// <summary>
        /// When set, the scrollable parent scrolls the label into view as the mouse enters it.
        /// </summary>
        public bool AutoScrollParent
        {
            get { return _autoScrollParent; }
            // No Invalidate here, because this flag is read only when the mouse enters, not while
            // painting.
            set { _autoScrollParent = value; }
        }

        public bool EnableHyphen
        {
            get { return _enableHyphen; }
            set { _enableHyphen = value; Invalidate(); }
        }

        public bool IsField
        {
            get { return _isField; }
            set { _isField = value; Invalidate(); }
        }

        public bool IsLink
        {
            get { return _isLink; }
            set
            {
                _isLink = value;
                if (value)
                    Cursor = Cursors.Hand;
                Invalidate();
            }
        }

        public bool IsProgressBar
        {
            get { return _isProgressBar; }
            set { _isProgressBar = value; Invalidate(); }
        }

        /// <summary>
        /// 0 to 100; values outside are drawn as the nearest end.
        /// </summary>
        public int Percentage
        {
            get { return _percentage; }
            // Stored unclamped; OnPaint clamps it to 0..100 when drawing.
            set { _percentage = value; Invalidate(); }
        }

        public Color LineColor1
        {
            get { return _lineColor1; }
            set { _lineColor1 = value; Invalidate(); }
        }

        public Color LineColor2
        {
            get { return _lineColor2; }
            set { _lineColor2 = value; Invalidate(); }
        }

        /// <summary>
        /// Where the embossed line starts; it runs to the right edge, beginning after the text
        /// when the text reaches further.
        /// </summary>
        public Point LinePosition
        {
            get { return _linePosition; }
            set { _linePosition = value; Invalidate(); }
        }

        public int LineThickness
        {
            get { return _lineThickness; }
            set { _lineThickness = value; Invalidate(); }
        }

        public bool ShowLine
        {
            get { return _showLine; }
            set { _showLine = value; Invalidate(); }
        }

        public Color ShadowColor
        {
            get { return _shadowColor; }
            set { _shadowColor = value; Invalidate(); }
        }

        public int ShadowLeft
        {
            get { return _shadowLeft; }
            set { _shadowLeft = value; Invalidate(); }
        }

        public int ShadowTop
        {
            get { return _shadowTop; }
            set { _shadowTop = value; Invalidate(); }
        }

        public bool ShowShadow
        {
            get { return _showShadow; }
            set { _showShadow = value; Invalidate(); }
        }

        public int TextLeft
        {
            get { return _textLeft; }
            set { _textLeft = value; Invalidate(); }
        }

        public int TextTop
        {
            get { return _textTop; }
            set { _textTop = value; Invalidate(); }
        }

        public int TextLeftOnRectangle
        {
            get { return _textLeftOnRectangle; }
            set { _textLeftOnRectangle = value; Invalidate(); }
        }

        public TextRenderingHint TextRenderingType
        {
            get { return _textRenderingType; }
            set { _textRenderingType = value; Invalidate(); }
        }

        public StringTrimming TrimType
        {
            get { return _trimType; }
            set { _trimType = value; Invalidate(); }
        }

        #endregion

        /// <summary>
        /// The text drawn when there are no runs: LabelText through FormatText.
        /// </summary>
        public string DisplayText
        {
            get
            {
                // For example, FormatText "Total: {0}" with LabelText "5" gives "Total: 5". A
                // malformed format such as "{1}" throws FormatException, and the format string
                // itself is returned instead.
                if (string.IsNullOrEmpty(_formatText))
                    return _labelText;
                try
                {
                    return string.Format(_formatText, _labelText);
                }
                catch (FormatException)
                {
                    return _formatText;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint event handlers run inside base.OnPaint, so anything they draw is painted over
            // by the steps below.
            base.OnPaint(e);
            try
            {
                Graphics g = e.Graphics;
                // Set before any DrawString or MeasureString so that drawing and measuring use the
                // same hint.
                g.TextRenderingHint = _textRenderingType;

                if (_isField)
                {
                    // Drawn before the text so the text lands on top; the outline's right and
                    // bottom edges sit on the last pixel column and row.
                    g.FillRectangle(Brushes.White, 0, 0, Width - 1, Height - 1);
                    g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
                }
                if (_isProgressBar)
                {
                    // The fill spans the interior inside a one-pixel margin. For Width 102 and
                    // Percentage 150, pct is 100 and the bar is 100 pixels wide; at 50 it is 50.
                    // The multiplication comes before the integer division so small widths still
                    // scale.
                    int pct = Math.Max(0, Math.Min(100, _percentage));
                    using (Brush bar = new SolidBrush(Color.FromArgb(120, 170, 220)))
                        g.FillRectangle(bar, 1, 1, (Width - 2) * pct / 100, Height - 2);
                }

                float textRight;
                // When any run exists, LabelText and FormatText are not drawn at all.
                if (_labelTextList.Count > 0)
                    textRight = DrawRuns(g);
                else
                    textRight = DrawSingle(g);

                if (_showLine)
                {
                    // The line starts at LinePosition.X, or 4 pixels past the text if the text
                    // reaches further; text ending at 60.3 with X 0 starts the line at 64.3. The
                    // second pen is one thickness lower, which gives the embossed look.
                    float x = Math.Max(_linePosition.X, textRight + 4);
                    using (Pen p1 = new Pen(_lineColor1, _lineThickness))
                        g.DrawLine(p1, x, _linePosition.Y, Width, _linePosition.Y);
                    using (Pen p2 = new Pen(_lineColor2, _lineThickness))
                        g.DrawLine(p2, x, _linePosition.Y + _lineThickness, Width, _linePosition.Y + _lineThickness);
                }
            }
            catch (Exception paintEx)
            {
                // Any exception during painting is logged here and goes no further.
                DBG.ERROR(paintEx.ToString());
            }
        }

        private StringFormat CreateFormat(Font font)
        {
            StringFormat format = new StringFormat();
            // EnableHyphen overrides TrimType with an ellipsis.
            format.Trimming = _enableHyphen ? StringTrimming.EllipsisCharacter : _trimType;
            if (_alignmentMode == TextAlignMode.Rectangle)
            {
                format.Alignment = _alignmentHorizantal;
                format.LineAlignment = _alignmentVertical;
                // Text wraps at words when the label has room for more than one line.
                if (Height < 2 * font.Height)
                    format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            else
            {
                // In Line mode, horizontal placement always comes from the area's left edge
                // (TextLeft), but vertical alignment still applies inside the area.
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = _alignmentVertical;
                format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            return format;
        }

        private Rectangle TextArea()
        {
            // Rectangle mode swaps in TextLeftOnRectangle for the left inset but keeps TextTop.
            // Width and height are clamped at zero, so a label narrower than its inset gets an
            // empty area. For example, Width 100 and TextLeft 10 give an area 90 wide starting at
            // x 10.
            if (_alignmentMode == TextAlignMode.Rectangle)
                return new Rectangle(_textLeftOnRectangle, _textTop, Math.Max(0, Width - _textLeftOnRectangle), Math.Max(0, Height - _textTop));
            return new Rectangle(_textLeft, _textTop, Math.Max(0, Width - _textLeft), Math.Max(0, Height - _textTop));
        }

        /// <summary>
        /// Draws LabelText; returns the right edge of the text drawn.
        /// </summary>
        private float DrawSingle(Graphics g)
        {
            string text = DisplayText;
            if (string.IsNullOrEmpty(text))
                return 0;

            // An underlined copy of the font is made only for a link under the mouse; the finally
            // block disposes it.
            Font font = (_isLink && _hover) ? new Font(Font, Font.Style | FontStyle.Underline) : Font;
            try
            {
                if (_autoWidth)
                {
                    // Measuring the text plus one extra "W" gives the label a character's width of
                    // slack beyond the text. The size is set only when it differs, so the repaint
                    // this causes does not resize again. For example, a measured width of 80.2
                    // with TextLeft 5 gives Width 86 and Height AutoHeight.
                    Size size = Size.Ceiling(g.MeasureString(text + "W", font));
                    if (Width != size.Width + TextArea().Left || Height != _autoHeight)
                        Size = new Size(size.Width + TextArea().Left, _autoHeight);
                }

                // Taken after any AutoWidth resize, so the area reflects the new size.
                Rectangle area = TextArea();
                using (StringFormat format = CreateFormat(font))
                {
                    // The shadow is drawn first, offset by ShadowLeft and ShadowTop, so the main
                    // text covers it.
                    if (_showShadow)
                    {
                        Rectangle shadow = area;
                        shadow.Offset(_shadowLeft, _shadowTop);
                        using (Brush b = new SolidBrush(_shadowColor))
                            g.DrawString(text, font, b, shadow, format);
                    }
                    using (Brush b = new SolidBrush(ForeColor))
                        g.DrawString(text, font, b, area, format);

                    // Measured with the same width and format as the drawing, so the returned edge
                    // matches what was drawn. With Center, an area at 0 that is 100 wide and text
                    // 40 wide gives (100+40)/2 = 70, the right end of text spanning 30..70.
                    SizeF measured = g.MeasureString(text, font, area.Width, format);
                    if (format.Alignment == StringAlignment.Far)
                        return area.Right;
                    if (format.Alignment == StringAlignment.Center)
                        return area.Left + (area.Width + measured.Width) / 2;
                    return area.Left + measured.Width;
                }
            }
            finally
            {
                // Only the underlined copy is disposed; the control's own Font is not owned by
                // this method.
                if (font != Font)
                    font.Dispose();
            }
        }

        /// <summary>
        /// Draws the runs one after the other, aligned as a whole; returns their right edge.
        /// </summary>
        private float DrawRuns(Graphics g)
        {
            Rectangle area = TextArea();
            List<SizeF> sizes = new List<SizeF>();
            float total = 0;
            // Typographic measuring adds no padding, so runs abut; MeasureTrailingSpaces makes
            // trailing spaces count toward a run's width.
            using (StringFormat measure = new StringFormat(StringFormat.GenericTypographic))
            {
                measure.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
                foreach (LableTextEx run in _labelTextList)
                {
                    SizeF size = g.MeasureString(run.LabelText, run.TextFont ?? Font, PointF.Empty, measure);
                    sizes.Add(size);
                    // For example, runs 30 and 20 wide with left paddings 2 and 4 give a total of
                    // 56.
                    total += run.LeftPadding + size.Width;
                }
            }

            // Resizes only on a change, then recomputes the area for the new size.
            if (_autoWidth && (Width != (int)Math.Ceiling(total) + area.Left || Height != _autoHeight))
            {
                Size = new Size((int)Math.Ceiling(total) + area.Left, _autoHeight);
                area = TextArea();
            }

            float x = area.Left;
            if (_alignmentMode == TextAlignMode.Rectangle)
            {
                if (_alignmentHorizantal == StringAlignment.Far)
                    x = area.Right - total;
                else if (_alignmentHorizantal == StringAlignment.Center)
                    x = area.Left + (area.Width - total) / 2;
                // When the runs are wider than the area, they start at its left edge and the last
                // run is trimmed on the right.
                x = Math.Max(area.Left, x);
            }

            using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
                format.Trimming = _enableHyphen ? StringTrimming.EllipsisCharacter : _trimType;
                for (int i = 0; i < _labelTextList.Count; i++)
                {
                    LableTextEx run = _labelTextList[i];
                    x += run.LeftPadding;
                    // For example, with Center alignment, an area 20 high and a run 14 high, the
                    // run moves down by 3.
                    float y = area.Top + run.TopPadding + run.TextTop;
                    if (_alignmentVertical == StringAlignment.Center)
                        y += (area.Height - sizes[i].Height) / 2;
                    else if (_alignmentVertical == StringAlignment.Far)
                        y += area.Height - sizes[i].Height;

                    // The last run gets what is left of the width, so it is trimmed rather than clipped.
                    float width = (i == _labelTextList.Count - 1) ? Math.Max(0, area.Right - x) : sizes[i].Width + 1;
                    // One extra pixel of height, and of width on every run but the last, keeps
                    // edge glyphs from being cut by the layout box.
                    RectangleF box = new RectangleF(x, y, width, sizes[i].Height + 1);
                    Font font = run.TextFont ?? Font;
                    // Each run decides its own shadow and shadow colour, but the offset comes from
                    // the control's ShadowLeft and ShadowTop.
                    if (run.ShowShadow)
                    {
                        RectangleF shadow = box;
                        shadow.Offset(_shadowLeft, _shadowTop);
                        using (Brush b = new SolidBrush(run.ShadowColor))
                            g.DrawString(run.LabelText, font, b, shadow, format);
                    }
                    using (Brush b = new SolidBrush(run.TextColor))
                        g.DrawString(run.LabelText, font, b, box, format);
                    // Advances by the measured width, not the box width, so the one-pixel slack
                    // does not build up; the next run's padding is added at the top of the loop.
                    x += sizes[i].Width;
                }
            }
            // The position after the last run, which OnPaint uses as the text's right edge for the
            // line.
            return x;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            // Scrolls only when the parent is a ScrollableControl; any other parent is left alone.
            if (_autoScrollParent && Parent is ScrollableControl)
                ((ScrollableControl)Parent).ScrollControlIntoView(this);
            if (_isLink)
                Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Hover is always cleared, but a repaint is needed only for links, since only link
            // drawing depends on hover.
            _hover = false;
            if (_isLink)
                Invalidate();
        }
    }
}
