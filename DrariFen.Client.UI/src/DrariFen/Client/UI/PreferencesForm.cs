/*
 * Shows a modal preferences dialog that is seeded from four constructor values and reports the
 * user's choices back through read-only properties. The constructor stores the values in fields,
 * and the Load handler copies them into the controls, so the properties read the live controls
 * rather than those fields. The download list asks for confirmation before its last option is
 * accepted. A button switches a GDrive Explorer namespace entry on or off by running an elevated
 * helper executable, waiting for it to exit, and then re-reading the registry to refresh its
 * caption.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Interop;
using DrariFen.Utility;

namespace DrariFen.Client.UI
{
    public partial class PreferencesForm : Form
    {
        #region members
        /// <summary>
        /// hold the original open mode value
        /// </summary>
        bool mShowDragAndDropZone;
        /// <summary>
        /// These fields hold the constructor values until Load applies them.
        /// mDownloadSelectionIndex also tracks the last accepted list index, so a cancelled
        /// confirmation can revert to it.
        /// </summary>
        bool mKeepMeInformed;
        bool mSendStatsToServer;
        int mDownloadSelectionIndex;
        /// <summary>
        /// Stays false until Load has set the initial list index, so that programmatic selection
        /// does not open the confirmation box.
        /// </summary>
        bool isformready;
        bool isGDriveLoaded;
        #endregion

        #region properties

        /// <summary>
        /// Gets if "Show drag-and-drop zone" checkbox is checked 
        /// </summary>
        public bool ShowDragAndDropZone
        {
            // Each property reads its control directly, so it reflects any change the user made,
            // including the forced uncheck done in Load.
            get { return showDragAndDropCheckBox.Checked; }
        }

        public bool KeepMeInformed
        {
            get { return keepMeInformedCheckBox.Checked; }
        }

        public bool SendStatsToServer
        {
            get { return sendStatsCheckBox.Checked;  }
        }

        public int DownloadSelectionIndex
        {
            get { return downloadComboBox.SelectedIndex; }
        }
        #endregion

        #region constructor
        public PreferencesForm(bool showDragAndDropZone, bool keepMeInformed, int downloadSelectionIndex, bool sendStatsToServer)
        {
            // save the original open mode
            mShowDragAndDropZone = showDragAndDropZone;
            mKeepMeInformed = keepMeInformed;
            mDownloadSelectionIndex = downloadSelectionIndex;
            mSendStatsToServer = sendStatsToServer;

            // InitializeComponent runs after the fields are set, but the controls only receive
            // those values in PreferencesForm_Load.
            InitializeComponent();
        }

        #endregion

        #region winform notification functions

        /// <summary>
        /// Replaces the resource icon that InitializeComponent set with the icon associated with
        /// the running executable.
        /// </summary>
        private void PreferencesForm_Load(object sender, EventArgs e)
        {
            // set the form icon
            this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            // set the checkbox states
            downloadComboBox.SelectedIndex = mDownloadSelectionIndex;
            showDragAndDropCheckBox.Checked = mShowDragAndDropZone;
            keepMeInformedCheckBox.Checked = mKeepMeInformed;
            sendStatsCheckBox.Checked = mSendStatsToServer;
            // Send Stats CheckBox is disabled because of SpecialHandling 
            if ((ConfigManager.Instance.getSpecialHandling() & 1) == 1)
            {
                sendStatsCheckBox.Enabled = false;
                sendStatsCheckBox.Checked = false;
            }

            //check whether GDrive is loaded
            isformready = true;
            // Recorded here because GDriveEnabler_Click passes its negation to the helper to
            // choose between enabling and disabling.
            isGDriveLoaded = GetGDriveStatus();
            GDriveEnabler.Text = (isGDriveLoaded ? "Disable" : "Enable") + " GDrive in Windows Explorer";
            EnableElevateIcon_BCM_SETSHIELD(GDriveEnabler);

        }
        /// <summary>
        /// Treats the mere existence of the HKLM namespace key as loaded. A missing key, or an
        /// exception (which is logged), yields false.
        /// </summary>
        private bool GetGDriveStatus()
        {
            bool status = false;
            string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\MyComputer\NameSpace\{018A39F5-9099-4D73-9476-5F8D2A4856AD}";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    status = (key != null);
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("GetGDriveStatus - " + ex.Message);
            }
            return status;
        }
        /// <summary>
        /// Writes 1 as a DWORD to the current user's Explorer value. If the key does not exist,
        /// nothing is created or written.
        /// </summary>
        private void SetShowAllFolders()
        {
            string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Advanced";
            string keyName = "NavPaneShowAllFolders";

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath, true))
                {
                    if (key != null)
                    {
                        key.SetValue(keyName, 1, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("SetShowAllFolders - " + ex.Message);
            }
        }
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                DrariFen.Utility.Landing.DoRedirectLanding(DrariFen.Utility.Landing.PageType.LearnMoreDragAndDrop);
            }
            catch (System.Exception ex)
            {
                DrariFen.Utility.DBG.ERROR(ex.ToString());
            }
        }

        private void showDragAndDropZoneEmbosedLabel_MouseClick(object sender, MouseEventArgs e)
        {
            showDragAndDropCheckBox.Checked = !showDragAndDropCheckBox.Checked;
        }

        private void mButtonOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Only key-down messages (0x100) are examined. Escape closes the form with Cancel and
        /// Enter closes it with OK; the key is still passed to the base handler afterwards.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (msg.Msg == 0x100)
            {
                switch (keyData)
                {
                    case Keys.Escape:       // close the form on escape key
                        this.DialogResult = DialogResult.Cancel;
                        this.Close();
                        break;
                    case Keys.Enter:        // close the form on enter key
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        private void mGDriveEnableLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                DrariFen.Utility.Landing.DoRedirectLanding(DrariFen.Utility.Landing.PageType.LearnMoreGDrive);
            }
            catch (System.Exception ex)
            {
                DrariFen.Utility.DBG.ERROR(ex.ToString());
            }
        }

        private void downloadComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isformready == true)
            {
                // Index 4 is the fifth list entry. On Cancel, setting SelectedIndex back raises
                // this handler again with the old index, which is below 4 and is accepted without
                // a prompt.
                if (downloadComboBox.SelectedIndex == 4)    //4 means all. If user says ok then let it be, if not, then back to the previous!
                {
                    if(MessageBoxEx.ShowDialog(this, "Confirmation Message", "\nIf you have many large files in Google Docs, this may take a while.", "\nDo you want to continue?", MessageBoxDefaultButton.Button2, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, new Size(400, 185)) == System.Windows.Forms.DialogResult.Cancel)
                    {
                        downloadComboBox.SelectedIndex = mDownloadSelectionIndex;
                    }
                }
                // This stores whichever index survived the prompt, so the next cancellation
                // reverts to it.
                mDownloadSelectionIndex = downloadComboBox.SelectedIndex;
            }
        }

        //adding elevated icon to the button
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(HandleRef hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        private void EnableElevateIcon_BCM_SETSHIELD(Button ThisButton)
        {
            #region EnableUACIcon
            // Reading Handle creates the window handle if needed. The System flat style lets the
            // native button draw the shield that BCM_SETSHIELD requests.
            if (ThisButton == null) return;
            uint BCM_SETSHIELD = 0x0000160C;
            ThisButton.FlatStyle = FlatStyle.System;
            SendMessage(new HandleRef(ThisButton, ThisButton.Handle), BCM_SETSHIELD, new IntPtr(0), new IntPtr(1));
            #endregion EnableUACIcon
        }

        private void GDriveEnabler_Click(object sender, EventArgs e)
        {
            // The information dialog appears only when enabling. Disabling skips it and goes
            // straight to the helper.
            if (GetGDriveStatus()==false)
            {
                GDriveInfo obj = new GDriveInfo();
                if (obj.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }
            
            try
            {
                Process process = new Process();
                // The "runas" verb requests elevation. The second argument is the negated bool as
                // text: if the namespace is currently loaded, "False" is passed.
                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = SpecialPaths.GetSpecialPath("[GartelixProgramFiles]") + "\\ns\\Gartelix.GDrive.Selector.exe",
                    Arguments = "\"" + SpecialPaths.GetSpecialPath("[GartelixProgramFiles]") + "\"" + " " + !isGDriveLoaded,
                    CreateNoWindow = true,
                    Verb = "runas"
                };
                process.Start();
            }
            catch (Exception ex)
            {
                DBG.ERROR("GDriveEnabler_Click - " + ex.Message);
            }

            int waitTime = 500; //500 mili seconds
            int trys = 60;

            // The process list is polled every 500 ms, for at most 60 checks, or about 30 seconds.
            // When no process is found, trys drops to 0 and the loop ends after one more sleep.
            // For example, a helper that exits after 1.2 s is seen at 0, 0.5 and 1.0 s and missed
            // at 1.5 s. The handler does not return until then.
            while (trys > 0)
            {
                Process[] localByName = Process.GetProcessesByName("Gartelix.GDrive.Selector");
                trys = localByName.Length > 0 ? trys-1 : 0;

                DBG.ERROR("GDriveEnabler_Click - Process still running. Trys left: " + trys);
                Thread.Sleep(waitTime);
            }
            // The status is re-read from the registry instead of being assumed from the helper's
            // outcome, so a failed or declined elevation leaves the caption unchanged.
            isGDriveLoaded = GetGDriveStatus();
            GDriveEnabler.Text = (isGDriveLoaded ? "Disable" : "Enable") + " GDrive in Windows Explorer";
            if (isGDriveLoaded)
            {
                // Only after a successful enable, the folder setting is written and Explorer is
                // opened with /e at the namespace path.
                SetShowAllFolders();
                Shell32.ShellExecuteA(0, "open", "explorer.exe", "/e,::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{018a39f5-9099-4d73-9476-5f8d2a4856ad}", null, 1);                 
            }
        }
    }
}
