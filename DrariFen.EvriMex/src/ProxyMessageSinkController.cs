/*
 * Wraps one remote provider-instance HUD for the client. Most queries and commands pass straight
 * through to the HUD. The pause and name settings are read and written in the plan's settings
 * file, which is found through the HUD's settings path. Each HUD event the controller subscribes
 * to is raised again through the controller's own event of the same name. The HUD setter moves
 * those subscriptions, so the constructor subscribes and Dispose unsubscribes. The processing
 * begin, progress and finish handlers cache the current file and its progress so the getters can
 * answer locally, and Fire keeps one failing subscriber from stopping the rest.
 */
using System;
using System.Collections;
using DrariFen.EvriMex.Providers;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The client's controller of one plan: it asks the plan's HUD (remote, in the engine) and
    /// passes the HUD's events on with itself as sender. The plan's pause settings (PauseIndex,
    /// PauseUntilTime, ScheduledBackup under [Instance]) and its name are kept in its settings
    /// file. The handlers are public because remoting calls them from the engine.
    /// </summary>
    [CLSCompliant(false)]
    public class ProxyMessageSinkController : MarshalByRefObject, IMessageSinkController, IDisposable
    {
        /// <summary>
        /// Target of nearly every call. It is null after Dispose or when the constructor got null,
        /// and the pass-through members dereference it without a check, so they need a HUD set.
        /// </summary>
        private IProviderInstanceHUD mHUD;
        /// <summary>
        /// Gates QueueChanged. After SetUpdateCounts(false), begin and finish raise no
        /// OnPendingQueueChanged, and the two HUD calls that build the stats are skipped.
        /// </summary>
        private bool mUpdateCounts = true;
        /// <summary>
        /// Kept only for the client through WasWaiting and SetWasWaiting; no other member of this
        /// class reads or changes it.
        /// </summary>
        private bool mWasWaiting;
        /// <summary>
        /// Args of the latest processing-begin event, and null before any begin and after each
        /// finish. A begin whose args are not ProcessingEventArgs also leaves it null, because of
        /// the as-cast.
        /// </summary>
        private ProcessingEventArgs mCurrent;
        /// <summary>
        /// Last progress message. Processing-begin sets it back to empty, but finish does not, so
        /// the last file's text stays readable after that file is done.
        /// </summary>
        private string mCurrentProgress = string.Empty;
        /// <summary>
        /// Last percent from a progress event. It is reset to 0 at each processing-begin and left
        /// unchanged by finish.
        /// </summary>
        private int mCurrentProgressBar;

        /// <summary>
        /// Each event here except OnPendingQueueChanged is raised by the HUD_ handler with the
        /// matching name. All of them except OnError pass this controller as sender in place of the
        /// HUD's sender; OnError passes only the args.
        /// </summary>
        public event EngineControllerStatusChangedHandler OnStatusChanged;
        public event MessageSinkControllerNotifyDestinationStatusHandler OnNotifyDestinationStatus;
        public event MessageSinkControllerNotifyUserHandler OnNotifyUser;
        public event ProviderInstanceEventArrivedHandler OnError;
        public event ProcessingEventHandler OnProcessingBegin;
        public event ProcessingProgressEventHandler OnProcessingProgress;
        public event ProcessingEventHandler OnProcessingFinish;
        /// <summary>
        /// Raised only from QueueChanged, that is after a processing begin or finish, and only
        /// while count updates are on.
        /// </summary>
        public event QueueChangedEventHandler OnPendingQueueChanged;
        public event FoldersRetrievedNotifyHandler OnNotifyFoldersRetrieved;
        public event FileRenameNotifyHandler OnNotifyFileRenamed;
        public event FileDeleteNotifyHandler OnNotifyFileDeleted;
        public event FileRevisionedNotifyHandler OnNotifyFileRevisioned;
        public event FileConflictNotifyHandler OnNotifyFileConflicted;
        public event FileMovedNotifyHandler OnNotifyFileMoved;
        public event FolderRenameNotifyHandler OnNotifyFolderRenamed;
        public event FolderDeleteNotifyHandler OnNotifyFolderDeleted;
        public event ServerInterruptionsNotifyHandler OnNotifyServerInterruptions;
        public event ProviderEventHandler OnNotifyServerPollingStart;
        public event ProviderEventHandler OnNotifyServerPollingComplete;
        public event NewDocumentsReconcileHandler OnNotifyReconcileArrievedDocuments;
        public event NewDocumentsNotifyHandler OnNotifyNewDocumentsArrieved;
        public event NewFolderMapNotifyHandler OnNotifyNewFolderMapArrived;
        public event RefreshGDriveNotifyHandler OnNotifyRefreshGDrive;
        public event GDriveUploadNotifyHandler OnNotifyGDriveUpload;
        public event FileUploadNotifyHandler OnNotifyFileUpload;
        public event AclEntriesRetrievedNotifyHandler OnNotifyAclEntriesRetrieved;
        public event RestoreLocalFileEventHandler OnRestoreLocalFile;

        /// <summary>
        /// Goes through the HUD setter, so the new controller is subscribed at once. A null hud
        /// leaves it with no subscriptions.
        /// </summary>
        public ProxyMessageSinkController(IProviderInstanceHUD hud)
        {
            HUD = hud;
        }

        /// <summary>
        /// Setting another HUD (the engine restarted) moves the event subscriptions to it.
        /// </summary>
        public IProviderInstanceHUD HUD
        {
            get { return mHUD; }
            set
            {
                // The old HUD's handlers are removed before the field changes, so the old engine
                // stops calling back here. Unsubscribe logs and swallows the failure when that
                // engine is unreachable.
                if (mHUD != null)
                    Unsubscribe(mHUD);
                // Setting the same HUD again first removes and then re-adds every handler, so each
                // HUD event still reaches this controller once and not twice.
                mHUD = value;
                if (mHUD != null)
                    Subscribe(mHUD);
            }
        }

        /// <summary>
        /// A null lease means the remoting lease never expires, so the engine can keep calling the
        /// public handlers for as long as the process lives.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            // Removes this controller's handlers from the HUD and clears mHUD. Subscribers to this
            // controller's own events are not removed.
            HUD = null;
        }

        #region the plan

        public Guid GetMessageSinkId()
        {
            // The sink's id is the provider instance ID the HUD reports, so this makes a remote
            // call each time.
            return mHUD.GetProviderInstanceID();
        }

        public string GetName()
        {
            return mHUD.GetName();
        }

        public void SetName(string name)
        {
            // Writes the "User Name" key under [Instance] and does not tell the HUD. GetName asks
            // the HUD instead of reading this key.
            Settings().SaveSettingStr("Instance", "User Name", name);
        }

        public StatusCode GetStatus()
        {
            return mHUD.GetStatus();
        }

        public string GetProviderType()
        {
            return mHUD.GetProviderType();
        }

        public IProvider GetProvider()
        {
            return mHUD.GetProvider();
        }

        public string PathToSettings()
        {
            return mHUD.PathToSettings();
        }

        public void SetUpdateCounts(bool bUpdate)
        {
            mUpdateCounts = bUpdate;
        }

        public bool NeedsVerification()
        {
            return mHUD.NeedsVerification();
        }

        public void SetNeedsVerification(bool bVerify, bool bFullVerify)
        {
            // bFullVerify is passed on unchanged; BackupNow and DoScheduledBackup always pass
            // false for it.
            mHUD.SetNeedsVerification(bVerify, bFullVerify);
        }

        public bool IsScheduled()
        {
            return mHUD.IsScheduled();
        }

        public void SetScheduled(bool bScheduled)
        {
            mHUD.SetScheduled(bScheduled);
        }

        /// <summary>
        /// A backup now, or at its scheduled time, is a verify of the plan.
        /// </summary>
        public void BackupNow()
        {
            // Asks for a non-full verification, the same request DoScheduledBackup makes.
            mHUD.SetNeedsVerification(true, false);
        }

        public void DoScheduledBackup()
        {
            mHUD.SetNeedsVerification(true, false);
        }

        #endregion

        #region pause

        public bool NeedsPauseTimer()
        {
            return mHUD.NeedsPauseTimer();
        }

        public void ResetNeedsPauseTimer()
        {
            mHUD.ResetNeedsPauseTimer();
        }

        public bool IsPaused()
        {
            return mHUD.IsPaused();
        }

        public void SetPaused(bool bPaused)
        {
            mHUD.SetPaused(bPaused);
        }

        /// <summary>
        /// Stops the plan's work, at once or within waitTime milliseconds.
        /// </summary>
        public void Pause(int waitTime, bool bPauseNow)
        {
            // The paused flag is set on the HUD before Stop is called. For example, Pause(5000,
            // false) calls Stop(5000), and Pause(5000, true) calls Stop(0).
            mHUD.SetPaused(true);
            mHUD.Stop(bPauseNow ? 0 : waitTime);
        }

        public void Resume()
        {
            // Only starts the HUD again; it does not clear the paused flag that Pause set through
            // SetPaused(true).
            mHUD.Start();
        }

        public int GetPauseIndex()
        {
            // Returns 0 when the PauseIndex key is missing, for example after
            // DeletePauseInfoFromConfigFile.
            return Settings().GetSettingInt("Instance", "PauseIndex", 0);
        }

        public void SetPauseIndex(int pauseIndex)
        {
            Settings().SaveSettingInt("Instance", "PauseIndex", pauseIndex);
        }

        public void SavePauseInfoToConfigFile(int pauseIndex, string resumeTime, bool bSchedule)
        {
            // One Settings object serves all three writes, so the plan's settings path is fetched
            // from the HUD once.
            Settings settings = Settings();
            settings.SaveSettingInt("Instance", "PauseIndex", pauseIndex);
            settings.SaveSettingStr("Instance", "PauseUntilTime", resumeTime);
            // Stored as text, so the file holds "True" or "False" from bool.ToString.
            settings.SaveSettingStr("Instance", "ScheduledBackup", bSchedule.ToString());
        }

        public void DeletePauseInfoFromConfigFile()
        {
            Settings settings = Settings();
            // Removes only PauseIndex and PauseUntilTime; the ScheduledBackup key written next to
            // them stays in the file.
            settings.DeleteKey("Instance", "PauseIndex");
            settings.DeleteKey("Instance", "PauseUntilTime");
        }

        public string GetPauseUntilTime()
        {
            // Returns an empty string when no resume time is stored.
            return Settings().GetSettingStr("Instance", "PauseUntilTime", string.Empty);
        }

        public void SetPauseUntilTime(string resumeTime)
        {
            Settings().SaveSettingStr("Instance", "PauseUntilTime", resumeTime);
        }

        public bool WasWaiting()
        {
            return mWasWaiting;
        }

        public void SetWasWaiting(bool bWasWaiting)
        {
            mWasWaiting = bWasWaiting;
        }

        #endregion

        #region the file being processed

        public string GetCurrentFile()
        {
            // Reads the field once into a local, so the null check and the File read see the same
            // object even if a finish event clears mCurrent in between.
            ProcessingEventArgs current = mCurrent;
            return current == null ? string.Empty : current.File;
        }

        public string GetCurrentFileURL()
        {
            ProcessingEventArgs current = mCurrent;
            // Returns an empty string when there is no current file, no message, or no SelfUri,
            // rather than null.
            return (current == null || current.Msg == null || current.Msg.SelfUri == null) ? string.Empty : current.Msg.SelfUri;
        }

        public string GetCurrentFileProgress()
        {
            // Returns the same field as GetCurrentProgress.
            return mCurrentProgress;
        }

        public int GetCurrentFileProgressBar()
        {
            // Returns the percent from the last progress event for the current file, or 0 before
            // the first progress event after a begin.
            return mCurrentProgressBar;
        }

        public string GetCurrentProgress()
        {
            return mCurrentProgress;
        }

        #endregion

        #region counts and lists

        public QueueStats GetPendingQueueStats()
        {
            QueueStats stats = new QueueStats();
            // Count and bytes come from two separate HUD calls, so each may reflect a different
            // moment of the queue.
            stats.count = mHUD.GetPendingCount();
            stats.bytes = mHUD.GetPendingBytes();
            return stats;
        }

        /// <summary>
        /// The messages processed lately.
        /// </summary>
        public IList GetLog()
        {
            // Drains the HUD's enumerator into a new ArrayList, giving the caller a list it can
            // index and count.
            return ToList(mHUD.EnumProcessed());
        }

        /// <summary>
        /// The plan's error log (AutoBackupErrorItem).
        /// </summary>
        public IList GetErrors()
        {
            return ToList(mHUD.EnumErrors());
        }

        public int GetBackedUpCount()
        {
            return mHUD.GetBackedUpCount();
        }

        public int GetBackedUpCount(string path)
        {
            return mHUD.GetBackedUpCount(path);
        }

        public bool IsRebuildingManifest()
        {
            return mHUD.IsRebuildingManifest();
        }

        public bool IsCopyingManifest()
        {
            return mHUD.IsCopyingManifest();
        }

        public ulong GetFreeSpace()
        {
            return mHUD.GetFreeSpace();
        }

        public ulong GetUsedSpace()
        {
            return mHUD.GetUsedSpace();
        }

        public ulong GetPendingRequiredSpace()
        {
            return mHUD.GetPendingRequiredSpace();
        }

        public int GetFileErrorCount()
        {
            return mHUD.GetFileErrorCount();
        }

        public int GetFileWarningCount()
        {
            return mHUD.GetFileWarningCount();
        }

        #endregion

        #region upload queue

        public bool RemoveFileFromUploadQueue(string filePath)
        {
            // These four return the HUD's result as is; this class keeps no queue state of its
            // own.
            return mHUD.RemoveFileFromUploadQueue(filePath);
        }

        public bool RetryFileFromUploadQueue(string filePath)
        {
            return mHUD.RetryFileFromUploadQueue(filePath);
        }

        public bool CancelFileFromUpload(string filePath)
        {
            return mHUD.CancelFileFromUpload(filePath);
        }

        public bool CancelAllUpload()
        {
            return mHUD.CancelAllUpload();
        }

        #endregion

        #region events from the HUD

        public void HUD_OnStatusChanged(EventArgs msg)
        {
            // Only MessageSinkStatusChangedEventArgs is relayed. Any other args are dropped, and
            // only the Status value is carried over into the new args.
            MessageSinkStatusChangedEventArgs args = msg as MessageSinkStatusChangedEventArgs;
            if (args != null)
                Fire(OnStatusChanged, this, new EngineControllerStatusChangedEventArgs(args.Status));
        }

        public void HUD_OnError(EventArgs msg)
        {
            // OnError's handler type takes just the args, so no sender is passed.
            Fire(OnError, msg);
        }

        public void HUD_OnProcessingBegin(EventArgs msg)
        {
            // The cached state is set before Fire, so a subscriber that calls GetCurrentFile or
            // GetCurrentFileProgressBar during OnProcessingBegin already sees the new file, an
            // empty message and 0.
            mCurrent = msg as ProcessingEventArgs;
            mCurrentProgress = string.Empty;
            mCurrentProgressBar = 0;
            Fire(OnProcessingBegin, this, msg);
            // Runs after the begin event, so queue subscribers hear of the change after the begin
            // subscribers.
            QueueChanged();
        }

        public void HUD_OnProcessingProgress(EventArgs msg)
        {
            ProcessingProgressEventArgs args = msg as ProcessingProgressEventArgs;
            // The cache changes only for ProcessingProgressEventArgs, but the event is raised with
            // whatever args arrived.
            if (args != null)
            {
                mCurrentProgress = args.Message;
                mCurrentProgressBar = args.PercentComplete;
            }
            Fire(OnProcessingProgress, this, msg);
        }

        public void HUD_OnProcessingFinish(EventArgs msg)
        {
            // Cleared before Fire, so OnProcessingFinish subscribers already get an empty string
            // from GetCurrentFile.
            mCurrent = null;
            Fire(OnProcessingFinish, this, msg);
            QueueChanged();
        }

        public void HUD_OnNotifyUser(EventArgs msg)
        {
            Fire(OnNotifyUser, this, msg);
        }

        public void HUD_OnNotifyDestinationStatus(EventArgs msg)
        {
            Fire(OnNotifyDestinationStatus, this, msg);
        }

        public void HUD_OnNotifyFoldersRetrieved(object sender, bool bUpload, object data)
        {
            // As in every relay below, the HUD's sender is ignored and this controller is passed
            // in its place; the other arguments go on unchanged and in the same order.
            Fire(OnNotifyFoldersRetrieved, this, bUpload, data);
        }

        public void HUD_OnNotifyFileRenamed(object sender, object data)
        {
            Fire(OnNotifyFileRenamed, this, data);
        }

        public void HUD_OnNotifyFileDeleted(object sender, object data)
        {
            Fire(OnNotifyFileDeleted, this, data);
        }

        public void HUD_OnNotifyFileRevisioned(object sender, bool bRemote, object data)
        {
            Fire(OnNotifyFileRevisioned, this, bRemote, data);
        }

        public void HUD_OnNotifyFileConflicted(object sender, object data)
        {
            Fire(OnNotifyFileConflicted, this, data);
        }

        public void HUD_OnNotifyFileMoved(object sender, object data)
        {
            Fire(OnNotifyFileMoved, this, data);
        }

        public void HUD_OnNotifyFolderRenamed(object sender, string newPath, object data)
        {
            Fire(OnNotifyFolderRenamed, this, newPath, data);
        }

        public void HUD_OnNotifyFolderDeleted(object sender, object data)
        {
            Fire(OnNotifyFolderDeleted, this, data);
        }

        public void HUD_OnNotifyServerInterruptions(object sender, bool bShow, string title, string message)
        {
            Fire(OnNotifyServerInterruptions, this, bShow, title, message);
        }

        public void HUD_OnNotifyServerPollingStart(object sender, ProviderEventArgs args)
        {
            Fire(OnNotifyServerPollingStart, this, args);
        }

        public void HUD_OnNotifyServerPollingComplete(object sender, ProviderEventArgs args)
        {
            Fire(OnNotifyServerPollingComplete, this, args);
        }

        public void HUD_OnNotifyReconcileArrievedDocuments(object sender, object data)
        {
            Fire(OnNotifyReconcileArrievedDocuments, this, data);
        }

        public void HUD_OnNotifyNewDocumentsArrieved(object sender, object data)
        {
            Fire(OnNotifyNewDocumentsArrieved, this, data);
        }

        public void HUD_OnNotifyNewFolderMapArrived(object sender, object data)
        {
            Fire(OnNotifyNewFolderMapArrived, this, data);
        }

        public void HUD_OnNotifyRefreshGDrive(object sender, object data)
        {
            Fire(OnNotifyRefreshGDrive, this, data);
        }

        public void HUD_OnNotifyGDriveUpload(object sender, bool bStart, object data)
        {
            Fire(OnNotifyGDriveUpload, this, bStart, data);
        }

        public void HUD_OnNotifyFileUpload(object sender, object data)
        {
            Fire(OnNotifyFileUpload, this, data);
        }

        public void HUD_OnNotifyAclEntriesRetrieved(object sender, string gDocId, bool isFolder, bool readOnly, object data)
        {
            Fire(OnNotifyAclEntriesRetrieved, this, gDocId, isFolder, readOnly, data);
        }

        public void HUD_OnRestoreLocalFile(object sender, RestoreLocalFileEventArgs args)
        {
            Fire(OnRestoreLocalFile, this, args);
        }

        #endregion

        private void QueueChanged()
        {
            // Checking for subscribers first avoids the two HUD calls for stats when nobody
            // listens; Fire would also return on a null handler.
            if (mUpdateCounts && OnPendingQueueChanged != null)
                Fire(OnPendingQueueChanged, this, new QueueChangedEventArgs(GetPendingQueueStats()));
        }

        private void Subscribe(IProviderInstanceHUD hud)
        {
            // Each handler added here needs its matching removal in Unsubscribe. Without it, a
            // replaced or disposed HUD would keep calling this controller.
            hud.OnNotifyFoldersRetrieved += new FoldersRetrievedNotifyHandler(HUD_OnNotifyFoldersRetrieved);
            hud.OnNotifyFileRenamed += new FileRenameNotifyHandler(HUD_OnNotifyFileRenamed);
            hud.OnNotifyFileDeleted += new FileDeleteNotifyHandler(HUD_OnNotifyFileDeleted);
            hud.OnNotifyFileRevisioned += new FileRevisionedNotifyHandler(HUD_OnNotifyFileRevisioned);
            hud.OnNotifyFileConflicted += new FileConflictNotifyHandler(HUD_OnNotifyFileConflicted);
            hud.OnNotifyFileMoved += new FileMovedNotifyHandler(HUD_OnNotifyFileMoved);
            hud.OnNotifyFolderRenamed += new FolderRenameNotifyHandler(HUD_OnNotifyFolderRenamed);
            hud.OnNotifyFolderDeleted += new FolderDeleteNotifyHandler(HUD_OnNotifyFolderDeleted);
            hud.OnNotifyServerInterruptions += new ServerInterruptionsNotifyHandler(HUD_OnNotifyServerInterruptions);
            hud.OnNotifyServerPollingStart += new ProviderEventHandler(HUD_OnNotifyServerPollingStart);
            hud.OnNotifyServerPollingComplete += new ProviderEventHandler(HUD_OnNotifyServerPollingComplete);
            hud.OnNotifyReconcileArrievedDocuments += new NewDocumentsReconcileHandler(HUD_OnNotifyReconcileArrievedDocuments);
            hud.OnNotifyNewDocumentsArrieved += new NewDocumentsNotifyHandler(HUD_OnNotifyNewDocumentsArrieved);
            hud.OnNotifyNewFolderMapArrived += new NewFolderMapNotifyHandler(HUD_OnNotifyNewFolderMapArrived);
            hud.OnNotifyRefreshGDrive += new RefreshGDriveNotifyHandler(HUD_OnNotifyRefreshGDrive);
            hud.OnNotifyGDriveUpload += new GDriveUploadNotifyHandler(HUD_OnNotifyGDriveUpload);
            hud.OnNotifyFileUpload += new FileUploadNotifyHandler(HUD_OnNotifyFileUpload);
            hud.OnNotifyAclEntriesRetrieved += new AclEntriesRetrievedNotifyHandler(HUD_OnNotifyAclEntriesRetrieved);
            hud.OnRestoreLocalFile += new RestoreLocalFileEventHandler(HUD_OnRestoreLocalFile);
            hud.OnStatusChanged += new ProviderInstanceEventArrivedHandler(HUD_OnStatusChanged);
            hud.OnError += new ProviderInstanceEventArrivedHandler(HUD_OnError);
            hud.OnProcessingBegin += new ProviderInstanceEventArrivedHandler(HUD_OnProcessingBegin);
            hud.OnProcessingProgress += new ProviderInstanceEventArrivedHandler(HUD_OnProcessingProgress);
            hud.OnProcessingFinish += new ProviderInstanceEventArrivedHandler(HUD_OnProcessingFinish);
            hud.OnNotifyUser += new ProviderInstanceEventArrivedHandler(HUD_OnNotifyUser);
            hud.OnNotifyDestinationStatus += new ProviderInstanceEventArrivedHandler(HUD_OnNotifyDestinationStatus);
        }

        private void Unsubscribe(IProviderInstanceHUD hud)
        {
            try
            {
                // A removal with a new delegate works because delegates compare equal when their
                // target and method match. All the removals share one try, so an exception at one
                // skips those after it.
                hud.OnNotifyFoldersRetrieved -= new FoldersRetrievedNotifyHandler(HUD_OnNotifyFoldersRetrieved);
                hud.OnNotifyFileRenamed -= new FileRenameNotifyHandler(HUD_OnNotifyFileRenamed);
                hud.OnNotifyFileDeleted -= new FileDeleteNotifyHandler(HUD_OnNotifyFileDeleted);
                hud.OnNotifyFileRevisioned -= new FileRevisionedNotifyHandler(HUD_OnNotifyFileRevisioned);
                hud.OnNotifyFileConflicted -= new FileConflictNotifyHandler(HUD_OnNotifyFileConflicted);
                hud.OnNotifyFileMoved -= new FileMovedNotifyHandler(HUD_OnNotifyFileMoved);
                hud.OnNotifyFolderRenamed -= new FolderRenameNotifyHandler(HUD_OnNotifyFolderRenamed);
                hud.OnNotifyFolderDeleted -= new FolderDeleteNotifyHandler(HUD_OnNotifyFolderDeleted);
                hud.OnNotifyServerInterruptions -= new ServerInterruptionsNotifyHandler(HUD_OnNotifyServerInterruptions);
                hud.OnNotifyServerPollingStart -= new ProviderEventHandler(HUD_OnNotifyServerPollingStart);
                hud.OnNotifyServerPollingComplete -= new ProviderEventHandler(HUD_OnNotifyServerPollingComplete);
                hud.OnNotifyReconcileArrievedDocuments -= new NewDocumentsReconcileHandler(HUD_OnNotifyReconcileArrievedDocuments);
                hud.OnNotifyNewDocumentsArrieved -= new NewDocumentsNotifyHandler(HUD_OnNotifyNewDocumentsArrieved);
                hud.OnNotifyNewFolderMapArrived -= new NewFolderMapNotifyHandler(HUD_OnNotifyNewFolderMapArrived);
                hud.OnNotifyRefreshGDrive -= new RefreshGDriveNotifyHandler(HUD_OnNotifyRefreshGDrive);
                hud.OnNotifyGDriveUpload -= new GDriveUploadNotifyHandler(HUD_OnNotifyGDriveUpload);
                hud.OnNotifyFileUpload -= new FileUploadNotifyHandler(HUD_OnNotifyFileUpload);
                hud.OnNotifyAclEntriesRetrieved -= new AclEntriesRetrievedNotifyHandler(HUD_OnNotifyAclEntriesRetrieved);
                hud.OnRestoreLocalFile -= new RestoreLocalFileEventHandler(HUD_OnRestoreLocalFile);
                hud.OnStatusChanged -= new ProviderInstanceEventArrivedHandler(HUD_OnStatusChanged);
                hud.OnError -= new ProviderInstanceEventArrivedHandler(HUD_OnError);
                hud.OnProcessingBegin -= new ProviderInstanceEventArrivedHandler(HUD_OnProcessingBegin);
                hud.OnProcessingProgress -= new ProviderInstanceEventArrivedHandler(HUD_OnProcessingProgress);
                hud.OnProcessingFinish -= new ProviderInstanceEventArrivedHandler(HUD_OnProcessingFinish);
                hud.OnNotifyUser -= new ProviderInstanceEventArrivedHandler(HUD_OnNotifyUser);
                hud.OnNotifyDestinationStatus -= new ProviderInstanceEventArrivedHandler(HUD_OnNotifyDestinationStatus);
            }
            catch (Exception e)
            {
                // The engine may be gone already.
                DBG.VERBOSE("ProxyMessageSinkController::Unsubscribe - " + e.Message);
            }
        }

        private Settings Settings()
        {
            // Builds a new Settings on each call from the HUD's settings path, so every pause or
            // name access makes a remote PathToSettings call.
            return new Settings(string.Empty, mHUD.PathToSettings());
        }

        private static IList ToList(IEnumerator items)
        {
            ArrayList list = new ArrayList();
            // Reads from where the enumerator stands, without Reset. An enumerator with no items
            // gives an empty list.
            while (items.MoveNext())
                list.Add(items.Current);
            return list;
        }

        /// <summary>
        /// Calls each subscriber in turn; a failing one is logged and the others still get the
        /// event.
        /// </summary>
        private static void Fire(Delegate handler, params object[] args)
        {
            // A field-like event with no subscribers is null, so this covers events nobody listens
            // to.
            if (handler == null)
                return;
            // The invocation list is copied before the loop, so subscribers added or removed
            // during the loop do not change this round.
            foreach (Delegate subscriber in handler.GetInvocationList())
            {
                try
                {
                    // The params array must match the delegate's parameters. For example,
                    // Fire(OnNotifyFileRevisioned, this, bRemote, data) gives three args for
                    // (sender, bool, data). A count or type mismatch throws and is logged like a
                    // failing subscriber, and an exception a subscriber throws arrives wrapped in
                    // TargetInvocationException.
                    subscriber.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    DBG.WARNING("ProxyMessageSinkController - a subscriber failed: " + e.Message);
                }
            }
        }
    }
}
