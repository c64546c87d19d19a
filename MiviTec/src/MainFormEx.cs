/*
 * Hosts the main window, which shows either a sign-in control or the dashboard control and carries
 * traffic between the dashboard, the shell passed to the constructor and the document service
 * singleton. The constructor chooses the sign-in control from the configured auth type. If the
 * stored credentials for that type are complete, it swaps in the dashboard at once, and each swap
 * fires ControlAdded, which sets the title, size and border for the control that arrived. Actions
 * raised by either control go through one large switch that turns them into shell calls, queued
 * document messages or modal dialogs. Service progress events and several public updaters may
 * arrive on worker threads and are posted to the UI thread before they touch the dashboard.
 * Closing only hides the window unless QuitFlag is set; with QuitFlag set, the form drops its
 * session and service subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using Microsoft.Win32;
using DrariFen.Client.UI.UserControls;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;
using System.Collections;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using Google.GData.Documents;
using Google.Documents;
using DrariFen.EvriMex.Utility;
using DrariFen.Client.UI;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.Classes;


namespace DrariFen.Client
{
    public partial class MainFormEx : Form
    {
        #region - Private Attributes -

        /// <summary>
        /// Windows sends this message when activation moves to or from this application. WndProc
        /// reads WParam: nonzero means this application is becoming active.
        /// </summary>
        private const int WM_ACTIVATEAPP = 0x001C;
        /// <summary>
        /// Windows sends this message when the user session is about to end. WndProc reacts to it
        /// by asking the shell to exit, then still passes the message on to the base handler.
        /// </summary>
        private static int WM_QUERYENDSESSION = 0x0011;

        /// <summary>
        /// Shell given to the constructor. Most dashboard actions, logout, polling and the pending
        /// queue counts shown in progress updates are delegated to it.
        /// </summary>
        private AutoSyncMonitorShell mShell;
        /// <summary>
        /// Backing field for QuitFlag. While it is false, the close button hides the form instead
        /// of closing it.
        /// </summary>
        private bool _mQuitFlag;

        /// <summary>
        /// Lower-cased local paths of items pushed to the dashboard. PushToDashBoard adds entries
        /// without duplicates. The rename dialogs query this list to find out whether a name is
        /// already taken. PerformLogoutProcess clears it.
        /// </summary>
        private List<string> mActivityItemList = new List<string>();
        /// <summary>
        /// Built with the form but only added to Controls once the user is signed in. Its Name, set
        /// in the constructor, is the key that every ContainsKey check and the ControlAdded handler
        /// use to tell whether the dashboard is showing.
        /// </summary>
        private DashBoardCtrl mDashBoardCtrl = new DashBoardCtrl();
        private List<string> mGDocsFolderId = new List<string>();
        /// <summary>
        /// Busy form that is showing, or null when there is none. DisplayBusySpinner creates it
        /// only while it is null and CloseBusySpinner sets it back to null, so at most one exists
        /// at a time.
        /// </summary>
        private UI.CustomForms.SimpleBusyForm mBusySpinner;
        /// <summary>
        /// Last upload percentage forwarded to the mail slot. Starting at -1 lets a first report of
        /// 0 through. Example: reports of 0, 7, 10, 10 and 30 send 0, 10 and 30; 7 is not a
        /// multiple of ten and the second 10 repeats the stored value.
        /// </summary>
        private int mPrevPos = -1;


        #endregion

        #region - Public Attributes -

        /// <summary>
        /// While true, the three service progress handlers return at once, both on the worker
        /// thread and again after being posted to the UI thread.
        /// </summary>
        public bool TerminateRequested;

        /// <summary>
        /// Set by WndProc from WM_ACTIVATEAPP: true when this application is activated and false
        /// when it is deactivated.
        /// </summary>
        public bool IsActiveWindow;

        /// <summary>
        /// Read by the FormClosing handler. False makes the close button hide the window. True lets
        /// the close go ahead and removes the session-ending and service event subscriptions.
        /// </summary>
        public bool QuitFlag
        {
            get { return _mQuitFlag; }
            set { _mQuitFlag = value; }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Order matters here. InitializeComponent creates both sign-in controls before they are
        /// subscribed. The dashboard gets its Name before any ContainsKey check uses it. Adding a
        /// control to Controls raises ControlAdded, which sizes the window for that control while
        /// the constructor is still running.
        /// </summary>
        public MainFormEx(AutoSyncMonitorShell shell)
        {
            InitializeComponent();

            //**********************************************************
            mShell = shell;

            //**********************************************************
            try
            {
                // A failure to subscribe is only logged. The form is still built but then receives
                // no upload, download, search or sharing updates.
                AddOrRemoveGoogleDataEvents(true);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }

            //**********************************************************
            mDashBoardCtrl.Dock = DockStyle.Fill;
            // Every ContainsKey(mDashBoardCtrl.Name) check and the ControlAdded handler match on
            // this exact name. Changing it without changing those checks would break the switch
            // between sign-in and dashboard.
            mDashBoardCtrl.Name = "mDashBoardCtrl";
            // Dashboard actions and sign-in actions go to the same dispatcher, which picks its
            // behaviour from the ActionTypes value alone, whichever control raised it.
            mDashBoardCtrl.OnActionRaised += new RaiseAction(MainFormEx_OnActionRaised);
            // Double-clicking the dashboard's status area asks the shell to start a polling pass
            // straight away.
            mDashBoardCtrl.OnStatusControlDoubleClicked += new UI.UserControls.StatusControlDoubleClickHandler(mDashBoardCtrl_OnStatusControlDoubleClicked);

            // enforce different type of credential control. Both report here: log off shows the
            // one that the AuthType setting names at that time.
            defaultAccountRegistrationCtrl.OnActionRaised += new RaiseAction(MainFormEx_OnActionRaised);
            oAuthAccountRegistrationCtrl.OnActionRaised += new RaiseAction(MainFormEx_OnActionRaised);
            // Only the sign-in control for the current auth type goes into Controls. Example: with
            // AuthType NONE the default control is added, ControlAdded fires, and the window gets
            // the fixed 620x398 sign-in layout.
            if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE)
            {
                this.Controls.Add(defaultAccountRegistrationCtrl);
            }
            else
            {
                this.Controls.Add(oAuthAccountRegistrationCtrl);
            }

            // enforce control visibility is synced with user settings in configuration file
            if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE
                && !string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail)
                && !string.IsNullOrEmpty(ConfigManager.Instance.Password) ||
                ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAUTH
                && !string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail)
                && !string.IsNullOrEmpty(ConfigManager.Instance.AccessToken)
                && !string.IsNullOrEmpty(ConfigManager.Instance.AccessTokenSecret))
            {
                // there is existing credential stored in config file before this process starts up...so don't ask user for the credential infro anymore
                if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE)
                {
                    // The control is marked read-only before it is removed. Logoff sets IsReadOnly
                    // back to false when it puts the control back, so a returning sign-in screen
                    // can be edited.
                    if (this.Controls.ContainsKey(defaultAccountRegistrationCtrl.Name))
                    {
                        defaultAccountRegistrationCtrl.IsReadOnly = true;
                        this.Controls.Remove(defaultAccountRegistrationCtrl);
                    }
                }
                else
                {
                    if (this.Controls.ContainsKey(oAuthAccountRegistrationCtrl.Name))
                    {
                        oAuthAccountRegistrationCtrl.IsReadOnly = true;
                        this.Controls.Remove(oAuthAccountRegistrationCtrl);
                    }
                }

                // This guard keeps the dashboard from being added twice. The same check appears in
                // the LoginComplete and LogInShowLoginCtrl cases.
                if (!Controls.ContainsKey(mDashBoardCtrl.Name))
                {
                    this.Controls.Add(mDashBoardCtrl);
                    // SetStatusImage returns at once unless the dashboard is in Controls, so this
                    // call has to come after the Add above.
                    SetStatusImage(ConnectLicenseManager.Instance, ConnectLicenseManager.Instance.MessageToolTip, ConnectLicenseManager.Instance.BuyNowURL);
                }
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Passing true subscribes the progress and sharing handlers on the service singleton and passing
        /// false removes them. Removal works with a fresh delegate because delegates compare equal
        /// by target and method. Each true call adds another subscription, and only the constructor
        /// makes one.
        /// </summary>
        private void AddOrRemoveGoogleDataEvents(bool bAdd)
        {
            if (bAdd)
            {
                GoogleDocsServiceManager.Instance.OnDocumentUploadProgress += new DocumentProgressHandler(GoogleDocsServiceManager_OnDocumentUploadProgress);
                GoogleDocsServiceManager.Instance.OnDocumentDownloadProgress += new DocumentProgressHandler(GoogleDocsServiceManager_OnDocumentDownloadProgress);
                GoogleDocsServiceManager.Instance.OnSearchFeedDownloadProgress += new DocumentProgressHandler(GoogleDocsServiceManager_OnSearchFeedDownloadProgress);
                GoogleDocsServiceManager.Instance.OnNewAclEntryCreated += new NewAclEntryNotifyHandler(GoogleDocsServiceManager_OnNewAclEntryCreated);
                GoogleDocsServiceManager.Instance.OnAclEntryDeleted += new DeleteAclEntryNotifyHandler(GoogleDocsServiceManager_OnAclEntryDeleted);
            }
            else
            {
                // Called with false only from FormClosing once QuitFlag is set, so events raised
                // after the real close no longer reach a disposed form.
                GoogleDocsServiceManager.Instance.OnDocumentUploadProgress -= new DocumentProgressHandler(GoogleDocsServiceManager_OnDocumentUploadProgress);
                GoogleDocsServiceManager.Instance.OnDocumentDownloadProgress -= new DocumentProgressHandler(GoogleDocsServiceManager_OnDocumentDownloadProgress);
                GoogleDocsServiceManager.Instance.OnSearchFeedDownloadProgress -= new DocumentProgressHandler(GoogleDocsServiceManager_OnSearchFeedDownloadProgress);
                GoogleDocsServiceManager.Instance.OnNewAclEntryCreated -= new NewAclEntryNotifyHandler(GoogleDocsServiceManager_OnNewAclEntryCreated);
                GoogleDocsServiceManager.Instance.OnAclEntryDeleted -= new DeleteAclEntryNotifyHandler(GoogleDocsServiceManager_OnAclEntryDeleted);
            }
        }

        /// <summary>
        /// A person the share dialog gave access to joins the document's access list on the dashboard.
        /// </summary>
        private void GoogleDocsServiceManager_OnNewAclEntryCreated(object sender, string gDocId, object data)
        {
            // The data argument is cast straight to an access-list entry, so any other type throws
            // here. Its scope value is passed as both identity arguments of the new
            // FileAccessEntry. The last argument is true only when the scope type is exactly
            // "group".
            Google.GData.AccessControl.AclEntry entry = (Google.GData.AccessControl.AclEntry)data;
            AddDocAccessInfo(false, new FileAccessEntry(gDocId, entry.Scope.Value, entry.Scope.Value, entry.Scope.Type, entry.Role.Value, entry.Scope.Type == "group"), gDocId);
        }

        /// <summary>
        /// Forwards the document id and email to RemoveGDocAccessInfo, which passes them to the
        /// dashboard to drop that person's entry.
        /// </summary>
        private void GoogleDocsServiceManager_OnAclEntryDeleted(object sender, string gDocId, string email)
        {
            RemoveGDocAccessInfo(gDocId, email);
        }

        private void mDashBoardCtrl_OnStatusControlDoubleClicked(object sender, object data)
        {
            // Only logs and asks the shell to poll. The double-click's data argument is not used.
            DBG.INFO("mDashBoardCtrl_OnStatusControlDoubleClicked - TriggerEngineToStartPolling");
            mShell.TriggerEngineToStartPolling();
        }

        /// <summary>
        /// Chooses between two layouts depending on whether the dashboard is in Controls. Sign-in:
        /// fixed single border, no maximize or minimize box, 620x398, centred in the primary
        /// screen's working area. Dashboard: sizable, at least 820x616, with saved geometry
        /// restored when the settings say it was saved, otherwise centred. ControlAdded and Load
        /// both call this, so it runs again on every switch.
        /// </summary>
        private void SetMainFormExSizeAndStyle()
        {
            Size size = new Size(620, 398);
            if (!this.Controls.ContainsKey(mDashBoardCtrl.Name))
            {
                this.MinimumSize = size;
                this.Size = size;
                this.FormBorderStyle = FormBorderStyle.FixedSingle;
                this.MaximizeBox = false;
                this.MinimizeBox = false;

                System.Drawing.Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                System.Drawing.Point loginScreenLocation = new System.Drawing.Point();
                // Centres within the working area by hand. Example: a 1920x1040 working area and a
                // 620x398 form give X = (1920-620)/2 = 650 and Y = (1040-398)/2 = 321.
                loginScreenLocation.X = (workingArea.Width - this.Width) / 2;
                loginScreenLocation.Y = (workingArea.Height - this.Height) / 2;
                this.Location = loginScreenLocation;
            }
            else
            {
                // Minimum size for the dashboard layout. The size variable is reused, so its
                // starting 620x398 value is replaced before it is applied.
                size.Width = 820;
                size.Height = 616;
                this.MinimumSize = size;
                this.FormBorderStyle = FormBorderStyle.Sizable;
                this.MaximizeBox = true;
                this.MinimizeBox = true;

                // The stored value must equal the exact string "True". Anything else, including
                // the default "False" or a different capitalisation, takes the first-run branch
                // below.
                if (ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                          "Setting",
                          "MainWindowPreviousLocationAndSizeSaved",
                          "False") == "True")
                {
                    // When the window was saved maximized, only WindowState is restored. The
                    // stored position and size are not read in this case.
                    if (ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                              "Setting",
                              "MainWindowPreviousMaximized",
                              "False") == "True")
                    {
                        // go to maximize state
                        this.WindowState = FormWindowState.Maximized;
                    }
                    else
                    {
                        // reset main window back to previous position
                        System.Drawing.Point location = new System.Drawing.Point();
                        // Missing position keys default to 0, which puts the window at the
                        // top-left corner.
                        location.X = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                                                                              "Setting",
                                                                              "MainWindowPreviousPosX",
                                                                              0);
                        location.Y = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                                                                             "Setting",
                                                                             "MainWindowPreviousPosY",
                                                                             0);
                        // StartPosition is switched to Manual because the designer sets
                        // CenterScreen, and a start position other than Manual would move the
                        // window when it is first shown, overriding this Location.
                        this.StartPosition = FormStartPosition.Manual;
                        this.Location = location;

                        // reset the main window back to previous size
                        int Width = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                                                                              "Setting",
                                                                              "MainWindowPreviousWidth",
                                                                              0);
                        // Missing width and height keys default to 0. The saved values come from
                        // SaveMainFormExSizeAndPosition, which stores them only when the window
                        // was neither maximized nor minimized.
                        int Height = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                                                                              "Setting",
                                                                              "MainWindowPreviousHeight",
                                                                              0);
                        this.Width = Width;
                        this.Height = Height;
                    }
                }
                else
                {
                    // On a low-resolution screen the window is first given the full working area.
                    // The two lines after that replace this with a 700x500 size and a 700x500
                    // minimum, so the window ends at 700x500 and can shrink below the usual
                    // 820x616 minimum.
                    if (ConnectUtils.RunningOnLowResolution())
                    {
                        this.Width = Screen.PrimaryScreen.WorkingArea.Width;
                        this.Height = Screen.PrimaryScreen.WorkingArea.Height;
                        this.MinimumSize = new Size(700, 500);
                        this.Size = new Size(700, 500);
                    }
                    // Reached whenever no geometry was saved, whether the screen is low-resolution
                    // or not.
                    CenterToScreen();
                }
            }
        }

        /// <summary>
        /// Sizes the window for whichever control the constructor added, then subscribes to
        /// SessionEnding. That subscription is removed only in FormClosing when QuitFlag is set.
        /// LoadData runs only when a primary email is configured.
        /// </summary>
        private void MainFormEx_Load(object sender, EventArgs e)
        {
            this.SetMainFormExSizeAndStyle();
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;

            DBG.INFO("THIS IS MAINFORMEX LOAD");
            if (!string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail))
            {
                LoadData();
            }
        }

        /// <summary>
        /// Handle Windows Shutdown event
        /// https://msdn.microsoft.com/en-us/library/system.windows.forms.form_methods(v=vs.100).aspx
        /// https://msdn.microsoft.com/en-us/library/aa924777.aspx
        /// 
        /// As a workardound to perform the shutdown event, we inject the code to handle the WM_MESSAGE by ourselves
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The shell is asked to exit, and the message still falls through to base.WndProc
            // below, so Windows gets its usual reply.
            if (m.Msg == WM_QUERYENDSESSION)
            {
                mShell.DoExit();
            }
            else if (m.Msg == WM_ACTIVATEAPP)
            {
                // Example: WParam 1 marks this application active and stops the taskbar flashing;
                // WParam 0 clears IsActiveWindow and leaves flashing alone.
                if (m.WParam.ToInt32() != 0)
                {
                    IsActiveWindow = true;
                    Win32Util.UnFlashWindow(this);
                }
                else
                {
                    IsActiveWindow = false;
                }
            }

            // Every message, handled above or not, is passed to the base window procedure.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Setting Cancel to false does not block the session from ending. WndProc's
        /// WM_QUERYENDSESSION branch is what asks the shell to exit.
        /// </summary>
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // We do nothing here...but it doesn't work if we don't override this function
            e.Cancel = false;
        }

        public void LoadData()
        {
            // The setting is compared with bool.TrueString, which is "True". Example: a missing
            // key returns the default "False" and the right panel is hidden; only an exact "True"
            // keeps it.
            string showAccessColum =
                ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting", "ShowAccessAndRevisionHistoryColumn", bool.FalseString);
            if (showAccessColum != bool.TrueString)
            {
                mDashBoardCtrl.HideRightPanel();
            }

            // when the Dashboardctrl is login, the login user name is displayed
            mDashBoardCtrl.UpdateUserLogin();
        }

        #region - event

        /// <summary>
        /// Each delegate type matches the signature of one handler below, so BeginInvoke can post a
        /// call back into that same method on the UI thread.
        /// </summary>
        private delegate void DelegateUpdateStatusMessage(string action, ProcessingEventArgs args);
        private delegate void UpdateStatusMessageDelegate(string action, ProcessingEventArgs args);
        private delegate void SetOutBoxItemStatusDelegate(string uniqueDocId, int pos, string errorMsg, SyncConflictType fileStatus);
        private delegate void GoogleDocsServiceManager_OnDocumentDownloadProgressDelegate(object sender, System.Exception ex, Object data);
        private delegate void GoogleDocsServiceManager_OnSearchFeedDownloadProgressDelegate(object sender, System.Exception ex, Object data);
        private delegate void GoogleDocsServiceManager_OnDocumentUploadProgressDelegate(object sender, System.Exception ex, Object data);

        /// <summary>
        /// The termination checks run on the calling thread and again when the posted call
        /// re-enters on the UI thread, so a flag set in between still drops the event. Data that is
        /// not AsyncProgressInfo is ignored. The dashboard gets the progress, any exception and the
        /// shell's pending queue count.
        /// </summary>
        private void GoogleDocsServiceManager_OnDocumentDownloadProgress(object sender, System.Exception ex, Object data)
        {
            if (this.IsDisposed || this.TerminateRequested || GoogleDocsServiceManager.Instance.TerminateDownloadAsyncProcess)
                return;

            // If this UI control creation resides in another thread, the thread which calls this function 
            //   needs to be synchronized using beginInvoke
            if (this.InvokeRequired)
            {
                // BeginInvoke posts the call without waiting, so the worker thread raising the
                // event is never blocked by the UI.
                this.BeginInvoke(new GoogleDocsServiceManager_OnDocumentDownloadProgressDelegate(this.GoogleDocsServiceManager_OnDocumentDownloadProgress),
                    new object[] { sender, ex, data });
                return;
            } 
            else
            {
                if (data is AsyncProgressInfo)
                {
                    QueueStats stats = mShell.GetPendingQueueStats();
                    mDashBoardCtrl.UpdateDownloadStatus(data, ex, stats.count);
                }
            }
        }

        private void GoogleDocsServiceManager_OnSearchFeedDownloadProgress(object sender, System.Exception ex, Object data)
        {
            // Follows the same pattern as the download handler, but it stops on the service's
            // cancel-search flag and does not look up the queue count.
            if (this.IsDisposed || this.TerminateRequested || GoogleDocsServiceManager.Instance.CancelSearchInProgress)
                return;

            // If this UI control creation resides in another thread, the thread which calls this function 
            //   needs to be synchronized using beginInvoke
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new GoogleDocsServiceManager_OnSearchFeedDownloadProgressDelegate(this.GoogleDocsServiceManager_OnSearchFeedDownloadProgress),
                    new object[] { sender, ex, data });
                return;
            }
            else
            {
                if (data is AsyncProgressInfo)
                {
                    mDashBoardCtrl.UpdateSearchFeedDownloadStatus(data, ex);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the download handler and stops on the service's
        /// upload-termination flag. It also forwards upload percentages to the mail slot manager,
        /// limited to multiples of ten.
        /// </summary>
        private void GoogleDocsServiceManager_OnDocumentUploadProgress(object sender, System.Exception ex, Object data)
        {
            if (this.IsDisposed || this.TerminateRequested || GoogleDocsServiceManager.Instance.TerminateUploadAsyncProcess)
                return;

            // If this UI control creation resides in another thread, the thread which calls this function 
            //   needs to be synchronized using beginInvoke
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new GoogleDocsServiceManager_OnDocumentUploadProgressDelegate(this.GoogleDocsServiceManager_OnDocumentUploadProgress),
                    new object[] { sender, ex, data });
                return;
            }
            else
            {
                if (data is AsyncProgressInfo)
                {
                    AsyncProgressInfo info = (AsyncProgressInfo)data;
                    QueueStats stats = mShell.GetPendingQueueStats();
                    mDashBoardCtrl.UpdateUploadStatus(data, ex, stats.count);
                    // A percentage goes out only if it is a multiple of ten and differs from the
                    // last one sent. mPrevPos is shared across all uploads, so when one upload
                    // ends at 100 and the next reports 0, that 0 is sent.
                    if ((info.Percentage % 10) == 0 && info.Percentage != mPrevPos)
                    {
                        mPrevPos = info.Percentage;
                        GoogleDocsGDriveMailSlotManager.Namespace_SendMessage(Namespace_Commands.UploadPos, info.Percentage.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Renames the dashboard row, then reports the action to the dashboard as a finished,
        /// synced transfer at 100 percent with the shell's current pending queue count.
        /// </summary>
        public void RenameFileName(string gDocId, string newFileName)
        {
            mDashBoardCtrl.RenameFileName(gDocId, newFileName);

            mDashBoardCtrl.UpdateUploadDownloadStatus(false,
                "Rename Completed:",
                DashBoardItemStatus.Synced,
                null,
                null,
                100,
                mShell.GetPendingQueueStats().count,
                null);
        }

        public void DeleteFileName(string gDocId)
        {
            mDashBoardCtrl.DeleteFileName(gDocId);
        }

        /// <summary>
        /// One dispatcher for every action raised by the dashboard and sign-in controls, run on the
        /// thread that raised the action. What data must hold depends on the action. Cases that
        /// test its type with "is" leave quietly on a mismatch, while RenameFile, DeleteFile,
        /// StarFile, HideFile, RestoreDeletedFile, the outbox cases and the server-move cases cast
        /// it directly and throw on a wrong type.
        /// </summary>
        private void MainFormEx_OnActionRaised(object sender, UI.ActionTypes action, object data)
        {
            switch (action)
            {
                case ActionTypes.CheckForUpdates:
                    // when we need to re-perform the auto update download
                    mShell.DoCheckForUpdates();

                    break;

                case ActionTypes.SendFeedBack:
                    mShell.DoSendFeedback();

                    break;

                // Expects a non-empty dictionary of upload infos. It is handed to the shell with
                // no folder dictionary. CreateFolder makes the same call but passes false as the
                // last flag.
                case ActionTypes.DragDrop:
                    {
                        if (!(data is Dictionary<string, UploadFileInfo>))
                            break;

                        Dictionary<string, UploadFileInfo> fileInfoDict =
                            (Dictionary<string, UploadFileInfo>)data;

                        if (fileInfoDict == null || fileInfoDict.Count <= 0)
                            break;

                        mShell.OnDragAndDrop(null, fileInfoDict, true, true);
                    }
                    break;

                // Builds a one-entry upload dictionary from an activity item whose local file
                // exists. The folder id is the FolderID of the first entry FolderInfo's key
                // enumeration yields, or empty when there is none. The upload copy is named with a
                // new GUID plus the original extension inside the uploads special path formatted
                // with the primary email. Example: C:\work\plan.docx becomes
                // <uploads>\<guid>.docx, keyed by the GUID string.
                case ActionTypes.DragDropWithJson:
                    {
                        if (!(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;
                        FileInfo fileInfo = new FileInfo(info.FilePath);

                        if (!fileInfo.Exists)
                            break;

                        Dictionary<string, UploadFileInfo> fileInfoDict =
                            new Dictionary<string, UploadFileInfo>();

                        string folderId = string.Empty;
                        if (info.FolderInfo != null && info.FolderInfo.Count > 0)
                        {
                            foreach (string key in info.FolderInfo.Keys)
                            {
                                folderId = info.FolderInfo[key].FolderID;
                                break;
                            }
                        }

                        string tempUploadPath =
                                string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

                        UploadFileInfo uploadInfo = new UploadFileInfo();
                        uploadInfo.FileGuid = System.Guid.NewGuid();
                        uploadInfo.FileName = info.FileName;
                        uploadInfo.FileDisplayName = info.FileName;
                        uploadInfo.LocalPath = info.FilePath;
                        uploadInfo.UploadPath =
                                Path.Combine(tempUploadPath, uploadInfo.FileGuid.ToString() + fileInfo.Extension);
                        uploadInfo.ParentFolderID = folderId;
                        fileInfoDict.Add(uploadInfo.FileGuid.ToString(), uploadInfo);

                        mShell.OnDragAndDrop(null, fileInfoDict, true, true);
                    }

                    break;


                // Does the same steps as DragDropWithJson, line for line, with nothing that
                // depends on the sheet action. A change to one of these three cases has to be
                // copied to the other two.
                case ActionTypes.DragDropWithJsonSheet:
                    {
                        if (!(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;
                        FileInfo fileInfo = new FileInfo(info.FilePath);

                        if (!fileInfo.Exists)
                            break;

                        Dictionary<string, UploadFileInfo> fileInfoDict =
                            new Dictionary<string, UploadFileInfo>();

                        string folderId = string.Empty;
                        if (info.FolderInfo != null && info.FolderInfo.Count > 0)
                        {
                            foreach (string key in info.FolderInfo.Keys)
                            {
                                folderId = info.FolderInfo[key].FolderID;
                                break;
                            }
                        }

                        string tempUploadPath =
                                string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

                        UploadFileInfo uploadInfo = new UploadFileInfo();
                        uploadInfo.FileGuid = System.Guid.NewGuid();
                        uploadInfo.FileName = info.FileName;
                        uploadInfo.FileDisplayName = info.FileName;
                        uploadInfo.LocalPath = info.FilePath;
                        uploadInfo.UploadPath =
                                Path.Combine(tempUploadPath, uploadInfo.FileGuid.ToString() + fileInfo.Extension);
                        uploadInfo.ParentFolderID = folderId;
                        fileInfoDict.Add(uploadInfo.FileGuid.ToString(), uploadInfo);

                        mShell.OnDragAndDrop(null, fileInfoDict, true, true);
                    }

                    break;

                // Also matches DragDropWithJson line for line: same folder choice, same GUID-named
                // upload path, same shell call.
                case ActionTypes.DragDropWithJsonDraw:
                    {
                        if (!(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;
                        FileInfo fileInfo = new FileInfo(info.FilePath);

                        if (!fileInfo.Exists)
                            break;

                        Dictionary<string, UploadFileInfo> fileInfoDict =
                            new Dictionary<string, UploadFileInfo>();

                        string folderId = string.Empty;
                        if (info.FolderInfo != null && info.FolderInfo.Count > 0)
                        {
                            foreach (string key in info.FolderInfo.Keys)
                            {
                                folderId = info.FolderInfo[key].FolderID;
                                break;
                            }
                        }

                        string tempUploadPath =
                                string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

                        UploadFileInfo uploadInfo = new UploadFileInfo();
                        uploadInfo.FileGuid = System.Guid.NewGuid();
                        uploadInfo.FileName = info.FileName;
                        uploadInfo.FileDisplayName = info.FileName;
                        uploadInfo.LocalPath = info.FilePath;
                        uploadInfo.UploadPath =
                                Path.Combine(tempUploadPath, uploadInfo.FileGuid.ToString() + fileInfo.Extension);
                        uploadInfo.ParentFolderID = folderId;
                        fileInfoDict.Add(uploadInfo.FileGuid.ToString(), uploadInfo);

                        mShell.OnDragAndDrop(null, fileInfoDict, true, true);
                    }

                    break;

                // The Document type is folded into Word before the request. The length check uses
                // the closet path when it is set and the item path otherwise. Example: a
                // 250-character path exceeds 240 and shows the dialog with no download; a
                // 200-character path queues a manual download targeted at info.FilePath.
                case ActionTypes.DownloadFileDocx:
                    {
                        if (data == null || !(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;
                        Document.DocumentType docType = info.DocType;

                        // Merge Convert to Word Document option and Download as Microsoft Office Word option
                        // into one option
                        if (docType == Document.DocumentType.Document)
                        {
                            docType = Document.DocumentType.Word;
                        }

                        string fullPath = !string.IsNullOrEmpty(info.FileClosetPath) ? info.FileClosetPath : info.FilePath;
                        if (fullPath.Length > 240)
                        {
                            MessageBoxEx.ShowDialog(this,
                                "Path too long",
                                "File cannot be downloaded",
                                "File path is too long to download. Please rename the file with a short name then try to download again.",
                                MessageBoxDefaultButton.Button1,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information,
                                new Size(500, 200));
                        }
                        else
                        {
                            GoogleDocsMessageQueueManager.Instance.Generate_ManualFileDownload_Message(
                                info.GDocId, info.FileName, docType, info.FilePath, false, string.Empty, true);
                        }
                    }
                    break;

                // The limit here is 260 characters, not the 240 the other download cases use, so a
                // 250-character path is accepted here. The request asks for Spreadsheet with an
                // empty target path.
                case ActionTypes.DownloadFileXlsx:
                    {
                        if (data == null || !(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;

                        string fullPath = !string.IsNullOrEmpty(info.FileClosetPath) ? info.FileClosetPath : info.FilePath;
                        if (fullPath.Length > 260)
                        {
                            MessageBoxEx.ShowDialog(this,
                                "Path too long",
                                "File cannot be downloaded",
                                "File path is too long to download. Please rename the file with a short name then try to download again.",
                                MessageBoxDefaultButton.Button1,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information,
                                new Size(500, 200));
                        }
                        else
                        {
                            // Convert to excel type file (in the uploads folder, as the other new copies: the
                            // closet path holds the PDF copy)
                            GoogleDocsMessageQueueManager.Instance.Generate_ManualFileDownload_Message(
                                info.GDocId, info.FileName, Document.DocumentType.Spreadsheet, string.Empty, true, string.Empty, true);
                        }
                    }
                    break;

                // Requests the Document type with an empty target path. Unlike the Docx case,
                // whose last argument is true, this call passes false.
                case ActionTypes.DownloadFilePdf:
                    {
                        if (data == null || !(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;

                        string fullPath = !string.IsNullOrEmpty(info.FileClosetPath) ? info.FileClosetPath : info.FilePath;
                        if (fullPath.Length > 240)
                        {
                            MessageBoxEx.ShowDialog(this,
                                "Path too long",
                                "File cannot be downloaded",
                                "File path is too long to download. Please rename the file with a short name then try to download again.",
                                MessageBoxDefaultButton.Button1,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information,
                                new Size(500, 200));
                        }
                        else
                        {
                            //Convert to Pdf type file 
                            GoogleDocsMessageQueueManager.Instance.Generate_ManualFileDownload_Message(
                                info.GDocId, info.FileName, Document.DocumentType.Document, string.Empty, true, string.Empty, false);
                        }
                    }
                    break;

                // Follows the same steps as the PDF case and requests the Presentation type.
                case ActionTypes.DownloadFilePpt:
                    {
                        if (data == null || !(data is ActivityItem))
                            break;

                        ActivityItem info = (ActivityItem)data;

                        string fullPath = !string.IsNullOrEmpty(info.FileClosetPath) ? info.FileClosetPath : info.FilePath;
                        if (fullPath.Length > 240)
                        {
                            MessageBoxEx.ShowDialog(this,
                                "Path too long",
                                "File cannot be downloaded",
                                "File path is too long to download. Please rename the file with a short name then try to download again.",
                                MessageBoxDefaultButton.Button1,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information,
                                new Size(500, 200));
                        }
                        else
                        {
                            //Convert to Powerpoint type file 
                            GoogleDocsMessageQueueManager.Instance.Generate_ManualFileDownload_Message(
                                info.GDocId, info.FileName, Document.DocumentType.Presentation, string.Empty, true, string.Empty, false);
                        }
                    }
                    break;

                // Follows the same steps as the PDF case and requests the Txt type, with the same
                // 240-character limit.
                case ActionTypes.DownloadFileTxt:
                {
                    if (data == null || !(data is ActivityItem))
                        break;

                    ActivityItem info = (ActivityItem)data;

                    string fullPath = !string.IsNullOrEmpty(info.FileClosetPath) ? info.FileClosetPath : info.FilePath;
                    if (fullPath.Length > 240)
                    {
                        MessageBoxEx.ShowDialog(this,
                            "Path too long",
                            "File cannot be downloaded",
                            "File path is too long to download. Please rename the file with a short name then try to download again.",
                            MessageBoxDefaultButton.Button1,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information,
                            new Size(500, 200));
                    }
                    else
                    {
                        GoogleDocsMessageQueueManager.Instance.Generate_ManualFileDownload_Message(
                            info.GDocId, info.FileName, Document.DocumentType.Txt, string.Empty, true, string.Empty, false);
                    }
                }
                break;

                // Accepted and ignored: nothing in this form reacts to the spinner starting.
                case ActionTypes.BusySpinnerStarted:
                    break;

                // The cast sits inside the try, so a wrong data type is logged instead of
                // escaping. Example: ShowSplash true shows the message with its current and total
                // progress; false hides the splash.
                case ActionTypes.ShowSplash:
                    {
                        try
                        {
                            SplashData splash = (SplashData)data;
                            if (splash.ShowSplash == true)
                            {
                                this.mShell.ShowSplashAndMsg(splash.Message, splash.CurrentProgress, splash.Total);
                            }
                            else
                            {
                                this.mShell.HideSplash();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            DBG.ERROR(ex.Message + ex.StackTrace);
                        }
                    }
                    break;

                // Adding the dashboard fires ControlAdded, which switches to the sizable dashboard
                // layout and title. The sign-in control for the current auth type is removed, and
                // the form is shown even if it was hidden. The shell's start-up calls run only
                // when the service reports a signed-in state.
                case ActionTypes.LoginComplete:
                {
                    if (!Controls.ContainsKey(mDashBoardCtrl.Name))
                    {
                        this.Controls.Add(mDashBoardCtrl);
                        SetStatusImage(ConnectLicenseManager.Instance, ConnectLicenseManager.Instance.MessageToolTip, ConnectLicenseManager.Instance.BuyNowURL);
                    }

                    // when the Dashboardctrl is login, the login user name is displayed
                    mDashBoardCtrl.UpdateUserLogin();

                    // since user is logged-in, we need to remove the Account Info and the Login stuff
                    if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE)
                    {
                        if (this.Controls.ContainsKey(defaultAccountRegistrationCtrl.Name))
                            this.Controls.Remove(defaultAccountRegistrationCtrl);
                    }
                    else
                    {
                        if (this.Controls.ContainsKey(oAuthAccountRegistrationCtrl.Name))
                            this.Controls.Remove(oAuthAccountRegistrationCtrl);
                    }

                    this.Show();

                    if (GoogleDocsServiceManager.Instance.LoggedIn)
                    {
                        // The licence-check flag is reset first, then registration, application
                        // initialisation and InitStuff run in that order, all on this thread
                        // before the dialog below is posted.
                        this.mShell.initialLicenseCheckComplete = false;

                        mShell.UpdateRegistrationInformation();

                        mShell.PerformApplicationInitialize(true);

                        mShell.InitStuff();

                        // Posted so that the sign-in's click returns and the dashboard shows first.
                        this.BeginInvoke(new MethodInvoker(mShell.DisplayInitialDownloadDialog));
                    }
                }
                    break;

                // Swaps the sign-in control for the dashboard in the same way the constructor does
                // for stored credentials. Unlike LoginComplete, it neither refreshes the user name
                // nor runs the shell's start-up calls.
                case ActionTypes.LogInShowLoginCtrl:
                {
                    if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE)
                    {
                        defaultAccountRegistrationCtrl.IsReadOnly = true; // the login previously is done
                        if (this.Controls.ContainsKey(defaultAccountRegistrationCtrl.Name))
                        {
                            this.Controls.Remove(defaultAccountRegistrationCtrl);
                        }
                    }
                    else
                    {
                        oAuthAccountRegistrationCtrl.IsReadOnly = true; // the login previously is done
                        if (this.Controls.ContainsKey(oAuthAccountRegistrationCtrl.Name))
                        {
                            this.Controls.Remove(oAuthAccountRegistrationCtrl);
                        }
                    }

                    if (!Controls.ContainsKey(mDashBoardCtrl.Name))
                    {
                        this.Controls.Add(mDashBoardCtrl);
                        SetStatusImage(ConnectLicenseManager.Instance, ConnectLicenseManager.Instance.MessageToolTip, ConnectLicenseManager.Instance.BuyNowURL);
                    }

                    break;
                }
                // Opens a modal account dialog, passing whether the configuration reports being
                // online.
                case ActionTypes.AccountInformation:
                {
                    AccountDetailsForm form = new AccountDetailsForm(ConfigManager.Instance.IsOnline());
                    form.ShowDialog(this);
                }
                    break;

                // After the modal activation dialog closes, the status image is refreshed from the
                // licence manager. A trial status also brings up the trial dialog.
                case ActionTypes.ActivationCode:
                    {
                        RegistrationForm form = new RegistrationForm();
                        form.ShowDialog(this);

                        // refresh the branding status for any change in the status
                        SetStatusImage(ConnectLicenseManager.Instance, ConnectLicenseManager.Instance.MessageToolTip, ConnectLicenseManager.Instance.BuyNowURL);

                        if (ConnectLicenseManager.Instance.StatusCode == ConnectLicenseManager.Status.Trial)
                        {
                            mShell.DisplayTrialUserDialog(false);
                        }
                    }
                    break;

                // The shell logs out before any control changes. Re-adding the sign-in control
                // fires ControlAdded, which restores the fixed 620x398 sign-in layout. LogoutNow
                // sends this same case with null data.
                case ActionTypes.Logoff:
                {
                    mShell.PerformLogoutProcess(true);
                    if (Controls.ContainsKey(mDashBoardCtrl.Name))
                    {
                        this.Controls.Remove(mDashBoardCtrl);
                    }

                    if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE)
                    {
                        defaultAccountRegistrationCtrl.IsReadOnly = false;
                        if (!Controls.ContainsKey(defaultAccountRegistrationCtrl.Name))
                            this.Controls.Add(defaultAccountRegistrationCtrl);
                    }
                    else
                    {
                        oAuthAccountRegistrationCtrl.IsReadOnly = false;
                        if (!Controls.ContainsKey(oAuthAccountRegistrationCtrl.Name))
                            this.Controls.Add(oAuthAccountRegistrationCtrl);
                    }
                }
                    break;

                // Only null is checked. Any non-null value is cast to ConflictedFileInfo and
                // handed to the shell.
                case ActionTypes.ConflictedItemResolved:
                    {
                        if (data == null)
                            break;

                        ConflictedFileInfo info = (ConflictedFileInfo)data;
                        mShell.HandleConflictedItem(info);
                    }
                    break;

                // Accepts either a folder-creation dictionary or a file-upload dictionary; any
                // other type, or an empty dictionary, does nothing. Both go to the shell's
                // drag-and-drop entry with false as the last flag.
                case ActionTypes.CreateFolder:
                {
                    if (data == null)
                        break;

                    if (data is Dictionary<string, CreateFolderInfo>)
                    {
                        Dictionary<string, CreateFolderInfo> createFolderInfoDict =
                            (Dictionary<string, CreateFolderInfo>)data;

                        if (createFolderInfoDict == null || createFolderInfoDict.Count <= 0)
                            break;

                        mShell.OnDragAndDrop(createFolderInfoDict, null, true, false);
                    }
                    else if (data is Dictionary<string, UploadFileInfo>)
                    {
                        Dictionary<string, UploadFileInfo> fileInfoDict =
                            (Dictionary<string, UploadFileInfo>)data;

                        if (fileInfoDict == null || fileInfoDict.Count <= 0)
                            break;

                        mShell.OnDragAndDrop(null, fileInfoDict, true, false);
                    }
                }
                    break;

                case ActionTypes.OutBoxItemResolved:
                {
                    mShell.OnNotifyFilesDragged();
                }
                    break;

                // Applies only to rows that are not action items; AddToConflictedList marks
                // conflict rows as action items, so those are skipped. The dialog checks new names
                // against mActivityItemList. Names are compared lower-cased, so a change of case
                // alone, such as Report.docx to report.docx, is not sent. Errors are logged, not
                // shown.
                case ActionTypes.RenameFile:
                    {
                        ActivityItem info = (ActivityItem)data;
                        string oldfilePath = info.FilePath;
                        FileInfo fileInfo = new FileInfo(oldfilePath);
                        if (!info.IsActionItem)
                        {
                            try
                            {
                                GenericRenameForm f = new GenericRenameForm(fileInfo.FullName, false, true);
                                f.QueryFileNameExist += new GenericRenameForm.QueryFileNameDelegate(renameForm_QueryFileNameExist);
                                if (f.ShowDialog(this) == DialogResult.OK)
                                {
                                    string newPath = Path.Combine(fileInfo.DirectoryName, f.NewName);
                                    FileInfo oneFile = new FileInfo(newPath);
                                    if (oneFile.Name.ToLower() != fileInfo.Name.ToLower())
                                    {
                                        info.FileName = oneFile.Name;
                                        mDashBoardCtrl.SetFileRenamed(info, oneFile.Name);

                                        GoogleDocsMessageQueueManager.Instance.Generate_RenameFile_Message(
                                            oneFile.Name,
                                            info.GDocId);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DBG.ERROR("ActionTypes.RenameFile: " + ex.Message);
                            }
                        }
                    }

                    break;

                // Removes the dashboard row, drops the shell's entry and queues a delete message,
                // in that order. On any exception it logs, shows a modal error and then rethrows
                // to the caller of this handler.
                case ActionTypes.DeleteFile:
                    {
                        ActivityItem info = (ActivityItem)data;
                        try
                        {
                            mDashBoardCtrl.RemoveItemRow(info);

                            if (mActivityItemList.Contains(info.FilePath.ToLower()))
                            {
                                mActivityItemList.Add(info.FilePath.ToLower());
                            }

                            mShell.RemoveDocumentEntry(info.GDocId);

                            GoogleDocsMessageQueueManager.Instance.Generate_DeleteFile_Message(info.GDocId, info.FileName, info.FilePath);
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR("ActionTypes.DeleteFile: " + ex.Message);
                            GenericErrorForm form = new GenericErrorForm(
                                "Request Failed",
                                "Unable to Delete file at this time.\r\n\r\nPlease try again in a few minutes.");
                            form.ShowDialog(this);
                            throw ex;
                        }
                    }

                    break;
                case ActionTypes.RestoreDeletedFile:
                {
                    ActivityItem info = (ActivityItem)data;


                    mShell.RestoreDeletedFile(info.GDocId);
                }

                    break;
                // Copies the revisioned file over the local file, overwriting it. A missing
                // revision file is skipped without a message, and copy errors are only logged.
                case ActionTypes.PushToLocalFolder:
                {
                    if (data != null && data is RevisionedFileInfo)
                    {
                        RevisionedFileInfo docInfo = (RevisionedFileInfo)data;
                        string originalFile = docInfo.RevisionedFilePath;
                        if (File.Exists(originalFile))
                        {
                            try
                            {
                                File.Copy(docInfo.RevisionedFilePath, docInfo.LocalFilePath, true);
                            }
                            catch (Exception ex)
                            {
                                DBG.ERROR(ex.ToString());
                            }
                        }
                    }

                }
                    break;

                // The names are compared with exact case, unlike RenameFile's case-insensitive
                // check. The folder object and dashboard are updated before the rename message is
                // queued with the folder id and the temporary parent id.
                case ActionTypes.RenameFolder:
                    {
                        if (data == null || !(data is GDocsFolder))
                            break;

                        GDocsFolder folder = (GDocsFolder)data;

                        GenericRenameForm form = new GenericRenameForm(folder.Name, false, false);
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            if (form.NewName != folder.Name)
                            {
                                folder.Name = form.NewName;
                                mDashBoardCtrl.UpdateGFolder(folder);

                                GoogleDocsMessageQueueManager.Instance.Generate_RenameFolder_Message(
                                    form.NewName, folder.GDocFolderId, folder.TempGDocParentFolderID);
                            }
                        }
                    }

                    break;

                // The directory must exist. The new path is a sibling in the same parent, and only
                // the destination path stored in info changes before the dashboard marks the
                // conflict resolved and processes the upload. Any exception is logged.
                case ActionTypes.RenameDirToUpload:
                    {
                        if (data == null || !(data is ConflictedFileInfo))
                            break;

                        ConflictedFileInfo info = (ConflictedFileInfo)data;

                        DirectoryInfo dirInfo = new DirectoryInfo(info.DestinationFilePath);
                        if (!dirInfo.Exists)
                            break;

                        GenericRenameForm form = new GenericRenameForm(dirInfo.FullName, true, false);
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            if (form.NewName != dirInfo.Name)
                            {
                                try
                                {
                                    string newPath = Path.Combine(dirInfo.Parent.FullName, form.NewName);
                                    info.DestinationFilePath = newPath;

                                    mDashBoardCtrl.SetConflictResolved(info.GDocId);

                                    mDashBoardCtrl.ProcessUploadDir(info);
                                }
                                catch (Exception ex)
                                {
                                    DBG.ERROR("ActionTypes.RenameDirToUpload: " + ex.ToString());
                                }
                            }
                        }
                    }
                    break;

                // The conflict details come from the item's Tag, which AddToConflictedList fills
                // with the ConflictedFileInfo. Full paths are compared lower-cased, so a rename
                // that only changes case does nothing.
                case ActionTypes.RenameFileToUpload:
                    {
                        if (data == null || !(data is ActivityItem))
                            break;

                        ActivityItem actionItem = (ActivityItem)data;
                        ConflictedFileInfo info = (ConflictedFileInfo)actionItem.Tag;
                        string oldFilePath = info.DestinationFilePath;
                        FileInfo fileInfo = new FileInfo(oldFilePath);
                        if (!fileInfo.Exists)
                            break;

                        try
                        {
                            GenericRenameForm form = new GenericRenameForm(fileInfo.FullName, true, true);
                            form.QueryFileNameExist += new GenericRenameForm.QueryFileNameDelegate(renameForm_QueryFileNameExist);
                            if (form.ShowDialog(this) == DialogResult.OK)
                            {
                                string newPath = Path.Combine(fileInfo.DirectoryName, form.NewName);
                                if (newPath.ToLower() != oldFilePath.ToLower())
                                {
                                    info.DestinationFilePath = newPath;

                                    mDashBoardCtrl.SetConflictResolved(info.GDocId);

                                    mDashBoardCtrl.ProcessUploadFile(info);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR("ActionTypes.RenameFileToUpload: " + ex.Message);
                        }
                    }

                    break;

                // Queues a star message for the item's document id and name. The dashboard is
                // updated later through SetFileStarred.
                case ActionTypes.StarFile:
                    {
                        ActivityItem info = (ActivityItem)data;

                        GoogleDocsMessageQueueManager.Instance.Generate_StarFile_Message(
                            info.GDocId, info.FileName);
                    }

                    break;

                // Queues a hide message for the item's document id and name. The dashboard is
                // updated later through SetFileHidden.
                case ActionTypes.HideFile:
                    {
                        ActivityItem info = (ActivityItem)data;

                        GoogleDocsMessageQueueManager.Instance.Generate_HideFile_Message(
                            info.GDocId, info.FileName);
                    }
                    break;

                // A dialog is chosen by conflict type. Ignore clears the conflict for every type.
                // Retry re-uploads for FileAccessDeniedToUpload and restores the previous version
                // for ServerChangedLocalChanged. Any other result
                // leaves the conflict listed.
                case ActionTypes.ResolveConflict:
                    {
                        if (data == null || !(data is ConflictedFileInfo))
                            break;

                        ConflictedFileInfo info = (ConflictedFileInfo)data;
                        // Cancel is the starting result, so a dialog that returns anything other
                        // than Ignore or Retry leaves the conflict in place.
                        DialogResult res = DialogResult.Cancel;
                        // Example: a ServerChangedLocalChanged conflict has no dialog of its own
                        // and reaches the final ConflictInfoForm. If that form returns Retry and
                        // the revisioned file exists, the revision is copied over the local file.
                        if (info.ConflictType == SyncConflictType.RemoteRemovedLocalChange)     // changed locally, deleted on server
                        {
                            LocalChangeServerDeleteForm form = new LocalChangeServerDeleteForm();
                            res = form.ShowDialog(this);
                        }
                        else if (info.ConflictType == SyncConflictType.FileAccessDeniedToUpload) // up-sync post rejected
                        {
                            FileAccessDeniedToUploadForm form = new FileAccessDeniedToUploadForm(info);
                            res = form.ShowDialog(this);
                        }
                        else if (info.ConflictType == SyncConflictType.ChangeConflict)   // changed locally and on server
                        {
                            LocalChangeServerChangeForm form = new LocalChangeServerChangeForm(info);
                            res = form.ShowDialog(this);
                        }
                        else if (info.ConflictType == SyncConflictType.LocalRemoved_ServerChanged)  // deleted locally, changed on server
                        {
                            LocalDeleteServerChangeForm form = new LocalDeleteServerChangeForm(info);
                            res = form.ShowDialog(this);
                        }
                        else
                        {
                            ConflictInfoForm form = new ConflictInfoForm(info);
                            res = form.ShowDialog(this);
                        }

                        switch (res)
                        {
                            case DialogResult.Ignore:
                                mDashBoardCtrl.SetConflictResolved(info.GDocId);
                                break;
                            case DialogResult.Retry:
                                if (info.ConflictType == SyncConflictType.FileAccessDeniedToUpload)
                                {
                                    mDashBoardCtrl.SetConflictResolved(info.GDocId);
                                    mDashBoardCtrl.ProcessUploadFile(info as ConflictedFileInfo);
                                }
                                else if (info.ConflictType == SyncConflictType.ServerChangedLocalChanged && File.Exists(info.RevisionedFilePath))
                                {
                                    // Restore Previous: the kept local version goes back to the folder, and from there to the store.
                                    mDashBoardCtrl.SetConflictResolved(info.GDocId);
                                    File.Copy(info.RevisionedFilePath, info.LocalFilePath, true);
                                }
                                break;
                        }
                    }
                    break;
                // Polling failures are logged and not shown to the user.
                case ActionTypes.SyncNow:
                    {
                        try
                        {
                            mShell.TriggerEngineToStartPolling();
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR("MainFormEx_OnActionRaised() - " + ex.Message + ex.StackTrace);
                        }
                        // do not close the dashboard control
                        break;
                    }
                // For file-too-large, unsupported, file-exists, folder-exists and either
                // path-too-long conflict, this only clears the conflict row. Every other conflict
                // type falls through and does nothing.
                case ActionTypes.OpenFile:

                    if (data == null || !(data is ActivityItem))
                        break;

                    ActivityItem openInfo = (ActivityItem)data;

                    if (openInfo.ConflictType == SyncConflictType.FileTooLarge ||
                        openInfo.ConflictType == SyncConflictType.FileNotSupported)
                    {
                        mDashBoardCtrl.SetConflictResolved(openInfo.GDocId);
                        break;
                    }
                    else if (openInfo.ConflictType == SyncConflictType.FileExists)
                    {
                        mDashBoardCtrl.SetConflictResolved(openInfo.GDocId);
                        break;
                    }
                    else if (openInfo.ConflictType == SyncConflictType.FolderExists)
                    {
                        mDashBoardCtrl.SetConflictResolved(openInfo.GDocId);
                        break;
                    }
                    else if (openInfo.ConflictType == SyncConflictType.FilePathTooLong)
                    {
                        mDashBoardCtrl.SetConflictResolved(openInfo.GDocId);
                        break;
                    }
                    else if (openInfo.ConflictType == SyncConflictType.FolderPathTooLong)
                    {
                        mDashBoardCtrl.SetConflictResolved(openInfo.GDocId);
                        break;
                    }

                    break;

                // The stored flag is parsed with Convert.ToBoolean, which accepts "True" or
                // "False" in any case and throws FormatException on other text. Example: the flag
                // is unset, the user ticks the box and presses OK, "True" is saved and later runs
                // skip the prompt. Cancel leaves the trash untouched.
                case ActionTypes.EmptyTrash:
                    {
                        bool response = true;
                        bool dontShowMessage = System.Convert.ToBoolean(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,"Setting",
                            "DontShowEmptyAllTrashMessage", false.ToString()));
                        if (!dontShowMessage)
                        {
                            bool dontShow = false;
                            response = (MessageBoxEx.ShowDialog(this,
                                "Confirmation Message",
                                "Emptying the trash will delete all items in the local trash. Your online trash will not be emptied.",
                                "OK to Continue?",
                                MessageBoxDefaultButton.Button3, MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                                new Size(450, 200), true, "Don't remind me again", ref dontShow) == DialogResult.OK);
                            if (response)
                            {
                                if(dontShow)
                                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Gartelix_Settings, "Setting",
                                        "DontShowEmptyAllTrashMessage", true.ToString());
                            }
                        }

                        if (response)
                        {
                            mShell.PerformTrashCleanup();
                            mDashBoardCtrl.PerformTrashCleanup();
                        }
                    }
                    break;
                // The dashboard's delete settings decide whether to ask at all. When several items
                // are being deleted, a third button labelled "Yes to All" is offered, and its
                // Cancel result records that choice and still deletes. Only No skips the item.
                // After a deletion the settings are flagged for a refresh.
                case ActionTypes.TrashItemCleanup:
                    if (data== null || !(data is ActivityItem))
                        break;
                    ActivityItem trashInfo = (ActivityItem)data;
                    var settings = mDashBoardCtrl.deleteFileSettings;
                    var response1 = true;
                    if (settings.showDialog(DeleteFileSettings.FileType.VisibleFile))
                    {
                        var buttons =
                            settings.isMultiDelete() ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
                        var res = MessageBoxEx.ShowDialog(this,
                            $@"Delete '{trashInfo.FileName}' ?",
                            "This file is in the \"Local Trash\".\r\nYou will not be able to restore this file if you proceed.",
                            "Are you sure you want to delete this file?",
                            MessageBoxDefaultButton.Button1,
                            buttons,
                            MessageBoxIcon.Question,
                            new Size(450, 200),
                            "Yes to All");
                        if (res == DialogResult.No)
                        {
                            response1 = false;
                        }
                        else if (res == DialogResult.Cancel)
                        {
                            settings.setYesToAllFor(DeleteFileSettings.FileType.VisibleFile);
                        }
                    }
                    if (response1)
                    {
                        mShell.PerformTrashItemCleanup(trashInfo);
                        mDashBoardCtrl.PerformTrashItemCleanup(trashInfo);
                        settings.setRefreshRequired();
                    }
                    break;

               // The upload queue is cleared only after OK. Application.DoEvents processes queued
               // window messages before the shell's cancel runs on this thread.
               case ActionTypes.CancelAllUpload:
                    if (MessageBoxEx.ShowDialog(this,
                            "Confirmation Message",
                            "Clear all the items in the Upload Queue?",
                            "",
                            MessageBoxDefaultButton.Button1,
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question,
                        new Size(450, 200)) != DialogResult.OK)
                        break;

                    Application.DoEvents();
                    mShell.PerformCancelAllUpload();

                    // notice: we don't need to check the return value since we don't have ActivityItem here!!!!
                    mDashBoardCtrl.PerformCancelAllUpload();

                    break;

                // The wait cursor is set around queuing the move message. Data of any other type
                // only toggles the cursor.
                case ActionTypes.MoveFilePath:
                    Cursor.Current = Cursors.WaitCursor;
                    if (data is MoveFileInfo)
                    {
                        MoveFileInfo info = (MoveFileInfo)data;
                        GoogleDocsMessageQueueManager.Instance.Generate_MoveFile_Message(
                            info.GDocId, info.GDocFolderID, info.IsRootFolder);
                    }
                    Cursor.Current = Cursors.Default;
                    break;

                case ActionTypes.MoveFolderPath:
                    Cursor.Current = Cursors.WaitCursor;
                    if (data is MoveFolderInfo)
                    {
                        MoveFolderInfo info = (MoveFolderInfo)data;

                        GoogleDocsMessageQueueManager.Instance.Generate_MoveFolder_Message(
                           info.FolderID, info.ParentFolderID, info.IsRootFolder);
                    }
                    Cursor.Current = Cursors.Default;

                    break;

                // The dashboard row is cleared only when the shell reports that it cleared the
                // upload.
                case ActionTypes.ClearOutBoxItem:
                    ActivityItem outItem1 = (ActivityItem)data;
                    if (mShell.PerformClearUploadFile(outItem1))
                    {
                        mDashBoardCtrl.ClearOutBoxItem(outItem1.GDocId);
                    }
                    break;

                // Only when the shell reports success is the row marked cancelled and then
                // cleared.
                case ActionTypes.CancelOutBoxItem:
                    ActivityItem outItem = (ActivityItem)data;
                    if (mShell.PerformCancelUploadFile(outItem))
                    {
                        mDashBoardCtrl.UpdateUploadCanelledStatus(outItem);
                        mDashBoardCtrl.ClearOutBoxItem(outItem.GDocId);
                    }
                    break;

                // A missing or locked file brings up an information box, but the shell's retry
                // request is still made after these checks whatever their result.
                case ActionTypes.RetryOutBoxItem:
                    ActivityItem outItem2 = (ActivityItem)data;

                    if (!File.Exists(outItem2.OutFileDestinationPath))
                    {
                        string message =
                            "The upload for this file failed because the file is now missing.\r\n" +
                            "It may have been deleted since the upload was attempted.\r\n\r\n" +
                            "Please remove the queued item and redo the upload again.";
                        MessageBox.Show(this, message, "File Missing",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        try
                        {
                            // This FileStream constructor shares the file for reading only, so
                            // opening fails when another process holds the file open for writing.
                            // The stream is closed straight away because the open is only a test.
                            FileStream fs = new FileStream(outItem2.OutFileDestinationPath, FileMode.Open, FileAccess.Read);
                            fs.Close();
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR(ex.ToString());
                            string message =
                                "The upload for this file failed because the file is locked.\r\n" +
                                "It may be in use by another application.\r\n\r\n" +
                                "Close the other application and retry upload again.";
                            MessageBox.Show(this, message, "File Locked",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    if (!mShell.PerformRetryUploadFile(outItem2))
                        break;

                    break;

                // Adds 1 to the metric stored under the key "src".
                case ActionTypes.IncreaseSourceClickMetric:
                    mShell.UpdateMetricInfoDB("src", 1, true);
                    break;

                // Adds 1 to the metric stored under the key "odb".
                case ActionTypes.IncreaseOnlineActionMetric:
                    mShell.UpdateMetricInfoDB("odb", 1, true);
                    break;

                case ActionTypes.TrialUserNotify:
                    mShell.DisplayTrialUserDialog(false);
                    break;

                // The shell tries the move that was blocked by a local lock. On success the
                // conflict row is cleared through the ActivityItem overload; otherwise the user is
                // told the file is still locked.
                case ActionTypes.DoServerMoveLockFileOpen:
                    {
                        ActivityItem info = (ActivityItem)data;
                        if (mShell.DoServerFileMoveLocalLock(info))
                        {
                            mDashBoardCtrl.SetConflictResolved(info);
                        }
                        else
                        {
                            MessageBox.Show(this, string.Format("Unable to move the file \"{0}\" because it is locked. It may be used by another application.\r\n\r\nClose the file from the other application and try again.", Path.GetFileName(info.FilePath)),
                                            "File Locked", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    break;

                // Same as the file case, but asks the shell for the folder move and names the
                // folder in the message.
                case ActionTypes.DoServerMoveLockDirOpen:
                    {
                        ActivityItem info = (ActivityItem)data;
                        if (mShell.DoServerFolderMoveLocalLock(info))
                        {
                            mDashBoardCtrl.SetConflictResolved(info);
                        }
                        else
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(info.FilePath);
                            MessageBox.Show(this, string.Format("Unable to move the folder \"{0}\" because it is locked. It may be used by another application.\r\n\r\nClose all the files inside the folder and try again.", dirInfo.Name),
                                            "File Locked", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Lower-cases the queried path before the lookup, matching how entries are stored. It only
        /// ever sets found to true, so when nothing matches the caller's starting value is left as
        /// it was.
        /// </summary>
        private void renameForm_QueryFileNameExist(string filePath, ref bool found)
        {
            if (mActivityItemList.Contains(filePath.ToLower()))
            {
                found = true;
            }
        }


        public void SetConflictResolved(string gDocId)
        {
            mDashBoardCtrl.SetConflictResolved(gDocId);
        }


        public void SetLatestFolderMap(Dictionary<string, string> latestFolderMap)
        {
            // Clears the dashboard's map and then copies each entry from the given map, so the
            // result holds exactly the given entries.
            mDashBoardCtrl.latestFolderMap.Clear();

            foreach (KeyValuePair<string, string> kvp in latestFolderMap)
            {
                mDashBoardCtrl.latestFolderMap.Add(kvp.Key, kvp.Value);
            }
        }


        public Dictionary<string, string> GetLatestFolderMap()
        {
            return mDashBoardCtrl.latestFolderMap;
        }


        /// <summary>
        /// Posts itself to the UI thread when called from another thread. Only the
        /// "DOWNLOAD-FINISH" action is handled, and it passes the finished file's local path to the
        /// dashboard; every other action string is ignored.
        /// </summary>
        public void UpdateStatusMessage(string action, ProcessingEventArgs args)
        {
            // If this UI control creation resides in another thread than main thread, the caller thread
            // which calls this function needs to be synchronized
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateStatusMessageDelegate(this.UpdateStatusMessage), new object[] { action, args });
                return;
            }

            if (action == "DOWNLOAD-FINISH")
            {
                mDashBoardCtrl.FileDownloaded(args.Fnp.FileLocalPath);
            }
        }

        #endregion

        /// <summary>
        /// When maximized, it writes only the maximized flag. When minimized, it writes only the
        /// minimized flag, so the stored position and maximized flag from an earlier save remain,
        /// and SetMainFormExSizeAndStyle does not read the minimized flag. Otherwise both flags
        /// become False and the geometry is saved. The "saved" marker is written in all three
        /// cases.
        /// </summary>
        private void SaveMainFormExSizeAndPosition()
        {
            // save the setting
            if (this.WindowState == FormWindowState.Maximized)
            {
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousMaximized",
                    "True");
            }
            else if (this.WindowState == FormWindowState.Minimized)
            {
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousMinimized",
                    "True");
            }
            else // neither maximized nor minimized
            {
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousMaximized",
                    "False");
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousMinimized",
                    "False");

                System.Drawing.Point savedLocation = this.Location;
                // Negative coordinates are clamped to zero. Example: a window at (-8, -8) sized
                // 900x700 is stored as 0, 0, 900 and 700.
                savedLocation.X = (savedLocation.X < 0) ? 0 : savedLocation.X;
                savedLocation.Y = (savedLocation.Y < 0) ? 0 : savedLocation.Y;
                ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousPosX",
                    savedLocation.X);
                ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousPosY",
                    savedLocation.Y);
                ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousWidth",
                    this.Width);
                ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.Gartelix_Settings,
                    "Setting",
                    "MainWindowPreviousHeight",
                    this.Height);
            }

            ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Gartelix_Settings,
                "Setting",
                "MainWindowPreviousLocationAndSizeSaved",
                "True");
        }

        /// <summary>
        /// Geometry is saved only when the dashboard is showing, so closing from the sign-in screen
        /// keeps the last dashboard layout.
        /// </summary>
        private void MainFormEx_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Controls.ContainsKey(mDashBoardCtrl.Name))
            {
                SaveMainFormExSizeAndPosition();
            }

            // just hide this form; don't close. something's going on with hitting the close button that causes the 
            // mainDashboardWindow being totally reloaded when you bring it up. instead of the X close button just work as an X
            // your users don't need to know about other tray control
            if (this.QuitFlag == false)
            {
                e.Cancel = true;            // this cancels the close event.
                this.Hide();
            }
            else
            {
                // Both subscriptions are removed only on a real close. A hidden form keeps
                // receiving session and service events.
                SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
                AddOrRemoveGoogleDataEvents(false);
            }
        }

        /// <summary>
        /// Uses Invoke instead of BeginInvoke, so a worker thread calling this waits until the
        /// folder has been added on the UI thread.
        /// </summary>
        public void AddGFolder(GDocsFolder folder, bool bSelect)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker methodInvoker = delegate ()
                {
                    mDashBoardCtrl.AddGFolder(folder, bSelect);
                };
                this.Invoke(methodInvoker);
            }
            else
            {
                mDashBoardCtrl.AddGFolder(folder, bSelect);
            }
        }

        public void AddDocAccessInfo(bool isFolder, bool readOnly, List<FileAccessEntry> accessList, string gDocId)
        {
            mDashBoardCtrl.AddDocAccessInfo(isFolder, readOnly, accessList, gDocId);
        }

        public void AddDocAccessInfo(bool isFolder, FileAccessEntry access, string gDocId)
        {
            mDashBoardCtrl.AddDocAccessInfo(isFolder, access, gDocId);
        }

        public void RemoveGDocAccessInfo(string gDocId, string email)
        {
            mDashBoardCtrl.RemoveGDocAccessInfo(gDocId, email);
        }

        public void AddRevisionedFileInfo(RevisionedFileInfo file, string gDocId) 
        {
            mDashBoardCtrl.AddRevisionedFileInfo(file, gDocId);
        }

        public void SetFileStarred(string gDocId, string errorMsg, bool bStarred)
        {
            mDashBoardCtrl.SetFileStarred(gDocId, errorMsg, bStarred);
        }

        public void SetFileHidden(string gDocId, string errorMsg, bool bHidden)
        {
            mDashBoardCtrl.SetFileHidden(gDocId, errorMsg, bHidden);
        }


        public void DeleteGDirectory(string parentFolder, string folderPath, string gDocFolderId)
        {
            mDashBoardCtrl.DeleteGDirectory(parentFolder, folderPath, gDocFolderId);
        }

        public void PerformFolderRename(string newPath, GDocsFolder folder)
        {
            mDashBoardCtrl.PerformFolderRename(newPath, folder);
        }

        /// <summary>
        /// Clears the local path list and folder id list, saves geometry without checking which
        /// control is showing, and sets the window back to Normal before the dashboard runs its own
        /// logout.
        /// </summary>
        public void PerformLogoutProcess()
        {
            mActivityItemList.Clear();
            mGDocsFolderId.Clear();

            this.SaveMainFormExSizeAndPosition();

            this.WindowState = FormWindowState.Normal;
            mDashBoardCtrl.PerformLogoutProcess();
        }

        /// <summary>
        /// Turns a conflict into a dashboard row. It is marked as an action item, which makes the
        /// RenameFile case skip it, and invites are turned off. The FolderName column carries the
        /// conflict label, and the ConflictedFileInfo is stored in Tag for the rename and upload
        /// cases.
        /// </summary>
        public void AddToConflictedList(ConflictedFileInfo info)
        {
            ActivityItem item = new ActivityItem();
            item.ResourceId = string.Empty;
            item.FilePath = info.LocalFilePath;
            item.FileName = Path.GetFileName(info.LocalFilePath);
            item.Timestamp = info.TimeStamp;
            item.GDocId = info.GDocId;
            item.IsActionItem = true;
            item.ConflictType = info.ConflictType;
            item.CanInvite = false;

            switch (info.ConflictType)
            {
                case SyncConflictType.DuplicateFiles:
                    item.FolderName = "Duplicate File";
                    break;
                case SyncConflictType.DuplicateFolders:
                    item.FolderName = "Duplicate Folder";
                    break;
                case SyncConflictType.ChangeConflict:
                // Both change-conflict types share one label. A conflict type missing from this
                // switch leaves FolderName unset.
                case SyncConflictType.ServerChangedLocalChanged:
                    item.FolderName = "Change Conflict";
                    break;
                case SyncConflictType.RemoteRemovedLocalChange:
                    item.FolderName = "Deleted on Server";
                    break;
                case SyncConflictType.LocalRemoved_ServerChanged:
                    item.FolderName = "Deleted";
                    break;
                case SyncConflictType.FileAccessDeniedToUpload:
                    item.FolderName = "Access Denied";
                    break;
                case SyncConflictType.FileExists:
                    item.FolderName = "File Exists";
                    break;
                case SyncConflictType.FolderExists:
                    item.FolderName = "Folder Exists";
                    break;
                case SyncConflictType.FileTooLarge:
                    item.FolderName = "File Too Large";
                    break;
                case SyncConflictType.FileNotSupported:
                    item.FolderName = "File Type Not Supported By Google Docs";
                    break;
                case SyncConflictType.LocalFileLocked:
                    item.FolderName = "File Locked";
                    break;
                case SyncConflictType.LocalFolderLocked:
                    item.FolderName = "Folder Locked";
                    break;
                case SyncConflictType.FilePathTooLong:
                    item.FolderName = "File Path Too Long";
                    break;
                case SyncConflictType.FolderPathTooLong:
                    item.FolderName = "Folder Path Too Long";
                    break;
            }

            item.Tag = info;

            if (info.ConflictType == SyncConflictType.DuplicateFiles)
            {
                // Only duplicate-file rows carry the conflict's self URI.
                item.SelfUri = info.SelfUri;
            }

            mDashBoardCtrl.AddConflictedActivityItem(item);
        }


        /// <summary>
        /// The display name comes from FileDisplayName when set, else from the destination file if
        /// the file was converted, else from the local file. Example: a converted local.docx with
        /// destination local.xlsx and no display name is listed as local.xlsx. Outbox rows allow
        /// invites, unlike conflict rows.
        /// </summary>
        public void AddToOutBoxList(OutBoxFileInfo info, bool bFocus)
        {
            ActivityItem item = new ActivityItem();
            item.ResourceId = string.Empty;
            item.FilePath = info.LocalFilePath;

            if (!string.IsNullOrEmpty(info.FileDisplayName))
            {
                item.FileName = info.FileDisplayName;
            }
            else if (info.IsConvertedFile == true)
            {
                item.FileName = Path.GetFileName(info.DestinationPath);
            }
            else
            {
                item.FileName = Path.GetFileName(info.LocalFilePath);
            }

            item.Timestamp = info.TimeStamp;
            item.GDocId = info.UniqueDocID;
            item.IsOutBoxItem = true;
            item.ConflictType = info.FileStatus;
            item.OutFileDestinationPath = info.DestinationPath;
            item.CanInvite = true;
            if (!string.IsNullOrEmpty(info.ConflictErrorMessage))
                item.ConflictErrorMessage = info.ConflictErrorMessage;

            // A status outside the six listed cases keeps the default "Queued for Upload" text.
            string statusText = "Queued for Upload";
            switch (info.FileStatus)
            {
                case SyncConflictType.UploadQueued:
                    statusText = "Queued for Upload";
                    break;
                case SyncConflictType.UploadStarting:
                    statusText = "Upload Starting...";
                    break;
                case SyncConflictType.Uploading:
                    statusText = "Uploading...";
                    break;
                case SyncConflictType.UploadCancelled:
                    statusText = "Upload Cancelled";
                    break;
                case SyncConflictType.UploadError:
                    statusText = "Upload Error";
                    break;
                case SyncConflictType.UploadSuccess:
                    statusText = "Upload Success";
                    break;
            }
            item.FolderName = statusText;

            item.Tag = info;

            mDashBoardCtrl.AddOutBoxActivityItem(item);
        }

        /// <summary>
        /// Any failure while showing conflicts is logged and does not reach the caller.
        /// </summary>
        public void ShowConflictedItems()
        {
            try
            {
                mDashBoardCtrl.ShowConflictedItems();
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Posts the update without waiting when called off the UI thread.
        /// </summary>
        public void UpdateTransferStatus(string activity, string time)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker methodInvoker = delegate ()
                {
                    mDashBoardCtrl.UpdateTransferStatus(activity, time);
                };

                this.BeginInvoke(methodInvoker);
            }
            else
            {
                mDashBoardCtrl.UpdateTransferStatus(activity, time);
            }
        }

        /// <summary>
        /// Posts the server status to the dashboard without waiting when called off the UI thread.
        /// </summary>
        public void UpdateServerStatusIndicator(ConfigManager.ServerStatus status)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker methodInvoker = delegate ()
                {
                    mDashBoardCtrl.SetServerStatus(status);
                };

                this.BeginInvoke(methodInvoker);
            }
            else
            {
                mDashBoardCtrl.SetServerStatus(status);
            }
        }

        /// <summary>
        /// ControlAdded fires after the control is already in Controls, so
        /// SetMainFormExSizeAndStyle sees the new state. Only the sign-in control for the current
        /// auth type is reacted to. Its text boxes are reset each time it comes back.
        /// </summary>
        private void MainFormEx_ControlAdded(object sender, ControlEventArgs e)
        {
            // resize for each control
            // this will set up each control to appear correctly when it comes to the front
            if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.NONE)
            {
                if (e.Control.Name == defaultAccountRegistrationCtrl.Name)
                {
                    defaultAccountRegistrationCtrl.Focus();
                    this.Text = "Welcome to MiviTec for Google Apps";
                    this.SetMainFormExSizeAndStyle();
                    defaultAccountRegistrationCtrl.ResetLoginTextBoxesStatuses();
                }
            }
            else
            {
                if (e.Control.Name == oAuthAccountRegistrationCtrl.Name)
                {
                    oAuthAccountRegistrationCtrl.Focus();
                    this.Text = "Welcome to MiviTec for Google Apps";
                    this.SetMainFormExSizeAndStyle();
                    oAuthAccountRegistrationCtrl.ResetLoginTextBoxesStatuses();
                }
            }

            // The dashboard's arrival switches to the sizable dashboard layout, restoring saved
            // geometry.
            if (e.Control.Name == mDashBoardCtrl.Name)
            {
                this.Text = "MiviTec";
                this.SetMainFormExSizeAndStyle();
            }
        }

        /// <summary>
        /// Returns true only when it created and showed a new spinner owned by this form; returns
        /// false when one is already showing. DoEvents lets the spinner paint before the caller
        /// starts its work on this thread.
        /// </summary>
        private bool DisplayBusySpinner(string text)
        {
            bool result = false;

            if (this.mBusySpinner == null)
            {
                this.mBusySpinner = new DrariFen.Client.UI.CustomForms.SimpleBusyForm();
                this.mBusySpinner.BusyText = text;
                this.mBusySpinner.Show(this);
                Application.DoEvents();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The spinner is reset to null so the next DisplayBusySpinner call creates a fresh one.
        /// </summary>
        private void CloseBusySpinner()
        {
            if (this.mBusySpinner != null)
            {
                this.mBusySpinner.Close();
                this.mBusySpinner = null;
            }
        }

        /// <summary>
        /// An unknown document id does nothing. A known one is removed from both the visible rows
        /// and the dashboard's item dictionary.
        /// </summary>
        public void DeleteActivityItem(string gDocId)
        {
            ActivityItem item = null;
            if (mDashBoardCtrl.ActivityItemList.ContainsKey(gDocId))
            {
                item = mDashBoardCtrl.ActivityItemList[gDocId];
                mDashBoardCtrl.RemoveItemRow(item);
                mDashBoardCtrl.ActivityItemList.Remove(gDocId);
            }
        }

        public void UpdateDownloadedStatus(DocumentInfo docInfo, string eTag, bool isDownloaded, long timestamp)
        {
            mDashBoardCtrl.UpdateDownloadedStatus(docInfo, eTag, isDownloaded, timestamp);
        }

        /// <summary>
        /// Posts itself to the UI thread when needed, then hands the position, error text and
        /// status to the dashboard row for that id.
        /// </summary>
        public void SetOutBoxItemStatus(string uniqueDocId, int pos, string errorMsg, SyncConflictType fileStatus)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetOutBoxItemStatusDelegate(SetOutBoxItemStatus), new object[] { uniqueDocId, pos, errorMsg, fileStatus });
                return;
            }

            mDashBoardCtrl.SetOutBoxItemStatus(uniqueDocId, pos, errorMsg, fileStatus);
        }

        public void ShowRetrievingManifestStatus()
        {
            mDashBoardCtrl.ShowRetrievingManifestStatus();
        }

        /// <summary>
        /// Runs the Logoff case directly, including the shell logout and the return to the sign-in
        /// control.
        /// </summary>
        public void LogoutNow()
        {
            MainFormEx_OnActionRaised(this, ActionTypes.Logoff, null);
        }

        /// <summary>
        /// Posts itself to the UI thread when needed, so the dashboard move always runs on that
        /// thread.
        /// </summary>
        public void MoveFileName(string gDocId, string gDocParentId, string eTag, string oldFile, string newFile)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker methodInvoker = delegate ()
                {
                    this.MoveFileName(gDocId, gDocParentId, eTag, oldFile, newFile);
                };

                this.BeginInvoke(methodInvoker);
            }
            else
            {
                mDashBoardCtrl.MoveFileName(gDocId, gDocParentId, eTag, oldFile, newFile);
            }
        }

        /// <summary>
        /// Does nothing unless the dashboard is in Controls. Unlicensed maps to
        /// ProductionWithExpiration when beta and to Production otherwise; Licensed maps to
        /// BootedLicensed; Trial maps to BootedTrial. Any other status leaves the image as it is.
        /// </summary>
        public void SetStatusImage(ConnectLicenseManager licenseManager, string message, string url)
        {
            if (!Controls.Contains(mDashBoardCtrl))
                return;

            switch (licenseManager.StatusCode)
            {
                case ConnectLicenseManager.Status.Unlicensed:
                    if (licenseManager.IsBeta)
                    {
                        mDashBoardCtrl.SetStatusImage(
                        TopNavigationCtrl.StatusImage.ProductionWithExpiration, message, url);
                    }
                    else
                    {
                        mDashBoardCtrl.SetStatusImage(
                            TopNavigationCtrl.StatusImage.Production, message, url);
                    }
                    break;

                case ConnectLicenseManager.Status.Licensed:
                    mDashBoardCtrl.SetStatusImage(
                        TopNavigationCtrl.StatusImage.BootedLicensed, message, url);
                    break;

                case ConnectLicenseManager.Status.Trial:
                    mDashBoardCtrl.SetStatusImage(
                        TopNavigationCtrl.StatusImage.BootedTrial, message, url);
                    break;

                default:
                    break;
            }



        }


        public void TriggerLocalSearch()
        {
            mDashBoardCtrl.TriggerLocalSearch();
        }

        public void ShowAllDashboardItems()
        {
            // The thread check is made on the dashboard, but the call is posted through the form;
            // both live on the same UI thread.
            if (mDashBoardCtrl.InvokeRequired)
            {
                MethodInvoker methodInvoker = delegate ()
                {
                    mDashBoardCtrl.SetSelectedAllItems();
                };

                this.BeginInvoke(methodInvoker);
            }
            else
            {
                mDashBoardCtrl.SetSelectedAllItems();
            }
        }

        /// <summary>
        /// Forward the data change to Dashboardctrl
        /// which forwards them down to ActivtyList
        /// </summary>
        public void PushToDashBoard(DictionaryChangedEventArgs<DocumentEntry> args)
        {
            // The local path is lower-cased, so it must not be null. It is recorded once for the
            // rename name-exists check before the change is forwarded.
            if (this.mDashBoardCtrl != null)
            {
                DocumentEntry original = args.ChangedItem;

                if (mActivityItemList.Contains(original.LocalPath.ToLower()) == false)
                {
                    mActivityItemList.Add(original.LocalPath.ToLower());
                }
                mDashBoardCtrl.PushToDashBoard(args);
            }
        }

        /// <summary>
        /// Forwards the removal of a file or folder row by its document id to the dashboard.
        /// </summary>
        public void PopFromDashboard(string gDocID, bool isFolder)
        {
            if (this.mDashBoardCtrl != null)
            {
                mDashBoardCtrl.PopFromDashboard(gDocID, isFolder);
            }
        }

        /// <summary>
        /// Asks the dashboard to refresh the permission display for the folder with this id.
        /// </summary>
        public void UpdateFolderPermission(string gDocID)
        {
            if (this.mDashBoardCtrl != null)
            {
                mDashBoardCtrl.UpdateFolderPermission(gDocID);
            }
        }
        #endregion
    }
}
