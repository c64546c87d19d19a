using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DrariFen.Client.UI;
using DrariFen.Utility;

namespace Gartelix.Client.UI.CustomControls
{
    public class ShapeControl : UserControl
    {
        private IContainer components;
        private Color _fillColor = Color.Silver;
        private Color _borderColor = Color.Black;
        private Color _shadowFillColor = Color.DimGray;
        private Color _shadowBorderColor = Color.White;
        private bool _showShadow = true;
        private int _radius = 15;
        private bool _showBorder = true;
        private bool _showShadowBorder = true;
        private int _shadowSize = 2;
        private string _labelText = string.Empty;
        private bool _autoWidth = false;
        private int _autoHeight = 30;
        private Color _textShadowColor = Color.Black;
        private bool _showTextShadow = false;
        private int _textShadowSize = 1;
        private Color _selectedFillColor = Color.Yellow;
        private bool _isSelected = false;
        private bool _isClickEnabled = false;
        private bool _sortingEnabled = false;
        private bool _isActive = false;
        private bool _isAscending = true;
        private StringAlignment _horizontalAlignment = StringAlignment.Center;
        private int _leftPadding = 0;
        private bool _showSortingArrow = false;

        private Image neutralBackgroundImage;
        private Image isAscendingBackgroundImage;
        private Image isDescendingBackgroundImage;

        public ShapeControl()
        {
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ShapeControl
            // 
            this.Name = "ShapeControl";
            this.Size = new System.Drawing.Size(247, 24);
            this.ResumeLayout(false);

        }

        public Image IsDescendingBackgroundImage
        {
            get { return isDescendingBackgroundImage; }
            set { isDescendingBackgroundImage = value; }
        }

        public Image IsAscendingBackgroundImage
        {
            get { return isAscendingBackgroundImage; }
            set { isAscendingBackgroundImage = value; }
        }

        public Image NeutralBackgroundImage
        {
            get { return neutralBackgroundImage; }
            set { neutralBackgroundImage = value; }
        }

