/*
 * Declares the contract through which clients reach a plan: flag queries and setters, start and
 * stop, identity and images, queue access, counts and space figures, enumerations, user
 * intervention tasks, the upload-queue operations and the republished events. ProviderInstanceHUD
 * implements it, mostly by reading from or forwarding to the wrapped ProviderInstance.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;


using DrariFen.EvriMex.Utility;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.MessageQueue;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// ProviderInstanceHUD
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IProviderInstanceHUD
    {
        /// <summary>
        /// Each Is or Needs query pairs with the setter or reset that follows it;
        /// ProviderInstanceHUD keeps the scheduled and paused flags itself, while the verification
        /// and pause-timer flags live on the instance.
        /// </summary>
        bool NeedsVerification();
        void SetNeedsVerification(bool bNeeded, bool bFullVerify);
        bool IsScheduled();
        void SetScheduled(bool bScheduled);
        bool NeedsPauseTimer();
        void ResetNeedsPauseTimer();
        bool IsPaused();
        void SetPaused(bool bPaused);
        void Start();
        /// <summary>
        /// waitTime is handed to the sink's Stop as it is.
        /// </summary>
        void Stop( int waitTime );
        string GetName();
        Guid GetProviderInstanceID();
        string GetProviderType();
        Stream GetImageStream();
        Stream GetGrayImageStream();
        IProvider GetProvider();
        /// <summary>
        /// In ProviderInstanceHUD all four queue getters return upload-side queues.
        /// </summary>
        IMessageQueue GetPreInputQueue();
        IMessageQueue GetInputQueue();
        IMessageQueue GetOutputQueue();
        IMessageQueue GetErrorQueue();
        /// <summary>
        /// Suspended while paused, otherwise computed from the sink.
        /// </summary>
        StatusCode GetStatus();
        string PathToSettings();
        /// <summary>
        /// Covers staged and queued items of both directions, while GetPendingBytes covers only the
        /// upload queues.
        /// </summary>
        int GetPendingCount();
        ulong GetPendingBytes();
        int GetProcessedCount();
        int GetBackedUpCount();
        int GetBackedUpCount(string path);
        bool IsInitializing();
        bool IsRebuildingManifest();
        bool IsCopyingManifest();
        int GetFileErrorCount();
        int GetFileWarningCount();
        ulong GetFreeSpace();
        ulong GetUsedSpace();
        ulong GetPendingRequiredSpace();
        /// <summary>
        /// Number of items in the retry queues, separate from GetFileErrorCount.
        /// </summary>
        int GetErrorCount();
        int GetWorkingCount();
        IEnumerator EnumPending();
        IEnumerator EnumProcessed();
        IEnumerator EnumErrors();
        IEnumerator EnumWorking();
        
        /// <summary>
        /// Returns a copy of the task list.
        /// </summary>
        IUserInterventionTask[] GetUserInterventionTasks();
        int GetUserInterventionTaskCount();
        void AddUserInterventionTask(IUserInterventionTask task);
        void RemoveUserInterventionTask(IUserInterventionTask task);
        /// <summary>
        /// Handlers of type ProviderInstanceEventArrivedHandler get one EventArgs; the other events
        /// keep the provider's signatures, with the HUD passed as sender.
        /// </summary>
        event ProviderInstanceEventArrivedHandler OnStatusChanged;
        event ProviderInstanceEventArrivedHandler OnError;
        event ProviderInstanceEventArrivedHandler OnProcessingBegin;
        event ProviderInstanceEventArrivedHandler OnProcessingFinish;
        event ProviderInstanceEventArrivedHandler OnProcessingProgress;
        event ProviderInstanceEventArrivedHandler OnNotifyUser;

        event ProviderInstanceEventArrivedHandler OnNotifyDestinationStatus;
        event ProviderInstanceEventArrivedHandler OnProgress;
        event RestoreLocalFileEventHandler OnRestoreLocalFile;

        event FoldersRetrievedNotifyHandler OnNotifyFoldersRetrieved;
        event FileRenameNotifyHandler OnNotifyFileRenamed;
        event FileDeleteNotifyHandler OnNotifyFileDeleted;
        event FileRevisionedNotifyHandler OnNotifyFileRevisioned;
        event FileConflictNotifyHandler OnNotifyFileConflicted;
        event FileMovedNotifyHandler OnNotifyFileMoved;
        event FolderRenameNotifyHandler OnNotifyFolderRenamed;
        event FolderDeleteNotifyHandler OnNotifyFolderDeleted;
        event IgnorePathNotifyHandler OnNotifyPathIgnored;
        event ServerInterruptionsNotifyHandler OnNotifyServerInterruptions;
        event ProviderEventHandler OnNotifyServerPollingStart;
        event ProviderEventHandler OnNotifyServerPollingComplete;
        event NewDocumentsNotifyHandler OnNotifyNewDocumentsArrieved;
        event NewFolderMapNotifyHandler OnNotifyNewFolderMapArrived;
        event RefreshGDriveNotifyHandler OnNotifyRefreshGDrive;
        event GDriveUploadNotifyHandler OnNotifyGDriveUpload;
        event NewDocumentsReconcileHandler OnNotifyReconcileArrievedDocuments;
        event FileUploadNotifyHandler OnNotifyFileUpload;
        event AclEntriesRetrievedNotifyHandler OnNotifyAclEntriesRetrieved;

        bool RemoveFileFromUploadQueue(string filePath);
        bool CancelFileFromUpload(string filePath);
        bool RetryFileFromUploadQueue(string filePath);
        bool CancelAllUpload();
    }
}
