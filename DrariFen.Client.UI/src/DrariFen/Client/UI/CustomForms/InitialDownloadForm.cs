/*
 * Dialog that asks how many recent documents to download up front, from none through a fixed count
 * to all. The constructor preselects the caller's index, and the chosen index is read back through
 * DownloadSelectionIndex once the dialog closes with OK. Picking the last entry asks for
 * confirmation, and declining puts the previous choice back. Return commits the current choice
 * like the OK button, while Escape closes with Cancel and leaves the stored index as it was.
 */
namespace DrariFen.Client.UI.CustomForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DrariFen.Utility;

    public class InitialDownloadForm : Form
    {
        private IContainer components;
        private Label labelMessage;
        private ComboBox downloadComboBox;
        private LinkLabel linkLabel1;
        private Panel panel1;
        private Button mButtonOk;
        private GroupBox groupBox1;
        /// <summary>
        /// Last committed combo index. It starts as the constructor's argument and is the value
        /// DownloadSelectionIndex returns.
        /// </summary>
        private int downloadSelectionIndex;
        /// <summary>
        /// Stays false while the constructor sets the initial selection, so that assignment does
        /// not raise the confirmation prompt.
        /// </summary>
        private bool isformready;
        private string whatsThisLink;

        public InitialDownloadForm(int initialIndex)
        {
            this.InitializeComponent();
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            this.downloadSelectionIndex = initialIndex;
            this.downloadComboBox.SelectedIndex = this.downloadSelectionIndex;
            this.whatsThisLink = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.ConnectConfig, "Preferences", "WhatsThisURL", string.Empty);
            this.isformready = true;
        }

        private void downloadComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 4 is the "Download All" entry. A Cancel answer to the prompt reverts the combo
            // to the last committed index.
            if (this.isformready && ((this.downloadComboBox.SelectedIndex == 4) && (MessageBoxEx.ShowDialog(this, "Confirmation Message", "\nIf you have many large files in Google Docs, this may take a while.", "\nDo you want to continue?", MessageBoxDefaultButton.Button2, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, new Size(400, 0xb9)) == DialogResult.Cancel)))
            {
                this.downloadComboBox.SelectedIndex = this.downloadSelectionIndex;
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Landing.DoRedirectLanding(Landing.PageType.WhatsThisLink);
        }

        private void mButtonOk_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            base.Close();
            // Records the chosen index for DownloadSelectionIndex, which the caller can still read
            // after Close.
            this.downloadSelectionIndex = this.downloadComboBox.SelectedIndex;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 0x100 is the Windows key-down message, so Escape and Return are handled here before
            // the focused control sees them.
            if (msg.Msg == 0x100)
            {
                if (keyData == Keys.Escape)
                {
                    base.DialogResult = DialogResult.Cancel;
                    base.Close();
                }
                if (keyData == Keys.Return)
                {
                    this.downloadSelectionIndex = this.downloadComboBox.SelectedIndex;
                    base.DialogResult = DialogResult.OK;
                    base.Close();
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public int DownloadSelectionIndex
        {
            get
            {
                return this.downloadSelectionIndex;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InitialDownloadForm));
            this.labelMessage = new Label();
            this.downloadComboBox = new ComboBox();
            this.linkLabel1 = new LinkLabel();
            this.panel1 = new Panel();
            this.mButtonOk = new Button();
            this.groupBox1 = new GroupBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelMessage.BackColor = Color.Transparent;
            this.labelMessage.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labelMessage.ForeColor = Color.FromArgb(24, 24, 24);
            this.labelMessage.ImeMode = ImeMode.NoControl;
            this.labelMessage.Location = new Point(12, 9);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(405, 64);
            this.labelMessage.TabIndex = 34;
            this.labelMessage.Text = "MiviTec automatically downloads files from Google Docs.\r\n\r\nHow many files do you want to download now?";
            this.downloadComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.downloadComboBox.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(238)));
            this.downloadComboBox.FormattingEnabled = true;
            this.downloadComboBox.Items.AddRange(new object[] {
                "None - Download when opened",
                "Download the 5 latest documents",
                "Download the 10 latest documents",
                "Download the 25 latest documents",
                "Download All"});
            this.downloadComboBox.Location = new Point(15, 76);
            this.downloadComboBox.Name = "downloadComboBox";
            this.downloadComboBox.Size = new Size(224, 23);
            this.downloadComboBox.TabIndex = 41;
            this.downloadComboBox.SelectedIndexChanged += new EventHandler(this.downloadComboBox_SelectedIndexChanged);
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(238)));
            this.linkLabel1.LinkColor = Color.SteelBlue;
            this.linkLabel1.Location = new Point(245, 79);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(76, 15);
            this.linkLabel1.TabIndex = 40;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "More Details";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            this.panel1.BackColor = Color.FromArgb(240, 240, 240);
            this.panel1.Controls.Add(this.mButtonOk);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 113);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(429, 50);
            this.panel1.TabIndex = 43;
            this.mButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mButtonOk.BackColor = SystemColors.Control;
            this.mButtonOk.Cursor = Cursors.Hand;
            this.mButtonOk.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(238)));
            this.mButtonOk.Location = new Point(319, 10);
            this.mButtonOk.Name = "mButtonOk";
            this.mButtonOk.Size = new Size(100, 30);
            this.mButtonOk.TabIndex = 31;
            this.mButtonOk.Text = "OK";
            this.mButtonOk.UseVisualStyleBackColor = true;
            this.mButtonOk.Click += new EventHandler(this.mButtonOk_Click);
            this.groupBox1.Dock = DockStyle.Bottom;
            this.groupBox1.Location = new Point(0, 110);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(429, 3);
            this.groupBox1.TabIndex = 44;
            this.groupBox1.TabStop = false;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(252, 252, 252);
            this.ClientSize = new Size(429, 163);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.downloadComboBox);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InitialDownloadForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Download Preferences";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
