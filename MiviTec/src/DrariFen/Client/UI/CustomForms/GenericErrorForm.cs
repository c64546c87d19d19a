using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// An error notice: a title, a message and OK.
    /// </summary>
    public class GenericErrorForm : InfoDialog
    {
        public GenericErrorForm(string title, string message)
        {
            this.Text = title;
            this.lblTitle.Text = title;
            this.lblMessage.Text = message;
            this.pictureIcon.Image = System.Drawing.SystemIcons.Error.ToBitmap();
            AddButton("OK", DialogResult.OK);
        }
    }
}
