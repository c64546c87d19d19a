namespace DrariFen.Client.UI.UserControls
{
    partial class AccountRegistrationCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtEmailAddress = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.PrivacyPolicy = new System.Windows.Forms.LinkLabel();
            this.embosedLabel7 = new EmbosedLabel();
            this.keepMeInformedCheckBox = new System.Windows.Forms.CheckBox();
            this.embosedLabel6 = new EmbosedLabel();
            this.sendStatsCheckBox = new System.Windows.Forms.CheckBox();
            this.mCantLoginLink = new System.Windows.Forms.LinkLabel();
            this.btnSignIn = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.btnLearnMore = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.shapeControl1 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.shapeControl2 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.embosedLabel1 = new EmbosedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtPassword.ForeColor = System.Drawing.Color.Gray;
            this.txtPassword.Location = new System.Drawing.Point(48, 111);
            this.txtPassword.MaxLength = 50;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(355, 16);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.Text = "Enter password";
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            this.txtPassword.Leave += new System.EventHandler(this.txtPassword_Leave);
            this.txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPassword_KeyPress);
            this.txtPassword.Enter += new System.EventHandler(this.txtPassword_Enter);
            // 
            // txtEmailAddress
            // 
            this.txtEmailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtEmailAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtEmailAddress.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtEmailAddress.ForeColor = System.Drawing.Color.Gray;
            this.txtEmailAddress.Location = new System.Drawing.Point(48, 63);
            this.txtEmailAddress.MaxLength = 100;
            this.txtEmailAddress.Name = "txtEmailAddress";
            this.txtEmailAddress.Size = new System.Drawing.Size(355, 16);
            this.txtEmailAddress.TabIndex = 0;
            this.txtEmailAddress.Text = "Enter email address";
            this.txtEmailAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtEmailAddress_KeyDown);
            this.txtEmailAddress.Leave += new System.EventHandler(this.txtEmailAddress_Leave);
            this.txtEmailAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtEmailAddress_KeyPress);
            this.txtEmailAddress.Enter += new System.EventHandler(this.txtEmailAddress_Enter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(229)))), ((int)(((byte)(255)))));
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = Resource.header;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(616, 152);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.PrivacyPolicy);
            this.panel1.Controls.Add(this.embosedLabel7);
            this.panel1.Controls.Add(this.keepMeInformedCheckBox);
            this.panel1.Controls.Add(this.embosedLabel6);
            this.panel1.Controls.Add(this.sendStatsCheckBox);
            this.panel1.Controls.Add(this.mCantLoginLink);
            this.panel1.Controls.Add(this.txtEmailAddress);
            this.panel1.Controls.Add(this.txtPassword);
            this.panel1.Controls.Add(this.btnSignIn);
            this.panel1.Controls.Add(this.btnLearnMore);
            this.panel1.Controls.Add(this.shapeControl1);
            this.panel1.Controls.Add(this.shapeControl2);
            this.panel1.Controls.Add(this.embosedLabel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 152);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(616, 238);
            this.panel1.TabIndex = 0;
            // 
            // PrivacyPolicy
            // 
            this.PrivacyPolicy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.PrivacyPolicy.AutoSize = true;
            this.PrivacyPolicy.Font = new System.Drawing.Font("Arial", 11.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.PrivacyPolicy.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(222)))));
            this.PrivacyPolicy.Location = new System.Drawing.Point(427, 154);
            this.PrivacyPolicy.Name = "PrivacyPolicy";
            this.PrivacyPolicy.Size = new System.Drawing.Size(124, 15);
            this.PrivacyPolicy.TabIndex = 50;
            this.PrivacyPolicy.TabStop = true;
            this.PrivacyPolicy.Text = "Gartelix Privacy Policy";
            this.PrivacyPolicy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PrivacyPolicy_LinkClicked);
            // 
            // embosedLabel7
            // 
            this.embosedLabel7.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel7.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel7.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel7.AutoHeight = 14;
            this.embosedLabel7.AutoScrollParent = false;
            this.embosedLabel7.AutoWidth = false;
            this.embosedLabel7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.embosedLabel7.EnableHyphen = false;
            this.embosedLabel7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel7.FormatText = "";
            this.embosedLabel7.IsField = false;
            this.embosedLabel7.IsLink = false;
            this.embosedLabel7.IsProgressBar = false;
            this.embosedLabel7.LabelText = "Keep me informed of Gartelix news and product information";
            this.embosedLabel7.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel7.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel7.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel7.LineThickness = 1;
            this.embosedLabel7.Location = new System.Drawing.Point(63, 153);
            this.embosedLabel7.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel7.Name = "embosedLabel7";
            this.embosedLabel7.Percentage = 0;
            this.embosedLabel7.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel7.ShadowLeft = 1;
            this.embosedLabel7.ShadowTop = 1;
            this.embosedLabel7.ShowLine = false;
            this.embosedLabel7.ShowShadow = false;
            this.embosedLabel7.Size = new System.Drawing.Size(381, 16);
            this.embosedLabel7.TabIndex = 49;
            this.embosedLabel7.Tag = "off";
            this.embosedLabel7.TextLeft = 0;
            this.embosedLabel7.TextLeftOnRectangle = 1;
            this.embosedLabel7.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel7.TextTop = 0;
            this.embosedLabel7.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // keepMeInformedCheckBox
            // 
            this.keepMeInformedCheckBox.AutoSize = true;
            this.keepMeInformedCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.keepMeInformedCheckBox.Location = new System.Drawing.Point(41, 157);
            this.keepMeInformedCheckBox.Name = "keepMeInformedCheckBox";
            this.keepMeInformedCheckBox.Size = new System.Drawing.Size(15, 14);
            this.keepMeInformedCheckBox.TabIndex = 48;
            this.keepMeInformedCheckBox.UseVisualStyleBackColor = true;
            // 
            // embosedLabel6
            // 
            this.embosedLabel6.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel6.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel6.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel6.AutoHeight = 14;
            this.embosedLabel6.AutoScrollParent = false;
            this.embosedLabel6.AutoWidth = false;
            this.embosedLabel6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.embosedLabel6.EnableHyphen = false;
            this.embosedLabel6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel6.FormatText = "";
            this.embosedLabel6.IsField = false;
            this.embosedLabel6.IsLink = false;
            this.embosedLabel6.IsProgressBar = false;
            this.embosedLabel6.LabelText = "Send anonymous usage statistics to Gartelix";
            this.embosedLabel6.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel6.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel6.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel6.LineThickness = 1;
            this.embosedLabel6.Location = new System.Drawing.Point(223, 197);
            this.embosedLabel6.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel6.Name = "embosedLabel6";
            this.embosedLabel6.Percentage = 0;
            this.embosedLabel6.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel6.ShadowLeft = 1;
            this.embosedLabel6.ShadowTop = 1;
            this.embosedLabel6.ShowLine = false;
            this.embosedLabel6.ShowShadow = false;
            this.embosedLabel6.Size = new System.Drawing.Size(248, 16);
            this.embosedLabel6.TabIndex = 47;
            this.embosedLabel6.Tag = "off";
            this.embosedLabel6.TextLeft = 0;
            this.embosedLabel6.TextLeftOnRectangle = 1;
            this.embosedLabel6.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel6.TextTop = 0;
            this.embosedLabel6.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // sendStatsCheckBox
            // 
            this.sendStatsCheckBox.AutoSize = true;
            this.sendStatsCheckBox.Checked = true;
            this.sendStatsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.sendStatsCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.sendStatsCheckBox.Location = new System.Drawing.Point(205, 200);
            this.sendStatsCheckBox.Name = "sendStatsCheckBox";
            this.sendStatsCheckBox.Size = new System.Drawing.Size(15, 14);
            this.sendStatsCheckBox.TabIndex = 46;
            this.sendStatsCheckBox.UseVisualStyleBackColor = true;
            // 
            // mCantLoginLink
            // 
            this.mCantLoginLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mCantLoginLink.AutoSize = true;
            this.mCantLoginLink.Font = new System.Drawing.Font("Arial", 11.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mCantLoginLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(166)))), ((int)(((byte)(222)))));
            this.mCantLoginLink.Location = new System.Drawing.Point(427, 112);
            this.mCantLoginLink.Name = "mCantLoginLink";
            this.mCantLoginLink.Size = new System.Drawing.Size(133, 15);
            this.mCantLoginLink.TabIndex = 15;
            this.mCantLoginLink.TabStop = true;
            this.mCantLoginLink.Text = "Forgot your password?";
            this.mCantLoginLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mCantLoginLink_LinkClicked);
            // 
            // btnSignIn
            // 
            this.btnSignIn.ActiveControl = null;
            this.btnSignIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSignIn.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnSignIn.CheckState = false;
            this.btnSignIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSignIn.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnSignIn.DisabledImage = null;
            this.btnSignIn.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnSignIn.ForeColor = System.Drawing.Color.White;
            this.btnSignIn.HoverImage = Resource.blue_hover;
            this.btnSignIn.LabelText = "Sign In";
            this.btnSignIn.Location = new System.Drawing.Point(40, 188);
            this.btnSignIn.Name = "btnSignIn";
            this.btnSignIn.NormalImage = Resource.blue_normal;
            this.btnSignIn.SelectedImage = Resource.blue_click;
            this.btnSignIn.Size = new System.Drawing.Size(150, 25);
            this.btnSignIn.TabIndex = 3;
            this.btnSignIn.Click += new System.EventHandler(this.btnSignIn_Click);
            // 
            // btnLearnMore
            // 
            this.btnLearnMore.ActiveControl = null;
            this.btnLearnMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLearnMore.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnLearnMore.CheckState = false;
            this.btnLearnMore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLearnMore.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnLearnMore.DisabledImage = null;
            this.btnLearnMore.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnLearnMore.ForeColor = System.Drawing.Color.DimGray;
            this.btnLearnMore.HoverImage = Resource.help_hover;
            this.btnLearnMore.LabelText = "";
            this.btnLearnMore.Location = new System.Drawing.Point(542, 25);
            this.btnLearnMore.Name = "btnLearnMore";
            this.btnLearnMore.NormalImage = Resource.help_normal;
            this.btnLearnMore.SelectedImage = Resource.help_click;
            this.btnLearnMore.Size = new System.Drawing.Size(18, 18);
            this.btnLearnMore.TabIndex = 4;
            this.btnLearnMore.Click += new System.EventHandler(this.btnLearnMore_Click);
            // 
            // shapeControl1
            // 
            this.shapeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.shapeControl1.AutoHeight = 30;
            this.shapeControl1.AutoWidth = false;
            this.shapeControl1.BorderColor = System.Drawing.Color.Silver;
            this.shapeControl1.FillColor = System.Drawing.Color.White;
            this.shapeControl1.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            this.shapeControl1.IsActive = false;
            this.shapeControl1.IsAscending = true;
            this.shapeControl1.IsAscendingBackgroundImage = null;
            this.shapeControl1.IsClickEnabled = false;
            this.shapeControl1.IsDescendingBackgroundImage = null;
            this.shapeControl1.IsSelected = false;
            this.shapeControl1.LabelText = "";
            this.shapeControl1.LeftPadding = 0;
            this.shapeControl1.Location = new System.Drawing.Point(40, 53);
            this.shapeControl1.Name = "shapeControl1";
            this.shapeControl1.NeutralBackgroundImage = null;
            this.shapeControl1.Radius = 6;
            this.shapeControl1.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl1.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl1.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl1.ShadowSize = 2;
            this.shapeControl1.ShowBorder = true;
            this.shapeControl1.ShowShadow = false;
            this.shapeControl1.ShowShadowBorder = true;
            this.shapeControl1.ShowSortingArrow = false;
            this.shapeControl1.ShowTextShadow = false;
            this.shapeControl1.Size = new System.Drawing.Size(374, 37);
            this.shapeControl1.SortingEnabled = false;
            this.shapeControl1.TabIndex = 7;
            this.shapeControl1.TabStop = false;
            this.shapeControl1.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl1.TextShadowSize = 1;
            // 
            // shapeControl2
            // 
            this.shapeControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.shapeControl2.AutoHeight = 30;
            this.shapeControl2.AutoWidth = false;
            this.shapeControl2.BorderColor = System.Drawing.Color.Silver;
            this.shapeControl2.FillColor = System.Drawing.Color.White;
            this.shapeControl2.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            this.shapeControl2.IsActive = false;
            this.shapeControl2.IsAscending = true;
            this.shapeControl2.IsAscendingBackgroundImage = null;
            this.shapeControl2.IsClickEnabled = false;
            this.shapeControl2.IsDescendingBackgroundImage = null;
            this.shapeControl2.IsSelected = false;
            this.shapeControl2.LabelText = "";
            this.shapeControl2.LeftPadding = 0;
            this.shapeControl2.Location = new System.Drawing.Point(40, 101);
            this.shapeControl2.Name = "shapeControl2";
            this.shapeControl2.NeutralBackgroundImage = null;
            this.shapeControl2.Radius = 6;
            this.shapeControl2.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl2.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl2.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl2.ShadowSize = 2;
            this.shapeControl2.ShowBorder = true;
            this.shapeControl2.ShowShadow = false;
            this.shapeControl2.ShowShadowBorder = true;
            this.shapeControl2.ShowSortingArrow = false;
            this.shapeControl2.ShowTextShadow = false;
            this.shapeControl2.Size = new System.Drawing.Size(374, 37);
            this.shapeControl2.SortingEnabled = false;
            this.shapeControl2.TabIndex = 6;
            this.shapeControl2.TabStop = false;
            this.shapeControl2.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl2.TextShadowSize = 1;
            // 
            // embosedLabel1
            // 
            this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel1.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.embosedLabel1.AutoHeight = 18;
            this.embosedLabel1.AutoScrollParent = false;
            this.embosedLabel1.AutoWidth = false;
            this.embosedLabel1.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel1.EnableHyphen = false;
            this.embosedLabel1.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsLink = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = "Sign in with your Google Account";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(40, 17);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(258, 30);
            this.embosedLabel1.TabIndex = 8;
            this.embosedLabel1.TabStop = false;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 1;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // AccountRegistrationCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Name = "AccountRegistrationCtrl";
            this.Size = new System.Drawing.Size(616, 390);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private EmbosedLabel embosedLabel1;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl1;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl2;
        private Gartelix.Client.UI.CustomControls.SpecialButton btnSignIn;
        private Gartelix.Client.UI.CustomControls.SpecialButton btnLearnMore;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtEmailAddress;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel mCantLoginLink;
        private EmbosedLabel embosedLabel6;
        private System.Windows.Forms.CheckBox sendStatsCheckBox;
        private EmbosedLabel embosedLabel7;
        private System.Windows.Forms.CheckBox keepMeInformedCheckBox;
        private System.Windows.Forms.LinkLabel PrivacyPolicy;
    }
}
