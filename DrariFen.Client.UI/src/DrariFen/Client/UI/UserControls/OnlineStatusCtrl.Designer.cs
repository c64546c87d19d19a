using System;
using System.Windows.Forms;
using System.Drawing;
using DrariFen.Utility;
using DrariFen.Client.UI;
namespace DrariFen.Client.UI.UserControls
{
    partial class OnlineStatusCtrl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip toolTip1;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel1;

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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.embosedLabel1 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = global::DrariFen.Client.UI.Resource.ServerOK;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 20);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.DoubleClick += new System.EventHandler(this.embosedLabel1_DoubleClick);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Connection Status";
            // 
            // embosedLabel1
            //
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx1 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx lableTextEx2 = new DrariFen.Client.UI.UserControls.LableTextEx();
            this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel1.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel1.AutoHeight = 16;
            this.embosedLabel1.AutoScrollParent = false;
            this.embosedLabel1.AutoWidth = false;
            this.embosedLabel1.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.embosedLabel1.EnableHyphen = false;
            this.embosedLabel1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.embosedLabel1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.embosedLabel1.FormatText = "";
            this.embosedLabel1.IsField = false;
            this.embosedLabel1.IsProgressBar = false;
            this.embosedLabel1.LabelText = " ";
            lableTextEx1.LabelText = "Connected";
            lableTextEx1.LeftPadding = 0;
            lableTextEx1.Parent = null;
            lableTextEx1.ShadowColor = System.Drawing.Color.Black;
            lableTextEx1.ShowShadow = false;
            lableTextEx1.TextColor = System.Drawing.Color.WhiteSmoke;
            lableTextEx1.TextFont = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            lableTextEx1.TextTop = 0;
            lableTextEx1.TopPadding = 0;
            lableTextEx2.LabelText = "";
            lableTextEx2.LeftPadding = 0;
            lableTextEx2.Parent = null;
            lableTextEx2.ShadowColor = System.Drawing.Color.Black;
            lableTextEx2.ShowShadow = false;
            lableTextEx2.TextColor = System.Drawing.Color.WhiteSmoke;
            lableTextEx2.TextFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            lableTextEx2.TextTop = 0;
            lableTextEx2.TopPadding = 0;
            this.embosedLabel1.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx1,
            lableTextEx2});
            this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel1.LineThickness = 1;
            this.embosedLabel1.Location = new System.Drawing.Point(23, 0);
            this.embosedLabel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel1.Name = "embosedLabel1";
            this.embosedLabel1.Percentage = 0;
            this.embosedLabel1.ShadowColor = System.Drawing.Color.White;
            this.embosedLabel1.ShadowLeft = 1;
            this.embosedLabel1.ShadowTop = 3;
            this.embosedLabel1.ShowLine = false;
            this.embosedLabel1.ShowShadow = false;
            this.embosedLabel1.Size = new System.Drawing.Size(145, 20);
            this.embosedLabel1.TabIndex = 2;
            this.embosedLabel1.Tag = "off";
            this.embosedLabel1.TextLeft = 1;
            this.embosedLabel1.TextLeftOnRectangle = 1;
            this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel1.TextTop = 2;
            this.embosedLabel1.TrimType = System.Drawing.StringTrimming.Character;
            this.embosedLabel1.DoubleClick += new System.EventHandler(this.embosedLabel1_DoubleClick);
            // 
            // OnlineStatusCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.embosedLabel1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "OnlineStatusCtrl";
            this.Size = new System.Drawing.Size(168, 20);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        public bool IsConnected
        {
            get
            {
                return (mCurrentStatus == ConfigManager.ServerStatus.CONNECTED);
            }
        }

        private StatusControlDoubleClickHandler statusDoubleClicked;
        public event StatusControlDoubleClickHandler OnStatusControlDoubleClicked
        {
            add
            {
                statusDoubleClicked += value;
            }
            remove
            {
                statusDoubleClicked -= value;
            }
        }

        #endregion

    }
}
