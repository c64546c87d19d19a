/*
 * Wraps one ProviderInstance for clients in another application domain or process, which hold a
 * proxy to it because the class derives from MarshalByRefObject. Queries go straight to the
 * instance, its upload and download queues and its MessageSink. The HUD itself keeps only the
 * scheduled and paused flags, a running status and a synchronized list of user intervention tasks.
 * The constructor subscribes once to the provider and the sink, so each event they raise
 * afterwards is republished through Fire, which keeps one failing subscriber from blocking the
 * others. Pausing is also written through SharePlanRegistryInfo, and GetStatus reports Suspended
 * while paused before it asks the sink anything.
 */
using System;
using System.Collections;
using System.IO;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.Utility;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The remotable face of one plan (ProviderInstance): the client reaches the plan only through
    /// it. It answers from the instance, its queues and its sink, starts and stops the sink, and
    /// passes on the events of the provider and of the sink. The provider's begin, progress and
    /// finish events become ProcessingEventArgs, in the direction of the worker that raised them.
    /// </summary>
    [CLSCompliant(false)]
    public class ProviderInstanceHUD : MarshalByRefObject, IProviderInstanceHUD
    {
        /// <summary>
        /// Set once in the constructor and not reassigned anywhere in this class, so every query
        /// and every event subscription refers to the same plan.
        /// </summary>
        private ProviderInstance mInstance;
        /// <summary>
        /// Held only on the HUD: IsScheduled and SetScheduled read and write it, and no other
        /// member of the class looks at it.
        /// </summary>
        private bool mScheduled;
        /// <summary>
        /// Read by GetStatus and Start and written to the registry by SetPaused, but never read
        /// back from the registry here, so a newly built HUD starts unpaused until SetPaused is
        /// called.
        /// </summary>
        private bool mPaused;
        /// <summary>
        /// Starts as Idle; GetStatus reacts to it only when it is Running, to lift an Idle base
        /// status.
        /// </summary>
        private StatusCode mCurrentStatus = StatusCode.Idle;
        /// <summary>
        /// ArrayList.Synchronized makes each add, remove and array copy atomic on the list itself;
        /// the class takes no other lock around these calls.
        /// </summary>
        private ArrayList mUserInterventionTasks = ArrayList.Synchronized(new ArrayList());

        /// <summary>
        /// Every event below is raised only through Fire; the ProviderInstanceEventArrivedHandler
        /// ones receive a single EventArgs, while the others keep the provider's own signature with
        /// this HUD as sender.
        /// </summary>
        public event ProviderInstanceEventArrivedHandler OnStatusChanged;
        public event ProviderInstanceEventArrivedHandler OnError;
        public event ProviderInstanceEventArrivedHandler OnProcessingBegin;
        public event ProviderInstanceEventArrivedHandler OnProcessingFinish;
        public event ProviderInstanceEventArrivedHandler OnProcessingProgress;
        public event ProviderInstanceEventArrivedHandler OnNotifyUser;
        public event ProviderInstanceEventArrivedHandler OnNotifyDestinationStatus;
        public event ProviderInstanceEventArrivedHandler OnProgress;
        /// <summary>
        /// Raised when the provider's generic Notify carries a RestoreLocalFileEventArgs, with this
        /// HUD as sender.
        /// </summary>
        public event RestoreLocalFileEventHandler OnRestoreLocalFile;
        public event FoldersRetrievedNotifyHandler OnNotifyFoldersRetrieved;
        public event FileRenameNotifyHandler OnNotifyFileRenamed;
        public event FileDeleteNotifyHandler OnNotifyFileDeleted;
        public event FileRevisionedNotifyHandler OnNotifyFileRevisioned;
        public event FileConflictNotifyHandler OnNotifyFileConflicted;
        public event FileMovedNotifyHandler OnNotifyFileMoved;
        public event FolderRenameNotifyHandler OnNotifyFolderRenamed;
        public event FolderDeleteNotifyHandler OnNotifyFolderDeleted;
        public event IgnorePathNotifyHandler OnNotifyPathIgnored;
        public event ServerInterruptionsNotifyHandler OnNotifyServerInterruptions;
        /// <summary>
        /// These two pass the provider's ProviderEventArgs through unchanged and only replace the
        /// sender with this HUD.
        /// </summary>
        public event ProviderEventHandler OnNotifyServerPollingStart;
        public event ProviderEventHandler OnNotifyServerPollingComplete;
        public event NewDocumentsNotifyHandler OnNotifyNewDocumentsArrieved;
        public event NewFolderMapNotifyHandler OnNotifyNewFolderMapArrived;
        public event RefreshGDriveNotifyHandler OnNotifyRefreshGDrive;
        public event GDriveUploadNotifyHandler OnNotifyGDriveUpload;
        public event NewDocumentsReconcileHandler OnNotifyReconcileArrievedDocuments;
        public event FileUploadNotifyHandler OnNotifyFileUpload;
        public event AclEntriesRetrievedNotifyHandler OnNotifyAclEntriesRetrieved;

        /// <summary>
        /// The instance must already have its Provider and Sink, since both are dereferenced here
        /// without a null check; the handlers are anonymous and no reference to them is kept, so
        /// they stay attached for as long as the provider and sink live.
        /// </summary>
        public ProviderInstanceHUD(ProviderInstance instance)
        {
            mInstance = instance;

            IProvider p = instance.Provider;
            // The generic Notify is not republished as it is; Provider_Notify sorts it by argument
            // type into the processing, restore or progress events.
            p.Notify += delegate(object o, ProviderEventArgs a) { Provider_Notify(a); };
            // Each handler drops the provider's sender and fires the matching HUD event with this
            // as sender and the remaining arguments in the same order; Fire uses DynamicInvoke, so
            // the order and types must match the target delegate.
            p.NotifyFoldersRetrieved += delegate(object s, bool up, object d) { Fire(OnNotifyFoldersRetrieved, this, up, d); };
            p.NotifyFileRenamed += delegate(object s, object d) { Fire(OnNotifyFileRenamed, this, d); };
            p.NotifyFileDeleted += delegate(object s, object d) { Fire(OnNotifyFileDeleted, this, d); };
            p.NotifyFileRevisioned += delegate(object s, bool remote, object d) { Fire(OnNotifyFileRevisioned, this, remote, d); };
            p.NotifyFileConflicted += delegate(object s, object d) { Fire(OnNotifyFileConflicted, this, d); };
            p.NotifyFileMoved += delegate(object s, object d) { Fire(OnNotifyFileMoved, this, d); };
            p.NotifyFolderRenamed += delegate(object s, string newPath, object d) { Fire(OnNotifyFolderRenamed, this, newPath, d); };
            p.NotifyFolderDeleted += delegate(object s, object d) { Fire(OnNotifyFolderDeleted, this, d); };
            p.NotifyPathIgnored += delegate(object s, bool add, object d) { Fire(OnNotifyPathIgnored, this, add, d); };
            p.NotifyServerInterruptions += delegate(object s, bool show, string title, string msg) { Fire(OnNotifyServerInterruptions, this, show, title, msg); };
            p.NotifyServerPollingStart += delegate(object o, ProviderEventArgs a) { Fire(OnNotifyServerPollingStart, this, a); };
            p.NotifyServerPollingComplete += delegate(object o, ProviderEventArgs a) { Fire(OnNotifyServerPollingComplete, this, a); };
            p.NotifyNewDocumentsArrieved += delegate(object s, object d) { Fire(OnNotifyNewDocumentsArrieved, this, d); };
            p.NotifyNewFolderMapArrived += delegate(object s, object d) { Fire(OnNotifyNewFolderMapArrived, this, d); };
            p.NotifyRefreshGDrive += delegate(object s, object d) { Fire(OnNotifyRefreshGDrive, this, d); };
            p.NotifyGDriveUpload += delegate(object s, bool start, object d) { Fire(OnNotifyGDriveUpload, this, start, d); };
            p.NotifyReconcileArrievedDocuments += delegate(object s, object d) { Fire(OnNotifyReconcileArrievedDocuments, this, d); };
            p.NotifyFileUpload += delegate(object s, object d) { Fire(OnNotifyFileUpload, this, d); };
            p.NotifyAclEntriesRetrieved += delegate(object s, string id, bool folder, bool ro, object d) { Fire(OnNotifyAclEntriesRetrieved, this, id, folder, ro, d); };

            MessageSink sink = instance.Sink;
            // Sink events carry no sender, so they are republished as single-argument
            // ProviderInstanceEventArrivedHandler events.
            sink.OnStatusChanged += delegate(MessageSinkStatusChangedEventArgs a) { Fire(OnStatusChanged, a); };
            sink.OnNotifyUser += delegate(NotifyUserEventArgs a) { Fire(OnNotifyUser, a); };
            sink.OnNotifyDestinationStatus += delegate(NotifyDestinationStatusEventArgs a) { Fire(OnNotifyDestinationStatus, a); };
            sink.OnProgress += delegate(ProgressEventArgs a) { Fire(OnProgress, a); };
        }

        public ProviderInstance ProviderInstance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Set to Running while the plan polls the store, back to Idle afterwards.
        /// </summary>
        public StatusCode CurrentStatus
        {
            get { return mCurrentStatus; }
            // Any StatusCode may be stored without validation, but GetStatus reacts only to
            // Running.
            set { mCurrentStatus = value; }
        }

        public override object InitializeLifetimeService()
        {
            // A null lease makes the remoting object live indefinitely, so a client's proxy is not
            // disconnected after the default lease time; the HUD stays until its application
            // domain ends.
            return null;
        }

        #region state

        public bool NeedsVerification()
        {
            return mInstance.NeedsVerification;
        }

        public void SetNeedsVerification(bool bNeeded, bool bFullVerify)
        {
            // The full-verify choice is written first and the request flag second, so the flag is
            // not raised before its mode is set.
            mInstance.FullVerify = bFullVerify;
            mInstance.NeedsVerification = bNeeded;
        }

        public bool IsScheduled()
        {
            return mScheduled;
        }

        public void SetScheduled(bool bScheduled)
        {
            mScheduled = bScheduled;
        }

        public bool NeedsPauseTimer()
        {
            return mInstance.NeedsPauseTimer;
        }

        public void ResetNeedsPauseTimer()
        {
            // Only clears the flag; this class never sets it, so setting it is left to the
            // instance.
            mInstance.NeedsPauseTimer = false;
        }

        public bool IsPaused()
        {
            return mPaused;
        }

        /// <summary>
        /// Also kept in the registry, so that the plan comes back paused after a restart.
        /// </summary>
        public void SetPaused(bool bPaused)
        {
            // The in-memory flag changes first and stays changed even if the registry write below
            // throws, so the live state and the stored state can differ until the next call.
            mPaused = bPaused;
            try
            {
                // Stored as 1 for paused and 0 for running, keyed by the plan's Guid in its
                // default string form.
                SharePlanRegistryInfo.Instance.SetPlanPauseStatus(bPaused ? 1 : 0, mInstance.ID.ToString());
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so neither SetPaused nor Start passes a
                // registry error on to its caller.
                DBG.ERROR("ProviderInstanceHUD::SetPaused - " + e.Message);
            }
        }

        /// <summary>
        /// Starts (or resumes) the plan: its sink, the provider and the workers.
        /// </summary>
        public void Start()
        {
            // A paused plan is unpaused first, which also clears the registry value, so GetStatus
            // stops reporting Suspended before the sink starts.
            if (mPaused)
                SetPaused(false);
            // Requires the instance to have a sink: Stop tolerates a missing one, Start does not.
            mInstance.Sink.Start();
        }

        public void Stop(int waitTime)
        {
            // waitTime goes to the sink unchanged, and its unit is whatever MessageSink uses;
            // nothing happens when there is no sink, and the paused flag is left as it was.
            MessageSink sink = mInstance.Sink;
            if (sink != null)
                sink.Stop(waitTime);
        }

        public StatusCode GetStatus()
        {
            // Pause takes priority, so a paused plan reports Suspended without the sink being
            // asked.
            if (mPaused)
                return StatusCode.Suspended;
            StatusCode status = mInstance.Sink.CalculateStatus();
            // StatusCode is handled as flags with a base part and an extended part. While
            // CurrentStatus is Running and the sink's base part is Idle, the base becomes Running
            // and the extended bits are kept: Idle with extended bit X becomes Running with X. Any
            // other base status is returned exactly as the sink computed it.
            if (mCurrentStatus == StatusCode.Running && (status & StatusCode.BaseStatus) == StatusCode.Idle)
                status = (status & StatusCode.ExtendedStatus) | StatusCode.Running;
            return status;
        }

        public bool IsInitializing()
        {
            return mInstance.IsInitializing;
        }

        public bool IsRebuildingManifest()
        {
            return mInstance.IsRebuildingManifest();
        }

        public bool IsCopyingManifest()
        {
            return mInstance.IsCopyingManifest();
        }

        #endregion

        #region what the plan is

        public string GetName()
        {
            return mInstance.Name;
        }

        public Guid GetProviderInstanceID()
        {
            return mInstance.ID;
        }

        public string GetProviderType()
        {
            return mInstance.ProviderInfo.Type;
        }

        public Stream GetImageStream()
        {
            return mInstance.GetImageStream();
        }

        public Stream GetGrayImageStream()
        {
            return mInstance.GetGrayImageStream();
        }

        public IProvider GetProvider()
        {
            return mInstance.Provider;
        }

        public string PathToSettings()
        {
            return mInstance.PathToSettings;
        }

        #endregion

        #region queues and counts

        public IMessageQueue GetPreInputQueue()
        {
            return mInstance.PreInputQueue_Upload;
        }

        public IMessageQueue GetInputQueue()
        {
            return mInstance.InputQueue_Upload;
        }

        public IMessageQueue GetOutputQueue()
        {
            return mInstance.OutputQueue_Upload;
        }

        /// <summary>
        /// Only the upload-side queues are exposed through these four getters; the error queue
        /// handed out here is the upload retry queue.
        /// </summary>
        public IMessageQueue GetErrorQueue()
        {
            return mInstance.RetryQueue_Upload;
        }

        /// <summary>
        /// Files waiting in either direction, staged ones included.
        /// </summary>
        public int GetPendingCount()
        {
            // Adds six sources, for upload and for download each: items staged but not yet queued,
            // the pre-input queue and the input queue. Example: 2 staged, 3 pre-input and 5 input
            // uploads with no downloads gives 10. Retry and output queues are not counted.
            return mInstance.ItemsForPreInQ_Upload.Count + mInstance.PreInputQueue_Upload.GetCount() + mInstance.InputQueue_Upload.GetCount()
                + mInstance.ItemsForPreInQ_Download.Count + mInstance.PreInputQueue_Download.GetCount() + mInstance.InputQueue_Download.GetCount();
        }

        public ulong GetPendingBytes()
        {
            // Counts bytes only in the upload pre-input and input queues; staged items and
            // downloads add nothing, so this figure does not line up with GetPendingCount.
            return mInstance.PreInputQueue_Upload.GetBytes() + mInstance.InputQueue_Upload.GetBytes();
        }

        public int GetProcessedCount()
        {
            // Taken from the provider rather than counted from the output queue.
            return mInstance.Provider.GetProcessedFiles();
        }

        public int GetBackedUpCount()
        {
            return mInstance.GetBackedUpCount();
        }

        public int GetBackedUpCount(string path)
        {
            return mInstance.GetBackedUpCount(path);
        }

        public int GetFileErrorCount()
        {
            return mInstance.GetFileErrorCount();
        }

        public int GetFileWarningCount()
        {
            return mInstance.GetFileWarningCount();
        }

        public ulong GetFreeSpace()
        {
            return mInstance.GetFreeSpace();
        }

        public ulong GetUsedSpace()
        {
            return mInstance.GetUsedSpace();
        }

        public ulong GetPendingRequiredSpace()
        {
            return mInstance.CalculatePendingRequiredSpace();
        }

        /// <summary>
        /// Files waiting to be tried again.
        /// </summary>
        public int GetErrorCount()
        {
            // Counts the retry queues of both directions, unlike GetErrorQueue; the error log
            // behind EnumErrors and GetFileErrorCount is a separate source.
            return mInstance.RetryQueue_Upload.GetCount() + mInstance.RetryQueue_Download.GetCount();
        }

        public int GetWorkingCount()
        {
            // Messages the sink's upload and download workers hold at this moment.
            return mInstance.Sink.UploadProcessingCount + mInstance.Sink.DownloadProcessingCount;
        }

        public IEnumerator EnumPending()
        {
            // Enumerates the upload input queue only, so it yields fewer items than
            // GetPendingCount whenever anything is staged, in pre-input or in a download queue.
            return mInstance.InputQueue_Upload.GetEnumerator();
        }

        public IEnumerator EnumProcessed()
        {
            return mInstance.OutputQueue_Upload.GetEnumerator();
        }

        /// <summary>
        /// The plan's error log, as AutoBackupErrorItem rows.
        /// </summary>
        public IEnumerator EnumErrors()
        {
            return mInstance.ErrorDB.GetAll().GetEnumerator();
        }

        /// <summary>
        /// The messages the workers are processing now.
        /// </summary>
        public IEnumerator EnumWorking()
        {
            // Only a BackupMessageSink tracks working messages; any other kind of sink gives an
            // empty enumeration, not null.
            BackupMessageSink sink = mInstance.Sink as BackupMessageSink;
            return (sink == null ? new ArrayList() : sink.GetWorking()).GetEnumerator();
        }

        #endregion

        #region user intervention

        public IUserInterventionTask[] GetUserInterventionTasks()
        {
            // Returns a fresh array, so later adds or removes do not change it and changing it
            // does not touch the list.
            return (IUserInterventionTask[])mUserInterventionTasks.ToArray(typeof(IUserInterventionTask));
        }

        public int GetUserInterventionTaskCount()
        {
            return mUserInterventionTasks.Count;
        }

        public void AddUserInterventionTask(IUserInterventionTask task)
        {
            // No check for duplicates: a task added twice appears twice.
            mUserInterventionTasks.Add(task);
        }

        public void RemoveUserInterventionTask(IUserInterventionTask task)
        {
            // Removes only the first entry equal to the task; a task that is not in the list is
            // ignored.
            mUserInterventionTasks.Remove(task);
        }

        #endregion

        #region upload queue

        public bool RemoveFileFromUploadQueue(string filePath)
        {
            // These four upload-queue calls pass the path, or nothing, straight to the instance
            // and return its answer unchanged.
            return mInstance.RemoveFileFromUploadQueue(filePath);
        }

        public bool CancelFileFromUpload(string filePath)
        {
            return mInstance.CancelFileFromUpload(filePath);
        }

        public bool RetryFileFromUploadQueue(string filePath)
        {
            return mInstance.RetryFileFromUploadQueue(filePath);
        }

        public bool CancelAllUpload()
        {
            return mInstance.CancelAllUpload();
        }

        #endregion

        #region events

        /// <summary>
        /// A file the sink could not process.
        /// </summary>
        internal void DoNotifyError(ProviderEventArgs args)
        {
            // Internal, so it is raised from inside the assembly and not by clients; subscribers
            // receive the args as a single EventArgs.
            Fire(OnError, args);
        }

        private void Provider_Notify(ProviderEventArgs a)
        {
            BackupMessageSink sink = mInstance.Sink as BackupMessageSink;
            // The direction comes from the sink, not from the event: a BackupMessageSink flagged
            // as a download worker gives Download, and every other case, including a sink of
            // another type, gives Upload.
            ProcessingEventArgs.ActionTypes action = (sink != null && sink.IsDownloadWorker) ? ProcessingEventArgs.ActionTypes.Download : ProcessingEventArgs.ActionTypes.Upload;

            // The first type that matches wins; an argument of none of these types falls through
            // to OnProgress unchanged.
            if (a is BackupStartedEventArgs)
                Fire(OnProcessingBegin, new ProcessingEventArgs(action, a));
            else if (a is BackupCompletedEventArgs)
                Fire(OnProcessingFinish, new ProcessingEventArgs(action, a));
            else if (a is BackupProcessingEventArgs)
                Fire(OnProcessingProgress, new ProcessingProgressEventArgs(action, (BackupProcessingEventArgs)a));
            else if (a is RestoreLocalFileEventArgs)
                Fire(OnRestoreLocalFile, this, a);
            else
                Fire(OnProgress, a);
        }

        /// <summary>
        /// Calls each subscriber in turn; one that fails (a client gone) is logged and the others
        /// still get the event.
        /// </summary>
        private static void Fire(Delegate handler, params object[] args)
        {
            // An event with no subscribers is null, so there is nothing to call.
            if (handler == null)
                return;
            // Walking the invocation list instead of calling the multicast delegate once means an
            // exception in one subscriber does not stop the ones after it.
            foreach (Delegate subscriber in handler.GetInvocationList())
            {
                try
                {
                    // DynamicInvoke binds args by position and type at run time, so a mismatch
                    // with the delegate's signature also ends up here as an exception that is only
                    // logged.
                    subscriber.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    DBG.WARNING("ProviderInstanceHUD - a subscriber failed: " + e.Message);
                }
            }
        }

        #endregion
    }
}
