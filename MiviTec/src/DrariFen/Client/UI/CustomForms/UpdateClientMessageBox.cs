using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Tells of a newer version: Download (Yes) opens its page, the second button (No; "Not Now"
    /// unless Button2 names it otherwise) does not.
    /// </summary>
    public class UpdateClientMessageBox : InfoDialog
    {
        private Button mButton2;

        public UpdateClientMessageBox()
        {
            this.Text = DrariFen.Utility.ConfigManager.Instance.ProductName;
            mButton2 = AddButton("Not Now", DialogResult.No);
            Button download = AddButton("Download", DialogResult.Yes);
            this.CancelButton = mButton2;
            this.AcceptButton = download;
        }

        public new string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string MessageText
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }

        public string Button2
        {
            get { return mButton2.Text; }
            set { mButton2.Text = value; }
        }
    }
}
