/*
 * Defines the action codes that screens pass through the RaiseAction callback, along with a sender
 * and an untyped data object, and also the SplashData record. The enum's first block is numbered
 * implicitly from 0. The host-only block continues that numbering. The last block gives second
 * names that share the value of an earlier member, so a handler reached under either name sees the
 * same number.
 */
using System;

namespace DrariFen.Client.UI
{
    /// <summary>
    /// Any Action Typye PerformAction Function document
    /// </summary>
    public enum ActionTypes
    {
        /// <summary>
        /// Values count up from 0 in declaration order: ShowConfiguration is 0, PerformLoginProcess
        /// is 5 and AddToContactList is 69, so inserting a member here renumbers every later
        /// member.
        /// </summary>
        ShowConfiguration,
        ShowAccountInformation,
        ShowPreferences,
        ShowActivities,
        ShowAbout,
        PerformLoginProcess,
        SkipLoginProcess,
        CancelLoginProcess,
        RememberCredentials,
        BrowseFolder,
        AddFolder,
        RemoveFolder,
        DeactivateFolder,
        ActivateFolder,
        SyncFilesInterval,
        PerformDownloadProcess,
        LeftMenuSelected,
        FilesDragged,
        DeleteFile,
        DeleteFiles,
        DeleteUploadErrorFile,
        ShowShareWindow,
        SetFileStarred,
        SetFileHidden,
        RenameFile,
        ShowFileRevisions,
        RenameFolder,
        UserIntervention,
        RestoreDeletedFile,
        RestoreRevisionFile,
        PerformRegistrationProcess,
        ClearThisItem,
        ResolveConflict,
        RenameDirToUpload,
        RenameFileToUpload,
        CancelFileUpload,
        CancelAllUpload,
        RefreshRssFeed,
        AddExcludedFile,
        RequestManualDownload,
        RequestManualDownloadAsPdf,
        RequestManualDownloadAsDocument,
        RequestManualDownloadAsSpreadsheet,
        RequestManualDownloadAsPresentation,
        UpdateSplashScreen,
        ShowSendFeedback,
        CheckForUpdates,
        EmptyTrashedItems,
        EmptyTrashedItem,
        MoveFileToFolder,
        MoveFolderToFolder,
        RemoveFromUploadQueue,
        RetryFromUploadQueue,
        NotifySearch,
        NotifyFileOpen,
        ImportDocument,
        ImportSpreadSheet,
        ImportPresentation,
        ImportAsGoogleDocs,
        LogOutProcess,
        CheckTrialStatus,
        ShowRegistration,
        ServerFileMoveLocalLock,
        ServerFolderMoveLocalLock,
        NotifyFilesDragged,
        OpenLocalFile,
        OpenLocalFileAsOfficeDoc,
        OpenLocalFileAsPDF,
        OpenAsFileType,
        AddToContactList,

        // Actions the host (MainFormEx) raises or handles that the screens have no name for.
        DownloadFileTxt,
        /// <summary>
        /// These continue after AddToContactList, so DownloadFileTxt is 70 and
        /// ConflictedItemResolved is 75.
        /// </summary>
        BusySpinnerStarted,
        OpenFile,
        IncreaseSourceClickMetric,
        IncreaseOnlineActionMetric,
        ConflictedItemResolved,

        // The host's names for the actions above: each stands for the action the screens raise,
        // so a raised action reaches the host's case of the same meaning (and the same data).
        LoginComplete = PerformLoginProcess,
        LogInShowLoginCtrl = SkipLoginProcess,
        ShowSplash = UpdateSplashScreen,
        AccountInformation = ShowAccountInformation,
        ActivationCode = ShowRegistration,
        SendFeedBack = ShowSendFeedback,
        Logoff = LogOutProcess,
        SyncNow = RefreshRssFeed,
        CreateFolder = FilesDragged,
        DragDrop = ImportAsGoogleDocs,
        DragDropWithJson = ImportDocument,
        DragDropWithJsonSheet = ImportSpreadSheet,
        DragDropWithJsonDraw = ImportPresentation,
        DownloadFileDocx = RequestManualDownloadAsDocument,
        DownloadFileXlsx = RequestManualDownloadAsSpreadsheet,
        DownloadFilePdf = RequestManualDownloadAsPdf,
        DownloadFilePpt = RequestManualDownloadAsPresentation,
        StarFile = SetFileStarred,
        HideFile = SetFileHidden,
        PushToLocalFolder = RestoreRevisionFile,
        MoveFilePath = MoveFileToFolder,
        MoveFolderPath = MoveFolderToFolder,
        EmptyTrash = EmptyTrashedItems,
        TrashItemCleanup = EmptyTrashedItem,
        ClearOutBoxItem = RemoveFromUploadQueue,
        CancelOutBoxItem = CancelFileUpload,
        RetryOutBoxItem = RetryFromUploadQueue,
        OutBoxItemResolved = NotifyFilesDragged,
        TrialUserNotify = CheckTrialStatus,
        DoServerMoveLockFileOpen = ServerFileMoveLocalLock,
        DoServerMoveLockDirOpen = ServerFolderMoveLocalLock
    };

    /// <summary>
    /// As a struct it is copied on assignment and boxed when passed as RaiseAction's Object data,
    /// so a receiver must unbox it as SplashData, and edits to that copy don't reach the sender.
    /// </summary>
    public struct SplashData
    {
        public bool ShowSplash;
        public String Message;
        public int CurrentProgress;
        public int Total;
    };

    /// <summary>
    /// Nothing here ties a type of data to an action, so the sender and receiver of each action
    /// must agree on it.
    /// </summary>
    public delegate void RaiseAction(Object sender, ActionTypes action, Object data);
}
