/*
 * Builds a fixed-size feedback dialog in code: a prompt, a multi-line text box and Send and Cancel
 * buttons. Each edit copies the text into both description fields of one ErrorReport made with the
 * form, so Report holds the latest text whenever it is read. Send stays disabled until the text
 * has a non-blank character, and the caller reads Report after the dialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Takes the user's feedback; on Send (OK) Report holds it, ready to be submitted.
    /// </summary>
    public class FeedbackForm : Form
    {
        /// <summary>
        /// Made once and never replaced, so Report hands out the same object for the form's whole
        /// life.
        /// </summary>
        private ErrorReport mReport = new ErrorReport(null);
        private Label mPrompt;
        private TextBox mText;
        private Button mSendButton;
        private Button mCancelButton;

        public FeedbackForm()
        {
            mPrompt = new Label();
            mPrompt.Location = new Point(12, 12);
            mPrompt.Size = new Size(416, 32);
            mPrompt.Text = "Tell us what you think of " + ConfigManager.Instance.ProductName + ", or describe a problem you met:";

            mText = new TextBox();
            mText.Multiline = true;
            mText.ScrollBars = ScrollBars.Vertical;
            mText.Location = new Point(12, 48);
            mText.Size = new Size(416, 180);
            // Both fields take the raw text, spaces included; "   " is stored as it is but leaves
            // Send disabled because its trimmed length is 0.
            mText.TextChanged += delegate
            {
                mReport.Description = mText.Text;
                mReport.UserDescription = mText.Text;
                mSendButton.Enabled = mText.Text.Trim().Length > 0;
            };

            mSendButton = new Button();
            mSendButton.Text = "Send";
            mSendButton.Enabled = false;
            // Its DialogResult alone closes the modal dialog with OK; no Click handler is needed.
            mSendButton.DialogResult = DialogResult.OK;
            mSendButton.Location = new Point(222, 238);
            mSendButton.Size = new Size(100, 26);

            mCancelButton = new Button();
            mCancelButton.Text = "Cancel";
            mCancelButton.DialogResult = DialogResult.Cancel;
            mCancelButton.Location = new Point(328, 238);
            mCancelButton.Size = new Size(100, 26);

            this.Controls.AddRange(new Control[] { mPrompt, mText, mSendButton, mCancelButton });
            // Escape ends the dialog with Cancel.
            this.CancelButton = mCancelButton;
            this.ClientSize = new Size(440, 276);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Send Feedback";
        }

        public ErrorReport Report
        {
            get { return mReport; }
        }
    }
}
