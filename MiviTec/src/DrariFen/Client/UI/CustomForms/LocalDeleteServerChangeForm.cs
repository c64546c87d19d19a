using System.IO;
using System.Windows.Forms;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// A file deleted here was changed in the store: the store's version was downloaded back.
    /// OK (Ignore) takes it as resolved.
    /// </summary>
    public class LocalDeleteServerChangeForm : InfoDialog
    {
        public LocalDeleteServerChangeForm(ConflictedFileInfo info)
        {
            this.Text = "Conflict Detected";
            this.lblTitle.Text = "Deleted here, changed online";
            this.lblMessage.Text = string.Format("'{0}' was deleted on this computer but changed online.\r\n\r\nThe online version was downloaded back to your folder.",
                Path.GetFileName(info.LocalFilePath));
            AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.Ignore);
        }
    }
}
