using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace DrariFen.Client.UI.CustomForms
{
    partial class MessageBoxEx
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        private static MessageBoxDefaultButton defButton = MessageBoxDefaultButton.Button3;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageBoxEx));
            this.mBottomPanel = new System.Windows.Forms.Panel();
            this.Button3 = new System.Windows.Forms.Button();
            this.Button2 = new System.Windows.Forms.Button();
            this.Button1 = new System.Windows.Forms.Button();
            this.lblDontShow = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.chkDontShow = new System.Windows.Forms.CheckBox();
            this.mIconPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.mMsgText = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.mMsgCaption = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.mBottomPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mBottomPanel
            // 
            this.mBottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.mBottomPanel.Controls.Add(this.Button3);
            this.mBottomPanel.Controls.Add(this.Button2);
            this.mBottomPanel.Controls.Add(this.Button1);
            this.mBottomPanel.Controls.Add(this.lblDontShow);
            this.mBottomPanel.Controls.Add(this.chkDontShow);
            this.mBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mBottomPanel.Location = new System.Drawing.Point(0, 135);
            this.mBottomPanel.Name = "mBottomPanel";
            this.mBottomPanel.Size = new System.Drawing.Size(509, 50);
            this.mBottomPanel.TabIndex = 4;
            this.mBottomPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Window_MouseDown);
            // 
            // Button3
            // 
            this.Button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Button3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Button3.Location = new System.Drawing.Point(420, 10);
            this.Button3.Name = "Button3";
            this.Button3.Size = new System.Drawing.Size(80, 30);
            this.Button3.TabIndex = 17;
            this.Button3.Text = "Cancel";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new System.EventHandler(this.Button3_Click);
            // 
            // Button2
            // 
            this.Button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Button2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Button2.Location = new System.Drawing.Point(334, 10);
            this.Button2.Name = "Button2";
            this.Button2.Size = new System.Drawing.Size(80, 30);
            this.Button2.TabIndex = 16;
            this.Button2.Text = "No";
            this.Button2.UseVisualStyleBackColor = true;
            this.Button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // Button1
            // 
            this.Button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Button1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Button1.Location = new System.Drawing.Point(248, 10);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(80, 30);
            this.Button1.TabIndex = 15;
            this.Button1.Text = "Yes";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // lblDontShow
            // 
            this.lblDontShow.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.lblDontShow.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.lblDontShow.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.lblDontShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDontShow.AutoHeight = 14;
            this.lblDontShow.AutoScrollParent = false;
            this.lblDontShow.AutoWidth = false;
            this.lblDontShow.BackColor = System.Drawing.Color.Transparent;
            this.lblDontShow.EnableHyphen = false;
            this.lblDontShow.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDontShow.FormatText = "";
            this.lblDontShow.IsField = false;
            this.lblDontShow.IsProgressBar = false;
            this.lblDontShow.LabelText = "Do not show this again";
            this.lblDontShow.LineColor1 = System.Drawing.Color.White;
            this.lblDontShow.LineColor2 = System.Drawing.Color.Black;
            this.lblDontShow.LinePosition = new System.Drawing.Point(0, 0);
            this.lblDontShow.LineThickness = 1;
            this.lblDontShow.Location = new System.Drawing.Point(33, 6);
            this.lblDontShow.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblDontShow.Name = "lblDontShow";
            this.lblDontShow.Percentage = 0;
            this.lblDontShow.ShadowColor = System.Drawing.Color.Black;
            this.lblDontShow.ShadowLeft = 1;
            this.lblDontShow.ShadowTop = 1;
            this.lblDontShow.ShowLine = false;
            this.lblDontShow.ShowShadow = false;
            this.lblDontShow.Size = new System.Drawing.Size(146, 36);
            this.lblDontShow.TabIndex = 14;
            this.lblDontShow.Tag = "off";
            this.lblDontShow.TextLeft = 0;
            this.lblDontShow.TextLeftOnRectangle = 1;
            this.lblDontShow.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.lblDontShow.TextTop = 0;
            this.lblDontShow.TrimType = System.Drawing.StringTrimming.Character;
            this.lblDontShow.Visible = false;
            this.lblDontShow.Click += new System.EventHandler(this.lblDontShow_Click);
            // 
            // chkDontShow
            // 
            this.chkDontShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkDontShow.AutoSize = true;
            this.chkDontShow.Location = new System.Drawing.Point(11, 19);
            this.chkDontShow.Name = "chkDontShow";
            this.chkDontShow.Size = new System.Drawing.Size(15, 14);
            this.chkDontShow.TabIndex = 13;
            this.chkDontShow.UseVisualStyleBackColor = true;
            this.chkDontShow.Visible = false;
            this.chkDontShow.CheckedChanged += new System.EventHandler(this.chkDontShow_CheckedChanged);
            // 
            // mIconPanel
            // 
            this.mIconPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.mIconPanel.BackgroundImage = global::DrariFen.Client.UI.Resource.Logo;
            this.mIconPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.mIconPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.mIconPanel.Location = new System.Drawing.Point(0, 0);
            this.mIconPanel.Name = "mIconPanel";
            this.mIconPanel.Size = new System.Drawing.Size(127, 135);
            this.mIconPanel.TabIndex = 7;
            this.mIconPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Window_MouseDown);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.panel1.Controls.Add(this.mMsgCaption);
            this.panel1.Controls.Add(this.mMsgText);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.mIconPanel);
            this.panel1.Controls.Add(this.mBottomPanel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(509, 185);
            this.panel1.TabIndex = 9;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(490, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(19, 135);
            this.panel2.TabIndex = 18;
            // 
            // mMsgText
            // 
            this.mMsgText.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.mMsgText.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.mMsgText.AlignmentVertical = System.Drawing.StringAlignment.Near;
            this.mMsgText.AutoHeight = 14;
            this.mMsgText.AutoScrollParent = false;
            this.mMsgText.AutoWidth = false;
            this.mMsgText.BackColor = System.Drawing.Color.Transparent;
            this.mMsgText.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mMsgText.EnableHyphen = false;
            this.mMsgText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mMsgText.FormatText = "";
            this.mMsgText.IsField = false;
            this.mMsgText.IsProgressBar = false;
            this.mMsgText.LabelText = "Default MessageBoxEx Text";
            this.mMsgText.LineColor1 = System.Drawing.Color.White;
            this.mMsgText.LineColor2 = System.Drawing.Color.Black;
            this.mMsgText.LinePosition = new System.Drawing.Point(0, 0);
            this.mMsgText.LineThickness = 1;
            this.mMsgText.Location = new System.Drawing.Point(127, 77);
            this.mMsgText.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.mMsgText.Name = "mMsgText";
            this.mMsgText.Percentage = 0;
            this.mMsgText.ShadowColor = System.Drawing.Color.Black;
            this.mMsgText.ShadowLeft = 1;
            this.mMsgText.ShadowTop = 1;
            this.mMsgText.ShowLine = false;
            this.mMsgText.ShowShadow = false;
            this.mMsgText.Size = new System.Drawing.Size(363, 58);
            this.mMsgText.TabIndex = 19;
            this.mMsgText.Tag = "off";
            this.mMsgText.TextLeft = 0;
            this.mMsgText.TextLeftOnRectangle = 1;
            this.mMsgText.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.mMsgText.TextTop = 0;
            this.mMsgText.TrimType = System.Drawing.StringTrimming.None;
            // 
            // mMsgCaption
            // 
            this.mMsgCaption.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.mMsgCaption.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.mMsgCaption.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.mMsgCaption.AutoHeight = 16;
            this.mMsgCaption.AutoScrollParent = false;
            this.mMsgCaption.AutoWidth = false;
            this.mMsgCaption.BackColor = System.Drawing.Color.Transparent;
            this.mMsgCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mMsgCaption.EnableHyphen = false;
            this.mMsgCaption.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mMsgCaption.FormatText = "";
            this.mMsgCaption.IsField = false;
            this.mMsgCaption.IsProgressBar = false;
            this.mMsgCaption.LabelText = "Default MessageBoxEx Title";
            this.mMsgCaption.LineColor1 = System.Drawing.Color.White;
            this.mMsgCaption.LineColor2 = System.Drawing.Color.Black;
            this.mMsgCaption.LinePosition = new System.Drawing.Point(0, 0);
            this.mMsgCaption.LineThickness = 1;
            this.mMsgCaption.Location = new System.Drawing.Point(127, 0);
            this.mMsgCaption.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.mMsgCaption.Name = "mMsgCaption";
            this.mMsgCaption.Percentage = 0;
            this.mMsgCaption.ShadowColor = System.Drawing.Color.Black;
            this.mMsgCaption.ShadowLeft = 1;
            this.mMsgCaption.ShadowTop = 1;
            this.mMsgCaption.ShowLine = false;
            this.mMsgCaption.ShowShadow = false;
            this.mMsgCaption.Size = new System.Drawing.Size(363, 77);
            this.mMsgCaption.TabIndex = 20;
            this.mMsgCaption.Tag = "off";
            this.mMsgCaption.TextLeft = 0;
            this.mMsgCaption.TextLeftOnRectangle = 1;
            this.mMsgCaption.TextRenderingType = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.mMsgCaption.TextTop = 0;
            this.mMsgCaption.TrimType = System.Drawing.StringTrimming.None;
            // 
            // MessageBoxEx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(509, 185);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBoxEx";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MiviTec";
            this.mBottomPanel.ResumeLayout(false);
            this.mBottomPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private UserControls.EmbosedLabel lblDontShow;
        private CheckBox chkDontShow;
        private Panel mBottomPanel;
        private Panel mIconPanel;
        private Panel panel1;
        private Button Button3;
        private Button Button2;
        private Button Button1;
        private UserControls.EmbosedLabel mMsgCaption;
        private UserControls.EmbosedLabel mMsgText;
        private Panel panel2;
    }
}
