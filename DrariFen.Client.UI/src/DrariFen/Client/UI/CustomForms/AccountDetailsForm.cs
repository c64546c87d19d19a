using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    public partial class AccountDetailsForm : Form
    {
        // Storage usage text template as set up in the designer
        private string storageUsageFormat;

        // Context of the thread that created the form, used to update controls from the worker
        private SynchronizationContext uiContext;

        public AccountDetailsForm(bool isConnected)
        {
            InitializeComponent();
            uiContext = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            // Cached values are shown at once, before any network request, so the dialog never
            // opens empty.
            PopulateMetaData();

            // Only try to attempt fetching upated Google Docs preferences data if we are online
            if (isConnected)
            {
                // The metadata load runs on its own thread so opening the dialog does not wait on
                // the network.
                ThreadStart threadStart = new ThreadStart(PerformMetadataRequest);
                Thread aThread = new Thread(threadStart);
                aThread.Name = "PerformMetadataRequest";
                aThread.Start();
            }
            else
            {
                // Offline, only cached data is shown, so the notice tells the user it comes from a
                // previous session.
                statusLabel.Visible = true;
            }
        }

        #region Multithreaded Methods

        //work thread
        private void PerformMetadataRequest()
        {
            bool result = false;
            try
            {
                // Fetch the latest data from Google for our account
                GoogleDocsMetadataManager.Instance.LoadMetaData(ConfigManager.Instance.PrimaryEmail);
                result = true;
            }
            catch (Exception e)
            {
                // On failure the error is logged and the cached values already on screen stay as
                // they are.
                DBG.ERROR(e.Message);
            }

            if (result == true)
            {
                try
                {
                    if (InvokeRequired)
                    {
                        // Controls may only be updated from the thread that created them. Invoke
                        // blocks this worker until the UI thread has repopulated the form.
                        MethodInvoker m = () => PopulateMetaData();
                        Invoke(m);
                    }
                    else
                    {
                        // No window handle (not created yet or already destroyed), so the update is
                        // posted to the creating thread and skipped if the form has been closed.
                        uiContext.Post(state =>
                        {
                            if (!IsDisposed)
                            {
                                PopulateMetaData();
                            }
                        }, null);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // The form was closed while the request ran.
                    DBG.ERROR(ex.Message);
                }
            }
        }

        #endregion

        #region Data Update Methods

        // Populates the form with content read from our cached metadata object (no network calls)
        private void PopulateMetaData()
        {
            // Populate email address
            setEmail(ConfigManager.Instance.PrimaryEmail);

            // Populate storage usage
            long maxStorageUsage = GoogleDocsMetadataManager.Instance.QuotaBytesTotal;
            long currentStorageUsage = GoogleDocsMetadataManager.Instance.QuotaBytesUsed;
            setStorageUsage(currentStorageUsage, maxStorageUsage);

            // Populate enable to all file type info
            setEnabledToUploadAnyFile(GoogleDocsMetadataManager.Instance.IsPremiumUser);

            // Populate the allowed file type sizes
            setAllowedFileTypeSizes(GoogleDocsMetadataManager.Instance.IsPremiumUser);

            // Populate licence status and expiration
            setLicenceDetails(ConnectLicenseManager.Instance.StatusCode, ConnectLicenseManager.Instance.LicenseExpiration);

        }

        // Show storage usage and progress bar in percentage
        public void setStorageUsage(long usageBytes, long maxUsageBytes)
        {
            if (storageUsageFormat == null)
            {
                // Capture the designer template once, before the first overwrite. Later calls,
                // such as the refresh from the background thread, would otherwise read back
                // already-formatted text with no {0}/{1}/{2} placeholders left.
                storageUsageFormat = labelStorageUsage.LabelTextList[0].LabelText;
            }

            string sUsage = ConstructFileSize(usageBytes, "0 Byte");
            string sMaxUsage = ConstructFileSize(maxUsageBytes, "0 Byte");

            // A zero or negative value on either side skips the division, so a zero quota cannot
            // divide by zero. Both sizes then show "0 Byte" at 0%.
            if (usageBytes > 0 && maxUsageBytes > 0)
            {
                // The percentage is computed in double so usageBytes * 100 cannot overflow a long.
                // The cast truncates, so 1.5 GB used of 15 GB gives 10, and 99.9% shows as 99.
                int position = (int)((usageBytes * 100.0) / maxUsageBytes);            
                if (position >= 0 && position <= 100)
                {
                    progressControl1.PositionValue = position;
                }
                else
                {
                    if (position < 0)
                    {
                        position = 0;
                        progressControl1.PositionValue = 0;
                    }
                    // Usage above the quota, e.g. 20 GB of 15 GB (133%), is pinned to 100 for both
                    // the bar and the text.
                    if (position > 100)
                    {
                        position = 100;
                        progressControl1.PositionValue = 100;
                    }
                }
                labelStorageUsage.LabelTextList[0].LabelText = string.Format(storageUsageFormat, sUsage, position, sMaxUsage);
            }
            else
            {
                progressControl1.PositionValue = 0;
                labelStorageUsage.LabelTextList[0].LabelText = string.Format(storageUsageFormat, ConstructFileSize(0, "0 Byte"), 0, ConstructFileSize(0, "0 Byte"));
            }
        }
        
        // Creates user friendly file size
        private string ConstructFileSize(long byteCount, string defaultSize)
        {
            // Result size
            string sFileSize = defaultSize;

            if (byteCount >= 1073741824)
            {
                // "##.##" drops trailing zeros, so 1.5 × 2^30 bytes shows "1.5 GB" and exactly
                // 2^30 bytes shows "1 GB". The thresholds are 2^30, 2^20 and 2^10.
                sFileSize = String.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";
            }
            else if (byteCount >= 1048576)
            {
                sFileSize = String.Format("{0:##.##}", byteCount / 1048576.0) + " MB";
            }
            else if (byteCount >= 1024)
            {
                sFileSize = String.Format("{0:##.##}", byteCount / 1024.0) + " KB";
            }
            else if (byteCount > 0 && byteCount < 1024)
            {
                // Zero or negative counts fall through to defaultSize.
                sFileSize = byteCount.ToString() + " Bytes";
            }

            return sFileSize;
        }

        // Show email address
        public void setEmail(string email)
        {
            mEmailLabel.LabelTextList[0].LabelText = email;
        }

        // Set whether or not the user is allowed to upload any file type to Google Docs
        public void setEnabledToUploadAnyFile(bool enabled)
        {
            // Index 1 is the value part; index 0 holds the caption set in the designer.
            lblUploadAnyFile.LabelTextList[1].LabelText = enabled ? "YES" : "NO";
            lblUploadAnyFile.LabelTextList[1].TextColor = enabled ? Color.Green : Color.Red;
        }

        // Show max file limits for each file type
        private void setAllowedFileTypeSizes(bool enabledToUploadAnyFile)
        {     
            // Set document size
            if (GoogleDocsMetadataManager.Instance.MaxUploadSize.ContainsKey("document"))
            {
                setFileSizeLimitDocuments(ConstructFileSize((long)GoogleDocsMetadataManager.Instance.MaxUploadSize["document"], "unsupported"));
            }
            else
            {
                // A zero count always returns the default, so a type the server does not list
                // shows "unsupported".
                setFileSizeLimitDocuments(ConstructFileSize(0, "unsupported"));
            }

            // Set spreadsheet size
            if (GoogleDocsMetadataManager.Instance.MaxUploadSize.ContainsKey("spreadsheet"))
            {
                setFileSizeLimitSpreadsheets(ConstructFileSize((long)GoogleDocsMetadataManager.Instance.MaxUploadSize["spreadsheet"], "unsupported"));
            }
            else
            {
                setFileSizeLimitSpreadsheets(ConstructFileSize(0, "unsupported"));
            }

            //Set presentation size
            if (GoogleDocsMetadataManager.Instance.MaxUploadSize.ContainsKey("presentation"))
            {
                setFileSizeLimitPresentations(ConstructFileSize((long)GoogleDocsMetadataManager.Instance.MaxUploadSize["presentation"], "unsupported"));
            }
            else
            {
                setFileSizeLimitPresentations(ConstructFileSize(0, "unsupported"));
            }

            // Set PDF size
            if (GoogleDocsMetadataManager.Instance.MaxUploadSize.ContainsKey("pdf"))
            {
                setFileSizeLimitPDFFiles(ConstructFileSize((long)GoogleDocsMetadataManager.Instance.MaxUploadSize["pdf"], "unsupported"));
            }
            else
            {
                setFileSizeLimitPDFFiles(ConstructFileSize(0, "unsupported"));
            }

            // Set Generic Files
            if (enabledToUploadAnyFile && GoogleDocsMetadataManager.Instance.MaxUploadSize.ContainsKey("file"))
            {
                setFileSizeLimitGenericFiles(ConstructFileSize((long)GoogleDocsMetadataManager.Instance.MaxUploadSize["file"], "unsupported"));
            }
            else
            {
                setFileSizeLimitGenericFiles("N/A");
            }

            // Set Audio
            if (GoogleDocsMetadataManager.Instance.MaxUploadSize.ContainsKey("audio"))
            {
                labelAudio.Visible = true;
                setFileSizeLimitAudioFiles(ConstructFileSize((long)GoogleDocsMetadataManager.Instance.MaxUploadSize["audio"], "unsupported"));
            }
            else
            {
                // The audio row is hidden entirely when no audio limit is reported.
                labelAudio.Visible = false;
                setFileSizeLimitAudioFiles(ConstructFileSize(0, "unsupported"));
            }
        }

        // Show max file limit for document 
        public void setFileSizeLimitDocuments(string limit)
        {
            labelDocuments.LabelTextList[1].LabelText = limit;
        }

        // Show max file limit for spreadsheet 
        public void setFileSizeLimitSpreadsheets(string limit)
        {
            labelSpreadSheets.LabelTextList[1].LabelText = limit;
        }

        // Show max file limit for presentations 
        public void setFileSizeLimitPresentations(string limit)
        {
            labelPresentations.LabelTextList[1].LabelText = limit;
        }

        // Show max file limit for pdf 
        public void setFileSizeLimitPDFFiles(string limit)
        {
            labelPDF.LabelTextList[1].LabelText = limit;
        }

        // Show max file limit for Audio 
        public void setFileSizeLimitAudioFiles(string limit)
        {
            labelAudio.LabelTextList[1].LabelText = limit;
        }

        // Show max file limit for All 
        public void setFileSizeLimitGenericFiles(string limit)
        {
            labelGeneric.LabelTextList[1].LabelText = limit;
        }

        // Show licence status with expiration date
        public void setLicenceDetails(ConnectLicenseManager.Status status, string expirationDate)
        { 
            string sStatus = ""; // success message       

            // Display licence status
            switch (status)
            {
                case ConnectLicenseManager.Status.LICENSED:
                    sStatus = "Licensed";
                    linkLabelRenewInstructions.Visible = false;
                    break;
                case ConnectLicenseManager.Status.TRIAL:
                    linkLabelRenewInstructions.Visible = true;
                    sStatus = "Trial";
                    break;
                case ConnectLicenseManager.Status.EXPIRED:
                    sStatus = "Expired";
                    break;
                // An unknown status leaves the text empty. EXPIRED and unknown leave the link's
                // visibility as it was last set, which starts out visible.
                default :
                    break;
            }

            labelAccountStatus.LabelTextList[1].LabelText = sStatus;     
            labelExpirationDate.LabelTextList[1].LabelText = expirationDate;
        }

        #endregion

        #region Link Label & Button Click Handlers

        // handle 'renew instructions' link
        private void linkLabelRenewInstructions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // An empty or malformed address makes MailAddress throw; the catch below logs it
                // and no page opens.
                System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(mEmailLabel.LabelTextList[0].LabelText);

                // The host is lowercased so Gmail addresses in any case get their own instructions
                // page.
                if (String.Compare(address.Host.ToLower(), "gmail.com") != 0)
                {
                    Landing.DoRedirectLanding(Landing.PageType.license_renew_instructions);
                }
                else
                {
                    Landing.DoRedirectLanding(Landing.PageType.license_renew_instructions_gmail);
                }

            }
            catch (Exception ex1)
            {
                DBG.ERROR(ex1.ToString());
            }
        }

        // Handle close button click
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Do nothing because a DialogResult if OK is set automatically by the button, and the dialogue closes
        }


        #endregion

        #region Keyboard Events

        // Override the parent form's ProcessCmdKey methods to provide functionality for ESC and returns
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 0x0100 is WM_KEYDOWN, so Return and Escape act once per key press. Return closes
            // with OK and Escape with Cancel.
            if (msg.Msg == 0x0100)
            {
                switch (keyData)
                {
                    case Keys.Return:
                        DialogResult = DialogResult.OK;
                        this.Close();
                        break;

                    case Keys.Escape:
                        DialogResult = DialogResult.Cancel;
                        this.Close();
                        break;
                }
            }

            // The base handler is still called after closing, and its result is returned.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion
    }
}
