/*
 * Shows a modal message dialog on the layout built by InitializeComponent; the constructor is
 * private, so the dialog is filled only through the static ShowDialog overloads. Each overload
 * creates the form in a using block and centres it on the owner or the screen. It picks an icon
 * image, plays a system sound and renames or hides the three bottom buttons to match the
 * MessageBoxButtons value. It then sizes the form, adjusts the caption and message labels and
 * shows the form modally. A button click hides the form and sets DialogResult from that button's
 * current text, and Escape gives Cancel, so the texts assigned before showing decide the result.
 * One overload also shows a don't-show-again checkbox that its label toggles, and copies the
 * checkbox state back to the caller through a ref parameter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// This is Custom MessageBox implementation
    /// </summary>
    public partial class MessageBoxEx : Form
    {
        /// <summary>
        /// Mirrors the checkbox state through IsDontShowChecked, and the checkbox handlers keep it
        /// in step. The ref result of the don't-show overload is read from the checkbox itself, not
        /// from this field.
        /// </summary>
        private bool _isDontShowChecked = false;
        #region Private MessageBoxEx Constructor
        /// <summary>
        /// InitializeComponent must run first because it creates the labels assigned below and
        /// gives them default texts that are replaced here. The window title goes to the form's
        /// Text, title goes to the bold caption label and message goes to the body label.
        /// </summary>
        private MessageBoxEx(string windowtitle, string title, string message)
        {
            InitializeComponent();
            this.Text = string.Empty;
            this.Text = windowtitle;
            mMsgCaption.LabelText = title;
            mMsgText.LabelText = message;
        }
        #endregion
        #region Public MessageBoxEx ShowDialog
          /// <summary>
        /// This is the enhanced MessageBoxEx ShowDialog
        /// </summary>
        /// <param name="title">Title of the Messagebox </param>
        /// <param name="message">Message that needs to be displayed</param>
        /// <param name="defaultButton">Message Default Button</param>
        /// <param name="buttons">Message Box Buttons.</param>
        /// <param name="msgIcon">Message box Icon</param>
        /// <param name="msgboxSize">Size of the Message Box</param>
        /// <returns>User result</returns>
        public static DialogResult ShowDialog(IWin32Window owner, string windowtitle, string title, string message, MessageBoxDefaultButton defaultButton, MessageBoxButtons buttons,
                                                    MessageBoxIcon msgIcon, Size msgboxSize)
        {
            // Delegates to the next overload with "Cancel" as the third button's text in the
            // YesNoCancel layout.
            return ShowDialog(owner, windowtitle, title, message, defaultButton, buttons, msgIcon, msgboxSize, "Cancel");
         
        }
        /// <summary>
        /// This is the enhanced MessageBoxEx ShowDialog
        /// </summary>
        /// <param name="title">Title of the Messagebox </param>
        /// <param name="message">Message that needs to be displayed</param>
        /// <param name="defaultButton">Message Default Button</param>
        /// <param name="buttons">Message Box Buttons.</param>
        /// <param name="msgIcon">Message box Icon</param>
        /// <param name="msgboxSize">Size of the Message Box</param>
        /// <returns>User result</returns>
        public static DialogResult ShowDialog(IWin32Window owner, string windowtitle, string title, string message, MessageBoxDefaultButton defaultButton, MessageBoxButtons buttons,
                                                    MessageBoxIcon msgIcon, Size msgboxSize, string cancelBtnText)
        {
            // The using block disposes the form after ShowDialog returns. The result is captured
            // first, so callers get the value but never hold the form.
            using (MessageBoxEx ctrl = new MessageBoxEx(windowtitle, title, message))
            {
                #region StartPosition and Focus
                // Only a Form owner is inspected. A minimized owner has no visible area to centre
                // on, so the dialog centres on the screen instead, and any other owner, including
                // null, keeps CenterParent. Exceptions are logged and swallowed so that placement
                // cannot stop the dialog from appearing.
                try
                {
                    Form ParentForm = owner as Form;
                    if (ParentForm != null)
                    {
                        if (ParentForm.WindowState == FormWindowState.Minimized)
                            ctrl.StartPosition = FormStartPosition.CenterScreen;
                        else
                            ctrl.StartPosition = FormStartPosition.CenterParent;
                    }
                }
                catch (Exception ex) { DrariFen.Utility.DBG.ERROR(ex.Message + ex.StackTrace); }
                #endregion

                #region Set Status to Icon PictureBox
                Image MsgIconImg = null;

                // Each icon value picks the image and plays its system sound at once, before the
                // dialog is visible. A value matching none of the branches, such as
                // MessageBoxIcon.None, falls to the Logo image with a beep.
                if (msgIcon == MessageBoxIcon.Information)
                {
                    MsgIconImg = Resource.info64x64;
                    System.Media.SystemSounds.Exclamation.Play();
                }
                else if (msgIcon == MessageBoxIcon.Warning)
                {
                    MsgIconImg = Resource.conflict_64x64;
                    System.Media.SystemSounds.Beep.Play();
                }
                else if (msgIcon == MessageBoxIcon.Question)
                {
                    MsgIconImg = Resource.question_64;
                    System.Media.SystemSounds.Question.Play();
                }
                else if (msgIcon == MessageBoxIcon.Stop)
                {
                    MsgIconImg = Resource.alert_64x64;
                    System.Media.SystemSounds.Hand.Play();
                }
                else if (msgIcon == MessageBoxIcon.Asterisk) //Same as Information
                {
                    MsgIconImg = Resource.conflict_64x64;
                    System.Media.SystemSounds.Asterisk.Play();
                }
                else if (msgIcon == MessageBoxIcon.Error) //Same as Stop or Hand
                {
                    MsgIconImg = Resource.alert_64x64;
                    System.Media.SystemSounds.Hand.Play();
                }
                else if (msgIcon == MessageBoxIcon.Warning)
                {
                    MsgIconImg = Resource.conflict_64x64;
                    System.Media.SystemSounds.Exclamation.Play();
                }
                else if (msgIcon == MessageBoxIcon.Hand)
                {
                    MsgIconImg = Bitmap.FromHicon(SystemIcons.Hand.Handle);
                    System.Media.SystemSounds.Hand.Play();
                }
                else
                {
                    MsgIconImg = Resource.Logo;
                    System.Media.SystemSounds.Beep.Play();
                }
                // Every source image is scaled into a new 64x64 bitmap with bicubic interpolation,
                // so a larger or smaller resource appears at one size, centred in the icon panel
                // by its ImageLayout.Center. Clearing to transparent first keeps the source's
                // transparent areas see-through.
                Bitmap img = new Bitmap(64, 64);
                using (Graphics g = Graphics.FromImage(img)) // Draw image, to not keep reference to external icons / images.
                {

                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.Clear(Color.Transparent);
                    g.DrawImage(MsgIconImg, 0, 0, img.Width, img.Height);
                    g.Save();
                }
                ctrl.mIconPanel.BackgroundImage = img;
                #endregion

                #region Set visibility for buttons
                // The buttons sit left to right as Button1, Button2, Button3 and are anchored
                // bottom-right. Two-choice layouts hide Button1, and OK alone hides Button1 and
                // Button2, so in every case listed the rightmost button holds the last or only
                // choice. The texts set here must match the strings the click handlers compare
                // against.
                switch (buttons)
                {
                    case MessageBoxButtons.AbortRetryIgnore:
                        ctrl.Button1.Text = "Abort";
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Ignore";
                        ctrl.Button1.Text = "Abort";
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Ignore";
                        break;
                    case MessageBoxButtons.OK:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Visible = false;
                        ctrl.Button3.Text = "OK";
                        ctrl.Button3.Text = "OK";
                        break;
                    case MessageBoxButtons.OKCancel:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Text = "OK";
                        ctrl.Button3.Text = "Cancel";
                        ctrl.Button2.Text = "OK";
                        ctrl.Button3.Text = "Cancel";
                        break;
                    case MessageBoxButtons.RetryCancel:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Cancel";
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Cancel";
                        break;
                    case MessageBoxButtons.YesNo:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Text = "Yes";
                        ctrl.Button3.Text = "No";
                        ctrl.Button2.Text = "Yes";
                        ctrl.Button3.Text = "No";
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        ctrl.Button1.Text = "Yes";
                        ctrl.Button2.Text = "No";
                        // The third button takes the caller's wording here. Button3_Click picks
                        // its result by comparing this text with the words it lists, so the
                        // default "Cancel" maps to DialogResult.Cancel.
                        ctrl.Button3.Text = cancelBtnText;
                        ctrl.Button1.Text = "Yes";
                        ctrl.Button2.Text = "No";
                        ctrl.Button3.Text = cancelBtnText;
                        break;
                }
                #endregion
                //Button1 message Default button default
                switch (defaultButton)
                {
                    // Default-button values refer to positions, not results. With YesNoCancel,
                    // Button2 focuses No; with YesNo, Button2 is the Yes button because Button1 is
                    // hidden.
                    case MessageBoxDefaultButton.Button1:
                        {
                            ctrl.Button1.Focus();
                            break;
                        }
                    case MessageBoxDefaultButton.Button2:
                        {
                            ctrl.Button2.Focus(); ;
                            break;
                        }
                    case MessageBoxDefaultButton.Button3:
                        {
                            ctrl.Button3.Focus();
                            break;
                        }
                }
                //MessageBox control size
                ctrl.Size = msgboxSize;

                //Set the msg box button default
                defButton = defaultButton;

                #region Show Text
                // An empty title moves the message into the bold caption label and empties the
                // body, so the next check collapses the body to zero height. Example: title "" and
                // message "Saved" shows "Saved" as the caption with no body text.
                if (string.IsNullOrEmpty(ctrl.mMsgCaption.LabelText))
                {
                    ctrl.mMsgCaption.LabelText = ctrl.mMsgText.LabelText;
                    ctrl.mMsgText.LabelText = "";
                }
                if (string.IsNullOrEmpty(ctrl.mMsgText.LabelText))
                {
                    // The body label is docked to the bottom and the caption fills the rest, so a
                    // zero-height body leaves the whole text area to the caption.
                    ctrl.mMsgText.Height = 0;
                }
                // CompareTo returns 0 only for an equal string, so only this window title gets a
                // fixed 84-pixel body height. It runs after the empty check above and overrides
                // it. windowtitle must be non-null here, or the call throws.
                if (windowtitle.CompareTo("Duplicate Folder Detected") == 0)
                {
                    ctrl.mMsgText.Height = 84;
                }
                #endregion
                // Blocks until a button handler, Escape or closing the window ends the modal loop.
                DialogResult result = ctrl.ShowDialog(owner);
                return result;
            }
        }
        /// <summary>
        /// This is the enhanced MessageBoxEx ShowDialog,Which also enables display of Checkbox with
        /// user defined dont show message
        /// </summary>
        /// <param name="title">Title of the Messagebox </param>
        /// <param name="message">Message that needs to be displayed</param>
        /// <param name="defaultButton">Message Default Button</param>
        /// <param name="buttons">Message Box Buttons.</param>
        /// <param name="msgIcon">Message box Icon</param>
        /// <param name="msgboxSize">Size of the Message Box</param>
        /// <param name="enableDontShow">Enable/Disable Don't show this message again option</param>
        /// <param name="dontShowMessage">Dont show message to the be displayed next to CheckBox</param>
        /// <param name="isDontShowChecked">Will be used as an output parametr. Indicates whether Checkbox value</param>
        /// <returns>User result</returns>
        public static DialogResult ShowDialog(IWin32Window owner, string windowtitle, string title, string message, MessageBoxDefaultButton defaultButton, MessageBoxButtons buttons, 
            MessageBoxIcon msgIcon, Size msgboxSize, bool enableDontShow, string dontShowMessage, ref bool isDontShowChecked)
        {
            // Builds the dialog the same way as the overload above, plus the don't-show option.
            // The form is disposed when the using block ends, after the checkbox state has been
            // read.
            using (MessageBoxEx ctrl = new MessageBoxEx(windowtitle, title, message))
            {
                #region StartPosition
                try
                {
                    Form ParentForm = owner as Form;
                    if (ParentForm != null)
                    {
                        if (ParentForm.WindowState == FormWindowState.Minimized)
                            ctrl.StartPosition = FormStartPosition.CenterScreen;
                        else
                            ctrl.StartPosition = FormStartPosition.CenterParent;
                    }
                }
                catch (Exception ex) { DrariFen.Utility.DBG.ERROR(ex.Message + ex.StackTrace); }
                #endregion

                #region Dont Show again option
                // The checkbox and its label start hidden, so they appear only when requested. The
                // checkbox is seeded from the caller's value either way, so a hidden box returns
                // exactly what was passed in.
                if (enableDontShow)
                {
                    ctrl.EnableDontShowOption(dontShowMessage);
                }
                ctrl.Focus();
                ctrl.Activate();
                // Setting Checked runs chkDontShow_CheckedChanged only when the value actually
                // changes. The next line sets the property directly so that it is correct even
                // when the value was already equal and no event fired.
                ctrl.chkDontShow.Checked = isDontShowChecked;
                ctrl.IsDontShowChecked = isDontShowChecked;
                #endregion

                #region Set Status to Icon PictureBox
                // Uses the same icon and sound choice as the overload above, with None and other
                // unmatched values falling to the Logo image and a beep.
                Image MsgIconImg = null;
                if (msgIcon == MessageBoxIcon.Information)
                {
                    MsgIconImg = Resource.info64x64;
                    System.Media.SystemSounds.Exclamation.Play();
                }
                else if (msgIcon == MessageBoxIcon.Warning)
                {
                    MsgIconImg = Resource.conflict_64x64;
                    System.Media.SystemSounds.Beep.Play();
                }
                else if (msgIcon == MessageBoxIcon.Question)
                {
                    MsgIconImg = Resource.question_64;
                    System.Media.SystemSounds.Question.Play();
                }
                else if (msgIcon == MessageBoxIcon.Stop)
                {
                    MsgIconImg = Resource.alert_64x64;
                    System.Media.SystemSounds.Hand.Play();
                }
                else if (msgIcon == MessageBoxIcon.Asterisk) //Same as Information
                {
                    MsgIconImg = Resource.conflict_64x64;
                    System.Media.SystemSounds.Asterisk.Play();
                }
                else if (msgIcon == MessageBoxIcon.Error) //Same as Stop or Hand
                {
                    MsgIconImg = Resource.alert_64x64;
                    System.Media.SystemSounds.Hand.Play();
                }
                else if (msgIcon == MessageBoxIcon.Warning)
                {
                    MsgIconImg = Resource.conflict_64x64;
                    System.Media.SystemSounds.Exclamation.Play();
                }
                else if (msgIcon == MessageBoxIcon.Hand)
                {
                    MsgIconImg = Bitmap.FromHicon(SystemIcons.Hand.Handle);
                    System.Media.SystemSounds.Hand.Play();
                }
                else
                {
                    MsgIconImg = Resource.Logo;
                    System.Media.SystemSounds.Beep.Play();
                }
                // Unlike the overload above, the chosen image is assigned without redrawing, so
                // the panel shows it at its own size, centred by the panel's layout.
                ctrl.mIconPanel.BackgroundImage = MsgIconImg;
                #endregion

                #region Set visibility for buttons
                switch (buttons)
                {
                    case MessageBoxButtons.AbortRetryIgnore:
                        ctrl.Button1.Text = "Abort";
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Ignore";
                        ctrl.Button1.Text = "Abort";
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Ignore";
                        break;
                    case MessageBoxButtons.OK:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Visible = false;
                        ctrl.Button3.Text = "OK";
                        ctrl.Button3.Text = "OK";
                        break;
                    case MessageBoxButtons.OKCancel:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Text = "OK";
                        ctrl.Button3.Text = "Cancel";
                        ctrl.Button2.Text = "OK";
                        ctrl.Button3.Text = "Cancel";
                        break;
                    case MessageBoxButtons.RetryCancel:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Cancel";
                        ctrl.Button2.Text = "Retry";
                        ctrl.Button3.Text = "Cancel";
                        break;
                    case MessageBoxButtons.YesNo:
                        ctrl.Button1.Visible = false;
                        ctrl.Button2.Text = "Yes";
                        ctrl.Button3.Text = "No";
                        ctrl.Button2.Text = "Yes";
                        ctrl.Button3.Text = "No";
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        ctrl.Button1.Text = "Yes";
                        ctrl.Button2.Text = "No";
                        // This overload always labels the third button "Cancel"; it has no
                        // parameter for other wording.
                        ctrl.Button3.Text = "Cancel";
                        ctrl.Button1.Text = "Yes";
                        ctrl.Button2.Text = "No";
                        ctrl.Button3.Text = "Cancel";
                        break;
                }
                #endregion

                //Button1 message Default button default
                switch (defaultButton)
                {
                    // As above, the values are positions: with OKCancel, Button2 is OK and Button3
                    // is Cancel.
                    case MessageBoxDefaultButton.Button1:
                        {
                            ctrl.Button1.Focus();
                            break;
                        }



                    case MessageBoxDefaultButton.Button2:
                        {
                            ctrl.Button2.Focus(); ;
                            break;
                        }

                    case MessageBoxDefaultButton.Button3:
                        {
                            ctrl.Button3.Focus();
                            break;
                        }
                }
                //MessageBox control size
                ctrl.Size = msgboxSize;

                //Set the msg box button default
                defButton = defaultButton;

                #region Show Text
                // With no title, the caption collapses and the body is moved up to the caption's
                // top, rather than the text being moved into the caption as in the overload above.
                if (string.IsNullOrEmpty(ctrl.mMsgCaption.LabelText))
                {
                    ctrl.mMsgCaption.Height = 0;
                    ctrl.mMsgText.Top = ctrl.mMsgCaption.Top;
                }
                if (string.IsNullOrEmpty(ctrl.mMsgText.LabelText))
                {
                    ctrl.mMsgText.Height = 0;
                }

                #endregion
                // Runs after the modal loop ends, while the form is not yet disposed.
                DialogResult result = ctrl.ShowDialog(owner);
                // The checkbox can still be read at this point, so its final state is copied into
                // the caller's ref argument.
                isDontShowChecked = ctrl.chkDontShow.Checked;
                return result;
            }
        }
        /// <summary>
        /// Display Don't Show .... checkbox and caption
        /// </summary>
        private void EnableDontShowOption(string dontShowMessage)
        {
            // Called only before the form is shown, from the don't-show overload.
            lblDontShow.LabelText = dontShowMessage;
            lblDontShow.Visible = true;
            chkDontShow.Visible = true;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Gets/Sets User Don't Show setting
        /// </summary>
        public bool IsDontShowChecked
        {
            get { return _isDontShowChecked; }
            set { _isDontShowChecked = value; }
        }
        #endregion

        #region Event Handlers
        #region Button Click
        /// <summary>
        /// Hides the form, then sets DialogResult from the button's current text; assigning
        /// DialogResult on a modal form ends its ShowDialog call. In the layouts set above, Button1
        /// shows only Abort or Yes.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            this.Hide();
            switch (this.Button1.Text)
            {
                case ("Abort"):
                    {
                        DialogResult = DialogResult.Abort;
                        break;
                    }
                case ("Yes"):
                    {
                        DialogResult = DialogResult.Yes;
                        break;
                    }
            }
        }

        /// <summary>
        /// Button2 shows Retry, OK, Yes or No depending on the layout, and each maps to the result
        /// of the same name. For example, YesNo puts "Yes" here and so returns DialogResult.Yes.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            this.Hide();
            switch (this.Button2.Text)
            {
                case ("Retry"):
                    {
                        DialogResult = DialogResult.Retry;
                        break;
                    }
                case ("OK"):
                    {
                        DialogResult = DialogResult.OK;
                        break;
                    }
                case ("Yes"):
                    {
                        DialogResult = DialogResult.Yes;
                        break;
                    }
                case ("No"):
                    {
                        DialogResult = DialogResult.No;
                        break;
                    }
            }
        }

        /// <summary>
        /// Button3, the rightmost button, shows Ignore, OK, Cancel or No in the fixed layouts, and
        /// each maps to the result of the same name.
        /// </summary>
        private void Button3_Click(object sender, EventArgs e)
        {
            this.Hide();
            switch (this.Button3.Text)
            {
                case ("Ignore"):
                    {
                        DialogResult = DialogResult.Ignore;
                        break;
                    }
                case ("OK"):
                    {
                        DialogResult = DialogResult.OK;
                        break;
                    }
                case ("Cancel"):
                    {
                        DialogResult = DialogResult.Cancel;
                        break;
                    }
                case ("No"):
                    {
                        DialogResult = DialogResult.No;
                        break;
                    }
            }
        }
        #endregion

        #region Drag Window
        /// <summary>
        /// ReleaseCapture drops the mouse capture held by the pressed panel. WM_NCLBUTTONDOWN with
        /// HT_CAPTION then reports a left press on the title bar, so Windows runs its own move loop
        /// and the form follows the mouse.
        /// </summary>
        private void MoveWindow()
        {
            DrariFen.Utility.Win32Util.ReleaseCapture();
            DrariFen.Utility.Win32Util.SendMessage(this.Handle, DrariFen.Utility.Win32Util.WM_NCLBUTTONDOWN, DrariFen.Utility.Win32Util.HT_CAPTION, 0);
        }
        /// <summary>
        /// Attached to the bottom panel and the icon panel; only the left button starts a drag.
        /// </summary>
        private void Window_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MoveWindow();
            }
        }
        #endregion

        #region Close
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 0x100 is the Win32 key-down message, so key-up messages for Escape are not handled
            // here.
            int WM_KEYDOWN = 0x100;
            // On Escape the dialog closes with Cancel and the method returns false instead of
            // calling the base implementation. Every other key takes the normal path.
            if (msg.Msg == WM_KEYDOWN && keyData == Keys.Escape)
            {
                btnClose_Click(this, new EventArgs());
               
                return false;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }


        #endregion


        /// <summary>
        /// Used by the Escape path; it sets Cancel and also closes explicitly, unlike the button
        /// handlers.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Hide();
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Keeps IsDontShowChecked in step with every checkbox change, whether it comes from a
        /// click on the box, the label handler below or the seeding in ShowDialog.
        /// </summary>
        private void chkDontShow_CheckedChanged(object sender, EventArgs e)
        {
            IsDontShowChecked = chkDontShow.Checked;
        }

        /// <summary>
        /// Clicking the label toggles the checkbox, so unchecked becomes checked and checked
        /// becomes unchecked. Changing Checked already runs chkDontShow_CheckedChanged, so the
        /// assignment after it repeats the same update.
        /// </summary>
        private void lblDontShow_Click(object sender, EventArgs e)
        {
            if (chkDontShow.Checked)
                chkDontShow.Checked = false;
            else
                chkDontShow.Checked = true;
            IsDontShowChecked = chkDontShow.Checked;
        }

        #endregion
    }
}
