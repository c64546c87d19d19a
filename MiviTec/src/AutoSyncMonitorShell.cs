/*
 * Runs a hidden tray form that starts the client, logs in with stored credentials and attaches to
 * the sync engine's message-sink controllers. Stored '.gartelix' and '.memeodel' Atom records are
 * parsed on worker threads into folder, file and trash DocumentEntry dictionaries that feed the
 * dashboard. FileSystemWatchers, a queue drained by a BackgroundWorker, and the feed poller then
 * keep those dictionaries current. Engine events become outbox, status, balloon and metric
 * updates, mostly marshalled to the UI thread. Two status threads take turns: one pauses the
 * engine when the server goes offline, the other echoes until the server answers, then logs in,
 * resumes and restarts the first.
 */
#define TraceVerbose
#define TraceInfo
#define TraceWarning
#define TraceError

using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Configuration;
using System.Media;
using System.Text;
using System.Globalization;
using System.Resources;
using System.Web;

using Microsoft.Win32;
using DrariFen.Utility;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI;
using DrariFen.Client.UI.Classes;
using DrariFen.Interop;
using DrariFen.Client.Facade;
using DrariFen.Client.Properties;
using DrariFen.EvriMex;
using DrariFen.EvriMex.Utility;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.FileStore;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.BMU;
using DrariFen.Client.UI.UserControls;

using Google.GData.Documents;
using Google.GData.Client;

namespace DrariFen.Client
{
	/// <summary>
	/// Summary description for ConnectMonitorShell.
	/// </summary>
	public class AutoSyncMonitorShell : System.Windows.Forms.Form
	{
		#region constants

		public const UInt32 WM_USER = 0x0400;

		public const Int32 WM_QUERYENDSESSION = 0x0011;
		/// <summary>
		/// WM_ENDSESSION and its lParam flag are tested in DefWndProc. ENDSESSION_CLOSEAPP in
		/// lParam means the system is asking this application to close, as the Restart Manager
		/// does, rather than ending the whole session.
		/// </summary>
		public const Int32 WM_ENDSESSION = 0x0016;
		public const Int32 ENDSESSION_CLOSEAPP = 0x0001;

		private const String KEY_NAME = "Sync with DrariFen";

		/// <summary>
		/// Provider type and provider instance GUIDs. The instance GUID identifies the single
		/// message sink this shell drives (RSS polling, uploads, queue commands) and names the
		/// instance settings folder and file written by InitializeSettingsFile. The provider GUID
		/// selects the registered provider whose default rules seed the rules file.
		/// </summary>
		private const string REG_BACKUP_MGR_PROVIDER_GUID = "4ED43320-C40A-4F17-B649-33A19E0BB53B";
		private const string REG_BACKUP_AND_SHARE_INSTANCE_GUID = "A332B613-3180-4933-A36F-0572C0AD8D6B";
		#endregion

		#region attributes

		private System.ComponentModel.IContainer components;

		private DrariFen.Utility.NotifyIconEx DocListNotifyIconEx;
		private ContextMenu DocListContextMenu;
		private MenuItem showAboutToolStripMenuItem;
		private MenuItem showToolStripMenuItem;
		private MenuItem closeApplicationToolStripMenuItem;
		private MenuItem mStartAutomaticallyMenuItem;
		private MenuItem menuItem2;
		private MenuItem menuItem1;
		private MenuItem mShowDesktopAlertsMenuItem;

		/// <summary>
		/// Parsed command line, read for "silent" during Load and for "Update" in DoUpdate.
		/// </summary>
		private DrariFen.Utility.ArgumentsParser mArgCmd;
		/// <summary>
		/// Started by AttachToSyncController and stopped on logout or exit. A non-null value is
		/// what makes PerformLogoutProcess pause the engine and remove the engine controller.
		/// </summary>
		private DrariFen.BMU.BMUService mBMUService = null;
		/// <summary>
		/// Recreated by InitializeRemoting, which disposes the previous one first. A
		/// SocketException while creating it is logged and the shell carries on without it.
		/// </summary>
		private DrariFen.EvriMex.FileStore.FSStoreSyncProxyRegistrar mFSStoreSyncProxyRegistrar;
		/// <summary>
		/// Created once by SetDeviceHandle and bound to this form's window handle, so device
		/// arrival and removal messages reach it.
		/// </summary>
		private DrariFen.Interop.DeviceEventWatcher mDeviceWatcher = null;

		/// <summary>
		/// Created on the first server error that reaches ShowFlashErrorMessage and reused for
		/// later ones. ShowGartelixMain shows it when it holds errors that arrived while the main
		/// window was hidden.
		/// </summary>
		private DrariFen.Client.UI.CustomForms.ServerErrorForm mServerErrorForm;

		/// <summary>
		/// Seconds, read by LoadSettings from the BackOff/WaitIntervalSeconds behavior setting,
		/// default 10.
		/// </summary>
		private int mBackOffInterval = 10;
		/// <summary>
		/// True once login succeeded or was deferred by an offline server. It gates attaching to
		/// the sync controller at the end of Load, and OnlineStatusThread uses it to choose between
		/// a first attach and a plain resume.
		/// </summary>
		private bool _applicationInitialized = false;

		/// <summary>
		/// Cleared by InitStuff whenever an email is stored. Nothing in this class sets it back to
		/// true, so later ShowSplashAndMsg calls then return at once.
		/// </summary>
		private bool shouldShowSplash = true;
		/// <summary>
		/// Static, so every instance shares it. The arguments constructor wires the hourly license
		/// re-check to it.
		/// </summary>
		private static System.Windows.Forms.Timer mCheckLicenseTimer = new System.Windows.Forms.Timer();

		/// <summary>
		/// Set from the "silent" argument. A silent start builds the main form without showing it,
		/// and skips the trial dialog unless a caller passes ignoreSilent.
		/// </summary>
		private bool _isSilent = false;

		//Microsoft office version installed
		private int nOfficeVersion;

		/// <summary>
		/// Set true in Load for non-silent starts. While it is false, the first Open menu click
		/// shows the trial dialog.
		/// </summary>
		private bool firstShown;
		/// <summary>
		/// Lets Load and InitStuff skip a second license check once one has run at startup.
		/// </summary>
		public bool initialLicenseCheckComplete = false;

		// Set on the first sign-in until the download choice (DisplayInitialDownloadDialog) is made; RSS polling waits for it.
		private bool mInitialDownloadPending = false;

		/// <summary>
		/// Window message IDs registered by name in RegisterQuitMessage and compared against
		/// incoming messages in DefWndProc.
		/// </summary>
		private static uint sQuitGartelixMessage = 0;
		private static uint sOpenGartelixMessage = 0;

		//Indicator which informs whether User Request Logout from Application to prevent spawning of new threads
		private bool mIsLogoutRequested = false;

		//Main Form and supportive stuff
		private MainFormEx mGartelixMain = null;
		/// <summary>
		/// Built at field initialization from the CurrentUICulture app setting, so a missing
		/// setting makes the CultureInfo constructor throw during form construction.
		/// DoVerifySyncJobs applies this culture to its thread.
		/// </summary>
		private CultureInfo mCultureInfo = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);
		private SplashScreen mSplash = null;

		// Metric data
		private MetricInfoDB mMetricDB = null;

		/// <summary>
		/// Set by OnDragAndDrop when the caller asks for it. The next successful UPLOAD-FINISH
		/// consumes it and shows the congratulations dialog once.
		/// </summary>
		private bool shouldDisplayCongrats = false;		

		// Server status indicators
		private Thread mOfflineNotifyThread = null;
		/// <summary>
		/// In the normal cycle only one of these two runs at a time. OfflineStatusThread starts
		/// OnlineStatusThread and exits; OnlineStatusThread asks the UI thread to start a new
		/// offline thread when it ends.
		/// </summary>
		private Thread mOnlineNotifyThread = null;

		/// <summary>
		/// Reference time for DoInitVerifySyncJobs. It waits until more than mIdleInterval (10
		/// seconds) has passed since this moment before asking for the verify.
		/// </summary>
		DateTime mLastBackupActivity = DateTime.Now;
		TimeSpan mIdleInterval = new TimeSpan(0,0,10);

		/// <summary>
		/// Set when DoVerifySyncJobs finishes, whether or not the verify succeeded.
		/// DoInitVerifySyncJobs stops polling once it is true.
		/// </summary>
		private bool mbRunInitVerify = false;

		public DelegateUpdateString mDelegateErrorMessage;
		/// <summary>
		/// Kept as fields so DetachControllerEvents can remove the same delegate instances that
		/// AttachToSyncController added.
		/// </summary>
		private MessageSinksChangedHandler mOnMessageSinkAddedDelegate;
		private NotifyGDriveActivityHandler mOnNotifyGDriveActivityDelegate;

		private Thread mVerifyInitThread;
		private Thread mUpdateMetricThread;
		

		#region google api fields

		/// <summary>
		/// Ext-uploads paths seen by the Created handler. A path found here but not in the
		/// dictionary ends the Renamed handler early.
		/// </summary>
		List<string> mGDriveSaveAsFileList = new List<string>();
		/// <summary>
		/// Maps an ext-uploads full path to the upload record made for it. Once an UPLOAD-FINISH
		/// sets GDocFolder, later Changed and Renamed events copy the file into that folder under
		/// the files data path. Entries leave only through the Deleted handler.
		/// </summary>
		Dictionary<string, UploadFileInfo> mGDriveSaveAsFileDict = new Dictionary<string, UploadFileInfo>();

		/// <summary>
		/// Non-null only while DoSendFeedback's dialog is open. A second call in that window brings
		/// the open form forward instead of opening another.
		/// </summary>
		private FeedbackForm mFeedbackForm;

		//non-changeable private vars for DataFolder Dir
		private FileSystemWatcher mFilesWatcher;
		private FileSystemWatcher mTrashWatcher;
		private FileSystemWatcher mExtUploadsWatcher;
		private FileSystemWatcher mFoldersWatcher;
		private AtomFeedParser mAtomFeedParser;
		private Dictionary<string, DocumentEntry> mDashboardFolderIDList;
		private Dictionary<string, DocumentEntry> mDashboardFileIDList;
		private Dictionary<string, DocumentEntry> mDashboardTrashIDList;

		/// <summary>
		/// Watcher events waiting for the BackgroundWorker. Each deploy replaces it with a new
		/// synchronized queue.
		/// </summary>
		private Queue mFileWatcherQueue;
		/// <summary>The update kind ParseExistingEntry2 chose for its (reused) pool thread, read in place of the thread's name.</summary>
		[ThreadStatic]
		private static string sParseThreadName;
		private BackgroundWorker mBackgroundWorker_ProcessWatchedFiles;
		/// <summary>
		/// Singleton feed poller, subscribed once. Its entries update the folder and file
		/// dictionaries and the dashboard.
		/// </summary>
		private GoogleDocsFeedPoll mGoogleDocsFeedPoll;

		/// <summary>
		/// One slot per concurrently parsed record, at most 64. ParseExistingEntry2 sets the slot
		/// it was given, and DeployDataFolderWatchers waits on the whole array.
		/// </summary>
		private ManualResetEvent[] mFolderResetEvents;
		private ManualResetEvent[] mFileResetEvents;

		#endregion google api fields

		// Exceptions that are only logged and reported, in the order they are checked
		private static readonly Type[] sReportedServerExceptions = new Type[]
		{
			typeof(LoggedException),
			typeof(ClientQueryException),
			typeof(ClientFeedException),
			typeof(GDataBatchRequestException),
			typeof(GDataForbiddenException),
			typeof(GDataRedirectException),
			typeof(GDataNotModifiedException),
			typeof(GDataVersionConflictException),
			typeof(ArgumentException),
			typeof(ArgumentNullException),
			typeof(OutOfMemoryException),
			typeof(System.Net.WebException),
			typeof(NotImplementedException),
			typeof(ArgumentOutOfRangeException),
			typeof(NotSupportedException),
			typeof(InvalidOperationException),
			typeof(FormatException)
		};

		#endregion

		#region delegates

		/// <summary>
		/// Values start at 1, so a default (zero) ActivityTypes value matches neither member.
		/// </summary>
		public enum ActivityTypes
		{
			Share = 1,
			Download = 2 
		};

		public delegate void DelegateActivityMessage(string s, string fileName, ActivityTypes activityType, FileNotifyParam fnp);

		public delegate void DelegateUpdateString(string s);

		public delegate void DelegateDownload(string caption, string message, string downloadPath);

		public delegate void DelegateStorageLimitError(string caption, string message, string downloadPath);

		public delegate void PerformApplicationInitializeDelegate();

		/// <summary>
		/// Matches ShowFlashErrorMessage, so background threads can BeginInvoke it with an object[]
		/// of arguments in the same order.
		/// </summary>
		private delegate void ShowFlashErrorMessageDelegate(string title, string errorDesc, string action, string errorMessage, bool shouldLogout, int errorNumber);

		#endregion delegates
		
		#region cstr/dstr
		/// <summary>
		/// Sets the UI culture before InitializeComponent so resources load in the configured
		/// culture. It then hooks the crash notice, logs the full command line, keeps the parsed
		/// arguments for Load, and starts the shared hourly license timer.
		/// </summary>
		public AutoSyncMonitorShell(string[] args)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

			InitializeComponent();

			AutoShareShell.Instance.NotifyAppCrashed += new ClientShell.AppCrashNotifyHandler(AutoShareShell_NotifyAppCrashed);

			StringBuilder commandLine = new StringBuilder();
			// Each part is followed by a space; for example, arguments { "a", "b" } log as the
			// executable path, then "a b ".
			commandLine.AppendFormat("{0} ", Application.ExecutablePath);
			if (args.Length > 0)
			{
				foreach (string arg in args)
				{
					commandLine.AppendFormat("{0} ", arg);
				}
			}
			DBG.INFO("Launch: " + commandLine.ToString());

			mArgCmd = new ArgumentsParser(args);

