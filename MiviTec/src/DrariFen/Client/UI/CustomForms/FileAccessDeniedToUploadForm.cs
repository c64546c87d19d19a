using System;
using System.IO;
using System.Windows.Forms;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// A local file could not be read for upload (another program holds it). Retry is given only
    /// once the file can be opened; Ignore drops the conflict.
    /// </summary>
    public class FileAccessDeniedToUploadForm : InfoDialog
    {
        private ConflictedFileInfo mInfo;

        public FileAccessDeniedToUploadForm(ConflictedFileInfo info)
        {
            mInfo = info;
            this.Text = "Conflict Detected";
            this.lblTitle.Text = "File in use";
            this.lblMessage.Text = string.Format("'{0}' is open in another program and could not be uploaded.\r\n\r\nPlease close it and click Retry.", Path.GetFileName(info.LocalFilePath));
            AddButton("Ignore", DialogResult.Ignore);
            Button retry = AddButton("Retry", DialogResult.None);
            retry.Click += new EventHandler(retry_Click);
            this.AcceptButton = retry;
        }

        private void retry_Click(object sender, EventArgs e)
        {
            try
            {
                using (FileStream fileStream = new FileStream(mInfo.LocalFilePath, FileMode.Open, FileAccess.Read))
                {
                }
                this.DialogResult = DialogResult.Retry;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "File Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
    }
}
