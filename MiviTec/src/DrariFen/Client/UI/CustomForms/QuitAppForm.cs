/*
 * Asks whether to quit using the shared InfoDialog layout, naming the configured product in the
 * caption, title and message.
 */
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Asks before the program quits: Yes quits, No keeps it running.
    /// </summary>
    public class QuitAppForm : InfoDialog
    {
        public QuitAppForm()
        {
            string product = ConfigManager.Instance.ProductName;
            this.Text = "Quit " + product;
            this.lblTitle.Text = "Quit " + product + "?";
            this.lblMessage.Text = "Your files will not be kept in sync while " + product + " is not running.\r\n\r\nAre you sure you want to quit?";
            Button no = AddButton("No", DialogResult.No);
            Button yes = AddButton("Yes", DialogResult.Yes);
            // Escape answers No and Enter answers Yes.
            this.CancelButton = no;
            this.AcceptButton = yes;
        }
    }
}
