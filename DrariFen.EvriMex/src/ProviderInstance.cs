/*
 * ProviderInstance ties one loaded provider plugin to its per-instance settings, persistent upload
 * and download queues, error database, status HUD and message sink. CreateProviderInstance is the
 * path to build one: it runs the private constructor, loads the provider, opens or recreates each
 * queue under a prefix derived from the instance ID, builds the sink and HUD, then calls Init and
 * Config, and Config sets mInitialized. Work enters through AddToPreInput_UploadQueue and
 * AddToPreInput_DownloadQueue, which stage MessageHolder items in in-memory queues and signal the
 * matching pre-input queue's wait handle. Start launches a polling thread that waits on an event
 * set by DoRSSPolling and, when every download stage is empty and the machine is online, pulls new
 * messages from the provider into the download path. Most members throw ObjectDisposedException
 * after Dispose, and many return zero or false until Config has completed.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.Utility;
using DrariFen.Utility;
using System.Runtime.CompilerServices;
using DrariFen.EvriMex.DataAccess;
using Google.GData.Contacts;
using Google.GData.Client;
using Google.GData.Documents;
using DrariFen.EvriMex.GoogleDocs;
using System.Data;
using System.Globalization;


namespace DrariFen.EvriMex
{
	/// <summary>
	/// Code that links to this class, and any subclass of it, must hold the FullTrust permission
	/// set under code access security; CLSCompliant(false) marks the public surface as not
	/// CLS-compliant.
	/// </summary>
	[CLSCompliant(false)]
    [PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    [PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class ProviderInstance : IDisposable
	{
		#region fields
		/// <summary>
		/// Set only at the very end of Dispose(bool); most members check it first and throw
		/// ObjectDisposedException once it is true.
		/// </summary>
		private bool IsDisposed;
		/// <summary>
		/// Becomes true only at the end of Config(Settings), after the provider and pause state are
		/// configured; it gates the polling loop, PushMetaData, DoMaintenance and the counter
		/// methods.
		/// </summary>
		private bool mInitialized;
		private TimerCallback mRebuildTimerCallBack;
		/// <summary>
		/// Created stopped in the constructor; the NeedsVerification setter and RebuildUpdater arm
		/// it as a one-shot 1000 ms timer while a manifest rebuild or copy is in progress.
		/// </summary>
		private Timer mRebuildTimer;
		/// <summary>
		/// Registered provider name; LoadProvider uses it to look up and load the plugin.
		/// </summary>
		protected string mProviderName;
		protected Guid mID;
		/// <summary>
		/// Display name read from the "User Name" setting, "&lt;unknown&gt;" when absent; used in
		/// log lines and as the polling thread's name prefix.
		/// </summary>
		protected string mProviderFriendlyName;
		protected ProviderInfo mProviderInfo;
		protected Settings mSettings;
		/// <summary>
		/// Each direction has a pre-input, input, output and retry queue; upload pre-input, input
		/// and retry plus download pre-input and input are SQLite files, while both output queues
		/// and the download retry queue are MessageQueueServer objects restored from .bin files.
		/// </summary>
		protected IMessageQueue mInQ_Upload;
		protected IMessageQueue mPreInQ_Upload;
		protected MessageQueueServer mOutQ_Upload;
		protected IMessageQueue mRetryQ_Upload;
		protected IMessageQueue mInQ_Download;
		protected IMessageQueue mPreInQ_Download;
		protected MessageQueueServer mOutQ_Download;
		protected IMessageQueue mRetryQ_Download;
		/// <summary>
		/// Per-instance SQLite store of AutoBackupErrorItem records, opened from the "-errors.db3"
		/// file under the instance prefix.
		/// </summary>
		protected SQLiteFileError mErrorDB;
		/// <summary>
		/// Created in Start and set back to null by Stop and Dispose, so each Start after a Stop
		/// gets a fresh thread.
		/// </summary>
		private Thread mRSSPollingThread;
		/// <summary>
		/// Cached copy of the registry download count; the NewFilesDownload getter refreshes it on
		/// every read.
		/// </summary>
		private int mNewFilesDownloaded;
		/// <summary>
		/// Reset to zero whenever the downloaded count is or becomes zero.
		/// </summary>
		private int mNotifiedOfNewFilesToDownload;
		protected ProviderInstanceHUD mHUD;
		protected MessageSink mSink;
		protected IProvider mProvider;
		private bool mFullVerify;
		/// <summary>
		/// Stored by PauseProvider and the NeedsPauseTimer setter.
		/// </summary>
		private bool bNeedsPauseTimer;
		/// <summary>
		/// Loaded from the "NeedsVerification" instance setting and written back by the
		/// NeedsVerification setter.
		/// </summary>
		private bool mNeedsVerify;
		#endregion fields

		#region constructors
		/// <summary>
		/// Leaves every field at its default; CreateProviderInstance uses the two-argument
		/// constructor instead.
		/// </summary>
		private ProviderInstance()
		{
			
		}

		/// <summary>
		/// Reads only identity and flags from the "Instance" settings section; queues, provider,
		/// sink and HUD are filled in later by CreateProviderInstance.
		/// </summary>
		private ProviderInstance(string providerName, Settings settings)
		{
			mRebuildTimerCallBack = new TimerCallback(RebuildUpdater);
			// With Timeout.Infinite as both due time and period the timer never fires until Change
			// is called on it.
			mRebuildTimer = new Timer(mRebuildTimerCallBack, this, Timeout.Infinite, Timeout.Infinite); 
			
			mProviderName = providerName;
			mSettings = settings;
			mProviderFriendlyName = (string)settings.GetSettingStr("Instance", "User Name", "<unknown>") ;		

			// A missing ID falls back to Guid.Empty; a value that is not a valid GUID string makes
			// the Guid constructor throw FormatException, which escapes CreateProviderInstance.
			mID = new Guid(settings.GetSettingStr("Instance", "ID", Guid.Empty.ToString()));

			// Convert.ToBoolean on a string accepts "True" or "False" in any letter case and
			// throws FormatException for anything else.
			this.mNeedsVerify = Convert.ToBoolean( settings.GetSettingStr("Instance", "NeedsVerification", bool.FalseString ) );

            try
            {
                // Assigning through the property rather than the field also resets the
                // notification counter when needed and writes the count back to
                // SharePlanRegistryInfo; if reading fails, zero is assigned through the same
                // setter.
                NewFilesDownload = SharePlanRegistryInfo.Instance.GetFilesDownloaded(mID.ToString());
            }
            catch
            {
                NewFilesDownload = 0;
            }

		}
		#endregion constructors

		#region public methods	

        /// <summary>
        /// True only while DoRSSPollingWork is between fetching poll messages and finishing queuing
        /// them; every exit from that section clears it.
        /// </summary>
        public bool IsRSSPollingRunning
        {
            get
            {
                return mRSSPollingThreadRunning;
            }
        }

        public bool FullVerify
        {
            get
            {
                return mFullVerify;
            }
            set
            {
                mFullVerify = value;
            }
        }

		public bool Initialized
		{
			get{ return mInitialized;}
		}

        /// <summary>
        /// Has an empty body, so calling it has no effect.
        /// </summary>
        public void DoNotifyFileCreatedOrChanged(Message msg)
        {
           
        }

        /// <summary>
        /// Forwards straight to the loaded provider with no disposed check.
        /// </summary>
        public bool OnlineNow()
        {
            return mProvider.OnlineNow();
        }

		/// <summary>
		/// Counts the message in the provider's totals, wraps it with its label and stages it in
		/// mItemsForPreInQ_Upload under that queue's SyncRoot. The pre-input queue's wait handle is
		/// cast to ManualResetEvent and set while the lock is still held, so the item is already
		/// staged when the handle becomes signaled; a ManualResetEvent stays signaled until
		/// something resets it. A handle of another type would throw InvalidCastException.
		/// </summary>
		public void AddToPreInput_UploadQueue( Message msg, string label )
		{
            DBG.DEBUG_INFO(string.Format("AddToTotalFiles - AddToPreInput_UploadQueue - {0} - {1}", msg.Type.ToString(), msg.Path ));
            mProvider.AddToTotalFiles(msg);
            MessageHolder holder = new MessageHolder(msg, label);

            lock (mItemsForPreInQ_Upload.SyncRoot)
            {
                DBG.INFO("mItemsForPreInQ_Upload:Enqueuing " + msg.Type + " file: " + msg.Path);

                mItemsForPreInQ_Upload.Enqueue(holder);

                ((ManualResetEvent)mPreInQ_Upload.GetWaitHandle()).Set();
            }
		}

		/// <summary>
		/// Download counterpart of AddToPreInput_UploadQueue, used by the manual download handler
		/// and the polling loop; the same lock-then-signal order applies to
		/// mItemsForPreInQ_Download and mPreInQ_Download.
		/// </summary>
		public void AddToPreInput_DownloadQueue( Message msg, string label )
		{
            mProvider.AddToTotalFiles(msg);
            MessageHolder holder = new MessageHolder(msg, label);

            lock (mItemsForPreInQ_Download.SyncRoot)
            {
                DBG.VERBOSE("ProviderInstance::AddToPreInputQueue() - Adding " + msg.Path);

                mItemsForPreInQ_Download.Enqueue(holder);

                ((ManualResetEvent)mPreInQ_Download.GetWaitHandle()).Set();
            }
		}

		/// <summary>
		/// Only the setter checks for disposal; the getter still returns the last value afterwards.
		/// </summary>
		public bool NeedsPauseTimer
		{
			get
			{
				return bNeedsPauseTimer;
			}
			set
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				bNeedsPauseTimer = value;
			}
		}

		public bool NeedsVerification
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				
				return mNeedsVerify; 
			}
			set
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");

                // Asking for verification during a manifest rebuild leaves the flag unchanged and
                // arms the rebuild timer for one shot in 1000 ms; RebuildUpdater then keeps
                // re-arming until neither rebuilding nor copying is in progress and only then sets
                // the flag to true. Before Config has run, IsRebuildingManifest returns false, so
                // this branch is never taken.
                if (value && this.IsRebuildingManifest())
                {
                    DBG.INFO("ProviderInstance::NeedsVerification - Currently rebuilding manifest, delay verification until rebuilding is done"); 
                    mRebuildTimer.Change(1000, Timeout.Infinite);
                    return;
                }


				// The in-memory flag changes first; it is persisted only when the settings XML
				// file exists on disk.
				mNeedsVerify = value;
				try
				{
                    DBG.INFO("ProviderInstance::NeedsVerification = " + mNeedsVerify + " for " + this.Name );
					if(File.Exists(this.PathToSettings))
					{    
                        // Persisted through InstanceManager keyed by the instance ID string, not
                        // through mSettings, so the in-memory Settings object is not touched here.
                        InstanceManager.Instance.SaveSettingStr(this.ID.ToString() ,"Instance", "NeedsVerification", value.ToString());
						
                        // When a scheduled instance finishes verification (flag set to false), the
                        // current local time is recorded as LastScanTime using the invariant "G"
                        // format, month/day/year followed by 24-hour time with seconds, so it
                        // parses the same on any locale.
                        if (HUD.IsScheduled() && !mNeedsVerify)
                        {
                            string time = DateTime.Now.ToString ( "G", CultureInfo.InvariantCulture );
                            InstanceManager.Instance.SaveSettingStr(this.ID.ToString(), "Instance", "LastScanTime", time);
                            DBG.INFO("ProviderInstance::NeedsVerification - Saved last scan time for scheduled backup " + this.Name + ", time is now");
                        }
					}
                }
				catch(Exception e)
				{
					// Failures while persisting are logged and swallowed; the in-memory flag keeps
					// the new value.
					DBG.ERROR("ProviderInstance::NeedsVerification - " + e.ToString() );
				}
			}
		}

		public string ProviderType
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mProviderName;
			}
		}

		public ProviderInfo ProviderInfo
		{
			get
			{
				return mProviderInfo;
			}
		}

		public string Name
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mProviderFriendlyName; 
			}
		}

		public Guid ID
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mID ;
			}
		}

		/// <summary>
		/// Each queue getter throws after disposal; the instances returned are the same objects
		/// handed to the message sink in CreateProviderInstance.
		/// </summary>
		public IMessageQueue InputQueue_Upload
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mInQ_Upload;
			}
		}

		public IMessageQueue PreInputQueue_Upload
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mPreInQ_Upload;
			}
		}

		public IMessageQueue OutputQueue_Upload
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mOutQ_Upload;
			}
		}

		public IMessageQueue RetryQueue_Upload
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mRetryQ_Upload;
			}
		}

		public IMessageQueue InputQueue_Download
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mInQ_Download;
			}
		}

		public IMessageQueue PreInputQueue_Download
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mPreInQ_Download;
			}
		}

		public IMessageQueue OutputQueue_Download
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mOutQ_Download;
			}
		}

		public IMessageQueue RetryQueue_Download
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");
				return mRetryQ_Download;
			}
		}

        /// <summary>
        /// Exposes the staging queue itself with no disposed check; the add methods mutate it only
        /// under its SyncRoot, so other users need that same lock to avoid racing them.
        /// </summary>
        public Queue ItemsForPreInQ_Upload
        {
            get
            {
                return mItemsForPreInQ_Upload;
            }
        }

        public Queue ItemsForPreInQ_Download
        {
            get
            {
                return mItemsForPreInQ_Download;
            }
        }

		public SQLiteFileError ErrorDB
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");				
				return mErrorDB ;
			}
		}

		/// <summary>
		/// DebuggerHidden keeps the debugger from stepping into or stopping inside this getter.
		/// </summary>
		[DebuggerHidden]
		public ProviderInstanceHUD HUD
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");	
				return mHUD ;
			}
		}

		[DebuggerHidden]
		public MessageSink Sink
		{
			get
			{
                // A null sink is returned without the disposed check; Dispose clears mSink, so
                // after disposal this getter returns null instead of throwing.
                if (mSink == null)
                {
                    return null;
                }
                else
                {
                    if (IsDisposed)
                        throw new ObjectDisposedException("Object Disposed");
                    return mSink;
                }
			}
		}

		public IProvider Provider
		{
			// DebuggerStepThrough makes the debugger step over this getter rather than into it.
			[DebuggerStepThrough]
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");	
				return mProvider;
			}
		}

		public string PathToSettings
		{
			get
			{
				if (IsDisposed)
					throw new ObjectDisposedException("Object Disposed");					
				// NeedsVerification checks that this file exists before saving the flag.
				return mSettings.XMLFileName;
			}
		}

        /// <summary>
        /// Plain counter with no disposed check; NewFilesDownload zeroes it whenever the download
        /// count is zero.
        /// </summary>
        public int NotifiedOfNewFilesToDownload
        {
            get
            {
                return mNotifiedOfNewFilesToDownload;
            }
            set
            {
                mNotifiedOfNewFilesToDownload = value;
            }
        }

        public int NewFilesDownload
        {
            get
            {
                // Re-reads the registry on every access rather than trusting the cached field, and
                // clears the notification counter when the stored count is zero.
                mNewFilesDownloaded = SharePlanRegistryInfo.Instance.GetFilesDownloaded(this.mID.ToString());
                if (mNewFilesDownloaded == 0)
                {
                    mNotifiedOfNewFilesToDownload = 0;
                }
                return mNewFilesDownloaded;
            }
            set
            {
                // The notification counter is reset when either the previous cached count or the
                // new value is zero. Example: cached 0, set to 5, counter reset then cache becomes
                // 5; cached 5, set to 3, counter kept and cache becomes 3; cached 5, set to 0,
                // counter reset.
                if(mNewFilesDownloaded == 0 || value ==0)
                {
                    mNotifiedOfNewFilesToDownload = 0;
                }

                mNewFilesDownloaded = value;
                SharePlanRegistryInfo.Instance.SetFilesDownloaded(mNewFilesDownloaded, this.mID.ToString());
            }
        }

		/// <summary>
		/// Builds a ready instance in a fixed order: constructor, LoadProvider, the eight queues,
		/// error database, sink, HUD, then Init and Config. The provider must be loaded before Init
		/// and Config because both call it, and the HUD must exist before Config because Config
		/// calls HUD.SetScheduled and may call PauseProvider, which stops the HUD.
		/// </summary>
		public static ProviderInstance CreateProviderInstance(string providerName, Settings settings)
		{
            ProviderInstance instance;
            string userName = (string)settings.GetSettingStr("Instance", "User Name", "<unknown>");
            DBG.INFO("Entering CreateProviderInstance for: " + userName);

			try
			{
                DBG.VERBOSE("Creating new ProviderInstance object...");
                instance = new ProviderInstance(providerName, settings);
                DBG.VERBOSE("New ProviderInstance object created.");

                DBG.VERBOSE("Calling LoadProvider...");
                instance.LoadProvider();
                DBG.VERBOSE("LoadProvider exited.");

				// Every per-instance file shares this prefix, AppDataPath("") + "\instances\" +
				// the upper-cased ID, then "\" and the upper-cased ID again; for an ID written as
				// ABC this gives "...\instances\ABC\ABC", and each queue appends a suffix such as
				// "-inq-upload.db3". Dispose rebuilds the same prefix to save the upload output
				// queue.
				string prefix = ConfigManager.Instance.AppDataPath("") + "\\instances\\" + instance.ID.ToString().ToUpper() + "\\" + instance.ID.ToString().ToUpper();

				// On a freshly constructed instance none of the queue fields is set yet, so each
				// SQLite queue is opened here.
				if ( instance.mInQ_Upload == null)
				{
                    DBG.VERBOSE( userName + ": Creating inQ...");
					string fileName = prefix + "-inq-upload.db3";
                    try
                    {
                        instance.mInQ_Upload = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": inQ created");
                    }
                    catch (Finisar.SQLite.SQLiteException SQLEx)
                    {
                        DBG.ERROR("ProviderInstance::CreateProviderInstance() - Unable to create message queue (inQ):" + fileName);
                        DBG.ERROR(SQLEx.ToString());
                        //we delete the file and retry, not much to do at this point
                        File.Delete(fileName);
                        DBG.VERBOSE(userName + ": Re-creating inQ...");
                        instance.mInQ_Upload = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": inQ re-created");
                    }
				}

				if ( instance.mPreInQ_Upload == null)
				{
                    DBG.VERBOSE(userName + ": Creating preInQ...");
					string fileName = prefix + "-preinq-upload.db3";
                    try
                    {
                        instance.mPreInQ_Upload = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": preInQ created");
                    }
                    catch (Finisar.SQLite.SQLiteException SQLEx)
                    {
                        DBG.ERROR("ProviderInstance::CreateProviderInstance() - Unable to create message queue (preInQ): " + fileName);
                        DBG.ERROR(SQLEx.ToString());
                        //we delete the file and retry, not much to do at this point
                        File.Delete(fileName);
                        DBG.VERBOSE(userName + ": Re-creating preInQ...");
                        instance.mPreInQ_Upload = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": preInQ re-created");
                    }
				}

                DBG.VERBOSE(userName + ": Creating outQ...");
                // Restores the upload output queue from the .bin file that Dispose writes; when
                // that yields null, a new empty server capped at 500 elements is used.
                instance.mOutQ_Upload = MessageQueueServer.DeserializeMessageQueue(  prefix + "-outq-upload.bin" );
				if ( instance.mOutQ_Upload == null)
				{
					instance.mOutQ_Upload = new MessageQueueServer();
					instance.mOutQ_Upload.MaxElements = 500;
				}
                DBG.INFO(userName + ": outQ created");

				if ( instance.mRetryQ_Upload == null)
				{
                    DBG.VERBOSE(userName + ": Creating retryQ...");
					string fileName = prefix + "-retryq-upload.db3";
                    try
                    {
                        instance.mRetryQ_Upload = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": retryQ created");
                    }
                    catch (Finisar.SQLite.SQLiteException SQLEx)
                    {
                        DBG.ERROR("ProviderInstance::CreateProviderInstance() - Unable to create message queue (retryQ): " + fileName);
                        DBG.ERROR(SQLEx.ToString());
                        //we delete the file and retry, not much to do at this point
                        File.Delete(fileName);
                        DBG.VERBOSE(userName + ": Re-creating retryQ...");
                        instance.mRetryQ_Upload = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": retryQ re-created");
                    }
				}

				if ( instance.mInQ_Download == null)
				{
                    DBG.VERBOSE(userName + ": Creating inQ...");
					string fileName = prefix + "-inq-download.db3";
                    try
                    {
                        instance.mInQ_Download = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": inQ created");
                    }
                    catch (Finisar.SQLite.SQLiteException SQLEx)
                    {
                        DBG.ERROR("ProviderInstance::CreateProviderInstance() - Unable to create message queue (inQ):" + fileName);
                        DBG.ERROR(SQLEx.ToString());

                        //we delete the file and retry, not much to do at this point
                        File.Delete(fileName);
                        DBG.VERBOSE(userName + ": Re-creating inQ...");
                        instance.mInQ_Download = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": inQ re-created");
                    }
				}

				if ( instance.mPreInQ_Download == null)
				{
                    DBG.VERBOSE(userName + ": Creating preInQ...");
					string fileName = prefix + "-preinq-download.db3";
                    try
                    {
                        instance.mPreInQ_Download = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": preInQ created");
                    }
                    catch (Finisar.SQLite.SQLiteException SQLEx)
                    {
                        DBG.ERROR("ProviderInstance::CreateProviderInstance() - Unable to create message queue (preInQ): " + fileName);
                        DBG.ERROR(SQLEx.ToString());
                        //we delete the file and retry, not much to do at this point
                        File.Delete(fileName);
                        DBG.VERBOSE(userName + ": Re-creating preInQ...");
                        instance.mPreInQ_Download = new SQLiteMessageQueue(fileName);
                        DBG.INFO(userName + ": preInQ re-created");
                    }
				}

                DBG.VERBOSE(userName + ": Creating outQ...");
				instance.mOutQ_Download = MessageQueueServer.DeserializeMessageQueue(  prefix + "-outq-download.bin" );
				if ( instance.mOutQ_Download == null)
				{
					instance.mOutQ_Download = new MessageQueueServer();
					instance.mOutQ_Download.MaxElements = 500;
				}
                DBG.INFO(userName + ": outQ created");

                DBG.VERBOSE(userName + ": Creating retryQ...");
                // The download retry queue is restored from its own .bin file; the fallback here
                // is a SingletonMessageQueueServer with no MaxElements set.
                instance.mRetryQ_Download = MessageQueueServer.DeserializeMessageQueue( prefix + "-rq-download.bin" );
                if ( instance.mRetryQ_Download == null)
                {
                    instance.mRetryQ_Download = new SingletonMessageQueueServer();
                }
                DBG.INFO(userName + ": retryQ created");

                DBG.VERBOSE(userName + ": Creating ErrorDB...");
                // Unlike the queues, the error database has no delete-and-retry path, so a failure
                // here aborts creation.
                instance.mErrorDB =  new SQLiteFileError( prefix + "-errors.db3");
                DBG.INFO(userName + ": ErrorDB created");

                DBG.VERBOSE(userName + ": Creating message sink...");
                // The sink receives the "Backup" kind, the instance, and the queues in the order
                // input, output, retry, pre-input, first for upload and then for download.
                instance.mSink = MessageSinkFactory.Create("Backup", instance,
                    instance.mInQ_Upload, instance.mOutQ_Upload, instance.mRetryQ_Upload, instance.mPreInQ_Upload,
                    instance.mInQ_Download, instance.mOutQ_Download, instance.mRetryQ_Download, instance.mPreInQ_Download );
                DBG.VERBOSE(userName + ": Message sink created.");

                DBG.VERBOSE(userName + ": Creating instance HUD...");
                instance.mHUD = new ProviderInstanceHUD(instance);
                DBG.VERBOSE(userName + ": Instance HUD created.");

                // A UserInterventionRequiredException that wraps a PasswordException is not fatal:
                // a store-password task is added to the HUD and the instance is still returned,
                // but because Config did not finish, mInitialized stays false. Any other
                // intervention exception is rethrown.
                try
                {
                    DBG.VERBOSE(userName + ": Initializing instance...");
                    instance.Init();
                    DBG.INFO(userName + ": Instance initialized");	

                    DBG.VERBOSE(userName + ": Configuring instance...");
                    instance.Config(settings);
                    DBG.INFO(userName + ": Instance configured");
                }
                catch (UserInterventionRequiredException uiEx)
                {
                    DBG.ERROR( "ProviderInstance::CreateProviderInstance() - InitializationConfig failed: " + uiEx.ToString());
                    if (uiEx.InnerException is PasswordException)
                    {
                        instance.HUD.AddUserInterventionTask( new StorePasswordUserInterventionTask(uiEx.InnerException, null));
                    }
                    else
                    {
                        throw;
                    }
                }
				
                DBG.INFO("Leaving CreateProviderInstance for: " + userName);
			}
			catch(Exception e)
			{
				// Any failure is logged with the provider name and rethrown unchanged.
				DBG.ERROR( "ProviderInstance::CreateProviderInstance() - Error creating provider instance: providerName = " + providerName  + ", " + e.ToString());
				throw;
			}
			return instance;
		}
		#endregion public methods
		#region public persistance methods
		/// <summary>
		/// Returns the section as rows of name and value pairs from the current Settings.
		/// </summary>
		public string[,] GetSettingsAll(string sectionName)
		{
			return mSettings.GetSettingAll(sectionName);
		}
		/// <summary>
		/// Flattens four settings sections into one Hashtable in the order ProviderSettings,
		/// Filter, PhotoFilter, VideoFilter, so a key present in several sections keeps the value
		/// from the last one; for example a key in both Filter and VideoFilter ends with the
		/// VideoFilter value. "Job Name" is written last and overrides any same-named key.
		/// </summary>
		public void Config(Settings settings)
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			mSettings = settings;

			Hashtable hash = new Hashtable();
			string [,] providerSettings = settings.GetSettingAll("ProviderSettings");
			if(providerSettings != null)
			{
				// Column 0 of each row is the setting name and column 1 its value; a missing
				// section comes back null and is skipped.
				for (int i = 0; i < providerSettings.GetLength(0); i++)
				{
					hash[providerSettings[i,0]] = providerSettings[i,1];
				}
			}
			// filters
			string [,] filterSettings = settings.GetSettingAll("Filter");
			if(filterSettings != null)
			{    
				for (int i = 0; i < filterSettings.GetLength(0); i++)
				{
					hash[filterSettings[i,0]] = filterSettings[i,1];
				}
			}

            // photo filters
            string[,] photoFilterSettings = settings.GetSettingAll("PhotoFilter");
            if (photoFilterSettings != null)
            {
                for (int i = 0; i < photoFilterSettings.GetLength(0); i++)
                {
                    hash[photoFilterSettings[i, 0]] = photoFilterSettings[i, 1];
                }
            }

            // video filters
            string[,] videoFilterSettings = settings.GetSettingAll("VideoFilter");
            if (videoFilterSettings != null)
            {
                for (int i = 0; i < videoFilterSettings.GetLength(0); i++)
                {
                    hash[videoFilterSettings[i, 0]] = videoFilterSettings[i, 1];
                }
            }

            hash["Job Name"] = (string)settings.GetSettingStr("Instance", "User Name", "<unknown>");
            DBG.VERBOSE("ProviderInstance::Config() - configuring provider for plan: " + hash["Job Name"]);
			mProvider.Config(hash);
            DBG.INFO("ProviderInstance::Config() - provider configured for plan: " + hash["Job Name"]);
            //Schedule Info
            string productLevel = DrariFen.Utility.ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Machine, "ProductInfo", "ProductLevel", "0");
            // The machine-wide product level is compared with this fixed GUID string; on a match,
            // scheduling and pause index come from the instance settings, otherwise the pause
            // state comes from SharePlanRegistryInfo.
            if (productLevel == "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                bool scheduled = Convert.ToBoolean( settings.GetSettingStr("Instance", "ScheduledBackup", bool.FalseString ) );
                DBG.INFO("ProviderInstance::Config() - Scheduled backup = " + scheduled.ToString() + " for " + this.Name);
                this.HUD.SetScheduled(scheduled);

                int pauseIndex = settings.GetSettingInt("Instance", "PauseIndex", 0);
                // Any positive PauseIndex pauses the instance at startup; zero or a negative value
                // leaves it running.
                if (pauseIndex > 0)
                {
                    this.PauseProvider(true);
                }
            }
            else
            {
                if (Convert.ToBoolean(SharePlanRegistryInfo.Instance.GetPlanPauseStatus(this.mID.ToString())))
                {
                    this.PauseProvider(true);
                }
            }
			
			// Reached only if provider configuration and the pause steps did not throw.
			mInitialized = true;
		}

        /// <summary>
        /// Stops the HUD with a wait of -1, marks it paused, clears the initializing flag and
        /// stores the pause-timer flag; the parameter shadows the field of the same name, which is
        /// why the assignment uses this.
        /// </summary>
        public void PauseProvider(bool bNeedsPauseTimer)
        {
            DBG.INFO("ProviderInstance::PauseProvider() - Pausing backup - " + this.Name);
            this.HUD.Stop(-1);
            this.HUD.SetPaused(true);			
            this.mIsInitializing = false;
            this.bNeedsPauseTimer = bNeedsPauseTimer;
        }
		/// <summary>
		/// Stores the bytes under a case-insensitive name, replacing any earlier entry with the
		/// same name; PushMetaData later forwards pending entries to the provider. The
		/// DoMaintenance call throws NotReadyException before Config has run, after the data has
		/// already been stored.
		/// </summary>
		public void StoreMetaData(string name, byte [] data)
		{
			lock (mPendingMetaData.SyncRoot)
			{
				mPendingMetaData[name] = data;
			}

			this.DoMaintenance();			
		}

        /// <summary>
        /// The message path becomes the error description and msg.Result, cast to long, the numeric
        /// ID; the timestamp is local time.
        /// </summary>
        public void ErrorDBAdd(Message msg, Exception ex)
        {
            AutoBackupErrorItem autoBackupErrorItem = new AutoBackupErrorItem(msg.Path, DateTime.Now, (long)msg.Result, ex);
            mErrorDB.Add(autoBackupErrorItem);
        }

        /// <summary>
        /// Adds an error item with the given detailed message to the error database.
        /// </summary>
        public void ErrorDBAdd(string msgDesc, long msgID, Exception ex)
        {
            AutoBackupErrorItem autoBackupErrorItem = new AutoBackupErrorItem(msgDesc, DateTime.Now, msgID, ex);
            mErrorDB.Add(autoBackupErrorItem);
        }

        /// <summary>
        /// Removes entries by the description they were added with.
        /// </summary>
        public void ErrorDBRemove(string msgDesc)
        {
            mErrorDB.Remove(msgDesc);
        }

        /// <summary>
        /// Removes entries by the numeric ID they were added with.
        /// </summary>
        public void ErrorDBRemove(long msgID)
        {
            mErrorDB.Remove(msgID);
        }

		public void ClearErrorDB()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");

            DBG.INFO("ProviderInstance::ClearErrorDB() - Clearing error log for " + this.Name);
			// Purge empties the whole error database for this instance.
			mErrorDB.Purge();
		}
        /// <summary>
        /// Purges upload work only; the download queues and the in-memory staging queues are left
        /// alone.
        /// </summary>
        public void ClearAllWork()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            DBG.INFO("ProviderInstance::ClearAllWork() - Clearing All pending work for " + this.Name);
            // Scheduled instances keep their pre-input and input upload queues; the retry queue is
            // purged in both cases.
            if (!this.HUD.IsScheduled())
            {
                if (mPreInQ_Upload != null)
                    mPreInQ_Upload.Purge();

                if (mInQ_Upload != null)
                    mInQ_Upload.Purge();
            }
            else
            {
                DBG.INFO("ProviderInstance::ClearAllWork() - Keeping PreInQ with Rename and Delete messages for scheduled backup - " + this.Name);
            }
            if (mRetryQ_Upload != null)
                mRetryQ_Upload.Purge();
        }

		public ulong CalculatePendingRequiredSpace()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");

			// Counts only the input upload queue; staged, pre-input and retry items are not
			// included.
			return mInQ_Upload.GetBytes();
		}

		/// <summary>
		/// Starts the provider first; the polling thread runs only when the product type is not
		/// "Send".
		/// </summary>
		public void Start()
		{
			mProvider.Start();
			if (ConfigManager.Instance.ProductType != "Send")
			{
				if (mRSSPollingThread == null)
				{
					mRSSPollingThread = new Thread(new ThreadStart(DoRSSPollingWork));
					if (mRSSPollingThread.Name == null)
					{
						// Thread.Name can be assigned only once; the empty catch swallows the
						// InvalidOperationException a second assignment raises.
						try{
							mRSSPollingThread.Name = this.Name + " RSSPoll";
						}
						catch{}
					}
					mRSSPollingThread.Priority = ThreadPriority.Normal;
				}
				mRSSPollingThread.Start();
			}
		}

		/// <summary>
		/// Stops the provider and HUD with the same wait time, then aborts the polling thread and
		/// waits up to 2000 ms for it to end. The initializing flag is cleared only when the join
		/// succeeds, and the thread field is cleared either way so a later Start creates a new
		/// thread.
		/// </summary>
		public void Stop(int waitTime)
		{
			mProvider.Stop(waitTime);
            this.mHUD.Stop(waitTime);

			if (mRSSPollingThread != null)
			{
                DBG.INFO( "ProviderInstance::Stop() - Attempting to abort RSS Polling thread: " + mRSSPollingThread.Name);
                try
                {
                    mRSSPollingThread.Abort();
                }
                catch (ThreadAbortException) { } //catch and eat thread exception

                DBG.INFO("ProviderInstance::Stop() - Waiting for RSS Polling thread to die: " + mRSSPollingThread.Name);
                if (mRSSPollingThread.Join(2000))
                {
                    DBG.INFO("ProviderInstance::Stop() - RSS Polling thread is dead: " + mRSSPollingThread.Name);
                    mIsInitializing = false;
                }
                else
                {
                    DBG.ERROR("ProviderInstance::Stop() - RSS Polling thread refused to die: " + mRSSPollingThread.Name);
                }

                mRSSPollingThread = null;
			}
		}

		#endregion public persistance methods

		#region private members
		/// <summary>
		/// Non-generic staging queues holding MessageHolder items; access is synchronized by
		/// locking each queue's SyncRoot.
		/// </summary>
		private Queue mItemsForPreInQ_Upload = new Queue( );
        private Queue mItemsForPreInQ_Download = new Queue( );

		/// <summary>
		/// Each Set releases one WaitOne and then resets automatically, so several DoRSSPolling
		/// calls made before the thread waits again result in a single poll.
		/// </summary>
		private AutoResetEvent mDoRSSPollEvent = new AutoResetEvent( false );
		/// <summary>
		/// Starts true and is cleared when the polling thread starts, when PauseProvider runs, or
		/// when Stop joins the thread successfully.
		/// </summary>
		private bool mIsInitializing = true;
		/// <summary>
		/// Case-insensitive keys, so "Meta" and "META" refer to the same pending entry.
		/// </summary>
		private Hashtable mPendingMetaData = CollectionsUtil.CreateCaseInsensitiveHashtable();

		#endregion private members			


		#region protected methods 
		protected void LoadProvider()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			
			// The registered provider is looked up by name and product type in the "providers"
			// configuration path, then the plugin is loaded from the same path.
			RegisteredProvider registeredProvider = RegisteredProvider.GetRegisteredProvider(ConfigManager.Instance.PathToConfig("providers"),mProviderName,ConfigManager.Instance.ProductType);
            mProvider =  RegisteredProvider.LoadProvider(ConfigManager.Instance.PathToConfig("providers"),registeredProvider);
			// ProviderInfo copies name, type, assembly and ID from the registration; Init later
			// passes it to the provider.
			mProviderInfo = new ProviderInfo();
			mProviderInfo.Name = registeredProvider.Name;
			mProviderInfo.Type = registeredProvider.Type;
			mProviderInfo.Assembly = registeredProvider.Assembly;
			mProviderInfo.TypeId = registeredProvider.Id;
            // Manual download requests raised by the provider are routed into the download staging
            // queue.
            this.mProvider.NotifyManualFileDownloadRequested += new NotifyManualFileDownload(mProvider_NotifyManualFileDownloadRequested);
		}

        private void mProvider_NotifyManualFileDownloadRequested(object sender, object data)
        {
            // Ignores null or non-Message data. The label is path, colon, name, the same format
            // the polling loop uses; for Path "C:\a" and Name "b.txt" it is "C:\a:b.txt".
            if (data != null && data is Message)
            {
                Message msg = (Message)data;
                string sLabel = string.Format("{0}:{1}", msg.Path, msg.Name);
                AddToPreInput_DownloadQueue(msg, sLabel);
            }
        }

		private void PushMetaData()
		{
			// Runs only after Config and when the provider reports ReadyToProcess(true); otherwise
			// entries stay pending.
			if (mInitialized && this.mProvider.ReadyToProcess(true))
			{
				lock (mPendingMetaData.SyncRoot)
				{
					try
					{
						ArrayList items = new ArrayList();
						// convert to a list first to avoid modifying a collection while enumerating
						foreach( DictionaryEntry de in mPendingMetaData )
						{
							// Entries are copied to a list first because removing from a Hashtable
							// while enumerating it throws InvalidOperationException.
							items.Add(de);
						}

						foreach (DictionaryEntry de in items)
						{
							byte [] data = (byte[])de.Value;

							using (MemoryStream memoryStream = new MemoryStream(data))
							{
								this.mProvider.StoreMetaData((string)de.Key, memoryStream);
							}

							// Each entry is removed only after the provider accepted it; an
							// exception stops the loop, leaving that entry and all later ones
							// pending for the next call.
							mPendingMetaData.Remove(de.Key);
						}
					}
					catch (Exception e)
					{
						DBG.ERROR( e.ToString() );
					}
				}
			}
		}

        /// <summary>
        /// This function is called to perform the import file process
        /// It takes a path to the imported files, and their original location
        /// </summary>
        public void PerformFilesImport(Dictionary<string, string> files)
        {
            // Each key is the path of an imported file and its value the original location, kept
            // in AdditionalInfo; every file becomes a Created change typed Import and is staged
            // for upload under its message name.
            foreach (string key in files.Keys)
			{
				string strOrig = files[key];
                ChangeMessage change = new ChangeMessage();
                change.ChangeType = ChangeType.Created;
                change.Path = key;

                ChangeManagerEventArgs changeArgs = new ChangeManagerEventArgs(change);

                Message iMsg = new Message(changeArgs);
                iMsg.AdditionalInfo = strOrig;
                iMsg.Type = MessageQueue.Message.MessageTypes.Import;

                this.AddToPreInput_UploadQueue(iMsg, iMsg.Name);

			}
        
        }

		/// <summary>
		/// This function is called to perform the import file process
		/// It takes a path to the imported file
		/// </summary>
		public void PerformFileImport(string filePath)
		{
            // Single-file variant of PerformFilesImport with no original location attached.
            ChangeMessage change = new ChangeMessage();
            change.ChangeType = ChangeType.Created;
            change.Path = filePath;

            ChangeManagerEventArgs changeArgs = new ChangeManagerEventArgs(change);

            Message iMsg = new Message(changeArgs);
            iMsg.Type = MessageQueue.Message.MessageTypes.Import;

            this.AddToPreInput_UploadQueue(iMsg, iMsg.Name);			
		}        

		public void ResetRssPollEvent()
		{
			// Only signals the polling event; it throws NotReadyException before Config has run.
			DoRSSPolling();
		}

        public void DoDiskReconcile()
        {
            // Reconciles only for premium users: the provider reports local changes, each wrapped
            // in a Message and staged for upload; a null list means nothing to queue.
            if (GoogleDocsMetadataManager.Instance.IsPremiumUser)
            {
                List<ChangeManagerEventArgs> lsChanges = this.mProvider.VerifyLocalFiles();
                if (lsChanges != null)
                {
                    foreach (ChangeManagerEventArgs change in lsChanges)
                    {
                        Message msg2 = new Message(change);
                        AddToPreInput_UploadQueue(msg2, msg2.Name);
                    }
                }
            }
        }

		private bool mRSSPollingThreadRunning = false;
		/// <summary>
		/// Body of the polling thread: reconciles the disk once, then loops waiting for the poll
		/// event. The thread ends when the instance is disposed or not initialized at the next
		/// check, when ShareId is empty, when the provider returns a null message list, or when it
		/// is aborted or interrupted.
		/// </summary>
		private void DoRSSPollingWork()
		{
			try
			{
                string autoShareTask = mSettings.GetSettingStr("ProviderSettings", "AutoShareTask", string.Empty);
                // Startup is over as soon as this thread begins running.
                IsInitializing = false;

                DoDiskReconcile();

				while (!IsDisposed && mInitialized)
				{
					// No timeout: the wait ends only on Set, or on Interrupt or Abort from Dispose
					// or Stop.
					mDoRSSPollEvent.WaitOne(Timeout.Infinite,false);

                    // ShareId is re-read every cycle, so a settings change is picked up; an empty
                    // value ends the thread, and later signals go unanswered until a new thread is
                    // started.
                    string shareId = mSettings.GetSettingStr("ProviderSettings","ShareId",string.Empty);
                    if(shareId == string.Empty)
                    {
                        DBG.WARNING("Unable to poll withtout shareId");
                        return;
                    }

                	// A poll runs only when the staging queue and the pre-input, input and retry
                	// download queues are all empty and the machine is online; otherwise the cycle
                	// is skipped and the provider gets a completion notice with ResultCode.Info.
                	if (mInQ_Download.GetCount() == 0 && 
                        mItemsForPreInQ_Download.Count == 0 &&
                        mPreInQ_Download.GetCount() == 0 && 
						mRetryQ_Download.GetCount() == 0 &&
                        ConfigManager.Instance.IsOnline())
					{
						try
						{
                            ArrayList lsMessages = new ArrayList();

                            DBG.INFO("ProviderInstance::DoRSSPolling() - Beginning Provider RSS Poll on " + this.Name);

                            ProviderEventArgs args1 = new ProviderEventArgs(String.Empty, ResultCode.Success, System.DateTime.Now.ToString("T"));
                            this.mProvider.DoNotifyServerPollingStart(args1);
	
							mRSSPollingThreadRunning = true;
							mHUD.CurrentStatus = StatusCode.Running;
                            // A null list means this plan needs no polling, so status is reset and
                            // the thread ends for good.
                            lsMessages = this.mProvider.GetRSSPollMessages();

                            if (lsMessages == null)
                            {
                                DBG.INFO(string.Format("Not a subscribe plan: {0}. No RSS polling is required.", shareId));
                                mRSSPollingThreadRunning = false;
                                mHUD.CurrentStatus = StatusCode.Idle;
                                return;
                            }
                          

                            if (lsMessages.Count > 0)
                            {
                                // A non-empty result is stored as the new downloaded count, which
                                // also writes it to the registry; an empty result leaves the
                                // previous count.
                                this.NewFilesDownload = lsMessages.Count;
                                DBG.INFO(string.Format("{0} new files from {1}", lsMessages.Count, shareId));
                            }

                            foreach (Message msg in lsMessages)
                            {
                                //need to check Q for a dupe
                                if ((mPreInQ_Download.Find(msg) == -1)
                                    && (mInQ_Download.Find(msg) == -1))
                                {										
                                    AddToPreInput_DownloadQueue(msg, String.Format("{0}:{1}", msg.Path, msg.Name));
                                }
                            }

                            mRSSPollingThreadRunning = false;						
							mHUD.CurrentStatus = StatusCode.Idle;
                            args1 = new ProviderEventArgs(String.Empty, ResultCode.Success, System.DateTime.Now.ToString("T"));
                            this.mProvider.DoNotifyServerPollingComplete(args1);
			
							DBG.INFO("ProviderInstance::DoRSSPolling() - Finished Provider RSS Poll on " + this.Name);
						}
						catch (Exception e)
						{
							// A failed poll is logged and the status reset to Idle without sending
							// a completion notice; the loop then waits for the next signal.
							mRSSPollingThreadRunning = false;
							mHUD.CurrentStatus = StatusCode.Idle;
                            DBG.ERROR("ProviderInstance::DoRSSPolling() - " + e.ToString());
						}
					}
					else
					{
						// RSS Polls cannot run because there are messages in the download queues
                        DBG.INFO("ProviderInstance::DoRSSPollingWork() - This cycle being skipped");
                        ProviderEventArgs args1 = new ProviderEventArgs(String.Empty, ResultCode.Info, System.DateTime.Now.ToString("T"));
                        this.mProvider.DoNotifyServerPollingComplete(args1);
                    }
				}
			}
			catch (ThreadAbortException)
			{
                DBG.INFO("ProviderInstance::DoRSSPolling() - RSS Polling thread being aborted");
                // ResetAbort cancels the automatic rethrow of ThreadAbortException, so the thread
                // ends by returning normally.
                Thread.ResetAbort();  //we are on our way out, so no biggie
			}
			catch (ThreadInterruptedException)
			{
				//don't care...it's just a way to cut the sleep short if waiting
			}
		}

		/// <summary>
		/// Passes the ProviderInfo built in LoadProvider, so LoadProvider must run first.
		/// </summary>
		protected void Init()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			mProvider.Init(mProviderInfo);
		}
		#endregion protected methods

		#region IProvider implementation
		/// <summary>
		/// Forwards the table directly to the provider without the section flattening or the
		/// mInitialized update done by Config(Settings).
		/// </summary>
		public void Config(Hashtable settings)
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			mProvider.Config(settings);
		}


		/// <summary>
		/// Performs only the disposed and readiness checks and does nothing else.
		/// </summary>
		public void DoMaintenance()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			if (!mInitialized)
				throw new NotReadyException();
		}

		public void DoRSSPolling()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			if (!mInitialized)
				throw new NotReadyException();
			// Wakes the polling thread for exactly one cycle; if no thread is waiting, the signal
			// stays set until one does.
			mDoRSSPollEvent.Set();
		}

		/// <summary>
		/// Backup providers are asked first, then sync providers; any other provider type, or an
		/// instance not yet configured, yields 0.
		/// </summary>
		public int GetBackedUpCount()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return 0;

            if (this.mProvider is IBackupProvider)
                return ((IBackupProvider)this.mProvider).GetBackedUpCount();
            else if (this.mProvider is ISyncProvider)
                return ((ISyncProvider)this.mProvider).GetBackedUpCount();
                        
            return 0;
		}

        public int GetBackedUpCount(string path)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return 0;

            // Only backup providers support a per-path count; all other cases yield 0.
            if (this.mProvider is IBackupProvider)
                return ((IBackupProvider)this.mProvider).GetBackedUpCount(path);
            
            return 0;
            
        }

		public bool IsInitializing
		{
			get
			{
				return mIsInitializing;
			}
			set
			{
				mIsInitializing = value;
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread when the rebuild timer fires. While a rebuild or copy is in
		/// progress it re-arms for another 1000 ms; otherwise it disarms the timer and sets
		/// NeedsVerification, whose setter checks for a rebuild again and re-arms if one has just
		/// started.
		/// </summary>
		private void RebuildUpdater(Object stateInfo)
		{
            if (this.IsRebuildingManifest() || this.IsCopyingManifest())
            {
                mRebuildTimer.Change(1000, Timeout.Infinite);
                return;
            }
            mRebuildTimer.Change(Timeout.Infinite, Timeout.Infinite);
            DBG.INFO("ProviderInstance::RebuildUpdater() - Setting verification flag to true");
            this.NeedsVerification = true;
		}
		/// <summary>
		/// False before Config or when the provider is not a backup provider.
		/// </summary>
		public bool IsRebuildingManifest()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return false;

            return (this.mProvider is IBackupProvider && ( (IBackupProvider) this.mProvider).IsRebuildingManifest() );
		}
        /// <summary>
        /// Same checks as IsRebuildingManifest, asking about manifest copying instead.
        /// </summary>
        public bool IsCopyingManifest()
        {
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return false;

            return (this.mProvider is IBackupProvider && ((IBackupProvider)this.mProvider).IsCopyingManifest());
        }


		public int GetFileErrorCount()
		{
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return 0;

			// Counts come from the error database and are 0 until Config has completed.
			return mErrorDB.GetErrorCount();
		}

		public int GetFileWarningCount()
		{
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return 0;

			return mErrorDB.GetWarningCount();
        }

		/// <summary>
		/// Only backup providers report free space; every other case yields 0.
		/// </summary>
		public ulong GetFreeSpace()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return 0;

			if (this.mProvider is IBackupProvider)
				return ((IBackupProvider)this.mProvider).GetFreeSpace();

            return 0;
		}

		public ulong GetUsedSpace()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
            if (!mInitialized)
                return 0;

            // Backup providers are asked first, then sync providers; other types yield 0.
            if (this.mProvider is IBackupProvider)
                return ((IBackupProvider)this.mProvider).GetUsedSpace();
            else if (this.mProvider is ISyncProvider)
                return ((ISyncProvider)this.mProvider).GetUsedSpace();

            return 0;
		}

		public System.IO.Stream GetImageStream()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
			// Returns whatever stream the provider supplies.
			return this.mProvider.GetImageStream();
		}

        public System.IO.Stream GetGrayImageStream()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
            return this.mProvider.GetGrayImageStream();
        }

		/// <summary>
		/// Forwards to the provider with no disposed or readiness check.
		/// </summary>
		public List<GDocsFolder> GetAllGDocsFolders()
		{
			return this.mProvider.GetAllGDocsFolders();
		}

		/// <summary>
		/// Forwards to the provider with no disposed or readiness check.
		/// </summary>
		public Hashtable GetFolderDocuments()
		{
			return this.mProvider.GetFolderDocuments();
		}
		#endregion IProvider implementation

		#region IDisposable implementation	
		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize tells the runtime not to run a finalizer for this object.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Repeated calls do nothing once IsDisposed is set. The timer is disposed first so
		/// RebuildUpdater stops firing, the upload output queue is saved to the .bin file
		/// CreateProviderInstance reads, the polling thread is stopped and its event closed, and
		/// the provider is stopped and disposed. Stopping the sink and setting IsDisposed happen
		/// outside the disposing branch.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			//safe for multiple calls
			if (!IsDisposed)
			{
				if (disposing)
				{
					//dispose of managed resources
				if (mRebuildTimer != null)
				{
					mRebuildTimer.Dispose();
				}
				if ( mOutQ_Upload != null)
				{
					// This prefix must match the one built in CreateProviderInstance, or the saved
					// queue would not be found on the next start.
					string prefix = ConfigManager.Instance.AppDataPath("") + "\\instances\\" + mID.ToString().ToUpper() + "\\" + mID.ToString().ToUpper();
					MessageQueueServer.SerializeMessageQueue(  mOutQ_Upload, prefix + "-outq-upload.bin" );
				}
				if (mRSSPollingThread != null)
				{
					try
					{
						// WaitSleepJoin means the thread is blocked in WaitOne; Interrupt raises
						// ThreadInterruptedException there, which DoRSSPollingWork catches and
						// exits on, while a running thread is aborted instead.
						if (mRSSPollingThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
							mRSSPollingThread.Interrupt();
						else
							mRSSPollingThread.Abort();
						if (mDoRSSPollEvent != null)
						{
							mDoRSSPollEvent.Close();
							mDoRSSPollEvent = null;
						}
					}
					catch (Exception e)
					{
                        // Errors while stopping the thread are logged and the field is still
                        // cleared by the finally block.
                        DBG.ERROR(e.ToString());
					}
					finally
					{
						mRSSPollingThread = null;
					}
				}
				if (mProvider != null)
				{
					mProvider.Stop(-1);
					mProvider.Dispose();
					mProvider = null;
				}

				}
                // The sink is stopped with a zero wait and released, then the instance is marked
                // disposed so guarded members throw from now on.
                mSink.Stop(0);
                mSink = null;
				IsDisposed = true;
			}
		}


        /// <summary>
        /// Empties the input, pre-input and retry upload queues, then deletes the files their
        /// messages referred to; the in-memory staging queue is not touched. Any exception turns
        /// the result to false and is logged, and queues already purged stay purged.
        /// </summary>
        public bool CancelAllUpload()
        {
            bool bSuccess = true;

            try
            {
                //remove the files from the inq upload queue
                int count = this.mInQ_Upload.GetCount();
                DBG.INFO("INQ UPLOAD COUNT = " + count.ToString());

                Array inQFiles = null;
                if (count > 0)
                {
                    // The contents are copied before Purge so the message paths are still
                    // available for deleting files after the queue is empty.
                    inQFiles = (Array)this.mInQ_Upload.Copy();
                    mInQ_Upload.Purge();
                }

                count = this.mPreInQ_Upload.GetCount();
                DBG.INFO("PREINQ UPLOAD COUNT = " + count.ToString());
                Array preInQFiles = null;
                if (count > 0)
                {
                    preInQFiles = (Array)this.mPreInQ_Upload.Copy();
                    mPreInQ_Upload.Purge();
                }

                count = this.mRetryQ_Upload.GetCount();
                DBG.INFO("RETRYQ UPLOAD COUNT = " + count.ToString());
                Array retryQFiles = null;
                if (count > 0)
                {
                    retryQFiles = (Array)this.mRetryQ_Upload.Copy();
                    mRetryQ_Upload.Purge();
                }

                if (inQFiles != null && inQFiles.Length > 0)
                {
                    this.ClearFileQueue(inQFiles);
                    inQFiles = null;
                }

                if (preInQFiles != null && preInQFiles.Length > 0)
                {
                    this.ClearFileQueue(preInQFiles);
                    preInQFiles = null;
                }

                if (retryQFiles != null && retryQFiles.Length > 0)
                {
                    this.ClearFileQueue(retryQFiles);
                    retryQFiles = null;
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                DBG.INFO("CancelAllUpload: " + ex.ToString());
            }

            if (bSuccess)
            {
                DBG.INFO("CANCEL ALL UPLOAD - SUCCESS");
            }
            else
            {
                DBG.INFO("CANCEL ALL UPLOAD - FAILED");
            }

            return bSuccess;
        }

        /// <summary>
        /// Works in three passes: every path is marked ignored with the provider, then each file is
        /// deleted with a one-second pause, then every mark is cleared. Ten messages take at least
        /// ten seconds. A failed delete is logged and the loop moves on; a throwing notification
        /// escapes to the caller.
        /// </summary>
        private void ClearFileQueue(Array fileQ)
        {
            foreach (Message msg in fileQ)
            {
                mProvider.DoNotifyPathIgnored(true, msg.Path);
            }

            foreach (Message msg in fileQ)
            {
                try
                {
                    File.Delete(msg.Path);
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    DBG.ERROR("ClearFileQueue: " + ex.ToString());
                }
            } 
        
            foreach (Message msg in fileQ)
            {
                mProvider.DoNotifyPathIgnored(false, msg.Path);
            }

        }

        public bool CancelFileFromUpload(string filePath)
        {
            bool bSuccess = false;
            
            //This function is called from the reconciliation, want to cancel this file from uploading
            //   1. If the file is already out from the QUEUE, just ignore it and deleted 
            //      to prevent from uploading
            //   2. If the file is still in the QUEUE. window open to take care of the disk operation and
            //      the file will be removed from the QUEUE after the disk operation completed
            try
            {
                // Exceptions from the provider are logged and reported as false.
                bSuccess = this.mProvider.CancelFileFromUpload(filePath);
            }
            catch (Exception ex)
            {
                DBG.INFO(ex.ToString());
            }

            return bSuccess;
        }

        /// <summary>
        /// Takes at most one message for the path out of each of the retry, pre-input and input
        /// upload queues, since Dequeue is called once per queue, then deletes the file from disk.
        /// When it returns, it returns true, whether or not any queue held the path.
        /// </summary>
        public bool RemoveFileFromUploadQueue(string filePath)
        {
            bool bSuccess = false;
            if (this.mRetryQ_Upload.GetCount() > 0 && this.mRetryQ_Upload.GetCountForPath(filePath) > 0)
            {
                Message msg = this.mRetryQ_Upload.Dequeue(filePath);
                if (msg != null)
                {
                    bSuccess = true;
                }

            }

            if (this.mPreInQ_Upload.GetCount() > 0 && this.mPreInQ_Upload.GetCountForPath(filePath) > 0)
            {
                Message msg = this.mPreInQ_Upload.Dequeue(filePath);
                if (msg != null)
                {
                    bSuccess = true;
                }

            }

            if (this.mInQ_Upload.GetCount() > 0 && this.mInQ_Upload.GetCountForPath(filePath) > 0)
            {
                Message msg = this.mInQ_Upload.Dequeue(filePath);
                if (msg != null)
                {
                    bSuccess = true;
                }
            }

            // The file is deleted even when no queue held a message for it.
            this.DoDeleteFile(filePath);

            if (!bSuccess)
            {
                DBG.INFO("RemoveFileFromUploadQueue: File is not located in any upload queues....");
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// A missing file is a no-op, and any exception, including one from the provider
        /// notifications, is logged rather than thrown.
        /// </summary>
        private void DoDeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // The delete and a one-second pause happen while the path is marked ignored.
                    // The mark is cleared afterwards, also when the delete fails.
                    this.mProvider.DoNotifyPathIgnored(true, filePath);
                    try
                    {
                        File.Delete(filePath);
                        Thread.Sleep(1000);
                    }
                    finally
                    {
                        this.mProvider.DoNotifyPathIgnored(false, filePath);
                    }
                    DBG.INFO("DoDeleteFile: File successfully removed from the Retry UploadQueue");
                }               
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Moves at most one message for the path out of each of the retry, pre-input and input
        /// upload queues, clears any scheduled-upload mark in the provider and restages it through
        /// AddToPreInput_UploadQueue, which counts it in the provider totals again. When nothing
        /// was queued but the file exists, a new Created message is staged; the result is false
        /// only when the path was in no queue and the file is missing.
        /// </summary>
        public bool RetryFileFromUploadQueue(string filePath)
        {
            bool bSuccess = false;
            if (this.mRetryQ_Upload.GetCount() > 0 && this.mRetryQ_Upload.GetCountForPath(filePath) > 0)
            {
                Message msg = this.mRetryQ_Upload.Dequeue(filePath);
                if (msg != null)
                {
                    if (this.mProvider.IsFileScheduledForUpload(msg))
                    {
                        this.mProvider.ClearScheduledFileForUpload(msg);
                    }

                    this.AddToPreInput_UploadQueue(msg, msg.Name);
                    bSuccess = true;
                    DBG.INFO("File successfully triggered to upload from the Retry UploadQueue");
                }

            }

            // A message taken from the pre-input queue goes back through the staging queue as
            // well, so it re-enters the same pipeline from the start.
            if (this.mPreInQ_Upload.GetCount() > 0 && this.mPreInQ_Upload.GetCountForPath(filePath) > 0)
            {
                Message msg = this.mPreInQ_Upload.Dequeue(filePath);
                if (msg != null)
                {
                    if (this.mProvider.IsFileScheduledForUpload(msg))
                    {
                        this.mProvider.ClearScheduledFileForUpload(msg);
                    }

                    this.AddToPreInput_UploadQueue(msg, msg.Name);
                    bSuccess = true;
                    DBG.INFO("File successfully triggered to upload from the Retry UploadQueue");
                }

            }

            if (this.mInQ_Upload.GetCount() > 0 && this.mInQ_Upload.GetCountForPath(filePath) > 0)
            {
                Message msg = this.mInQ_Upload.Dequeue(filePath);
                if (msg != null)
                {
                    if (this.mProvider.IsFileScheduledForUpload(msg))
                    {
                        this.mProvider.ClearScheduledFileForUpload(msg);
                    }

                    this.AddToPreInput_UploadQueue(msg, msg.Name);
                    bSuccess = true;
                    DBG.INFO("File successfully triggered to upload from the Retry UploadQueue");
                }

            }

            if (!bSuccess)
            {
                if (File.Exists(filePath))
                {
                    // The fresh message is built the same way PerformFileImport builds one, but
                    // keeps its default type instead of Import.
                    ChangeMessage change = new ChangeMessage();
                    change.ChangeType = ChangeType.Created;
                    change.Path = filePath;

                    ChangeManagerEventArgs changeArgs = new ChangeManagerEventArgs(change);
                    Message msg = new Message(changeArgs);                                     
                     
                    if (msg != null)
                    {
                        if (this.mProvider.IsFileScheduledForUpload(msg))
                        {
                            this.mProvider.ClearScheduledFileForUpload(msg);
                        }

                        this.AddToPreInput_UploadQueue(msg, msg.Name);
                        bSuccess = true;
                        DBG.INFO("File successfully triggered to upload from the Retry UploadQueue");
                    }
                }
            }

            return bSuccess;
        }        

        /// <summary>
        /// Forwards the lookup to the provider and returns its GData DocumentEntry, with no
        /// disposed or readiness check.
        /// </summary>
        public Google.GData.Documents.DocumentEntry GetExistingDocumentEntry(string gDocID)
        {
            return this.mProvider.GetExistingDocumentEntry(gDocID);
        }


		#endregion IDisposable implementation
	}
}