			// check the license once an hour
			mCheckLicenseTimer.Interval = 3600000;
			mCheckLicenseTimer.Tick += new EventHandler(timerCheckLicense_Tick);
			mCheckLicenseTimer.Enabled = true;
			mCheckLicenseTimer.Start();
		}

		/// <summary>
		/// Designer-support form. It only builds the components, so mArgCmd stays null and the
		/// license timer is not wired.
		/// </summary>
		public AutoSyncMonitorShell()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}


			}
			base.Dispose( disposing );
		}
		#endregion cstr/dstr
		#region cstr-design

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSyncMonitorShell));
			this.DocListContextMenu = new System.Windows.Forms.ContextMenu();
			this.showAboutToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.mShowDesktopAlertsMenuItem = new System.Windows.Forms.MenuItem();
			this.mStartAutomaticallyMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.showToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.closeApplicationToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.DocListNotifyIconEx = new DrariFen.Utility.NotifyIconEx();
			this.SuspendLayout();
			// 
			// DocListContextMenu
			// 
			this.DocListContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.showAboutToolStripMenuItem,
            this.mShowDesktopAlertsMenuItem,
            this.mStartAutomaticallyMenuItem,
            this.menuItem2,
            this.showToolStripMenuItem,
            this.menuItem1,
            this.closeApplicationToolStripMenuItem});
			// 
			// showAboutToolStripMenuItem
			// 
			this.showAboutToolStripMenuItem.Index = 0;
			this.showAboutToolStripMenuItem.Text = "About";
			this.showAboutToolStripMenuItem.Click += new System.EventHandler(this.showAboutToolStripMenuItem_Click);
			// 
			// mShowDesktopAlertsMenuItem
			// 
			this.mShowDesktopAlertsMenuItem.Index = 1;
			this.mShowDesktopAlertsMenuItem.Text = "Show Desktop Alerts";
			this.mShowDesktopAlertsMenuItem.Click += new System.EventHandler(this.mShowDesktopAlertsMenuItem_Click);
			// 
			// mStartAutomaticallyMenuItem
			// 
			this.mStartAutomaticallyMenuItem.Checked = true;
			this.mStartAutomaticallyMenuItem.Index = 2;
			this.mStartAutomaticallyMenuItem.Text = "Start Automatically";
			this.mStartAutomaticallyMenuItem.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.Text = "-";
			// 
			// showToolStripMenuItem
			// 
			this.showToolStripMenuItem.DefaultItem = true;
			this.showToolStripMenuItem.Index = 4;
			this.showToolStripMenuItem.Text = "Open MiviTec...";
			this.showToolStripMenuItem.Click += new System.EventHandler(this.showToolStripMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 5;
			this.menuItem1.Text = "-";
			// 
			// closeApplicationToolStripMenuItem
			// 
			this.closeApplicationToolStripMenuItem.Index = 6;
			this.closeApplicationToolStripMenuItem.Text = "Quit";
			this.closeApplicationToolStripMenuItem.Click += new System.EventHandler(this.closeApplicationToolStripMenuItem_Click);
			// 
			// DocListNotifyIconEx
			// 
			this.DocListNotifyIconEx.ContextMenu = this.DocListContextMenu;
			this.DocListNotifyIconEx.Icon = ((System.Drawing.Icon)(resources.GetObject("DocListNotifyIconEx.Icon")));
			this.DocListNotifyIconEx.Text = "MiviTec";
			this.DocListNotifyIconEx.Visible = true;
			this.DocListNotifyIconEx.DoubleClick += new System.EventHandler(this.DocListNotifyIconEx_DoubleClick);
			this.DocListNotifyIconEx.BalloonClick += new DrariFen.Utility.NotifyUserHandler(this.DocListNotifyIconEx_BalloonClick);
			// 
			// AutoSyncMonitorShell
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(164, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AutoSyncMonitorShell";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ConnectMonitorShell";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Load += new System.EventHandler(this.AutoSyncMonitorShell_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoSyncMonitorShell_FormClosing);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion cstr-design

		#region properties

		/// <summary>
		/// Set by DoVerifySyncJobs when it finishes. DoInitVerifySyncJobs polls the same field.
		/// </summary>
		public bool RunInitVerify
		{
			get { return mbRunInitVerify; }
			set { mbRunInitVerify = value; }
		}
	

		public bool ApplicationInitialized
		{
			get { return _applicationInitialized; }
			set { _applicationInitialized = value; }
		}

		#endregion properties

		/// <summary>
		/// Looks up FormStrings resources for status and dialog texts, using the calling thread's
		/// UI culture. Several engine-event handlers set that culture first, because they run on
		/// engine threads.
		/// </summary>
		private System.Resources.ResourceManager resourcesFormStrings =
			new System.Resources.ResourceManager("DrariFen.Client.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());

		#region startup

		/// <summary>
		/// Crash notice from the shared shell. It counts one 'cr' event when the metric database is
		/// loaded, then asks GDrive to refresh.
		/// </summary>
		private void AutoShareShell_NotifyAppCrashed()
		{
			if (mMetricDB != null)
			{
				UpdateMetricInfoDB("cr", 1, true);
			}
			RefreshGDrive();
		}

		/// <summary>
		/// Posts a Refresh command with the given argument through the GDrive mailslot namespace.
		/// The parameterless overload sends "GDrive"; controller_OnNotifyRefreshGDrive passes a
		/// folder name instead.
		/// </summary>
		private void RefreshGDrive(string message)
		{
			GoogleDocsGDriveMailSlotManager.Namespace_SendMessage(Namespace_Commands.Refresh, message);
		}

		private void RefreshGDrive()
		{
			RefreshGDrive("GDrive");
		}

		/// <summary>
		/// Mono shows a form once its Load has run, whatever the Load did; the shell stays hidden.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(value);
			if (value)
				base.SetVisibleCore(false);
		}

		/// <summary>
		/// Startup sequence: hide, register the cross-process messages, read the silent flag, and
		/// stop if a reboot is pending. Then show the splash, run the license check (quitting on an
		/// out-of-date version), start the offline watcher, and log in and initialize only when the
		/// stored credentials for the configured auth type are complete. The main window is shown
		/// either way. Attaching to the engine and verifying jobs happen only after a login that
		/// succeeded or was deferred by an offline server; the trial and Office-version checks run
		/// last.
		/// </summary>
		private void AutoSyncMonitorShell_Load(object sender, EventArgs e)
		{
			// Hidden first so the borderless shell never appears; SetVisibleCore keeps it hidden
			// afterwards.
			this.Hide();

			DBG.INFO("Register Quit Message");
			RegisterQuitMessage();

			// CompareTo with "true" is case-sensitive, so "True" or any other value counts as a
			// normal start and sets firstShown instead.
			string silent = mArgCmd["silent"];
			if (!string.IsNullOrEmpty(silent) && mArgCmd["silent"].CompareTo("true") == 0)
			{
				_isSilent = true;
			}
			else
			{
				firstShown = true;
			}

			// A pending-reboot registry flag means the install is unfinished, so the app exits
			// before any splash or login.
			if (RebootInprocess())
			{
				MessageBox.Show("MiviTec is not fully installed. Please restart Windows before running MiviTec.", "Restart Required", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Application.Exit();
				return;
			}

			mSplash = new SplashScreen();
			mSplash.StartSilent = _isSilent;
			mSplash.Start();

			// The license is checked here only when an email is stored. An out-of-date version
			// shows the required-update dialog and exits; every other status is handled later by
			// InitStuff.
			if (!initialLicenseCheckComplete && ConfigManager.Instance.PrimaryEmail != null && ConfigManager.Instance.PrimaryEmail.Length > 0)
			{
				ConnectLicenseManager.Instance.CheckLicense(ConfigManager.Instance.PrimaryEmail);
				if (ConnectLicenseManager.Instance.StatusCode == ConnectLicenseManager.Status.outOfDateVersion)
				{
					DoDisplayOutOfDate();
					Application.Exit();
					return;
				}
				initialLicenseCheckComplete = true;
			}

			// Lets the splash paint before the longer steps below.
			Application.DoEvents();

			SetSplashScreenStatus("Initialize threads...", 5, 100);
			mStartAutomaticallyMenuItem.Checked = ConfigManager.Instance.StartAutomatically;

			// Started before login, so a server that is already offline pauses the engine and
			// starts the echo loop.
			InitializeOfflineNotifyThread();

			mOnMessageSinkAddedDelegate = new MessageSinksChangedHandler(mEngineController_OnMessageSinkAdded);
			mOnNotifyGDriveActivityDelegate = new NotifyGDriveActivityHandler(mEngineController_OnNotifyGDriveActivity);

			// Credentials count as complete only when the email and the auth-specific secrets are
			// all non-empty: the password for GoogleDocs, or both access token and secret for
			// OAuth. Without them, only the desktop-alerts menu state is loaded.
			if (((ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.GoogleDocs) && !string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) && !string.IsNullOrEmpty(ConfigManager.Instance.Password))
				|| ((ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAuth) && !string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) && !string.IsNullOrEmpty(ConfigManager.Instance.AccessToken) && !string.IsNullOrEmpty(ConfigManager.Instance.AccessTokenSecret)))
			{
				SetSplashScreenStatus("Initialize components...", 10, 100);
				PerformApplicationInitialize(false);

				try
				{
					// An OAuth login failure is only logged, so ApplicationInitialized still
					// becomes true below. A password login failure jumps to the catch, where only
					// an unavailable service still counts as initialized.
					if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAuth)
					{
						if (!GoogleDocsServiceManager.Instance.LoggedIn)
						{
							SetSplashScreenStatus("Logging in...", 95, 100);
							try
							{
								GoogleDocsServiceManager.Instance.OAuth3LeggedLogin(string.Empty, string.Empty);
							}
							catch (Exception loginException)
							{
								DBG.ERROR(loginException.ToString());
							}
						}
					}
					else if (!GoogleDocsServiceManager.Instance.LoggedIn)
					{
						SetSplashScreenStatus("Logging in...", 95, 100);
						GoogleDocsServiceManager.Instance.Login(string.Empty, string.Empty);
					}
					ApplicationInitialized = true;
				}
				catch (Exception ex)
				{
					DBG.ERROR("AutoSyncMonitorShell_Load - " + ex.Message);
					// Invalid credentials leave ApplicationInitialized false, so the attach and
					// verify at the end of Load are skipped.
					if (ex is InvalidCredentialsException)
					{
						MessageBox.Show("Please logout and login with correct credentials.", "Invalid User Credentials.");
					}
					else if (ex is ServiceUnavailableException)
					{
						DBG.INFO("Offline login, setting ApplicationInitialized to true");
						ApplicationInitialized = true;
					}
				}
			}
			else
			{
				DBG.INFO("Initializing Desktop Alerts");
				InitializeDesktopAlerts();
			}

			SetSplashScreenStatus("Starting up application...", 99, 100);
			DBG.INFO("Display Main UI");
			// The main form is created even in silent mode; silent only skips showing it.
			ShowSyncMonitor(_isSilent);
			mSplash.Stop();

			if (ApplicationInitialized)
			{
				DBG.INFO("Attach to sync controller");
				AttachToSyncController();

				// give the engine up to 2 seconds to start running, and the proxy's poll, which hands
				// the engine's plan to this window, the messages it waits on: the verify needs both
				for (int retries = 20; AutoShareShell.Instance.Facade.GetEngineStatus() != EvriMex.StatusCode.Running && retries > 0; retries--)
				{
					Thread.Sleep(100);
					Application.DoEvents();
				}

				DBG.INFO("Loading Jobs");
				DoVerifySyncJobs();
			}

			// Runs after the main form exists, so the trial dialog and the status image have an
			// owner.
			InitStuff();
			SetOfficeVersion();
		}

		/// <summary>
		/// Prepares paths, icons, settings, rules, registry entries, remoting and device hooks for
		/// the current account. It subscribes to server exceptions on every call, and
		/// PerformLogoutProcess removes that subscription, so each login and logout pair leaves
		/// one. Data paths are rebuilt only before the first successful init. When called from
		/// registration, it also reads the InitialLogin flag and attaches to the engine.
		/// </summary>
		public void PerformApplicationInitialize(bool bIsFromRegistration)
		{
			// Cleared so GetPendingQueueStats asks the controller again after a new login.
			mIsLogoutRequested = false;

			// Skipped after an init that already ran, such as an offline login, so the data paths
			// are not rebuilt twice.
			if (!ApplicationInitialized)
			{
				SetSplashScreenStatus("Reset cache...", 20, 100);
				ConfigManager.Instance.UpdateAppDataPath();
				SharePlanRegistryInfo.Instance.UpdatePlanRegistryBase();
			}

			GoogleDocsMessageQueueManager.Instance.ResetUploadsPath();
			GoogleDocsRulesManager.Instance.ResetRulesPath();

			SetSplashScreenStatus("Loading graphics...", 25, 100);
			DBG.INFO("Copy File Icon Files");
			CopyFileIconFiles();

			SetSplashScreenStatus("Loading settings...", 35, 100);
			DBG.INFO("Initialize Settings File");
			InitializeSettingsFile();

			SetSplashScreenStatus("Loading rule files...", 45, 100);
			DBG.INFO("Initialize Rules File");
			InitializeRulesFile();

			SetSplashScreenStatus("Creating desktop shortcut...", 50, 100);
			DBG.INFO("Creating desktop shortcut");

			DBG.INFO("Setting Registry");
			SetRegistry();

			DBG.INFO("Loading Settings");
			LoadSettings();

			SetSplashScreenStatus("Initializing system tray icon...", 55, 100);
			DBG.INFO("Initializing Desktop Alerts");
			InitializeDesktopAlerts();

			SetSplashScreenStatus("Initializing communication channels...", 75, 100);
			DBG.INFO("Initialize remoting");
			InitializeRemoting();

			DBG.INFO("Set DeviceHandle event");
			SetDeviceHandle();

			SetSplashScreenStatus("Updating configuration...", 80, 100);
			DBG.INFO("Do Update");
			DoUpdate();

			DBG.INFO("Installing System Hooks");
			InstallSystemHooks();

			GoogleDocsServiceManager.Instance.OnGDocServerException += new GDocServerExceptionHandler(Instance_OnGDocServerException);

			SetSplashScreenStatus("Load sync engine...", 90, 100);
			// mInitialDownloadPending is set before AttachToSyncController because the sink-added
			// handler checks the flag, in a delegate posted to the UI thread, before enabling RSS
			// polling. A first sign-in therefore holds polling until DisplayInitialDownloadDialog
			// runs.
			if (bIsFromRegistration)
			{
				mSplash.Hide();
				// A missing InitialLogin setting defaults to True, so a fresh account counts as a
				// first sign-in.
				mInitialDownloadPending = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "InitialLogin", bool.TrueString).CompareTo(bool.TrueString) == 0;
				DBG.INFO("Attach to sync controller");
				AttachToSyncController();
			}

			Shell32.FlushMemory();

			if (!bIsFromRegistration)
			{
				mSplash.Hide();
			}

			RefreshGDrive();

			// give the engine up to 2 seconds to start running
			for (int retries = 20; AutoShareShell.Instance.Facade.GetEngineStatus() != EvriMex.StatusCode.Running && retries > 0; retries--)
			{
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Runs the startup license check if Load skipped it, then shows the trial dialog for
		/// expired or revoked licenses. When the user stays signed in, the main form's license
		/// status image is refreshed.
		/// </summary>
		public void InitStuff()
		{
			if (ConfigManager.Instance.PrimaryEmail.Length > 0)
			{
				if (!initialLicenseCheckComplete)
				{
					ConnectLicenseManager.Instance.CheckLicense(ConfigManager.Instance.PrimaryEmail);
					initialLicenseCheckComplete = true;
				}

				shouldShowSplash = false;

				if (DisplayTrialUserDialog(false))
				{
					if (mGartelixMain != null)
						mGartelixMain.SetStatusImage(ConnectLicenseManager.Instance, ConnectLicenseManager.Instance.MessageToolTip, ConnectLicenseManager.Instance.BuyNowURL);
					shouldShowSplash = false;
				}
			}
		}

		/// <summary>
		/// Shows the first-sign-in download choice only while the stored InitialLogin flag is True.
		/// When the flag is already False, nothing happens and RSS polling is left as it is.
		/// </summary>
		public void DisplayInitialDownloadDialog()
		{
			mSplash.Hide();

			// The flag is cleared before the dialog opens, so cancelling never shows it again.
			// Only OK stores the choice and asks for a poll; polling, held back until the choice,
			// is enabled either way.
			if (ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "InitialLogin", bool.TrueString).CompareTo(bool.TrueString) == 0)
			{
				ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "InitialLogin", bool.FalseString);

				// Index 1 is preselected when no choice was stored.
				int downloadIndex = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Settings, "Setting", "InitialDownloadIndex", 1);
				InitialDownloadForm initialDownloadForm = new InitialDownloadForm(downloadIndex);
				if (initialDownloadForm.ShowDialog(mGartelixMain) == DialogResult.OK)
				{
					ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.Settings, "Setting", "InitialDownloadIndex", initialDownloadForm.DownloadSelectionIndex);
					TriggerEngineToStartPolling();
				}
				mInitialDownloadPending = false;
				// Enables polling for the single provider instance; this pairs with the
				// mInitialDownloadPending check in the sink-added handler.
				AutoShareShell.Instance.Facade.GetEngineController().RssPollingEnabled(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID), true);
			}
		}

		#endregion startup

		#region server errors

		/// <summary>
		/// Logs the full exception under the given label and returns only its Message, which
		/// becomes the dialog's error text.
		/// </summary>
		private static string LogServerError(string exceptionName, Exception exception)
		{
			DBG.ERROR("SERVER ERROR(" + exceptionName + "): >>>>>>> : " + exception.ToString());
			return exception.Message;
		}

		/// <summary>
		/// Sorts a GDataCustomException from the service into a dialog title, description, action,
		/// message, logout flag and error number. It then queues ShowFlashErrorMessage unless the
		/// error is ignored or the ShowFlashErrorDialog setting is not "True". Echo, Search,
		/// Unknown calls and timeouts are ignored. Account, verification, terms, captcha,
		/// authentication and credential errors ask for logout. Web failures are read from the
		/// response text and XML. Any other object type is dropped at once.
		/// </summary>
		private void Instance_OnGDocServerException(object sender, object exceptionObject)
		{
			if (exceptionObject == null || !(exceptionObject is GDataCustomException))
				return;

			GDataCustomException customException = (GDataCustomException)exceptionObject;

			bool checkOnline = false;
			bool ignoreError = false;
			string title = "Server Error";
			string errorDesc = "The operation could not be completed.\r\nThe server reported the following error message:\r\n\r\n";

			string googleDocID = customException.GoogleDocID;
			string folderName = customException.FolderName;
			string fileName = customException.FileName;
			GoogleDocsServiceManager.GDataAPICallType callType = customException.ExceptionType;

			// Echo and Search failures never open a dialog. A failed Search also triggers the
			// online check and the local search at the end.
			if (callType == GoogleDocsServiceManager.GDataAPICallType.Echo)
			{
				ignoreError = true;
			}
			else if (callType == GoogleDocsServiceManager.GDataAPICallType.Search)
			{
				ignoreError = true;
				checkOnline = true;
			}

			object exceptionDetail = customException.ExceptionObject;
			// The call type's name is the default action, so a caption reads like "Server Error -
			// MoveToFolder".
			string action = callType.ToString();
			string errorMessage = string.Empty;
			bool bShouldLogout = false;
			// -1 means no number. Only the ResourceNotFoundException code sets 404.
			int errorNumber = -1;

			// Unknown calls are always ignored; the message is filled only for the log.
			if (callType == GoogleDocsServiceManager.GDataAPICallType.Unknown)
			{
				if (exceptionDetail != null)
				{
					DBG.ERROR("SERVER ERROR(Instance_OnGDocServerException): >>>>>>> : Unknown Error Occurred");
					errorMessage = "Unknown Error Occurred";
				}
				ignoreError = true;
			}
			else if (exceptionDetail != null)
			{
				if (exceptionDetail is AccountDeletedException)
				{
					errorMessage = LogServerError("AccountDeletedException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is AccountDisabledException)
				{
					errorMessage = LogServerError("AccountDisabledException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is NotVerifiedException)
				{
					errorMessage = LogServerError("NotVerifiedException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is TermsNotAgreedException)
				{
					errorMessage = LogServerError("TermsNotAgreedException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is ServiceUnavailableException)
				{
					// Sets the server status to Offline. OfflineStatusThread notices it on its
					// next 5-second pass and pauses the engine.
					errorMessage = LogServerError("ServiceUnavailableException", (Exception)exceptionDetail);
					ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.Offline;
				}
				else if (exceptionDetail is CaptchaRequiredException)
				{
					errorMessage = LogServerError("CaptchaRequiredException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is AuthenticationException)
				{
					errorMessage = LogServerError("AuthenticationException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is TimeoutException)
				{
					// Timeouts are neither logged nor shown.
					ignoreError = true;
				}
				else if (exceptionDetail is InvalidCredentialsException)
				{
					errorMessage = LogServerError("InvalidCredentialsException", (Exception)exceptionDetail);
					bShouldLogout = true;
				}
				else if (exceptionDetail is GDataRequestException)
				{
					GDataRequestException requestException = (GDataRequestException)exceptionDetail;

					// Only request failures wrapping a WebException are examined in detail. Other
					// GDataRequestExceptions are just logged, and the dialog then shows an empty
					// error message.
					if (requestException.InnerException != null && requestException.InnerException is System.Net.WebException)
					{
						errorMessage = requestException.InnerException.Message;
						if (!string.IsNullOrEmpty(errorMessage))
						{
							// A connection failure (a message containing "unable to connect", in
							// any case) triggers the IsOnline check at the end, even for calls
							// other than Search.
							if (!checkOnline && errorMessage.ToLower().Contains("unable to connect"))
								checkOnline = true;

							if (errorMessage.Contains("(417)"))
							{
								DBG.ERROR("SERVER ERROR(Error 417): Ignored");
								ignoreError = true;
							}
						}

						// The response body is tested in order. A 404 page or a "(417)" is
						// ignored; "Token invalid" forces a fresh login and is ignored; anything
						// else must parse as XML whose first node is <errors>. A body that is not
						// XML throws in LoadXml, and the catch below only logs it.
						if (!string.IsNullOrEmpty(requestException.ResponseString))
						{
							try
							{
								if (requestException.ResponseString.Contains("Error 404"))
								{
									DBG.ERROR("SERVER ERROR(Error 404): Ignored");
									ignoreError = true;
								}
								else if (requestException.ResponseString.Contains("(417)"))
								{
									DBG.ERROR("SERVER ERROR(Error 417): Ignored");
									ignoreError = true;
								}
								else if (requestException.ResponseString.Contains("Token invalid"))
								{
									GoogleDocsServiceManager.Instance.LoggedIn = false;
									GoogleDocsServiceManager.Instance.Login(string.Empty, string.Empty);
									ignoreError = true;
								}
								else
								{
									XmlDocument errorDoc = new XmlDocument();
									// With no resolver, external DTDs or entities named in the
									// server response are not fetched.
									errorDoc.XmlResolver = null;
									errorDoc.LoadXml(requestException.ResponseString);

									if (errorDoc.FirstChild.Name == "errors")
									{
										string code = string.Empty;
										string internalReason = string.Empty;

										// If the <errors> document has no <code> element, item 0
										// is null, reading InnerText throws, and the catch below
										// logs it. Neither the code switch nor internalReason is
										// used in that case.
										if (errorDoc.GetElementsByTagName("code") != null)
											code = errorDoc.GetElementsByTagName("code")[0].InnerText;
										if (errorDoc.GetElementsByTagName("internalReason") != null)
											internalReason = errorDoc.GetElementsByTagName("internalReason")[0].InnerText;

										// internalReason replaces the web message. For example,
										// "Invalid document" with document id "abc" becomes
										// "Invalid document\r\n(File: abc)". A MoveToFolder
										// failure swaps in fixed folder-permission texts instead.
										if (!string.IsNullOrEmpty(internalReason))
										{
											errorMessage = internalReason;
											if (!string.IsNullOrEmpty(googleDocID))
												errorMessage = errorMessage + "\r\n(File: " + googleDocID + ")";

											if (callType == GoogleDocsServiceManager.GDataAPICallType.MoveToFolder)
											{
												title = "Request Failed";
												errorDesc = string.Format("Unable to move the file '{0}' inside the folder '{1}'.", fileName, folderName);
												errorMessage = "Please check the folder permission and try again.";
											}
										}

										if (!string.IsNullOrEmpty(code))
										{
											// Codes other than the five handled here keep the
											// texts chosen above. For ResourceNotFoundException,
											// the googleDocID field can carry an operation tag
											// such as "StarFileTrue" instead of a document id. A
											// tag that matches no branch still sets errorNumber to
											// 404.
											switch (code)
											{
												case "ResourceNotFoundException":
													if (googleDocID == "StarFileTrue")
													{
														title = "Star File - Failed";
														errorDesc = "Unable to Star the selected file at this time.";
														errorMessage = "File must be deleted in server.";
													}
													else if (googleDocID == "StarFileFalse")
													{
														title = "Unstar File - Failed";
														errorDesc = "Unable to Unstar the selected file at this time.";
														errorMessage = "File must be deleted in server.";
													}
													else if (googleDocID == "HideFileTrue")
													{
														title = "Hide File - Failed";
														errorDesc = "Unable to Hide the selected file at this time.";
														errorMessage = "File must be deleted in server.";
													}
													else if (googleDocID == "HideFileFalse")
													{
														title = "Unhide File - Failed";
														errorDesc = "Unable to Unhide the selected file at this time.";
														errorMessage = "File must be deleted in server.";
													}
													else if (internalReason.Contains("Invalid document"))
													{
														action = "UploadError";
														title = "Upload Error";
														errorDesc = string.Format("Unable to process the file '{0}'.", googleDocID);
														errorMessage = "File must be deleted in server.";
													}
													errorNumber = 404;
													break;

												// These three codes share the upload-error texts.
												// ShowFlashErrorMessage turns action "UploadError"
												// into a Notice with the premier-edition landing
												// link.
												case "InvalidContentType":
												case "rateLimitExceeded":
												case "ServiceForbiddenException":
													action = "UploadError";
													title = "Upload Error";
													errorDesc = string.Format("Unable to upload the file '{0}' to Google Docs.", googleDocID);
													errorMessage = "Please note you must have a Google Apps Premier Edition account to upload certain file types.";
													break;

												// Action "QuotaError" makes ShowFlashErrorMessage
												// show a Quota alert that links to the storage quota
												// page.
												case "quotaExceeded":
													action = "QuotaError";
													title = "You have reached your storage quota.";
													errorDesc = string.Format("MiviTec is unable to upload '{0}' because the total size of all uploaded files exceeds the amount of storage allocated to you by Google Docs.", googleDocID);
													errorMessage = "You will need to either delete some files to free up space or increase your storage quota. The button below allows you to view your account and storage details.";
													break;
											}
										}
									}
								}
							}
							catch (Exception parseException)
							{
								DBG.ERROR(parseException.Message);
							}
						}

						// Ignored errors skip these three log lines, but CheckWebException below
						// still runs for them.
						if (!ignoreError)
						{
							DBG.ERROR("SERVER ERROR(WebException): >>>>>>> : " + requestException.ToString());
							DBG.ERROR("SERVER ERROR(WebException): >>>>>>> : " + requestException.InnerException.ToString());
							DBG.ERROR("SERVER ERROR(WebException): >>>>>>> : " + requestException.ResponseString);
						}

						// The inner WebException is handed to the service manager for every web
						// failure, ignored or not.
						GoogleDocsServiceManager.Instance.CheckWebException(requestException.InnerException);
					}
					else
					{
						DBG.ERROR("SERVER ERROR(GDataRequestException): >>>>>>> : " + requestException.ToString());
					}
				}
				else
				{
					// The first listed type the object is an instance of names the log entry, and
					// subclasses match their base first. For example, an ArgumentNullException is
					// logged as "ArgumentException", because that entry comes earlier in the list.
					Type reportedType = Array.Find(sReportedServerExceptions, delegate(Type t) { return t.IsInstanceOfType(exceptionDetail); });

					if (reportedType != null)
					{
						errorMessage = LogServerError(reportedType.Name, (Exception)exceptionDetail);
					}
					else if (exceptionDetail is Exception)
					{
						errorMessage = LogServerError("Exception", (Exception)exceptionDetail);

						// For exceptions outside the list, googleDocID again carries an operation
						// tag that picks the title and description; the exception message stays
						// the error text.
						if (googleDocID == "NoFilesFound")
						{
							title = "No Files to show.";
							errorDesc = "\r\nThe server reported the following message:\r\n\r\n";
						}
						else if (googleDocID == "RemoteFileDelete")
						{
							title = "Locked File";
							errorDesc = "The Server reported the file has been deleted/trashed but the status cannot be synced from local.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "RestoreFromTrash" || googleDocID == "RestoreFromTrashNoFile")
						{
							title = "Restore File Failed";
							errorDesc = "File cannot be restored from trash.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "RestoreFromRevision" || googleDocID == "RestoreFromRevisionNoFile")
						{
							title = "Restore File Failed";
							errorDesc = "File cannot be restored from revision.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "RestoreFromRevisionLocked")
						{
							title = "Locked File - Restore Failed";
							errorDesc = "File cannot be restored from revision.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "StarFileTrue")
						{
							title = "Star File - Failed";
							errorDesc = "Unable to Star the selected file at this time.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "StarFileFalse")
						{
							title = "Unstar File - Failed";
							errorDesc = "Unable to Unstar the selected file at this time.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "HideFileTrue")
						{
							title = "Hide File - Failed";
							errorDesc = "Unable to Hide the selected file at this time.\r\nThe problem is described below:\r\n\r\n";
						}
						else if (googleDocID == "HideFileFalse")
						{
							title = "Unhide File - Failed";
							errorDesc = "Unable to Unhide the selected file at this time.\r\nThe problem is described below:\r\n\r\n";
						}
					}
				}
			}

			// The setting defaults to "True", and the comparison is exact, so any other stored
			// text, "true" included, turns the dialog off.
			if (!ignoreError && ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "ShowFlashErrorDialog", "True") == "True")
			{
				// Both branches post instead of calling directly. Even on the UI thread,
				// BeginInvoke defers the dialog until this handler has returned, after the
				// welcome-letter and online-check steps below.
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new ShowFlashErrorMessageDelegate(this.ShowFlashErrorMessage), new object[] { title, errorDesc, action, errorMessage, bShouldLogout, errorNumber });
				}
				else
				{
					MethodInvoker del = delegate
					{
						ShowFlashErrorMessage(title, errorDesc, action, errorMessage, bShouldLogout, errorNumber);
					};
					this.BeginInvoke(del);
				}
			}
			else
			{
				Application.DoEvents();
			}

			// The "NoFilesFound" tag marks an empty account, which gets the welcome documents
			// uploaded (once per app version, see UploadWelcomeLetter).
			if (googleDocID == "NoFilesFound")
			{
				UploadWelcomeLetter();
			}

			// IsOnline is called for its effect on the server status. A failed Search then reruns
			// the search locally in the main form.
			if (checkOnline)
			{
				GoogleDocsServiceManager.Instance.IsOnline();
				if (callType == GoogleDocsServiceManager.GDataAPICallType.Search && mGartelixMain != null)
					mGartelixMain.TriggerLocalSearch();
			}
		}

		/// <summary>
		/// Runs on the UI thread. It picks the caption, alert type and landing page from the
		/// action, loads them into the one reused ServerErrorForm, and shows or flashes it
		/// according to the main window's state. For example, action "QuotaError" gives caption
		/// "Google Server Reported Error 415", a Quota alert and the StorageQuota page. Without a
		/// main window the error is dropped.
		/// </summary>
		private void ShowFlashErrorMessage(string title, string errorDesc, string action, string errorMessage, bool shouldLogout, int errorNumber)
		{
			if (mGartelixMain == null)
				return;

			Landing.PageType landingPageType = Landing.PageType.None;
			ServerErrorForm.AlertType alertType = ServerErrorForm.AlertType.Error;
			string caption = title + " - " + action;

			if (action == "UploadError")
			{
				landingPageType = Landing.PageType.PremierEdition;
				caption = "Upload Not Permitted";
				alertType = ServerErrorForm.AlertType.Notice;
			}
			else if (action == "QuotaError")
			{
				landingPageType = Landing.PageType.StorageQuota;
				caption = "Google Server Reported Error 415";
				alertType = ServerErrorForm.AlertType.Quota;
			}
			else if (action == GoogleDocsServiceManager.GDataAPICallType.DownloadFile.ToString())
			{
				alertType = ServerErrorForm.AlertType.Notice;
				title = "Download timed out... retrying";
				errorDesc = "The download from the Google servers was interrupted.  MiviTec will retry the download momentarily.";
				errorMessage = "";
			}

			// Created lazily and owned by the main form so it stays above it; the handlers are
			// attached only at creation.
			if (mServerErrorForm == null)
			{
				mServerErrorForm = new ServerErrorForm();
				mServerErrorForm.Owner = mGartelixMain;
				mServerErrorForm.Visible = false;
				mServerErrorForm.DoLogout += new DoLogoutDelegate(mServerErrorForm_DoLogout);
				mServerErrorForm.DoOpenLink += new DoOpenLinkDelegate(mServerErrorForm_DoOpenLink);
			}

			mServerErrorForm.SetErrorMessage(caption, title, errorDesc, errorMessage, landingPageType, shouldLogout, alertType, errorNumber);

			// Main window visible: show the error form, flashing it if the main window is not
			// active. Minimized: flash the main window only. Hidden: the message stays in the form
			// and ShowGartelixMain shows it when the window is opened.
			if (mGartelixMain.Visible && mGartelixMain.WindowState != FormWindowState.Minimized)
			{
				Win32Util.UnFlashWindow(mGartelixMain);
				if (!mServerErrorForm.Visible)
				{
					mServerErrorForm.Activate();
					mServerErrorForm.Show();
				}
				if (!mGartelixMain.IsActiveWindow)
				{
					Win32Util.FlashWindow(mServerErrorForm);
				}
			}
			else if (mGartelixMain.Visible && mGartelixMain.WindowState == FormWindowState.Minimized)
			{
				Win32Util.FlashWindow(mGartelixMain);
			}
		}

		/// <summary>
		/// Posted to this form's message loop, so the error form's click handler returns before the
		/// landing page opens.
		/// </summary>
		private void mServerErrorForm_DoOpenLink(Landing.PageType landingPageType)
		{
			this.BeginInvoke(new MethodInvoker(delegate
			{
				Landing.DoRedirectLanding(landingPageType);
			}));
		}

		/// <summary>
		/// The error form's logout button logs out without touching RSS polling (argument false).
		/// </summary>
		private void mServerErrorForm_DoLogout()
		{
			PerformLogoutProcess(false);
		}

		#endregion server errors

		#region file watcher private methods
		/// <summary>
		/// Rebuilds, for the signed-in account, everything that mirrors the local data folders.
		/// That covers a new synchronized queue and worker, the data directories, the three
		/// DocumentEntry dictionaries parsed from stored records, the provider's existing folders
		/// and files, the dashboard, and four FileSystemWatchers. Folder and file records are
		/// parsed on pool threads in waited batches of at most 64; trash records are parsed on
		/// threads nobody waits for. It ends by touching local files whose write time differs from
		/// the record's Updated time by more than 2 seconds.
		/// </summary>
		private void DeployDataFolderWatchers(IMessageSinkController controller)
		{
			// Make sure the controller is resumed
			// and the queues are ready
			// and we haven't deployed file watchers

			IProvider provider = controller.GetProvider();


			//settings
			if (mFileWatcherQueue != null)
			{
				// Events still queued from the previous deploy are dropped.
				mFileWatcherQueue.Clear();
				mFileWatcherQueue = null;
			}
			// The watchers' callbacks enqueue on pool threads while the worker dequeues.
			mFileWatcherQueue = Queue.Synchronized(new Queue());

			// The old worker is only asked to cancel and is not waited for; it notices on its next
			// pass, within about 20 ms.
			if (mBackgroundWorker_ProcessWatchedFiles != null)
			{
				if (mBackgroundWorker_ProcessWatchedFiles.IsBusy)
					mBackgroundWorker_ProcessWatchedFiles.CancelAsync();
				mBackgroundWorker_ProcessWatchedFiles = null;
			}

			mBackgroundWorker_ProcessWatchedFiles = new BackgroundWorker();
			mBackgroundWorker_ProcessWatchedFiles.WorkerSupportsCancellation = true;
			mBackgroundWorker_ProcessWatchedFiles.DoWork += new DoWorkEventHandler(mBackgroundWorker_ProcessWatchedFiles_DoWork);
			mBackgroundWorker_ProcessWatchedFiles.RunWorkerAsync();


			// constant
			string personalPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Data]"), ConfigManager.Instance.PrimaryEmail);
			string personalPathFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
			string personalPathFolders = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
			string personalPathDeletedFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataTrash]"), ConfigManager.Instance.PrimaryEmail);
			string personalPathExtUploads = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataExtUploads]"), ConfigManager.Instance.PrimaryEmail);

			// make sure it exists
			try
			{
				if (!Directory.Exists(personalPath))
					Directory.CreateDirectory(personalPath);
				if (!Directory.Exists(personalPathFiles))
					Directory.CreateDirectory(personalPathFiles);
				if (!Directory.Exists(personalPathDeletedFiles))
					Directory.CreateDirectory(personalPathDeletedFiles);
				if (!Directory.Exists(personalPathFolders))
					Directory.CreateDirectory(personalPathFolders);
				if (!Directory.Exists(personalPathExtUploads))
					Directory.CreateDirectory(personalPathExtUploads);
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}

			
			// One parser serves every record parse on every thread. Its NewAtomEntry handler
			// pushes each parsed entry to the dictionaries and the dashboard.
			if (mAtomFeedParser == null)
			{
				mAtomFeedParser = new AtomFeedParser();
				mAtomFeedParser.NewAtomEntry += new FeedParserEventHandler(mAtomFeedParser_NewAtomEntry);
				mAtomFeedParser.NewExtensionElement += new ExtensionElementEventHandler(mAtomFeedParser_NewExtensionElement);
			}


			// Handlers are removed and each old watcher disposed before a new one is made for the
			// same directory.
			if (mFilesWatcher != null)
			{
				mFilesWatcher.Changed -= new FileSystemEventHandler(mFilesWatcher_Changed);
				mFilesWatcher.Renamed -= new RenamedEventHandler(mFilesWatcher_Renamed);
				mFilesWatcher.Deleted -= new FileSystemEventHandler(mFilesWatcher_Deleted);
				mFilesWatcher.Dispose();
				mFilesWatcher = null;
			}

			if (mTrashWatcher != null)
			{
				mTrashWatcher.Created -= new FileSystemEventHandler(mTrashWatcher_Created);
				mTrashWatcher.Dispose();
				mTrashWatcher = null;
			}

			if (mExtUploadsWatcher != null)
			{
				mExtUploadsWatcher.Changed -= new FileSystemEventHandler(mExtUploadsWatcher_Changed);
				mExtUploadsWatcher.Created -= new FileSystemEventHandler(mExtUploadsWatcher_Created);
				mExtUploadsWatcher.Renamed -= new RenamedEventHandler(mExtUploadsWatcher_Renamed);
				mExtUploadsWatcher.Deleted -= new FileSystemEventHandler(mExtUploadsWatcher_Deleted);
				mExtUploadsWatcher.Dispose();
				mExtUploadsWatcher = null;
			}

			if (mFoldersWatcher != null)
			{
				mFoldersWatcher.Changed -= new FileSystemEventHandler(mFoldersWatcher_Changed);
				mFoldersWatcher.Renamed -= new RenamedEventHandler(mFoldersWatcher_Renamed);
				mFoldersWatcher.Created -= new FileSystemEventHandler(mFoldersWatcher_Created);
				mFoldersWatcher.Deleted -= new FileSystemEventHandler(mFoldersWatcher_Deleted);
				mFoldersWatcher.Dispose();
				mFoldersWatcher = null;
			}

			if (mDashboardFolderIDList != null)
			{
				mDashboardFolderIDList.Clear();
				mDashboardFolderIDList = null;
			}

			if (mDashboardFileIDList != null)
			{
				mDashboardFileIDList.Clear();
				mDashboardFileIDList = null;
			}

			if (mDashboardTrashIDList != null)
			{
				mDashboardTrashIDList.Clear();
				mDashboardTrashIDList = null;
			}

			// WaitHandle.WaitAll accepts at most 64 handles, which sets the batch size.
			int maxConns = 64;

			//start timer
			Stopwatch stopWatch = Stopwatch.StartNew();
			///////////////////
			// Folders first
			///////////////////

			// Add existing static view of folders
			mDashboardFolderIDList = new Dictionary<string, DocumentEntry>();

			// Record names are '<docID>.gartelix', so each dictionary key comes from the file name
			// before any parsing.
			string[] storedFolderDocuments = Directory.GetFiles(personalPathFolders, "*.gartelix", SearchOption.TopDirectoryOnly);
			// Multi Thread parse the existing gartelix files
			if (storedFolderDocuments.Length > 0)
			{
				// Example: 10 records get a 10-slot array, and 130 records get 64 slots. In the
				// second case, record 64 finds i == 64, waits for the first batch, restarts at
				// slot 0 and, after the increment, continues from slot 1; record 128 repeats this.
				// The final WaitAll then covers slots 0 and 1 of the last batch, plus slots 2 to
				// 63 that were already set in the previous batch.
				if (storedFolderDocuments.Length < maxConns)
				{
					mFolderResetEvents = new ManualResetEvent[storedFolderDocuments.Length];
				}
				else
				{
					mFolderResetEvents = new ManualResetEvent[maxConns];
				}

				int i = 0;
				int numBatches = 0;
				foreach (String path in storedFolderDocuments)
				{
					string docid = Path.GetFileNameWithoutExtension(path);
						
					if (!mDashboardFolderIDList.ContainsKey(docid))
					{
						// Put a placeholder in the dictionary so we ignore duplicates
						mDashboardFolderIDList.Add(docid, (DocumentEntry) null);

						// Use threads to read the file and populate the cache
						// Throttled at less than 64

						if (i<maxConns)
						{
							mFolderResetEvents[i] = new ManualResetEvent(false);
							// The work item gets the path, its slot, the folder flag and the
							// update kind that PushToDashBoard reads back through
							// sParseThreadName.
							bool rc = System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ParseExistingEntry2), new object[] {path, i, true, "ProcessExistingFolderDocumentEntry"});
						}
						else if (i==maxConns)
						{
							numBatches++;
							WaitHandle.WaitAll(mFolderResetEvents); //wait for set before processing next batch
							i = 0;

							mFolderResetEvents[i] = new ManualResetEvent(false);
							bool rc = System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ParseExistingEntry2), new object[] {path, i, true, "ProcessExistingFolderDocumentEntry"});
						}

					} 
					i++;
				}
				// Wait for all the threads to finish.
				WaitHandle.WaitAll(mFolderResetEvents);
			}

			// A value is replaced only by the parse callback, when the parsed DocID matches the
			// file-name key. A record that failed to parse leaves its placeholder null here, and
			// is left out.
			if (mDashboardFolderIDList.Count > 0)
			{
				//do the dictionary sort here
				List<DocumentEntry> l = new List<DocumentEntry>();
				foreach (KeyValuePair<string, DocumentEntry> pair in mDashboardFolderIDList)
				{
					if (pair.Value == null)
						continue;
					l.Add(pair.Value);
					provider.AddExistingFolder(pair.Value);
				}

				// Folders reach the dashboard here, in ascending FolderLevel order, and not while
				// parsing. PushToDashBoard pushes a folder only for the changed-folder update
				// kind.
				l.Sort(delegate (DocumentEntry a, DocumentEntry b) { return a.FolderLevel.CompareTo(b.FolderLevel); });
				for (int i = 0; i < l.Count; i++)
				{
					mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemAdded, l[i]));
				}
			}

			//stop stopwatch
			stopWatch.Stop();

			// Elapsed time is logged in milliseconds and in seconds from raw ticks, rounded to 2
			// places; for example 1,500 ms logs as 1500 and 1.5.
			DBG.INFO(string.Format("Add Folders - Elapsed Milliseconds - {0} - Seconds {1}", stopWatch.ElapsedMilliseconds, Math.Round(((double)stopWatch.ElapsedTicks / Stopwatch.Frequency), 2)));

			stopWatch = Stopwatch.StartNew();
			///////////////////
			// Now the Files
			///////////////////

			// Add existing static view of files
			mDashboardFileIDList = new Dictionary<string, DocumentEntry>();

			string[] storedFileDocuments = Directory.GetFiles(personalPathFiles, "*.gartelix", SearchOption.TopDirectoryOnly);
			// Multi Thread parse the existing gartelix files
			if (storedFileDocuments.Length > 0)
			{
				if (storedFileDocuments.Length < maxConns)
				{
					mFileResetEvents = new ManualResetEvent[storedFileDocuments.Length];
				}
				else
				{
					mFileResetEvents = new ManualResetEvent[maxConns];
				}

				int i = 0;
				int numBatches = 0;
				foreach (String path in storedFileDocuments)
				{
					string docid = Path.GetFileNameWithoutExtension(path);
						
					if (!mDashboardFileIDList.ContainsKey(docid))
					{
						// Put a placeholder in the dictionary so we ignore duplicates
						mDashboardFileIDList.Add(docid, (DocumentEntry) null);

						// Use threads to read the file and populate the cache
						// Throttled at less than 64

						if (i<maxConns)
						{
							mFileResetEvents[i] = new ManualResetEvent(false);
							bool rc = System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ParseExistingEntry2), new object[] {path, i, false, "ProcessExistingFileDocumentEntry2"});
						}
						else if (i==maxConns)
						{
							numBatches++;
							WaitHandle.WaitAll(mFileResetEvents); //wait for set before processing next batch
							i = 0;

							mFileResetEvents[i] = new ManualResetEvent(false);
							bool rc = System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ParseExistingEntry2), new object[] {path, i, false, "ProcessExistingFileDocumentEntry2"});
						}
					}
					i++;
				}
				// Wait for all the threads to finish.
				WaitHandle.WaitAll(mFileResetEvents);
			}

			//notify PROVIDER
			if (mDashboardFileIDList.Count > 0)
			{
				// Files are handed to the provider here but not pushed. Their dashboard pushes
				// already happened during parsing under the "ProcessExistingFileDocumentEntry2"
				// kind, with the reconcile flag.
				foreach (KeyValuePair<string, DocumentEntry> pair in mDashboardFileIDList)
				{
					if (pair.Value != null)
						provider.AddExistingFile(pair.Value);
				}
			}

			//stop stopwatch
			stopWatch.Stop();

			DBG.INFO(string.Format("Add Files - Elapsed Milliseconds - {0} - Seconds {1}", stopWatch.ElapsedMilliseconds, Math.Round(((double)stopWatch.ElapsedTicks / Stopwatch.Frequency), 2)));

			//Now the trash
			// Add existing static view of files
			mDashboardTrashIDList = new Dictionary<string, DocumentEntry>();

			// Trash records use the '.memeodel' extension. Each gets its own named thread and
			// nothing waits for them, so trash entries may arrive after the dashboard is shown.
			string[] storedTrashDocuments = Directory.GetFiles(personalPathDeletedFiles, "*.memeodel", SearchOption.TopDirectoryOnly);
			if (storedTrashDocuments.Length > 0)
			{
				foreach (String path in storedTrashDocuments)
				{
					string docid = Path.GetFileNameWithoutExtension(path);
						
					if (!mDashboardTrashIDList.ContainsKey(docid))
					{
						// Put a placeholder in the dictionary so we ignore duplicates
						mDashboardTrashIDList.Add(docid, (DocumentEntry) null);

						ParameterizedThreadStart threadStart =
							new ParameterizedThreadStart(ParseExistingEntry1);
						
						Thread processNewEntryThread = new Thread(threadStart);
						// The name selects the trash case in PushToDashBoard; a new thread's
						// sParseThreadName is null, so its name is what gets read.
						processNewEntryThread.Name = "ProcessExistingFileDocumentEntry";
						processNewEntryThread.Start(path);

					}

				}
			}

			//Notify the UI
			if	(mGartelixMain != null)
				mGartelixMain.ShowAllDashboardItems();

			///////////////
			// Polling
			///////////////
			if (mGoogleDocsFeedPoll == null)
			{
				// Subscribing only while the field is null keeps a single handler across
				// redeploys.
				mGoogleDocsFeedPoll = GoogleDocsFeedPoll.Instance;
				mGoogleDocsFeedPoll.DoNotifyDocumentEntryReceived += new EventHandler<DictionaryChangedEventArgs<DocumentEntry>>(mGoogleDocsFeedPoll3_DoNotifyDocumentEntryReceived);
			}

			// and actually watch the files directory (the watchers take the host's form of the paths)
			mFilesWatcher = new FileSystemWatcher(personalPathFiles.Replace('\\', Path.DirectorySeparatorChar));
			mFilesWatcher.IncludeSubdirectories = true;

			mTrashWatcher = new FileSystemWatcher(personalPathDeletedFiles.Replace('\\', Path.DirectorySeparatorChar), "*.memeodel");
			mTrashWatcher.IncludeSubdirectories = false; //should be flat

			mExtUploadsWatcher = new FileSystemWatcher(personalPathExtUploads.Replace('\\', Path.DirectorySeparatorChar), "*.*");
			mExtUploadsWatcher.IncludeSubdirectories = false; //only 1 level deep

			//and the folders directory
			mFoldersWatcher = new FileSystemWatcher(personalPathFolders.Replace('\\', Path.DirectorySeparatorChar));
			mFoldersWatcher.IncludeSubdirectories = true;

			// Event handlers
			mFilesWatcher.Changed += new FileSystemEventHandler(mFilesWatcher_Changed);
			mFilesWatcher.Created += new FileSystemEventHandler(mFilesWatcher_Created);
			mFilesWatcher.Renamed += new RenamedEventHandler(mFilesWatcher_Renamed);
			mFilesWatcher.Deleted += new FileSystemEventHandler(mFilesWatcher_Deleted);

			mTrashWatcher.Created += new FileSystemEventHandler(mTrashWatcher_Created);

			mExtUploadsWatcher.Changed += new FileSystemEventHandler(mExtUploadsWatcher_Changed);
			mExtUploadsWatcher.Created += new FileSystemEventHandler(mExtUploadsWatcher_Created);
			mExtUploadsWatcher.Renamed += new RenamedEventHandler(mExtUploadsWatcher_Renamed);
			mExtUploadsWatcher.Deleted += new FileSystemEventHandler(mExtUploadsWatcher_Deleted);

			mFoldersWatcher.Changed += new FileSystemEventHandler(mFoldersWatcher_Changed);
			mFoldersWatcher.Renamed += new RenamedEventHandler(mFoldersWatcher_Renamed);
			mFoldersWatcher.Created += new FileSystemEventHandler(mFoldersWatcher_Created);
			mFoldersWatcher.Deleted += new FileSystemEventHandler(mFoldersWatcher_Deleted);

			// Begin watching.
			mFilesWatcher.EnableRaisingEvents = true;
			mTrashWatcher.EnableRaisingEvents = true;
			mExtUploadsWatcher.EnableRaisingEvents = true;
			mFoldersWatcher.EnableRaisingEvents = true;

			//now reconcile the files
			if (mDashboardFileIDList.Count > 0)
			{
				// Give the app a bit of a chance to finish parsing
				// begining the files enumeration
				Thread.Sleep(1000);

				// An entry still null because its record failed to parse makes d.LocalPath throw;
				// the generic catch logs it and moves on to the next entry.
				foreach (KeyValuePair<string, DocumentEntry> pair in mDashboardFileIDList)
				{
					try
					{
						DocumentEntry d = pair.Value;
						FileInfo f = new FileInfo(d.LocalPath);
						if(f.Exists)
						{
							// the lastwritetime is a DateTime object using Local time zone
							// the Google Updated date time is also in Local time, with a few seconds grace time from the last update event
							// due to a delay between our gartelix file writes and the actual document update time
							// so give it a grace period of 2 seconds
							if ((f.LastWriteTime - d.Updated).Duration() > TimeSpan.FromSeconds(2))
							{
								DBG.INFO("Reconciling file - " + d.LocalPath);
								f.LastWriteTime = DateTime.Now; //update the lastwrite timestamp. This informs the File Provider to recompute the local digest.
							}
						}
					}
					catch (PathTooLongException)
					{
						DBG.DEBUG_INFO("Reconciling exception: PathTooLong: " + pair.Value.LocalPath);
					}
					catch(Exception e)
					{
						DBG.DEBUG_INFO("Reconciling exception: " + e.StackTrace);
					}
				}
			}

		}

		/// <summary>
		/// Upserts a polled entry into the folder or file dictionary by DocID and forwards the same
		/// change to the dashboard. A deploy must have created the dictionaries and the main form
		/// first.
		/// </summary>
		private void mGoogleDocsFeedPoll3_DoNotifyDocumentEntryReceived(object sender, DictionaryChangedEventArgs<DocumentEntry> args)
		{
			DocumentEntry documentEntry = args.ChangedItem;

			
			if (documentEntry.IsFolder)
			{
				if (!mDashboardFolderIDList.ContainsKey(documentEntry.DocID))
				{
					mDashboardFolderIDList.Add(documentEntry.DocID, documentEntry);
				}
				else
				{
					mDashboardFolderIDList[documentEntry.DocID] = documentEntry;
				}
			}
			else
			{
				if (!mDashboardFileIDList.ContainsKey(documentEntry.DocID))
				{
					mDashboardFileIDList.Add(documentEntry.DocID, documentEntry);
				}
				else
				{
					mDashboardFileIDList[documentEntry.DocID] = documentEntry;
				}
			}
			mGartelixMain.PushToDashBoard(args);
		}

		/// <summary>
		/// Drains the watcher queue one item per pass, every 20 ms, until cancelled. Each created
		/// or changed record is parsed on its own new thread, named for the update kind that
		/// PushToDashBoard acts on. Delete kinds are taken off the queue and dropped.
		/// </summary>
		private void mBackgroundWorker_ProcessWatchedFiles_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;

			while (true)
			{
				if (mFileWatcherQueue.Count > 0)
				{
					FileSystemEventArgsEx fs = (FileSystemEventArgsEx)mFileWatcherQueue.Dequeue(); //try getting that, and spawning a thread, which terminates after parsing

					DBG.VERBOSE("PROCESSING FILE : " + fs.EventType.ToString() + ", " + fs.FileSystemEventArgs.FullPath);

					switch (fs.EventType)
					{
						case FileSystemEventArgsEx.EventTypes.FolderDeleted:
							break;

						case FileSystemEventArgsEx.EventTypes.FolderCreated:
							{
								ParameterizedThreadStart threadFolderCreated =
									new ParameterizedThreadStart(ParseNewEntry);

								Thread processNewEntryThread = new Thread(threadFolderCreated);
								processNewEntryThread.Name = "ProcessNewFolderDocumentEntry";
								processNewEntryThread.Start(fs.FileSystemEventArgs.FullPath);

								break;
							}

						case FileSystemEventArgsEx.EventTypes.FolderChanged:
							{
								ParameterizedThreadStart threadFolderChanged =
									new ParameterizedThreadStart(ParseExistingEntry1);

								Thread processExistingEntryThread = new Thread(threadFolderChanged);
								processExistingEntryThread.Name = "ProcessChangedFolderDocumentEntry";
								processExistingEntryThread.Start(fs.FileSystemEventArgs.FullPath);

								break;
							}

						case FileSystemEventArgsEx.EventTypes.FileCreated:
							{
								ParameterizedThreadStart threadFileCreated =
									new ParameterizedThreadStart(ParseNewEntry);

								Thread processNewEntryThread = new Thread(threadFileCreated);
								processNewEntryThread.Name = "ProcessNewFileDocumentEntry";
								processNewEntryThread.Start(fs.FileSystemEventArgs.FullPath);

								break;
							}

						case FileSystemEventArgsEx.EventTypes.FileChanged:
							{
								ParameterizedThreadStart threadFileChanged =
								new ParameterizedThreadStart(ParseExistingEntry1);

								Thread processChangedEntryThread = new Thread(threadFileChanged);
								processChangedEntryThread.Name = "ProcessChangedFileDocumentEntry";
								processChangedEntryThread.Start(fs.FileSystemEventArgs.FullPath);

								break;
							}

						case FileSystemEventArgsEx.EventTypes.FileDeleted:
							{
								break;
							}
					}
				}

				// Cancellation is checked after each item, so one queued item may still be handled
				// after CancelAsync.
				if (worker.CancellationPending == true)
				{
					e.Cancel = true;
					e.Result = false;
					return;
				}

				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Extension elements found inside an entry are handed to that AtomEntry to parse, which
		/// fills the document-specific fields of the DocumentEntry supplied in NewAtomEntry.
		/// </summary>
		void mAtomFeedParser_NewExtensionElement(object sender, ExtensionElementEventArgs e)
		{
			if (e != null)
			{
				AtomFeedParser p = sender as AtomFeedParser;

				if (e.Base.XmlName == AtomParserNameTable.XmlEntryElement)
				{
					AtomEntry a = e.Base as AtomEntry;

					if (a != null)
						a.Parse(e, p);
				}
			}
		}

		// Define the event handlers.
		private void mFoldersWatcher_Changed(System.Object sender,
			System.IO.FileSystemEventArgs e)
		{
			// Directory events are skipped; only record files are acted on.
			if (Directory.Exists(e.FullPath))
				return;

			// Only '.gartelix' record changes are queued, and only when an equal item is not
			// already waiting.
			if (Path.GetExtension(e.FullPath) == ".gartelix")
			{
				FileSystemEventArgsEx ex = new FileSystemEventArgsEx(e, FileSystemEventArgsEx.EventTypes.FolderChanged);
				if (!mFileWatcherQueue.Contains(ex))
					mFileWatcherQueue.Enqueue(ex);
			}
		}

		/// <summary>
		/// A record renamed to '&lt;docID&gt;.deleted' removes that file from the dashboard and
		/// from the file dictionary; other renames are ignored. Both steps need the main form.
		/// </summary>
		private void mFilesWatcher_Renamed(System.Object sender,
			System.IO.RenamedEventArgs e)
		{
			if (Directory.Exists(e.FullPath))
				return;

			if (Path.GetExtension(e.FullPath) == ".deleted")
			{
				string docid = Path.GetFileNameWithoutExtension(e.FullPath);
				if (mDashboardFileIDList.ContainsKey(docid) && mGartelixMain != null)
				{
					mGartelixMain.PopFromDashboard(docid, false);
					mDashboardFileIDList.Remove(docid);
				}
			}
		}

		//trash
		private void mTrashWatcher_Created(System.Object sender,
			System.IO.FileSystemEventArgs e)
		{
			// A new trash record is parsed once per DocID. The placeholder blocks repeats until
			// PerformTrashedDocumentCleanup or RemoveDocumentEntry removes the key.
			string docid = Path.GetFileNameWithoutExtension(e.FullPath);

			if (!mDashboardTrashIDList.ContainsKey(docid))
			{
				// Put a placeholder in the dictionary so we ignore duplicates
				mDashboardTrashIDList.Add(docid, (DocumentEntry)null);

				ParameterizedThreadStart threadStart =
					new ParameterizedThreadStart(ParseExistingEntry1);

				Thread processNewEntryThread = new Thread(threadStart);
				processNewEntryThread.Name = "ProcessExistingFileDocumentEntry";
				processNewEntryThread.Start(e.FullPath);

			}

		}

		//ext drag
		void mExtUploadsWatcher_Renamed(object sender, RenamedEventArgs e)
		{
			// bail for the following
			if (Directory.Exists(e.FullPath)) //folders
				return;

			// Marker files named '<name>.saveas' sit beside dropped files and hold the GDrive
			// parent folder id. The Created handler reads and deletes them.
			if (Path.GetExtension(e.FullPath) == ".saveas") //ignore these marker files
				return;

			// Paths that Blacklist reports as blacklisted, or as system, hidden or temporary, are
			// skipped in every ext-uploads handler.
			if (Blacklist.Instance.IsBlacklisted(e.FullPath))
				return;

			if (Blacklist.Instance.PathIsSysHiddenTemp(e.FullPath))
				return;

			if (File.Exists(e.FullPath))
			{
				DBG.INFO("mExtUploadsWatcher_Renamed - " + e.FullPath);

				string ext = Path.GetExtension(e.FullPath).ToLower();
				// For these document, presentation and spreadsheet extensions, the handler sleeps
				// 1 second on the watcher's callback thread before copying.
				if (ext.CompareTo(".doc") == 0 ||
					ext.CompareTo(".docx") == 0 ||
					ext.CompareTo(".dot") == 0 ||
					ext.CompareTo(".dotx") == 0 ||
					ext.CompareTo(".ppt") == 0 ||
					ext.CompareTo(".pptx") == 0 ||
					ext.CompareTo(".xls") == 0 ||
					ext.CompareTo(".xlsx") == 0)
				{
					//give it time to settle
					Thread.Sleep(1000);
				}

				// A tracked file is copied over its synced copy under the files path, in the
				// subfolder GDocFolder with the same name. This happens only when that copy
				// already exists, which is after an UPLOAD-FINISH has set GDocFolder.
				if (mGDriveSaveAsFileDict.ContainsKey(e.FullPath))
				{
					UploadFileInfo fileInfo = mGDriveSaveAsFileDict[e.FullPath];

					string personalPathFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
					string folderPath = Path.Combine(personalPathFiles, fileInfo.GDocFolder);
					string destinationpath = Path.Combine(folderPath, Path.GetFileName(e.FullPath));
					if (File.Exists(destinationpath))
					{
						try
						{
							fileInfo.LastUpdateDateTime = File.GetLastWriteTime(e.FullPath);
							if (!FileUtilities.CopyWait(e.FullPath, destinationpath, true, 3000, 200))
							{
								DBG.ERROR("mExtUploadsWatcher_Renamed - Error in CopyWait: " + e.FullPath);

							}
						}
						catch (Exception ex)
						{
							DBG.ERROR("mExtUploadsWatcher_Renamed - file: " + e.FullPath + " - " + ex.Message);
						}
					}
				}
				else
				{
					//its not ready yet - try in created
					mExtUploadsWatcher_Created(sender, e);
					DBG.INFO("mExtUploadsWatcher_Renamed - File not ready, redirect to Create(): " + e.FullPath);

					// Created adds every path that passes the same filters to this list, so
					// finding the path here ends this handler after Created has queued the upload.
					if (mGDriveSaveAsFileList.Contains(e.FullPath))
					{
						DBG.INFO("mExtUploadsWatcher_Renamed - File in list but not in dict: " + e.FullPath);
						return;
					}
					FileInfo srcFileInfo = new FileInfo(e.FullPath);
					if (string.IsNullOrEmpty(srcFileInfo.Extension))
						return;

					string dirPath = srcFileInfo.DirectoryName;
					string path = Path.Combine(dirPath, Path.GetFileNameWithoutExtension(e.FullPath) + ".saveas");

					string parentFolderId = string.Empty;
					if (File.Exists(path))
					{
						// read the file which contains the gdrive folder id of the original file
						parentFolderId = System.IO.File.ReadAllText(path);
						File.Delete(path);
					}

					string personalPathUploadFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
					UploadFileInfo uploadFileInfo = new UploadFileInfo();
					uploadFileInfo.FileGuid = Guid.NewGuid();
					uploadFileInfo.FileName = e.Name;
					uploadFileInfo.FileDisplayName = e.Name;
					uploadFileInfo.LocalPath = e.FullPath;
					uploadFileInfo.UploadPath = Path.Combine(personalPathUploadFiles, uploadFileInfo.FileGuid.ToString() + srcFileInfo.Extension);
					uploadFileInfo.ParentFolderID = parentFolderId;
					Dictionary<string, UploadFileInfo> listOfFiles = new Dictionary<string, UploadFileInfo>();
					listOfFiles.Add(uploadFileInfo.FileGuid.ToString(), uploadFileInfo);

					if (FileUtilities.CopyWait(uploadFileInfo.LocalPath, uploadFileInfo.UploadPath, true, 3000, 200))
						OnDragAndDrop(null, listOfFiles, false, false);
					else
						DBG.ERROR("mExtUploadsWatcher_Renamed - Unable to copy: " + uploadFileInfo.LocalPath);
				}
			}

		}

		/// <summary>
		/// Forgets a removed ext-uploads file, so a later file at the same path is treated as new.
		/// For the document-type extensions, it waits 1 second and ignores the delete if the file
		/// exists again, as happens when an editor saves by replacing the file.
		/// </summary>
		void mExtUploadsWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
			// bail for the following
			if (Directory.Exists(e.FullPath)) //folders
				return;

			if (Path.GetExtension(e.FullPath) == ".saveas") //ignore these marker files
				return;

			if (Blacklist.Instance.IsBlacklisted(e.FullPath))
				return;

			if (Blacklist.Instance.PathIsSysHiddenTemp(e.FullPath))
				return;

			string ext = Path.GetExtension(e.FullPath).ToLower();
			if (ext.CompareTo(".doc") == 0 ||
				ext.CompareTo(".docx") == 0 ||
				ext.CompareTo(".dot") == 0 ||
				ext.CompareTo(".dotx") == 0 ||
				ext.CompareTo(".ppt") == 0 ||
				ext.CompareTo(".pptx") == 0 ||
				ext.CompareTo(".xls") == 0 ||
				ext.CompareTo(".xlsx") == 0)
			{
				//give it time to settle
				Thread.Sleep(1000);

				FileInfo file = new FileInfo(e.FullPath);
				if (file.Exists)
				{
					//not deleted
					return;
				}

			}

			DBG.INFO("mExtUploadsWatcher_Deleted - " + e.FullPath);
			if (mGDriveSaveAsFileDict.ContainsKey(e.FullPath))
			{
				DBG.INFO("mExtUploadsWatcher_Deleted removing from dict - " + e.FullPath);
				mGDriveSaveAsFileDict.Remove(e.FullPath);
			}
			if (mGDriveSaveAsFileList.Contains(e.FullPath))
			{
				DBG.INFO("mExtUploadsWatcher_Deleted removing from list - " + e.FullPath);
				mGDriveSaveAsFileList.Remove(e.FullPath);
			}
		}

		//keep it simple - modified just does a file copy/overwrite since there is nothing complex happening
		//in the upload dir
		void mExtUploadsWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			if (Directory.Exists(e.FullPath)) //folders
				return;

			if (Path.GetExtension(e.FullPath) == ".saveas") //ignore these marker files
				return;

			if (Blacklist.Instance.IsBlacklisted(e.FullPath))
				return;

			if (Blacklist.Instance.PathIsSysHiddenTemp(e.FullPath))
				return;

			if (File.Exists(e.FullPath))
			{
				DBG.INFO("mExtUploadsWatcher_Changed - " + e.FullPath);
				// Same copy as in Renamed, without the settle delay. An untracked file goes to
				// Created, which starts an upload only when its '.saveas' marker exists.
				if (mGDriveSaveAsFileDict.ContainsKey(e.FullPath))
				{
					//get the directory path and then try the file transfer
					UploadFileInfo fileInfo = mGDriveSaveAsFileDict[e.FullPath];

					string personalPathFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
					string folderPath = Path.Combine(personalPathFiles, fileInfo.GDocFolder);
					string dstpath = Path.Combine(folderPath, Path.GetFileName(e.FullPath)); 
					
					if (File.Exists(dstpath))
					{
						try
						{
							fileInfo.LastUpdateDateTime = File.GetLastWriteTime(e.FullPath);
							if (!FileUtilities.CopyWait(e.FullPath, dstpath, true, 3000, 200))
								DBG.ERROR("mExtUploadsWatcher_Changed - Unable to copy file: " + e.FullPath);
						}
						catch (Exception ex)
						{
							DBG.ERROR("mExtUploadsWatcher_Changed: " + e.FullPath + " - " + ex.Message);
						}
					}
				}
				else
				{
					//its not ready yet - try in created
					mExtUploadsWatcher_Created(sender, e);
					DBG.INFO("mExtUploadsWatcher_Changed - File not ready, redirect to Create(): " + e.FullPath);
				}					
			}
		}

		/// <summary>
		/// Starts an upload for a file dropped into the ext-uploads directory. The path is tracked;
		/// the '.saveas' marker beside it gives the parent folder ("root" means none) and is then
		/// deleted; the file is copied to the uploads directory as '&lt;new GUID&gt;&lt;ext&gt;'
		/// and queued through OnDragAndDrop. Files without an extension or without a marker are
		/// tracked in the list but not uploaded.
		/// </summary>
		void mExtUploadsWatcher_Created(object sender, FileSystemEventArgs e)
		{
			if (Directory.Exists(e.FullPath)) //folders
				return;

			if (Path.GetExtension(e.FullPath) == ".saveas") //ignore these marker files
				return;

			if (Blacklist.Instance.IsBlacklisted(e.FullPath))
				return;

			if ( Blacklist.Instance.PathIsSysHiddenTemp(e.FullPath))
				return;
		
			if (File.Exists(e.FullPath))
			{
				DBG.INFO("mExtUploadsWatcher_Created - " + e.FullPath);

				if (mGDriveSaveAsFileDict.ContainsKey(e.FullPath))
				{
					DBG.INFO("mExtUploadsWatcher_Created - found in dict" + e.FullPath);
				}

				if (!mGDriveSaveAsFileList.Contains(e.FullPath))
					mGDriveSaveAsFileList.Add(e.FullPath); //save the file in the list of files to watch
				
				FileInfo srcFileInfo = new FileInfo(e.FullPath);
				if (string.IsNullOrEmpty(srcFileInfo.Extension))
					return;

				string dirPath = srcFileInfo.DirectoryName;
				string path = Path.Combine(dirPath, Path.GetFileNameWithoutExtension(e.FullPath) + ".saveas");
				
				string parentFolderID1 = string.Empty;

				if (File.Exists(path))
				{
					// read the file, and get the folder in gdrive where the file was dragged from
					string folderMd5 = System.IO.File.ReadAllText(path);
					// Example: marker text "root" gives an empty parent id, meaning the top level;
					// any other text is used as the folder id unchanged.
					parentFolderID1 = folderMd5.CompareTo("root") == 0 ? string.Empty : folderMd5;

					File.Delete(path); //clean up the path
				}
				else
				{
					DBG.INFO("mExtUploadsWatcher_Created - Missing .saveas file for: " + e.FullPath + " - exiting");
					return;
				}

				string personalPathUploadFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
				UploadFileInfo uploadFileInfo1 = new UploadFileInfo();
				uploadFileInfo1.FileGuid = Guid.NewGuid();
				uploadFileInfo1.FileName = e.Name;
				uploadFileInfo1.FileDisplayName = e.Name;
				uploadFileInfo1.LocalPath = e.FullPath;
				uploadFileInfo1.UploadPath = Path.Combine(personalPathUploadFiles, uploadFileInfo1.FileGuid.ToString() + srcFileInfo.Extension);
				uploadFileInfo1.ParentFolderID = parentFolderID1;
				Dictionary<string, UploadFileInfo> listOfFiles = new Dictionary<string, UploadFileInfo>();
				listOfFiles.Add(uploadFileInfo1.FileGuid.ToString(), uploadFileInfo1);

				// The first record for a path is kept, so a re-created file keeps its earlier
				// GDocFolder while still getting a new upload.
				if (!mGDriveSaveAsFileDict.ContainsKey(e.FullPath))
					mGDriveSaveAsFileDict.Add(e.FullPath, uploadFileInfo1);

				if (FileUtilities.CopyWait(uploadFileInfo1.LocalPath, uploadFileInfo1.UploadPath, true, 3000, 250))
					OnDragAndDrop(null, listOfFiles, false, false);
				else
					DBG.ERROR("mExtUploadsWatcher_Created - Unable to copy: " + uploadFileInfo1.LocalPath);
			}
		}

		/// <summary>
		/// Copies a file to a new temp file after waiting a second for the writer to let go, and
		/// returns the temp path. On failure the temp file is released and the exception rethrown,
		/// so callers get either a usable copy or the error.
		/// </summary>
		private string MakeACopy(string filepath)
		{
			// Wait till the file handle has been released, since we need this file for a short period...
			Thread.Sleep(1000);

			string path = null;

			try
			{
				path = FileUtilities.GetTempFile();
				FileRoutines.CopyFile(new FileInfo(filepath), new FileInfo(path), CopyFileOptions.Restartable, CopyCallback);
			}
			catch (IOException ioe)
			{
				DBG.VERBOSE(String.Format("Unable to copy '{0}': {1}", filepath, ioe.Message));
				FileUtilities.ReleaseTempFile(path);
				throw;
			}
			catch (Exception e)
			{
				DBG.ERROR(filepath + ": " + e.ToString());
				FileUtilities.ReleaseTempFile(path);
				throw;
			}
		
			return path;
		}

		/// <summary>
		/// Progress callback for the restartable copy; it always continues.
		/// </summary>
		private CopyFileCallbackAction CopyCallback(FileInfo source, FileInfo destination, object state,
			long totalFileSize, long totalBytesTransferred)
		{
			return CopyFileCallbackAction.Continue;
		}

		/// <summary>
		/// A deleted '.memeoacl' file two levels below a folder record directory means that
		/// folder's permissions changed. The grandparent directory name is the folder's DocID:
		/// '&lt;Folders&gt;\&lt;docID&gt;\&lt;sub&gt;\x.memeoacl' gives '&lt;docID&gt;'.
		/// </summary>
		private void mFoldersWatcher_Deleted(System.Object sender,
			System.IO.FileSystemEventArgs e)
		{
			if (Directory.Exists(e.FullPath))
				return;

			if (Path.GetExtension(e.FullPath) == ".memeoacl")
			{
				FileInfo fi = new FileInfo(e.FullPath);
				string docID = fi.Directory.Parent.Name;
				if (mDashboardFolderIDList.ContainsKey(docID))
				{
					if (mGartelixMain != null)
						mGartelixMain.UpdateFolderPermission(docID);
					return;
				}
			}
		}

		private void mFilesWatcher_Created(object sender, FileSystemEventArgs e)
		{
			// Where the watcher reports a rename as a delete and a create, the '.deleted' record
			// comes as created.
			if (Path.GetExtension(e.FullPath) == ".deleted")
				mFilesWatcher_Renamed(sender, new RenamedEventArgs(WatcherChangeTypes.Renamed, Path.GetDirectoryName(e.FullPath), e.Name, e.Name));
			// A created '.gartelix' record is queued as FileCreated. ParseNewEntry then parses it
			// only if its DocID is not yet in the file dictionary, so a record for a known file
			// that is deleted and re-created is not re-read on this path.
			if (Path.GetExtension(e.FullPath) == ".gartelix")
			{
				FileSystemEventArgsEx ex = new FileSystemEventArgsEx(e, FileSystemEventArgsEx.EventTypes.FileCreated);
				if (!mFileWatcherQueue.Contains(ex))
					mFileWatcherQueue.Enqueue(ex);
			}
		}

		private void mFilesWatcher_Changed(System.Object sender,
			System.IO.FileSystemEventArgs e)
		{
			if (Directory.Exists(e.FullPath))
				return;

			// Only '.gartelix' changes queue a FileChanged item. ParseExistingEntry1 handles it
			// and re-reads the record whatever the dictionary holds.
			if (Path.GetExtension(e.FullPath) == ".gartelix")
			{
				FileSystemEventArgsEx ex = new FileSystemEventArgsEx(e, FileSystemEventArgsEx.EventTypes.FileChanged);
				if (!mFileWatcherQueue.Contains(ex))
					mFileWatcherQueue.Enqueue(ex);
			}
		}
		
		private void mFoldersWatcher_Created(object sender, FileSystemEventArgs e)
		{
			// As for files: a rename seen as a delete and a create.
			if (Path.GetExtension(e.FullPath) == ".deleted")
				mFoldersWatcher_Renamed(sender, new RenamedEventArgs(WatcherChangeTypes.Renamed, Path.GetDirectoryName(e.FullPath), e.Name, e.Name));
		}

		/// <summary>
		/// Same handling as mFilesWatcher_Renamed, for folder records: the entry is popped with the
		/// folder flag set and removed from the folder dictionary.
		/// </summary>
		private void mFoldersWatcher_Renamed(System.Object sender,
			System.IO.RenamedEventArgs e)
		{
			if (Directory.Exists(e.FullPath))
				return;

			if (Path.GetExtension(e.FullPath) == ".deleted")
			{
				string docid = Path.GetFileNameWithoutExtension(e.FullPath);
				if (mDashboardFolderIDList.ContainsKey(docid) && mGartelixMain != null)
				{
					mGartelixMain.PopFromDashboard(docid, true);
					mDashboardFolderIDList.Remove(docid);
				}
			}
		}


		private void mFilesWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
		}

		/// <summary>
		/// Parses a newly created record only when its DocID is not yet a key in the file
		/// dictionary. It adds a null placeholder first, so a later event for the same id is
		/// skipped. The parsed entry reaches PushToDashBoard through the parser's NewAtomEntry
		/// event on this thread.
		/// </summary>
		private void ParseNewEntry(object filePath)
		{
			try
			{
				String docid = Path.GetFileNameWithoutExtension((String)filePath);

				if (!mDashboardFileIDList.ContainsKey(docid))
				{
					// Put a placeholder in the dictionary so we ignore duplicates
					mDashboardFileIDList.Add(docid, (DocumentEntry)null);

					// The file is read whole and closed before any XML parsing starts.
					string data = File.ReadAllText((String)filePath, System.Text.Encoding.UTF8);
					XmlReader xReader = XmlReader.Create(new StringReader(data));

					if (xReader == null)
					{
						DBG.ERROR("ParseNewFile - XmlReader - Error");
						return;
					}

					// A new XmlReader starts before the first node (NodeType None), so the loop
					// reads forward to the root element, where ParseEntry expects the reader to
					// be.
					if (xReader.NodeType == XmlNodeType.Attribute ||
						xReader.NodeType == XmlNodeType.Text)
					{
						xReader.MoveToElement();
					}
					else
					{
						// Find the first element, if necessary
						while (xReader.NodeType != XmlNodeType.Element &&
							xReader.Read() && !xReader.EOF) { ; };
					}

					// parse the content
					mAtomFeedParser.ParseEntry(xReader);

					xReader.Close();
				
				}
			}
			catch (Exception e)
			{
				DBG.ERROR("ParseNewEntry: " + e.ToString());
				
			}
		}

		/// <summary>
		/// Re-parses a record whatever the dictionaries hold; used for changed records and trash
		/// records. What reaches the dashboard depends on the calling thread's name, read in
		/// PushToDashBoard. Errors are logged and end the parse.
		/// </summary>
		private void ParseExistingEntry1(object filePath)
		{
			try
			{
				string data = File.ReadAllText((String)filePath, System.Text.Encoding.UTF8);
				XmlReader xReader = XmlReader.Create(new StringReader(data));

				if (xReader == null)
				{
					DBG.ERROR("ParseExistingFile - XmlReader - Error");
					return;
				}

				if (xReader.NodeType == XmlNodeType.Attribute ||
					xReader.NodeType == XmlNodeType.Text)
				{
					xReader.MoveToElement();
				}
				else
				{
					// Find the first element, if necessary
					while (xReader.NodeType != XmlNodeType.Element &&
						xReader.Read() && !xReader.EOF) { ; };
				}

				// parse the content
				mAtomFeedParser.ParseEntry(xReader);

				xReader.Close();
			}
			catch(Exception e)
			{
				DBG.ERROR("ParseExistingEntry: " + e.ToString());
			}
		}
		
		/// <summary>
		/// Pool-thread parse used for the initial load. The parameter is object[] { path, slot
		/// index, isFolder, update kind }; any other parameter is ignored and no event is set.
		/// </summary>
		private void ParseExistingEntry2(object param)
		{
			if (param is object[])
			{
				object[] p = (object[])param;
				int resetEvent = (int) p[1];
				bool isFolder = (bool) p[2];
				try
				{
					string filePath = (String)p[0];
					string threadName = (string) p[3];

					// PushToDashBoard reads this name later on the same thread, so it must match
					// one of its case labels. A pool thread's own name can be set only once.
					sParseThreadName = threadName;

					String data = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
					XmlReader xReader = XmlReader.Create(new StringReader(data));

					if (xReader == null)
					{
						DBG.ERROR("ParseExistingFile - XmlReader - Error");
						// Returning here still runs the finally, so the slot is set.
						return;
					}

					if (xReader.NodeType == XmlNodeType.Attribute ||
						xReader.NodeType == XmlNodeType.Text)
					{
						xReader.MoveToElement();
					}
					else
					{
						// Find the first element, if necessary
						while (xReader.NodeType != XmlNodeType.Element &&
							xReader.Read() && !xReader.EOF) { ; };
					}

					// parse the content
					mAtomFeedParser.ParseEntry(xReader);

					xReader.Close();
				}
				catch (Exception e)
				{
					DBG.ERROR("ParseExistingEntry: " + e.ToString());
				}
				finally
				{
					// Set after parsing, so WaitAll in DeployDataFolderWatchers returns only once
					// this record's entry has been pushed, or the record could not be read.
					if (isFolder)
					{
						mFolderResetEvents[resetEvent].Set();
					}

					else
					{
						mFileResetEvents[resetEvent].Set();
					}
				}
			}
		}
		
		/// <summary>
		/// The parser raises this twice per entry. The first time, with CreatingEntry set, the
		/// handler supplies the object to fill, here a DocumentEntry. The second time it gets the
		/// finished entry, which is pushed and marked DiscardEntry so it is not added to a feed.
		/// </summary>
		private void mAtomFeedParser_NewAtomEntry(object sender, FeedParserEventArgs e)
		{
			if (e.CreatingEntry) 
			{
				e.Entry = new DocumentEntry();
			}

			if (!(e.CreatingEntry) && (e.Entry != null))
			{
				DocumentEntry documentEntry = e.Entry as DocumentEntry;

				PushToDashBoard(documentEntry);
				e.DiscardEntry = true;
			}
		}

		/// <summary>
		/// Stores a parsed entry under its DocID in whichever dictionary already holds that key,
		/// checking trash before files. It then pushes an ItemChanged to the dashboard according to
		/// the update kind: sParseThreadName when a pool parse set it, otherwise the thread's name.
		/// An entry whose DocID is in no dictionary is neither stored nor pushed. Folders are
		/// pushed only for the changed-folder kind. The file kind
		/// "ProcessExistingFileDocumentEntry2" passes the reconcile flag true.
		/// </summary>
		private void PushToDashBoard(DocumentEntry documentEntry)
		{
			if (mGartelixMain != null)
			{
				if (documentEntry.IsFolder)
				{
					// Update the dictionary - the thread names used here for clarity
					if (mDashboardFolderIDList != null && mDashboardFolderIDList.ContainsKey(documentEntry.DocID))
					{
						mDashboardFolderIDList[documentEntry.DocID] = documentEntry;

						// Add - New, Exisiting(stored), or Changed
						switch (sParseThreadName ?? Thread.CurrentThread.Name)
						{
							case "ProcessChangedFolderDocumentEntry":
								mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemChanged, documentEntry));
								break;
						}
					}
				}
				else //IsFle
				{
					if (mDashboardTrashIDList != null && mDashboardTrashIDList.ContainsKey(documentEntry.DocID))
					{
						mDashboardTrashIDList[documentEntry.DocID] = documentEntry;

						// Add - New, Exisiting(stored), or Changed
						switch (sParseThreadName ?? Thread.CurrentThread.Name)
						{
							case "ProcessExistingFileDocumentEntry":
								mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemChanged, documentEntry));
								break;
						}
					}

					// Update the dictionary - this also acts as a cache
					else if (mDashboardFileIDList != null && mDashboardFileIDList.ContainsKey(documentEntry.DocID))
					{
						mDashboardFileIDList[documentEntry.DocID] = documentEntry;

						// Add - New, Exisiting(stored), or Changed
						switch (sParseThreadName ?? Thread.CurrentThread.Name)
						{
							case "ProcessExistingFileDocumentEntry":
								mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemChanged, documentEntry));
								break;

							// Used for Disk Reconcilation
							case "ProcessExistingFileDocumentEntry2":
								mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemChanged, documentEntry, true));
								break;

							case "ProcessNewFileDocumentEntry":
								mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemChanged, documentEntry));
								break;

							case "ProcessChangedFileDocumentEntry":
								mGartelixMain.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemChanged, documentEntry));
								break;
						}
					}

				}
			}
		}

		/// <summary>
		/// Drops a DocID from all three dictionaries, so later watcher events and parses for it are
		/// no longer stored. The dashboard is not called.
		/// </summary>
		public void RemoveDocumentEntry(string gDocID)
		{
			// Check File
			if (mDashboardFileIDList.ContainsKey(gDocID))
			{
				mDashboardFileIDList.Remove(gDocID);
			}

			// Check Trash
			if (mDashboardTrashIDList.ContainsKey(gDocID))
			{
				mDashboardTrashIDList.Remove(gDocID);
			}

			// Check Folder
			if (mDashboardFolderIDList.ContainsKey(gDocID))
			{
				mDashboardFolderIDList.Remove(gDocID);
			}
		}

		/// <summary>
		/// Deletes the trashed file and its '&lt;docID&gt;.memeodel' record, then forgets the trash
		/// key. An entry with no TrashPath is left untouched, record included. An IO failure is
		/// logged and may leave the key in place.
		/// </summary>
		public void PerformTrashedDocumentCleanup(DocumentEntry trashedDocEntry)
		{
			if (!string.IsNullOrEmpty(trashedDocEntry.TrashPath))
			{
				string personalPathDeletedFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataTrash]"), ConfigManager.Instance.PrimaryEmail);
				try
				{
					string trashDocPath = Path.Combine(personalPathDeletedFiles,  trashedDocEntry.DocID + ".memeodel");

					if(File.Exists(trashedDocEntry.TrashPath)){
						File.Delete(trashedDocEntry.TrashPath);
					}
					if (File.Exists(trashDocPath))
					{
						File.Delete(trashDocPath);
					}
					if (mDashboardTrashIDList.ContainsKey(trashedDocEntry.DocID))
						mDashboardTrashIDList.Remove(trashedDocEntry.DocID);
				}
				catch (Exception e)
				{
					DBG.ERROR(e.ToString());
				}
			}
		}


		/// <summary>
		/// Re-uploads a trashed file from its TrashPath into its first parent folder, or the top
		/// level when it has none. The file is copied into the uploads directory first because the
		/// cleanup that follows deletes TrashPath. Cleanup runs even when the copy or the upload
		/// did not happen. An id that is absent, or still only a placeholder, does nothing.
		/// </summary>
		public void RestoreDeletedFile(string gDocID)
		{
			DocumentEntry doc = null;
			if(mDashboardTrashIDList.ContainsKey(gDocID))
				doc = mDashboardTrashIDList[gDocID];
			if(doc != null)
			{
				if (!string.IsNullOrEmpty(doc.TrashPath))
				{
					if (File.Exists(doc.TrashPath))
					{
						string personalPathUploadFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

						FileInfo fi = new FileInfo(doc.TrashPath);
						UploadFileInfo uploadFileInfo = new UploadFileInfo();
						uploadFileInfo.FileGuid = Guid.NewGuid();
						uploadFileInfo.FileName = doc.Title.Text;
						uploadFileInfo.FileDisplayName = doc.Title.Text;
						uploadFileInfo.LocalPath = doc.TrashPath;
						uploadFileInfo.UploadPath = Path.Combine(personalPathUploadFiles, uploadFileInfo.FileGuid.ToString() + fi.Extension);
						if (doc.ParentFolderIDs != null && doc.ParentFolderIDs.Count > 0) //if its in a folder
							uploadFileInfo.ParentFolderID = doc.ParentFolderIDs[0];

						Dictionary<string, UploadFileInfo> listOfFiles = new Dictionary<string, UploadFileInfo>();
						listOfFiles.Add(uploadFileInfo.FileGuid.ToString(), uploadFileInfo);

						if (FileUtilities.CopyWait(uploadFileInfo.LocalPath, uploadFileInfo.UploadPath, true, 3000, 200))
							OnDragAndDrop(null, listOfFiles, false, false);
						else
							DBG.ERROR("RestoreDeletedFile - Unable to copy file: " + uploadFileInfo.LocalPath);

					}
				}
				PerformTrashedDocumentCleanup(doc);
			}
		}
		#endregion file watcher private methods

		#region Accessors
		/// <summary>
		/// After registration, points the data path at the new account, reopens the metric database
		/// there and marks the app initialized.
		/// </summary>
		public void UpdateRegistrationInformation()
		{
			//here we redo anything to do with what is stored in the registry that is used by the filter driver
			ConfigManager.Instance.UpdateAppDataPath();			
			LoadAndUpdateMetricDB();
			ApplicationInitialized = true;
		}
		
		/// <summary>
		/// Copies the install's Icons\*.png and *.ico files into the per-user Icons folder, only
		/// for names not already there, so an existing copy is never overwritten. A failing file is
		/// logged and skipped; a missing source folder ends the method with an info log.
		/// </summary>
		private void CopyFileIconFiles()
		{
			try
			{
				string exePath = ConfigManager.Instance.InstallDir;
				string copyFolder = System.IO.Path.Combine(exePath, "Icons");

				string personalPathIcons = SpecialPaths.GetAppDataFolder();
				personalPathIcons = System.IO.Path.Combine(personalPathIcons, @"Gartelix\MiviTec\Icons\");

				if (!Directory.Exists(personalPathIcons))
					Directory.CreateDirectory(personalPathIcons);

				string[] files = System.IO.Directory.GetFiles(copyFolder, "*.png", System.IO.SearchOption.TopDirectoryOnly);

				foreach (string file in files)
				{
					FileInfo f = new FileInfo(file);
					string newPath = System.IO.Path.Combine(personalPathIcons, f.Name);

					if (!File.Exists(newPath))
					{
						try
						{
							System.IO.File.Copy(f.FullName, newPath);
							
						}
						catch (Exception e)
						{
							DBG.ERROR(e.ToString());
						}
					}
				}

				files = System.IO.Directory.GetFiles(copyFolder, "*.ico", System.IO.SearchOption.TopDirectoryOnly);

				foreach (string file in files)
				{
					FileInfo f = new FileInfo(file);
					string newPath = System.IO.Path.Combine(personalPathIcons, f.Name);

					if (!File.Exists(newPath))
					{
						try
						{
							System.IO.File.Copy(f.FullName, newPath);

						}
						catch (Exception e)
						{
							DBG.ERROR(e.ToString());
						}
					}
				}
			}
			catch (Exception e)
			{
				DBG.INFO(e.Message);
			}
		}
		
		/// <summary>
		/// Opens ProductMetric.db3 in the account's data folder together with the product rules
		/// file. Each call replaces mMetricDB; on failure the previous value stays.
		/// </summary>
		private void LoadAndUpdateMetricDB()
		{
			try
			{
				string metricDBPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Data]"), ConfigManager.Instance.PrimaryEmail);
				metricDBPath = System.IO.Path.Combine(metricDBPath, "ProductMetric.db3");

				mMetricDB = new MetricInfoDB(metricDBPath, ConfigManager.Instance.PathToConfig(@"config\ProductInfoRules.xml"));
			}
			catch(Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		/// <summary>
		/// Subscribes to the engine controller's sink-added and GDrive-activity events, starts the
		/// BMU service under the configured internal name, and wires every message sink controller
		/// that already exists.
		/// </summary>
		private void AttachToSyncController()
		{
			Trace.Assert(AutoShareShell.Instance.Facade.GetEngineController() != null);
			AutoShareShell.Instance.Facade.GetEngineController().OnMessageSinkAdded += mOnMessageSinkAddedDelegate;
			AutoShareShell.Instance.Facade.GetEngineController().OnNotifyGDriveActivity += mOnNotifyGDriveActivityDelegate;

			mBMUService = new BMUService(System.Configuration.ConfigurationManager.AppSettings.Get("Gartelix.Server.ServiceInternalName"));
			mBMUService.DoOnStart();

			IMessageSinkController[] list = AutoShareShell.Instance.Facade.GetEngineController().EnumMessageSinkControllers();

			foreach (IMessageSinkController controller in list)
			{
				AddMessageSinkController(controller);
			}

		}

		#endregion accessors
		
		#region Main Server Listener - ConnectMonitorShell creates form, and listens to connection from service

		#region IEngineControllerListener
		/// <summary>
		/// Any balloon click opens the main window and its conflicted-items list; the balloons
		/// raised in this class are conflict notices.
		/// </summary>
		private void DocListNotifyIconEx_BalloonClick(object sender, NotifyIconExOnClickBalloonArgs args)
		{
			//show the UI, the user clicked on the notify icon
			
			ShowSyncMonitor(false);

			if (mGartelixMain != null)
			{
				mGartelixMain.ShowConflictedItems();
			}
		}

		//Provider - ConnectMonitorShell Monitpr registers event delegates with the message sink
		private void AddMessageSinkController(IMessageSinkController controller)
		{
			// The same twelve handlers are removed in DetachControllerEvents, so the two lists
			// must change together.
			controller.OnProcessingFinish += new ProcessingEventHandler(MessageSinkController_OnProcessingFinish);

			controller.OnProcessingBegin += new ProcessingEventHandler(MessageSinkController_OnProcessingBegin);

			controller.OnNotifyFileConflicted += new FileConflictNotifyHandler(controller_OnNotifyFileConflicted);

			controller.OnNotifyFileRevisioned += new FileRevisionedNotifyHandler(controller_OnNotifyFileRevisioned);

			controller.OnNotifyAclEntriesRetrieved += new AclEntriesRetrievedNotifyHandler(controller_OnNotifyAclEntriesRetrieved);

			controller.OnNotifyServerPollingStart += new ProviderEventHandler(controller_OnNotifyServerPollingStart);

			controller.OnNotifyServerPollingComplete += new ProviderEventHandler(controller_OnNotifyServerPollingComplete);

			controller.OnNotifyFileUpload += new FileUploadNotifyHandler(controller_OnNotifyFileUpload);

			controller.OnNotifyNewFolderMapArrived += new NewFolderMapNotifyHandler(controller_OnNotifyNewFolderMapArrived);

			controller.OnNotifyRefreshGDrive += new RefreshGDriveNotifyHandler(controller_OnNotifyRefreshGDrive);

			controller.OnNotifyGDriveUpload += new GDriveUploadNotifyHandler(controller_OnNotifyGDriveUpload);

			controller.OnNotifyUser += new MessageSinkControllerNotifyUserHandler(MessageSinkController_OnNotifyUser);
		}

		/// <summary>
		/// The folder map (folder DocID to GDrive folder name) is kept by the main form and read
		/// back by controller_OnNotifyRefreshGDrive.
		/// </summary>
		void controller_OnNotifyNewFolderMapArrived(object sender, object data)
		{
			if (data != null)
			{
				if (data is Dictionary<string, string>)
				{
					mGartelixMain.SetLatestFolderMap((Dictionary<string, string>)data);
				}
			}
		}

		///argvar type - DocumentEntry
		void controller_OnNotifyRefreshGDrive(object sender, object data)
		{
			// Refreshes only the parent folder's GDrive view when the entry has a parent. The text
			// after the first "%3A" (an encoded ':') in the first parent's URI is its DocID, which
			// is looked up in the folder map to get the name; for example '...folder%3Aabc' gives
			// 'abc'. A DocID missing from the map throws, and the catch logs it without any
			// refresh.
			try
			{
				if (data is DocumentEntry)
				{
					DocumentEntry doc = (DocumentEntry)data;
					if (doc.ParentFolders.Count > 0)
					{
						string docIDMatch = "%3A";
						string absURI = doc.ParentFolders[0].AbsoluteUri;
						int Index = absURI.IndexOf(docIDMatch) + docIDMatch.Length;
						string folderDocId = absURI.Substring(Index);

						Dictionary<string, string> folderMap = mGartelixMain.GetLatestFolderMap();
						string gdriveFolderName = folderMap[folderDocId];

						RefreshGDrive(gdriveFolderName);
					}
					else
					{
						RefreshGDrive();
					}
				}
				else
				{
					RefreshGDrive();
				}
			}
			catch (Exception e)
			{
				DBG.ERROR("controller_OnNotifyRefreshGDrive - " + e.StackTrace);
			}
		}

		/// <summary>
		/// Tells GDrive that an upload started ("Begin@" plus the message name) or ended ("End");
		/// other data types send nothing.
		/// </summary>
		void controller_OnNotifyGDriveUpload(object sender, bool bStart, object data)
		{
			try
			{
				if (data is DrariFen.EvriMex.MessageQueue.Message)
				{
					DrariFen.EvriMex.MessageQueue.Message msg = (DrariFen.EvriMex.MessageQueue.Message)data;
					string argString = bStart ? "Begin@" + msg.Name : "End";

					GoogleDocsGDriveMailSlotManager.Namespace_SendMessage(Namespace_Commands.Upload, argString);
				}
			}
			catch (Exception e)
			{
				DBG.ERROR("controller_OnNotifyGDriveUpload - " + e.StackTrace);
			}
		}

		/// <summary>
		/// Premium users and PDF files (extension compared in lower case) count one 'dmf' event.
		/// For other users, a non-PDF file that exists locally gets the upload-not-permitted
		/// dialog, posted to the UI thread.
		/// </summary>
		void controller_OnNotifyFileUpload(object sender, object data)
		{
			if (data != null)
			{
				if (data is DrariFen.EvriMex.MessageQueue.Message)
				{
					DrariFen.EvriMex.MessageQueue.Message msg = (DrariFen.EvriMex.MessageQueue.Message)data;
					bool nonConvertable = false;
					FileInfo fileInfo1 = new FileInfo(msg.Path);
					if(fileInfo1.Extension != null && fileInfo1.Extension.ToLower() == ".pdf")
					{
						nonConvertable = true;
					}
					if (GoogleDocsMetadataManager.Instance.IsPremiumUser || nonConvertable)
					{
						FileInfo fileInfo = new FileInfo(msg.Path);

						OutBoxFileInfo info = new OutBoxFileInfo();
						bool shouldShow = true;

						//now assign conflict type and error string
						info.FileStatus = SyncConflictType.UploadStarting;
						info.ConflictErrorMessage = string.Empty;
						info.LocalFilePath = msg.Path;
						info.DestinationPath = msg.Path;
						info.TimeStamp = DateTime.Now;
						info.IsConvertedFile = false;
						info.UniqueDocID = GenerateUniqueFileId(msg.Path);

						bool rc = File.Exists(msg.Path);

						if (mMetricDB != null)
						{
							if (shouldShow)
							{
								UpdateMetricInfoDB("dmf", 1, true);
							}

						}
					}
					else
					{
						if (fileInfo1.Exists)
						{
							string title = "Cannot Add File";
							string errorDesc = "Your Google Apps account type does not support uploading of this file type.";
							string action = "UploadError";
							string errorMessage = "Please note you must have a Google Apps Premier Edition account to upload certain file types.";
							bool bShouldLogout = false;

							if (this.InvokeRequired)
							{
								this.BeginInvoke(new ShowFlashErrorMessageDelegate(this.ShowFlashErrorMessage), new object[]{title, errorDesc, action, errorMessage, bShouldLogout, -1});
								return;
							}

							MethodInvoker del = delegate
							{
								ShowFlashErrorMessage(title, errorDesc, action, errorMessage, bShouldLogout, -1);
							};
							this.BeginInvoke(del);
						}

					}

				}
			}
		}

		/// <summary>
		/// Shows the same upload-not-permitted notice for files dragged into the main form. Both
		/// branches post, so the caller never waits on the dialog.
		/// </summary>
		public void OnNotifyFilesDragged()
		{
			string title = "Cannot Add File";
			string errorDesc = "Your Google Apps account type does not support uploading of this file type.";
			string action = "UploadError";
			string errorMessage = "Please note you must have a Google Apps Premier Edition account to upload certain file types.";
			bool bShouldLogout = false;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ShowFlashErrorMessageDelegate(this.ShowFlashErrorMessage), new object[]{title, errorDesc, action, errorMessage, bShouldLogout, -1});
				return;
			}

			MethodInvoker del = delegate
			{
				ShowFlashErrorMessage(title, errorDesc, action, errorMessage, bShouldLogout, -1);
			};
			this.BeginInvoke(del);
		}

		private void UploadWelcomeLetter()
		{
			string appVersion = string.Empty;
			string appKey = string.Empty;
			try
			{
				// A version string with fewer than three dot-separated parts fails the index, and
				// the method returns without uploading.
				String[] version = VersionInfo.GetBuildVersion().Split(new char[] { '.' });
				appVersion = string.Format("{0}.{1}", version[0], version[1]);
				if (version[2] != "0")
				{
					appVersion += string.Format(".{0}", version[2]);
				}
				appKey = "WelcomeLetterUpload-" + appVersion;
			}
			catch (Exception)
			{
				DBG.ERROR("UploadWelcomeLetter - Error fetching version string");
				return;
			}

			string settingValue = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", appKey, bool.TrueString);

			if (settingValue == bool.FalseString)
			{
				DBG.VERBOSE("UploadWelcomeLetter - Skipping upload");
				return;
			}

			DBG.INFO("UploadWelcomeLetter - getting files from directory...");

			string personalPathUploadFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

			string docFilePath = Path.Combine(ConfigManager.Instance.InstallDir, "Docs");
			String[] files = Directory.GetFiles(docFilePath);

			Dictionary<string, UploadFileInfo> uploads = new Dictionary<string, UploadFileInfo>();

			foreach (string file in files)
			{
				//upload it
				string fileDisplayName = System.IO.Path.GetFileNameWithoutExtension(file) + " v" + appVersion + (System.IO.Path.GetExtension(file));
				string localPath = Path.Combine(personalPathUploadFiles, fileDisplayName);
				try
				{
					FileInfo srcFileInfo = new FileInfo(file);

					UploadFileInfo uploadFileInfo1 = new UploadFileInfo();
					uploadFileInfo1.FileGuid = Guid.NewGuid();
					uploadFileInfo1.FileName = fileDisplayName;
					uploadFileInfo1.FileDisplayName = fileDisplayName;
					uploadFileInfo1.LocalPath = file;
					// Naming the copy with a new GUID keeps uploads of the same file apart in the
					// uploads folder; the readable name travels as the display name.
					uploadFileInfo1.UploadPath = Path.Combine(personalPathUploadFiles, uploadFileInfo1.FileGuid.ToString() + srcFileInfo.Extension);
					uploadFileInfo1.ParentFolderID = string.Empty;
					try
					{
						if (!File.Exists(uploadFileInfo1.UploadPath))
							System.IO.File.Copy(uploadFileInfo1.LocalPath, uploadFileInfo1.UploadPath);
						uploads.Add(uploadFileInfo1.FileGuid.ToString(), uploadFileInfo1);
					}
					catch (Exception e)
					{
						DBG.ERROR(e.ToString());
					}
				}
				catch (Exception e)
				{
					DBG.ERROR("UploadWelcomeLetter - Error copying file: " + localPath + " " + e.StackTrace);
				}
			}
			if (uploads.Count > 0)
			{
				OnDragAndDrop(null, uploads, false,false);
			}

			DBG.INFO("UploadWelcomeLetter() - done: " + files.Length + " files found.");


			ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Settings, "Setting", appKey, bool.FalseString);
		}

		/// <summary>
		/// A local revision the provider kept goes to the dashboard's revisions list of its document.
		/// </summary>
		void controller_OnNotifyFileRevisioned(object sender, bool bRemote, object data)
		{
			if (data is List<RevisionedFileInfo> && mGartelixMain != null)
			{
				foreach (RevisionedFileInfo revision in (List<RevisionedFileInfo>)data)
					mGartelixMain.AddRevisionedFileInfo(revision, revision.GDocId);
			}
		}

		/// <summary>
		/// The sharing list the provider fetched for a document or folder goes to the dashboard.
		/// </summary>
		void controller_OnNotifyAclEntriesRetrieved(object sender, string gDocId, bool isFolder, bool readOnly, object data)
		{
			if (data is List<FileAccessEntry> && mGartelixMain != null)
				mGartelixMain.AddDocAccessInfo(isFolder, readOnly, (List<FileAccessEntry>)data, gDocId);
		}

		void controller_OnNotifyFileConflicted(object sender, object data)
		{
			if (data != null)
			{
				if (data is ConflictedFileInfo)
				{
					HandleConflictedItem((ConflictedFileInfo)data);
				}
			}
		}

		/// <summary>
		/// Adds or subtracts count on the named field. The long overload below records sizes: a
		/// long argument such as FileInfo.Length picks it, while an int literal picks this one.
		/// </summary>
		public void UpdateMetricInfoDB(string field, int count, bool bAdd)
		{
			if (mMetricDB != null)
			{
				mMetricDB.Update_FieldValueCount(field, count, bAdd);
			}
		}

		public void UpdateMetricInfoDB(string field, long size, bool bAdd)
		{
			if (mMetricDB != null)
			{
				mMetricDB.Update_FieldValue(field, size, bAdd);
			}
		}

		/// <summary>
		/// Runs on the UI thread, and when called from another thread it waits there through
		/// Invoke. Plain Conflicted items are ignored and a locked download only shows a message
		/// box. Every other type joins the conflicted list, raises the conflict balloon and counts
		/// one 'fc' event.
		/// </summary>
		public void HandleConflictedItem(ConflictedFileInfo conflictedFileInfo)
		{
			if (this.InvokeRequired)
			{
				MethodInvoker del = delegate
				{
					HandleConflictedItem(conflictedFileInfo);
				};
				this.Invoke(del);
				return;
			}

			if (conflictedFileInfo.ConflictType == SyncConflictType.Conflicted)
				return;

			if (conflictedFileInfo.ConflictType == SyncConflictType.DownloadFailLocked)
			{
				MessageBox.Show((IWin32Window)mGartelixMain, string.Format("The download for this file \"{0}\" failed because the file is locked. It may be used by another application.\r\n\r\nClose the file from the other application and try again.", Path.GetFileName(conflictedFileInfo.LocalFilePath)), "File Locked", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else if (conflictedFileInfo.ConflictType == SyncConflictType.ServerRemoteLocal)
			{
				mGartelixMain.AddToConflictedList(conflictedFileInfo);
				ShowConflictNotification(conflictedFileInfo);
				// Update Metric
				if (mMetricDB != null)
				{
					UpdateMetricInfoDB("fc", 1, true);
				}
			}
			else if (conflictedFileInfo.ConflictType == SyncConflictType.ServerRemoteLocalDir)
			{
				mGartelixMain.AddToConflictedList(conflictedFileInfo);
				ShowConflictNotification(conflictedFileInfo);
				// Update Metric
				if (mMetricDB != null)
				{
					UpdateMetricInfoDB("fc", 1, true);
				}
			}
			else
			{
				mGartelixMain.AddToConflictedList(conflictedFileInfo);
				ShowConflictNotification(conflictedFileInfo);
				// Update Metric
				if (mMetricDB != null)
				{
					UpdateMetricInfoDB("fc", 1, true);
				}
			}
		}

		public bool HandleOutBoxItem(OutBoxFileInfo outBoxFileInfo)
		{
			bool shouldShow = true;

			mGartelixMain.AddToOutBoxList(outBoxFileInfo, true);

			return shouldShow;
		}

		/// <summary>
		/// SoundPlayer.Play plays asynchronously, so the balloon that follows is not delayed.
		/// </summary>
		private void PlayAlertSound()
		{
			SoundPlayer alertSound = new SoundPlayer(Resources.ConflictBubble);
			alertSound.Play();
		}

		/// <summary>
		/// Shows the congratulations dialog modally over the main form unless the dialog's static
		/// ShouldShowCongrats is false. From another thread the dialog is posted to the UI thread.
		/// </summary>
		private void ShowCongratsDialog()
		{
			if (DragDropCongratsForm.ShouldShowCongrats == false)
				return;

			if (this.InvokeRequired)
			{
				MethodInvoker del = delegate
				{
					DragDropCongratsForm congrats = new DragDropCongratsForm();
					congrats.ShowDialog(mGartelixMain);
				};
				this.BeginInvoke(del);
				return;
			}

			DragDropCongratsForm f = new DragDropCongratsForm();
			f.ShowDialog(mGartelixMain);
		}

		/// <summary>
		/// Balloons follow the ShowDesktopAlerts setting (default True), stay up to 30 seconds, and
		/// carry the conflict object as their data.
		/// </summary>
		private void ShowConflictNotification(object data)
		{
			bool bShowBubbles;
			bShowBubbles = Convert.ToBoolean(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Behavior", "ShowDesktopAlerts", bool.TrueString));

			if (bShowBubbles)
			{
				if (this.InvokeRequired)
				{
					MethodInvoker del = delegate
					{
						{
							PlayAlertSound();
							DocListNotifyIconEx.ShowBalloon("MiviTec", "Conflict detected during file transfer. \nClick to view files and resolve.", NotifyIconEx.NotifyInfoFlags.Info, 30000, System.Guid.Empty, data);
						}
					};
					this.Invoke(del);
					return;
				}

				PlayAlertSound();
				DocListNotifyIconEx.ShowBalloon("MiviTec", "Conflict detected during file transfer. \nClick to view files and resolve.", NotifyIconEx.NotifyInfoFlags.Info, 30000, System.Guid.Empty, data);
			}
		}

		/// <summary>
		/// Invoke, not BeginInvoke, so the engine thread waits until the status is shown.
		/// </summary>
		private void controller_OnNotifyServerPollingStart(object sender, object data)
		{
			if (this.InvokeRequired)
			{
				MethodInvoker del = delegate
				{
					mGartelixMain.ShowRetrievingManifestStatus();
				};
				this.Invoke(del);
				return;
			}
			mGartelixMain.ShowRetrievingManifestStatus();
		}

		/// <summary>
		/// Acts only on a successful poll. It records the sync time, updates the main and tray
		/// status texts, asks the engine for a disk reconcile, hides a visible splash on the UI
		/// thread, and offers the welcome letter, which does nothing after the first upload for
		/// this version.
		/// </summary>
		private void controller_OnNotifyServerPollingComplete(object sender, object data)
		{
			ProviderEventArgs pea = data as ProviderEventArgs;
			if (pea.Result != ResultCode.Success)
			{
				return;
			}

			if (mMetricDB != null)
			{
				mMetricDB.Update_LastSyncDate(DateTime.Now);
			}

			mGartelixMain.UpdateTransferStatus("Transfer Complete:", pea.Message);
			UpdateLastSyncTimeInTrayIcon(string.Format("Last Updated: {0}", pea.Message));

			TriggerDiskReconcile();

			Shell32.FlushMemory();

			if (this.InvokeRequired)
			{
				MethodInvoker del = delegate
				{
					if (mSplash != null && !mSplash.IsDisposed)
					{
						if (mSplash.Visible)
						{
							HideSplash();
						}
					}
				};
				this.Invoke(del);
			}
			else
				if (mSplash != null && !mSplash.IsDisposed)
				{
					if (mSplash.Visible)
					{
						HideSplash();
					}
				}
			UploadWelcomeLetter();
		}

		/// <summary>
		/// Counts GDrive file opens: 'golf' for a local file, 'gorf' for a remote one. Other
		/// activities are not counted.
		/// </summary>
		void mEngineController_OnNotifyGDriveActivity(object sender, GDriveActivities activity)
		{
			switch (activity)
			{
				case GDriveActivities.OpenLocalFile:
					UpdateMetricInfoDB("golf", 1, true);
					break;
				case GDriveActivities.OpenRemoteFile:
					UpdateMetricInfoDB("gorf", 1, true);
					break;
			}

		}
		

		/// <summary>
		/// Runs when the engine adds a message sink. It wires and resumes the sink, then rebuilds
		/// the data-folder mirrors on this thread. The posted UI part enables RSS polling unless
		/// the first-sign-in choice is pending, and shows the file-list splash when nothing is
		/// stored locally. Finally the metric database is reopened and a metric thread started.
		/// </summary>
		private void mEngineController_OnMessageSinkAdded(object sender, MessageSinksChangedEventArgs args)
		{
			IMessageSinkController controller = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(args.MessageSinkId);
			AddMessageSinkController(controller);
			controller.Resume();
			DeployDataFolderWatchers(controller);

			this.BeginInvoke(new MethodInvoker(delegate
			{
				if (!mInitialDownloadPending)
					AutoShareShell.Instance.Facade.GetEngineController().RssPollingEnabled(args.MessageSinkId, true);

				if (mDashboardFileIDList == null || mDashboardFileIDList.Count <= 0)
					ShowSplashAndMsg("Getting the file list from server...", 0, 100);
			}));

			LoadAndUpdateMetricDB();
			UpdateMetric();
		}

		/// <summary>
		/// The engine raises these handlers on its own threads, so each sets the configured UI
		/// culture first. Here only EnableSyncing is acted on, by requesting a poll.
		/// </summary>
		private void MessageSinkController_OnNotifyUser(object sender, NotifyUserEventArgs args)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

			if (args.Flag == NotifyUserEventArgs.NotifyUserFlag.EnableSyncing)
			{
				TriggerEngineToStartPolling();
			}
		}

		/// <summary>
		/// Upload begin marks the matching outbox row as in progress at 1%. The row is found
		/// through GenerateUniqueFileId of the file name, the same id OnDragAndDrop gave it from
		/// the upload file name.
		/// </summary>
		private void MessageSinkController_OnProcessingBegin(object sender, ProcessingEventArgs args)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

			if (mGartelixMain != null)
			{
				if (args != null && args.ActionType == ProcessingEventArgs.ActionTypes.Upload)
				{
					mGartelixMain.UpdateStatusMessage("UPLOAD-BEGIN", args);

					string shortLocalName = System.IO.Path.GetFileName(args.File);
					string UniqueDocID = GenerateUniqueFileId(shortLocalName);

					mGartelixMain.SetOutBoxItemStatus(UniqueDocID, 1, string.Empty, SyncConflictType.UploadInProgress);
				}

				else if (args != null && args.ActionType == ProcessingEventArgs.ActionTypes.Download)
				{
					mGartelixMain.UpdateStatusMessage("DOWNLOAD-BEGIN", args);
					GoogleDocsGDriveMailSlotManager.Namespace_SendMessage(Namespace_Commands.Download, "Begin");
				}
			}
		}

		/// <summary>
		/// Turns a finished transfer into outbox, metric and status updates. The action comes from
		/// the feedback object when there is one, else from the transfer direction. Only a
		/// successful result sets it, so after a failure the action stays empty and only a download
		/// still gets the DOWNLOAD-FINISH status. Any exception is logged.
		/// </summary>
		private void MessageSinkController_OnProcessingFinish(object sender, ProcessingEventArgs args)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

			IMessageSinkController controller = (IMessageSinkController)sender;

			string action = string.Empty;

			try
			{
				if (args.Result == ResultCode.Success)
				{
					StringBuilder builder = new StringBuilder();

					if (args != null && args.Fnp != null && args.Fnp.Msg != null)
					{
						action = (args.Fnp.Msg as FeedbackObject2).Action;
					}

					if (string.IsNullOrEmpty(action))
					{
						if (args.ActionType == ProcessingEventArgs.ActionTypes.Upload)
							action = "UPLOAD-FINISH";
						else
							action = "DOWNLOAD-FINISH";
					}

					if (args != null && args.ActionType == ProcessingEventArgs.ActionTypes.Upload)
						builder.AppendFormat(resourcesFormStrings.GetString("SentTo.Text"), args.File, controller.GetName());
					else if (args != null && args.ActionType == ProcessingEventArgs.ActionTypes.Download)
						builder.AppendFormat(resourcesFormStrings.GetString("DownloadedFrom.Text"), args.File, controller.GetName());


					if (action == "UPLOAD-FINISH" || action == "DOWNLOAD-FINISH")
					{
						// Sizes come from the queued message's path when there is a message, else
						// from the reported file.
						FileInfo fi = new FileInfo(args.Msg != null ? args.Msg.Path : args.File);

						if (action == "UPLOAD-FINISH")
						{
							// Update ConnectMonitorShell Outbox based on Transfer information

							string shortLocalName = System.IO.Path.GetFileName(args.Msg.Path);
							string UniqueDocID = GenerateUniqueFileId(shortLocalName);

							mGartelixMain.SetOutBoxItemStatus(UniqueDocID, 100, string.Empty, SyncConflictType.UploadFinished);


							if (mMetricDB != null)
							{
								// 'tiu' counts one per upload and 'tsu' adds the file length in
								// bytes; 'tfd' and 'tsd' below do the same for downloads.
								UpdateMetricInfoDB("tiu", 1, true);
								if (fi.Exists)
									UpdateMetricInfoDB("tsu", fi.Length, true);
							}

							// Cleared before showing, so only the first successful upload after a
							// drop that asked for it shows the dialog.
							if (shouldDisplayCongrats)
							{
								shouldDisplayCongrats = false;
								ShowCongratsDialog();
							}

							// Links the finished upload to its ext-uploads record. The upload file
							// is named '<GUID><ext>', so the record whose UploadPath has the same
							// name without extension gets the finished message's GDocID as its
							// GDocFolder.
							if (action == "UPLOAD-FINISH")
							{
								string localNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(args.Msg.Path);

								foreach (KeyValuePair<string, UploadFileInfo> pair in mGDriveSaveAsFileDict)
								{
									UploadFileInfo fi2 = pair.Value;

									string destNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fi2.UploadPath);
									if (destNameWithoutExt.CompareTo(localNameWithoutExt) == 0)//is the local destination name equal to the uploadpath
									{
										//if it is, we got the filename which was uploaded
										//set the gdoc folder
										pair.Value.GDocFolder = args.Msg.GDocID;
									}
								}
							}
						}
						else if (action == "DOWNLOAD-FINISH")
						{
							if (mMetricDB != null)
							{
								UpdateMetricInfoDB("tfd", 1, true);
								if (fi.Exists)
								{
									UpdateMetricInfoDB("tsd", fi.Length, true);
								}
							}
						}
					}
				}
				else if (args.Result == ResultCode.NothingToDo)
				{
					DBG.VERBOSE("Nothing to do for " + Path.GetFileName(args.File));
				}
			
				//keep the Main Gartelix Form updated
				if (mGartelixMain != null)
				{
					if (args != null && args.ActionType == ProcessingEventArgs.ActionTypes.Upload)
					{
						if (action == "SKIP")
							mGartelixMain.UpdateStatusMessage("UPLOAD-SKIP", args);
					}
					else if (args != null && args.ActionType == ProcessingEventArgs.ActionTypes.Download)
					{
						if (action == "SKIP")
							mGartelixMain.UpdateStatusMessage("DOWNLOAD-SKIP", args);
						else
							mGartelixMain.UpdateStatusMessage("DOWNLOAD-FINISH", args);
					}
				}

				// Both finish kinds refresh GDrive; downloads also send Download "End", pairing
				// the "Begin" sent when processing began.
				if (action == "UPLOAD-FINISH" || action == "DOWNLOAD-FINISH")
				{
					RefreshGDrive();
				}

				if (action == "DOWNLOAD-FINISH")
				{
					GoogleDocsGDriveMailSlotManager.Namespace_SendMessage(Namespace_Commands.Download, "End");
				}
			}
			catch(Exception e)
			{
				DBG.INFO(e.ToString());
			}
		}
		#endregion IEngineControllerListener

		#region IDropBackUpControl


		#region AppMessage
		// This is the base message handler.
		// It overrides the implementation from System.Windows.Forms.Form
		protected override void DefWndProc(ref System.Windows.Forms.Message m)
		{
			// The open and quit IDs come from RegisterWindowMessage, so another process posting
			// the same registered names reaches these branches.
			if (m.Msg == (Int32) sOpenGartelixMessage)
			{
				ShowSyncMonitor(false);
				return;
			}

			if (m.Msg == (Int32) sQuitGartelixMessage)
			{
				DoExit();
				return;
			}

			// Only an lParam exactly equal to ENDSESSION_CLOSEAPP exits here, after an Application
			// event-log entry; other end-session cases go to the default handling.
			if (m.Msg == WM_ENDSESSION)
			{
				DBG.INFO("WM_ENDSESSION signaled.");
				if (m.LParam == (IntPtr) ENDSESSION_CLOSEAPP)
				{
					DBG.INFO("lParam is ENDSESSION_CLOSEAPP.");
					EventLog.WriteEntry("Restart Manager", "Shutdown requested. Terminating MiviTec.exe", EventLogEntryType.Information );
					DoExit();
				}
				else
					base.DefWndProc(ref m);
				return;
			}

			// Otherwise...
			base.DefWndProc(ref m);
		}
		#endregion AppMessage
		
		/// <summary>
		/// Creates the backup rules file on first run only. It reads the provider's own default
		/// rules if present, else the generic defaults, replaces the three data-path placeholders
		/// in enabled Include rows with this account's paths, and saves the result through the
		/// rules manager. Example: "[DrariFen_DataFiles]" becomes the files path formatted with the
		/// primary email. Errors are logged and leave no file, so the next start tries again.
		/// </summary>
		public void InitializeRulesFile()
		{
			try
			{
				if (!File.Exists(ConfigManager.Instance.AppDataPath("Data\\BackupRules.xml")))
				{
					// The provider name registered under the provider GUID picks
					// 'config\<Name>.DefaultRules.xml'.
					RegisteredProvider p = RegisteredProvider.GetRegisteredProvider(ConfigManager.Instance.PathToConfig("providers"), new Guid(REG_BACKUP_MGR_PROVIDER_GUID));

					ProcessingRules localRules = new ProcessingRules();

					// READ THE CONFIG/.XML FILES
					string providerPathToRule = string.Format(@"config\{0}.DefaultRules.xml", p.Name);

					//overwrite a default rules file name if one exists
					string filePath = ConfigManager.Instance.PathToConfig(providerPathToRule);

					if (File.Exists(filePath))
					{
						localRules.ReadXml(filePath);
					}
					else
					{
						localRules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));
					}

					//we're gonna replace anything that looks on the base path as a directory name with the relative path
					foreach (ProcessingRules.ProcessingRuleRow ruleRow in localRules.ProcessingRule)
					{
						if (ruleRow.Enabled && ruleRow.Action == "Include")
						{
							//only include the enabled rows since DefaultRules is a superset of personal, company rules
							foreach (ProcessingRules.PathRow pathRow in ruleRow.GetPathRows())
							{
								if (pathRow.Path_text == "[DrariFen_DataFiles]")
								{
									pathRow.Path_text = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
								}

								else if (pathRow.Path_text == "[DrariFen_DataFolders]")
								{
									pathRow.Path_text = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
								}

								else if (pathRow.Path_text == "[DrariFen_DataUploads]")
								{
									pathRow.Path_text = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
								}
								pathRow.AcceptChanges();
								ruleRow.AcceptChanges();
							}
						}
					}
					localRules.AcceptChanges();
					ProcessingRulesManager.Instance.SetNewRules(localRules);
					ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("Data\\BackupRules.xml"));
				}
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		#region settings

		/// <summary>
		/// Creates each per-account data directory that is missing. It then writes the provider
		/// instance settings only when the instance directory itself is new; if the directory
		/// exists but the XML does not, only InstanceManager.LoadSettings runs.
		/// </summary>
		private void InitializeSettingsFile()
		{
			//initial files and paths and stuff
			// create directories for each of the cons
			string pathDrariFenData = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Data]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenData))
			{
				Directory.CreateDirectory(pathDrariFenData);
			}

			string pathDrariFenDataFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenDataFiles))
			{
				Directory.CreateDirectory(pathDrariFenDataFiles);
			}

			string pathDrariFenDataDeletedFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataTrash]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenDataDeletedFiles))
			{
				Directory.CreateDirectory(pathDrariFenDataDeletedFiles);
			}

			string pathDrariFenDataFolders = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenDataFolders))
			{
				Directory.CreateDirectory(pathDrariFenDataFolders);
			}

			string pathDrariFenDataUploads = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenDataUploads))
			{
				Directory.CreateDirectory(pathDrariFenDataUploads);
			}

			string pathDrariFenDataExtUploads = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataExtUploads]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenDataExtUploads))
			{
				Directory.CreateDirectory(pathDrariFenDataExtUploads);
			}

			string pathDrariFenDataRules = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataRules]"), ConfigManager.Instance.PrimaryEmail);
			if (!Directory.Exists(pathDrariFenDataRules))
			{
				Directory.CreateDirectory(pathDrariFenDataRules);
			}

			string pathDrariFenDataGDrive = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataGDrive]"), ConfigManager.Instance.PrimaryEmail);

			if (!Directory.Exists(pathDrariFenDataGDrive))
			{
				Directory.CreateDirectory(pathDrariFenDataGDrive);
			}

			//we need to generate a config file first
			//see if we've already done this
			string instanceSettingsFilepath =
				ConfigManager.Instance.AppDataPath("instances\\" + REG_BACKUP_AND_SHARE_INSTANCE_GUID + "\\" + REG_BACKUP_AND_SHARE_INSTANCE_GUID + ".xml");
			if (!File.Exists(instanceSettingsFilepath))
			{
				//the path could exist, but the config file may not because we moved folders around
				string instanceSettingsPath = ConfigManager.Instance.AppDataPath("instances\\" + REG_BACKUP_AND_SHARE_INSTANCE_GUID);
				if (!Directory.Exists(instanceSettingsPath))
				{
					Directory.CreateDirectory(instanceSettingsPath);

					//ok, this is the real first time for this provider, so initialize the settings with something meaningful

					DrariFen.Utility.Settings settings = new DrariFen.Utility.Settings(string.Empty, instanceSettingsFilepath);
					// The same share name fills ShareId, usermachine, ShareName and Instance/User
					// Name. The files data path becomes both DownloadFolder and the single enabled
					// rule folder.
					String shareName = @"GoogleDocs BackupSync";

					settings.SaveSettingStr("ProviderSettings", "ShareId", shareName);
					settings.SaveSettingStr("ProviderSettings", "PrivateShare", bool.TrueString);
					settings.SaveSettingStr("ProviderSettings", "EnableCommunityAccess", bool.FalseString);
					settings.SaveSettingStr("ProviderSettings", "usermachine", shareName);
					settings.SaveSettingStr("ProviderSettings", "AutoShareTask", AutoShareTask.Backup.ToString());
					settings.SaveSettingStr("ProviderSettings", "ShareDescription", "default");
					settings.SaveSettingStr("ProviderSettings", "ShareOwner", ConfigManager.Instance.PrimaryEmail);
					settings.SaveSettingStr("ProviderSettings", "EnableSubscribe", bool.TrueString);
					settings.SaveSettingStr("ProviderSettings", "ShareName", shareName);
					settings.SaveSettingStr("ProviderSettings", "DownloadFolder", pathDrariFenDataFiles);
					settings.SaveSettingStr("ProviderSettings", "UserApplicationData", SpecialPaths.GetAppDataFolder());
					settings.SaveSettingStr("ProviderSettings", "EnvUserName", Environment.UserName);
					settings.SaveSettingStr("ProviderSettings", "ShareRssFeedURL", string.Empty);

					settings.SaveSettingStr("ProviderSettings", "InstanceID", REG_BACKUP_AND_SHARE_INSTANCE_GUID);

					settings.SaveSettingStr("RuleFolders", pathDrariFenDataFiles, bool.TrueString);
						
					//Instance Settings
					settings.SaveSettingStr("Instance", "User Name", shareName);
					settings.SaveSettingStr("Filter", "ConfigAutoDownloadOption", AutoDownloadFilterOptions.DownloadAll.ToString());
					//Instance Settings
					settings.SaveSettingStr("Instance", "User Name", shareName);
					settings.SaveSettingStr("Instance", "Name", "MiviTec.Providers.GoogleDocsProvider");
					settings.SaveSettingStr("Instance", "ID", REG_BACKUP_AND_SHARE_INSTANCE_GUID);
					settings.SaveSettingStr("Instance", "Default", bool.TrueString);
					settings.SaveSettingStr("Instance", "ProviderTypeID", REG_BACKUP_MGR_PROVIDER_GUID);
					settings.SaveSettingStr("Instance", "NewProvider", bool.TrueString);
				}

				InstanceManager.Instance.LoadSettings(REG_BACKUP_AND_SHARE_INSTANCE_GUID);

			}

		}
		#endregion settings

		/// <summary>
		/// Reads the RebootInprocess value under the product's CurrentVersion key in the current
		/// user's hive; only the value 1 means a reboot is pending. A missing key or value, or a
		/// value that is not an integer (the cast throws and is logged), counts as no reboot.
		/// </summary>
		private bool RebootInprocess()
		{
			bool rebootInprocess = false;

			string strKeyName = @"Software\Gartelix\MiviTec\CurrentVersion";
			try
			{
				using (RegistryKey regHKCU = Registry.CurrentUser.OpenSubKey(strKeyName, true))
				{
					if (regHKCU != null)
					{
						int rebootInprocessInt = (int)regHKCU.GetValue("RebootInprocess", 0);
						if (rebootInprocessInt == 1)
						{
							rebootInprocess = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				DBG.ERROR("RebootInprocess - " + e.Message);
			}
			return rebootInprocess;
		}

		/// <summary>
		/// Records the first of the versions 14.0, 12.0 and 11.0 whose subkey exists under the key
		/// opened here, checked in that order. nOfficeVersion stays 0 when none exists or the key
		/// is missing.
		/// </summary>
		private void SetOfficeVersion()
		{
			string strKeyName = @"SOFTWARE\Microsoft\Office";
			try
			{
				using (RegistryKey regHKCU = Registry.CurrentUser.OpenSubKey(strKeyName, true))
				{
					if (regHKCU != null)
					{
						if (regHKCU.OpenSubKey("14.0", false) != null)
						{
							nOfficeVersion = 14;
						}
						else if (regHKCU.OpenSubKey("12.0", false) != null)
						{
							nOfficeVersion = 12;
						}
						else if (regHKCU.OpenSubKey("11.0", false) != null)
						{
							nOfficeVersion = 11;
						}
					}
				}
			}
			catch (Exception e)
			{
				DBG.ERROR("SetOfficeVersion - " + e.Message);
			}
		}


		/// <summary>
		/// Stores landing-page URLs under HKEY_USERS\.DEFAULT plus the configured registry base.
		/// updateURL is written only while uninstallURL is empty, and uninstallURL only while it is
		/// empty, so both are written on the first run and neither afterwards. A missing key is
		/// skipped; access errors are logged.
		/// </summary>
		private void SetRegistry()
		{
			string strKeyName = ConfigurationManager.AppSettings["Gartelix.RegistryBase"];

			strKeyName = ".DEFAULT\\" + strKeyName;

			try
			{
				using (RegistryKey regHKCU = Registry.Users.OpenSubKey(strKeyName, true))
				{
					if (regHKCU != null)
					{
						string appURL = string.Empty;
						string uninstallURL = (string)regHKCU.GetValue("uninstallURL", string.Empty);
						if (string.IsNullOrEmpty(uninstallURL))
						{
							//get the update URL string and set
							appURL = Landing.LandingURL(Landing.PageType.AppUpdate);
							regHKCU.SetValue("updateURL", appURL);
							DBG.INFO("updateURL = " + appURL);
						}

						string rURL = (string)regHKCU.GetValue("uninstallURL");
						if (string.IsNullOrEmpty(rURL))
						{
							//get the uninstall URL string and set
							appURL = Landing.LandingURL(Landing.PageType.AppUnInstall);
							regHKCU.SetValue("uninstallURL", appURL);
							DBG.INFO("uninstallURL = " + appURL);
						}

						regHKCU.Close();
					}
				}
			}
			catch (Exception e)
			{
				DBG.ERROR("SetRegistry - " + e.Message + " " + strKeyName);
			}
			
		}

		// match the file configuration with the manager's configuration
	
		private void LoadSettings()
		{
			mBackOffInterval = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Behavior, "BackOff", "WaitIntervalSeconds", 10);
			LoadProcessingRulesManager();
		}

		private void LoadProcessingRulesManager()
		{
			// The rules path must be set before LoadRules, which reads from it.
			ProcessingRulesManager.PathToRules = ConfigManager.Instance.AppDataPath("Data\\BackupRules.xml");
			ProcessingRulesManager.Instance.LoadRules();
		}

		private void InitializeDesktopAlerts()
		{
			mShowDesktopAlertsMenuItem.Checked = Convert.ToBoolean(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Behavior", "ShowDesktopAlerts", bool.TrueString));
		}

		/// <summary>
		/// Invoke waits for the UI thread to apply the tray text.
		/// </summary>
		private void UpdateLastSyncTimeInTrayIcon(string msg)
		{
			Invoke(new MethodInvoker(delegate
					{
						this.DocListNotifyIconEx.Text = msg;
					}));
		}

		#endregion misc

		/// <summary>
		/// Creates the main form on first use, passing this shell, and shows it unless silent;
		/// later calls only show it.
		/// </summary>
		public void ShowSyncMonitor(bool isSilent)
		{
			if (mGartelixMain == null)
			{
				mGartelixMain = new MainFormEx(this);
				ShowGartelixMain(isSilent);
				return;
			}
			ShowGartelixMain(isSilent);
		}

		/// <summary>
		/// Restores a minimized window and shows any server errors that queued up while it was
		/// hidden.
		/// </summary>
		public void ShowGartelixMain(bool isSilent)
		{
			if (mGartelixMain == null)
				return;

			if (!isSilent)
			{
				mGartelixMain.Activate();
				mGartelixMain.Show();

				if (mGartelixMain.WindowState == FormWindowState.Minimized)
					mGartelixMain.WindowState = FormWindowState.Normal;
				if (mServerErrorForm != null && !mServerErrorForm.Visible && mServerErrorForm.HasPendingErrros)
				{
					mServerErrorForm.Activate();
					mServerErrorForm.Show();
				}
			}
		}

		/// <summary>
		/// Runs the engine's verify of all message sinks under this shell's UI culture. Failures go
		/// to the console only, and the finally sets mbRunInitVerify so the idle-wait thread stops.
		/// </summary>
		public void DoVerifySyncJobs()
		{			
			Thread.CurrentThread.CurrentUICulture = mCultureInfo;

			try
			{
				AutoShareShell.Instance.Facade.GetEngineController().VerifyAllMessageSinks();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			finally
			{
				mbRunInitVerify = true;
			}
		}

		private void InitializeRemoting()
		{
			if (!DesignMode)
			{
				try
				{
					if (mFSStoreSyncProxyRegistrar != null)
					{
						mFSStoreSyncProxyRegistrar.Dispose();
						mFSStoreSyncProxyRegistrar = null;
					}

					mFSStoreSyncProxyRegistrar = new FSStoreSyncProxyRegistrar();
				}
				catch (System.Net.Sockets.SocketException e)
				{
					DBG.ERROR("### AutoShareMonitorShell::InitializeRemoting() - Unable to register FSStore Proxy (port in use): " + e.ToString());
					// Race condition occurs if we try to start this app before the service is ready.
					// So log it, but don't die. The sync engine won't run, but you'll get a dialog box explaining the situation.
				}
			}
		}

		/// <summary>
		/// Registered names give the same IDs in every process, so another instance can post them.
		/// ChangeWindowMessageFilter with 1 (add) lets them through from lower-integrity senders; a
		/// failure there, as on systems without the function, is ignored.
		/// </summary>
		private void RegisterQuitMessage()
		{
			sQuitGartelixMessage = User32.RegisterWindowMessage("QuitMiviTec");
			sOpenGartelixMessage = User32.RegisterWindowMessage("OpenMiviTec");
			try
			{
				User32.ChangeWindowMessageFilter(sOpenGartelixMessage, 1);
				User32.ChangeWindowMessageFilter(sQuitGartelixMessage, 1);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Attaches the watcher to this form's window handle once, which creates the handle if
		/// needed; device messages arrive through it from then on.
		/// </summary>
		private void SetDeviceHandle()
		{
			if (mDeviceWatcher == null)
			{
				mDeviceWatcher = new DeviceEventWatcher();
				mDeviceWatcher.Notify += new DeviceEventHandler(mDeviceWatcher_Notify);
				mDeviceWatcher.AssignHandle(Handle);
			}
		}

		/// <summary>
		/// Example: an arrival on drive E logs "Drive E: inserted", and any other event logs
		/// "ejected". The event is then passed to the facade.
		/// </summary>
		private void mDeviceWatcher_Notify(object o, DeviceEventArgs a)
		{
			string s = string.Format(@"Drive {0}: {1}", a.DriveLetter, (int)a.Event == (int)DeviceEvent.Arrival ? "inserted" : "ejected");
			DBG.VERBOSE(s);

			AutoShareShell.Instance.Facade.HandleDeviceEvent(a);
		}

		/// <summary>
		/// Starts the idle-wait thread that later posts DoVerifySyncJobs.
		/// </summary>
		public void DoVerifyInit()
		{
			mVerifyInitThread = new Thread(new ThreadStart(DoInitVerifySyncJobs));
			mVerifyInitThread.Name = "VerifyInitThread";
			mVerifyInitThread.Start();
		}

		private void DoUpdate()
		{
			bool mbUpdate = Convert.ToBoolean(mArgCmd["Update"]);
		}

		private void InstallSystemHooks()
		{
			bool useBackOff = (ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Behavior, "Behavior", "EnableBackOff", bool.FalseString) == bool.TrueString);
		}

		/// <summary>
		/// Checks every 10 seconds until more than 10 seconds have passed since
		/// mLastBackupActivity, then posts one verify and exits. If a verify has already run, the
		/// loop does not start. Exceptions, such as a post before the handle exists, are logged.
		/// </summary>
		private void DoInitVerifySyncJobs()
		{
			try
			{
				while (!mbRunInitVerify)
				{
					DateTime currentTime = System.DateTime.Now;

					TimeSpan checkInterval = currentTime.Subtract(mLastBackupActivity);

					if (checkInterval > mIdleInterval)
					{
						DBG.INFO("Ready to invoke init Verify...");

						this.BeginInvoke(new MethodInvoker(delegate
						{
							DoVerifySyncJobs();
						}

						));

						break;
					}

					DBG.VERBOSE("Not ready to do init verify: " + checkInterval.ToString());

					Thread.Sleep(10 * 1000);
				}
			}
			catch (System.Exception e)
			{
				DBG.VERBOSE("DoInitVerifySyncJobs: " + e.ToString());
			}
		}

		#region send metrics
		#region karmic metric
		/// <summary>
		/// The Enabled setting (default True) gates the thread; only the exact text "False" turns
		/// it off.
		/// </summary>
		private void UpdateMetric()
		{
			string metricEnabled = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Behavior, "MetricUpdate", "Enabled", bool.TrueString);

			if (metricEnabled == bool.FalseString)
			{
				DBG.INFO(string.Format("UpdateMetric is off, ie Enabled=False"));
				return;
			}

			mUpdateMetricThread = new Thread(new ThreadStart(DoUpdateMetric));
			mUpdateMetricThread.Name = "UpdateMetricThread";
			mUpdateMetricThread.Start();
		}

		/// <summary>
		/// Copies the stored metric record, adds the dashboard file count and the login time, sends
		/// it when the database allows, and writes it back either way. When EnableSendMetrics is
		/// not exactly "True", nothing happens.
		/// </summary>
		private void DoUpdateMetric()
		{
			string sendMetricsEnabled = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Behavior, "MetricUpdate", "EnableSendMetrics", bool.TrueString);
			if (sendMetricsEnabled.CompareTo(bool.TrueString) == 0)
			{
				UpdateMetricManager metricMgr = new UpdateMetricManager();

				//get a copy of the data from the database since its advisory lockable
				if (mMetricDB != null)
				{
					MetricInfo mi = mMetricDB.Get_MetricInfo();
					mi.mNumFilesDashboard = mDashboardFileIDList == null ? 0 : mDashboardFileIDList.Count;
					mi.mLastLoginDate = DateTime.Now;
					if (mMetricDB.CanSendMetricData)
						metricMgr.Update(ref mi);
					mMetricDB.Update_MetricInfo(mi);
				}
				mUpdateMetricThread = null;
			}
		}
        #endregion send metrics
		#endregion karmic metric

		#endregion

		#region event handlers and private methods

		// Control and menu handlers

		private void DocListNotifyIconEx_DoubleClick(object sender, System.EventArgs e)
		{
			ShowSyncMonitor(false);
		}

        private void CloseMenuItem_Click(object sender, System.EventArgs e)
        {
                this.Close();
        }

        private void optionsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
        }

		/// <summary>
		/// Closing the shell logs out of the service; errors are only logged, so closing continues.
		/// </summary>
		private void AutoSyncMonitorShell_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				if (GoogleDocsServiceManager.Instance.LoggedIn)
				{
					GoogleDocsServiceManager.Instance.Logout();
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// Keeps a single About instance: it is brought forward when already open, else shown
		/// modally over the main form.
		/// </summary>
		private void showAboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AboutMiviTec aboutGartelix = AboutMiviTec.getInstance();
			if (aboutGartelix.Visible)
			{
				aboutGartelix.Focus();
			}
			else
			{
				aboutGartelix.ShowDialog(mGartelixMain);
			}
		}

		/// <summary>
		/// Quit from the tray: flags the main form for termination, asks for confirmation unless
		/// ShowQuitDialog is off, and exits on Yes. Without a main form, a wrapper for the desktop
		/// window is the owner; it is not a Form, so the owner checks are skipped.
		/// </summary>
		private void closeApplicationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				IWin32Window mainWin = null;

				//we need an owner here that is also a window with properties like modal dialogs
				if (mGartelixMain != null)
				{
					mGartelixMain.TerminateRequested = true;
					mainWin = mGartelixMain;
				}
				else
					mainWin = new WindowWrapper(Win32Util.GetDesktopWindow());

				if (ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "ShowQuitDialog", "True") == "True")
				{
					QuitAppForm quitDialog = new QuitAppForm();
					quitDialog.StartPosition = FormStartPosition.CenterParent;
					if (mainWin != null)
					{
						try
						{
							//center to the owner, even if its invisible
							quitDialog.Owner = mainWin as Form;
							Form owner = quitDialog.Owner;
							if (owner != null)
							{
								if (owner.WindowState == FormWindowState.Minimized)
									quitDialog.StartPosition = FormStartPosition.CenterScreen;
								else
									quitDialog.StartPosition = FormStartPosition.CenterParent;
							}
						}
						catch (Exception ee)
						{
							DBG.ERROR(ee.Message + ee.StackTrace);
						}
					}

					if (quitDialog.ShowDialog(mainWin) == DialogResult.Yes)
						DoExit();		//shut down the UI if the user still says so
				}
				else
					DoExit();
			}

			catch (Exception ex)
			{
				DBG.INFO(ex.ToString());
			}
		}

		/// <summary>
		/// Shuts down in order: cancel the watcher worker, close the main form for good (QuitFlag),
		/// stop the BMU service, abort the status threads, tell GDrive to refresh, then close this
		/// form, whose FormClosing logs out. Errors in the first steps are logged so the next step
		/// still runs.
		/// </summary>
		public void DoExit()
		{
			//this is it!!!
			if (mBackgroundWorker_ProcessWatchedFiles != null && mBackgroundWorker_ProcessWatchedFiles.IsBusy)
				mBackgroundWorker_ProcessWatchedFiles.CancelAsync();

			try
			{
				if (mGartelixMain != null)
				{
					mGartelixMain.QuitFlag = true;
					mGartelixMain.Close();
					mGartelixMain = null;
				}
			}
			catch(Exception e){
				DBG.ERROR(e.ToString());
			}

			try
			{
				if (mBMUService != null)
				{
					mBMUService.DoOnStop();
				}
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}

			try
			{
				TerminateServerStatusThreads();
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}

			RefreshGDrive();

			//quit the main form, removes notify icon
			Close();
		}

		#endregion event handlers and private methods

		#region Server status
		// Offline notify thread
		private void InitializeOfflineNotifyThread()
		{
			// Stops both status threads first, so only the new offline thread runs.
			TerminateServerStatusThreads();

			mOfflineNotifyThread = new Thread(new ThreadStart(OfflineStatusThread));
			mOfflineNotifyThread.Name = "OfflineStatusThread";
			mOfflineNotifyThread.Start();
		}

		// Offline Online
		private void TerminateServerStatusThreads()
		{
			try
			{
				// Aborts a running thread. The thread methods catch ThreadAbortException and call
				// ResetAbort, so they still log their exit. Both fields end up null in every case.
				if (mOnlineNotifyThread != null)
				{
					if (mOnlineNotifyThread.IsAlive || mOnlineNotifyThread.ThreadState == System.Threading.ThreadState.Running)
					{
						mOnlineNotifyThread.Abort();
						mOnlineNotifyThread = null;
					}
				}
				if (mOnlineNotifyThread != null)
				{
					mOnlineNotifyThread = null;
				}

				if (mOfflineNotifyThread != null)
				{
					if (mOfflineNotifyThread.IsAlive || mOfflineNotifyThread.ThreadState == System.Threading.ThreadState.Running)
					{
						mOfflineNotifyThread.Abort();
						mOfflineNotifyThread = null;
					}
				}
				if (mOfflineNotifyThread != null)
				{
					mOfflineNotifyThread = null;
				}
			}
			catch (Exception e)
			{
				DBG.VERBOSE(e.ToString());
			}
		}

		/// <summary>
		/// Every 5 seconds, reads the shared server status and mirrors it in the main form's
		/// indicator. On Offline it pauses the engine unless it is already paused, shows Offline,
		/// starts OnlineStatusThread and ends. Other statuses keep the loop going, and Online
		/// changes nothing here.
		/// </summary>
		private void OfflineStatusThread()
		{
			DBG.INFO("OfflineStatusThread - Enter");

			bool exitThread = false;

			try
			{
				while (!exitThread)
				{
					DBG.VERBOSE("In OfflineStatusThread");

					ConfigManager.ServerStatus serverStatus = ConfigManager.Instance.App_Server_Status;

					if (exitThread == false)
					{
						if (serverStatus == ConfigManager.ServerStatus.Offline)
						{
							// Set first, so the loop ends after this pass without the 5-second
							// sleep.
							exitThread = true;

							IEngineController iec = AutoShareShell.Instance.Facade.GetEngineController();
							if (iec != null)
							{
								if (iec.GetStatus() != EvriMex.StatusCode.Paused)
								{
									AutoShareShell.Instance.Facade.Pause();
								}
							}

							UpdateServerStatus(ConfigManager.ServerStatus.Offline);

							mOnlineNotifyThread = new Thread(new ThreadStart(OnlineStatusThread));
							mOnlineNotifyThread.Name = "OnlineStatusThread";
							mOnlineNotifyThread.Start();
						}
						else if (serverStatus == ConfigManager.ServerStatus.Login_failed)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.Login_failed);
							Application.DoEvents();
						}
						else if (serverStatus == ConfigManager.ServerStatus.LogingIn)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.LogingIn);
							Application.DoEvents();
						}
						else if (serverStatus == ConfigManager.ServerStatus.EchoPassed)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.EchoPassed);
							Application.DoEvents();
						}
						else if (serverStatus == ConfigManager.ServerStatus.EchoFailed)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.EchoFailed);
							Application.DoEvents();
						}
					}
					else
					{
						UpdateServerStatus(ConfigManager.ServerStatus.Online);
						Application.DoEvents();
					}
					if (exitThread == false)
					{
						Thread.Sleep(5000);
					}
				}
			}
			catch (System.Threading.ThreadAbortException e)
			{
				System.Threading.Thread.ResetAbort();
				DBG.VERBOSE(e.ToString());
			}
			catch (Exception e)
			{
				DBG.VERBOSE(e.ToString());
			}
			DBG.INFO("OfflineStatusThread - Exit");
		}

		// Online notify thread
		private void OnlineStatusThread()
		{
			// Echoes the server every 5 seconds. On success it steps the status through EchoPassed
			// and LogingIn to Online, about half a second each, logs in with complete stored
			// credentials, and either does the first attach and verify or resumes the engine. It
			// then asks the UI thread to restart the offline watcher and ends. While the echo
			// fails, the indicator follows the stored status, and any status not listed, Online
			// included, becomes Offline.
			DBG.INFO("OnlineStatusThread - Enter");
			bool exitThread = false;

			try
			{
				while (exitThread == false)
				{
					DBG.VERBOSE("In OnlineStatusThread");

					bool isEchoOk = GoogleDocsServiceManager.Instance.GetEcho();
					if (isEchoOk)
					{
						exitThread = true;

						ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.EchoPassed;
						UpdateServerStatus(ConfigManager.ServerStatus.EchoPassed);

						int delayCount = 0;
						for (delayCount = 0; delayCount < 5; ++delayCount)
						{
							Thread.Sleep(100);
							Application.DoEvents();
						}

						ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.LogingIn;
						UpdateServerStatus(ConfigManager.ServerStatus.LogingIn);
						for (delayCount = 0; delayCount < 5; ++delayCount)
						{
							Thread.Sleep(100);
							Application.DoEvents();
						}

						ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.Online;
						UpdateServerStatus(ConfigManager.ServerStatus.Online);
						Application.DoEvents();

						// Same completeness test as in Load. Without it the status still turns
						// Online, but nothing logs in or attaches.
						if (((ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.GoogleDocs) && (string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) == false) && (string.IsNullOrEmpty(ConfigManager.Instance.Password) == false))
						|| ((ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAuth) && (string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) == false) && (string.IsNullOrEmpty(ConfigManager.Instance.AccessToken) == false) && (string.IsNullOrEmpty(ConfigManager.Instance.AccessTokenSecret) == false)))
						{
							try
							{
								if (GoogleDocsServiceManager.Instance.LoggedIn == false)
								{
									GoogleDocsServiceManager.Instance.Login(string.Empty, string.Empty);
								}

								// The first successful echo after a start that was not initialized
								// does the attach and verify that Load skipped.
								if (ApplicationInitialized == false)
								{
									ApplicationInitialized = true;

									DBG.INFO("OnlineStatusThread - Attach to sync controller");
									AttachToSyncController();

									DoVerifySyncJobs();
								}
								else
								{
									// Later cycles resume the engine that OfflineStatusThread
									// paused.
									AutoShareShell.Instance.Facade.Resume();
								}
							}
							catch (Exception e)
							{
								DBG.ERROR(e.Message);
							}
						}
					}
					else
					{
						if (ConfigManager.Instance.App_Server_Status == ConfigManager.ServerStatus.Login_failed)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.Login_failed);
							Application.DoEvents();
						}
						else if (ConfigManager.Instance.App_Server_Status == ConfigManager.ServerStatus.LogingIn)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.LogingIn);
							Application.DoEvents();
						}
						else if (ConfigManager.Instance.App_Server_Status == ConfigManager.ServerStatus.EchoPassed)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.EchoPassed);
							Application.DoEvents();
						}
						else if (ConfigManager.Instance.App_Server_Status == ConfigManager.ServerStatus.EchoFailed)
						{
							UpdateServerStatus(ConfigManager.ServerStatus.EchoFailed);
							Application.DoEvents();
						}
						else
						{
							ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.Offline;
							UpdateServerStatus(ConfigManager.ServerStatus.Offline);
							Application.DoEvents();
						}
					}
					if (exitThread == false)
					{
						Thread.Sleep(5000);
					}
				}
			// Posted only while this form still has a handle, so no watcher restarts after the
			// shell is gone.
			if (this.IsHandleCreated)
					this.BeginInvoke(new MethodInvoker(delegate
					{
						InitializeOfflineNotifyThread();
					}));
			}
			catch (System.Threading.ThreadAbortException e)
			{
				System.Threading.Thread.ResetAbort();
				DBG.VERBOSE(e.ToString());
			}
			catch (Exception e)
			{
				DBG.VERBOSE(e.ToString());
			}

			DBG.INFO("OnlineStatusThread - Exit");
		}

		private void UpdateServerStatus(ConfigManager.ServerStatus status)
		{
			if (mGartelixMain != null)
			{
				mGartelixMain.UpdateServerStatusIndicator(status);
			}
		}
		#endregion Server Status

		/// <summary>
		/// Opens the main window and decides whether to show the trial dialog. It is shown on the
		/// first open of a silent start, or when LastDisplayTrial (stored ticks) falls on a
		/// different day of the year than today, after a fresh license check. Example: stored ticks
		/// from day 40, opened on day 41, re-check and show.
		/// </summary>
		private void showToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowSyncMonitor(false);
			bool showTrialUserDialog = false;
			string strLastCheck = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "LastDisplayTrial", "");

			if (!string.IsNullOrEmpty(strLastCheck))
			{
				DateTime lastCheck = new DateTime(Int64.Parse(strLastCheck));
				DateTime rightNow = DateTime.Now;

				if (lastCheck.DayOfYear != rightNow.DayOfYear)
				{
					ConnectLicenseManager.Instance.CheckLicense(ConfigManager.Instance.PrimaryEmail);
					showTrialUserDialog = true;
				}
			}
			if (!firstShown || showTrialUserDialog)
			{
				firstShown = true;
				DisplayTrialUserDialog(true);
			}
		}
		#region Subscribe-Share-Functions
		/// <summary>
		/// Queues folder creations and file uploads for the provider instance. For each file that
		/// still exists, the upload copy is made unless UploadPath already exists; non-premium
		/// users get copies only for PDFs, and their other files are skipped without notice. A copy
		/// failure becomes a FileCopyFail conflict. Each queued file gets an outbox row keyed by
		/// GenerateUniqueFileId of the upload file name, then a CreateFile message. Without the
		/// controller nothing happens.
		/// </summary>
		public void OnDragAndDrop(Dictionary<string, CreateFolderInfo> listOfFolders, Dictionary<string, UploadFileInfo> listOfFiles, bool showCongrats, bool isConverted)
		{
			IMessageSinkController controller = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (controller != null)
			{
				string personalPathUploadFiles = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

				if (showCongrats)
				{
					shouldDisplayCongrats = true;
				}

				// process folder drop
				if (listOfFolders != null && listOfFolders.Count > 0)
				{
					try
					{
						foreach (string path in listOfFolders.Keys)
						{
							CreateFolderInfo info = listOfFolders[path];
							GoogleDocsMessageQueueManager.Instance.Generate_CreateFolder_Message(info.FolderName, info.ParentFolderID, info.LocalPath, info.FolderGuid);
						}
					}
					catch (Exception e)
					{
						DBG.ERROR(e.Message);
					}
				}

				if (listOfFiles != null && listOfFiles.Count > 0)
				{
					foreach (string path in listOfFiles.Keys)
					{

						UploadFileInfo info = listOfFiles[path];

						if (File.Exists(info.LocalPath))
						{
							// now make a copy of the actual file since we're done with it except for keeping a copy around for watched files
							// do this also for the "Save As" captured scenario

							bool cleanUploadPath = false;
							// Callers that already copied to UploadPath, such as the ext-uploads
							// handlers, skip this block, including its premium check.
							if (!File.Exists(info.UploadPath))
							{
								try
								{
									// read the file first so Excel workbooks upload without a corrupted file

									FileStream fileStream = new System.IO.FileStream(info.LocalPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
									fileStream.Close();
									//and wait 100 msec for the handles to refresh
									Thread.Sleep(100);

										if (!GoogleDocsMetadataManager.Instance.IsPremiumUser)
										{
											FileInfo fileInfo = new FileInfo(info.LocalPath);
											if (!string.IsNullOrEmpty(fileInfo.Extension)
												&& fileInfo.Extension.ToLower() == ".pdf")
											{
												System.IO.File.Copy(info.LocalPath, info.UploadPath);
											}
											else
											{
												cleanUploadPath = true;
											}
										}
										else
										{
											System.IO.File.Copy(info.LocalPath, info.UploadPath);
										}
								}
								catch (Exception e)
								{
									cleanUploadPath = true;
									DBG.ERROR(e.Message);

									ConflictedFileInfo fi = new ConflictedFileInfo();
									fi.ConflictType = SyncConflictType.FileCopyFail;
									fi.GDocId = System.Guid.NewGuid().ToString();
									fi.LocalFilePath = info.LocalPath;
									fi.DestinationFilePath = info.UploadPath;
									fi.ConflictErrorMessage = e.Message;
									fi.TimeStamp = DateTime.Now;

									HandleConflictedItem(fi);
								}
							}

							if (!cleanUploadPath)
							{
								string shortUploadName = System.IO.Path.GetFileName(info.UploadPath);

								DBG.INFO(string.Format("File [{0}] Copied Successfully", info.LocalPath));
								
								OutBoxFileInfo outBoxFileInfo = new OutBoxFileInfo();
								outBoxFileInfo.FileStatus = SyncConflictType.UploadStarting;
								outBoxFileInfo.ConflictErrorMessage = string.Empty;
								outBoxFileInfo.LocalFilePath = info.LocalPath;
								outBoxFileInfo.DestinationPath = info.UploadPath;
								outBoxFileInfo.FileDisplayName = info.FileDisplayName;
								outBoxFileInfo.TimeStamp = DateTime.Now;
								outBoxFileInfo.IsConvertedFile = isConverted;
								//this is used to uniquely identify entries in the outbox

								outBoxFileInfo.UniqueDocID = GenerateUniqueFileId(shortUploadName);

								HandleOutBoxItem(outBoxFileInfo);
								string uniqueDocID = string.Empty;
								//trigger upload messages
								GoogleDocsMessageQueueManager.Instance.Generate_CreateFile_Message(info.ParentFolderID, info.UploadPath, info.FileName, uniqueDocID, info.UploadDir, isConverted);
							}
						}
						// Pumps UI messages between files so a long drop keeps the window
						// responsive.
						Application.DoEvents();
					}
				}

			}
		}

		/// <summary>
		/// Hashes the primary email plus the URL-decoded, lower-cased file name, keeping the
		/// extension for premium users and dropping it otherwise, and returns the hash in lower
		/// case. Example: 'Plan%20A.DOCX' hashes email + 'plan a.docx' for premium and email +
		/// 'plan a' for others, so for non-premium users 'a.docx' and 'a.pdf' share an id.
		/// </summary>
		public string GenerateUniqueFileId(string filePath)
		{
			bool isPremium = GoogleDocsMetadataManager.Instance.IsPremiumUser;
			string rawDocString = string.Empty;
			if (isPremium)
			{
				rawDocString = ConfigManager.Instance.PrimaryEmail + HttpUtility.UrlDecode(Path.GetFileName(filePath)).ToLower();
			}
			else
			{
				rawDocString = ConfigManager.Instance.PrimaryEmail + HttpUtility.UrlDecode(Path.GetFileNameWithoutExtension(filePath)).ToLower();
			}

			string generatedID = Encryptor.HashFromString(rawDocString).ToLower();
			return generatedID;
		}

		/// <summary>
		/// Maps each existing file to the same name under parentFolder; for example 'C:\x\a.txt'
		/// with 'D:\y' gives 'D:\y\a.txt'. Missing files are left out, and keys already in the
		/// dictionary are overwritten.
		/// </summary>
		private void BuildTweakedPath(string parentFolder, List<string> listOfFiles, ref Dictionary<string, string> tweakedFiles)
		{
			foreach (string filePath in listOfFiles)
			{
				if (File.Exists(filePath))
				{
					string fileName = Path.GetFileName(filePath);
					string tweakedPath = Path.Combine(parentFolder, fileName);
					tweakedFiles[filePath] = tweakedPath;
				}
			}
		}
		#endregion Subscribe-Share-Functions
		/// <summary>
		/// Asks the engine to poll the instance's feed now; with no engine controller nothing
		/// happens.
		/// </summary>
		public void TriggerEngineToStartPolling()
		{
			IEngineController iec = AutoShareShell.Instance.Facade.GetEngineController();
			if (iec != null)
			{
				iec.RssPollingRequest(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			}
		}

		/// <summary>
		/// Asks the engine to reconcile the instance's local disk state; called after each
		/// successful poll.
		/// </summary>
		public void TriggerDiskReconcile()
		{
			IEngineController iec = AutoShareShell.Instance.Facade.GetEngineController();
			if (iec != null)
			{
				iec.DiskReconcileRequest(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			}
		}
		
		/// <summary>
		/// While a quit or logout is in progress, returns an empty QueueStats without asking the
		/// controller.
		/// </summary>
		public DrariFen.EvriMex.QueueStats GetPendingQueueStats()
		{
			IMessageSinkController controller = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (controller != null && mGartelixMain.TerminateRequested == false && mIsLogoutRequested == false)
			{
				return controller.GetPendingQueueStats();
			}
			return new QueueStats();
		}

		/// <summary>
		/// Logs the user out in order: block queue queries, clear the plan pause status and the
		/// stored credentials, optionally stop RSS polling, and detach every controller's events.
		/// Then pause the engine and dispose the BMU service before removing the engine controller,
		/// log out the main form and the service, drop the server-exception subscription, reset
		/// metadata, and mark the download index as updated. Any exception ends the app through
		/// DoExit.
		/// </summary>
		public void PerformLogoutProcess(bool bShouldTriggerRssPolling)
		{
			try
			{
				mIsLogoutRequested = true;

				DBG.INFO("PerformLogoutProcess...");

				SharePlanRegistryInfo.Instance.SetPlanPauseStatus(0, REG_BACKUP_AND_SHARE_INSTANCE_GUID);
				ConfigManager.Instance.Password = string.Empty;
				ConfigManager.Instance.PrimaryEmail = string.Empty;

				if (bShouldTriggerRssPolling)
					AutoShareShell.Instance.Facade.GetEngineController().RssPollingEnabled(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID), false);

				IMessageSinkController[] controller = AutoShareShell.Instance.Facade.GetEngineController().EnumMessageSinkControllers();

				foreach (IMessageSinkController c in controller)
				{
					DetachControllerEvents(c);
				}

				if (mBMUService != null)
				{
					AutoShareShell.Instance.Facade.GetEngineController().Pause();
					mBMUService.DoOnStop();
					mBMUService.Dispose();
					mBMUService = null;

					// Clear controllers - so that only one instance of sync engine starts afresh
					AutoShareShell.Instance.Facade.RemoveEngineController();
				}

				if (mGartelixMain != null)
				{
					mGartelixMain.PerformLogoutProcess();
				}

				if (GoogleDocsServiceManager.Instance.LoggedIn)
				{
					GoogleDocsServiceManager.Instance.Logout();
					GoogleDocsServiceManager.Instance.LoggedIn = false;
				}

				GoogleDocsServiceManager.Instance.OnGDocServerException -= new GDocServerExceptionHandler(Instance_OnGDocServerException);

				GoogleDocsMetadataManager.Instance.ResetData();

				Shell32.FlushMemory();

				ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "DownloadIndexUpdated", bool.TrueString);

				RefreshGDrive();

			}
			catch (Exception e)
			{
				DBG.ERROR(e.StackTrace);
				DoExit();
			}
		}

		/// <summary>
		/// Removes the handlers AddMessageSinkController added, plus the two engine-level ones. -=
		/// with a new delegate works because delegates compare equal on target and method, and
		/// removing a handler that is not attached does nothing.
		/// </summary>
		private void DetachControllerEvents(IMessageSinkController controller)
		{
			AutoShareShell.Instance.Facade.GetEngineController().OnMessageSinkAdded -= mOnMessageSinkAddedDelegate;
			AutoShareShell.Instance.Facade.GetEngineController().OnNotifyGDriveActivity -= mOnNotifyGDriveActivityDelegate;

			controller.OnProcessingFinish -= new ProcessingEventHandler(MessageSinkController_OnProcessingFinish);

			controller.OnProcessingBegin -= new ProcessingEventHandler(MessageSinkController_OnProcessingBegin);

			controller.OnNotifyFileConflicted -= new FileConflictNotifyHandler(controller_OnNotifyFileConflicted);

			controller.OnNotifyFileRevisioned -= new FileRevisionedNotifyHandler(controller_OnNotifyFileRevisioned);

			controller.OnNotifyAclEntriesRetrieved -= new AclEntriesRetrievedNotifyHandler(controller_OnNotifyAclEntriesRetrieved);

			controller.OnNotifyServerPollingStart -= new ProviderEventHandler(controller_OnNotifyServerPollingStart);

			controller.OnNotifyServerPollingComplete -= new ProviderEventHandler(controller_OnNotifyServerPollingComplete);

			controller.OnNotifyFileUpload -= new FileUploadNotifyHandler(controller_OnNotifyFileUpload);

			controller.OnNotifyNewFolderMapArrived -= new NewFolderMapNotifyHandler(controller_OnNotifyNewFolderMapArrived);

			controller.OnNotifyRefreshGDrive -= new RefreshGDriveNotifyHandler(controller_OnNotifyRefreshGDrive);

			controller.OnNotifyGDriveUpload -= new GDriveUploadNotifyHandler(controller_OnNotifyGDriveUpload);

			controller.OnNotifyUser -= new MessageSinkControllerNotifyUserHandler(MessageSinkController_OnNotifyUser);
		}

		#region trial user ui
		/// <summary>
		/// Returns false only for an expired or revoked license, after the dialog, when the user
		/// chose logout or the license is revoked; the main form logs out first. A silent start
		/// returns true without any check unless ignoreSilent is set.
		/// </summary>
		public bool DisplayTrialUserDialog(bool ignoreSilent)
		{
			if (_isSilent && !ignoreSilent)
			{
				return true;
			}

			if (ConnectLicenseManager.Instance.StatusCode == ConnectLicenseManager.Status.expiredUserPeriodOver
				|| ConnectLicenseManager.Instance.StatusCode == ConnectLicenseManager.Status.revokedUser)
			{
				mSplash.Hide();

				TrialUserForm f = new TrialUserForm();
				f.ShowDialog(mGartelixMain);

				if (f.shouldLogout() || ConnectLicenseManager.Instance.StatusCode == ConnectLicenseManager.Status.revokedUser)
				{
					if (mGartelixMain != null)
						mGartelixMain.LogoutNow();
					return false;
				}
			}
			return true;
		}
		#endregion trial user ui

		/// <summary>
		/// Shows a status on the splash, recreating the splash if it was disposed; does nothing
		/// once shouldShowSplash is cleared.
		/// </summary>
		internal void ShowSplashAndMsg(string msg, int current, int total)
		{
			if (!shouldShowSplash)
				return;

			if (mSplash == null || mSplash.IsDisposed)
			{
				mSplash = new SplashScreen();
				mSplash.StartSilent = false;	//build the UI for the first time
			}

			if (!mSplash.Visible)
			{
				mSplash.Start();
			}
			SetSplashScreenStatus(msg, current, total);
		}

		/// <summary>
		/// Marshals to the UI thread when the splash needs it, then stops the splash.
		/// </summary>
		internal void HideSplash()
		{
			if (mSplash.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(delegate
				{
					HideSplash();
				}

				));

			}
			else
				mSplash.Stop();
		}

		internal void SetSplashScreenStatus(string statusText, int currentProgress, int totalProgress)
		{
			mSplash.SetStatus(statusText, currentProgress, totalProgress);
		}
		

		// Auto-Start menu click handler
		private void menuItem3_Click(object sender, EventArgs e)
		{
			DoStartAutomatically();
		}

		/// <summary>
		/// Toggles the menu check and stores the new value in StartAutomatically.
		/// </summary>
		public void DoStartAutomatically()
		{
			mStartAutomaticallyMenuItem.Checked = !mStartAutomaticallyMenuItem.Checked;
			if (mStartAutomaticallyMenuItem.Checked)
				ConfigManager.Instance.StartAutomatically = true;
			else
				ConfigManager.Instance.StartAutomatically = false;
		}

		// Desktop Alerts menu handler
		private void mShowDesktopAlertsMenuItem_Click(object sender, EventArgs e)
		{
			DoShowDesktopAlerts();
		}

		/// <summary>
		/// Flips the check and saves it as "True" or "False", the strings that
		/// ShowConflictNotification and InitializeDesktopAlerts read back.
		/// </summary>
		private void DoShowDesktopAlerts()
		{
			bool newVal = !mShowDesktopAlertsMenuItem.Checked;

			mShowDesktopAlertsMenuItem.Checked = newVal;
			ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Settings, "Behavior", "ShowDesktopAlerts", newVal.ToString());
		}
		
		#region Feedback Action Facade
		/// <summary>
		/// Shows the feedback form modally and submits the report on OK. If showing or submitting
		/// throws, the report is written to a new log file, compressed beside it as '.bzip', and
		/// the user is told where it is.
		/// </summary>
		public void DoSendFeedback()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

			if (mFeedbackForm != null)
			{
				if (mFeedbackForm.WindowState == FormWindowState.Minimized)
					mFeedbackForm.WindowState = FormWindowState.Normal;
				mFeedbackForm.Activate();
				mFeedbackForm.Show();
				return;
			}

			using (mFeedbackForm = new FeedbackForm())
			{
				try
				{
					DialogResult result = mFeedbackForm.ShowDialog(mGartelixMain);

					if (result == DialogResult.OK)
					{
						Cursor.Current = Cursors.WaitCursor;
						ErrorReport report = mFeedbackForm.Report;
						report.Submit();
						Cursor.Current = Cursors.Default;

						MessageBoxEx.ShowDialog(
						mGartelixMain,
						resourcesFormStrings.GetString("MessageBoxCaptionFeedbackThanks.Text"),
						resourcesFormStrings.GetString("MessageBoxTextFeedbackThanks.Text")
						, string.Empty
						, MessageBoxDefaultButton.Button1
						, MessageBoxButtons.OK
						, MessageBoxIcon.Asterisk
						, new Size(370, 180)
						);

					}
				}
				catch (Exception ex)
				{
					DateTime todaysDate = DateTime.Now;
					// Names tried: '<logs>-<year>-<month>-<day>.log', then '.1.log' up to
					// '.99.log'. Month and day are not zero-padded, and when every name exists the
					// '.99' name is reused and overwritten.
					string filename = string.Format("{0}-{1}-{2}-{3}.log", ConfigManager.Instance.AppDataPath("logs"), todaysDate.Year, todaysDate.Month, todaysDate.Day);
					// check to see if the file exists
					if (File.Exists(filename))
					{
						for (int i = 1; i < 100; i++)
						{
							filename = string.Format("{0}-{1}-{2}-{3}.{4}.log", ConfigManager.Instance.AppDataPath("logs"), todaysDate.Year, todaysDate.Month, todaysDate.Day, i);
							if (!File.Exists(filename))
								// found one not existing
								break;
						}
					}

					try
					{
						String path = filename.ToString();
						using (StreamWriter w = File.CreateText(path))
						{
							w.WriteLine("Feedback Error: " + ex.Message);
							w.WriteLine("");
							w.WriteLine(mFeedbackForm.Report.ToString());
							w.Flush();
							w.Close();

							string bzipFilename = string.Empty;
							string bzFile = Kompressor.CompressFile(path);
							try
							{
								bzipFilename = path + ".bzip";
								if (File.Exists(bzipFilename))
									File.Delete(bzipFilename);
								File.Move(bzFile, bzipFilename);
								File.Delete(path);
							}
							catch
							{
							}

							StringBuilder txBuilder = new StringBuilder();
							txBuilder.AppendFormat("We apologize for the inconvenience, but there was a problem contacting the Feedback Server. \nYour feedback is very important to us, so we have saved the contents of your report in a file \nlocated at {0}.  Please email this file to bugs@vendor.example.", bzipFilename, "\n");

							MessageBox.Show(txBuilder.ToString(),
										resourcesFormStrings.GetString("MessageBoxFeedbackProblemCaption.Text"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Warning);

						}
					}
					catch (Exception ex222)
					{
						MessageBox.Show(string.Format(resourcesFormStrings.GetString("MessageBoxLogfileProblem.Text"), ex222.Message),
						resourcesFormStrings.GetString("MessageBoxLogfileProblemCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			// Cleared after the using block has disposed the form, so the next call opens a new
			// one.
			mFeedbackForm = null;
		}

		#endregion Feedback Action Facade

		#region About Action Facade
		/// <summary>
		/// Offers a newer version with a link to its page, or reports the installed version.
		/// Versions print as Major.Minor, plus .Build when it is not 0: 4.2.0 shows "4.2" and 4.2.7
		/// shows "4.2.7". Any error shows the browser-error message.
		/// </summary>
		internal void DoCheckForUpdates()
		{
			try
			{
				UpdateManager updateManager = new UpdateManager();

				if (updateManager.HasUpdates())
				{
					string newVersion;
					UpdateVersionItem uvi = updateManager.UpdateVersion;
					newVersion = string.Format("{0}.{1}", uvi.Version.Major, uvi.Version.Minor);
					if (uvi.Version.Build != 0)
					{
						newVersion += string.Format(".{0}", uvi.Version.Build);
					}

					string message = string.Format(resourcesFormStrings.GetString("NewVersionOfGartelix.Text"), newVersion);

					string title = resourcesFormStrings.GetString("UpdateAvailable.Text");

					UpdateClientMessageBox messageBoxEx = new UpdateClientMessageBox();
					messageBoxEx.Title = title;
					messageBoxEx.MessageText = message;

					DialogResult result;
					if (mGartelixMain != null)
					{
						result = messageBoxEx.ShowDialog(mGartelixMain);
					}
					else
					{
						result = messageBoxEx.ShowDialog();
					}

					if (result == DialogResult.Yes)
					{
						// launch the default browser to the URL
						InternetBrowser.LaunchBrowser(uvi.URL);
					}
				}
				else
				{
					string newVersion = string.Format("{0}.{1}", updateManager.InstalledVersion.Major, updateManager.InstalledVersion.Minor);
					if (updateManager.InstalledVersion.Build != 0)
					{
						newVersion += string.Format(".{0}", updateManager.InstalledVersion.Build);
					}
					string message = "\n" + string.Format(resourcesFormStrings.GetString("NoUpdatesAvail.Text"), newVersion);
					string title = resourcesFormStrings.GetString("NoUpdates.Text");
					
					MessageBoxEx.ShowDialog(
						mGartelixMain,
						title,
						message,
						string.Empty,	//no checkbox
						MessageBoxDefaultButton.Button1,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information,
						new Size(400, 180)
						);
				}
			}
			catch
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxWebBrowserError.Text"), resourcesFormStrings.GetString("Error.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Shows the required-update dialog, topmost and with a Quit button, and opens the update
		/// page on Yes; Load exits after it whatever the answer.
		/// </summary>
		internal void DoDisplayOutOfDate()
		{
			try
			{
				UpdateManager updateManager = new UpdateManager();

				DialogResult result = DialogResult.Cancel;

				if (updateManager.HasUpdates())
				{
					// ok, we have to update - don't let the app progress
					UpdateVersionItem uvi = updateManager.UpdateVersion;

					string message = resourcesFormStrings.GetString("ConnectOutOfDate.Text");

					string title = resourcesFormStrings.GetString("ConnectOutOfDateTitle.Text");

					UpdateClientMessageBox messageBoxEx = new UpdateClientMessageBox();
					messageBoxEx.Title = title;
					messageBoxEx.MessageText = message;
					messageBoxEx.Button2 = "Quit";
					//make this window always on top
					messageBoxEx.TopMost = true;

					if (mGartelixMain != null)
					{
						result = messageBoxEx.ShowDialog(mGartelixMain);
					}
					else
					{
						result = messageBoxEx.ShowDialog();
					}

					if (result == DialogResult.Yes)
					{
						// launch the default browser to the URL
						InternetBrowser.LaunchBrowser(uvi.URL);
					}
				}
				else
				{

					// we should not get here since the server requires a "required" update
					string[] version = System.Windows.Forms.Application.ProductVersion.Split(new char[] { '.' });
					// Only the product's Major.Minor is shown here.
					string newVersion = string.Format("{0}.{1}", version[0], version[1]);
					string message = "\n" + string.Format(resourcesFormStrings.GetString("NoUpdatesAvail.Text"), newVersion);
					string title = resourcesFormStrings.GetString("NoUpdates.Text");

					MessageBoxEx.ShowDialog(
						mGartelixMain,
						title,
						message,
						string.Empty,	//no checkbox
						MessageBoxDefaultButton.Button1,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information,
						new Size(400, 180)
						);
				}
			}
			catch
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxWebBrowserError.Text"), resourcesFormStrings.GetString("Error.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion About Action Facade

		#region Clear Trash
		/// <summary>
		/// Trash and upload-queue commands are forwarded to the instance's controller or provider.
		/// With no controller, each one does nothing or returns false.
		/// </summary>
		public void PerformTrashCleanup()
		{
			IMessageSinkController controller = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if(controller != null)
			{
				
				IProvider provider = controller.GetProvider();
				if(provider != null)
				{
					provider.PerformTrashCleanup();
				}
			}
		}

		public void PerformTrashItemCleanup(ActivityItem activityItem)
		{
			IMessageSinkController controller = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (controller != null)
			{

				IProvider provider = controller.GetProvider();
				if (provider != null)
				{
					provider.PerformTrashItemCleanup(activityItem.GDocId, true);
				}
			}
		}

		public bool PerformClearUploadFile(ActivityItem activityItem)
		{
			bool rc = false;
			IMessageSinkController c = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (c != null)
			{
				if (c.RemoveFileFromUploadQueue(activityItem.OutFileDestinationPath))
					rc = true;
			}
			return rc;
		}

		public bool PerformCancelAllUpload()
		{
			bool rc = false;
			IMessageSinkController c = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (c != null)
			{
				rc = c.CancelAllUpload();
			}
			return rc;
		}

		public bool PerformCancelUploadFile(ActivityItem activityItem)
		{
			bool rc = false;
			IMessageSinkController c = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (c != null)
			{
				if (c.CancelFileFromUpload(activityItem.OutFileDestinationPath))
					rc = true;
			}
			return rc;
		}
		public bool PerformRetryUploadFile(ActivityItem activityItem)
		{
			bool rc = false;
			IMessageSinkController c = AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(new Guid(REG_BACKUP_AND_SHARE_INSTANCE_GUID));
			if (c != null)
			{
				rc = c.RetryFileFromUploadQueue(activityItem.OutFileDestinationPath);
			}
			return rc;
		}

		/// <summary>
		/// For ServerRemoteLocal conflicts, returns false when the local file exists but cannot be
		/// opened for reading, which is how a lock shows. Other conflict types and missing files
		/// return true.
		/// </summary>
		public bool DoServerFileMoveLocalLock(ActivityItem item)
		{
			bool ret = true;
			if (item.ConflictType == SyncConflictType.ServerRemoteLocal)
			{
				FileInfo f = new FileInfo(item.FilePath);
				if (f.Exists)
				{
					try
					{
						FileStream fi = File.OpenRead(item.FilePath);
						fi.Close();
					}
					catch (System.IO.IOException ioex)
					{
						DBG.ERROR(ioex.Message);
						ret = false;
					}
					catch (Exception e)
					{
						DBG.ERROR(e.Message);
						ret = false;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// For ServerRemoteLocalDir conflicts, deletes the local directory tree and returns false
		/// if that fails. Other conflict types return true without touching anything.
		/// </summary>
		public bool DoServerFolderMoveLocalLock(ActivityItem item)
		{
			bool ret = true;
			if (item.ConflictType == SyncConflictType.ServerRemoteLocalDir)
			{
				DirectoryInfo f = new DirectoryInfo(item.FilePath);
				if (f.Exists)
				{
					try
					{
						Directory.Delete(item.FilePath, true);
					}
					catch (System.IO.IOException ioex)
					{
						DBG.ERROR(ioex.Message);
						ret = false;
					}
					catch (Exception e)
					{
						DBG.ERROR(e.Message);
						ret = false;
					}
				}
			}
			return ret;
		}

		#endregion

		/// <summary>
		/// Hourly tick. It re-checks the license and refreshes the main form's status image only
		/// when LastLicenseCheck (stored ticks) is set and falls on another day of the year; with
		/// no stored value there is no check.
		/// </summary>
		private void timerCheckLicense_Tick(object sender, EventArgs e)
		{
			string strLastCheck = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "LastLicenseCheck", "");

			if (!string.IsNullOrEmpty(strLastCheck))
			{
				DateTime lastCheck = new DateTime(Int64.Parse(strLastCheck));
				DateTime rightNow = DateTime.Now;

				if (lastCheck.DayOfYear != rightNow.DayOfYear)
				{
					DBG.INFO("Date has changed since the last check of the license server.  Checking now");
					ConnectLicenseManager.Instance.CheckLicense(ConfigManager.Instance.PrimaryEmail);
					mGartelixMain.SetStatusImage(ConnectLicenseManager.Instance, ConnectLicenseManager.Instance.MessageToolTip, ConnectLicenseManager.Instance.BuyNowURL);
				}
			}
		}
	}
}
