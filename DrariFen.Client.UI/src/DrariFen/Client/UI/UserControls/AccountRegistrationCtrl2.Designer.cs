namespace DrariFen.Client.UI.UserControls
{
    partial class AccountRegistrationCtrl2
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
            this.txtEmailAddress = new System.Windows.Forms.TextBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.embosedLabel2 = new EmbosedLabel();
            this.mVideoLink = new System.Windows.Forms.LinkLabel();
            this.btnSignIn = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.btnLearnMore = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.shapeEmailBorder = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.embosedLabel5 = new EmbosedLabel();
            this.embosedLabel4 = new EmbosedLabel();
            this.embosedLabel3 = new EmbosedLabel();
            this.embosedLabel1 = new EmbosedLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkRemember = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtEmailAddress
            // 
            this.txtEmailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtEmailAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtEmailAddress.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtEmailAddress.ForeColor = System.Drawing.Color.Gray;
            this.txtEmailAddress.Location = new System.Drawing.Point(20, 68);
            this.txtEmailAddress.MaxLength = 100;
            this.txtEmailAddress.Name = "txtEmailAddress";
            this.txtEmailAddress.Size = new System.Drawing.Size(233, 16);
            this.txtEmailAddress.TabIndex = 0;
            this.txtEmailAddress.Text = "Enter email address";
            this.txtEmailAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtEmailAddress_KeyDown);
            this.txtEmailAddress.Leave += new System.EventHandler(this.txtEmailAddress_Leave);
            this.txtEmailAddress.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtEmailAddress_KeyUp);
            this.txtEmailAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtEmailAddress_KeyPress);
            this.txtEmailAddress.Enter += new System.EventHandler(this.txtEmailAddress_Enter);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.Image = ((System.Drawing.Image)(Resource.bullets));
            this.pictureBox3.Location = new System.Drawing.Point(324, 50);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(10, 88);
            this.pictureBox3.TabIndex = 9;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pictureBox2.Image = ((System.Drawing.Image)(Resource.dottedline));
            this.pictureBox2.Location = new System.Drawing.Point(306, 25);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(4, 120);
            this.pictureBox2.TabIndex = 7;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(214, 229, 255);
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(Resource.header));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(616, 140);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkRemember);
            this.panel1.Controls.Add(this.embosedLabel2);
            this.panel1.Controls.Add(this.mVideoLink);
            this.panel1.Controls.Add(this.txtEmailAddress);
            this.panel1.Controls.Add(this.btnSignIn);
            this.panel1.Controls.Add(this.btnLearnMore);
            this.panel1.Controls.Add(this.shapeEmailBorder);
            this.panel1.Controls.Add(this.embosedLabel5);
            this.panel1.Controls.Add(this.embosedLabel4);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.pictureBox3);
            this.panel1.Controls.Add(this.embosedLabel3);
            this.panel1.Controls.Add(this.embosedLabel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 140);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(616, 250);
            this.panel1.TabIndex = 0;
            // 
            // embosedLabel2
            // 
            this.embosedLabel2.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel2.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel2.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.embosedLabel2.AutoHeight = 14;
            this.embosedLabel2.AutoScrollParent = false;
            this.embosedLabel2.AutoWidth = false;
            this.embosedLabel2.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel2.EnableHyphen = false;
            this.embosedLabel2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel2.ForeColor = System.Drawing.Color.Black;
            this.embosedLabel2.FormatText = "";
            this.embosedLabel2.IsField = false;
            this.embosedLabel2.IsLink = false;
            this.embosedLabel2.IsProgressBar = false;
            this.embosedLabel2.LabelText = "Recover previous versions of your files";
            this.embosedLabel2.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel2.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel2.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel2.LineThickness = 1;
            this.embosedLabel2.Location = new System.Drawing.Point(344, 93);
            this.embosedLabel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel2.Name = "embosedLabel2";
            this.embosedLabel2.Percentage = 0;
            this.embosedLabel2.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel2.ShadowLeft = 1;
            this.embosedLabel2.ShadowTop = 1;
            this.embosedLabel2.ShowLine = false;
            this.embosedLabel2.ShowShadow = false;
            this.embosedLabel2.Size = new System.Drawing.Size(260, 16);
            this.embosedLabel2.TabIndex = 17;
            this.embosedLabel2.TabStop = false;
            this.embosedLabel2.Tag = "off";
            this.embosedLabel2.TextLeft = 0;
            this.embosedLabel2.TextLeftOnRectangle = 1;
            this.embosedLabel2.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel2.TextTop = 0;
            this.embosedLabel2.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // mVideoLink
            // 
            this.mVideoLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mVideoLink.AutoSize = true;
            this.mVideoLink.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mVideoLink.LinkColor = System.Drawing.Color.FromArgb(65, 166, 222);
            this.mVideoLink.Location = new System.Drawing.Point(345, 114);
            this.mVideoLink.Name = "mVideoLink";
            this.mVideoLink.Size = new System.Drawing.Size(75, 15);
            this.mVideoLink.TabIndex = 16;
            this.mVideoLink.TabStop = true;
            this.mVideoLink.Text = "Watch Video";
            this.mVideoLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mVideoLink_LinkClicked);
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
            this.btnSignIn.Location = new System.Drawing.Point(12, 141);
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
            this.btnLearnMore.HoverImage = Resource.lightgrey_hover;
            this.btnLearnMore.LabelText = "Learn More";
            this.btnLearnMore.Location = new System.Drawing.Point(347, 165);
            this.btnLearnMore.Name = "btnLearnMore";
            this.btnLearnMore.NormalImage = Resource.lightgrey_normal;
            this.btnLearnMore.SelectedImage = Resource.lightgrey_click;
            this.btnLearnMore.Size = new System.Drawing.Size(150, 25);
            this.btnLearnMore.TabIndex = 4;
            this.btnLearnMore.Click += new System.EventHandler(this.btnLearnMore_Click);
            // 
            // shapeEmailBorder
            // 
            this.shapeEmailBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.shapeEmailBorder.AutoHeight = 30;
            this.shapeEmailBorder.AutoWidth = false;
            this.shapeEmailBorder.BorderColor = System.Drawing.Color.Silver;
            this.shapeEmailBorder.FillColor = System.Drawing.Color.White;
            this.shapeEmailBorder.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            this.shapeEmailBorder.IsActive = false;
            this.shapeEmailBorder.IsAscending = true;
            this.shapeEmailBorder.IsAscendingBackgroundImage = null;
            this.shapeEmailBorder.IsClickEnabled = false;
            this.shapeEmailBorder.IsDescendingBackgroundImage = null;
            this.shapeEmailBorder.IsSelected = false;
            this.shapeEmailBorder.LabelText = "";
            this.shapeEmailBorder.LeftPadding = 0;
            this.shapeEmailBorder.Location = new System.Drawing.Point(12, 58);
            this.shapeEmailBorder.Name = "shapeEmailBorder";
            this.shapeEmailBorder.NeutralBackgroundImage = null;
            this.shapeEmailBorder.Radius = 6;
            this.shapeEmailBorder.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeEmailBorder.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeEmailBorder.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeEmailBorder.ShadowSize = 2;
            this.shapeEmailBorder.ShowBorder = true;
            this.shapeEmailBorder.ShowShadow = false;
            this.shapeEmailBorder.ShowShadowBorder = true;
            this.shapeEmailBorder.ShowSortingArrow = false;
            this.shapeEmailBorder.ShowTextShadow = false;
            this.shapeEmailBorder.Size = new System.Drawing.Size(251, 37);
            this.shapeEmailBorder.SortingEnabled = false;
            this.shapeEmailBorder.TabIndex = 7;
            this.shapeEmailBorder.TabStop = false;
            this.shapeEmailBorder.TextShadowColor = System.Drawing.Color.Black;
            this.shapeEmailBorder.TextShadowSize = 1;
            // 
            // embosedLabel5
            // 
            this.embosedLabel5.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel5.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel5.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.embosedLabel5.AutoHeight = 14;
            this.embosedLabel5.AutoScrollParent = false;
            this.embosedLabel5.AutoWidth = false;
            this.embosedLabel5.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel5.EnableHyphen = false;
            this.embosedLabel5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel5.ForeColor = System.Drawing.Color.Black;
            this.embosedLabel5.FormatText = "";
            this.embosedLabel5.IsField = false;
            this.embosedLabel5.IsLink = false;
            this.embosedLabel5.IsProgressBar = false;
            this.embosedLabel5.LabelText = "Edit your Google Docs files offline";
            this.embosedLabel5.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel5.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel5.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel5.LineThickness = 1;
            this.embosedLabel5.Location = new System.Drawing.Point(344, 72);
            this.embosedLabel5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel5.Name = "embosedLabel5";
            this.embosedLabel5.Percentage = 0;
            this.embosedLabel5.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel5.ShadowLeft = 1;
            this.embosedLabel5.ShadowTop = 1;
            this.embosedLabel5.ShowLine = false;
            this.embosedLabel5.ShowShadow = false;
            this.embosedLabel5.Size = new System.Drawing.Size(260, 16);
            this.embosedLabel5.TabIndex = 11;
            this.embosedLabel5.TabStop = false;
            this.embosedLabel5.Tag = "off";
            this.embosedLabel5.TextLeft = 0;
            this.embosedLabel5.TextLeftOnRectangle = 1;
            this.embosedLabel5.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel5.TextTop = 0;
            this.embosedLabel5.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel4
            // 
            this.embosedLabel4.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel4.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel4.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.embosedLabel4.AutoHeight = 14;
            this.embosedLabel4.AutoScrollParent = false;
            this.embosedLabel4.AutoWidth = false;
            this.embosedLabel4.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel4.EnableHyphen = false;
            this.embosedLabel4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel4.ForeColor = System.Drawing.Color.Black;
            this.embosedLabel4.FormatText = "";
            this.embosedLabel4.IsField = false;
            this.embosedLabel4.IsLink = false;
            this.embosedLabel4.IsProgressBar = false;
            this.embosedLabel4.LabelText = "Access any file locally from any desktop";
            this.embosedLabel4.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel4.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel4.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel4.LineThickness = 1;
            this.embosedLabel4.Location = new System.Drawing.Point(344, 52);
            this.embosedLabel4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel4.Name = "embosedLabel4";
            this.embosedLabel4.Percentage = 0;
            this.embosedLabel4.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel4.ShadowLeft = 1;
            this.embosedLabel4.ShadowTop = 1;
            this.embosedLabel4.ShowLine = false;
            this.embosedLabel4.ShowShadow = false;
            this.embosedLabel4.Size = new System.Drawing.Size(260, 16);
            this.embosedLabel4.TabIndex = 10;
            this.embosedLabel4.TabStop = false;
            this.embosedLabel4.Tag = "off";
            this.embosedLabel4.TextLeft = 0;
            this.embosedLabel4.TextLeftOnRectangle = 1;
            this.embosedLabel4.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel4.TextTop = 0;
            this.embosedLabel4.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel3
            // 
            this.embosedLabel3.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel3.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel3.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.embosedLabel3.AutoHeight = 18;
            this.embosedLabel3.AutoScrollParent = false;
            this.embosedLabel3.AutoWidth = false;
            this.embosedLabel3.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel3.EnableHyphen = false;
            this.embosedLabel3.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel3.ForeColor = System.Drawing.Color.FromArgb(0, 102, 153);
            this.embosedLabel3.FormatText = "";
            this.embosedLabel3.IsField = false;
            this.embosedLabel3.IsLink = false;
            this.embosedLabel3.IsProgressBar = false;
            this.embosedLabel3.LabelText = "Bring Google Docs to your Desktop";
            this.embosedLabel3.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel3.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel3.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel3.LineThickness = 1;
            this.embosedLabel3.Location = new System.Drawing.Point(322, 15);
            this.embosedLabel3.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.embosedLabel3.Name = "embosedLabel3";
            this.embosedLabel3.Percentage = 0;
            this.embosedLabel3.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel3.ShadowLeft = 1;
            this.embosedLabel3.ShadowTop = 1;
            this.embosedLabel3.ShowLine = false;
            this.embosedLabel3.ShowShadow = false;
            this.embosedLabel3.Size = new System.Drawing.Size(267, 30);
            this.embosedLabel3.TabIndex = 9;
            this.embosedLabel3.TabStop = false;
            this.embosedLabel3.Tag = "off";
            this.embosedLabel3.TextLeft = 0;
            this.embosedLabel3.TextLeftOnRectangle = 1;
            this.embosedLabel3.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel3.TextTop = 0;
            this.embosedLabel3.TrimType = System.Drawing.StringTrimming.Character;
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
            this.embosedLabel1.ForeColor = System.Drawing.Color.FromArgb(0, 102, 153);
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsLink = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = "Sign in with your Google Docs Account";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(12, 15);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(279, 30);
            this.embosedLabel1.TabIndex = 8;
            this.embosedLabel1.TabStop = false;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 1;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // chkRemember
            // 
            this.chkRemember.AutoSize = true;
            this.chkRemember.Checked = true;
            this.chkRemember.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRemember.Location = new System.Drawing.Point(12, 105);
            this.chkRemember.Name = "chkRemember";
            this.chkRemember.Size = new System.Drawing.Size(147, 17);
            this.chkRemember.TabIndex = 18;
            this.chkRemember.Text = "Remember my credentials";
            this.chkRemember.UseVisualStyleBackColor = true;
            // 
            // AccountRegistrationCtrl2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Name = "AccountRegistrationCtrl2";
            this.Size = new System.Drawing.Size(616, 390);
            this.Load += new System.EventHandler(this.AccountRegistrationCtrl2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private EmbosedLabel embosedLabel1;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeEmailBorder;
        private Gartelix.Client.UI.CustomControls.SpecialButton btnSignIn;
        private System.Windows.Forms.PictureBox pictureBox2;
        private EmbosedLabel embosedLabel3;
        private System.Windows.Forms.PictureBox pictureBox3;
        private EmbosedLabel embosedLabel4;
        private EmbosedLabel embosedLabel5;
        private Gartelix.Client.UI.CustomControls.SpecialButton btnLearnMore;
        private System.Windows.Forms.TextBox txtEmailAddress;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel mVideoLink;
        private EmbosedLabel embosedLabel2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkRemember;
    }
}