        public bool ShowSortingArrow
        {
            get { return _showSortingArrow; }
            set { _showSortingArrow = value; }
        }
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        public bool SortingEnabled
        {
            get { return _sortingEnabled; }
            set 
            {
                _sortingEnabled = value;
                Invalidate();
            }
        }
        public bool IsAscending
        {
            get { return _isAscending; }
            set 
            {
                _isAscending = value;
                Invalidate();
            }
        }
        public StringAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set 
            {
                _horizontalAlignment = value;
                Invalidate();
            }
        }
        public int LeftPadding
        {
            get { return _leftPadding; }
            set 
            {
                _leftPadding = value;
                Invalidate();
            }
        }
        public Color FillColor
        {
            get { return _fillColor; }
            set 
            { 
                _fillColor = value;
                Invalidate();
            }
        }
        public Color SelectedFillColor
        {
            get { return _selectedFillColor; }
            set { _selectedFillColor = value; }
        }
        public Color BorderColor
        {
            get { return _borderColor; }
            set 
            { 
                _borderColor = value;
                Invalidate();
            }
        }
        public Color ShadowFillColor
        {
            get { return _shadowFillColor; }
            set 
            { 
                _shadowFillColor = value;
                Invalidate();
            }
        }
        public Color ShadowBorderColor
        {
            get { return _shadowBorderColor; }
            set 
            { 
                _shadowBorderColor = value;
                Invalidate();
            }
        }
        public bool ShowShadow
        { 
            get { return _showShadow; } 
            set 
            { 
                _showShadow = value;
                Invalidate(); 
            }
        }
        public bool ShowBorder
        {
            get { return _showBorder; }
            set 
            { 
                _showBorder = value; 
                Invalidate();
            }
        }
        public bool ShowShadowBorder
        {
            get { return _showShadowBorder; }
            set 
            { 
                _showShadowBorder = value; 
                Invalidate();
            }
        }
        public bool ShowTextShadow
        {
            get { return _showTextShadow; }
            set 
            {
                _showTextShadow = value;
                Invalidate();
            }
        }
        public int Radius
        {
            get { return _radius; }
            set 
            {
                if (value <= 0) { _radius = 1; }
                else { _radius = value; }
            
                Invalidate();
            }
        }
        public int ShadowSize
        {
            get { return _shadowSize; }
            set 
            { 
                _shadowSize = value;
                Invalidate(); 
            }
        }
        public string LabelText
        {
            get { return _labelText; }
            set 
            { 
                _labelText = value; 
                Invalidate();
            }
        }
        public bool AutoWidth
        {
            get { return _autoWidth; }
            set 
            { 
                _autoWidth = value;
                Invalidate(); 
            }
        }
        public int AutoHeight
        {
            get { return _autoHeight; }
            set 
            {
                _autoHeight = value; 
                Invalidate(); 
            }
        }
        public Color TextShadowColor
        {
            get { return _textShadowColor; }
            set 
            {
                _textShadowColor = value; 
                Invalidate();
            }
        }
        public int TextShadowSize
        {
            get { return _textShadowSize; }
            set 
            { 
                _textShadowSize = value;
                Invalidate();
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }
        public bool IsClickEnabled
        {
            get { return _isClickEnabled; }
            set { _isClickEnabled = value; }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (IsClickEnabled)
            {
                if (this.Cursor != Cursors.Hand)
                {
                    this.Cursor = Cursors.Hand;
                }
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                DrawControl(e.Graphics, Pens.Red, 0, 0, this.Width, this.Height, Radius);
                
                if (SortingEnabled && IsActive)
                {
                    Image sortArrow = null;
                    if (this.ShowSortingArrow)
                    {
                        if (!IsAscending)
                        {
                            sortArrow = Resource.arrow_down_white;
                        }
                        else
                        {
                            sortArrow = Resource.arrow_up_white;
                        }
                        int textWidth = MeasureCorrectedTextWidth(e.Graphics, Font, Parent.Width, Parent.Height, LabelText + "a");
                        e.Graphics.DrawImage(sortArrow, new Point(textWidth, (this.Height / 2 - sortArrow.Height / 2)));
                        sortArrow.Dispose();
                    }
                }
            }
            catch (Exception paintEx)
            {
                DBG.ERROR(paintEx.ToString());
#if DEBUG
                System.Windows.Forms.MessageBox.Show(paintEx.ToString());
#endif
            }
        }

        private GraphicsPath Generate_RoundedRectangle_GraphicsPath(float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();
            width--;
            height--;

            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();

            return gp;
        }
        
        public void DrawControl(Graphics g, Pen p, float X, float Y, float width, float height, float radius)
        {
            try
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // create shadow
                if (ShowShadow)
                {
                    GraphicsPath gp = Generate_RoundedRectangle_GraphicsPath(X + ShadowSize, Y + ShadowSize, width - ShadowSize, height - ShadowSize, radius);
                    // draw Fill for rounded Rectangle
                    if (ShadowFillColor != Color.Empty)
                    {
                        Brush backgroundBrush = new SolidBrush(ShadowFillColor);
                        g.FillPath(backgroundBrush, gp);
                        backgroundBrush.Dispose();
                    }
                    // Draw Border for rounded Rectangle
                    if (ShowShadowBorder && ShadowBorderColor != Color.Empty)
                    {
                        Pen borderPen = new Pen(ShadowBorderColor);
                        g.DrawPath(borderPen, gp);
                        borderPen.Dispose();
                    }
                    gp.Dispose();
                }
                
                // generate path to use for actual shape
                GraphicsPath gp2 = Generate_RoundedRectangle_GraphicsPath(X, Y, ShowShadow ? width - ShadowSize : width, ShowShadow ? height - ShadowSize : height, radius);

                // draw Fill for rounded Rectangle
                if (FillColor != Color.Empty && ShowBorder)
                {
                    if (IsSelected)
                    {
                        Brush backgroundBrush = new SolidBrush(SelectedFillColor);
                        g.FillPath(backgroundBrush, gp2);
                        backgroundBrush.Dispose();
                    }
                    else
                    {
                        Brush backgroundBrush = new SolidBrush(FillColor);
                        g.FillPath(backgroundBrush, gp2);
                        backgroundBrush.Dispose();
                    }
                }
                // Draw Border for rounded Rectangle
                if (ShowBorder && BorderColor != Color.Empty)
                {
                    Pen borderPen = new Pen(BorderColor);
                    g.DrawPath(borderPen, gp2);
                    borderPen.Dispose();
                }

                if (!String.IsNullOrEmpty(LabelText))
                {
                    if (AutoWidth)
                    {
                        this.Width = MeasureCorrectedTextWidth(g, Font, Parent.Width, Parent.Height, LabelText + "WW");
                        this.Height = AutoHeight;
                    }
                    
                    StringFormat format = new StringFormat();
                    format.Alignment = HorizontalAlignment;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.None;

                    if (ShowTextShadow)
                    {
                        Brush textShadowBrush = new SolidBrush(TextShadowColor);
                        g.DrawString(LabelText, Font, textShadowBrush, new Rectangle(LeftPadding + TextShadowSize, 0, Width, Height), format);
                        textShadowBrush.Dispose();
                    }
                    Brush textBrush = new SolidBrush(ForeColor);
                    g.DrawString(LabelText, Font, textBrush, new Rectangle(ShowTextShadow ? LeftPadding + TextShadowSize : LeftPadding, ShowTextShadow ? TextShadowSize : 0, Width, Height), format);
                    textBrush.Dispose();

                    format.Dispose();
                }

                gp2.Dispose();
            }
            catch (Exception)
            {
#if DEBUG        	
                throw;
#endif
            }
        }

