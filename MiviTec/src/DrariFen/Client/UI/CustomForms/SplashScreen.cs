/*
 * Drives a start-up window with the product name, a status line and a progress bar. Start shows it
 * unless StartSilent is set, SetStatus may then be called any number of times, and Stop hides it,
 * so the same instance can be started again. SetStatus and Stop may be called from any thread; off
 * the UI thread they re-post themselves with BeginInvoke and return before the change is made.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// The start-up screen: the product's name, what is being done and how far along. A silent
    /// start (StartSilent) shows nothing. Stop only hides it, so it can be started again.
    /// </summary>
    public class SplashScreen : Form
    {
        private bool mStartSilent;
        private Label mProduct;
        private Label mStatus;
        private ProgressBar mProgress;

        public SplashScreen()
        {
            mProduct = new Label();
            mProduct.Font = new Font("Arial", 22F, FontStyle.Bold, GraphicsUnit.Pixel);
            mProduct.ForeColor = Color.SteelBlue;
            mProduct.Location = new Point(20, 30);
            mProduct.Size = new Size(340, 40);
            mProduct.Text = ConfigManager.Instance.ProductName;

            mStatus = new Label();
            mStatus.Location = new Point(20, 110);
            mStatus.Size = new Size(340, 20);

            mProgress = new ProgressBar();
            mProgress.Location = new Point(20, 134);
            mProgress.Size = new Size(340, 14);

            this.Controls.AddRange(new Control[] { mProduct, mStatus, mProgress });
            this.BackColor = Color.White;
            this.ClientSize = new Size(380, 170);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ConfigManager.Instance.ProductName;
        }

        public bool StartSilent
        {
            get { return mStartSilent; }
            set { mStartSilent = value; }
        }

        public void Start()
        {
            if (mStartSilent)
                return;
            this.Show();
            // Refresh paints at once, so the window appears even while the calling thread keeps
            // working without pumping messages.
            this.Refresh();
        }

        public void Stop()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Stop));
                return;
            }
            this.Hide();
        }

        public void SetStatus(string text, int current, int total)
        {
            // Tested first because BeginInvoke on a disposed form throws; a call that arrives
            // after disposal is dropped.
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { SetStatus(text, current, total); }));
                return;
            }
            mStatus.Text = text;
            // The bar keeps its default 0–100 range, and a Value outside it throws, so the
            // percentage is clamped: 3 of 4 gives 300 / 4 = 75, 5 of 4 gives 100, and a total of 0
            // gives 0.
            mProgress.Value = total <= 0 ? 0 : Math.Max(0, Math.Min(100, current * 100 / total));
            if (Visible)
                this.Refresh();
        }
    }
}
