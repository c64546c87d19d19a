/*
 * A borderless dialog that explains one file-sync conflict and returns the user's choice through
 * DialogResult. The constructor builds the controls and stores the ConflictedFileInfo. Load then
 * reads its ConflictType to fill in both labels and to move, hide or relabel buttons, so the info
 * must be supplied before the form is shown. Closing or Escape gives Cancel, Leave As Is gives
 * Ignore, and Restore/Retry gives Retry. The two open buttons launch a file through the shell and
 * leave the dialog open. Pressing on the header drags the window, since there is no title bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using DrariFen.Client.UI.UserControls;
using DrariFen.Interop;
using Gartelix.Client.UI.CustomControls;

namespace DrariFen.Client.UI.CustomForms
{
    public class ConflictInfoForm : Form
    {
        private System.ComponentModel.IContainer components;


        private Panel panel1;
        private EmbosedLabel embosedLabel1;
        private SpecialButton mCloseButton;
        private Panel panel2;
        private EmbosedLabel lblConflictText;
        private SpecialButton btnRestorePrevious;
        private SpecialButton btnLeaveItAs;
        private SpecialButton btnOpenPrevious;
        private SpecialButton btnOpenCurrent;
        private EmbosedLabel lblConflictDesc;

        /// <summary>
        /// Set only by the constructor and read by Load and the handlers. If it is null, Load
        /// throws on its first access.
        /// </summary>
        private ConflictedFileInfo mConflictedFileInfo;

        /// <summary>
        /// The SpecialButtons were created with this container, so disposing it releases them too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConflictInfoForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.mCloseButton = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.embosedLabel1 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblConflictDesc = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.btnOpenPrevious = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.btnOpenCurrent = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.btnRestorePrevious = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.btnLeaveItAs = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.lblConflictText = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = Resource.popup_header;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.mCloseButton);
            this.panel1.Controls.Add(this.embosedLabel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(418, 38);
            this.panel1.TabIndex = 3;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MoveWindow);
            // 
            // mCloseButton
            // 
            this.mCloseButton.ActiveControl = null;
            this.mCloseButton.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.mCloseButton.CheckState = false;
            this.mCloseButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mCloseButton.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.mCloseButton.DisabledImage = Resource.close_normal;
            this.mCloseButton.HoverImage = Resource.close_hover;
            this.mCloseButton.LabelText = "";
            this.mCloseButton.Location = new System.Drawing.Point(386, 9);
            this.mCloseButton.Name = "mCloseButton";
            this.mCloseButton.NormalImage = Resource.close_normal;
            this.mCloseButton.SelectedImage = Resource.close_click;
            this.mCloseButton.Size = new System.Drawing.Size(19, 19);
            this.mCloseButton.TabIndex = 2;
            this.mCloseButton.Text = "specialButton3";
            this.mCloseButton.Click += new System.EventHandler(this.mCloseButton_Click);
            // 
            // embosedLabel1
            // 
            this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel1.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel1.AutoHeight = 19;
            this.embosedLabel1.AutoScrollParent = false;
            this.embosedLabel1.AutoWidth = false;
            this.embosedLabel1.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel1.Dock = DockStyle.Left; 
            this.embosedLabel1.EnableHyphen = false;
            this.embosedLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.embosedLabel1.ForeColor = System.Drawing.Color.FromArgb(0,102,153);
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = "Conflict Resolutions";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(0, 0);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(344, 36);
            this.embosedLabel1.TabIndex = 8;
            this.embosedLabel1.TabStop = false;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 10;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
            this.embosedLabel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MoveWindow);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblConflictDesc);
            this.panel2.Controls.Add(this.btnOpenPrevious);
            this.panel2.Controls.Add(this.btnOpenCurrent);
            this.panel2.Controls.Add(this.btnRestorePrevious);
            this.panel2.Controls.Add(this.btnLeaveItAs);
            this.panel2.Controls.Add(this.lblConflictText);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 38);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(418, 224);
            this.panel2.TabIndex = 3;
            // 
            // lblConflictDesc
            // 
            this.lblConflictDesc.AlignmentHorizantal = System.Drawing.StringAlignment.Center;
            this.lblConflictDesc.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.lblConflictDesc.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.lblConflictDesc.AutoHeight = 31;
            this.lblConflictDesc.AutoScrollParent = false;
            this.lblConflictDesc.AutoWidth = false;
            this.lblConflictDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblConflictDesc.EnableHyphen = false;
            this.lblConflictDesc.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConflictDesc.FormatText = "";
            this.lblConflictDesc.IsField = false;
            this.lblConflictDesc.IsProgressBar = false;
            this.lblConflictDesc.LabelText = "";
            this.lblConflictDesc.LineColor1 = System.Drawing.Color.White;
            this.lblConflictDesc.LineColor2 = System.Drawing.Color.Black;
            this.lblConflictDesc.LinePosition = new System.Drawing.Point(0, 0);
            this.lblConflictDesc.LineThickness = 1;
            this.lblConflictDesc.Location = new System.Drawing.Point(6, 47);
            this.lblConflictDesc.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblConflictDesc.Name = "lblConflictDesc";
            this.lblConflictDesc.Percentage = 0;
            this.lblConflictDesc.ShadowColor = System.Drawing.Color.Black;
            this.lblConflictDesc.ShadowLeft = 1;
            this.lblConflictDesc.ShadowTop = 1;
            this.lblConflictDesc.ShowLine = false;
            this.lblConflictDesc.ShowShadow = false;
            this.lblConflictDesc.Size = new System.Drawing.Size(399, 46);
            this.lblConflictDesc.TabIndex = 7;
            this.lblConflictDesc.Tag = "off";
            this.lblConflictDesc.TextLeft = 0;
            this.lblConflictDesc.TextLeftOnRectangle = 1;
            this.lblConflictDesc.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.lblConflictDesc.TextTop = 0;
            this.lblConflictDesc.TrimType = System.Drawing.StringTrimming.None;
            // 
            // btnOpenPrevious
            // 
            this.btnOpenPrevious.ActiveControl = null;
            this.btnOpenPrevious.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnOpenPrevious.CheckState = false;
            this.btnOpenPrevious.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpenPrevious.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnOpenPrevious.DisabledImage = ((System.Drawing.Image)(resources.GetObject("btnOpenPrevious.DisabledImage")));
            this.btnOpenPrevious.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpenPrevious.ForeColor = System.Drawing.Color.White;
            this.btnOpenPrevious.HoverImage = Resource.blue_hover;
            this.btnOpenPrevious.LabelText = "Open Previous Version";
            this.btnOpenPrevious.Location = new System.Drawing.Point(221, 159);
            this.btnOpenPrevious.Name = "btnOpenPrevious";
            this.btnOpenPrevious.NormalImage = Resource.blue_normal;
            this.btnOpenPrevious.SelectedImage = Resource.blue_click;
            this.btnOpenPrevious.Size = new System.Drawing.Size(182, 29);
            this.btnOpenPrevious.TabIndex = 6;
            this.btnOpenPrevious.Text = "specialButton4";
            this.btnOpenPrevious.Click += new System.EventHandler(this.btnOpenPrevious_Click);
            // 
            // btnOpenCurrent
            // 
            this.btnOpenCurrent.ActiveControl = null;
            this.btnOpenCurrent.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnOpenCurrent.CheckState = false;
            this.btnOpenCurrent.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpenCurrent.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnOpenCurrent.DisabledImage = ((System.Drawing.Image)(resources.GetObject("btnOpenCurrent.DisabledImage")));
            this.btnOpenCurrent.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpenCurrent.ForeColor = System.Drawing.Color.White;
            this.btnOpenCurrent.HoverImage = Resource.blue_hover;
            this.btnOpenCurrent.LabelText = "Open Current Version";
            this.btnOpenCurrent.Location = new System.Drawing.Point(13, 159);
            this.btnOpenCurrent.Name = "btnOpenCurrent";
            this.btnOpenCurrent.NormalImage = Resource.blue_normal;
            this.btnOpenCurrent.SelectedImage = Resource.blue_click;
            this.btnOpenCurrent.Size = new System.Drawing.Size(182, 29);
            this.btnOpenCurrent.TabIndex = 5;
            this.btnOpenCurrent.Text = "specialButton3";
            this.btnOpenCurrent.Click += new System.EventHandler(this.btnOpenCurrent_Click);
            // 
            // btnRestorePrevious
            // 
            this.btnRestorePrevious.ActiveControl = null;
            this.btnRestorePrevious.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnRestorePrevious.CheckState = false;
            this.btnRestorePrevious.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRestorePrevious.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnRestorePrevious.DisabledImage = ((System.Drawing.Image)(resources.GetObject("btnRestorePrevious.DisabledImage")));
            this.btnRestorePrevious.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRestorePrevious.ForeColor = System.Drawing.Color.White;
            this.btnRestorePrevious.HoverImage = Resource.blue_hover;
            this.btnRestorePrevious.LabelText = "Restore Previous Version";
            this.btnRestorePrevious.Location = new System.Drawing.Point(221, 110);
            this.btnRestorePrevious.Name = "btnRestorePrevious";
            this.btnRestorePrevious.NormalImage = Resource.blue_normal;
            this.btnRestorePrevious.SelectedImage = Resource.blue_click;
            this.btnRestorePrevious.Size = new System.Drawing.Size(182, 29);
            this.btnRestorePrevious.TabIndex = 4;
            this.btnRestorePrevious.Text = "specialButton2";
            this.btnRestorePrevious.Click += new System.EventHandler(this.btnRestorePrevious_Click);
            // 
            // btnLeaveItAs
            // 
            this.btnLeaveItAs.ActiveControl = null;
            this.btnLeaveItAs.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnLeaveItAs.CheckState = false;
            this.btnLeaveItAs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLeaveItAs.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnLeaveItAs.DisabledImage = ((System.Drawing.Image)(resources.GetObject("btnLeaveItAs.DisabledImage")));
            this.btnLeaveItAs.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLeaveItAs.ForeColor = System.Drawing.Color.White;
            this.btnLeaveItAs.HoverImage = Resource.blue_hover;
            this.btnLeaveItAs.LabelText = "Leave As Is";
            this.btnLeaveItAs.Location = new System.Drawing.Point(13, 110);
            this.btnLeaveItAs.Name = "btnLeaveItAs";
            this.btnLeaveItAs.NormalImage = Resource.blue_normal;
            this.btnLeaveItAs.SelectedImage = Resource.blue_click;
            this.btnLeaveItAs.Size = new System.Drawing.Size(182, 29);
            this.btnLeaveItAs.TabIndex = 3;
            this.btnLeaveItAs.Text = "specialButton2";
            this.btnLeaveItAs.Click += new System.EventHandler(this.btnLeaveItAs_Click);
            // 
            // lblConflictText
            // 
            this.lblConflictText.AlignmentHorizantal = System.Drawing.StringAlignment.Center;
            this.lblConflictText.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.lblConflictText.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.lblConflictText.AutoHeight = 16;
            this.lblConflictText.AutoScrollParent = false;
            this.lblConflictText.AutoWidth = false;
            this.lblConflictText.BackColor = System.Drawing.Color.Transparent;
            this.lblConflictText.EnableHyphen = false;
            this.lblConflictText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConflictText.FormatText = "";
            this.lblConflictText.IsField = false;
            this.lblConflictText.IsProgressBar = false;
            this.lblConflictText.LabelText = "";
            this.lblConflictText.LineColor1 = System.Drawing.Color.White;
            this.lblConflictText.LineColor2 = System.Drawing.Color.Black;
            this.lblConflictText.LinePosition = new System.Drawing.Point(0, 0);
            this.lblConflictText.LineThickness = 1;
            this.lblConflictText.Location = new System.Drawing.Point(6, 10);
            this.lblConflictText.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblConflictText.Name = "lblConflictText";
            this.lblConflictText.Percentage = 0;
            this.lblConflictText.ShadowColor = System.Drawing.Color.Black;
            this.lblConflictText.ShadowLeft = 1;
            this.lblConflictText.ShadowTop = 1;
            this.lblConflictText.ShowLine = false;
            this.lblConflictText.ShowShadow = false;
            this.lblConflictText.Size = new System.Drawing.Size(399, 31);
            this.lblConflictText.TabIndex = 2;
            this.lblConflictText.Tag = "off";
            this.lblConflictText.TextLeft = 0;
            this.lblConflictText.TextLeftOnRectangle = 1;
            this.lblConflictText.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.lblConflictText.TextTop = 0;
            this.lblConflictText.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // ConflictInfoForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.ClientSize = new System.Drawing.Size(418, 262);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConflictInfoForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Information";
            this.Load += new System.EventHandler(this.ConflictInfoForm_Load);
            this.Shown += new System.EventHandler(this.ConflictInfoForm_Shown);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictInfoForm"/> class.
        /// </summary>
        /// <param name="conflictedFileInfo">The conflicted file info.</param>
        public ConflictInfoForm(ConflictedFileInfo conflictedFileInfo)
        {
            // The conflict info is stored after the controls are built but before Load can run,
            // which only happens when the form is shown.
            InitializeComponent();
            this.mConflictedFileInfo = conflictedFileInfo;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 0x100 is WM_KEYDOWN. Escape then does what the close button does, ending the dialog
            // with Cancel.
            if (msg.Msg == 0x100 && keyData == Keys.Escape)
            {
                mCloseButton_Click(mCloseButton, new EventArgs());
                return false;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void MoveWindow(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releasing the mouse capture and sending WM_NCLBUTTONDOWN (0xA1) with HTCAPTION
                // (2) makes Windows treat the press as a title-bar drag, so the borderless window
                // moves.
                Win32Util.ReleaseCapture();
                Win32Util.SendMessage(this.Handle, 0xA1, 0x2, 0);
            }
        }

        private void mCloseButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ConflictInfoForm_Load(object sender, EventArgs e)
        {
            // Any other conflict type leaves the designer layout as it is: all four buttons shown
            // and both labels empty.
            switch (mConflictedFileInfo.ConflictType)
            {
                case SyncConflictType.ServerChangedLocalChanged:
                    lblConflictText.LabelText = "File Changed in server and Changed in local as well";
                    lblConflictDesc.LabelText = "Your local/previous version has been replaced by the server/current version";
                    break;
                case SyncConflictType.ServerDeletedLocalChanged:
                    lblConflictText.LabelText = "File Deleted in server and Changes detected in local";
                    lblConflictDesc.LabelText = "Your local/previous version has been moved to the 'Deleted Items' list";
                    // Only Leave As Is remains here. x=117 roughly centres the 182-wide button in
                    // the 418-wide form, and removing 60 pixels of height crops the empty lower
                    // button row.
                    btnLeaveItAs.Location = new Point(117, 110);
                    btnOpenCurrent.Visible = false;
                    btnOpenPrevious.Visible = false;
                    btnRestorePrevious.Visible = false;
                    this.Height -= 60;
                    break;
                case SyncConflictType.ServerChangedLocalDeleted:
                    lblConflictText.LabelText = "File Changed in server and Deleted in local";
                    lblConflictDesc.LabelText = "Your local/previous version has been moved to the 'Deleted Items' list and server/current version has been downloaded back";
                    btnLeaveItAs.Location = new Point(117, 110);
                    // Restore moves into the lower-left slot freed by the hidden Open Current,
                    // next to Open Previous.
                    btnRestorePrevious.Location = new Point(13, 159);
                    btnOpenCurrent.Visible = false;
                    break;
                case SyncConflictType.AccessDenied:
                    lblConflictText.LabelText = "File Access Denied (Prevents upload)";
                    lblConflictDesc.LabelText = "Please close the file and click Retry file upload";
                    // The handler for this button checks for AccessDenied and tests the file
                    // before returning Retry.
                    this.btnRestorePrevious.LabelText = "Retry file upload";
                    btnOpenCurrent.Visible = false;
                    btnOpenPrevious.Visible = false;
                    // Both lower-row buttons are hidden, so the reduced height only crops empty
                    // space.
                    this.Height -= 60;
                    break;
            }
        }

        private void ConflictInfoForm_Shown(object sender, EventArgs e)
        {
           
        }

        private void txtNewFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnLeaveItAs_Click(object sender, EventArgs e)
        {
            // Ignore tells the caller to keep the current result of the sync.
            this.DialogResult = DialogResult.Ignore;
            this.Close();
        }

        private void btnRestorePrevious_Click(object sender, EventArgs e)
        {
            if (mConflictedFileInfo.ConflictType == SyncConflictType.AccessDenied)
            {
                try
                {
                    // With this constructor's default sharing, the open fails while another
                    // process holds the file for writing. Success shows the file is readable
                    // again.
                    FileStream fileStream = new FileStream(mConflictedFileInfo.LocalFilePath, FileMode.Open, FileAccess.Read);
                    fileStream.Close();
                    this.DialogResult = DialogResult.Retry;
                    this.Close();
                }
                catch (Exception ex)
                {
                    // The dialog stays open, so the user can close the file and press Retry again.
                    MessageBox.Show(this, ex.Message, "File Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            else
            {
                // For the other conflict types, Retry goes back with no file check.
                this.DialogResult = DialogResult.Retry;
                this.Close();
            }
        }

        private void btnOpenCurrent_Click(object sender, EventArgs e)
        {
            string filePath = mConflictedFileInfo.LocalFilePath;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                // The file opens in its associated application. The return value is ignored and
                // the dialog stays open.
                Shell32.ShellExecuteA(0, "open", filePath, null, null, (int)Shell32.ShowWindowCommands.SW_SHOWNORMAL);
            }
        }

        private void btnOpenPrevious_Click(object sender, EventArgs e)
        {
            string filePath = string.Empty;
            // Both deletion conflicts open the trashed copy, and a change on both sides opens the
            // revision copy. AccessDenied and any other type leave the path empty, so nothing
            // opens.
            if (mConflictedFileInfo.ConflictType == SyncConflictType.ServerDeletedLocalChanged)
            {
                filePath = mConflictedFileInfo.TrashedFilePath;
            }
            else if (mConflictedFileInfo.ConflictType == SyncConflictType.ServerChangedLocalDeleted)
            {
                filePath = mConflictedFileInfo.TrashedFilePath;
            }
            else if (mConflictedFileInfo.ConflictType == SyncConflictType.ServerChangedLocalChanged)
            {
                filePath = mConflictedFileInfo.RevisionedFilePath;
            }
            // An empty path or a missing file does nothing and shows no message.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                Shell32.ShellExecuteA(0, "open", filePath, null, null, (int)Shell32.ShowWindowCommands.SW_SHOWNORMAL);
            }
        }
    }
}
