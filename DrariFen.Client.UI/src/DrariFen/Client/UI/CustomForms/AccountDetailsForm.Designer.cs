namespace DrariFen.Client.UI.CustomForms
{
    partial class AccountDetailsForm
    {
        private System.ComponentModel.IContainer components = null;

        private DrariFen.Client.UI.UserControls.EmbosedLabel mEmailLabel;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelStorageUsage;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel2;
        private DrariFen.Client.UI.UserControls.EmbosedLabel lblUploadAnyFile;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private DrariFen.Client.UI.UserControls.ProgressControl progressControl1;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl1;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl3;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelPresentations;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelSpreadSheets;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelDocuments;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl2;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelExpirationDate;
        private System.Windows.Forms.LinkLabel linkLabelRenewInstructions;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelAccountStatus;
        private DrariFen.Client.UI.UserControls.EmbosedLabel statusLabel;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl4;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelGeneric;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelAudio;
        private DrariFen.Client.UI.UserControls.EmbosedLabel labelPDF;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel1;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel3;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel4;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel5;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx1 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx2 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx3 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx4 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx5 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx6 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx7 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx8 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx9 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx10 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx11 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx12 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx13 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx14 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx15 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx16 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx17 = new DrariFen.Client.UI.UserControls.LableTextEx();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountDetailsForm));
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx18 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx19 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx20 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx21 = new DrariFen.Client.UI.UserControls.LableTextEx();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.statusLabel = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.linkLabelRenewInstructions = new System.Windows.Forms.LinkLabel();
            this.embosedLabel5 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel4 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel3 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel1 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.labelGeneric = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.labelAudio = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.labelPDF = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.shapeControl4 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.labelExpirationDate = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.labelAccountStatus = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.shapeControl2 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.labelPresentations = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.labelSpreadSheets = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.labelDocuments = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.shapeControl3 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.progressControl1 = new DrariFen.Client.UI.UserControls.ProgressControl();
            this.labelStorageUsage = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.shapeControl1 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.lblUploadAnyFile = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.mEmailLabel = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel2 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(393, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 30);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 399);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(519, 3);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel1.Controls.Add(this.statusLabel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 402);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(519, 44);
            this.panel1.TabIndex = 25;
            // 
            // statusLabel
            // 
            this.statusLabel.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.statusLabel.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Line;
            this.statusLabel.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.statusLabel.AutoHeight = 16;
            this.statusLabel.AutoScrollParent = false;
            this.statusLabel.AutoWidth = false;
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.EnableHyphen = false;
            this.statusLabel.Font = new System.Drawing.Font("Arial", 9.75F);
            this.statusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.statusLabel.FormatText = "";
            this.statusLabel.IsField = false;
            this.statusLabel.IsLink = false;
            this.statusLabel.IsProgressBar = false;
            this.statusLabel.LabelText = "Offline";
            lableTextEx1.LabelText = "Currently disconnected. Above data is from previous session.";
            lableTextEx1.LeftPadding = 5;
            lableTextEx1.Parent = null;
            lableTextEx1.ShadowColor = System.Drawing.Color.Black;
            lableTextEx1.ShowShadow = false;
            lableTextEx1.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx1.TextFont = new System.Drawing.Font("Arial", 8F);
            lableTextEx1.TextTop = 0;
            lableTextEx1.TopPadding = 0;
            this.statusLabel.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx1});
            this.statusLabel.LineColor1 = System.Drawing.Color.White;
            this.statusLabel.LineColor2 = System.Drawing.Color.Black;
            this.statusLabel.LinePosition = new System.Drawing.Point(0, 0);
            this.statusLabel.LineThickness = 1;
            this.statusLabel.Location = new System.Drawing.Point(13, 13);
            this.statusLabel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Percentage = 0;
            this.statusLabel.ShadowColor = System.Drawing.Color.Black;
            this.statusLabel.ShadowLeft = 1;
            this.statusLabel.ShadowTop = 1;
            this.statusLabel.ShowLine = false;
            this.statusLabel.ShowShadow = false;
            this.statusLabel.Size = new System.Drawing.Size(372, 18);
            this.statusLabel.TabIndex = 1;
            this.statusLabel.Tag = "off";
            this.statusLabel.TextLeft = 0;
            this.statusLabel.TextLeftOnRectangle = 1;
            this.statusLabel.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            this.statusLabel.TextTop = 0;
            this.statusLabel.TrimType = System.Drawing.StringTrimming.Character;
            this.statusLabel.Visible = false;
            // 
            // linkLabelRenewInstructions
            // 
            this.linkLabelRenewInstructions.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.linkLabelRenewInstructions.LinkColor = System.Drawing.Color.SteelBlue;
            this.linkLabelRenewInstructions.Location = new System.Drawing.Point(282, 318);
            this.linkLabelRenewInstructions.Name = "linkLabelRenewInstructions";
            this.linkLabelRenewInstructions.Size = new System.Drawing.Size(201, 40);
            this.linkLabelRenewInstructions.TabIndex = 48;
            this.linkLabelRenewInstructions.TabStop = true;
            this.linkLabelRenewInstructions.Text = "What are my purchase options?";
            this.linkLabelRenewInstructions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRenewInstructions_LinkClicked);
            // 
            // embosedLabel5
            // 
            this.embosedLabel5.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel5.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Line;
            this.embosedLabel5.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel5.AutoHeight = 14;
            this.embosedLabel5.AutoScrollParent = false;
            this.embosedLabel5.AutoWidth = false;
            this.embosedLabel5.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel5.EnableHyphen = false;
            this.embosedLabel5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.embosedLabel5.FormatText = "";
            this.embosedLabel5.IsField = false;
            this.embosedLabel5.IsLink = false;
            this.embosedLabel5.IsProgressBar = false;
            this.embosedLabel5.LabelText = "MiviTec License:";
            this.embosedLabel5.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel5.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel5.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel5.LineThickness = 1;
            this.embosedLabel5.Location = new System.Drawing.Point(42, 291);
            this.embosedLabel5.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.embosedLabel5.Name = "embosedLabel5";
            this.embosedLabel5.Percentage = 0;
            this.embosedLabel5.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel5.ShadowLeft = 1;
            this.embosedLabel5.ShadowTop = 1;
            this.embosedLabel5.ShowLine = false;
            this.embosedLabel5.ShowShadow = false;
            this.embosedLabel5.Size = new System.Drawing.Size(171, 16);
            this.embosedLabel5.TabIndex = 58;
            this.embosedLabel5.TabStop = false;
            this.embosedLabel5.Tag = "off";
            this.embosedLabel5.TextLeft = 0;
            this.embosedLabel5.TextLeftOnRectangle = 10;
            this.embosedLabel5.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel5.TextTop = 0;
            this.embosedLabel5.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel4
            // 
            this.embosedLabel4.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel4.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Line;
            this.embosedLabel4.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel4.AutoHeight = 14;
            this.embosedLabel4.AutoScrollParent = false;
            this.embosedLabel4.AutoWidth = false;
            this.embosedLabel4.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel4.EnableHyphen = false;
            this.embosedLabel4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.embosedLabel4.FormatText = "";
            this.embosedLabel4.IsField = false;
            this.embosedLabel4.IsLink = false;
            this.embosedLabel4.IsProgressBar = false;
            this.embosedLabel4.LabelText = "Convertible File Size Limits:";
            this.embosedLabel4.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel4.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel4.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel4.LineThickness = 1;
            this.embosedLabel4.Location = new System.Drawing.Point(282, 176);
            this.embosedLabel4.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.embosedLabel4.Name = "embosedLabel4";
            this.embosedLabel4.Percentage = 0;
            this.embosedLabel4.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel4.ShadowLeft = 1;
            this.embosedLabel4.ShadowTop = 1;
            this.embosedLabel4.ShowLine = false;
            this.embosedLabel4.ShowShadow = false;
            this.embosedLabel4.Size = new System.Drawing.Size(171, 16);
            this.embosedLabel4.TabIndex = 57;
            this.embosedLabel4.TabStop = false;
            this.embosedLabel4.Tag = "off";
            this.embosedLabel4.TextLeft = 0;
            this.embosedLabel4.TextLeftOnRectangle = 10;
            this.embosedLabel4.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel4.TextTop = 0;
            this.embosedLabel4.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel3
            // 
            this.embosedLabel3.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel3.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Line;
            this.embosedLabel3.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel3.AutoHeight = 14;
            this.embosedLabel3.AutoScrollParent = false;
            this.embosedLabel3.AutoWidth = false;
            this.embosedLabel3.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel3.EnableHyphen = false;
            this.embosedLabel3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.embosedLabel3.FormatText = "";
            this.embosedLabel3.IsField = false;
            this.embosedLabel3.IsLink = false;
            this.embosedLabel3.IsProgressBar = false;
            this.embosedLabel3.LabelText = "Upload File Size Limits:";
            this.embosedLabel3.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel3.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel3.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel3.LineThickness = 1;
            this.embosedLabel3.Location = new System.Drawing.Point(42, 176);
            this.embosedLabel3.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.embosedLabel3.Name = "embosedLabel3";
            this.embosedLabel3.Percentage = 0;
            this.embosedLabel3.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel3.ShadowLeft = 1;
            this.embosedLabel3.ShadowTop = 1;
            this.embosedLabel3.ShowLine = false;
            this.embosedLabel3.ShowShadow = false;
            this.embosedLabel3.Size = new System.Drawing.Size(171, 16);
            this.embosedLabel3.TabIndex = 56;
            this.embosedLabel3.TabStop = false;
            this.embosedLabel3.Tag = "off";
            this.embosedLabel3.TextLeft = 0;
            this.embosedLabel3.TextLeftOnRectangle = 10;
            this.embosedLabel3.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel3.TextTop = 0;
            this.embosedLabel3.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel1
            // 
            this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel1.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Line;
            this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel1.AutoHeight = 14;
            this.embosedLabel1.AutoScrollParent = false;
            this.embosedLabel1.AutoWidth = false;
            this.embosedLabel1.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel1.EnableHyphen = false;
            this.embosedLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsLink = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = "Storage in Google Docs:";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(42, 54);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(171, 16);
            this.embosedLabel1.TabIndex = 55;
            this.embosedLabel1.TabStop = false;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 10;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // labelGeneric
            // 
            this.labelGeneric.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelGeneric.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelGeneric.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelGeneric.AutoHeight = 14;
            this.labelGeneric.AutoScrollParent = false;
            this.labelGeneric.AutoWidth = false;
            this.labelGeneric.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelGeneric.EnableHyphen = false;
            this.labelGeneric.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelGeneric.FormatText = "";
            this.labelGeneric.IsField = false;
            this.labelGeneric.IsLink = false;
            this.labelGeneric.IsProgressBar = false;
            this.labelGeneric.LabelText = "default";
            lableTextEx2.LabelText = "Arbitrary files:";
            lableTextEx2.LeftPadding = 0;
            lableTextEx2.Parent = null;
            lableTextEx2.ShadowColor = System.Drawing.Color.Black;
            lableTextEx2.ShowShadow = false;
            lableTextEx2.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx2.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx2.TextTop = 0;
            lableTextEx2.TopPadding = 0;
            lableTextEx3.LabelText = "unsupported";
            lableTextEx3.LeftPadding = 5;
            lableTextEx3.Parent = null;
            lableTextEx3.ShadowColor = System.Drawing.Color.Black;
            lableTextEx3.ShowShadow = false;
            lableTextEx3.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx3.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx3.TextTop = 0;
            lableTextEx3.TopPadding = 0;
            this.labelGeneric.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx2,
            lableTextEx3});
            this.labelGeneric.LineColor1 = System.Drawing.Color.White;
            this.labelGeneric.LineColor2 = System.Drawing.Color.Black;
            this.labelGeneric.LinePosition = new System.Drawing.Point(0, 0);
            this.labelGeneric.LineThickness = 1;
            this.labelGeneric.Location = new System.Drawing.Point(42, 229);
            this.labelGeneric.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelGeneric.Name = "labelGeneric";
            this.labelGeneric.Percentage = 0;
            this.labelGeneric.ShadowColor = System.Drawing.Color.Black;
            this.labelGeneric.ShadowLeft = 1;
            this.labelGeneric.ShadowTop = 1;
            this.labelGeneric.ShowLine = false;
            this.labelGeneric.ShowShadow = false;
            this.labelGeneric.Size = new System.Drawing.Size(203, 17);
            this.labelGeneric.TabIndex = 53;
            this.labelGeneric.Tag = "off";
            this.labelGeneric.TextLeft = 0;
            this.labelGeneric.TextLeftOnRectangle = 1;
            this.labelGeneric.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelGeneric.TextTop = 0;
            this.labelGeneric.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // labelAudio
            // 
            this.labelAudio.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelAudio.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelAudio.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelAudio.AutoHeight = 14;
            this.labelAudio.AutoScrollParent = false;
            this.labelAudio.AutoWidth = false;
            this.labelAudio.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelAudio.EnableHyphen = false;
            this.labelAudio.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelAudio.FormatText = "";
            this.labelAudio.IsField = false;
            this.labelAudio.IsLink = false;
            this.labelAudio.IsProgressBar = false;
            this.labelAudio.LabelText = "default";
            lableTextEx4.LabelText = "Audio files:";
            lableTextEx4.LeftPadding = 0;
            lableTextEx4.Parent = null;
            lableTextEx4.ShadowColor = System.Drawing.Color.Black;
            lableTextEx4.ShowShadow = false;
            lableTextEx4.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx4.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx4.TextTop = 0;
            lableTextEx4.TopPadding = 0;
            lableTextEx5.LabelText = "unsupported";
            lableTextEx5.LeftPadding = 5;
            lableTextEx5.Parent = null;
            lableTextEx5.ShadowColor = System.Drawing.Color.Black;
            lableTextEx5.ShowShadow = false;
            lableTextEx5.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx5.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx5.TextTop = 0;
            lableTextEx5.TopPadding = 0;
            this.labelAudio.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx4,
            lableTextEx5});
            this.labelAudio.LineColor1 = System.Drawing.Color.White;
            this.labelAudio.LineColor2 = System.Drawing.Color.Black;
            this.labelAudio.LinePosition = new System.Drawing.Point(0, 0);
            this.labelAudio.LineThickness = 1;
            this.labelAudio.Location = new System.Drawing.Point(42, 252);
            this.labelAudio.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelAudio.Name = "labelAudio";
            this.labelAudio.Percentage = 0;
            this.labelAudio.ShadowColor = System.Drawing.Color.Black;
            this.labelAudio.ShadowLeft = 1;
            this.labelAudio.ShadowTop = 1;
            this.labelAudio.ShowLine = false;
            this.labelAudio.ShowShadow = false;
            this.labelAudio.Size = new System.Drawing.Size(203, 17);
            this.labelAudio.TabIndex = 52;
            this.labelAudio.Tag = "off";
            this.labelAudio.TextLeft = 0;
            this.labelAudio.TextLeftOnRectangle = 1;
            this.labelAudio.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelAudio.TextTop = 0;
            this.labelAudio.TrimType = System.Drawing.StringTrimming.Character;
            this.labelAudio.Visible = false;
            // 
            // labelPDF
            // 
            this.labelPDF.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelPDF.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelPDF.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelPDF.AutoHeight = 14;
            this.labelPDF.AutoScrollParent = false;
            this.labelPDF.AutoWidth = false;
            this.labelPDF.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelPDF.EnableHyphen = false;
            this.labelPDF.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelPDF.FormatText = "";
            this.labelPDF.IsField = false;
            this.labelPDF.IsLink = false;
            this.labelPDF.IsProgressBar = false;
            this.labelPDF.LabelText = "default";
            lableTextEx6.LabelText = "PDF files:";
            lableTextEx6.LeftPadding = 0;
            lableTextEx6.Parent = null;
            lableTextEx6.ShadowColor = System.Drawing.Color.Black;
            lableTextEx6.ShowShadow = false;
            lableTextEx6.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx6.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx6.TextTop = 0;
            lableTextEx6.TopPadding = 0;
            lableTextEx7.LabelText = "10 MB";
            lableTextEx7.LeftPadding = 5;
            lableTextEx7.Parent = null;
            lableTextEx7.ShadowColor = System.Drawing.Color.Black;
            lableTextEx7.ShowShadow = false;
            lableTextEx7.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx7.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx7.TextTop = 0;
            lableTextEx7.TopPadding = 0;
            this.labelPDF.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx6,
            lableTextEx7});
            this.labelPDF.LineColor1 = System.Drawing.Color.White;
            this.labelPDF.LineColor2 = System.Drawing.Color.Black;
            this.labelPDF.LinePosition = new System.Drawing.Point(0, 0);
            this.labelPDF.LineThickness = 1;
            this.labelPDF.Location = new System.Drawing.Point(42, 206);
            this.labelPDF.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelPDF.Name = "labelPDF";
            this.labelPDF.Percentage = 0;
            this.labelPDF.ShadowColor = System.Drawing.Color.Black;
            this.labelPDF.ShadowLeft = 1;
            this.labelPDF.ShadowTop = 1;
            this.labelPDF.ShowLine = false;
            this.labelPDF.ShowShadow = false;
            this.labelPDF.Size = new System.Drawing.Size(203, 17);
            this.labelPDF.TabIndex = 51;
            this.labelPDF.Tag = "off";
            this.labelPDF.TextLeft = 0;
            this.labelPDF.TextLeftOnRectangle = 1;
            this.labelPDF.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelPDF.TextTop = 0;
            this.labelPDF.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // shapeControl4
            // 
            this.shapeControl4.AutoHeight = 30;
            this.shapeControl4.AutoWidth = false;
            this.shapeControl4.BorderColor = System.Drawing.Color.DimGray;
            this.shapeControl4.FillColor = System.Drawing.Color.White;
            this.shapeControl4.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            this.shapeControl4.IsActive = false;
            this.shapeControl4.IsAscending = true;
            this.shapeControl4.IsAscendingBackgroundImage = null;
            this.shapeControl4.IsClickEnabled = false;
            this.shapeControl4.IsDescendingBackgroundImage = null;
            this.shapeControl4.IsSelected = false;
            this.shapeControl4.LabelText = "";
            this.shapeControl4.LeftPadding = 0;
            this.shapeControl4.Location = new System.Drawing.Point(34, 195);
            this.shapeControl4.Name = "shapeControl4";
            this.shapeControl4.NeutralBackgroundImage = null;
            this.shapeControl4.Radius = 5;
            this.shapeControl4.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl4.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl4.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl4.ShadowSize = 2;
            this.shapeControl4.ShowBorder = true;
            this.shapeControl4.ShowShadow = false;
            this.shapeControl4.ShowShadowBorder = false;
            this.shapeControl4.ShowSortingArrow = false;
            this.shapeControl4.ShowTextShadow = false;
            this.shapeControl4.Size = new System.Drawing.Size(220, 83);
            this.shapeControl4.SortingEnabled = false;
            this.shapeControl4.TabIndex = 50;
            this.shapeControl4.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl4.TextShadowSize = 1;
            // 
            // labelExpirationDate
            // 
            this.labelExpirationDate.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelExpirationDate.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelExpirationDate.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelExpirationDate.AutoHeight = 14;
            this.labelExpirationDate.AutoScrollParent = false;
            this.labelExpirationDate.AutoSize = true;
            this.labelExpirationDate.AutoWidth = false;
            this.labelExpirationDate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelExpirationDate.EnableHyphen = false;
            this.labelExpirationDate.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelExpirationDate.FormatText = "";
            this.labelExpirationDate.IsField = false;
            this.labelExpirationDate.IsLink = false;
            this.labelExpirationDate.IsProgressBar = false;
            this.labelExpirationDate.LabelText = "default";
            lableTextEx8.LabelText = "Expiration date:";
            lableTextEx8.LeftPadding = 0;
            lableTextEx8.Parent = null;
            lableTextEx8.ShadowColor = System.Drawing.Color.Black;
            lableTextEx8.ShowShadow = false;
            lableTextEx8.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx8.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx8.TextTop = 0;
            lableTextEx8.TopPadding = 0;
            lableTextEx9.LabelText = "MM/DD/YYYY";
            lableTextEx9.LeftPadding = 5;
            lableTextEx9.Parent = null;
            lableTextEx9.ShadowColor = System.Drawing.Color.Black;
            lableTextEx9.ShowShadow = false;
            lableTextEx9.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx9.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx9.TextTop = 0;
            lableTextEx9.TopPadding = 0;
            this.labelExpirationDate.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx8,
            lableTextEx9});
            this.labelExpirationDate.LineColor1 = System.Drawing.Color.White;
            this.labelExpirationDate.LineColor2 = System.Drawing.Color.Black;
            this.labelExpirationDate.LinePosition = new System.Drawing.Point(0, 0);
            this.labelExpirationDate.LineThickness = 1;
            this.labelExpirationDate.Location = new System.Drawing.Point(42, 343);
            this.labelExpirationDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelExpirationDate.Name = "labelExpirationDate";
            this.labelExpirationDate.Percentage = 0;
            this.labelExpirationDate.ShadowColor = System.Drawing.Color.Black;
            this.labelExpirationDate.ShadowLeft = 1;
            this.labelExpirationDate.ShadowTop = 1;
            this.labelExpirationDate.ShowLine = false;
            this.labelExpirationDate.ShowShadow = false;
            this.labelExpirationDate.Size = new System.Drawing.Size(203, 17);
            this.labelExpirationDate.TabIndex = 49;
            this.labelExpirationDate.Tag = "off";
            this.labelExpirationDate.TextLeft = 0;
            this.labelExpirationDate.TextLeftOnRectangle = 1;
            this.labelExpirationDate.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelExpirationDate.TextTop = 0;
            this.labelExpirationDate.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // labelAccountStatus
            // 
            this.labelAccountStatus.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelAccountStatus.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelAccountStatus.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelAccountStatus.AutoHeight = 14;
            this.labelAccountStatus.AutoScrollParent = false;
            this.labelAccountStatus.AutoSize = true;
            this.labelAccountStatus.AutoWidth = false;
            this.labelAccountStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelAccountStatus.EnableHyphen = false;
            this.labelAccountStatus.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelAccountStatus.FormatText = "";
            this.labelAccountStatus.IsField = false;
            this.labelAccountStatus.IsLink = false;
            this.labelAccountStatus.IsProgressBar = false;
            this.labelAccountStatus.LabelText = "default";
            lableTextEx10.LabelText = "Your account status:";
            lableTextEx10.LeftPadding = 0;
            lableTextEx10.Parent = null;
            lableTextEx10.ShadowColor = System.Drawing.Color.Black;
            lableTextEx10.ShowShadow = false;
            lableTextEx10.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx10.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx10.TextTop = 0;
            lableTextEx10.TopPadding = 0;
            lableTextEx11.LabelText = "Trial";
            lableTextEx11.LeftPadding = 5;
            lableTextEx11.Parent = null;
            lableTextEx11.ShadowColor = System.Drawing.Color.Black;
            lableTextEx11.ShowShadow = false;
            lableTextEx11.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx11.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx11.TextTop = 0;
            lableTextEx11.TopPadding = 0;
            this.labelAccountStatus.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx10,
            lableTextEx11});
            this.labelAccountStatus.LineColor1 = System.Drawing.Color.White;
            this.labelAccountStatus.LineColor2 = System.Drawing.Color.Black;
            this.labelAccountStatus.LinePosition = new System.Drawing.Point(0, 0);
            this.labelAccountStatus.LineThickness = 1;
            this.labelAccountStatus.Location = new System.Drawing.Point(42, 320);
            this.labelAccountStatus.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelAccountStatus.Name = "labelAccountStatus";
            this.labelAccountStatus.Percentage = 0;
            this.labelAccountStatus.ShadowColor = System.Drawing.Color.Black;
            this.labelAccountStatus.ShadowLeft = 1;
            this.labelAccountStatus.ShadowTop = 1;
            this.labelAccountStatus.ShowLine = false;
            this.labelAccountStatus.ShowShadow = false;
            this.labelAccountStatus.Size = new System.Drawing.Size(203, 17);
            this.labelAccountStatus.TabIndex = 47;
            this.labelAccountStatus.Tag = "off";
            this.labelAccountStatus.TextLeft = 0;
            this.labelAccountStatus.TextLeftOnRectangle = 1;
            this.labelAccountStatus.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelAccountStatus.TextTop = 0;
            this.labelAccountStatus.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // shapeControl2
            // 
            this.shapeControl2.AutoHeight = 30;
            this.shapeControl2.AutoWidth = false;
            this.shapeControl2.BorderColor = System.Drawing.Color.DimGray;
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
            this.shapeControl2.Location = new System.Drawing.Point(34, 310);
            this.shapeControl2.Name = "shapeControl2";
            this.shapeControl2.NeutralBackgroundImage = null;
            this.shapeControl2.Radius = 5;
            this.shapeControl2.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl2.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl2.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl2.ShadowSize = 2;
            this.shapeControl2.ShowBorder = true;
            this.shapeControl2.ShowShadow = false;
            this.shapeControl2.ShowShadowBorder = false;
            this.shapeControl2.ShowSortingArrow = false;
            this.shapeControl2.ShowTextShadow = false;
            this.shapeControl2.Size = new System.Drawing.Size(458, 64);
            this.shapeControl2.SortingEnabled = false;
            this.shapeControl2.TabIndex = 46;
            this.shapeControl2.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl2.TextShadowSize = 1;
            // 
            // labelPresentations
            // 
            this.labelPresentations.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelPresentations.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelPresentations.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelPresentations.AutoHeight = 14;
            this.labelPresentations.AutoScrollParent = false;
            this.labelPresentations.AutoWidth = false;
            this.labelPresentations.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelPresentations.EnableHyphen = false;
            this.labelPresentations.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelPresentations.FormatText = "";
            this.labelPresentations.IsField = false;
            this.labelPresentations.IsLink = false;
            this.labelPresentations.IsProgressBar = false;
            this.labelPresentations.LabelText = "Default Sample Text";
            lableTextEx12.LabelText = "Presentations:";
            lableTextEx12.LeftPadding = 0;
            lableTextEx12.Parent = null;
            lableTextEx12.ShadowColor = System.Drawing.Color.Black;
            lableTextEx12.ShowShadow = false;
            lableTextEx12.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx12.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx12.TextTop = 0;
            lableTextEx12.TopPadding = 0;
            lableTextEx13.LabelText = "unsupported";
            lableTextEx13.LeftPadding = 5;
            lableTextEx13.Parent = null;
            lableTextEx13.ShadowColor = System.Drawing.Color.Black;
            lableTextEx13.ShowShadow = false;
            lableTextEx13.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx13.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx13.TextTop = 0;
            lableTextEx13.TopPadding = 0;
            this.labelPresentations.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx12,
            lableTextEx13});
            this.labelPresentations.LineColor1 = System.Drawing.Color.White;
            this.labelPresentations.LineColor2 = System.Drawing.Color.Black;
            this.labelPresentations.LinePosition = new System.Drawing.Point(0, 0);
            this.labelPresentations.LineThickness = 1;
            this.labelPresentations.Location = new System.Drawing.Point(282, 252);
            this.labelPresentations.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelPresentations.Name = "labelPresentations";
            this.labelPresentations.Percentage = 0;
            this.labelPresentations.ShadowColor = System.Drawing.Color.Black;
            this.labelPresentations.ShadowLeft = 1;
            this.labelPresentations.ShadowTop = 1;
            this.labelPresentations.ShowLine = false;
            this.labelPresentations.ShowShadow = false;
            this.labelPresentations.Size = new System.Drawing.Size(203, 17);
            this.labelPresentations.TabIndex = 42;
            this.labelPresentations.Tag = "off";
            this.labelPresentations.TextLeft = 0;
            this.labelPresentations.TextLeftOnRectangle = 1;
            this.labelPresentations.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelPresentations.TextTop = 0;
            this.labelPresentations.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // labelSpreadSheets
            // 
            this.labelSpreadSheets.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelSpreadSheets.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelSpreadSheets.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelSpreadSheets.AutoHeight = 14;
            this.labelSpreadSheets.AutoScrollParent = false;
            this.labelSpreadSheets.AutoWidth = false;
            this.labelSpreadSheets.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelSpreadSheets.EnableHyphen = false;
            this.labelSpreadSheets.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelSpreadSheets.FormatText = "";
            this.labelSpreadSheets.IsField = false;
            this.labelSpreadSheets.IsLink = false;
            this.labelSpreadSheets.IsProgressBar = false;
            this.labelSpreadSheets.LabelText = "default";
            lableTextEx14.LabelText = "Spreadsheets:";
            lableTextEx14.LeftPadding = 0;
            lableTextEx14.Parent = null;
            lableTextEx14.ShadowColor = System.Drawing.Color.Black;
            lableTextEx14.ShowShadow = false;
            lableTextEx14.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx14.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx14.TextTop = 0;
            lableTextEx14.TopPadding = 0;
            lableTextEx15.LabelText = "unsupported";
            lableTextEx15.LeftPadding = 5;
            lableTextEx15.Parent = null;
            lableTextEx15.ShadowColor = System.Drawing.Color.Black;
            lableTextEx15.ShowShadow = false;
            lableTextEx15.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx15.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx15.TextTop = 0;
            lableTextEx15.TopPadding = 0;
            this.labelSpreadSheets.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx14,
            lableTextEx15});
            this.labelSpreadSheets.LineColor1 = System.Drawing.Color.White;
            this.labelSpreadSheets.LineColor2 = System.Drawing.Color.Black;
            this.labelSpreadSheets.LinePosition = new System.Drawing.Point(0, 0);
            this.labelSpreadSheets.LineThickness = 1;
            this.labelSpreadSheets.Location = new System.Drawing.Point(282, 229);
            this.labelSpreadSheets.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelSpreadSheets.Name = "labelSpreadSheets";
            this.labelSpreadSheets.Percentage = 0;
            this.labelSpreadSheets.ShadowColor = System.Drawing.Color.Black;
            this.labelSpreadSheets.ShadowLeft = 1;
            this.labelSpreadSheets.ShadowTop = 1;
            this.labelSpreadSheets.ShowLine = false;
            this.labelSpreadSheets.ShowShadow = false;
            this.labelSpreadSheets.Size = new System.Drawing.Size(203, 17);
            this.labelSpreadSheets.TabIndex = 41;
            this.labelSpreadSheets.Tag = "off";
            this.labelSpreadSheets.TextLeft = 0;
            this.labelSpreadSheets.TextLeftOnRectangle = 1;
            this.labelSpreadSheets.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelSpreadSheets.TextTop = 0;
            this.labelSpreadSheets.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // labelDocuments
            // 
            this.labelDocuments.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelDocuments.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelDocuments.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelDocuments.AutoHeight = 14;
            this.labelDocuments.AutoScrollParent = false;
            this.labelDocuments.AutoWidth = false;
            this.labelDocuments.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelDocuments.EnableHyphen = false;
            this.labelDocuments.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelDocuments.FormatText = "";
            this.labelDocuments.IsField = false;
            this.labelDocuments.IsLink = false;
            this.labelDocuments.IsProgressBar = false;
            this.labelDocuments.LabelText = "default";
            lableTextEx16.LabelText = "Documents:";
            lableTextEx16.LeftPadding = 0;
            lableTextEx16.Parent = null;
            lableTextEx16.ShadowColor = System.Drawing.Color.Black;
            lableTextEx16.ShowShadow = false;
            lableTextEx16.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx16.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx16.TextTop = 0;
            lableTextEx16.TopPadding = 0;
            lableTextEx17.LabelText = "unsupported";
            lableTextEx17.LeftPadding = 5;
            lableTextEx17.Parent = null;
            lableTextEx17.ShadowColor = System.Drawing.Color.Black;
            lableTextEx17.ShowShadow = false;
            lableTextEx17.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx17.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx17.TextTop = 0;
            lableTextEx17.TopPadding = 0;
            this.labelDocuments.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx16,
            lableTextEx17});
            this.labelDocuments.LineColor1 = System.Drawing.Color.White;
            this.labelDocuments.LineColor2 = System.Drawing.Color.Black;
            this.labelDocuments.LinePosition = new System.Drawing.Point(0, 0);
            this.labelDocuments.LineThickness = 1;
            this.labelDocuments.Location = new System.Drawing.Point(282, 206);
            this.labelDocuments.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelDocuments.Name = "labelDocuments";
            this.labelDocuments.Percentage = 0;
            this.labelDocuments.ShadowColor = System.Drawing.Color.Black;
            this.labelDocuments.ShadowLeft = 1;
            this.labelDocuments.ShadowTop = 1;
            this.labelDocuments.ShowLine = false;
            this.labelDocuments.ShowShadow = false;
            this.labelDocuments.Size = new System.Drawing.Size(203, 17);
            this.labelDocuments.TabIndex = 40;
            this.labelDocuments.Tag = "off";
            this.labelDocuments.TextLeft = 0;
            this.labelDocuments.TextLeftOnRectangle = 1;
            this.labelDocuments.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelDocuments.TextTop = 0;
            this.labelDocuments.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // shapeControl3
            // 
            this.shapeControl3.AutoHeight = 30;
            this.shapeControl3.AutoWidth = false;
            this.shapeControl3.BorderColor = System.Drawing.Color.DimGray;
            this.shapeControl3.FillColor = System.Drawing.Color.White;
            this.shapeControl3.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            this.shapeControl3.IsActive = false;
            this.shapeControl3.IsAscending = true;
            this.shapeControl3.IsAscendingBackgroundImage = null;
            this.shapeControl3.IsClickEnabled = false;
            this.shapeControl3.IsDescendingBackgroundImage = null;
            this.shapeControl3.IsSelected = false;
            this.shapeControl3.LabelText = "";
            this.shapeControl3.LeftPadding = 0;
            this.shapeControl3.Location = new System.Drawing.Point(272, 195);
            this.shapeControl3.Name = "shapeControl3";
            this.shapeControl3.NeutralBackgroundImage = null;
            this.shapeControl3.Radius = 5;
            this.shapeControl3.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl3.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl3.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl3.ShadowSize = 2;
            this.shapeControl3.ShowBorder = true;
            this.shapeControl3.ShowShadow = false;
            this.shapeControl3.ShowShadowBorder = false;
            this.shapeControl3.ShowSortingArrow = false;
            this.shapeControl3.ShowTextShadow = false;
            this.shapeControl3.Size = new System.Drawing.Size(220, 83);
            this.shapeControl3.SortingEnabled = false;
            this.shapeControl3.TabIndex = 39;
            this.shapeControl3.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl3.TextShadowSize = 1;
            // 
            // progressControl1
            // 
            this.progressControl1.BackColor = System.Drawing.Color.LightGray;
            this.progressControl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("progressControl1.BackgroundImage")));
            this.progressControl1.Location = new System.Drawing.Point(44, 81);
            this.progressControl1.Name = "progressControl1";
            this.progressControl1.PositionText = "";
            this.progressControl1.PositionValue = 0;
            this.progressControl1.ProgressMaxValue = 100;
            this.progressControl1.ProgressText = "";
            this.progressControl1.Size = new System.Drawing.Size(438, 20);
            this.progressControl1.TabIndex = 34;
            // 
            // labelStorageUsage
            // 
            this.labelStorageUsage.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.labelStorageUsage.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.labelStorageUsage.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.labelStorageUsage.AutoHeight = 16;
            this.labelStorageUsage.AutoScrollParent = false;
            this.labelStorageUsage.AutoWidth = false;
            this.labelStorageUsage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.labelStorageUsage.EnableHyphen = false;
            this.labelStorageUsage.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelStorageUsage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelStorageUsage.FormatText = "";
            this.labelStorageUsage.IsField = false;
            this.labelStorageUsage.IsLink = false;
            this.labelStorageUsage.IsProgressBar = false;
            this.labelStorageUsage.LabelText = "default";
            lableTextEx18.LabelText = "You are currently using {0} ({1}%) of your {2}";
            lableTextEx18.LeftPadding = 0;
            lableTextEx18.Parent = null;
            lableTextEx18.ShadowColor = System.Drawing.Color.Black;
            lableTextEx18.ShowShadow = false;
            lableTextEx18.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx18.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx18.TextTop = 0;
            lableTextEx18.TopPadding = 0;
            this.labelStorageUsage.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx18});
            this.labelStorageUsage.LineColor1 = System.Drawing.Color.White;
            this.labelStorageUsage.LineColor2 = System.Drawing.Color.Black;
            this.labelStorageUsage.LinePosition = new System.Drawing.Point(0, 0);
            this.labelStorageUsage.LineThickness = 1;
            this.labelStorageUsage.Location = new System.Drawing.Point(42, 108);
            this.labelStorageUsage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelStorageUsage.Name = "labelStorageUsage";
            this.labelStorageUsage.Percentage = 0;
            this.labelStorageUsage.ShadowColor = System.Drawing.Color.Black;
            this.labelStorageUsage.ShadowLeft = 1;
            this.labelStorageUsage.ShadowTop = 1;
            this.labelStorageUsage.ShowLine = false;
            this.labelStorageUsage.ShowShadow = false;
            this.labelStorageUsage.Size = new System.Drawing.Size(444, 17);
            this.labelStorageUsage.TabIndex = 18;
            this.labelStorageUsage.Tag = "off";
            this.labelStorageUsage.TextLeft = 0;
            this.labelStorageUsage.TextLeftOnRectangle = 1;
            this.labelStorageUsage.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.labelStorageUsage.TextTop = 0;
            this.labelStorageUsage.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // shapeControl1
            // 
            this.shapeControl1.AutoHeight = 30;
            this.shapeControl1.AutoWidth = false;
            this.shapeControl1.BorderColor = System.Drawing.Color.DimGray;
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
            this.shapeControl1.Location = new System.Drawing.Point(34, 73);
            this.shapeControl1.Name = "shapeControl1";
            this.shapeControl1.NeutralBackgroundImage = null;
            this.shapeControl1.Radius = 5;
            this.shapeControl1.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl1.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl1.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl1.ShadowSize = 2;
            this.shapeControl1.ShowBorder = true;
            this.shapeControl1.ShowShadow = false;
            this.shapeControl1.ShowShadowBorder = false;
            this.shapeControl1.ShowSortingArrow = false;
            this.shapeControl1.ShowTextShadow = false;
            this.shapeControl1.Size = new System.Drawing.Size(458, 61);
            this.shapeControl1.SortingEnabled = false;
            this.shapeControl1.TabIndex = 1;
            this.shapeControl1.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl1.TextShadowSize = 1;
            // 
            // lblUploadAnyFile
            // 
            this.lblUploadAnyFile.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.lblUploadAnyFile.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.lblUploadAnyFile.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.lblUploadAnyFile.AutoHeight = 14;
            this.lblUploadAnyFile.AutoScrollParent = false;
            this.lblUploadAnyFile.AutoWidth = false;
            this.lblUploadAnyFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.lblUploadAnyFile.EnableHyphen = false;
            this.lblUploadAnyFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblUploadAnyFile.FormatText = "";
            this.lblUploadAnyFile.IsField = false;
            this.lblUploadAnyFile.IsLink = false;
            this.lblUploadAnyFile.IsProgressBar = false;
            this.lblUploadAnyFile.LabelText = "default";
            lableTextEx19.LabelText = "Account Enabled to Upload Any File:";
            lableTextEx19.LeftPadding = 0;
            lableTextEx19.Parent = null;
            lableTextEx19.ShadowColor = System.Drawing.Color.Black;
            lableTextEx19.ShowShadow = false;
            lableTextEx19.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx19.TextFont = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx19.TextTop = 0;
            lableTextEx19.TopPadding = 0;
            lableTextEx20.LabelText = "YES";
            lableTextEx20.LeftPadding = 20;
            lableTextEx20.Parent = null;
            lableTextEx20.ShadowColor = System.Drawing.Color.Black;
            lableTextEx20.ShowShadow = false;
            lableTextEx20.TextColor = System.Drawing.Color.ForestGreen;
            lableTextEx20.TextFont = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx20.TextTop = 0;
            lableTextEx20.TopPadding = 0;
            this.lblUploadAnyFile.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx19,
            lableTextEx20});
            this.lblUploadAnyFile.LineColor1 = System.Drawing.Color.White;
            this.lblUploadAnyFile.LineColor2 = System.Drawing.Color.Black;
            this.lblUploadAnyFile.LinePosition = new System.Drawing.Point(0, 0);
            this.lblUploadAnyFile.LineThickness = 1;
            this.lblUploadAnyFile.Location = new System.Drawing.Point(42, 141);
            this.lblUploadAnyFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblUploadAnyFile.Name = "lblUploadAnyFile";
            this.lblUploadAnyFile.Percentage = 0;
            this.lblUploadAnyFile.ShadowColor = System.Drawing.Color.Black;
            this.lblUploadAnyFile.ShadowLeft = 1;
            this.lblUploadAnyFile.ShadowTop = 1;
            this.lblUploadAnyFile.ShowLine = false;
            this.lblUploadAnyFile.ShowShadow = false;
            this.lblUploadAnyFile.Size = new System.Drawing.Size(286, 23);
            this.lblUploadAnyFile.TabIndex = 16;
            this.lblUploadAnyFile.Tag = "off";
            this.lblUploadAnyFile.TextLeft = 0;
            this.lblUploadAnyFile.TextLeftOnRectangle = 1;
            this.lblUploadAnyFile.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.lblUploadAnyFile.TextTop = 0;
            this.lblUploadAnyFile.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // mEmailLabel
            // 
            this.mEmailLabel.AlignmentHorizantal = System.Drawing.StringAlignment.Far;
            this.mEmailLabel.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.mEmailLabel.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.mEmailLabel.AutoHeight = 14;
            this.mEmailLabel.AutoScrollParent = false;
            this.mEmailLabel.AutoWidth = false;
            this.mEmailLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.mEmailLabel.EnableHyphen = true;
            this.mEmailLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mEmailLabel.FormatText = "";
            this.mEmailLabel.IsField = false;
            this.mEmailLabel.IsLink = false;
            this.mEmailLabel.IsProgressBar = false;
            this.mEmailLabel.LabelText = "default";
            lableTextEx21.LabelText = "testuser@company.example";
            lableTextEx21.LeftPadding = 0;
            lableTextEx21.Parent = null;
            lableTextEx21.ShadowColor = System.Drawing.Color.Black;
            lableTextEx21.ShowShadow = false;
            lableTextEx21.TextColor = System.Drawing.SystemColors.ControlText;
            lableTextEx21.TextFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx21.TextTop = 0;
            lableTextEx21.TopPadding = 0;
            this.mEmailLabel.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx21});
            this.mEmailLabel.LineColor1 = System.Drawing.Color.White;
            this.mEmailLabel.LineColor2 = System.Drawing.Color.Black;
            this.mEmailLabel.LinePosition = new System.Drawing.Point(0, 0);
            this.mEmailLabel.LineThickness = 1;
            this.mEmailLabel.Location = new System.Drawing.Point(188, 18);
            this.mEmailLabel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.mEmailLabel.Name = "mEmailLabel";
            this.mEmailLabel.Percentage = 0;
            this.mEmailLabel.ShadowColor = System.Drawing.Color.Black;
            this.mEmailLabel.ShadowLeft = 1;
            this.mEmailLabel.ShadowTop = 1;
            this.mEmailLabel.ShowLine = false;
            this.mEmailLabel.ShowShadow = false;
            this.mEmailLabel.Size = new System.Drawing.Size(296, 18);
            this.mEmailLabel.TabIndex = 22;
            this.mEmailLabel.Tag = "off";
            this.mEmailLabel.TextLeft = 0;
            this.mEmailLabel.TextLeftOnRectangle = 1;
            this.mEmailLabel.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.mEmailLabel.TextTop = 0;
            this.mEmailLabel.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel2
            // 
            this.embosedLabel2.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel2.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Line;
            this.embosedLabel2.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel2.AutoHeight = 19;
            this.embosedLabel2.AutoScrollParent = false;
            this.embosedLabel2.AutoWidth = false;
            this.embosedLabel2.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel2.EnableHyphen = false;
            this.embosedLabel2.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.embosedLabel2.FormatText = "";
            this.embosedLabel2.IsField = false;
            this.embosedLabel2.IsLink = false;
            this.embosedLabel2.IsProgressBar = false;
            this.embosedLabel2.LabelText = "My Account";
            this.embosedLabel2.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel2.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel2.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel2.LineThickness = 1;
            this.embosedLabel2.Location = new System.Drawing.Point(42, 17);
            this.embosedLabel2.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.embosedLabel2.Name = "embosedLabel2";
            this.embosedLabel2.Percentage = 0;
            this.embosedLabel2.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel2.ShadowLeft = 1;
            this.embosedLabel2.ShadowTop = 1;
            this.embosedLabel2.ShowLine = false;
            this.embosedLabel2.ShowShadow = false;
            this.embosedLabel2.Size = new System.Drawing.Size(128, 21);
            this.embosedLabel2.TabIndex = 17;
            this.embosedLabel2.TabStop = false;
            this.embosedLabel2.Tag = "off";
            this.embosedLabel2.TextLeft = 0;
            this.embosedLabel2.TextLeftOnRectangle = 10;
            this.embosedLabel2.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel2.TextTop = 0;
            this.embosedLabel2.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // AccountDetailsForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.ClientSize = new System.Drawing.Size(519, 446);
            this.Controls.Add(this.embosedLabel5);
            this.Controls.Add(this.embosedLabel4);
            this.Controls.Add(this.embosedLabel3);
            this.Controls.Add(this.embosedLabel1);
            this.Controls.Add(this.labelGeneric);
            this.Controls.Add(this.labelAudio);
            this.Controls.Add(this.labelPDF);
            this.Controls.Add(this.shapeControl4);
            this.Controls.Add(this.labelExpirationDate);
            this.Controls.Add(this.linkLabelRenewInstructions);
            this.Controls.Add(this.labelAccountStatus);
            this.Controls.Add(this.shapeControl2);
            this.Controls.Add(this.labelPresentations);
            this.Controls.Add(this.labelSpreadSheets);
            this.Controls.Add(this.labelDocuments);
            this.Controls.Add(this.shapeControl3);
            this.Controls.Add(this.progressControl1);
            this.Controls.Add(this.labelStorageUsage);
            this.Controls.Add(this.shapeControl1);
            this.Controls.Add(this.lblUploadAnyFile);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mEmailLabel);
            this.Controls.Add(this.embosedLabel2);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccountDetailsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Account";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