        private int MeasureCorrectedTextWidth(Graphics objGraphics, Font objFont, int sngWidth, int sngHeight, string sText)
        {
            int correctedWidth = 0;
            int textWidth = 0;
            int rawTextWidth = 0;
            // Obtain the length of the text string in 
            // data points (not necessarily pixels).
            if (!string.IsNullOrEmpty(sText))
            {
                rawTextWidth = MeasureTextWidth(objGraphics, objFont, sngWidth, sngHeight, sText);
                textWidth = MeasureTextWidth(objGraphics, objFont, sngWidth * 2, sngHeight, sText + sText);
                correctedWidth = textWidth - rawTextWidth;
            }
            return correctedWidth;
        }

        private int MeasureTextWidth(Graphics objGraphics, Font objFont, int sngWidth, int sngHeight, string sText)
        {
            int measuredTextWidth = 0;
            CharacterRange[] ranges = new CharacterRange[1];
            Region[] stringRegions = new Region[2];
            StringFormat format = null;
            
            Rectangle rect = new Rectangle();
            Rectangle regionRect = new Rectangle();

            format = new StringFormat();
            // Adjust width for bold fonts (buffer)
            if (objFont.Bold)
            {
                sngWidth = sngWidth * 2;
            }
            // Specify a string, a font, and a bounding rectangle.
            // Calculate the string parameters.

            rect = new Rectangle(0, 0, sngWidth, sngHeight);
            ranges[0] = new CharacterRange(0, sText.Length);
            format.SetMeasurableCharacterRanges(ranges);

            // Get the regions.
            stringRegions = objGraphics.MeasureCharacterRanges(sText, objFont, rect, format);
            regionRect = Rectangle.Round(stringRegions[0].GetBounds(objGraphics));

            measuredTextWidth = regionRect.Width;
            
            return measuredTextWidth;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {

            if (SortingEnabled)
            {
                if (IsActive)
                {
                    if (IsAscending)
                    {
                        this.BackgroundImage = isAscendingBackgroundImage;
                    }
                    else
                    {
                        this.BackgroundImage = isDescendingBackgroundImage;
                    }
                }
                else
                {
                    this.BackgroundImage = neutralBackgroundImage;
                }
            }
            
            base.OnPaintBackground(e);
        }

        protected override void OnClick(EventArgs e)
        {
            IsActive = true;
            if (SortingEnabled)
            {
                if (_isAscending == true)
                {
                    IsAscending = false;
                }
                else
                {
                    IsAscending = true;
                }
            }

            base.OnClick(e);
            if (IsClickEnabled)
            {
                ToggleSelection();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        public void SetSelected()
        {
            IsSelected = true;
            Invalidate();
        }

        public void UnSelect()
        {
            IsSelected = false;
            Invalidate();
        }

        private void ToggleSelection()
        {
            if (IsSelected)
            {
                IsSelected = false;
                Invalidate();
            }
            else
            {
                IsSelected = true;
                Invalidate();
            }
        }
    }
}
