/*
 * Defines an abstract base for a per-provider worker that holds inbound, outbound, retry and
 * pre-inbound message queues for both upload and download, and drives one upload and one download
 * background thread over them. Derived classes supply the thread bodies and the RSS polling hooks.
 * Start creates and starts both threads, and Stop aborts and discards them. CalculateStatus
 * derives a StatusCode from provider state, queue counts and thread liveness, and SetStatus stores
 * it and raises OnStatusChanged. ProviderIsReadyToProcess asks the provider whether it can work,
 * raises destination events, and walks a pending cycle that ends in a completion notice to the
 * user.
 */
using System;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Reflection;
using DrariFen.Utility;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.DataAccess;

using System.Resources;
using System.Windows.Forms;
using System.Configuration;
using System.Security.Permissions;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The FullTrust inheritance and link demands require full trust from any derived class and
    /// from direct callers under code access security.
    /// </summary>
    [ CLSCompliant(false) ]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    public abstract class MessageSink
    {
        /// <summary>
        /// Chosen in the constructor from the provider type string; PhotoShare makes
        /// ProviderIsReadyToProcess compare backed-up counts before it sends the completion notice.
        /// </summary>
        protected enum ProviderProcessingType
        {
            Backup,
            PhotoShare
        }
        /// <summary>
        /// Only ProviderIsReadyToProcess moves between these states; the move from CatchingUp back
        /// to Idle is what sends the completion notice.
        /// </summary>
        private enum PendingStatus
        {
            Idle,
            Pending,
            CatchingUp,
        }

        /// <summary>
        /// GetString uses the calling thread's CurrentUICulture, which the constructor sets before
        /// its first lookup.
        /// </summary>
        private ResourceManager resourcesFormStrings = new ResourceManager("DrariFen.EvriMex.FormStrings",
            Assembly.GetExecutingAssembly());

        private bool mDoingSharePlan = false;

        /// <summary>
        /// Created only when null in Start and set back to null in Stop, so each restart gets a
        /// fresh Thread, since a Thread object can be started only once.
        /// </summary>
        protected Thread mWorkerUploadThread = null;
        protected Thread mWorkerDownloadThread = null;
        /// <summary>
        /// Filled once in the constructor with the provider instance name already formatted in; the
        /// URL is set only for the "Photo Share" type and stays empty otherwise.
        /// </summary>
        protected string mDestinationUnavailableString = string.Empty;
        protected string mDestinationAvailableString = string.Empty;
        protected string mProcessingCompleteString = string.Empty;
        protected string mProcessingCompleteTitleString = string.Empty;
        protected string mProcessingCompleteUrl = string.Empty;
        /// <summary>
        /// Holds a BaseStatus part and an ExtendedStatus flag part; SetStatus changes it under
        /// lock(this) and raises OnStatusChanged.
        /// </summary>
        protected StatusCode mStatus = StatusCode.Stopped;
        protected int mSleepInterval = 1000;
        /// <summary>
        /// CalculateStatus reads both counts: if work is queued and either count is above zero, it
        /// reports Running rather than Pending.
        /// </summary>
        protected int mUploadProcessingCount = 0;
        protected int mDownloadProcessingCount = 0;
        /// <summary>
        /// Snapshot of the provider's backed-up count, taken when a PhotoShare sink moves from Idle
        /// to CatchingUp, and compared with the new count when the queues drain.
        /// </summary>
        private int mLastProcessedCount = 0;

        /// <summary>
        /// Per direction, there are four queues: inbound, outbound, retry and pre-inbound.
        /// CalculateStatus and ProviderIsReadyToProcess call GetCount on both inbound queues and on
        /// the upload retry queue without null checks.
        /// </summary>
        protected IMessageQueue mInQ_Upload = null;
        protected IMessageQueue mOutQ_Upload = null;
        protected IMessageQueue mRetryQ_Upload = null;
        protected IMessageQueue mPreInQ_Upload = null;

        protected IMessageQueue mInQ_Download = null;
        protected IMessageQueue mOutQ_Download = null;
        protected IMessageQueue mRetryQ_Download = null;
        protected IMessageQueue mPreInQ_Download = null;

        protected IProvider mProvider;
        protected ProviderInstance mProviderInstance;
        protected ProviderProcessingType mProviderProcessingType;

        /// <summary>
        /// Start sets this before starting the threads, and Stop clears it first; CalculateStatus
        /// uses it to pick Idle or Stopped as the starting status.
        /// </summary>
        protected bool bRunning = false;

        private bool mProcessRetryQueue = true;
        private bool mProcessPreInQueue = false;
        private bool mSaveManifestFlag = false;
        private bool mDoMaintenanceFlag = false;

        /// <summary>
        /// Starts Idle. For PhotoShare it goes to CatchingUp when inbound work appears and back to
        /// Idle once both inbound queues are empty and no verification is needed.
        /// </summary>
        private PendingStatus mPendingStatus = PendingStatus.Idle;


        ///////////////////////////////////////////////////////////////////////////
        #region Events
        public event MessageSinkProgressEventHandler OnProgress;
        /// <summary>
        /// All events are raised synchronously on the thread that triggers them, which includes the
        /// worker threads whenever they reach ProviderIsReadyToProcess.
        /// </summary>
        public event MessageSinkNotifyUserEventHandler OnNotifyUser;
        public event MessageSinkStatusChangedEventHandler OnStatusChanged;
        public event MessageSinkNotifyDestinationStatusEventHandler OnNotifyDestinationStatus;
        #endregion
        ///////////////////////////////////////////////////////////////////////////


        ///////////////////////////////////////////////////////////////////////////
        #region Properties
        public bool SaveManifestFlag
        {
            get { return this.mSaveManifestFlag; }
            set { mSaveManifestFlag = value; }
        }

        public bool DoMaintenanceFlag
        {
            get { return this.mDoMaintenanceFlag; }
            set { mDoMaintenanceFlag = value; }
        }

        public bool ProcessRetryQueue
        {
            get { return this.mProcessRetryQueue; }
            set { mProcessRetryQueue = value; }
        }

        public bool ProcessPreInQueue
        {
            get { return this.mProcessPreInQueue; }
            set { mProcessPreInQueue = value; }
        }

        public int SleepInterval
        {
            get { return this.mSleepInterval; }
            set { mSleepInterval = value; }
        }

        public int UploadProcessingCount
        {
            get { return this.mUploadProcessingCount; }
        }

        public int DownloadProcessingCount
        {
            get { return this.mDownloadProcessingCount; }
        }

        public StatusCode Status
        {
            get { return this.mStatus; }
        }
        #endregion
        ///////////////////////////////////////////////////////////////////////////

        CultureInfo ci = new CultureInfo(ConfigurationManager.AppSettings["CurrentCulture"]);

        /// <summary>
        /// Reads the provider type string to choose processing type and message texts, then stores
        /// the eight queues exactly as passed in.
        /// </summary>
        protected MessageSink(ProviderInstance instance,
                          IMessageQueue inQueue_Upload, IMessageQueue outQueue_Upload, IMessageQueue retryQueue_Upload,IMessageQueue preInQueue_Upload,
                          IMessageQueue inQueue_Download, IMessageQueue outQueue_Download, IMessageQueue retryQueue_Download, IMessageQueue preInQueue_Download) 
        {
            // UI culture is per thread, so this sets it for the constructing thread before the
            // resource strings below are looked up.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);
            
            mProviderInstance = instance;
            mProvider = instance.Provider;

            // The type string must match exactly and case-sensitively; any other value, including
            // "Backup", gets the backup texts.
            switch (mProviderInstance.ProviderInfo.Type)
            {
                case "Backup":
                    mProviderProcessingType = ProviderProcessingType.Backup;
                    mDestinationAvailableString = string.Format(resourcesFormStrings.GetString("BackupAvail.Text"), mProviderInstance.Name);
                    mDestinationUnavailableString = string.Format(resourcesFormStrings.GetString("BackupUnavail.Text"), mProviderInstance.Name);
                    mProcessingCompleteString = string.Format(resourcesFormStrings.GetString("BackupFinishedPendingAvail.Text"), mProviderInstance.Name);
                    mProcessingCompleteTitleString = resourcesFormStrings.GetString("BackupComplete.Text");
                    break;
                case "Photo Share":
                    mProviderProcessingType = ProviderProcessingType.PhotoShare;
                    mDestinationAvailableString = string.Format(resourcesFormStrings.GetString("ServerAvail.Text"), mProviderInstance.Name);
                    mDestinationUnavailableString = string.Format(resourcesFormStrings.GetString("ServerUnavail.Text"), mProviderInstance.Name);
                    mProcessingCompleteString = string.Format(resourcesFormStrings.GetString("ShutterFlyAvail.Text"), mProviderInstance.Name);
                    mProcessingCompleteTitleString = resourcesFormStrings.GetString("ShutterFlyUploaded.Text");
                    mProcessingCompleteUrl = Landing.LandingURL(Landing.PageType.ShutterFly);
                    break;
                // This case leaves mProviderProcessingType at its field default, Backup (the
                // enum's first member), while using sync-specific texts.
                case "Sync":
                    mDestinationAvailableString = string.Format(resourcesFormStrings.GetString("SyncDestAvail.Text"), mProviderInstance.Name);
                    mDestinationUnavailableString = string.Format(resourcesFormStrings.GetString("SyncDestUnavail.Text"), mProviderInstance.Name);
                    mProcessingCompleteString = string.Format(resourcesFormStrings.GetString("SyncFinished.Text"), mProviderInstance.Name);
                    mProcessingCompleteTitleString = resourcesFormStrings.GetString("SyncComplete.Text");
                    break;
                default:
                    mProviderProcessingType = ProviderProcessingType.Backup;
                    mDestinationAvailableString = string.Format(resourcesFormStrings.GetString("BackupAvail.Text"), mProviderInstance.Name);
                    mDestinationUnavailableString = string.Format(resourcesFormStrings.GetString("BackupUnavail.Text"), mProviderInstance.Name);
                    mProcessingCompleteString = string.Format(resourcesFormStrings.GetString("BackupFinishedPendingAvail.Text"), mProviderInstance.Name);
                    mProcessingCompleteTitleString = resourcesFormStrings.GetString("BackupComplete.Text");
                    break;
            }

            mInQ_Upload = inQueue_Upload;
            mOutQ_Upload = outQueue_Upload;
            mRetryQ_Upload = retryQueue_Upload;
            mPreInQ_Upload = preInQueue_Upload;

            mInQ_Download = inQueue_Download;
            mOutQ_Download = outQueue_Download;
            mRetryQ_Download = retryQueue_Download;
            mPreInQ_Download = preInQueue_Download;
        }

        #region Methods
        /// <summary>
        /// A second call while bRunning is true returns at once. Otherwise the provider instance is
        /// started, any missing worker threads are created under the monitor on this, and both
        /// threads are then started outside the lock.
        /// </summary>
        public virtual void Start()
        {
            if (bRunning)
            {
                DBG.VERBOSE("MessageSink::Start() - Already running");
                return;
            }

            try
            {
                // SetStatus's lock(this) and this Monitor.Enter take the same lock object, so
                // thread creation and status updates never overlap.
                Monitor.Enter(this);
                try
                {
                    if (mProviderInstance != null) {
                        mProviderInstance.Start();
                    }

                    if (mWorkerUploadThread == null)
                    {
                        DBG.INFO("MessageSink::Start() - Creating worker thread for " + mProviderInstance.Name);
                        mWorkerUploadThread = new Thread(ProcessUploadQueues);
                        try
                        {
                            // A new Thread's Name is null; any exception while setting it is
                            // swallowed so that naming cannot stop the start.
                            if (mWorkerUploadThread.Name == null)
                                mWorkerUploadThread.Name = mProviderInstance.Name + " UploadWorker";
                        }
                        catch {}
                        mWorkerUploadThread.Priority = ThreadPriority.Normal;
                    }

                    if (mWorkerDownloadThread == null)
                    {
                        DBG.INFO("MessageSink::Start() - Creating worker thread for " + mProviderInstance.Name);
                        mWorkerDownloadThread = new Thread(ProcessDownloadQueues);
                        try
                        {
                            if (mWorkerDownloadThread.Name == null)
                                mWorkerDownloadThread.Name = mProviderInstance.Name + " DownloadWorker";
                        }
                        catch { }
                        mWorkerDownloadThread.Priority = ThreadPriority.Normal;
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }

                DBG.INFO("MessageSink::Start() - Starting worker thread for " + mWorkerUploadThread.Name);
                // bRunning is set before either thread starts, so it already reads true when
                // ProcessUploadQueues and ProcessDownloadQueues begin.
                bRunning = true;
                mWorkerUploadThread.Start();

                mWorkerDownloadThread.Start();
            }
            catch (Exception err)
            {
                // Any exception is logged and leaves bRunning false, so a later Start call goes
                // past the early return and tries again.
                DBG.ERROR("MessageSink::Start() - " + err.ToString());
                bRunning = false;
            }
        }

        /// <summary>
        /// waitTime goes only to the provider instance; each worker thread is aborted and then
        /// given up to 2000 ms to end.
        /// </summary>
        public virtual void Stop(int waitTime)
        {
            if (!bRunning)
            {
                DBG.VERBOSE("MessageSink::Stop() - Already stopped");
                return;
            }

            // Cleared before any teardown, so a repeated Stop returns early and CalculateStatus
            // reports Stopped from here on.
            bRunning = false;
            try
            {
                if (mProviderInstance != null) {
                    mProviderInstance.Stop(waitTime);
                }

                if (mWorkerUploadThread != null)
                {
                    DBG.INFO("MessageSink::Stop() - Attempting to abort worker thread: "+mWorkerUploadThread.Name);
                    try
                    {
                        // Abort raises ThreadAbortException inside the worker. The Join timeout
                        // only changes the log message, and the field is nulled in either case.
                        mWorkerUploadThread.Abort();
                    }
                    catch (ThreadAbortException) {}

                    DBG.INFO("MessageSink::Stop() - Waiting for worker thread to die: "+mWorkerUploadThread.Name);
                    if (mWorkerUploadThread.Join(2000))
                        DBG.INFO("MessageSink::Stop() - Worker thread is dead: " + mWorkerUploadThread.Name);
                    else
                        DBG.ERROR("MessageSink::Stop() - Worker thread refused to die: " + mWorkerUploadThread.Name);

                    mWorkerUploadThread = null;
                }

                // Same teardown for the download thread, done after the upload thread, so a full
                // Stop can wait up to about 4000 ms on top of the provider's own stop.
                if (mWorkerDownloadThread != null)
                {
                    DBG.INFO("MessageSink::Stop() - Attempting to abort worker thread: " + mWorkerDownloadThread.Name);
                    try
                    {
                        mWorkerDownloadThread.Abort();
                    }
                    catch (ThreadAbortException) { }

                    DBG.INFO("MessageSink::Stop() - Waiting for worker thread to die: " + mWorkerDownloadThread.Name);
                    if (mWorkerDownloadThread.Join(2000))
                        DBG.INFO("MessageSink::Stop() - Worker thread is dead: " + mWorkerDownloadThread.Name);
                    else
                        DBG.ERROR("MessageSink::Stop() - Worker thread refused to die: " + mWorkerDownloadThread.Name);

                    mWorkerDownloadThread = null;
                }
            }
            catch (Exception err)
            {
                DBG.ERROR("MessageSink::Stop() - " + err.ToString());
            }
        }

        public abstract void RssPollingRequest();
        public abstract void RssPollingEnabled(bool enabled);

        /// <summary>
        /// Bodies of the two worker threads created in Start; they end through the Abort in Stop.
        /// </summary>
        protected abstract void ProcessUploadQueues();
        protected abstract void ProcessDownloadQueues();

        /// <summary>
        /// Checks in priority order: no provider instance gives Suspended, then initializing, then
        /// rebuilding. Otherwise it builds a base status and ORs in Waiting,
        /// UserInterventionRequired and Warning flags.
        /// </summary>
        public virtual StatusCode CalculateStatus()
        {
            if (mProviderInstance == null)
                return StatusCode.Suspended;

            if (mProviderInstance.IsInitializing)
                return StatusCode.Initializing;

            if (mProviderInstance.IsRebuildingManifest())
                return StatusCode.Rebuilding;

            StatusCode status = bRunning ? StatusCode.Idle : StatusCode.Stopped;
            // This is the sum of both inbound queues. For example, 3 upload and 2 download items
            // give 5.
            int pendingCount = mInQ_Upload.GetCount() + mInQ_Download.GetCount();

            if (status != StatusCode.Stopped)
            {
                // With 5 pending and neither processing count above zero the status is Pending;
                // once either count rises it becomes Running. NeedsVerification alone has the same
                // effect as queued items.
                if (pendingCount > 0 || mProviderInstance.NeedsVerification)
                {
                    status = (mUploadProcessingCount > 0 || mDownloadProcessingCount > 0) ? StatusCode.Running : StatusCode.Pending;
                }

                // RSS polling counts as activity, so an otherwise idle running sink reports
                // Running.
                if (status == StatusCode.Idle && mProviderInstance.IsRSSPollingRunning)
                    status = StatusCode.Running;

                // This call has side effects: it raises a destination event and can advance
                // mPendingStatus and notify the user. It is passed false so that computing status
                // never asks the provider to connect.
                if (!ProviderIsReadyToProcess(false) && (status & StatusCode.BaseStatus) != StatusCode.Idle)
                    status |= StatusCode.Waiting;

                // A worker thread that exists but is no longer alive needs the user, since Start
                // will not recreate it while bRunning is true.
                if ((mWorkerUploadThread != null && !mWorkerUploadThread.IsAlive) ||
                    (mWorkerDownloadThread != null && !mWorkerDownloadThread.IsAlive))
                    status |= StatusCode.UserInterventionRequired;

                // Only the upload retry queue is checked; a single item is enough to add Warning.
                if (mRetryQ_Upload.GetCount() > 0)
                    status |= StatusCode.Warning;
            }
            else
            {
                // A stopped sink reports the destination as unavailable on every call.
                DoNotifyDestinationStatus(new NotifyDestinationStatusEventArgs(NotifyDestinationStatusEventArgs.State.Unavail));
            }

            // These two checks run for running and stopped sinks alike, so Stopped can carry
            // UserInterventionRequired.
            if (!mProviderInstance.Initialized)
                status |= StatusCode.UserInterventionRequired;

            if (mProviderInstance.HUD.GetUserInterventionTaskCount() > 0)
                status |= StatusCode.UserInterventionRequired;

            return status;
        }

        /// <summary>
        /// Logs each message at verbose level, then raises OnProgress if any handler is attached.
        /// </summary>
        public void NotifyProgress(ProgressEventArgs args)
        {
            DBG.VERBOSE("Progress: " + args.Message);
            if (OnProgress != null)
                OnProgress(args);
        }

        protected void DoNotifyUser(NotifyUserEventArgs args)
        {
            if (OnNotifyUser != null)
                OnNotifyUser(args);
        }
        protected void DoNotifyDestinationStatus(NotifyDestinationStatusEventArgs args)
        {
            if (OnNotifyDestinationStatus != null)
                OnNotifyDestinationStatus(args);
        }

        /// <summary>
        /// Compares the base part and the extended part separately and replaces only the part that
        /// differs. For example, if mStatus is Running|Warning and status is Running, the base
        /// parts match, the flags differ, mStatus becomes Running, and the event fires once.
        /// </summary>
        protected void SetStatus(StatusCode status)
        {
            bool StatusChanged = false;

            lock (this)
            {
                if (((status & StatusCode.BaseStatus) != (mStatus & StatusCode.BaseStatus)))
                {
                    // Reset top bits and replace with bottom bits
                    mStatus &= StatusCode.ExtendedStatus;
                    mStatus |= (status & StatusCode.BaseStatus);
                    StatusChanged = true;
                }

                if (((status & StatusCode.ExtendedStatus) != (mStatus & StatusCode.ExtendedStatus)))
                {
                    // Reset bottom bits and replace with bottom bits
                    mStatus &= StatusCode.BaseStatus;
                    mStatus |= (status & StatusCode.ExtendedStatus);
                    StatusChanged = true;
                }
            }

            // The event is raised after the lock is released, so handlers do not run while holding
            // lock(this).
            if (StatusChanged)
            {
                NotifyStatusChanged();
            }
        }

        protected void NotifyStatusChanged()
        {
            if (OnStatusChanged != null)
                OnStatusChanged(new MessageSinkStatusChangedEventArgs(mStatus));
        }

        /// <summary>
        /// Returns the provider's readiness and raises Avail or Unavail each time it is called,
        /// even if nothing changed. On ready it also advances mPendingStatus.
        /// </summary>
        protected bool ProviderIsReadyToProcess(bool connectIfNecessary)
        {
            // Sets the UI culture again because this runs on worker threads too, and the notice
            // texts are formatted from resources.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);
            
            // connectIfNecessary is passed straight to the provider; CalculateStatus always passes
            // false.
            bool ready = mProvider.ReadyToProcess(connectIfNecessary);

            if (ready)
            {
                DoNotifyDestinationStatus(new NotifyDestinationStatusEventArgs(NotifyDestinationStatusEventArgs.State.Avail));

                // Pending goes to CatchingUp on the first ready call; completion is checked on
                // later calls.
                if (mPendingStatus == PendingStatus.Pending)
                {
                    mPendingStatus = PendingStatus.CatchingUp;
                }
                else if (mPendingStatus == PendingStatus.CatchingUp)
                {
                    // The sink stays in CatchingUp while verification is needed or either inbound
                    // queue still holds items.
                    if (!mProviderInstance.NeedsVerification)
                    {
                        if (mInQ_Upload.GetCount() == 0 && mInQ_Download.GetCount() == 0)
                        {
                            // We processed, and no longer have any pending. 
                            mPendingStatus = PendingStatus.Idle;

                            if (mProviderProcessingType == ProviderProcessingType.PhotoShare)
                            {
                                IBackupProvider bp = mProvider as IBackupProvider;
                                if (bp == null)
                                    DBG.ERROR("Failed to case mProvider to IBackupProvider");
                                else
                                {
                                    // For example, a snapshot of 10 and a current count of 14
                                    // sends the notice; if the count is still 10, the cycle ends
                                    // without one.
                                    if (bp.GetBackedUpCount() > mLastProcessedCount)
                                        DoNotifyUser(new NotifyUserEventArgs(mProcessingCompleteTitleString, mProcessingCompleteString,
                                            NotifyUserEventArgs.NotifyUserFlag.Info, mProcessingCompleteUrl));
                                }
                            }
                            else
                            {
                                // Other types always notify when the cycle ends, and the URL is
                                // empty for them.
                                DoNotifyUser(new NotifyUserEventArgs(mProcessingCompleteTitleString, mProcessingCompleteString, NotifyUserEventArgs.NotifyUserFlag.Info, 
                                    mProcessingCompleteUrl));
                            }
                        }
                    }
                }
                else if (mPendingStatus == PendingStatus.Idle)
                {
                    // For photo sharing, check for new additions to the queues
                    if (mProviderProcessingType == ProviderProcessingType.PhotoShare)
                    {
                        // Only PhotoShare leaves Idle here, once work is queued; the snapshot
                        // taken now is the baseline for the check at the end of the cycle.
                        if (mInQ_Upload.GetCount() > 0 || mInQ_Download.GetCount() > 0)
                        {
                            mPendingStatus = PendingStatus.CatchingUp;

                            IBackupProvider bp = mProvider as IBackupProvider;
                            if (bp == null)
                                DBG.ERROR("Failed to case mProvider to IBackupProvider");
                            else
                            {
                                mLastProcessedCount = bp.GetBackedUpCount();
                            }
                        }
                    }
                }
            }
            else
            {
                // When the provider is not ready, mPendingStatus is left unchanged, so a cycle
                // already under way resumes on the next ready call.
                DoNotifyDestinationStatus(new NotifyDestinationStatusEventArgs(NotifyDestinationStatusEventArgs.State.Unavail));
            }

            return ready;
        }

        #endregion
    }
}
