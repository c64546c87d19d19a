/*
 * Extends IProvider with backup operations: enumerating folders, files and versioned
 * FileInstances, then Backup, MarkDeleted, MarkPurgeable, Rename and Restore, each returning a
 * ResultCode, plus space, manifest-state and destination-removal calls. Backup, MarkDeleted and
 * Rename each accept either a path or a Message.
 */
using System;
using System.Collections;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.EvriMex.Providers
{
    [CLSCompliant(false)]
    public interface IBackupProvider : IProvider, IDisposable
    {
        bool DirectoryDeleted(string path);
        bool FileExists(string filename);
        bool IsFileTypeSupported(string fileType);
        bool CanRestore();
        bool IsEncrypted();
        string[] EnumerateFolders(string path);
        string[] EnumerateFiles(string path);
        string[] EnumerateFileExtension(string extension);
        FileInstance[] EnumerateInstances(string path);
        /// <summary>
        /// Adds an includePurgeable flag; the value the one-argument overload above uses is up to
        /// the implementation.
        /// </summary>
        FileInstance[] EnumerateInstances(string path, bool includePurgeable);
        FileInstance GetLatestInstance(string path);
        DateTime GetMostRecentInstanceTime(string path);
        ResultCode Backup(Message message);
        ResultCode Backup(string path);
        ResultCode MarkDeleted(string path, bool deleted);
        ResultCode MarkDeleted(Message msg, bool deleted);
        ResultCode MarkPurgeable(FileInstance instance);
        ResultCode Rename(string oldName, string newName);
        ResultCode Rename(Message msg);
        /// <summary>
        /// The encryption keys arrive as an untyped ArrayList, so the element type is only checked
        /// at run time.
        /// </summary>
        ResultCode Restore(string filePath, FileInstance fInstance, string restoreFilePath, ArrayList encryptionKeys);
        void UpdateFreeSpace();
        ulong GetUsedSpace();
        ulong GetFreeSpace();
        int GetBackedUpCount();
        int GetBackedUpCount(string path);
        bool IsRebuildingManifest();
        bool IsCopyingManifest();
        bool IsRemovingDestination();
        void Cleanup();
        /// <summary>
        /// Returns a SpaceInfo in one call, alongside the separate ulong getters above.
        /// </summary>
        SpaceInfo GetSpaceInformation();
        bool IsFileInManifest(string file);
        bool IsSelectedFileInManifest(string filePath);
        void RemoveBackupFromDestination(string destPath);
        void PushManifestToDestination();
        void PutTimeStampFile();
        void DeleteAllInstances(string file);
    }
}
