using System.IO;
using System.Windows.Forms;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// A file was changed both here and in the store: the store's version is now in the local
    /// folder and the local one was kept as a revision. OK (Ignore) takes it as resolved.
    /// </summary>
    public class LocalChangeServerChangeForm : InfoDialog
    {
        public LocalChangeServerChangeForm(ConflictedFileInfo info)
        {
            this.Text = "Conflict Detected";
            this.lblTitle.Text = "Changed here and online";
            this.lblMessage.Text = string.Format("'{0}' was changed on this computer and online.\r\n\r\nThe online version is now in your folder; your local version was kept{1}.",
                Path.GetFileName(info.LocalFilePath),
                string.IsNullOrEmpty(info.RevisionedFilePath) ? " among the file's revisions" : " as " + info.RevisionedFilePath);
            AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.Ignore);
        }
    }
}
