/*
 * Subclasses supply three pieces: the store factory, the upload of one file and the download of
 * one message. This base wires them into the IBackupProvider calls. Config must run before any
 * manifest-backed member, because mManifest is made there and those members use it without a
 * check. Connect makes the store lazily, and the upload and download paths call it while mStore is
 * null. After a successful upload the file's current state is recorded in the manifest, and most
 * queries are answered from the manifest, not the store.
 */
using System;
using System.Collections;
using System.IO;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.FileStore;
using DrariFen.EvriMex.Manifest;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.Utility;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// The base of the providers that keep files in a store: ProviderBase plus the store the
    /// provider makes (CreateFileStore, opened by Connect) and the plan's manifest, a SQLite file
    /// in the plan's folder that records what was sent. Backup(Message) hands a message to the
    /// download or the upload path; the provider does the transfer in DoDownloadFile and
    /// BackupAFile.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class BackupProviderBase : ProviderBase, IBackupProvider
    {
        /// <summary>
        /// Null until the first Connect. It stays set even when the store's own Connect returns
        /// false.
        /// </summary>
        protected IFileStore2 mStore;
        /// <summary>
        /// Made once by Config. A later Config keeps the manifest already open, even if the plan
        /// folder or instance id has changed since.
        /// </summary>
        protected IManifest mManifest;

        protected abstract IFileStore2 CreateFileStore();
        /// <summary>
        /// A false result makes Backup return IOError, and nothing is added to the manifest.
        /// </summary>
        protected abstract bool BackupAFile(string fileToBackup, FileInstance inst, Message msg);
        protected abstract ResultCode DoDownloadFile(Message msg);

        /// <summary>
        /// Opens (or creates) the manifest &lt;plan folder&gt;\&lt;InstanceID&gt;.db3.
        /// </summary>
        public override void Config(Hashtable settings)
        {
            // The manifest path uses mProviderConfigDir and mInstanceID from ProviderBase, read
            // after base.Config has run. For example, folder C:\Plans\P1 and id X give
            // C:\Plans\P1\X.db3.
            base.Config(settings);
            if (mManifest == null)
                mManifest = new SQLiteManifest(Path.Combine(mProviderConfigDir, mInstanceID + ".db3"));
        }

        /// <summary>
        /// Makes the store and signs it in with the plan's owner.
        /// </summary>
        public override bool Connect()
        {
            // A store is made once and reused, so calling Connect again after a failure retries on
            // the same store object.
            if (mStore == null)
                mStore = CreateFileStore();
            // The owner is null when there is no config or no ShareOwner key, because a Hashtable
            // gives null for a missing key.
            return mStore.Connect(mConfig == null ? null : (string)mConfig["ShareOwner"]);
        }

        public override bool ReadyToProcess(bool connectIfNecessary)
        {
            // True once any store object exists, whether or not its sign-in succeeded. Connect's
            // result is not checked here.
            if (mStore == null && connectIfNecessary)
                Connect();
            return mStore != null;
        }

        /// <summary>
        /// A message whose path the provider downloads goes to DownloadFile, any other to the
        /// upload of its file.
        /// </summary>
        public virtual ResultCode Backup(Message msg)
        {
            if (IsDownloadFile(msg.Path))
                return DownloadFile(msg);
            return Backup(msg.Path, msg);
        }

        /// <summary>
        /// Builds a Change message from the file on disk. A missing file still gets a message, and
        /// Backup(path, msg) then returns FileNotFoundError.
        /// </summary>
        public ResultCode Backup(string path)
        {
            Message msg = new Message();
            msg.Path = path;
            msg.Name = Path.GetFileName(path);
            msg.Type = Message.MessageTypes.Change;
            msg.LastUpdatedTime = File.GetLastWriteTimeUtc(path);
            return Backup(path, msg);
        }

        /// <summary>
        /// Sends the file through BackupAFile and records the instance sent in the manifest.
        /// </summary>
        public virtual ResultCode Backup(string path, Message msg)
        {
            if (!File.Exists(path))
                return ResultCode.FileNotFoundError;
            // Connect's result is ignored, so BackupAFile runs even if the sign-in failed.
            if (mStore == null)
                Connect();

            // This snapshot, taken before the transfer, is what BackupAFile receives.
            FileInstance inst = GetNewFileInstance(path);
            if (!BackupAFile(path, inst, msg))
                return ResultCode.IOError;

            // The file is read again after the transfer, so the manifest gets its state at that
            // time. If the file is gone by then, nothing is recorded, yet Success is returned.
            if (File.Exists(path))
                mManifest.AddFileInstance(Path.GetDirectoryName(path), GetNewFileInstance(path));
            return ResultCode.Success;
        }

        public virtual ResultCode DownloadFile(Message msg)
        {
            // Same lazy connect as the upload path; the sign-in result is not checked before
            // DoDownloadFile.
            if (mStore == null)
                Connect();
            return DoDownloadFile(msg);
        }

        /// <summary>
        /// What the file is now: its name, attributes, times and length.
        /// </summary>
        protected FileInstance GetNewFileInstance(string path)
        {
            FileInfo fi = new FileInfo(path);
            // Holds the bare file name only. Backup passes the directory separately to
            // AddFileInstance.
            return new FileInstance(fi.Name, string.Empty, fi.Attributes, fi.CreationTimeUtc, fi.LastWriteTimeUtc, fi.Length, 0);
        }

        /// <summary>
        /// A copy of a file another program holds open, in the temp folder; returns its path.
        /// </summary>
        protected string MakeACopy(string path)
        {
            // A fresh GUID in "N" form plus the source extension, for example report.docx becomes
            // <temp>\<32 hex digits>.docx. The caller must delete the copy.
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(path));
            // Opening with ReadWrite and Delete sharing lets the read succeed while another
            // process has the file open for writing or deletion.
            using (FileStream source = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (FileStream target = File.Create(copy))
                source.CopyTo(target);
            return copy;
        }

        public override void Stop(int waitTime)
        {
            base.Stop(waitTime);
        }

        #region IBackupProvider, answered from the manifest and the store

        public bool DirectoryDeleted(string path) { return mManifest.DirectoryDeleted(path); }
        public bool FileExists(string filename) { return mManifest.FileExists(filename); }
        public virtual bool IsFileTypeSupported(string fileType) { return true; }
        public virtual bool CanRestore() { return false; }
        public virtual bool IsEncrypted() { return false; }
        public string[] EnumerateFolders(string path) { return mManifest.EnumDirectoriesForDirectory(path); }
        public string[] EnumerateFiles(string path) { return mManifest.EnumFilesForDirectory(path); }
        public string[] EnumerateFileExtension(string extension) { return mManifest.EnumAllFilesWithFileExtension(extension); }
        public FileInstance[] EnumerateInstances(string path) { return EnumerateInstances(path, false); }
        public FileInstance[] EnumerateInstances(string path, bool includePurgeable) { return mManifest.EnumInstancesForFile(path, includePurgeable); }
        public FileInstance GetLatestInstance(string path) { return mManifest.GetLatestInstance(path); }

        public DateTime GetMostRecentInstanceTime(string path)
        {
            FileInstance inst = mManifest.GetLatestInstance(path);
            // DateTime.MinValue stands for "no instance in the manifest".
            return inst == null ? DateTime.MinValue : inst.LastWriteTimeUtc;
        }

        public ResultCode MarkDeleted(string path, bool deleted)
        {
            // Returns Success whatever the manifest records, unless the call throws.
            mManifest.MarkFileDeleted(path, deleted);
            return ResultCode.Success;
        }

        public ResultCode MarkDeleted(Message msg, bool deleted) { return MarkDeleted(msg.Path, deleted); }

        public ResultCode MarkPurgeable(FileInstance instance)
        {
            mManifest.MarkInstancePurgeable(instance, true);
            return ResultCode.Success;
        }

        public ResultCode Rename(string oldName, string newName)
        {
            mManifest.RenameFile(oldName, newName);
            return ResultCode.Success;
        }

        /// <summary>
        /// The old name is taken from AdditionalInfo and the new name from Path.
        /// </summary>
        public ResultCode Rename(Message msg) { return Rename(msg.AdditionalInfo, msg.Path); }

        public virtual ResultCode Restore(string filePath, FileInstance fInstance, string restoreFilePath, ArrayList encryptionKeys)
        {
            return ResultCode.NotSupported;
        }

        public virtual void UpdateFreeSpace() { }
        /// <summary>
        /// Returns 0 before a store exists.
        /// </summary>
        public virtual ulong GetUsedSpace() { return mStore == null ? 0 : mStore.GetUsedSpace(); }
        public virtual ulong GetFreeSpace() { return GetAvailableSpace(); }
        /// <summary>
        /// The manifest's counts are cast to int.
        /// </summary>
        public virtual int GetBackedUpCount() { return (int)mManifest.GetFileCount(); }
        public virtual int GetBackedUpCount(string path) { return (int)mManifest.CalculateFileCount(path); }
        public virtual bool IsRebuildingManifest() { return false; }
        public virtual bool IsCopyingManifest() { return false; }
        public virtual bool IsRemovingDestination() { return false; }
        public virtual void Cleanup() { }

        public virtual SpaceInfo GetSpaceInformation()
        {
            // Always reports Ready status, with the space and count figures computed at the time
            // of the call.
            return new SpaceInfo(ProviderDestinationStatus.Ready, false, GetFreeSpace(), GetUsedSpace(), GetBackedUpCount());
        }

        public bool IsFileInManifest(string file) { return mManifest.FileExists(file); }
        public bool IsSelectedFileInManifest(string filePath) { return mManifest.SelectedFileExists(filePath); }
        public virtual void RemoveBackupFromDestination(string destPath) { }
        public virtual void PushManifestToDestination() { }
        public virtual void PutTimeStampFile() { }
        public void DeleteAllInstances(string file) { mManifest.RemoveFile(file); }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The manifest is disposed only when it implements IDisposable. Both fields are
                // set to null before base.Dispose runs.
                if (mManifest is IDisposable)
                    ((IDisposable)mManifest).Dispose();
                mManifest = null;
                if (mStore != null)
                    mStore.Dispose();
                mStore = null;
            }
            base.Dispose(disposing);
        }
    }
}
