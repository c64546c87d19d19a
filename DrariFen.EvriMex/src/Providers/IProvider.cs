/*
 * Declares the contract each provider meets. It covers lifecycle calls from Init with a
 * ProviderInfo through Config, Connect, Start, Stop and DeInit, file counters split by upload and
 * download, manifest, trash and revision restores, Google document folder lookups, and Perform*
 * operations driven by a Message. Twenty-one events report changes to listeners. An event can only
 * be raised inside its own class, so outside code calls the public DoNotify* methods instead;
 * three of them are named after NotifyServerPollingStart, NotifyServerPollingComplete and
 * NotifyPathIgnored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.DataAccess;
using Google.Documents;
using Google.GData.Documents;

namespace DrariFen.EvriMex.Providers
{
    public interface IProvider : IDisposable
    {
        event ProviderEventHandler Notify;
        event FoldersRetrievedNotifyHandler NotifyFoldersRetrieved;
        event FileRenameNotifyHandler NotifyFileRenamed;
        event FileDeleteNotifyHandler NotifyFileDeleted;
        event FileRevisionedNotifyHandler NotifyFileRevisioned;
        event FileConflictNotifyHandler NotifyFileConflicted;
        event FileMovedNotifyHandler NotifyFileMoved;
        event FolderRenameNotifyHandler NotifyFolderRenamed;
        event FolderDeleteNotifyHandler NotifyFolderDeleted;
        event IgnorePathNotifyHandler NotifyPathIgnored;
        event ServerInterruptionsNotifyHandler NotifyServerInterruptions;
        event ProviderEventHandler NotifyServerPollingStart;
        event ProviderEventHandler NotifyServerPollingComplete;
        event NewDocumentsNotifyHandler NotifyNewDocumentsArrieved;
        event NewFolderMapNotifyHandler NotifyNewFolderMapArrived;
        event RefreshGDriveNotifyHandler NotifyRefreshGDrive;
        event GDriveUploadNotifyHandler NotifyGDriveUpload;
        event NewDocumentsReconcileHandler NotifyReconcileArrievedDocuments;
        event NotifyManualFileDownload NotifyManualFileDownloadRequested;
        event FileUploadNotifyHandler NotifyFileUpload;
        event AclEntriesRetrievedNotifyHandler NotifyAclEntriesRetrieved;

        void Init(ProviderInfo info);
        void DeInit();
        void Config(Hashtable settings);
        bool Connect();
        bool ReadyToProcess(bool connectIfNecessary);
        void Start();
        /// <summary>
        /// Stop takes a waitTime, as the engine's per-provider Pause does.
        /// </summary>
        void Stop(int waitTime);
        ProviderInfo GetInfo();
        Hashtable GetConfig();
        Stream GetImageStream();
        Stream GetGrayImageStream();
        bool NeedsMaintenance();
        void DoMaintenance();
        ArrayList GetRSSPollMessages();
        bool StoreIdentifierFile(string jobId);
        bool StoreMetaData(string name, Stream value);
        Stream GetMetaData(string name);
        void ChangePassword(string oldPassword, string newPassword);
        void Flush();
        /// <summary>
        /// Totals and processed counts come in three pairs: all files, uploads and downloads.
        /// ClearProcessedFileInfo and the two AddToTotalFiles overloads, one taking a Message and
        /// one an Array with a checkInfo flag, are the declared members that act on them.
        /// </summary>
        int GetTotalFiles();
        int GetProcessedFiles();
        int GetTotalUploadFiles();
        int GetProcessedUploadFiles();
        int GetTotalDownloadFiles();
        int GetProcessedDownloadFiles();
        void ClearProcessedFileInfo();
        void AddToTotalFiles(Message message);
        void AddToTotalFiles(Array info, bool checkInfo);
        /// <summary>
        /// These two methods form a pair keyed by the same Message.
        /// </summary>
        bool IsFileScheduledForUpload(Message message);
        void ClearScheduledFileForUpload(Message message);
        bool AddSelectedFileToManifest(string filePath);
        bool HasNewFiles();
        ulong GetAvailableSpace();
        bool IsDownloadFile(string path);
        ArrayList GetSelectedFilesFromManifest();
        List<GDocsFolder> GetAllGDocsFolders();
        GDocsFolder GetGDocFolderForDocId(string docId);
        Hashtable GetFolderDocuments();
        /// <summary>
        /// Takes another IProvider as its first argument, along with the Message.
        /// </summary>
        bool RestoreFileToManifest(IProvider provider, Message msg);
        string GetOwnerName();
        string GetShareName();
        /// <summary>
        /// The parameter type comes from System.Windows.Forms, so any assembly that implements
        /// IProvider must reference it.
        /// </summary>
        void SetParent(System.Windows.Forms.IWin32Window parent);
        /// <summary>
        /// Both this method and PerformTrashItemCleanup take a path plus an isOriginalPath flag.
        /// </summary>
        bool RestoreFromTrashFolder(string filePath, bool isOriginalPath);
        bool RestoreFromRevisionFolder(string revisionedFilePath);
        ResultCode RenameDirectory(string oldName, string newName);
        /// <summary>
        /// The three lists are ref parameters, so callers must pass assigned variables, and the
        /// implementation may replace the list objects as well as fill them.
        /// </summary>
        bool GetAllFilesAndFoldersInManifest(ref List<FileInfoInManifest> fileList, ref List<FolderInfoInManifest> folderList, ref List<ACLInfoInManifest> aclList);
        List<ChangeManagerEventArgs> VerifyLocalFiles();
        void DoNotifyServerPollingStart(ProviderEventArgs args);
        void DoNotifyServerPollingComplete(ProviderEventArgs args);
        /// <summary>
        /// The document type is the Google.Documents Document.DocumentType enum; msgID is a Guid,
        /// not a Message.
        /// </summary>
        void RequestManualFileDownload(string gDocId, Document.DocumentType docType, string newFilePath, bool isOpenAs, Guid msgID, bool showFileAfterDownloadCompleted);
        void PerformTrashCleanup();
        void PerformTrashItemCleanup(string filePath, bool isOriginalPath);
        /// <summary>
        /// One overload spells out the IDs, paths, ETag and name; the other takes a Message, as the
        /// folder, rename, star, hide and create calls below do.
        /// </summary>
        void PerformFileMove(string gDocId, string gDocFolderId, string previousPath, string newPath, string newETag, string fileName, bool isRootFolder);
        void PerformFileMove(Message msg);
        void PerformFolderMove(Message msg);
        void PerformFileRename(Message msg);
        void PerformStarFile(Message msg);
        void PerformHideFile(Message msg);
        void PerformCreateFolder(Message msg);
        void PerformFolderRename(Message msg);
        void DoNotifyPathIgnored(bool bAdd, object data);
        bool CancelFileFromUpload(string filePath);
        void DoNotifyFileCreatedOrChanged(Message msg);
        bool OnlineNow();
        bool MoveToTrashFolder(Message msg);
        DocumentEntry GetExistingDocumentEntry(string gDocID);
        void AddExistingFolder(DocumentEntry documentEntry);
        void AddExistingFile(DocumentEntry documentEntry);
    }
}
