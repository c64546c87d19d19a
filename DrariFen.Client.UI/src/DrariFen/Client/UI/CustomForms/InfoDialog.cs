using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// The plain dialog the small notices below are built on: an icon, a title, a message and
    /// the buttons the notice needs, in the look of the other dialogs.
    /// </summary>
    public class InfoDialog : Form
    {
        protected PictureBox pictureIcon;
        protected Label lblTitle;
        protected Label lblMessage;
        protected FlowLayoutPanel buttonPanel;

        public InfoDialog()
        {
            this.pictureIcon = new PictureBox();
            this.lblTitle = new Label();
            this.lblMessage = new Label();
            this.buttonPanel = new FlowLayoutPanel();
            this.SuspendLayout();

            this.pictureIcon.Location = new Point(20, 20);
            this.pictureIcon.Size = new Size(64, 64);
            this.pictureIcon.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureIcon.Image = Resource.info64x64;

            this.lblTitle.Font = new Font("Arial", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = Color.SteelBlue;
            this.lblTitle.Location = new Point(100, 20);
            this.lblTitle.Size = new Size(330, 24);
            this.lblTitle.Name = "lblTitle";

            this.lblMessage.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblMessage.Location = new Point(100, 50);
            this.lblMessage.Size = new Size(330, 90);
            this.lblMessage.Name = "lblMessage";

            this.buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Height = 44;
            this.buttonPanel.Padding = new Padding(0, 6, 10, 0);
            this.buttonPanel.BackColor = Color.FromArgb(240, 240, 240);

            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(252, 252, 252);
            this.ClientSize = new Size(450, 200);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pictureIcon);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        public string Title
        {
            get { return lblTitle.Text; }
        }

        public string Message
        {
            get { return lblMessage.Text; }
        }

        /// <summary>
        /// Adds a button giving the result; the first OK-like one is the default, Cancel the
        /// escape button.
        /// </summary>
        protected Button AddButton(string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            button.Size = new Size(100, 30);
            button.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            button.UseVisualStyleBackColor = true;
            buttonPanel.Controls.Add(button);
            if (result == DialogResult.Cancel)
                CancelButton = button;
            else if (AcceptButton == null)
                AcceptButton = button;
            return button;
        }
    }
}
