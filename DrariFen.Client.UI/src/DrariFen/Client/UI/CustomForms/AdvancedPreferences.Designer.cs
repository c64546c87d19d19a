namespace DrariFen.Client.UI.CustomForms
{
    partial class AdvancedPreferences
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedPreferences));
            this.useAppDataLocation = new System.Windows.Forms.CheckBox();
            this.BrowseLocation = new System.Windows.Forms.Button();
            this.mButtonOk = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.embosedLabel3 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel2 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel1 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.generalSetupEmbosedLabel = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // useAppDataLocation
            // 
            this.useAppDataLocation.AutoSize = true;
            this.useAppDataLocation.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.useAppDataLocation.Location = new System.Drawing.Point(36, 51);
            this.useAppDataLocation.Name = "useAppDataLocation";
            this.useAppDataLocation.Size = new System.Drawing.Size(15, 14);
            this.useAppDataLocation.TabIndex = 45;
            this.useAppDataLocation.UseVisualStyleBackColor = true;
            this.useAppDataLocation.MouseClick += new System.Windows.Forms.MouseEventHandler(this.useAppDataLocation_MouseClick);
            // 
            // BrowseLocation
            // 
            this.BrowseLocation.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BrowseLocation.Location = new System.Drawing.Point(36, 77);
            this.BrowseLocation.Name = "BrowseLocation";
            this.BrowseLocation.Size = new System.Drawing.Size(88, 23);
            this.BrowseLocation.TabIndex = 47;
            this.BrowseLocation.Text = "Browse...";
            this.BrowseLocation.UseVisualStyleBackColor = true;
            this.BrowseLocation.Click += new System.EventHandler(this.BrowseLocation_Click);
            // 
            // mButtonOk
            // 
            this.mButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonOk.BackColor = System.Drawing.SystemColors.Control;
            this.mButtonOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mButtonOk.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(238)));
            this.mButtonOk.Location = new System.Drawing.Point(346, 10);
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
            this.panel1.Location = new System.Drawing.Point(0, 232);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(456, 50);
            this.panel1.TabIndex = 50;
            // 
            // embosedLabel3
            // 
            this.embosedLabel3.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel3.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel3.AlignmentVertical = System.Drawing.StringAlignment.Near;
            this.embosedLabel3.AutoHeight = 56;
            this.embosedLabel3.AutoScrollParent = false;
            this.embosedLabel3.AutoWidth = true;
            this.embosedLabel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.embosedLabel3.EnableHyphen = false;
            this.embosedLabel3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel3.FormatText = "";
            this.embosedLabel3.IsField = false;
            this.embosedLabel3.IsLink = false;
            this.embosedLabel3.IsProgressBar = false;
            this.embosedLabel3.LabelText = resources.GetString("embosedLabel3.LabelText");
            this.embosedLabel3.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel3.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel3.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel3.LineThickness = 1;
            this.embosedLabel3.Location = new System.Drawing.Point(30, 142);
            this.embosedLabel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel3.Name = "embosedLabel3";
            this.embosedLabel3.Percentage = 0;
            this.embosedLabel3.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel3.ShadowLeft = 1;
            this.embosedLabel3.ShadowTop = 1;
            this.embosedLabel3.ShowLine = false;
            this.embosedLabel3.ShowShadow = false;
            this.embosedLabel3.Size = new System.Drawing.Size(390, 68);
            this.embosedLabel3.TabIndex = 49;
            this.embosedLabel3.Tag = "off";
            this.embosedLabel3.TextLeft = 0;
            this.embosedLabel3.TextLeftOnRectangle = 1;
            this.embosedLabel3.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel3.TextTop = 0;
            this.embosedLabel3.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel2
            // 
            this.embosedLabel2.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel2.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel2.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel2.AutoHeight = 23;
            this.embosedLabel2.AutoScrollParent = false;
            this.embosedLabel2.AutoWidth = false;
            this.embosedLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.embosedLabel2.EnableHyphen = false;
            this.embosedLabel2.Font = new System.Drawing.Font("Arial", 14.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.embosedLabel2.FormatText = "";
            this.embosedLabel2.IsField = false;
            this.embosedLabel2.IsLink = false;
            this.embosedLabel2.IsProgressBar = false;
            this.embosedLabel2.LabelText = "NOTICE";
            this.embosedLabel2.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel2.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel2.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel2.LineThickness = 1;
            this.embosedLabel2.Location = new System.Drawing.Point(30, 118);
            this.embosedLabel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel2.Name = "embosedLabel2";
            this.embosedLabel2.Percentage = 0;
            this.embosedLabel2.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel2.ShadowLeft = 1;
            this.embosedLabel2.ShadowTop = 1;
            this.embosedLabel2.ShowLine = false;
            this.embosedLabel2.ShowShadow = false;
            this.embosedLabel2.Size = new System.Drawing.Size(302, 18);
            this.embosedLabel2.TabIndex = 48;
            this.embosedLabel2.Tag = "off";
            this.embosedLabel2.TextLeft = 0;
            this.embosedLabel2.TextLeftOnRectangle = 1;
            this.embosedLabel2.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel2.TextTop = 0;
            this.embosedLabel2.TrimType = System.Drawing.StringTrimming.Character;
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
            this.embosedLabel1.LabelText = "Use the Windows default location to store downloaded files";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(58, 48);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(344, 16);
            this.embosedLabel1.TabIndex = 46;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 1;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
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
            this.generalSetupEmbosedLabel.LabelText = "Advanced Preferences";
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
            this.generalSetupEmbosedLabel.TabIndex = 35;
            this.generalSetupEmbosedLabel.Tag = "off";
            this.generalSetupEmbosedLabel.TextLeft = 0;
            this.generalSetupEmbosedLabel.TextLeftOnRectangle = 1;
            this.generalSetupEmbosedLabel.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.generalSetupEmbosedLabel.TextTop = 0;
            this.generalSetupEmbosedLabel.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // AdvancedPreferences
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.ClientSize = new System.Drawing.Size(456, 282);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.embosedLabel3);
            this.Controls.Add(this.embosedLabel2);
            this.Controls.Add(this.BrowseLocation);
            this.Controls.Add(this.embosedLabel1);
            this.Controls.Add(this.useAppDataLocation);
            this.Controls.Add(this.generalSetupEmbosedLabel);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedPreferences";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Preferences";
            this.Load += new System.EventHandler(this.AdvancedPreferences_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DrariFen.Client.UI.UserControls.EmbosedLabel generalSetupEmbosedLabel;
        private System.Windows.Forms.CheckBox useAppDataLocation;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel1;
        private System.Windows.Forms.Button BrowseLocation;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel2;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel3;
        private System.Windows.Forms.Button mButtonOk;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowseDialog;
    }
}
