/*
 * Declares a store that holds files, versioned file instances and named metadata streams, with
 * directory, move and delete operations, space queries, job setup and password checks. Instance
 * reads and writes come in pairs that take either a file path or a Stream, while PutInstance2
 * works on a Google Data DocumentEntry and returns one. Progress goes out through
 * OnProcessingProgress, and because the interface extends IDisposable, whoever holds an
 * implementation disposes it.
 */
using System;
using System.IO;
using Google.GData.Documents;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.Utility;

namespace DrariFen.EvriMex.FileStore
{
    /// <summary>
    /// GetUsedSpace and GetAvailableSpace return ulong, a type outside the CLS, which the
    /// CLSCompliant(false) mark covers.
    /// </summary>
    [CLSCompliant(false)]
    public interface IFileStore2 : IDisposable
    {
        event RemoteEventArrivedHandler OnProcessingProgress;

        void PutFile(string sourceFile, bool bHidden);
        void PutLastBackupTimeFile();
        void PutInstance(FileInstance instance, string sourceFile, bool encrypt);
        void PutInstance(FileInstance instance, Stream sourceStream, bool encrypt);
        /// <summary>
        /// Unlike the void PutInstance overloads, this also takes the existing entry, a Message, an
        /// import name, a target folder ID, a read-only-folder flag and resume state, with
        /// bIsResume paired with partiallyUploadedUri.
        /// </summary>
        DocumentEntry PutInstance2(DocumentEntry existingDocEntry, FileInstance instance, string sourceFile, Message msg, bool encrypt, string importFilename, string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder);
        void UpdateMetaDataFile(StoreFileInstance instance);
        bool StoreMetaData(string name, Stream data);
        Stream GetMetaData(string name);
        StoreFileInstance GetInstanceInfo(string path, string checksum);
        StoreFileInstance GetLatestInstanceInfo(string path);
        void GetInstance(FileInstance instance, string destFile);
        void GetInstance(FileInstance instance, Stream outputStream);
        void CreateDirectory(string dirPath);
        string[] EnumDirectories(string dirPath);
        string[] EnumFiles(string dirPath);
        StoreFileInstance[] EnumInstances(string filePath);
        void DeleteInstance(FileInstance instance);
        FileInstance DeleteOldestInstance(string filePath, int minInstances);
        void DeleteFile(string filePath);
        /// <summary>
        /// This overload is keyed by a GDocFileInstance and returns a bool, where the path overload
        /// above returns nothing.
        /// </summary>
        bool DeleteFile(GDocFileInstance gdocInstance);
        void DeleteDirectory(string dirPath);
        DocumentEntry RenameFile(GDocFileInstance gdocInstance, string newFilename);
        void MoveFile(string sourceFile, string DestFile);
        void MoveDirectory(string sourceDir, string destDir);
        void RemoveBackupDestination(string destPath);
        ulong GetUsedSpace();
        ulong GetAvailableSpace();
        /// <summary>
        /// Each InitJob form adds one more argument to the token, first a password and then an
        /// oldEncryptionKey; Connect has the first two forms and returns a bool.
        /// </summary>
        void InitJob(string userToken);
        void InitJob(string userToken, string password);
        void InitJob(string userToken, string password, string oldEncryptionKey);
        bool Connect(string userToken);
        bool Connect(string userToken, string password);
        string GetOwnerToken();
        void SetPassword(string password);
        bool IsEncrypted();
        bool IsV1Job();
        bool IsV1JobEncrypted(string jobName);
        string GetEncryptionKey();
        bool IsPasswordValid(string password);
        bool Ping();
        bool ValidStoreDestination(string instanceID);
        bool StoreIdentifierFile(string jobId);
        string GetDefaultOLFile();
        void PutOneClickRestore();
        bool GetManifestFromStore(string jobId);
        DateTime GetLastBackupTime();
    }
}
