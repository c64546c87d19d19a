using System;

namespace DrariFen.Client
{
    public partial class MainFormEx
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrariFen.Client.MainFormEx));
            this.defaultAccountRegistrationCtrl = new DrariFen.Client.UI.UserControls.AccountRegistrationCtrl();
            this.oAuthAccountRegistrationCtrl = new DrariFen.Client.UI.UserControls.AccountRegistrationCtrl2();
            this.SuspendLayout();
            // 
            // defaultAccountRegistrationCtrl
            // 
            this.defaultAccountRegistrationCtrl.BackColor = System.Drawing.Color.White;
            this.defaultAccountRegistrationCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.defaultAccountRegistrationCtrl.IsReadOnly = false;
            this.defaultAccountRegistrationCtrl.Location = new System.Drawing.Point(0, 0);
            this.defaultAccountRegistrationCtrl.Name = "defaultAccountRegistrationCtrl";
            this.defaultAccountRegistrationCtrl.Size = new System.Drawing.Size(612, 371);
            this.defaultAccountRegistrationCtrl.TabIndex = 0;
            // 
            // oAuthAccountRegistrationCtrl
            // 
            this.oAuthAccountRegistrationCtrl.BackColor = System.Drawing.Color.White;
            this.oAuthAccountRegistrationCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oAuthAccountRegistrationCtrl.IsReadOnly = false;
            this.oAuthAccountRegistrationCtrl.Location = new System.Drawing.Point(0, 0);
            this.oAuthAccountRegistrationCtrl.Name = "oAuthAccountRegistrationCtrl";
            this.oAuthAccountRegistrationCtrl.Size = new System.Drawing.Size(612, 371);
            this.oAuthAccountRegistrationCtrl.TabIndex = 0;
            // 
            // MainFormEx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(612, 371);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(620, 398);
            this.Name = "MainFormEx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Welcome to MiviTec for Google Apps";
            this.Load += new System.EventHandler(this.MainFormEx_Load);
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.MainFormEx_ControlAdded);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFormEx_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private DrariFen.Client.UI.UserControls.AccountRegistrationCtrl defaultAccountRegistrationCtrl;
        private DrariFen.Client.UI.UserControls.AccountRegistrationCtrl2 oAuthAccountRegistrationCtrl;
    }
}
