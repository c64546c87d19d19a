/*
 * Wraps a WinForms NotifyIcon and re-raises its double-click and balloon-click events with this
 * component as sender. ShowBalloon records an id and an object before showing a balloon, and the
 * click handler reads them back, so only the latest balloon's values are kept. A click on an
 * earlier balloon still reports the latest id and data. Disposing hides the inner icon before
 * releasing it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Utility
{
    /// <summary>
    /// The tray icon with its context menu, double-click and balloons; a click on a balloon
    /// raises BalloonClick with the id and object the balloon was shown with.
    /// </summary>
    public class NotifyIconEx : Component
    {
        /// <summary>
        /// The balloon's icon (the NIIF_* values of Shell_NotifyIcon).
        /// </summary>
        public enum NotifyInfoFlags
        {
            /// <summary>
            /// ShowBalloon maps these onto ToolTipIcon.
            /// </summary>
            None = 0,
            Info = 1,
            Warning = 2,
            Error = 3
        }

        /// <summary>
        /// Owned by this component; Dispose releases it and sets it to null.
        /// </summary>
        private NotifyIcon mNotifyIcon = new NotifyIcon();
        /// <summary>
        /// Guid.Empty until the first ShowBalloon call.
        /// </summary>
        private Guid mBalloonId = Guid.Empty;
        private object mBalloonData;

        public event EventHandler DoubleClick;
        public event NotifyUserHandler BalloonClick;

        public NotifyIconEx()
        {
            // Wired once in the constructor. Each forwarder checks for subscribers at the moment
            // the inner event fires.
            mNotifyIcon.DoubleClick += delegate(object sender, EventArgs e)
            {
                if (DoubleClick != null)
                    DoubleClick(this, e);
            };
            mNotifyIcon.BalloonTipClicked += delegate(object sender, EventArgs e)
            {
                // The arguments are built when the click happens, from whatever ShowBalloon stored
                // last.
                if (BalloonClick != null)
                    BalloonClick(this, new NotifyIconExOnClickBalloonArgs(mBalloonId, mBalloonData));
            };
        }

        public ContextMenu ContextMenu
        {
            get { return mNotifyIcon.ContextMenu; }
            set { mNotifyIcon.ContextMenu = value; }
        }

        public Icon Icon
        {
            get { return mNotifyIcon.Icon; }
            set { mNotifyIcon.Icon = value; }
        }

        /// <summary>
        /// The tooltip; the tray keeps at most 63 characters of it.
        /// </summary>
        public string Text
        {
            get { return mNotifyIcon.Text; }
            // Longer text is cut to its first 63 characters: a 70-character string keeps
            // characters 0 to 62. Null passes through unchanged.
            set { mNotifyIcon.Text = (value != null && value.Length > 63) ? value.Substring(0, 63) : value; }
        }

        public bool Visible
        {
            get { return mNotifyIcon.Visible; }
            set { mNotifyIcon.Visible = value; }
        }

        public void ShowBalloon(string title, string text, NotifyInfoFlags type, int timeoutInMilliSeconds, Guid id, object data)
        {
            mBalloonId = id;
            mBalloonData = data;
            mNotifyIcon.BalloonTipTitle = title;
            mNotifyIcon.BalloonTipText = text;
            // None, or any value outside the three named ones, gives ToolTipIcon.None.
            mNotifyIcon.BalloonTipIcon = type == NotifyInfoFlags.Info ? ToolTipIcon.Info
                : type == NotifyInfoFlags.Warning ? ToolTipIcon.Warning
                : type == NotifyInfoFlags.Error ? ToolTipIcon.Error : ToolTipIcon.None;
            mNotifyIcon.ShowBalloonTip(timeoutInMilliSeconds);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mNotifyIcon != null)
            {
                // Hiding first takes the icon out of the tray at once.
                mNotifyIcon.Visible = false;
                mNotifyIcon.Dispose();
                // Nulling it makes a second Dispose skip this block.
                mNotifyIcon = null;
            }
            base.Dispose(disposing);
        }
    }
}
