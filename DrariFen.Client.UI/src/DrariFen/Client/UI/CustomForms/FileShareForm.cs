/*
 * Runs a sharing dialog for one document, identified by Item.GDocId, that grants or revokes access
 * by email address. The constructor loads the current access entries into an owner-drawn list and
 * into a dictionary of readers and writers keyed by lowercased email. Every button-enable check
 * and every request built here consults that dictionary. Key presses in the text box revalidate
 * the addresses, which sets NoErrors, and then recompute which buttons are enabled. The radio
 * buttons set NewUserRole, and Share or Remove sends one batched request through
 * GoogleDocsServiceManager before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

using Google.GData.AccessControl;
using Google.GData.Contacts;
using Google.GData.Extensions;

using Gartelix.Client.UI.CustomControls;
using DrariFen.Client.UI.Classes;
using DrariFen.Client.UI.UserControls;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Callers read DialogResult: OK after Share or Escape, Cancel after Remove.
    /// </summary>
    public class FileShareForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Owns the two SpecialButtons built with it, and is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox txtContacts;
        private Gartelix.Client.UI.CustomControls.SpecialButton btnShare;
        private Gartelix.Client.UI.CustomControls.SpecialButton btnCancel;
        private System.Windows.Forms.Panel mContactsContainer;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel6;
        private System.Windows.Forms.PictureBox pictureBox2;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel5;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl1;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel4;
        private DrariFen.Client.UI.UserControls.EmbosedLabel embosedLabel3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DrariFen.Client.UI.UserControls.EmbosedLabel lblFileName;
        private System.Windows.Forms.RadioButton radioView;
        private System.Windows.Forms.RadioButton radioEdit;
        /// <summary>
        /// Items are FileAccessEntry objects, which the drawing, selection and double-click
        /// handlers cast to; the list is sorted and owner-drawn.
        /// </summary>
        private ListBox mContactListBox;

        /// <summary>
        /// Releases the component container only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// labelText2 holds a placeholder file name that the constructor replaces through
        /// LabelTextList[1]. radioEdit starts checked to match the default NewUserRole of "writer".
        /// The button labelled "Remove" is btnCancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileShareForm));
            DrariFen.Client.UI.UserControls.LableTextEx labelText1 = new DrariFen.Client.UI.UserControls.LableTextEx();
            DrariFen.Client.UI.UserControls.LableTextEx labelText2 = new DrariFen.Client.UI.UserControls.LableTextEx();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioView = new System.Windows.Forms.RadioButton();
            this.radioEdit = new System.Windows.Forms.RadioButton();
            this.txtContacts = new System.Windows.Forms.TextBox();
            this.btnShare = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.btnCancel = new Gartelix.Client.UI.CustomControls.SpecialButton(this.components);
            this.mContactsContainer = new System.Windows.Forms.Panel();
            this.mContactListBox = new System.Windows.Forms.ListBox();
            this.embosedLabel6 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.embosedLabel5 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.shapeControl1 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.embosedLabel4 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.embosedLabel3 = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblFileName = new DrariFen.Client.UI.UserControls.EmbosedLabel();
            this.panel2.SuspendLayout();
            this.mContactsContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.radioView);
            this.panel2.Controls.Add(this.radioEdit);
            this.panel2.Controls.Add(this.txtContacts);
            this.panel2.Controls.Add(this.btnShare);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.mContactsContainer);
            this.panel2.Controls.Add(this.embosedLabel6);
            this.panel2.Controls.Add(this.pictureBox2);
            this.panel2.Controls.Add(this.embosedLabel5);
            this.panel2.Controls.Add(this.shapeControl1);
            this.panel2.Controls.Add(this.embosedLabel4);
            this.panel2.Controls.Add(this.embosedLabel3);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.lblFileName);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(634, 364);
            this.panel2.TabIndex = 1;
            // 
            // radioView
            // 
            this.radioView.AutoSize = true;
            this.radioView.Location = new System.Drawing.Point(98, 246);
            this.radioView.Name = "radioView";
            this.radioView.Size = new System.Drawing.Size(64, 17);
            this.radioView.TabIndex = 29;
            this.radioView.Text = "To View";
            this.radioView.UseVisualStyleBackColor = true;
            this.radioView.CheckedChanged += new System.EventHandler(this.radioView_CheckedChanged);
            // 
            // radioEdit
            // 
            this.radioEdit.AutoSize = true;
            this.radioEdit.Checked = true;
            this.radioEdit.Location = new System.Drawing.Point(18, 246);
            this.radioEdit.Name = "radioEdit";
            this.radioEdit.Size = new System.Drawing.Size(59, 17);
            this.radioEdit.TabIndex = 28;
            this.radioEdit.TabStop = true;
            this.radioEdit.Text = "To Edit";
            this.radioEdit.UseVisualStyleBackColor = true;
            this.radioEdit.CheckedChanged += new System.EventHandler(this.radioEdit_CheckedChanged);
            // 
            // txtContacts
            // 
            this.txtContacts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtContacts.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtContacts.Location = new System.Drawing.Point(26, 89);
            this.txtContacts.Multiline = true;
            this.txtContacts.Name = "txtContacts";
            this.txtContacts.Size = new System.Drawing.Size(309, 112);
            this.txtContacts.TabIndex = 27;
            this.txtContacts.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtContacts_KeyUp);
            // 
            // btnShare
            // 
            this.btnShare.ActiveControl = null;
            this.btnShare.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnShare.CheckState = false;
            this.btnShare.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnShare.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnShare.DisabledImage = ((System.Drawing.Image)(resources.GetObject("btnShare.DisabledImage")));
            this.btnShare.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnShare.ForeColor = System.Drawing.Color.White;
            this.btnShare.HoverImage = global::DrariFen.Client.UI.Resource.blue_hover;
            this.btnShare.LabelText = "Share";
            this.btnShare.Location = new System.Drawing.Point(508, 282);
            this.btnShare.Name = "btnShare";
            this.btnShare.NormalImage = global::DrariFen.Client.UI.Resource.blue_normal;
            this.btnShare.SelectedImage = global::DrariFen.Client.UI.Resource.blue_click;
            this.btnShare.Size = new System.Drawing.Size(108, 29);
            this.btnShare.TabIndex = 26;
            this.btnShare.Text = "specialButton2";
            this.btnShare.Click += new System.EventHandler(this.btnShare_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.ActiveControl = null;
            this.btnCancel.ButtonState = Gartelix.Client.UI.CustomControls.SpecialButtonState.Normal;
            this.btnCancel.CheckState = false;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DisabledForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnCancel.DisabledImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DisabledImage")));
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.DimGray;
            this.btnCancel.HoverImage = global::DrariFen.Client.UI.Resource.lightgrey_hover;
            this.btnCancel.LabelText = "Remove";
            this.btnCancel.Location = new System.Drawing.Point(385, 282);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalImage = global::DrariFen.Client.UI.Resource.lightgrey_normal;
            this.btnCancel.SelectedImage = global::DrariFen.Client.UI.Resource.lightgrey_click;
            this.btnCancel.Size = new System.Drawing.Size(108, 29);
            this.btnCancel.TabIndex = 25;
            this.btnCancel.Text = "specialButton1";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // mContactsContainer
            // 
            this.mContactsContainer.BackColor = System.Drawing.Color.White;
            this.mContactsContainer.Controls.Add(this.mContactListBox);
            this.mContactsContainer.Location = new System.Drawing.Point(385, 54);
            this.mContactsContainer.Name = "mContactsContainer";
            this.mContactsContainer.Size = new System.Drawing.Size(231, 209);
            this.mContactsContainer.TabIndex = 24;
            // 
            // mContactListBox
            // 
            this.mContactListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mContactListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.mContactListBox.FormattingEnabled = true;
            this.mContactListBox.HorizontalScrollbar = true;
            this.mContactListBox.ItemHeight = 30;
            this.mContactListBox.Location = new System.Drawing.Point(0, 0);
            this.mContactListBox.Name = "mContactListBox";
            this.mContactListBox.Size = new System.Drawing.Size(231, 209);
            this.mContactListBox.Sorted = true;
            this.mContactListBox.TabIndex = 0;
            this.mContactListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.mContactListBox_DrawItem);
            this.mContactListBox.SelectedIndexChanged += new System.EventHandler(this.mContactListBox_SelectedIndexChanged);
            this.mContactListBox.DoubleClick += new System.EventHandler(this.mContactListBox_DoubleClick);
            // 
            // embosedLabel6
            // 
            this.embosedLabel6.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel6.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel6.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel6.AutoHeight = 16;
            this.embosedLabel6.AutoScrollParent = false;
            this.embosedLabel6.AutoWidth = false;
            this.embosedLabel6.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel6.EnableHyphen = false;
            this.embosedLabel6.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.embosedLabel6.FormatText = "";
            this.embosedLabel6.IsField = false;
            this.embosedLabel6.IsLink = false;
            this.embosedLabel6.IsProgressBar = false;
            this.embosedLabel6.LabelText = "People with Access";
            this.embosedLabel6.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel6.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel6.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel6.LineThickness = 1;
            this.embosedLabel6.Location = new System.Drawing.Point(382, 27);
            this.embosedLabel6.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel6.Name = "embosedLabel6";
            this.embosedLabel6.Percentage = 0;
            this.embosedLabel6.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel6.ShadowLeft = 1;
            this.embosedLabel6.ShadowTop = 1;
            this.embosedLabel6.ShowLine = false;
            this.embosedLabel6.ShowShadow = false;
            this.embosedLabel6.Size = new System.Drawing.Size(201, 19);
            this.embosedLabel6.TabIndex = 23;
            this.embosedLabel6.Tag = "off";
            this.embosedLabel6.TextLeft = 0;
            this.embosedLabel6.TextLeftOnRectangle = 1;
            this.embosedLabel6.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel6.TextTop = 0;
            this.embosedLabel6.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::DrariFen.Client.UI.Resource.dottedline;
            this.pictureBox2.Location = new System.Drawing.Point(370, 52);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(4, 211);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 22;
            this.pictureBox2.TabStop = false;
            // 
            // embosedLabel5
            // 
            this.embosedLabel5.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel5.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel5.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel5.AutoHeight = 16;
            this.embosedLabel5.AutoScrollParent = false;
            this.embosedLabel5.AutoWidth = false;
            this.embosedLabel5.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel5.EnableHyphen = false;
            this.embosedLabel5.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.embosedLabel5.FormatText = "";
            this.embosedLabel5.IsField = false;
            this.embosedLabel5.IsLink = false;
            this.embosedLabel5.IsProgressBar = false;
            this.embosedLabel5.LabelText = "Sharing Permissions :";
            this.embosedLabel5.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel5.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel5.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel5.LineThickness = 1;
            this.embosedLabel5.Location = new System.Drawing.Point(17, 220);
            this.embosedLabel5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel5.Name = "embosedLabel5";
            this.embosedLabel5.Percentage = 0;
            this.embosedLabel5.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel5.ShadowLeft = 1;
            this.embosedLabel5.ShadowTop = 1;
            this.embosedLabel5.ShowLine = false;
            this.embosedLabel5.ShowShadow = false;
            this.embosedLabel5.Size = new System.Drawing.Size(273, 19);
            this.embosedLabel5.TabIndex = 20;
            this.embosedLabel5.Tag = "off";
            this.embosedLabel5.TextLeft = 0;
            this.embosedLabel5.TextLeftOnRectangle = 1;
            this.embosedLabel5.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel5.TextTop = 0;
            this.embosedLabel5.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // shapeControl1
            // 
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
            this.shapeControl1.Location = new System.Drawing.Point(16, 81);
            this.shapeControl1.Name = "shapeControl1";
            this.shapeControl1.NeutralBackgroundImage = null;
            this.shapeControl1.Radius = 15;
            this.shapeControl1.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl1.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl1.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl1.ShadowSize = 2;
            this.shapeControl1.ShowBorder = true;
            this.shapeControl1.ShowShadow = false;
            this.shapeControl1.ShowShadowBorder = true;
            this.shapeControl1.ShowSortingArrow = false;
            this.shapeControl1.ShowTextShadow = false;
            this.shapeControl1.Size = new System.Drawing.Size(330, 128);
            this.shapeControl1.SortingEnabled = false;
            this.shapeControl1.TabIndex = 19;
            this.shapeControl1.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl1.TextShadowSize = 1;
            // 
            // embosedLabel4
            // 
            this.embosedLabel4.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel4.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel4.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel4.AutoHeight = 14;
            this.embosedLabel4.AutoScrollParent = false;
            this.embosedLabel4.AutoWidth = false;
            this.embosedLabel4.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.embosedLabel4.EnableHyphen = false;
            this.embosedLabel4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.embosedLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(120)))), ((int)(((byte)(182)))));
            this.embosedLabel4.FormatText = "";
            this.embosedLabel4.IsField = false;
            this.embosedLabel4.IsLink = false;
            this.embosedLabel4.IsProgressBar = false;
            this.embosedLabel4.LabelText = "Or, choose from contacts";
            this.embosedLabel4.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel4.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel4.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel4.LineThickness = 1;
            this.embosedLabel4.Location = new System.Drawing.Point(67, 56);
            this.embosedLabel4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel4.Name = "embosedLabel4";
            this.embosedLabel4.Percentage = 0;
            this.embosedLabel4.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel4.ShadowLeft = 1;
            this.embosedLabel4.ShadowTop = 1;
            this.embosedLabel4.ShowLine = false;
            this.embosedLabel4.ShowShadow = false;
            this.embosedLabel4.Size = new System.Drawing.Size(163, 16);
            this.embosedLabel4.TabIndex = 18;
            this.embosedLabel4.Tag = "off";
            this.embosedLabel4.TextLeft = 0;
            this.embosedLabel4.TextLeftOnRectangle = 1;
            this.embosedLabel4.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel4.TextTop = 0;
            this.embosedLabel4.TrimType = System.Drawing.StringTrimming.Character;
            this.embosedLabel4.Click += new System.EventHandler(this.embosedLabel4_Click);
            // 
            // embosedLabel3
            // 
            this.embosedLabel3.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel3.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.embosedLabel3.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel3.AutoHeight = 14;
            this.embosedLabel3.AutoScrollParent = false;
            this.embosedLabel3.AutoWidth = false;
            this.embosedLabel3.BackColor = System.Drawing.Color.Transparent;
            this.embosedLabel3.EnableHyphen = false;
            this.embosedLabel3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.embosedLabel3.FormatText = "";
            this.embosedLabel3.IsField = false;
            this.embosedLabel3.IsLink = false;
            this.embosedLabel3.IsProgressBar = false;
            this.embosedLabel3.LabelText = "Separate email addresses with commas";
            this.embosedLabel3.LineColor1 = System.Drawing.Color.White;
            this.embosedLabel3.LineColor2 = System.Drawing.Color.Black;
            this.embosedLabel3.LinePosition = new System.Drawing.Point(0, 0);
            this.embosedLabel3.LineThickness = 1;
            this.embosedLabel3.Location = new System.Drawing.Point(67, 37);
            this.embosedLabel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel3.Name = "embosedLabel3";
            this.embosedLabel3.Percentage = 0;
            this.embosedLabel3.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel3.ShadowLeft = 1;
            this.embosedLabel3.ShadowTop = 1;
            this.embosedLabel3.ShowLine = false;
            this.embosedLabel3.ShowShadow = false;
            this.embosedLabel3.Size = new System.Drawing.Size(297, 16);
            this.embosedLabel3.TabIndex = 17;
            this.embosedLabel3.Tag = "off";
            this.embosedLabel3.TextLeft = 0;
            this.embosedLabel3.TextLeftOnRectangle = 1;
            this.embosedLabel3.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel3.TextTop = 0;
            this.embosedLabel3.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DrariFen.Client.UI.Resource.addressbook;
            this.pictureBox1.Location = new System.Drawing.Point(18, 37);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(46, 36);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // lblFileName
            // 
            this.lblFileName.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.lblFileName.AlignmentMode = DrariFen.Client.UI.UserControls.TextAlignMode.Rectangle;
            this.lblFileName.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.lblFileName.AutoHeight = 16;
            this.lblFileName.AutoScrollParent = false;
            this.lblFileName.AutoWidth = false;
            this.lblFileName.BackColor = System.Drawing.Color.Transparent;
            this.lblFileName.EnableHyphen = false;
            this.lblFileName.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileName.FormatText = "";
            this.lblFileName.IsField = false;
            this.lblFileName.IsLink = false;
            this.lblFileName.IsProgressBar = false;
            this.lblFileName.LabelText = "Default Sample Text";
            labelText1.LabelText = "You are sharing";
            labelText1.LeftPadding = 0;
            labelText1.Parent = null;
            labelText1.ShadowColor = System.Drawing.Color.Black;
            labelText1.ShowShadow = false;
            labelText1.TextColor = System.Drawing.Color.Black;
            labelText1.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelText1.TextTop = 0;
            labelText1.TopPadding = 0;
            labelText2.LabelText = "Graphs and Charts.pdf";
            labelText2.LeftPadding = 5;
            labelText2.Parent = null;
            labelText2.ShadowColor = System.Drawing.Color.Black;
            labelText2.ShowShadow = false;
            labelText2.TextColor = System.Drawing.Color.Black;
            labelText2.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelText2.TextTop = 0;
            labelText2.TopPadding = 0;
            this.lblFileName.LabelTextList.AddRange(new DrariFen.Client.UI.UserControls.LableTextEx[] {
            labelText1,
            labelText2});
            this.lblFileName.LineColor1 = System.Drawing.Color.White;
            this.lblFileName.LineColor2 = System.Drawing.Color.Black;
            this.lblFileName.LinePosition = new System.Drawing.Point(0, 0);
            this.lblFileName.LineThickness = 1;
            this.lblFileName.Location = new System.Drawing.Point(17, 11);
            this.lblFileName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Percentage = 0;
            this.lblFileName.ShadowColor = System.Drawing.Color.Black;
            this.lblFileName.ShadowLeft = 1;
            this.lblFileName.ShadowTop = 1;
            this.lblFileName.ShowLine = false;
            this.lblFileName.ShowShadow = false;
            this.lblFileName.Size = new System.Drawing.Size(343, 24);
            this.lblFileName.TabIndex = 15;
            this.lblFileName.Tag = "off";
            this.lblFileName.TextLeft = 0;
            this.lblFileName.TextLeftOnRectangle = 1;
            this.lblFileName.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.lblFileName.TextTop = 0;
            this.lblFileName.TrimType = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // FileShareForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.ClientSize = new System.Drawing.Size(634, 364);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileShareForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "File Sharing Information";
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.mContactsContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The FileName of this item is shown in the header, and its GDocId is the target of every
        /// add or remove request.
        /// </summary>
        private ActivityItem _item;
        public ActivityItem Item
        {
            get { return _item; }
            set { _item = value; }
        }

        /// <summary>
        /// True when every comma-separated piece of the text box matched the address pattern at the
        /// last validation. When it is false, activateButtons and both click handlers ignore the
        /// text box.
        /// </summary>
        private bool _noErrors = true;
        public bool NoErrors
        {
            get { return _noErrors; }
            set { _noErrors = value; }
        }

        /// <summary>
        /// Role given to newly added entries, either "writer" or "reader", kept in step with the
        /// two radio buttons.
        /// </summary>
        private string _newUserRole = "writer";
        public string NewUserRole
        {
            get { return _newUserRole; }
            set { _newUserRole = value; }
        }

        /// <summary>
        /// Holds only reader and writer entries, keyed by trimmed lowercase email, so owners count
        /// as new for Share and cannot be removed. Add throws if the loaded list repeats such an
        /// email.
        /// </summary>
        private Dictionary<string, FileAccessEntry> fileAccessDictionary = new Dictionary<string, FileAccessEntry>();
        private AutoCompleteStringCollection mAutoCompleteStringCollection = new AutoCompleteStringCollection();

        /// <summary>
        /// existingContacts must hold FileAccessEntry objects, and item must be non-null because
        /// its FileName is read. InitializeComponent has to run first because it creates
        /// LabelTextList[1].
        /// </summary>
        public FileShareForm(ActivityItem item, ListBox.ObjectCollection existingContacts)
        {
            InitializeComponent();

            _item = item;
            // Wraps the name in quotes, so report.pdf is shown as "report.pdf".
            lblFileName.LabelTextList[1].LabelText = string.Format("\"{0}\"", item.FileName);
            LoadExistingContacts(existingContacts);
            // With the text box still empty, this leaves Share disabled and Remove disabled until
            // a reader or writer is selected.
            activateButtons();
        }

        /// <summary>
        /// 0x100 is WM_KEYDOWN. Escape sets DialogResult to OK, which closes the modal dialog.
        /// Return calls the Share handler directly, without checking btnShare.Enabled, and then
        /// still passes the key to the base method.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == 0x100)
            {
                if (keyData == (Keys.Escape))
                {
                    DialogResult = DialogResult.OK;
                    return false;
                }
                if (keyData == (Keys.Return))
                {
                    btnShare_Click(btnShare, EventArgs.Empty);
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Clears the list and the dictionary first so a reload does not duplicate entries or hit
        /// duplicate-key errors in the dictionary.
        /// </summary>
        private void LoadExistingContacts(System.Windows.Forms.ListBox.ObjectCollection fileAccessList)
        {
            mContactListBox.Items.Clear();
            fileAccessDictionary.Clear();
            // Avatars are cached per signed-in user, under app data / Gartelix / MiviTec / <user
            // email> / Avatar.
            string gartelixDetailsFolderPath = Path.Combine(Path.Combine(Path.Combine(SpecialPaths.GetAppDataFolder(), "Gartelix"), "MiviTec"), 
                                                         GoogleDocsAuthManager.Instance.UserEmail);
            string avatarFolderPath = Path.Combine(gartelixDetailsFolderPath, "Avatar");

            // A null or empty collection leaves the list empty and shows a placeholder background
            // image instead.
            if (fileAccessList != null && fileAccessList.Count > 0)
            {
                foreach (FileAccessEntry item in fileAccessList)
                {
                    // Every entry, owners included, is listed, but only readers and writers become
                    // candidates for role checks and removal.
                    if (item.Role == "reader" || item.Role == "writer")
                        fileAccessDictionary.Add(item.Email.Trim().ToLower(), item);
                    item.AvatarPath = Path.Combine(avatarFolderPath, item.Email + ".png");
                    mContactListBox.Items.Add(item);
                }
            }
            else
            {
                mContactListBox.BackgroundImage = Resource.share_placeholder;
                mContactListBox.BackgroundImageLayout = ImageLayout.Center;
            }
        }

        /// <summary>
        /// Returns the trimmed lowercase email of the selected entry, or null when SelectedIndex is
        /// -1.
        /// </summary>
        private string getEmailOfListBoxSelectedItem()
        {
            if (mContactListBox.SelectedIndex >= 0)
                return ((FileAccessEntry)mContactListBox.Items[mContactListBox.SelectedIndex]).Email.Trim().ToLower();
            else
                return null;
        }

        private bool isContactRoleDifferent(string contactEmail, string role)
        {
            if (!fileAccessDictionary.ContainsKey(contactEmail))
                return true;
            else
                return fileAccessDictionary[contactEmail].Role != role;
        }

        /// <summary>
        /// Membership in the dictionary means the address is currently a reader or a writer.
        /// </summary>
        private bool isContactReaderOrWriter(string contactEmail)
        {
            return fileAccessDictionary.ContainsKey(contactEmail);
        }

        private void activateButtons()
        {
            bool isNewContact = false;
            bool existingContact = false;
            if (NoErrors)
            {
                // RemoveEmptyEntries drops the empty pieces produced by ",," or a trailing comma.
                List<string> contractList = new List<string>(txtContacts.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                foreach (string contactEmail in contractList)
                {
                    string email = contactEmail.Trim().ToLower();
                    if (isContactRoleDifferent(email, NewUserRole))
                        isNewContact = true;
                    if (isContactReaderOrWriter(email))
                        existingContact = true;
                }
            }
            btnShare.Enabled = isNewContact;

            // The list selection counts toward Remove even when the text is invalid.
            string selectedUserEmail = getEmailOfListBoxSelectedItem();
            if (selectedUserEmail != null && isContactReaderOrWriter(selectedUserEmail))
                existingContact = true;
            btnCancel.Enabled = existingContact;
        }

        /// <summary>
        /// Gathers addresses from the text (only when it is valid) and from the list selection. It
        /// normalizes them, keeps each current reader or writer once, and sends them in a single
        /// removal request.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> removeUserEmailList = new List<string>();

                if (NoErrors)
                {
                    string fileAccessEntryText = txtContacts.Text.Trim();
                    if (!string.IsNullOrEmpty(fileAccessEntryText))
                    {
                        // Empty pieces are kept here, but they trim to "" and are filtered out
                        // below because "" is not a dictionary key.
                        removeUserEmailList.AddRange(new List<string>((fileAccessEntryText.Split(new char[] { ',' }))));
                    }
                }

                string selectedUserEmail = getEmailOfListBoxSelectedItem();
                if (selectedUserEmail != null)
                    removeUserEmailList.Add(selectedUserEmail);

                List<string> sendRemoveEmailList = new List<string>();
                foreach (String contactEmail in removeUserEmailList)
                {
                    String email = contactEmail.Trim().ToLower();
                    if (isContactReaderOrWriter(email) && !sendRemoveEmailList.Contains(email))
                        sendRemoveEmailList.Add(email);
                }

                // When no address qualifies, nothing is sent, yet the dialog still closes with
                // Cancel.
                if (sendRemoveEmailList.Count > 0)
                {
                    GoogleDocsServiceManager.Instance.RemoveAclEntries(sendRemoveEmailList, Item.GDocId);
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
                MessageBox.Show(this, "Access could not be removed. Please try again.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The dialog closes with Cancel once removal has been requested; a failed request
            // is reported and keeps the dialog open.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            if (NoErrors)
            {
                try
                {
                    string fileAccessEntryText = txtContacts.Text.Trim();
                    if (!string.IsNullOrEmpty(fileAccessEntryText))
                    {
                        var emailList = new List<string>(fileAccessEntryText.Split(new char[] { ',' }));

                        Dictionary<string, AclEntry> newAccessUserDictionary = new Dictionary<string, AclEntry>();

                        foreach (string contactEmail in emailList)
                        {
                            string email = contactEmail.Trim().ToLower();
                            // The key check matters because Dictionary.Add throws on a repeated
                            // address.
                            if (isContactRoleDifferent(email, NewUserRole) && !newAccessUserDictionary.ContainsKey(email))
                            {
                                AclEntry entry = new AclEntry();
                                entry.Role = new AclRole();
                                entry.Role.Value = NewUserRole;
                                entry.Scope = new AclScope();
                                entry.Scope.Type = "user";
                                entry.Scope.Value = email;
                                newAccessUserDictionary.Add(email, entry);
                            }
                        }

                        if (newAccessUserDictionary.Count > 0)
                        {
                            GoogleDocsServiceManager.Instance.AddOrUpdateAclEntries(newAccessUserDictionary, Item.GDocId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.ToString());
                    MessageBox.Show(this, "The file could not be shared. Please try again.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Closes with OK whether or not anything was sent; a failed request is reported and
            // keeps the dialog open.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes with Cancel without sending any request.
        /// </summary>
        private void mCloseButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Resets the text to black and NoErrors to true, then tests each comma piece. The first
        /// piece that fails turns the text red, sets NoErrors to false and stops the loop. Empty
        /// text stays valid.
        /// </summary>
        private void ValidateEmailsAddresses()
        {
            try
            {
                string fileAccessEntryText = txtContacts.Text.Trim();
                txtContacts.ForeColor = System.Drawing.Color.Black;
                NoErrors = true;
                if (!string.IsNullOrEmpty(fileAccessEntryText))
                {
                    var emailList = new List<string>(fileAccessEntryText.Split(new char[] { ',' }));
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[a-zA-Z0-9_\-\.]+@[a-zA-Z0-9_\-\.]+\.[a-zA-Z]{2,5}");
                    foreach (string email in emailList)
                    {
                        System.Text.RegularExpressions.Match match = regex.Match(email);
                        if (match.Success)
                        {
                            txtContacts.ForeColor = System.Drawing.Color.Black;
                            NoErrors = true;
                        }
                        else
                        {
                            txtContacts.ForeColor = System.Drawing.Color.Red;
                            NoErrors = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
                txtContacts.ForeColor = System.Drawing.Color.Red;
                NoErrors = false;
            }
        }

        /// <summary>
        /// Opens the contact picker modally; picks come back through the OnActionRaised event.
        /// </summary>
        private void embosedLabel4_Click(object sender, EventArgs e)
        {
            ContactsForm contactsForm = new ContactsForm();
            contactsForm.OnActionRaised += new RaiseAction(mContactsForm_OnActionRaised);
            contactsForm.ShowDialog(this);
        }

        void mContactsForm_OnActionRaised(object sender, ActionTypes action, object data)
        {
            if (data is FileAccessEntry)
            {
                FileAccessEntry accessEntry = ((FileAccessEntry)data);
                if (accessEntry.Role == "owner")
                    return;

                string existingText = txtContacts.Text;
                List<string> existingList = new List<string>(existingText.Split(new char[] { ',' }));
                if (!existingList.Contains(accessEntry.Email))
                {
                    if (!string.IsNullOrEmpty(existingText))
                    {
                        existingText = existingText + "," + accessEntry.Email;
                    }
                    else
                    {
                        existingText = accessEntry.Email;
                    }

                    txtContacts.Text = existingText;
                }
                activateButtons();
            }
        }

        /// <summary>
        /// Validation must run before activateButtons, because activateButtons reads the NoErrors
        /// value it sets.
        /// </summary>
        private void txtContacts_KeyUp(object sender, KeyEventArgs e)
        {
            ValidateEmailsAddresses();
            activateButtons();
        }

        /// <summary>
        /// CheckedChanged fires on both check and uncheck, so only the checked button sets the
        /// role, and both refresh the buttons.
        /// </summary>
        private void radioEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (radioEdit.Checked)
                NewUserRole = "writer";
            activateButtons();
        }

        private void radioView_CheckedChanged(object sender, EventArgs e)
        {
            if (radioView.Checked)
                NewUserRole = "reader";
            activateButtons();
        }

        /// <summary>
        /// Draws a 16x16 avatar at x+2 and the role icon 20 px to the right of it, followed by the
        /// email. With both icons, emailStartPoint is 2+20+18+2 = 42 relative to Bounds.X.
        /// HorizontalExtent only grows, tracking the widest email drawn so far.
        /// </summary>
        private void mContactListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                FileAccessEntry item = (FileAccessEntry)mContactListBox.Items[e.Index];
                System.Drawing.Graphics graphics = e.Graphics;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                stringFormat.Trimming = StringTrimming.None;

                Image img = null;
                // The avatar file is read from disk on every draw and disposed once it has been
                // drawn.
                if (!string.IsNullOrEmpty(item.AvatarPath) && File.Exists(item.AvatarPath))
                {
                    img = Image.FromFile(item.AvatarPath);
                }
                else 
                {
                    img = Resource.avatar_16x16;
                }

                // Only owner, writer and reader get an icon; any other role leaves out the 18 px
                // slot, so the text starts further left.
                Image roleBitmap = null;
                if (item.Role == "owner")
                {
                    roleBitmap = Resource.icon_owner;
                }
                else if (item.Role == "writer")
                {
                    roleBitmap = Resource.icon_editor;
                }
                else if (item.Role == "reader")
                {
                    roleBitmap = Resource.icon_viewer;
                }

                int emailStartPoint = e.Bounds.X + 2;
                if (img != null)
                    emailStartPoint += 20;
                if (roleBitmap != null)
                    emailStartPoint += 18;
                emailStartPoint += 2;

                int w = emailStartPoint + graphics.MeasureString(item.Email, mContactListBox.Font).ToSize().Width;
                if (mContactListBox.HorizontalExtent < w)
                    mContactListBox.HorizontalExtent = w;

		        var backgroundRect = new Rectangle(e.Bounds.X, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height - 3);
                var textRect = new Rectangle(e.Bounds.X + emailStartPoint, e.Bounds.Y, e.Bounds.Width - emailStartPoint, e.Bounds.Height);

                // Selected rows get a light-blue fill inset by 1 px at the top and 3 px in height.
                // Other rows use the default background.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    graphics.FillRectangle(new SolidBrush(Color.FromArgb(195, 225, 255)), backgroundRect);
                    graphics.DrawString(item.Email, mContactListBox.Font, System.Drawing.Brushes.Black, textRect, stringFormat);
                }
                else
                {
                    e.DrawBackground();
                    graphics.DrawString(item.Email, mContactListBox.Font, System.Drawing.Brushes.Black, textRect, stringFormat);
                }

                int imgStartPoint = e.Bounds.X + 2;
                if (img != null)
                {
                    graphics.DrawImage(img, new Rectangle(imgStartPoint, e.Bounds.Y + 7, 16, 16));
                    imgStartPoint = imgStartPoint + 20;
                    img.Dispose();
                    img = null;
                }

                if (roleBitmap != null)
                {
                    graphics.DrawImage(roleBitmap, new Rectangle(imgStartPoint, e.Bounds.Y + 7, 16, 16));
                    roleBitmap.Dispose();
                    roleBitmap = null;
                }

                stringFormat.Dispose();
                stringFormat = null;
            }
        }

        /// <summary>
        /// Resolves the row under the mouse and routes it through the contact-picker handler, so
        /// double-clicking a non-owner adds that address to the text box.
        /// </summary>
        private void mContactListBox_DoubleClick(object sender, EventArgs e)
        {
            System.Drawing.Point pt = mContactListBox.PointToClient(Control.MousePosition);
            int index = mContactListBox.IndexFromPoint(pt);
            FileAccessEntry fileAccessEntry = null;
            if (index >= 0 && index < mContactListBox.Items.Count)
                fileAccessEntry = (FileAccessEntry)mContactListBox.Items[index];

            if(fileAccessEntry != null)
                mContactsForm_OnActionRaised(this, ActionTypes.AddToContactList, fileAccessEntry);
        }

        /// <summary>
        /// A new selection can change whether Remove is enabled.
        /// </summary>
        private void mContactListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            activateButtons();
        }
    }
}
