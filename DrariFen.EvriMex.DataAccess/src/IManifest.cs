/*
 * Declares the contract for a store that tracks local directories, files and their timed
 * instances, selected files, and the matching remote folders, documents, revisions, trashed items
 * and upload paths. It also declares the ItemTypes and SyncConflictType enums used across the data
 * layer. Callers address items by path string, by numeric id or by remote document id. No
 * behaviour is defined here, so storage, ordering and error handling are left to each
 * implementation.
 */
using Google.Documents;

using DBG = DrariFen.Utility.DBG;

namespace DrariFen.EvriMex.DataAccess
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Google.GData.Documents;


    public interface IManifest
    {
        #region Basic Interfaces
        void Clear();
        void Save();

        // Directory Functions
        long AddDirectory(string path);

        // File Functions
        long AddFileInstance(string dirPath, FileInstance instance);

        /// <summary>
        /// Overload of the AddFileInstance above, taking a file path and a GDocFileInstance; the
        /// compiler picks between the two from the declared type of the instance argument.
        /// </summary>
        long AddFileInstance(string filePath, GDocFileInstance instance);

        /// <summary>
        /// Times travel as long numbers here, in GetFileModifiedDate and GetLastMetadataUpdate, and
        /// in the deleted-item and upload-path members. InstanceExists, RemoveInstance and
        /// GetInstanceByLastMod take DateTime instead, and the long encoding is not fixed by this
        /// interface.
        /// </summary>
        void UpdateFileMetadata(string filePath, long updateDate, string uploader);
        
        // File Selection Functions
        long AddSelectedFile(string filePath);
        /// <summary>
        /// Returns an untyped ArrayList, so callers cast each element;
        /// CreateAndPopulateSelectedFilesTable does the same.
        /// </summary>
        ArrayList GetSelectedFiles();

        // Check functions
        bool DirectoryExists(string dirPath);
        bool DirectoryDeleted(string dirPath);
        bool SelectedFileExists(string filePath);
        bool FileExists(string filePath);
        bool InstanceExists(string fileName);
        /// <summary>
        /// A time given as a string binds to this overload and a DateTime to the next; the string's
        /// format is not fixed by the interface.
        /// </summary>
        bool InstanceExists(string filePath, string lastModifiedUtc);
        bool InstanceExists(string filePath, DateTime lastModifiedUtc);

        long GetFileModifiedDate(string fileName);
        long GetLastMetadataUpdate(string fileName);

        // Create tables & populate (for UI Browse)
        ArrayList CreateAndPopulateSelectedFilesTable();
        long AddGDirectory(string path, string given_name, string remote_path, string parent_id, string gid
            , string ownerName, string ownerEmail, bool readOnly);
        // Google Sync related functions
        void DeleteGDirectory(string gDocId);



        #endregion

        #region Enum files and directories
        string[] EnumDirectoriesForDirectory(string dirPath);
        string[] EnumFilesForDirectory(string dirPath);
        string[] EnumAllFilesWithFileExtension(string fileExt);
        FSItem[] EnumDirectoryItemsForDirectory(string dirPath);
        FSItem[] EnumFileItemsForDirectory(string dirPath);
        FSItem[] EnumFileItemsWithFileExtension(string fileExt);
        FSItem[] EnumDeletedFileItemsForDirectory(long dirId, long dateStart, long dateEnd);
        FileInstance[] EnumInstancesForFile(string filePath, bool includePurgeable);
        FileInstance[] EnumPurgeableInstances(string filePath);
        string[] EnumAllDeletedFiles();
        string[] EnumAllDeletedDirectories();

        #endregion

        #region delete & remove functions

        void RemoveDirectory(string dirPath);
        void RemoveFile(string filePath);
        void RemoveInstance(string filePath, DateTime lastModifiedUtc);
        bool RemoveSelectedFile(string path);
        void MarkDirectoryDeleted(string dirPath, bool deleted);
        void MarkFileDeleted(string filePath, bool deleted);
        void MarkInstancePurgeable(FileInstance instance, bool purgeable);

        #endregion

        #region rename & move functions
        void RenameFile(string oldPath, string newPath);
        void MoveFile(string oldPath, string newName);
        void RenameDirectory(string oldPath, string newPath);
        #endregion
        
        #region get file instance functions
        FileInstance GetInstanceByInstanceId(string filePath, long instanceId);
        FileInstance GetInstanceByLastMod(string filePath, DateTime lastModified);
        FileInstance GetLatestInstance(string filePath);
        #endregion

        #region misc query functions

        long CalculateTotalFileSize(string basePath, bool latestInstanceOnly);
        long CalculateFileCount(string basePath);
        ItemTypes GetItemType(string pathToItem);

        #endregion

        #region setting/getting persistent variables in manifest file

        void SetProperty(string propertyName, string propertyValue);
        string GetProperty(string propertyName);

        #endregion

        #region external format query functions

        string GetFullPathForFile(string path);
        string GetFullPathForDir(string path);

        #endregion

        #region GDoc functions
        List<GDocsFolder> GetAllGDocFolders();
        GDocsFolder GetGDocFolderForDocId(string docId);
        GDocsFolder GetGDocFolderByPath(string folderPath);
        void UpdateGDocFolder(GDocsFolder folder);

        long GetDirectoryCount();
        long GetFileCount();
        long GetInstanceCount();
        long GetTotalInstanceSize();

        GDocFileInstance GetLatestGDocInstance(string filePath);

        GDocFileInstance GetGDocFileInstanceForDocId(string docId);

        long GetFileRemoteUpdateDate(string fileName);

        string GetFileGoogleDocID(string fileName);

        string GetFileGoogleDocETag(string fileName);

        /// <summary>
        /// Untyped Hashtable: keys and values come back as object and must be cast.
        /// </summary>
        Hashtable EnumAllGDocFilesGDocID();

        /// <summary>
        /// Returns an array, so one remote id can map to more than one local path.
        /// </summary>
        string[] GetFilePathesByGDocID(string gdocID);

        void UpdateGDocInstance(string filePath, GDocFileInstance instance);

        // Edit-in-Office Table Functions
        long AddRevisionedFile(RevisionedFileInfo revFileInfo, ref long file_id);

        List<RevisionedFileInfo> GetAllRevisionedFiles(string filePath);

        RevisionedFileInfo GetRevisionedFile(string revisionedFilePath);

        void DeleteRevisionedFile(RevisionedFileInfo revFileInfo);
        #endregion

        #region Batch Copy
        string GetGDocFolderIdByName(string folderPath);
        #endregion

        void RenameGFolder(String newPath, GDocsFolder folder);
        long GetDirNodeId(string path);
        void UpdateDirName(long dirId, string oldName, string newName);

        #region Reconcile
        long AddTrashedFile(TrashedFileInfo trashedFileInfo);

        List<TrashedFileInfo> GetAllTrashedFiles();

        TrashedFileInfo GetTrashedFile(string trashedFilePath, bool isOriginalPath);

        void DeleteTrashedFile(TrashedFileInfo trashedFileInfo);

        /// <summary>
        /// The dictionary is passed by ref, so the implementation may fill it or swap in a new one,
        /// and the caller must pass an assigned variable; the same holds for the GetAllFiles
        /// overloads and GetAllFilesAndFolders.
        /// </summary>
        void GetAllSubFolders(long parentId, ref Dictionary<long, string> subFolders);

        void GetAllFiles(ref List<ReconcileFile> allFiles);

        void GetAllFiles(long dirId, String dirPath, ref Dictionary<long, string> dirFiles);

        /// <summary>
        /// Returns a bool as well as filling both lists through ref.
        /// </summary>
        bool GetAllFilesAndFolders(ref List<FileInfoInManifest> fileList, ref List<FolderInfoInManifest> folderList);

        void RemoveDirectoryById(long dirId);

        void UpdateFileParentId(long fileId, long dirId);

        void UpdateGDocFolderId(long fileId, string gParentFolderId);
        #endregion

        #region Transacation and Trash Functions
        /// <summary>
        /// Takes its scripts as a Dictionary, so keys must be unique, and Dictionary promises no
        /// enumeration order, so callers cannot rely on insertion order.
        /// </summary>
        void PerformBatchOperations(Dictionary<string, string> sqlScripts);
        void DeleteAllTrashedItems();
        #endregion


        #region Upload URI Table Functions
        /// <summary>
        /// The add and the lookup both take isNew and modified_date besides the path, while
        /// RemoveUploadUriPath takes the path alone.
        /// </summary>
        long AddOrUpdateUploadUriPath(string filePath, bool isNew, long modified_date, string uriPath);
        string GetUploadUriPath(string path, bool isNew, long modified_date);
        void RemoveUploadUriPath(string path);
        #endregion
    }

    #region various enums used throughout DataAccess

    /// <summary>
    /// None is 0, so a default ItemTypes value is None.
    /// </summary>
    public enum ItemTypes
    {
        None,
        File,
        Folder
    }

    /// <summary>
    /// Values follow declaration order from Unknown = 0: LocalChange_ServerChange is 1,
    /// FolderPathTooLong 24, AccessDenied 25, None 47 and Uploading 82. A default or zero value is
    /// therefore Unknown, not None.
    /// </summary>
    public enum SyncConflictType
    {
        Unknown,
        LocalChange_ServerChange,
        LocalDelete_ServerChange,
        LocalChange_ServerDelete,
        Duplicate_Folder,
        Duplicate_File,
        Resolved,
        FileAccessDeniedToUpload,
        FileDestinationExist,
        DirDestinationExist,
        SourceFileNotFound,
        SourceDirNotFound,
        FileTooLarge,
        FileTypeNotSupported,
        OutBox_UploadQueued,
        OutBox_UploadStarted,
        OutBox_Uploading,
        OutBox_UploadSuccess,
        OutBox_UploadError,
        OutBox_UploadCancelled,
        FileAccessDeniedToDownload,
        ServerFileMoveLocalLock,
        ServerFolderMoveLocalLock,
        FilePathTooLong,
        FolderPathTooLong,

        // Names the client, dashboard and provider set and read for conflicts, skipped items and
        // upload progress; added after the first ones so their values stay the same.
        AccessDenied,
        ChangeConflict,
        Conflicted,
        DownloadFailLocked,
        DuplicateFiles,
        DuplicateFolders,
        Failure,
        FileCopyFail,
        FileExists,
        FileMoveFailed,
        FileNotSupported,
        FolderExists,
        FolderNameConflict,
        Information,
        LocalAccessDeniedToUpload,
        LocalFileLocked,
        LocalFileTooLargeToUpload,
        LocalFileTypeNotSupported,
        LocalFolderDeleted,
        LocalFolderLocked,
        LocalRemoved_ServerChanged,
        ManualResolve,
        None,
        OnlineDocCopyUnsupported,
        OnlineDocUpgradeUnsupported,
        RemoteFolderDeleted,
        RevCreep_LocalYoungerConflict,
        SKIP_EXCEED,
        SKIP_TYPE,
        SYNC_NONE,
        ServerChangedLocalDeleted,
        ServerDuplicatedDocument,
        ServerDuplicatedFile,
        ServerDuplicatedFolder,
        ServerFileDeletedLocalUnchanged,
        ServerFileExisted,
        ServerFileModifiedLocalDeleted,
        ServerFileModifiedLocalModified,
        ServerFilePathTooLong,
        ServerFolderDeletedLocalUnchanged,
        ServerFolderExisted,
        ServerFolderModifiedLocalDeleted,
        ServerFolderModifiedLocalModified,
        ServerFolderPathTooLong,
        ServerRemoteLocal,
        ServerRemoteLocalDir,
        ServerSourceFileExist,
        ServerSourceFolderExist,
        UploadCancelled,
        UploadError,
        UploadFailedCancelled,
        UploadFinished,
        UploadInProgress,
        UploadProcessing,
        UploadQueued,
        UploadStarting,
        UploadSuccess,
        Uploading,

        // Other names of the same states, in the fullest form: changed in the store and here,
        // deleted in the store and changed here.
        ServerChangedLocalChanged = LocalChange_ServerChange,
        ServerDeletedLocalChanged = LocalChange_ServerDelete,
        /// <summary>
        /// Chains through ServerDeletedLocalChanged, so it is also 3, the same as
        /// LocalChange_ServerDelete.
        /// </summary>
        RemoteRemovedLocalChange = ServerDeletedLocalChanged
    }

    #endregion
}
