/*
 * ProgressControl paints itself: each property setter stores its value and calls Invalidate, and
 * OnPaint fills FilledWidth pixels with BarColor, outlines the control, then draws ProgressText at
 * the left and PositionText centred in the same inset rectangle. Any exception while painting goes
 * to DBG.ERROR and is not rethrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// A progress bar: PositionValue out of ProgressMaxValue is filled from the left over the
    /// background, with ProgressText at the left and PositionText (e.g. "40%") in the middle.
    /// </summary>
    public class ProgressControl : Control
    {
        private int _positionValue = 0;
        private int _progressMaxValue = 100;
        private string _positionText = string.Empty;
        private string _progressText = string.Empty;
        private Color _barColor = Color.FromArgb(120, 170, 220);

        public ProgressControl()
        {
            // These styles give buffered, owner-drawn painting, and ResizeRedraw repaints the
            // whole control on resize, which is needed because the filled width scales with Width.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            BackgroundImageLayout = ImageLayout.Stretch;
        }

        public int PositionValue
        {
            get { return _positionValue; }
            set { _positionValue = value; Invalidate(); }
        }

        public int ProgressMaxValue
        {
            get { return _progressMaxValue; }
            set { _progressMaxValue = value; Invalidate(); }
        }

        public string PositionText
        {
            get { return _positionText; }
            set { _positionText = value ?? string.Empty; Invalidate(); }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set { _progressText = value ?? string.Empty; Invalidate(); }
        }

        public Color BarColor
        {
            get { return _barColor; }
            set { _barColor = value; Invalidate(); }
        }

        /// <summary>
        /// Sets the position and its text together.
        /// </summary>
        public void SetValues(string positionText, int positionValue)
        {
            // The fields are set directly, not through the properties, so both changes cost a
            // single Invalidate.
            _positionText = positionText ?? string.Empty;
            _positionValue = positionValue;
            Invalidate();
        }

        /// <summary>
        /// The filled width for the current position, kept within the control.
        /// </summary>
        public int FilledWidth
        {
            get
            {
                // A maximum of zero or less would divide by zero below, so it gives an empty bar.
                if (_progressMaxValue <= 0)
                    return 0;
                // The position is clamped to 0..max. With Width 200 and max 100, position 40 gives
                // 200*40/100 = 80 pixels, 150 gives 200, and -5 gives 0. The long product keeps
                // Width*value from overflowing int.
                int value = Math.Max(0, Math.Min(_positionValue, _progressMaxValue));
                return (int)((long)Width * value / _progressMaxValue);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                Graphics g = e.Graphics;
                using (Brush bar = new SolidBrush(_barColor))
                    g.FillRectangle(bar, 0, 0, FilledWidth, Height);
                // DrawRectangle draws one pixel past the given size, so Width - 1 and Height - 1
                // keep the outline inside the control.
                g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);

                using (Brush text = new SolidBrush(ForeColor))
                using (StringFormat format = new StringFormat())
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    // The text is inset 2 pixels on each side; Math.Max stops the width going
                    // negative when the control is narrower than 4 pixels.
                    Rectangle area = new Rectangle(2, 0, Math.Max(0, Width - 4), Height);
                    if (_progressText.Length > 0)
                        g.DrawString(_progressText, Font, text, area, format);
                    if (_positionText.Length > 0)
                    {
                        // Alignment is changed only after ProgressText is drawn, so ProgressText
                        // keeps the default near (left) alignment of the shared format.
                        format.Alignment = StringAlignment.Center;
                        g.DrawString(_positionText, Font, text, area, format);
                    }
                }
            }
            catch (Exception paintEx)
            {
                DBG.ERROR(paintEx.ToString());
            }
        }
    }
}
