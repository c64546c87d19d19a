using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Client.UI.UserControls
{
    partial class FileInfoCtrl : UserControl
    {
         private System.ComponentModel.IContainer components;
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
             this.embosedLabel1 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
             this.SuspendLayout();
             // 
             // embosedLabel1
             //
             DrariFen.Client.UI.UserControls.LableTextEx lableTextEx1 = new DrariFen.Client.UI.UserControls.LableTextEx();
             DrariFen.Client.UI.UserControls.LableTextEx lableTextEx2 = new DrariFen.Client.UI.UserControls.LableTextEx();
             DrariFen.Client.UI.UserControls.LableTextEx lableTextEx3 = new DrariFen.Client.UI.UserControls.LableTextEx();
             this.embosedLabel1.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
             this.embosedLabel1.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
             this.embosedLabel1.AlignmentVertical = System.Drawing.StringAlignment.Center;
             this.embosedLabel1.AutoHeight = 14;
             this.embosedLabel1.AutoScrollParent = false;
             this.embosedLabel1.AutoSize = true;
             this.embosedLabel1.AutoWidth = false;
             this.embosedLabel1.BackColor = System.Drawing.Color.Transparent;
             this.embosedLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
             this.embosedLabel1.EnableHyphen = false;
             this.embosedLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 
                 ((byte)(0)));
             this.embosedLabel1.FormatText = "";
             this.embosedLabel1.IsField = false;
             this.embosedLabel1.IsProgressBar = false;
             this.embosedLabel1.LabelText = "Default";
             lableTextEx1.LabelText = "Requesting file list...";
             lableTextEx1.LeftPadding = 0;
             lableTextEx1.Parent = null;
             lableTextEx1.ShadowColor = System.Drawing.Color.Black;
             lableTextEx1.ShowShadow = false;
             lableTextEx1.TextColor = System.Drawing.SystemColors.ControlText;
             lableTextEx1.TextFont = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
             lableTextEx1.TextTop = 0;
             lableTextEx1.TopPadding = 0;
             lableTextEx2.LabelText = "";
             lableTextEx2.LeftPadding = 5;
             lableTextEx2.Parent = null;
             lableTextEx2.ShadowColor = System.Drawing.Color.Black;
             lableTextEx2.ShowShadow = false;
             lableTextEx2.TextColor = System.Drawing.SystemColors.ControlText;
             lableTextEx2.TextFont = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
             lableTextEx2.TextTop = 0;
             lableTextEx2.TopPadding = 0;
             lableTextEx3.LabelText = "";
             lableTextEx3.LeftPadding = 10;
             lableTextEx3.Parent = null;
             lableTextEx3.ShadowColor = System.Drawing.Color.Black;
             lableTextEx3.ShowShadow = false;
             lableTextEx3.TextColor = System.Drawing.SystemColors.ControlText;
             lableTextEx3.TextFont = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
             lableTextEx3.TextTop = 0;
             lableTextEx3.TopPadding = 0;
             this.embosedLabel1.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            lableTextEx1,
            lableTextEx2,
            lableTextEx3});
             this.embosedLabel1.LineColor1 = System.Drawing.Color.White;
             this.embosedLabel1.LineColor2 = System.Drawing.Color.Black;
             this.embosedLabel1.LinePosition = new System.Drawing.Point(0, 0);
             this.embosedLabel1.LineThickness = 1;
             this.embosedLabel1.Location = new System.Drawing.Point(5, 0);
             this.embosedLabel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
             this.embosedLabel1.Name = "embosedLabel1";
             this.embosedLabel1.Percentage = 0;
             this.embosedLabel1.ShadowColor = System.Drawing.Color.Black;
             this.embosedLabel1.ShadowLeft = 1;
             this.embosedLabel1.ShadowTop = 1;
             this.embosedLabel1.ShowLine = false;
             this.embosedLabel1.ShowShadow = false;
             this.embosedLabel1.Size = new System.Drawing.Size(567, 23);
             this.embosedLabel1.TabIndex = 2;
             this.embosedLabel1.Tag = "off";
             this.embosedLabel1.TextLeft = 0;
             this.embosedLabel1.TextLeftOnRectangle = 1;
             this.embosedLabel1.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
             this.embosedLabel1.TextTop = 0;
             this.embosedLabel1.TrimType = System.Drawing.StringTrimming.EllipsisWord;
             // 
             // FileInfoCtrl
             // 
             this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
             this.BackgroundImage = global::DrariFen.Client.UI.Resource.header_bg;
             this.Controls.Add(this.embosedLabel1);
             this.Name = "FileInfoCtrl";
             this.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
             this.Size = new System.Drawing.Size(572, 23);
             this.ResumeLayout(false);
             this.PerformLayout();

         }

         #endregion
    }
}
