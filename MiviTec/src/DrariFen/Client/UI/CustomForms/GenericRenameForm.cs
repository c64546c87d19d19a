using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Asks for a new name for a file or folder. The name given may be a full path (only its last
    /// part is edited) or a plain name. OK is taken only for a valid name that no other item holds:
    /// the form asks its QueryFileNameExist listeners about the new full path, and for a full path
    /// also looks on disk.
    /// </summary>
    public class GenericRenameForm : Form
    {
        public delegate void QueryFileNameDelegate(string filePath, ref bool found);

        public event QueryFileNameDelegate QueryFileNameExist;

        private string mOriginal;
        private bool mIsFile;
        private Label mPrompt;
        private TextBox mNameBox;
        private Label mError;
        private Button mOkButton;
        private Button mCancelButton;

        /// <param name="name">The item's full path or its name.</param>
        /// <param name="renameToUpload">The item is renamed so it can be uploaded (a conflict).</param>
        /// <param name="isFile">A file (else a folder).</param>
        public GenericRenameForm(string name, bool renameToUpload, bool isFile)
        {
            mOriginal = name;
            mIsFile = isFile;

            mPrompt = new Label();
            mPrompt.Location = new Point(12, 12);
            mPrompt.Size = new Size(356, 34);
            mPrompt.Text = renameToUpload
                ? string.Format("An item named '{0}' cannot be uploaded under this name. Enter a new name:", Path.GetFileName(name))
                : string.Format("Enter a new name for the {0}:", isFile ? "file" : "folder");

            mNameBox = new TextBox();
            mNameBox.Location = new Point(12, 50);
            mNameBox.Size = new Size(356, 20);
            mNameBox.Text = Path.GetFileName(name);

            mError = new Label();
            mError.ForeColor = Color.Firebrick;
            mError.Location = new Point(12, 76);
            mError.Size = new Size(356, 30);

            mOkButton = new Button();
            mOkButton.Text = "OK";
            mOkButton.Location = new Point(162, 112);
            mOkButton.Size = new Size(100, 26);
            mOkButton.Click += new EventHandler(mOkButton_Click);

            mCancelButton = new Button();
            mCancelButton.Text = "Cancel";
            mCancelButton.DialogResult = DialogResult.Cancel;
            mCancelButton.Location = new Point(268, 112);
            mCancelButton.Size = new Size(100, 26);

            this.Controls.AddRange(new Control[] { mPrompt, mNameBox, mError, mOkButton, mCancelButton });
            this.AcceptButton = mOkButton;
            this.CancelButton = mCancelButton;
            this.ClientSize = new Size(380, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = renameToUpload ? "Rename to Upload" : "Rename";
        }

        /// <summary>
        /// The new name (without a folder).
        /// </summary>
        public string NewName
        {
            get { return mNameBox.Text.Trim(); }
        }

        private void mOkButton_Click(object sender, EventArgs e)
        {
            string newName = NewName;
            string oldName = Path.GetFileName(mOriginal);
            if (newName.Length == 0 || newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                mError.Text = "The name is empty or holds a character a name cannot have.";
                return;
            }
            // The same name, or only its case changed, is no clash.
            if (string.Compare(newName, oldName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                string folder = Path.GetDirectoryName(mOriginal);
                string newPath = string.IsNullOrEmpty(folder) ? newName : Path.Combine(folder, newName);
                bool found = false;
                if (!string.IsNullOrEmpty(folder))
                    found = mIsFile ? File.Exists(newPath) : Directory.Exists(newPath);
                if (QueryFileNameExist != null)
                    QueryFileNameExist(newPath, ref found);
                if (found)
                {
                    mError.Text = string.Format("An item named '{0}' already exists. Please choose another name.", newName);
                    return;
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
