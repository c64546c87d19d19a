using System;
using System.IO;

namespace DrariFen.Client
{
    /// <summary>
    /// A watcher event with what it means for the data folders (a record of a file or folder
    /// created, changed or deleted). Two are equal when they are of the same kind for the same
    /// path, so an event already waiting in the queue is not queued twice.
    /// </summary>
    public class FileSystemEventArgsEx
    {
        public enum EventTypes
        {
            FolderCreated,
            FolderChanged,
            FolderDeleted,
            FileCreated,
            FileChanged,
            FileDeleted
        }

        private FileSystemEventArgs mFileSystemEventArgs;
        private EventTypes mEventType;

        public FileSystemEventArgsEx(FileSystemEventArgs e, EventTypes eventType)
        {
            mFileSystemEventArgs = e;
            mEventType = eventType;
        }

        public FileSystemEventArgs FileSystemEventArgs
        {
            get { return mFileSystemEventArgs; }
        }

        public EventTypes EventType
        {
            get { return mEventType; }
        }

        public override bool Equals(object obj)
        {
            FileSystemEventArgsEx other = obj as FileSystemEventArgsEx;
            return other != null && other.mEventType == mEventType
                && string.Equals(other.mFileSystemEventArgs.FullPath, mFileSystemEventArgs.FullPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return mEventType.GetHashCode() ^ mFileSystemEventArgs.FullPath.ToLowerInvariant().GetHashCode();
        }
    }
}
