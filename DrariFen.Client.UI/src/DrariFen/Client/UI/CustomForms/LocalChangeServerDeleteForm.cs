/*
 * Conflict notice with an icon, a message loaded from resources and a single OK button. The OK
 * button, Escape and Return each close the dialog with DialogResult.Ignore, so callers get the
 * same result from any of them.
 */
namespace DrariFen.Client.UI.CustomForms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DrariFen.Utility;

    public class LocalChangeServerDeleteForm : Form
    {
        private IContainer components;
        private PictureBox pictureBox;
        private Label labelMessage;
        private Button mButtonOk;
        private Panel panel1;
        private GroupBox groupBox1;

        public LocalChangeServerDeleteForm()
        {
            this.InitializeComponent();
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 0x100 is the Windows key-down message.
            if (msg.Msg == 0x100)
            {
                if (keyData == Keys.Escape)
                {
                    this.DialogResult = DialogResult.Ignore;
                    this.Close();
                    // Returning false skips base key processing for Escape, whereas Return below
                    // still falls through to it.
                    return false;
                }
                if (keyData == Keys.Return)
                {
                    this.DialogResult = DialogResult.Ignore;
                    this.Close();
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalChangeServerDeleteForm));
            this.pictureBox = new PictureBox();
            this.labelMessage = new Label();
            this.mButtonOk = new Button();
            this.panel1 = new Panel();
            this.groupBox1 = new GroupBox();
            ((ISupportInitialize)this.pictureBox).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.pictureBox.Image = Resource.conflict_64x64;
            this.pictureBox.Location = new Point(12, 12);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(64, 64);
            this.pictureBox.TabIndex = 28;
            this.pictureBox.TabStop = false;
            this.labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelMessage.BackColor = Color.Transparent;
            this.labelMessage.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labelMessage.ImeMode = ImeMode.NoControl;
            this.labelMessage.Location = new Point(89, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(244, 108);
            this.labelMessage.TabIndex = 29;
            this.labelMessage.Text = resources.GetString("labelMessage.Text");
            this.mButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mButtonOk.BackColor = SystemColors.Control;
            this.mButtonOk.Cursor = Cursors.Hand;
            this.mButtonOk.DialogResult = DialogResult.Ignore;
            this.mButtonOk.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(238)));
            this.mButtonOk.Location = new Point(237, 10);
            this.mButtonOk.Name = "mButtonOk";
            this.mButtonOk.Size = new Size(100, 30);
            this.mButtonOk.TabIndex = 30;
            this.mButtonOk.Text = "OK";
            this.mButtonOk.UseVisualStyleBackColor = true;
            this.panel1.BackColor = Color.FromArgb(240, 240, 240);
            this.panel1.Controls.Add(this.mButtonOk);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 140);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(347, 50);
            this.panel1.TabIndex = 31;
            this.groupBox1.Dock = DockStyle.Bottom;
            this.groupBox1.Location = new Point(0, 137);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(347, 3);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(252, 252, 252);
            this.ClientSize = new Size(347, 190);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocalChangeServerDeleteForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Conflict Detected";
            ((ISupportInitialize)this.pictureBox).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
