/*
 * Declares a per-sink controller: identity and name, status, pause and schedule state with a
 * resume time, current-file progress, queue stats, logs and errors, space figures, backup
 * triggers, and cancel or retry of queued uploads. Many of its twenty-seven events mirror
 * IProvider's Notify* events in both name and delegate type, and GetProvider exposes the provider
 * behind the sink.
 */
using System;
using System.Collections;
using DrariFen.EvriMex.Providers;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
	/// <summary>
	/// These four sink delegates take only the event args; the two controller delegates below also
	/// take an object sender first.
	/// </summary>
	public delegate void MessageSinkStatusChangedEventHandler(MessageSinkStatusChangedEventArgs msg);
	public delegate void MessageSinkProgressEventHandler(ProgressEventArgs msg);
	public delegate void MessageSinkNotifyDestinationStatusEventHandler(NotifyDestinationStatusEventArgs msg);
	public delegate void MessageSinkNotifyUserEventHandler(NotifyUserEventArgs msg);

	public delegate void MessageSinkControllerNotifyUserHandler(object sender,NotifyUserEventArgs args);
	public delegate void MessageSinkControllerNotifyDestinationStatusHandler(object sender,NotifyDestinationStatusEventArgs args);

	/// <summary>
	/// Values are explicit and don't follow declaration order: Renamed is 10 though it is listed
	/// fifth, and no member has 6, so a new member needs a number not yet taken.
	/// </summary>
	public enum MessageSinkResultCode : int {
		BackedUp = 0, Deleted = 1, AlreadyBackedUp =
		2, FileNotFound = 3, 
		Renamed = 10, OutOfSpaceError = 4, ConfigurationError = 
		5, TransientError = 7, RejectedError 
		= 8, UnknownError = 9, RulePathMissing = 11, 
		DestNotAvail = 12 };

    /// <summary>
    /// Available is implicitly 0 and Unavailable is 1; Ready is an alias, also 0, so it compares
    /// equal to Available.
    /// </summary>
    public enum ProviderDestinationStatus { Available, Unavailable, Ready = Available };

    /// <summary>
    /// GetFreeSpace, GetUsedSpace and GetPendingRequiredSpace return ulong, a type outside the CLS,
    /// which the CLSCompliant(false) mark covers.
    /// </summary>
    [CLSCompliant(false)]
	public interface IMessageSinkController
	{
		Guid		GetMessageSinkId();


		string		GetName();
        void        SetName(string name);
		StatusCode	GetStatus();
        string      GetCurrentProgress();
        void        SetUpdateCounts(bool bUpdate);
        bool        NeedsVerification();
        /// <summary>
        /// Takes a second flag, bFullVerify, that NeedsVerification doesn't return;
        /// IEngineController.VerifyMessageSink takes the same flag alongside a provider ID.
        /// </summary>
        void        SetNeedsVerification(bool bVerify, bool bFullVerify);
        bool        IsScheduled();
        void        SetScheduled(bool bScheduled);
        bool        NeedsPauseTimer();
        void        ResetNeedsPauseTimer();
        bool        IsPaused();
        void        SetPaused(bool bPaused);
        int         GetPauseIndex();
        void        SetPauseIndex(int pauseIndex);
        /// <summary>
        /// Takes in one call the pause index, resume time and schedule flag that SetPauseIndex,
        /// SetPauseUntilTime and SetScheduled set one at a time; the resume time is passed as a
        /// plain string.
        /// </summary>
        void        SavePauseInfoToConfigFile(int pauseIndex, string resumeTime, bool bSchedule);
        void        DeletePauseInfoFromConfigFile();
		string		GetPauseUntilTime();
        void        SetPauseUntilTime(string resumeTime);
        bool        WasWaiting();
        void        SetWasWaiting(bool bWasWaiting);

        string      GetCurrentFile();
        string      GetCurrentFileURL();
        string      GetCurrentFileProgress();
        int         GetCurrentFileProgressBar();
        /// <summary>
        /// This Pause takes a waitTime and a bPauseNow flag but no ID, whereas the engine-level
        /// Pause(Guid, int) takes the ID along with its waitTime.
        /// </summary>
        void        Pause(int waitTime, bool bPauseNow);
        void        Resume();

		/// <summary>
		/// Reuses the engine's EngineControllerStatusChangedHandler, so a single handler method can
		/// serve both the engine and each sink.
		/// </summary>
		event	EngineControllerStatusChangedHandler			OnStatusChanged;

		event	MessageSinkControllerNotifyDestinationStatusHandler	OnNotifyDestinationStatus;
		event	MessageSinkControllerNotifyUserHandler			OnNotifyUser;

        event DrariFen.EvriMex.Providers.ProviderInstanceEventArrivedHandler OnError;

		event ProcessingEventHandler									OnProcessingBegin;
		event ProcessingProgressEventHandler							OnProcessingProgress;
		event ProcessingEventHandler									OnProcessingFinish;
		event QueueChangedEventHandler									OnPendingQueueChanged;

		event RestoreLocalFileEventHandler								OnRestoreLocalFile;

        event FoldersRetrievedNotifyHandler OnNotifyFoldersRetrieved;
        event FileRenameNotifyHandler OnNotifyFileRenamed;
        event FileDeleteNotifyHandler OnNotifyFileDeleted;
        event FileRevisionedNotifyHandler OnNotifyFileRevisioned;
        event FileConflictNotifyHandler OnNotifyFileConflicted;
        event FileMovedNotifyHandler OnNotifyFileMoved;
        event FolderRenameNotifyHandler OnNotifyFolderRenamed;
        event FolderDeleteNotifyHandler OnNotifyFolderDeleted;
        event ServerInterruptionsNotifyHandler OnNotifyServerInterruptions;
        event ProviderEventHandler OnNotifyServerPollingStart;
        event ProviderEventHandler OnNotifyServerPollingComplete;
        event NewDocumentsReconcileHandler OnNotifyReconcileArrievedDocuments;
        event NewDocumentsNotifyHandler OnNotifyNewDocumentsArrieved;
        event NewFolderMapNotifyHandler OnNotifyNewFolderMapArrived;

        event RefreshGDriveNotifyHandler OnNotifyRefreshGDrive;
        event GDriveUploadNotifyHandler OnNotifyGDriveUpload;
        event FileUploadNotifyHandler OnNotifyFileUpload;
        event AclEntriesRetrievedNotifyHandler OnNotifyAclEntriesRetrieved;

		/// <summary>
		/// QueueStats gives the pending count as a long and the bytes as a ulong.
		/// </summary>
		QueueStats	GetPendingQueueStats();
		IList	GetLog();
		IList	GetErrors();

		string	GetProviderType();
		IProvider GetProvider();

        int GetBackedUpCount();
        int GetBackedUpCount(string path);

        bool IsRebuildingManifest();
        bool IsCopyingManifest();

        ulong GetFreeSpace();
        ulong GetUsedSpace();
        string PathToSettings();

        ulong GetPendingRequiredSpace();		//Number of bytes required to process all messages

		void BackupNow();
		void DoScheduledBackup();

        int GetFileErrorCount();
        int GetFileWarningCount();

        /// <summary>
        /// Three of these take a file path, and all four return a bool.
        /// </summary>
        bool RemoveFileFromUploadQueue(string filePath);
		bool RetryFileFromUploadQueue(string filePath);
		bool CancelFileFromUpload(string filePath);
        bool CancelAllUpload();
	}
}
