using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DrariFen.Client.UI;
using DrariFen.Utility;

namespace Gartelix.Client.UI.CustomControls
{
    public class SpecialButton : ScrollableControl
    {
        private Image _mSelectedImage = Resource.btn_select;
        private Image _mHoverImage = Resource.btn_hover;
        private Image _mDisabledImage = Resource.btn_disabled;
        private Image _mNormalImage = Resource.btn_normal;
        private string _text = string.Empty;
        private SpecialButtonState _buttonState;
        private Control _activeControl = null;
        private bool _checkState = false;
        private Color _disabledForeColor = Color.WhiteSmoke;

        public SpecialButton()
        {
            InitializeComponent();
            TabStop = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            Cursor = Cursors.Hand;
            LoadImages();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Allow keyboard focus to act like hovering
            if ((ButtonState != SpecialButtonState.Disabled) || (ButtonState == SpecialButtonState.Selected && !CheckState))
            {
                ButtonState = SpecialButtonState.Hover;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Allow keyboard focus to act like hovering pt. 2
            if ((ButtonState != SpecialButtonState.Disabled) || (ButtonState == SpecialButtonState.Selected && !CheckState))
            {
                ButtonState = SpecialButtonState.Normal;
            }
        }

        public SpecialButton(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            Cursor = Cursors.Hand;
            LoadImages();
        }
        private void LoadImages()
        {
        }

        public Image SelectedImage
        {
            get { return _mSelectedImage; }
            set
            {
                _mSelectedImage = value;
                Invalidate();
            }
        }
        public Image NormalImage
        {
            get { return _mNormalImage; }
            set
            {
                _mNormalImage = value;
                Invalidate();
            }
        }
        public Image DisabledImage
        {
            get { return _mDisabledImage; }
            set
            {
                // The designers set null here; the button then paints the default disabled image.
                _mDisabledImage = value ?? Resource.btn_disabled;
                Invalidate();
            }
        }
        public Image HoverImage
        {
            get { return _mHoverImage; }
            set
            {
                _mHoverImage = value;
                Invalidate();
            }
        }
        public bool CheckState
        {
            get { return _checkState; }
            set { _checkState = value;
                Invalidate();
            }
        }
        public SpecialButtonState ButtonState
        {
            get { return _buttonState; }
            set
            {
                _buttonState = value;
                Invalidate();
            }
        }
        public Control ActiveControl
        {
            get { return _activeControl; }
            set { _activeControl = value; }
        }

        public string LabelText
        {
            get { return _text; }
            set
            {
                _text = value;
                Invalidate();
            }
        }

        public Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set { _disabledForeColor = value;
                Invalidate();
            }
        }
        
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if ((ButtonState != SpecialButtonState.Disabled) || (ButtonState == SpecialButtonState.Selected && !CheckState))
            {
                ButtonState = SpecialButtonState.Hover;
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if ((ButtonState != SpecialButtonState.Disabled) || (ButtonState == SpecialButtonState.Selected && !CheckState))
            {
                ButtonState = SpecialButtonState.Normal;
            }
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (ButtonState != SpecialButtonState.Disabled)
            {

                ButtonState = SpecialButtonState.Selected;
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (ButtonState != SpecialButtonState.Disabled)
            {
                ButtonState = SpecialButtonState.Normal;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                
                if (!Enabled)
                {
                    e.Graphics.DrawImage(_mDisabledImage, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, _mDisabledImage.Width, _mDisabledImage.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    switch (ButtonState)
                    {
                        case SpecialButtonState.Normal:
                            e.Graphics.DrawImage(_mNormalImage, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, _mNormalImage.Width, _mNormalImage.Height), GraphicsUnit.Pixel);
                            break;
                        case SpecialButtonState.Hover:
                            e.Graphics.DrawImage(_mHoverImage, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, _mHoverImage.Width, _mHoverImage.Height), GraphicsUnit.Pixel);
                            break;
                        case SpecialButtonState.Selected:
                            e.Graphics.DrawImage(_mSelectedImage, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, _mSelectedImage.Width, _mSelectedImage.Height), GraphicsUnit.Pixel);
                            break;
                        case SpecialButtonState.Disabled:
                            e.Graphics.DrawImage(_mDisabledImage, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, _mDisabledImage.Width, _mDisabledImage.Height), GraphicsUnit.Pixel);
                            break;
                        default:
                            break;
                    }
                }
                
                StringFormat drawFormat = new StringFormat();
                drawFormat.Alignment = StringAlignment.Center;
                drawFormat.LineAlignment = StringAlignment.Center;
                drawFormat.Trimming = StringTrimming.None;
                
                if(!Enabled)
                {
                    Brush textBrush = new SolidBrush(DisabledForeColor);
                    FontFamily fontFamily = Font.FontFamily;
                    int fontStyle = (int)Font.Style;
                    int fontSize = (int)Font.Size;
                    GraphicsPath borderPath = new GraphicsPath(FillMode.Winding);
                    borderPath.AddString(LabelText, fontFamily, fontStyle, fontSize, new Rectangle(0, 0, Width, Height), drawFormat);
                    e.Graphics.FillPath(textBrush, borderPath);
                    textBrush.Dispose();
                    borderPath.Dispose();
                }
                else
                {
                    Brush textBrush = new SolidBrush(ForeColor);
                    FontFamily fontFamily = Font.FontFamily;
                    int fontStyle = (int)Font.Style;
                    int fontSize = (int)Font.Size;
                    GraphicsPath borderPath = new GraphicsPath(FillMode.Winding);
                    borderPath.AddString(LabelText, fontFamily, fontStyle, fontSize, new Rectangle(0, 0, Width, Height), drawFormat);
                    e.Graphics.FillPath(textBrush, borderPath);
                    textBrush.Dispose();
                    borderPath.Dispose();
                }
                
                drawFormat.Dispose();
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
#if DEBUG
                System.Windows.Forms.MessageBox.Show(ex.ToString());
#endif
            }
        }
        
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = Cursors.Default;
            }
            Invalidate();
        }
    }
}
