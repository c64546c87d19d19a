namespace DrariFen.Client.UI.UserControls
{
    partial class ContactInfoCtrl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictPermission = new System.Windows.Forms.PictureBox();
            this.pictUserAvatar = new System.Windows.Forms.PictureBox();
            this.embosedLabel1 = new EmbosedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictPermission)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictUserAvatar)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(190, 1);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(190, 1);
            this.panel2.TabIndex = 1;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 3000;
            this.toolTip1.BackColor = System.Drawing.Color.Gainsboro;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 100;
            // 
            // pictPermission
            // 
            this.pictPermission.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictPermission.Location = new System.Drawing.Point(24, 1);
            this.pictPermission.Name = "pictPermission";
            this.pictPermission.Size = new System.Drawing.Size(24, 22);
            this.pictPermission.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictPermission.TabIndex = 18;
            this.pictPermission.TabStop = false;
            this.pictPermission.Click += new System.EventHandler(this.ContactInfoCtrl_Click);
            // 
            // pictUserAvatar
            // 
            this.pictUserAvatar.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictUserAvatar.Location = new System.Drawing.Point(0, 1);
            this.pictUserAvatar.Name = "pictUserAvatar";
            this.pictUserAvatar.Padding = new System.Windows.Forms.Padding(2);
            this.pictUserAvatar.Size = new System.Drawing.Size(24, 22);
            this.pictUserAvatar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictUserAvatar.TabIndex = 17;
            this.pictUserAvatar.TabStop = false;
            this.pictUserAvatar.Click += new System.EventHandler(this.ContactInfoCtrl_Click);
            // 
            // embosedLabel1
            // 
            this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel1.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel1.AutoHeight = 14;
            this.embosedLabel1.AutoScrollParent = false;
            this.embosedLabel1.AutoWidth = false;
            this.embosedLabel1.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.embosedLabel1.EnableHyphen = true;
            this.embosedLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsLink = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = "Default Sample Text";
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(48, 1);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 1;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(142, 22);
            this.embosedLabel1.TabIndex = 19;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 0;
            this.embosedLabel1.TextLeftOnRectangle = 1;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel1.TextTop = 0;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.EllipsisCharacter;
            this.embosedLabel1.Click += new System.EventHandler(this.ContactInfoCtrl_Click);
            // 
            // ContactInfoCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(246, 249, 254);
            this.Controls.Add(this.embosedLabel1);
            this.Controls.Add(this.pictPermission);
            this.Controls.Add(this.pictUserAvatar);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ContactInfoCtrl";
            this.Size = new System.Drawing.Size(190, 24);
            this.Click += new System.EventHandler(this.ContactInfoCtrl_Click);
            this.Leave += new System.EventHandler(this.ContactInfoCtrl_Leave);
            this.Enter += new System.EventHandler(this.ContactInfoCtrl_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.pictPermission)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictUserAvatar)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private EmbosedLabel embosedLabel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pictPermission;
        private System.Windows.Forms.PictureBox pictUserAvatar;
    }
}
