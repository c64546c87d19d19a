/*
 * Shows the [AutoShareSettings] section as a two-column grid of key and value rows and writes the
 * rows back through ConfigManager when Save is pressed. The constructor builds the controls and
 * then calls LoadRows, which reads every stored pair and adds an empty row for each known key the
 * file lacks, using FindRow to avoid a second row for a key already read. Save goes over every row
 * in grid order; Cancel closes the dialog without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Utility
{
    /// <summary>
    /// The settings dialog the client opens when started with Shift and Control held down: the
    /// document store's addresses and time-outs, the [AutoShareSettings] section of BackMeUp.xml
    /// (see AutoShareSettingsManager). Save writes every row back; a row whose value is emptied
    /// is removed, so its default applies again.
    /// </summary>
    public class AutoShareSettings : Form
    {
        /// <summary>
        /// These rows are always offered, even when absent from the file, so a value can be typed
        /// for a setting not yet stored; the two literal names must match the ones
        /// AutoShareSettingsManager reads.
        /// </summary>
        private static readonly string[] sKnownKeys = new string[]
        {
            "ServerUrl", "UploadServerUrl", BackMeUpConfigInfo.PingTimeout, BackMeUpConfigInfo.DownloadTimeout, BackMeUpConfigInfo.UploadTimeout
        };

        private DataGridView mGrid;
        private Button mSaveButton;
        private Button mCancelButton;

        public AutoShareSettings()
        {
            mGrid = new DataGridView();
            mGrid.Location = new Point(12, 12);
            mGrid.Size = new Size(456, 220);
            // A deleted grid row would never reach Save, which only visits the rows present, so
            // its key would stay in the file; emptying the value is the only way to remove one.
            mGrid.AllowUserToDeleteRows = false;
            mGrid.RowHeadersVisible = false;
            mGrid.Columns.Add("Key", "Setting");
            // LoadRows, FindRow and Save reach these columns by index, with 0 as the key and 1 as
            // the value.
            mGrid.Columns.Add("Value", "Value");
            mGrid.Columns[0].Width = 160;
            mGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            mSaveButton = new Button();
            mSaveButton.Text = "Save";
            mSaveButton.Location = new Point(262, 242);
            mSaveButton.Size = new Size(100, 26);
            mSaveButton.Click += new EventHandler(mSaveButton_Click);

            mCancelButton = new Button();
            mCancelButton.Text = "Cancel";
            mCancelButton.DialogResult = DialogResult.Cancel;
            mCancelButton.Location = new Point(368, 242);
            mCancelButton.Size = new Size(100, 26);

            this.Controls.AddRange(new Control[] { mGrid, mSaveButton, mCancelButton });
            this.CancelButton = mCancelButton;
            this.ClientSize = new Size(480, 280);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Settings";

            // Called only after both columns exist, since every row added fills cells 0 and 1.
            LoadRows();
        }

        private void LoadRows()
        {
            // Each row of the result is one pair, with the key at index 0 and the value at index
            // 1; null is taken as an empty section.
            string[,] rows = ConfigManager.Instance.GetSettingAll(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection);
            if (rows != null)
            {
                for (int i = 0; i < rows.GetLength(0); i++)
                    mGrid.Rows.Add(rows[i, 0], rows[i, 1]);
            }
            // For example, a file holding only ServerUrl yields that row plus four empty rows for
            // the other known keys.
            foreach (string key in sKnownKeys)
            {
                if (FindRow(key) == null)
                    mGrid.Rows.Add(key, string.Empty);
            }
        }

        private DataGridViewRow FindRow(string key)
        {
            foreach (DataGridViewRow row in mGrid.Rows)
            {
                // The match is ordinal and case-sensitive, so a stored key that differs only in
                // case gets its own extra row. The new-row placeholder is skipped because its
                // cells hold no value.
                if (!row.IsNewRow && string.Equals(row.Cells[0].Value as string, key, StringComparison.Ordinal))
                    return row;
            }
            return null;
        }

        private void mSaveButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in mGrid.Rows)
            {
                // The placeholder row and rows without a key are passed over, so a value typed
                // beside an empty key is never saved.
                string key = row.IsNewRow ? null : row.Cells[0].Value as string;
                if (string.IsNullOrEmpty(key))
                    continue;
                string value = row.Cells[1].Value as string;
                // A cell left untouched can hold null rather than an empty string; both go to
                // DeleteKey.
                if (string.IsNullOrEmpty(value))
                    ConfigManager.Instance.DeleteKey(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, key);
                else
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, key, value);
            }
            // Setting OK before closing lets a ShowDialog caller tell a save from a cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
