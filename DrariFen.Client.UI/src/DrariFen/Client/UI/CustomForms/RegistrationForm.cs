/*
 * Registration dialog that prefills a product key from configuration, checks an edited key through
 * the license manager singleton and reports the outcome in a message box. The OK button runs the
 * check and closes with OK only when the status comes back Configured; otherwise focus returns to
 * the key with its text selected. Each attempt stores the entered key in configuration, and a
 * failed attempt makes the Cancel path wipe both the text box and the stored key. Escape and
 * Return both go to the Cancel handler.
 */
namespace DrariFen.Client.UI.CustomForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DrariFen.Client.UI.UserControls;
    using DrariFen.Utility;

    public class RegistrationForm : Form
    {
        private IContainer components;
        private EmbosedLabel embosedLabel2;
        private Button btnShare;
        private GroupBox groupBox1;
        private Panel panel1;
        private LinkLabel mLicenseKeyLink;
        private Label label1;
        private TextBox LicenseKeyTextBox;
        private Button btnCancel;
        private Label label2;
        /// <summary>
        /// Set by CheckLicense to the inverse of its result. True means the last attempt failed and
        /// Cancel must discard the key it saved.
        /// </summary>
        private bool clearTextOnCancel;

        public RegistrationForm()
        {
            this.InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The key is cleared only after a failed check, and cancelling without an attempt
            // keeps the stored key. The flag is reset so a second call does not clear again.
            if (this.clearTextOnCancel)
            {
                this.LicenseKeyTextBox.Clear();
                ConfigManager.Instance.ProductKey = "";
                this.clearTextOnCancel = false;
            }
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (this.CheckLicense(ConnectLicenseManager.Instance.UserEmail, this.LicenseKeyTextBox.Text))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.LicenseKeyTextBox.Focus();
                this.LicenseKeyTextBox.SelectAll();
            }
        }

        private bool CheckLicense(string email, string licensekey)
        {
            ConnectLicenseManager.Status statusCode = ConnectLicenseManager.Instance.StatusCode;
            // The switch below reads the outcome from the singleton's StatusCode after this call.
            ConnectLicenseManager.Instance.CheckLicense(ConnectLicenseManager.Instance.UserEmail, this.LicenseKeyTextBox.Text);
            string text;
            string str2;
            bool flag = false;
            switch (ConnectLicenseManager.Instance.StatusCode)
            {
                case ConnectLicenseManager.Status.Configured:
                    flag = true;
                    text = "Accepted";
                    str2 = "Registration Successful.";
                    break;

                case ConnectLicenseManager.Status.NotLicensed:
                case ConnectLicenseManager.Status.InvalidKey:
                    flag = false;
                    text = "Invalid Product Key";
                    str2 = "The product key entered was not accepted. Check the product key and try again.";
                    break;

                // OutOfDate leaves flag false, so it counts as a failure and is shown with the
                // warning icon.
                case ConnectLicenseManager.Status.OutOfDate:
                    text = "Out Of date";
                    str2 = "The product is out of date";
                    break;

                default:
                    text = "Error";
                    str2 = "Invalid Status Code";
                    break;
            }
            if (flag)
            {
                MessageBoxEx.ShowDialog(this, "Register", text, str2, MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, new Size(360, 0xaf));
            }
            else
            {
                MessageBoxEx.ShowDialog(this, "Register", text, str2, MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, new Size(360, 0xaf));
            }
            // Saved whether or not the key was accepted. The flag set next decides whether Cancel
            // later removes it.
            ConfigManager.Instance.ProductKey = this.LicenseKeyTextBox.Text;
            this.clearTextOnCancel = !flag;
            return flag;
        }

        /// <summary>
        /// Reports the license manager's current status rather than a value held by this form.
        /// </summary>
        public ConnectLicenseManager.Status GetLicenseStatus()
        {
            return ConnectLicenseManager.Instance.StatusCode;
        }

        private void mLicenseKeyLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Landing.DoRedirectLanding(Landing.PageType.RegistrationLaunch);
            }
            catch (Exception exception)
            {
                DBG.ERROR(exception.ToString());
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == 0x100)
            {
                // Return, like Escape, takes the Cancel path, so in this form a key is checked
                // only by clicking OK. The key is still passed on to base processing afterwards.
                if ((keyData == Keys.Escape) || (keyData == Keys.Return))
                {
                    this.btnCancel_Click(this.btnCancel, EventArgs.Empty);
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void RegistrationForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Prefills the key stored by a previous attempt. Any failure while reading it is
                // logged and the form still opens.
                this.LicenseKeyTextBox.Text = ConfigManager.Instance.ProductKey;
                this.mLicenseKeyLink.Text = "What's this?";
            }
            catch (Exception exception)
            {
                DBG.ERROR(exception.ToString());
            }
        }

        private void RegistrationForm_Shown(object sender, EventArgs e)
        {
            // Focus starts on Cancel rather than on the key box.
            this.btnCancel.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RegistrationForm));
            this.btnShare = new Button();
            this.groupBox1 = new GroupBox();
            this.panel1 = new Panel();
            this.btnCancel = new Button();
            this.mLicenseKeyLink = new LinkLabel();
            this.label1 = new Label();
            this.LicenseKeyTextBox = new TextBox();
            this.label2 = new Label();
            this.embosedLabel2 = new EmbosedLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.btnShare.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.btnShare.Location = new Point(235, 8);
            this.btnShare.Name = "btnShare";
            this.btnShare.Size = new Size(100, 30);
            this.btnShare.TabIndex = 3;
            this.btnShare.Text = "OK";
            this.btnShare.UseVisualStyleBackColor = true;
            this.btnShare.Click += new EventHandler(this.btnRegister_Click);
            this.groupBox1.Dock = DockStyle.Bottom;
            this.groupBox1.Location = new Point(0, 136);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(449, 3);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.panel1.BackColor = Color.FromArgb(240, 240, 240);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnShare);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 139);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(449, 50);
            this.panel1.TabIndex = 2;
            this.btnCancel.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.btnCancel.Location = new Point(341, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(100, 30);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.mLicenseKeyLink.AutoSize = true;
            this.mLicenseKeyLink.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.mLicenseKeyLink.LinkColor = Color.SteelBlue;
            this.mLicenseKeyLink.Location = new Point(336, 90);
            this.mLicenseKeyLink.Name = "mLicenseKeyLink";
            this.mLicenseKeyLink.Size = new Size(71, 15);
            this.mLicenseKeyLink.TabIndex = 2;
            this.mLicenseKeyLink.TabStop = true;
            this.mLicenseKeyLink.Text = "What's This";
            this.mLicenseKeyLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.mLicenseKeyLink_LinkClicked);
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(42, 45);
            this.label1.Name = "label1";
            this.label1.Size = new Size(236, 14);
            this.label1.TabIndex = 30;
            this.label1.Text = "If you received a product key with your receipt,";
            this.LicenseKeyTextBox.Location = new Point(45, 87);
            this.LicenseKeyTextBox.Name = "LicenseKeyTextBox";
            this.LicenseKeyTextBox.Size = new Size(276, 20);
            this.LicenseKeyTextBox.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(42, 62);
            this.label2.Name = "label2";
            this.label2.Size = new Size(188, 14);
            this.label2.TabIndex = 31;
            this.label2.Text = "copy and paste it in the space below.";
            this.embosedLabel2.AlignmentHorizantal = StringAlignment.Near;
            this.embosedLabel2.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel2.AlignmentVertical = StringAlignment.Center;
            this.embosedLabel2.AutoHeight = 19;
            this.embosedLabel2.AutoScrollParent = false;
            this.embosedLabel2.AutoWidth = false;
            this.embosedLabel2.BackColor = Color.Transparent;
            this.embosedLabel2.EnableHyphen = false;
            this.embosedLabel2.Font = new Font("Arial", 16F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel2.ForeColor = Color.SteelBlue;
            this.embosedLabel2.FormatText = "";
            this.embosedLabel2.IsField = false;
            this.embosedLabel2.IsLink = false;
            this.embosedLabel2.IsProgressBar = false;
            this.embosedLabel2.LabelText = "Registration";
            this.embosedLabel2.LineColor1 = Color.White;
            this.embosedLabel2.LineColor2 = Color.Black;
            this.embosedLabel2.LinePosition = new Point(0, 0);
            this.embosedLabel2.LineThickness = 1;
            this.embosedLabel2.Location = new Point(31, 17);
            this.embosedLabel2.Margin = new Padding(6, 5, 6, 5);
            this.embosedLabel2.Name = "embosedLabel2";
            this.embosedLabel2.Percentage = 0;
            this.embosedLabel2.ShadowColor = Color.Black;
            this.embosedLabel2.ShadowLeft = 1;
            this.embosedLabel2.ShadowTop = 1;
            this.embosedLabel2.ShowLine = false;
            this.embosedLabel2.ShowShadow = false;
            this.embosedLabel2.Size = new Size(382, 23);
            this.embosedLabel2.TabIndex = 17;
            this.embosedLabel2.TabStop = false;
            this.embosedLabel2.Tag = "off";
            this.embosedLabel2.TextLeft = 0;
            this.embosedLabel2.TextLeftOnRectangle = 10;
            this.embosedLabel2.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel2.TextTop = 0;
            this.embosedLabel2.TrimType = StringTrimming.Character;
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.BackColor = Color.FromArgb(252, 252, 252);
            this.ClientSize = new Size(449, 189);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.LicenseKeyTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mLicenseKeyLink);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.embosedLabel2);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistrationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.Load += new EventHandler(this.RegistrationForm_Load);
            this.Shown += new EventHandler(this.RegistrationForm_Shown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
