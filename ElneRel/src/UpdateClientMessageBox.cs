/*
 * Shows an update prompt whose label names the new version from Program.UpdateVersion.
 * Construction runs InitializeComponent and then DoBranding, which fills the {0} in the label
 * text; the two-argument constructor then picks what the Install button does. That button either
 * opens mUrl in a browser or, by default, kills running processes named by the ProcessName
 * setting, waits and starts the installer at Program.UpdatePath; Not Now only logs and closes.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DrariFen.Utility;

namespace ElneRel
{
    public class UpdateClientMessageBox : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label mUpdateDescLabel;
        private Button button1;
        private Button button2;
        private Panel panel1;
        private GroupBox groupBox1;

        // Dispose method - we have to dispose the Resource if it's there
        //
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null ) 
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateClientMessageBox));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.mUpdateDescLabel = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // mUpdateDescLabel
            // 
            this.mUpdateDescLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mUpdateDescLabel.Location = new System.Drawing.Point(82, 21);
            this.mUpdateDescLabel.Name = "mUpdateDescLabel";
            this.mUpdateDescLabel.Size = new System.Drawing.Size(331, 41);
            this.mUpdateDescLabel.TabIndex = 1;
            this.mUpdateDescLabel.Text = "A new version of Gartelix Connect ({0}) is available. Would you like to install it n" +
                "ow?";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.button1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(126, 10);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(180, 30);
            this.button1.TabIndex = 2;
            this.button1.Text = "Install Gartelix Connect";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.button2.Location = new System.Drawing.Point(315, 10);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 30);
            this.button2.TabIndex = 3;
            this.button2.Text = "Not Now";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click_1);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( ( byte ) ( ( 240 ) ) ) ) ), ( ( int ) ( ( ( byte ) ( ( 240 ) ) ) ) ), ( ( int ) ( ( ( byte ) ( ( 240 ) ) ) ) ) );
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 102);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(425, 50);
            this.panel1.TabIndex = 4;
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 99);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(425, 3);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // UpdateClientMessageBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb( ( ( int ) ( ( ( byte ) ( ( 252 ) ) ) ) ), ( ( int ) ( ( ( byte ) ( ( 252 ) ) ) ) ), ( ( int ) ( ( ( byte ) ( ( 252 ) ) ) ) ) );
            this.ClientSize = new System.Drawing.Size(425, 152);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mUpdateDescLabel);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateClientMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update available";
            this.Load += new System.EventHandler(this.UpdateClientMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        string mProductName = String.Empty;
        /// <summary>
        /// Defaults to true, so the parameterless constructor takes the kill-and-install path; only
        /// false sends the Install button to the browser.
        /// </summary>
        bool mDirectDownload = true;
        string mUrl = String.Empty;


        // Constructor for the UpdateClientMessageBox class
        public UpdateClientMessageBox()
        {
            InitializeComponent();
            DoBranding();
        }


        /// <summary>
        /// The chained this() call builds and brands the form before these two fields are set, so
        /// they only matter once a button is clicked.
        /// </summary>
        public UpdateClientMessageBox(bool directDownload, string url)
            : this()
        {
            mDirectDownload = directDownload;
            mUrl = url;
        }


        private void DoBranding()
        {
            mProductName = GetProductName();

            // Replaces the {0} placeholder put in by InitializeComponent, which has to run first;
            // a text with no placeholder is left as it is.
            mUpdateDescLabel.Text = string.Format(mUpdateDescLabel.Text, Program.UpdateVersion);
        }

        /// <summary>
        /// Returns the ProductVersion value under the HKLM key named by the Gartelix.RegistryBase
        /// setting; the ProductName setting is used only when the key opens but holds no such
        /// value, while a missing key or any exception leaves an empty string.
        /// </summary>
        private string GetProductName()
        {
            string productName = String.Empty;
            try
            {
                string registryBase = ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
                using (RegistryKey keyProduct = Registry.LocalMachine.OpenSubKey(registryBase))
                {
                    if (keyProduct != null)
                    {
                        productName = (String)keyProduct.GetValue("ProductVersion");
                        keyProduct.Close();
                    }
                }
            }
            catch (Exception)
            {
            }

            if (productName == null)
            {
                productName = ConfigurationManager.AppSettings[ "ProductName" ];
            }

            return productName;
        }


        private void button1_Click_1(object sender, EventArgs e)
        {
            if ( mDirectDownload == false )
            {
                InternetBrowser.LaunchBrowser(mUrl);

                Close();
            }
            else
            {
                try
                {
                    string processName = ConfigurationManager.AppSettings[ "ProcessName" ];
                    Process[] mSyncProcesses = Process.GetProcessesByName( processName );
                    foreach ( Process mSyncProcess in mSyncProcesses )
                    {
                        mSyncProcess.Kill();
                    }

                    // wait 3 seconds to let process handles get released after we killed them
                    System.Threading.Thread.Sleep( 3000 );

                    // The installer is only started here; nothing waits for it to exit before the
                    // log line and Close run.
                    Process.Start( Program.UpdatePath );

                    DBG.INFO("The latest update has been successfully installed.");

                    Close();
                }
                catch (Exception ex)
                {
                    // On any failure, such as a process that can't be killed or a missing
                    // installer, the error is logged and Close is skipped.
                    DBG.ERROR( ex.ToString() );
                }
            }
        }

        private void button2_Click_1(object sender, EventArgs e)
        {
            DBG.INFO("The latest update couldn't be installed, because user click \"Remind me later\" button.");
            Close();
        }

        private void UpdateClientMessageBox_Load(object sender, EventArgs e)
        {
            if (this.Parent == null)
                CenterToScreen();
        }
    }
}
