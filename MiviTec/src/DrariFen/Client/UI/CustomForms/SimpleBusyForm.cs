/*
 * Shows a borderless box with no taskbar entry, holding one line of text above a marquee progress
 * bar; BusyText is its only setting.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// A small borderless "busy" box with a text and a running bar.
    /// </summary>
    public class SimpleBusyForm : Form
    {
        private Label mLabel;
        private ProgressBar mBar;

        public SimpleBusyForm()
        {
            mLabel = new Label();
            mLabel.Location = new Point(12, 12);
            mLabel.Size = new Size(236, 20);
            mBar = new ProgressBar();
            // Marquee style animates on its own, so nothing ever sets the bar's Value.
            mBar.Style = ProgressBarStyle.Marquee;
            mBar.Location = new Point(12, 38);
            mBar.Size = new Size(236, 16);
            this.Controls.Add(mLabel);
            this.Controls.Add(mBar);
            this.ClientSize = new Size(260, 66);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            // CenterParent takes effect when the form is shown with ShowDialog and an owner.
            this.StartPosition = FormStartPosition.CenterParent;
        }

        public string BusyText
        {
            get { return mLabel.Text; }
            set { mLabel.Text = value; }
        }
    }
}
