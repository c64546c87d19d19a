/*
 * Wraps the exception in a new ErrorReport, shows the exception text read-only, and copies
 * whatever the user types into the report's Description on each change. The form sends nothing
 * itself: the buttons only close it with OK or Cancel, and the caller reads Report afterwards to
 * decide what to do.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Utility
{
    /// <summary>
    /// Tells the user the program met an error it cannot go on from, and asks whether to send the
    /// report (OK) or not (Cancel); the text box holds what the user adds, the report's
    /// Description.
    /// </summary>
    public class ErrorReportForm : Form
    {
        private ErrorReport mReport;
        private Label mLabel;
        private TextBox mDescription;
        private TextBox mDetails;
        private Button mSendButton;
        private Button mCancelButton;

        public ErrorReportForm(Exception exception)
        {
            // The report must exist before the TextChanged handler below is attached, because that
            // handler writes into it.
            mReport = new ErrorReport(exception);

            mLabel = new Label();
            mLabel.Location = new Point(12, 12);
            mLabel.Size = new Size(416, 44);
            mLabel.Text = ConfigManager.Instance.ProductName + " has met a problem and must close. Please tell us what you were doing; the report below will be sent with it.";

            mDescription = new TextBox();
            mDescription.Multiline = true;
            mDescription.Location = new Point(12, 60);
            mDescription.Size = new Size(416, 70);
            // Copying on every change means the report already holds the final text when the
            // dialog closes, so nothing needs to read the text box afterwards.
            mDescription.TextChanged += delegate { mReport.Description = mDescription.Text; };

            mDetails = new TextBox();
            mDetails.Multiline = true;
            mDetails.ReadOnly = true;
            mDetails.ScrollBars = ScrollBars.Vertical;
            mDetails.Location = new Point(12, 138);
            mDetails.Size = new Size(416, 120);
            // A null exception is accepted; the details box is then left empty.
            mDetails.Text = exception == null ? string.Empty : exception.ToString();

            mSendButton = new Button();
            mSendButton.Text = "Send Report";
            // Because this button's DialogResult is OK, clicking it closes a modal dialog with OK
            // without any click handler.
            mSendButton.DialogResult = DialogResult.OK;
            mSendButton.Location = new Point(222, 268);
            mSendButton.Size = new Size(100, 26);

            mCancelButton = new Button();
            mCancelButton.Text = "Don't Send";
            mCancelButton.DialogResult = DialogResult.Cancel;
            mCancelButton.Location = new Point(328, 268);
            mCancelButton.Size = new Size(100, 26);

            this.Controls.AddRange(new Control[] { mLabel, mDescription, mDetails, mSendButton, mCancelButton });
            // The description box does not accept Return, so pressing Enter in it also triggers
            // Send Report.
            this.AcceptButton = mSendButton;
            this.CancelButton = mCancelButton;
            this.ClientSize = new Size(440, 306);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ConfigManager.Instance.ProductName + " Error Report";
        }

        /// <summary>
        /// This is the same object for the form's whole life, so it still holds the user's text
        /// after the dialog has closed.
        /// </summary>
        public ErrorReport Report
        {
            get { return mReport; }
        }
    }
}
