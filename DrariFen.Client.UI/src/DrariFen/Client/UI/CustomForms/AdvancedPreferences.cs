/*
 * A modal dialog for choosing where downloaded files go: either the default location, via the
 * checkbox, or a folder picked with a folder browser. A caller may preset SelectedPath and
 * UseDefaultLocation, and reads them after an OK result. OK checks that a folder was picked unless
 * the default is checked. Escape cancels and Enter runs the same check as OK.
 */
using System;
using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    public partial class AdvancedPreferences : Form
    {
        private const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// Holds the caller's starting folder; OK sets it to the picked folder, or to empty when
        /// the default location is checked.
        /// </summary>
        private string selectedPath = string.Empty;
        public bool UseDefaultLocation
        {
            get { return this.useAppDataLocation.Checked; }
            set { this.useAppDataLocation.Checked = value; }
        }

        public string SelectedPath
        {
            get { return this.selectedPath; }
            set { this.selectedPath = value; }
        }

        public AdvancedPreferences()
        {
            InitializeComponent();
            // InitializeComponent does not create this dialog, so every handler that uses it
            // depends on this line.
            this.folderBrowseDialog = new FolderBrowserDialog();
        }

        #region EVENTS

        private void AdvancedPreferences_Load(object sender, EventArgs e)
        {
            this.BrowseLocation.Enabled = !this.useAppDataLocation.Checked;
        }

        private void useAppDataLocation_MouseClick(object sender, MouseEventArgs e)
        {
            this.BrowseLocation.Enabled = !this.useAppDataLocation.Checked;
        }

        private void BrowseLocation_Click(object sender, EventArgs e)
        {
            var p = this.folderBrowseDialog.SelectedPath;
            // The first time, the dialog opens at the caller's folder; after that it keeps the
            // user's last pick, which OK later reads.
            this.folderBrowseDialog.SelectedPath = string.IsNullOrEmpty(p) ? this.selectedPath : p;
            this.folderBrowseDialog.ShowDialog();
        }

        private void mButtonOk_Click(object sender, EventArgs e)
        {
            // With the checkbox cleared and no folder picked, a warning shows and the form stays
            // open.
            if (!this.useAppDataLocation.Checked && string.IsNullOrEmpty(this.folderBrowseDialog.SelectedPath))
            {
                MessageBox.Show("You need to select a location for the downloaded files, or else check the default location checkbox", "No location selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.selectedPath = this.useAppDataLocation.Checked ? string.Empty : this.folderBrowseDialog.SelectedPath;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN)
            {
                switch (keyData)
                {
                    case Keys.Escape:
                        this.DialogResult = DialogResult.Cancel;
                        this.Close();
                        break;
                    // Enter goes through the OK handler, so it gets the same location check.
                    case Keys.Return:
                        this.mButtonOk_Click(this, EventArgs.Empty);
                        break;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
