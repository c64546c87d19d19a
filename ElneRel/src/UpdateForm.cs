/*
 * Asks whether to install a new version of the product, whose name comes from the registry or from
 * configuration. Construction runs InitializeComponent and then DoBranding; the two-argument
 * constructor then sets whether Yes opens mUrl in a browser or, by default, kills processes named
 * by the ProcessName setting, waits three seconds and starts the installer at Program.UpdatePath.
 * The form stays on top of other windows, and Remind me later only logs and closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using DrariFen.Utility;

namespace ElneRel
{
    public class UpdateForm : System.Windows.Forms.Form
    {
        private IContainer components;
        private System.Windows.Forms.Button mYesButton;
        private System.Windows.Forms.Button mLaterButton;
        private System.Windows.Forms.Label mUpdateDescLabel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.mYesButton = new System.Windows.Forms.Button();
            this.mLaterButton = new System.Windows.Forms.Button();
            this.mUpdateDescLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mYesButton
            // 
            this.mYesButton.Font = new System.Drawing.Font("Arial", 9F);
            this.mYesButton.Location = new System.Drawing.Point(67, 52);
            this.mYesButton.Name = "mYesButton";
            this.mYesButton.Size = new System.Drawing.Size(92, 27);
            this.mYesButton.TabIndex = 1;
            this.mYesButton.Text = "Yes";
            this.mYesButton.UseVisualStyleBackColor = true;
            this.mYesButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // mLaterButton
            // 
            this.mLaterButton.Font = new System.Drawing.Font("Arial", 9F);
            this.mLaterButton.Location = new System.Drawing.Point(165, 52);
            this.mLaterButton.Name = "mLaterButton";
            this.mLaterButton.Size = new System.Drawing.Size(140, 27);
            this.mLaterButton.TabIndex = 2;
            this.mLaterButton.Text = "Remind me later";
            this.mLaterButton.UseVisualStyleBackColor = true;
            this.mLaterButton.Click += new System.EventHandler(this.button2_Click);
            // 
            // mUpdateDescLabel
            // 
            this.mUpdateDescLabel.Font = new System.Drawing.Font("Arial", 9F);
            this.mUpdateDescLabel.Location = new System.Drawing.Point(12, 9);
            this.mUpdateDescLabel.Name = "mUpdateDescLabel";
            this.mUpdateDescLabel.Size = new System.Drawing.Size(293, 35);
            this.mUpdateDescLabel.TabIndex = 3;
            this.mUpdateDescLabel.Text = "Do you wish to install a new version of {0}?";
            // 
            // UpdateForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(317, 85);
            this.Controls.Add(this.mUpdateDescLabel);
            this.Controls.Add(this.mLaterButton);
            this.Controls.Add(this.mYesButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updates are available";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        string mProductName = String.Empty;
        bool mDirectDownload = true;
        string mUrl = String.Empty;


        // Constructor for the UpdateForm class
        public UpdateForm()
        {
            InitializeComponent();
            DoBranding();
        }


        /// <summary>
        /// this() runs first, so the label is already branded when the download mode and URL are
        /// stored.
        /// </summary>
        public UpdateForm(bool directDownload, string url) : this()
        {
            mDirectDownload = directDownload;
            mUrl = url;
        }


        private void DoBranding()
        {
            mProductName = GetProductName();
            // The product name fills the {0} placeholder; a null or empty name just drops out of
            // the sentence, since string.Format writes nothing for it.
            mUpdateDescLabel.Text = string.Format( mUpdateDescLabel.Text, mProductName);
        }

        private string GetProductName()
        {
            string productName = String.Empty;
            try
            {
                string registryBase = ConfigurationManager.AppSettings[ "Gartelix.RegistryBase" ];
                using ( RegistryKey keyProduct = Registry.LocalMachine.OpenSubKey( registryBase ) )
                {
                    if ( keyProduct != null )
                    {
                        // Reads the ProductName value; a missing value gives null and so the
                        // ProductName setting below, while a missing key keeps the empty string.
                        productName = ( String ) keyProduct.GetValue( "ProductName" );
                        keyProduct.Close();
                    }
                }
            }
            catch ( Exception )
            {
            }

            if (productName == null)
            {
                productName = ConfigurationManager.AppSettings[ "ProductName" ];
            }

            return productName;
        }


        private void button1_Click( object sender, EventArgs e )
        {
            if ( mDirectDownload == false )
            {
                InternetBrowser.LaunchBrowser( mUrl );

                Close();
            }
            else
            {
                try
                {
                    string processName = ConfigurationManager.AppSettings[ "ProcessName" ];
                    // Every process with the configured name is killed; when none are running the
                    // array is empty and the loop is skipped.
                    Process[] mSyncProcesses = Process.GetProcessesByName( processName );
                    foreach ( Process mSyncProcess in mSyncProcesses )
                    {
                        mSyncProcess.Kill();
                    }

                    // wait 3 seconds to let process handles get released after we killed them
                    Thread.Sleep( 3000 );

                    Process.Start( Program.UpdatePath );

                    DBG.INFO("The latest update has been successfully installed.");

                    Close();
                }
                catch (Exception ex)
                {
                    // Any exception ends here: it is logged and the form stays open for another
                    // try.
                    DBG.ERROR( ex.ToString() );
                }
            }
        }

        private void button2_Click( object sender, EventArgs e )
        {
            DBG.INFO("The latest update couldn't be installed, because user click \"Remind me later\" button.");
            Close();
        }
    }
}
