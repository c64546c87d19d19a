/*
 * Shows the server connection state as text in the label's first segment, with a matching icon
 * beside it. SetServerStatus records the new state in mCurrentStatus, which IsConnected reads. It
 * then hands off to a per-state pair of methods that moves the work onto the UI thread if needed.
 * Double-clicking the label or the icon raises OnStatusControlDoubleClicked. SetLoginUser fills
 * the label's second segment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.UserControls
{
    public partial class OnlineStatusCtrl : UserControl
    {

        /// <summary>
        /// The constructor pushes this starting value through SetServerStatus, so the label and
        /// icon agree with the field from the start.
        /// </summary>
        private ConfigManager.ServerStatus mCurrentStatus = ConfigManager.ServerStatus.CONNECTED;

        public OnlineStatusCtrl()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the status methods write to
            // embosedLabel1 and pictureBox1.
            SetServerStatus(mCurrentStatus);
        }

        /// <summary>
        /// The field is updated at once on the calling thread, while the visual change may be
        /// posted for later. IsConnected can therefore report the new state before the screen shows
        /// it. A value outside the six cases changes neither the field nor the display, but still
        /// triggers a refresh.
        /// </summary>
        public void SetServerStatus(ConfigManager.ServerStatus status)
        {
            switch (status)
            {
                case ConfigManager.ServerStatus.CONNECTED:
                    mCurrentStatus = ConfigManager.ServerStatus.CONNECTED;
                    SetOnlineStatus();
                    break;
                case ConfigManager.ServerStatus.DISCONNECTED:
                    mCurrentStatus = ConfigManager.ServerStatus.DISCONNECTED;
                    SetOfflineStatus();
                    break;
                case ConfigManager.ServerStatus.BUSY:
                    mCurrentStatus = ConfigManager.ServerStatus.BUSY;
                    SetBusyStatus();
                    break;
                case ConfigManager.ServerStatus.RESUME:
                    mCurrentStatus = ConfigManager.ServerStatus.RESUME;
                    SetResumeStatus();
                    break;
                case ConfigManager.ServerStatus.CONNECTING:
                    mCurrentStatus = ConfigManager.ServerStatus.CONNECTING;
                    SetConnectingStatus();
                    break;
                case ConfigManager.ServerStatus.MAINTENANCE:
                    mCurrentStatus = ConfigManager.ServerStatus.MAINTENANCE;
                    SetMaintenanceStatus();
                    break;
                default:
                    break;
            }
            // When called off the UI thread, this Refresh is posted after the state method's own
            // BeginInvoke. Posted calls run in order, so the repaint follows the text and image
            // change.
            if (this.InvokeRequired)
                this.BeginInvoke(new MethodInvoker(this.Refresh));
            else
                this.Refresh();
        }

        /// <summary>
        /// Every Set*Status method repeats this shape: off the UI thread it posts the worker and
        /// returns, otherwise it runs the worker directly.
        /// </summary>
        private void SetOfflineStatus()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(OfflineStatus));
                return;
            }
            OfflineStatus();
        }
        private void OfflineStatus()
        {
            embosedLabel1.LabelTextList[0].LabelText = ConfigManager.ServerStatus.DISCONNECTED.ToString();
            pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerDown;
            // DoEvents processes pending window messages so the new text and image can paint
            // before control returns; OnlineStatus is the one worker that skips it.
            Application.DoEvents();
        }


        private void SetOnlineStatus()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(OnlineStatus));
                return;
            }
            OnlineStatus();
        }
        private void OnlineStatus()
        {
            embosedLabel1.LabelTextList[0].LabelText = ConfigManager.ServerStatus.CONNECTED.ToString();
            pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerOK;
        }


        private void SetBusyStatus()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(BusyStatus));
                return;
            }
            BusyStatus();
        }
        private void BusyStatus()
        {
            embosedLabel1.LabelTextList[0].LabelText = ConfigManager.ServerStatus.BUSY.ToString();
            // BUSY, RESUME and CONNECTING share the ServerTimeout icon and differ only in their
            // text.
            pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerTimeout;
            Application.DoEvents();
        }

        private void SetResumeStatus()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(ResumeStatus));
                return;
            }
            ResumeStatus();
        }
        private void ResumeStatus()
        {
            embosedLabel1.LabelTextList[0].LabelText = ConfigManager.ServerStatus.RESUME.ToString();
            pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerTimeout;
            Application.DoEvents();
        }

        private void SetConnectingStatus()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(ConnctingStatus));
                return;
            }
            ConnctingStatus();
        }
        private void ConnctingStatus()
        {
            embosedLabel1.LabelTextList[0].LabelText = ConfigManager.ServerStatus.CONNECTING.ToString();
            pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerTimeout;
            Application.DoEvents();
        }

        private void SetMaintenanceStatus()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(MaintenanceStatus));
                return;
            }
            MaintenanceStatus();
        }
        private void MaintenanceStatus()
        {
            // MAINTENANCE looks the same as a disconnected server, with DISCONNECTED text and the
            // ServerDown icon. mCurrentStatus still holds MAINTENANCE, so IsConnected returns
            // false.
            embosedLabel1.LabelTextList[0].LabelText = ConfigManager.ServerStatus.DISCONNECTED.ToString();
            pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerDown;
            Application.DoEvents();
        }

        /// <summary>
        /// The designer wires both the label and the picture box to this handler. It passes this
        /// control and the string "POLL-SERVER" to subscribers, and does nothing when there are
        /// none.
        /// </summary>
        private void embosedLabel1_DoubleClick(object sender, EventArgs e)
        {
            if(statusDoubleClicked!=null)
                statusDoubleClicked(this,"POLL-SERVER");
        }

        public void SetLoginUser(string userName)
        {
                // The leading spaces separate this from the status text in slot 0. For example,
                // "ops" gives "  to ops", and a null name formats as "  to ".
                embosedLabel1.LabelTextList[1].LabelText = string.Format("  to {0}", userName);
                this.Refresh();
        }

    }
}
