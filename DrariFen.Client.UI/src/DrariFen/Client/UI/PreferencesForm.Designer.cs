namespace DrariFen.Client.UI
{
    partial class PreferencesForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.mButtonOk = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.showDragAndDropCheckBox = new System.Windows.Forms.CheckBox();
            this.downloadComboBox = new System.Windows.Forms.ComboBox();
            this.mGDriveEnableLink = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.GDriveEnabler = new System.Windows.Forms.Button();
            this.showDragAndDropZoneEmbosedLabel = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.generalSetupEmbosedLabel = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.sendStatsCheckBox = new System.Windows.Forms.CheckBox();
            this.embosedLabel1 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel2 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.keepMeInformedCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mButtonOk
            // 
            this.mButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonOk.BackColor = System.Drawing.SystemColors.Control;
            this.mButtonOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mButtonOk.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.mButtonOk.Location = new System.Drawing.Point(339, 10);
            this.mButtonOk.Name = "mButtonOk";
            this.mButtonOk.Size = new System.Drawing.Size(100, 30);
            this.mButtonOk.TabIndex = 31;
            this.mButtonOk.Text = "OK";
            this.mButtonOk.UseVisualStyleBackColor = true;
            this.mButtonOk.Click += new System.EventHandler(this.mButtonOk_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel1.Controls.Add(this.mButtonOk);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 255);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(449, 50);
            this.panel1.TabIndex = 32;
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 252);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(449, 3);
            this.groupBox1.TabIndex = 33;
            this.groupBox1.TabStop = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.linkLabel1.LinkColor = System.Drawing.Color.SteelBlue;
            this.linkLabel1.Location = new System.Drawing.Point(286, 131);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(74, 15);
            this.linkLabel1.TabIndex = 36;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "What\'s this?";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // showDragAndDropCheckBox
            // 
            this.showDragAndDropCheckBox.AutoSize = true;
            this.showDragAndDropCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.showDragAndDropCheckBox.Location = new System.Drawing.Point(36, 96);
            this.showDragAndDropCheckBox.Name = "showDragAndDropCheckBox";
            this.showDragAndDropCheckBox.Size = new System.Drawing.Size(15, 14);
            this.showDragAndDropCheckBox.TabIndex = 37;
            this.showDragAndDropCheckBox.UseVisualStyleBackColor = true;
            // 
            // downloadComboBox
            // 
            this.downloadComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.downloadComboBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.downloadComboBox.FormattingEnabled = true;
            this.downloadComboBox.Items.AddRange(new object[] {
            "None - Download when opened",
            "Download the 5 latest documents",
            "Download the 10 latest documents",
            "Download the 25 latest documents",
            "Download All"});
            this.downloadComboBox.Location = new System.Drawing.Point(36, 123);
            this.downloadComboBox.Name = "downloadComboBox";
            this.downloadComboBox.Size = new System.Drawing.Size(243, 23);
            this.downloadComboBox.TabIndex = 38;
            this.downloadComboBox.SelectedIndexChanged += new System.EventHandler(this.downloadComboBox_SelectedIndexChanged);
            // 
            // mGDriveEnableLink
            // 
            this.mGDriveEnableLink.AutoSize = true;
            this.mGDriveEnableLink.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mGDriveEnableLink.LinkColor = System.Drawing.Color.SteelBlue;
            this.mGDriveEnableLink.Location = new System.Drawing.Point(286, 208);
            this.mGDriveEnableLink.Name = "mGDriveEnableLink";
            this.mGDriveEnableLink.Size = new System.Drawing.Size(74, 15);
            this.mGDriveEnableLink.TabIndex = 40;
            this.mGDriveEnableLink.TabStop = true;
            this.mGDriveEnableLink.Text = "What\'s this?";
            this.mGDriveEnableLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mGDriveEnableLink_LinkClicked);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.Location = new System.Drawing.Point(33, 152);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 34);
            this.label1.TabIndex = 41;
            this.label1.Text = "Please select the number of documents you want to keep up to date.";
            // 
            // GDriveEnabler
            // 
            this.GDriveEnabler.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.GDriveEnabler.Location = new System.Drawing.Point(36, 200);
            this.GDriveEnabler.Name = "GDriveEnabler";
            this.GDriveEnabler.Size = new System.Drawing.Size(243, 23);
            this.GDriveEnabler.TabIndex = 43;
            this.GDriveEnabler.Text = "Enable GDrive in Windows Explorer";
            this.GDriveEnabler.UseVisualStyleBackColor = true;
            this.GDriveEnabler.Click += new System.EventHandler(this.GDriveEnabler_Click);
            // 
            // showDragAndDropZoneEmbosedLabel
            // 
            this.showDragAndDropZoneEmbosedLabel.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.showDragAndDropZoneEmbosedLabel.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.showDragAndDropZoneEmbosedLabel.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.showDragAndDropZoneEmbosedLabel.AutoHeight = 14;
            this.showDragAndDropZoneEmbosedLabel.AutoScrollParent = false;
            this.showDragAndDropZoneEmbosedLabel.AutoWidth = false;
            this.showDragAndDropZoneEmbosedLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.showDragAndDropZoneEmbosedLabel.EnableHyphen = false;
            this.showDragAndDropZoneEmbosedLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.showDragAndDropZoneEmbosedLabel.FormatText = "";
            this.showDragAndDropZoneEmbosedLabel.IsField = false;
            this.showDragAndDropZoneEmbosedLabel.IsLink = false;
            this.showDragAndDropZoneEmbosedLabel.IsProgressBar = false;
            this.showDragAndDropZoneEmbosedLabel.LabelText = "Show drag-and-drop zone";
            this.showDragAndDropZoneEmbosedLabel.LineColor1 = System.Drawing.Color.White;
            this.showDragAndDropZoneEmbosedLabel.LineColor2 = System.Drawing.Color.Black;
            this.showDragAndDropZoneEmbosedLabel.LinePosition = new System.Drawing.Point(0, 0);
            this.showDragAndDropZoneEmbosedLabel.LineThickness = 1;
            this.showDragAndDropZoneEmbosedLabel.Location = new System.Drawing.Point(58, 94);
            this.showDragAndDropZoneEmbosedLabel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.showDragAndDropZoneEmbosedLabel.Name = "showDragAndDropZoneEmbosedLabel";
            this.showDragAndDropZoneEmbosedLabel.Percentage = 0;
            this.showDragAndDropZoneEmbosedLabel.ShadowColor = System.Drawing.Color.Black;
            this.showDragAndDropZoneEmbosedLabel.ShadowLeft = 1;
            this.showDragAndDropZoneEmbosedLabel.ShadowTop = 1;
            this.showDragAndDropZoneEmbosedLabel.ShowLine = false;
            this.showDragAndDropZoneEmbosedLabel.ShowShadow = false;
            this.showDragAndDropZoneEmbosedLabel.Size = new System.Drawing.Size(160, 16);
            this.showDragAndDropZoneEmbosedLabel.TabIndex = 35;
            this.showDragAndDropZoneEmbosedLabel.Tag = "off";
            this.showDragAndDropZoneEmbosedLabel.TextLeft = 0;
            this.showDragAndDropZoneEmbosedLabel.TextLeftOnRectangle = 1;
            this.showDragAndDropZoneEmbosedLabel.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.showDragAndDropZoneEmbosedLabel.TextTop = 0;
            this.showDragAndDropZoneEmbosedLabel.TrimType = System.Drawing.StringTrimming.Character;
            this.showDragAndDropZoneEmbosedLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.showDragAndDropZoneEmbosedLabel_MouseClick);
            // 
            // generalSetupEmbosedLabel
            // 
            this.generalSetupEmbosedLabel.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.generalSetupEmbosedLabel.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.generalSetupEmbosedLabel.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.generalSetupEmbosedLabel.AutoHeight = 19;
            this.generalSetupEmbosedLabel.AutoScrollParent = false;
            this.generalSetupEmbosedLabel.AutoWidth = false;
            this.generalSetupEmbosedLabel.BackColor = System.Drawing.Color.Transparent;
            this.generalSetupEmbosedLabel.EnableHyphen = false;
            this.generalSetupEmbosedLabel.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.generalSetupEmbosedLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.generalSetupEmbosedLabel.FormatText = "";
            this.generalSetupEmbosedLabel.IsField = false;
            this.generalSetupEmbosedLabel.IsLink = false;
            this.generalSetupEmbosedLabel.IsProgressBar = false;
            this.generalSetupEmbosedLabel.LabelText = "Preferences";
            this.generalSetupEmbosedLabel.LineColor1 = System.Drawing.Color.White;
            this.generalSetupEmbosedLabel.LineColor2 = System.Drawing.Color.Black;
            this.generalSetupEmbosedLabel.LinePosition = new System.Drawing.Point(0, 0);
            this.generalSetupEmbosedLabel.LineThickness = 1;
            this.generalSetupEmbosedLabel.Location = new System.Drawing.Point(30, 17);
            this.generalSetupEmbosedLabel.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.generalSetupEmbosedLabel.Name = "generalSetupEmbosedLabel";
            this.generalSetupEmbosedLabel.Percentage = 0;
            this.generalSetupEmbosedLabel.ShadowColor = System.Drawing.Color.Black;
            this.generalSetupEmbosedLabel.ShadowLeft = 1;
            this.generalSetupEmbosedLabel.ShadowTop = 1;
            this.generalSetupEmbosedLabel.ShowLine = false;
            this.generalSetupEmbosedLabel.ShowShadow = false;
            this.generalSetupEmbosedLabel.Size = new System.Drawing.Size(188, 19);
            this.generalSetupEmbosedLabel.TabIndex = 34;
            this.generalSetupEmbosedLabel.Tag = "off";
            this.generalSetupEmbosedLabel.TextLeft = 0;
            this.generalSetupEmbosedLabel.TextLeftOnRectangle = 1;
            this.generalSetupEmbosedLabel.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.generalSetupEmbosedLabel.TextTop = 0;
            this.generalSetupEmbosedLabel.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // sendStatsCheckBox
            // 
            this.sendStatsCheckBox.AutoSize = true;
            this.sendStatsCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.sendStatsCheckBox.Location = new System.Drawing.Point(36, 51);
            this.sendStatsCheckBox.Name = "sendStatsCheckBox";
            this.sendStatsCheckBox.Size = new System.Drawing.Size(15, 14);
            this.sendStatsCheckBox.TabIndex = 44;
            this.sendStatsCheckBox.UseVisualStyleBackColor = true;
            // 
            // embosedLabel1
            // 
            this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel1.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel1.AutoHeight = 14;
            this.embosedLabel1.AutoScrollParent = false;
            this.embosedLabel1.AutoWidth = false;
            this.embosedLabel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.embosedLabel1.EnableHyphen = false;
            this.embosedLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsLink = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = "Send anonymous usage statistics to Gartelix";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(58, 47);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(302, 16);
            this.embosedLabel1.TabIndex = 45;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 1;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel2
            // 
            this.embosedLabel2.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel2.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel2.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel2.AutoHeight = 14;
            this.embosedLabel2.AutoScrollParent = false;
            this.embosedLabel2.AutoWidth = false;
            this.embosedLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.embosedLabel2.EnableHyphen = false;
            this.embosedLabel2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel2.FormatText = "";
            this.embosedLabel2.IsField = false;
            this.embosedLabel2.IsLink = false;
            this.embosedLabel2.IsProgressBar = false;
            this.embosedLabel2.LabelText = "Keep me informed of Gartelix news and product information";
            this.embosedLabel2.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel2.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel2.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel2.LineThickness = 1;
            this.embosedLabel2.Location = new System.Drawing.Point(58, 70);
            this.embosedLabel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel2.Name = "embosedLabel2";
            this.embosedLabel2.Percentage = 0;
            this.embosedLabel2.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel2.ShadowLeft = 1;
            this.embosedLabel2.ShadowTop = 1;
            this.embosedLabel2.ShowLine = false;
            this.embosedLabel2.ShowShadow = false;
            this.embosedLabel2.Size = new System.Drawing.Size(381, 16);
            this.embosedLabel2.TabIndex = 47;
            this.embosedLabel2.Tag = "off";
            this.embosedLabel2.TextLeft = 0;
            this.embosedLabel2.TextLeftOnRectangle = 1;
            this.embosedLabel2.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel2.TextTop = 0;
            this.embosedLabel2.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // keepMeInformedCheckBox
            // 
            this.keepMeInformedCheckBox.AutoSize = true;
            this.keepMeInformedCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.keepMeInformedCheckBox.Location = new System.Drawing.Point(36, 74);
            this.keepMeInformedCheckBox.Name = "keepMeInformedCheckBox";
            this.keepMeInformedCheckBox.Size = new System.Drawing.Size(15, 14);
            this.keepMeInformedCheckBox.TabIndex = 46;
            this.keepMeInformedCheckBox.UseVisualStyleBackColor = true;
            // 
            // PreferencesForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.ClientSize = new System.Drawing.Size(449, 305);
            this.Controls.Add(this.embosedLabel2);
            this.Controls.Add(this.keepMeInformedCheckBox);
            this.Controls.Add(this.embosedLabel1);
            this.Controls.Add(this.sendStatsCheckBox);
            this.Controls.Add(this.GDriveEnabler);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mGDriveEnableLink);
            this.Controls.Add(this.downloadComboBox);
            this.Controls.Add(this.showDragAndDropCheckBox);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.showDragAndDropZoneEmbosedLabel);
            this.Controls.Add(this.generalSetupEmbosedLabel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preferences";
            this.Load += new System.EventHandler(this.PreferencesForm_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button mButtonOk;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private DrariFen.Client.UI.UserControls.EmbosedLabel generalSetupEmbosedLabel;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.CheckBox showDragAndDropCheckBox;
        private DrariFen.Client.UI.UserControls.EmbosedLabel showDragAndDropZoneEmbosedLabel;
        private System.Windows.Forms.ComboBox downloadComboBox;
        private System.Windows.Forms.LinkLabel mGDriveEnableLink;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button GDriveEnabler;
        private System.Windows.Forms.CheckBox sendStatsCheckBox;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel1;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel2;
        private System.Windows.Forms.CheckBox keepMeInformedCheckBox;
    }
}
