/*
 * Declares a smaller store contract in which each member has the same signature as one in
 * IFileStore2, though Connect calls its first argument a user email where IFileStore2 calls it a
 * token. It derives from neither IFileStore2 nor IDisposable, so an object typed as one can't be
 * used as the other unless it implements both.
 */
using System;
using System.IO;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;

namespace DrariFen.EvriMex.FileStore
{
    public interface IGoogleDocsFileStore
    {
        event RemoteEventArrivedHandler OnProcessingProgress;

        bool Ping();
        bool Connect(string userEmail, string password);
        void SetPassword(string password);
        void PutFile(string sourceFile, bool bHidden);
        void PutInstance(FileInstance instance, string sourceFile, bool encrypt);
        void PutInstance(FileInstance instance, Stream sourceStream, bool encrypt);
        string[] EnumDirectories(string dirPath);
        string[] EnumFiles(string dirPath);
        StoreFileInstance[] EnumInstances(string filePath);
        void DeleteFile(string filePath);
        void DeleteDirectory(string dirPath);
        void MoveFile(string sourceFile, string DestFile);
        void MoveDirectory(string sourceDir, string destDir);
        bool IsPasswordValid(string password);
        DateTime GetLastBackupTime();
    }
}
