/*
 * Represents one queued change to a file or folder, carrying its path, name, size, type flags and
 * the Google Documents identifiers attached to it. Each constructor stamps a new MessageID and the
 * local time and leaves Provider and Rule empty. Three of them build the message from a progress
 * event, a file-system watcher event or a change-manager event, passing the path through
 * Shell32.GetCorrectPath and reading the file size when the item should still exist. A failure in
 * either step is logged through DBG and leaves the raw path or a zero size in place.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Google.Documents;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.Interop;
using DrariFen.Utility;
namespace DrariFen.EvriMex.MessageQueue
{
    [Serializable]
    [CLSCompliant(false)]
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public class Message : System.ICloneable
    {
        /// <summary>
        /// Bit flags; Created, Deleted, Changed and Renamed have the same values as
        /// System.IO.WatcherChangeTypes (1, 2, 4, 8), so a watcher's ChangeType can be cast
        /// straight to this type. Folder is zero, so it is the Type of any message whose Type was
        /// never set.
        /// </summary>
        [Flags]
        public enum MessageTypes
        {
            Folder = 0,
            Created = 1,
            Deleted = 2,
            Changed = 4,
            Renamed = 8,
            SyncFull = 16,
            Import = 32,
            Export = 64,
            DownloadFile = 128,
            DownloadPDF = 256,
            MoveFile = 512,
            MoveFolder = 1024,
            Viewed = 2048,
            // The names the provider and the verify commands use.
            Create = Created,
            Change = Changed,
            Rename = Renamed,
            Move = MoveFile,
            Sync = SyncFull,
            /// <summary>
            /// File, Create and Created all hold 1, so once a value is stored these names cannot be
            /// told apart.
            /// </summary>
            File = Created
        }

        /// <summary>
        /// The m-prefixed string fields start as null unless a constructor sets them, unlike the
        /// private string fields below, which start empty.
        /// </summary>
        protected Guid mMessageID;
        protected MessageTypes mMessageType;
        protected string mPath;
        protected string mName;
        protected ulong mSize;
        protected MessageSinkResultCode mResult;
        protected Guid mProvider;
        protected Guid mRule;
        protected DateTime mLastUpdatedTime;
        protected string mAdditionalInfo;
        protected string mMetaData;
        /// <summary>
        /// These start as NONE or an empty string, so no constructor here gives a message any
        /// document identity; it has to be set through the properties.
        /// </summary>
        private Google.Documents.Document.DownloadType _download_doc_type = Google.Documents.Document.DownloadType.NONE;
        private string _gDocID = String.Empty;
        private string _gParentDocID = String.Empty;
        private Google.Documents.Document.DocumentType _docType;
        private string _command = String.Empty;
        private string _localPath = String.Empty;
        private string _closetPath = String.Empty;
        private string _selfUri = String.Empty;
        private string _isopen = String.Empty;
        private Google.Documents.Document.DocumentType _manual_doc_type;

        #region Properties

        public Guid MessageID
        {
            get { return mMessageID; }
            set { mMessageID = value; }
        }

        public MessageTypes Type
        {
            get { return mMessageType; }
            set { mMessageType = value; }
        }

        public string Path
        {
            get { return mPath; }
            set { mPath = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public ulong Size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        public MessageSinkResultCode Result
        {
            get { return mResult; }
            set { mResult = value; }
        }

        public Guid Provider
        {
            get { return mProvider; }
            set { mProvider = value; }
        }

        public Guid Rule
        {
            get { return mRule; }
            set { mRule = value; }
        }

        public DateTime LastUpdatedTime
        {
            get { return mLastUpdatedTime; }
            set { mLastUpdatedTime = value; }
        }

        public string AdditionalInfo
        {
            get { return mAdditionalInfo; }
            set { mAdditionalInfo = value; }
        }

        public string MetaData
        {
            get { return mMetaData; }
            set { mMetaData = value; }
        }

        public Google.Documents.Document.DocumentType ManualDocType
        {
            get { return _manual_doc_type; }
            set { _manual_doc_type = value; }
        }

        public Google.Documents.Document.DocumentType DocType
        {
            get { return _docType; }
            set { _docType = value; }
        }

        public Google.Documents.Document.DownloadType DownloadType
        {
            get { return _download_doc_type; }
            set { _download_doc_type = value; }
        }

        public string GDocID
        {
            get { return _gDocID; }
            set { _gDocID = value; }
        }

        public string GParentDocID
        {
            get { return _gParentDocID; }
            set { _gParentDocID = value; }
        }

        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public string LocalPath
        {
            get { return _localPath; }
            set { _localPath = value; }
        }

        public string ClosetPath
        {
            get { return _closetPath; }
            set { _closetPath = value; }
        }

        public string SelfUri
        {
            get { return _selfUri; }
            set { _selfUri = value; }
        }

        public string IsOpen
        {
           
            get { return _isopen; }
            set { _isopen = value; }
        }
        #endregion



        #region Constructors
        
        /// <summary>
        /// Type stays Folder (zero), Size stays 0, and Path, Name, AdditionalInfo and MetaData stay
        /// null until set.
        /// </summary>
        public Message()
        {
            mMessageID = Guid.NewGuid();
            mLastUpdatedTime = DateTime.Now;
           
            mProvider = Guid.Empty;
            mRule = Guid.Empty;
            mSize = 0;
        }

        /// <summary>
        /// Path and Name both come from args.Message, so Name holds the same full text, and the
        /// type is always Changed. The size is read only when that text names an existing file;
        /// otherwise Size stays 0.
        /// </summary>
        public Message(DrariFen.Utility.ProgressEventArgs args)
        {
            mMessageID = Guid.NewGuid();
            mLastUpdatedTime = DateTime.Now;
            
            mProvider = Guid.Empty;
            mRule = Guid.Empty;

            mMessageType = MessageTypes.Changed;
            mPath = args.Message;
            mName = args.Message;

            if (File.Exists(mPath))
            {
                try
                {
                    var fileInfo = new FileInfo(mPath);
                    mSize = (ulong)fileInfo.Length;
                }
                catch (Exception)
                {
                    DBG.WARNING("Unable to determine file size: " + mPath);
                }
            }
        }

        public Message(FileSystemEventArgs args)
        {
            mMessageID = Guid.NewGuid();
            mLastUpdatedTime = DateTime.Now;
            
            mProvider = Guid.Empty;
            mRule = Guid.Empty;
            
            // The cast keeps the numeric value, e.g. WatcherChangeTypes.Renamed (8) becomes
            // MessageTypes.Renamed.
            mMessageType = (MessageTypes)args.ChangeType;
            mPath = args.FullPath;
            mName = args.Name;
         
            // A deleted item no longer exists and a rename is handled below, so only the other
            // change types are corrected and measured here.
            if (args.ChangeType != WatcherChangeTypes.Deleted && args.ChangeType != WatcherChangeTypes.Renamed)
            {
                try
                {
                    // If this throws, the exception is logged at verbose level and mPath keeps the
                    // watcher's FullPath.
                    mPath = Shell32.GetCorrectPath(mPath);
                }
                
                catch (Exception ex)
                {
                    DBG.VERBOSE("Shell32.GetCorrectPath raised an exception for path: " + mPath);
                    DBG.VERBOSE(ex.ToString());
                }
            
                try
                {
                    // No existence check comes first, so a path that is not an existing file ends
                    // in the catch and Size stays 0.
                    var fileInfo = new FileInfo(mPath);
                    mSize = (ulong)fileInfo.Length;
                }
                
                catch (Exception)
                {
                    DBG.WARNING("Unable to determine file size: " + mPath);
                }
            }
            
            if (mMessageType == MessageTypes.Renamed)
            {
                try
                {
                    mPath = Shell32.GetCorrectPath(mPath);
                }
                
                catch (Exception ex)
                {
                    DBG.WARNING("Shell32.GetCorrectPath raised an exception for path: " + mPath);
                    DBG.WARNING(ex.ToString());
                }

                // The watcher raises RenamedEventArgs for renames, so the cast holds for the
                // events it delivers; the old full path goes to AdditionalInfo while Path keeps
                // the new one.
                var renamedArgs = (System.IO.RenamedEventArgs)args;
                mAdditionalInfo = renamedArgs.OldFullPath;
            }
        }

        /// <summary>
        /// Follows the watcher constructor but reads from args.ChangeMessage, checks File.Exists
        /// before measuring, logs path failures only at verbose level, and takes the old path for a
        /// rename from ChangeMessage.AdditionalInfo.
        /// </summary>
        public Message(ChangeManagerEventArgs args)
        {
            mMessageID = Guid.NewGuid();
            mLastUpdatedTime = DateTime.Now;
           
            mProvider = Guid.Empty;
            mRule = Guid.Empty;

            mMessageType = (MessageTypes)args.ChangeMessage.ChangeType;
            mPath = args.ChangeMessage.Path;
            mName = args.ChangeMessage.Name;

            if (mMessageType != MessageTypes.Deleted && mMessageType != MessageTypes.Renamed)
            {
                try
                {
                    mPath = Shell32.GetCorrectPath(mPath);
                }
                
                catch (Exception ex)
                {
                    DBG.VERBOSE("Shell32.GetCorrectPath raised an exception for path: " + mPath);
                    DBG.VERBOSE(ex.ToString());
                }

                if (File.Exists(mPath))
                {
                    try
                    {
                        var fileInfo = new FileInfo(mPath);
                        mSize = (ulong)fileInfo.Length;
                    }

                    catch (Exception)
                    {
                        DBG.WARNING("Unable to determine file size: " + mPath);
                    }
                }
            }

            if (mMessageType == MessageTypes.Renamed)
            {
                try
                {
                    mPath = Shell32.GetCorrectPath(mPath);
                }

                catch (Exception ex)
                {
                    DBG.VERBOSE("Shell32.GetCorrectPath raised an exception for path: " + mPath);
                    DBG.VERBOSE(ex.ToString());
                }

                mAdditionalInfo = args.ChangeMessage.AdditionalInfo;
            }
        }

        #endregion



        #region ICloneable Members

        /// <summary>
        /// Every field is a value type or a string, so setting a property on the copy leaves the
        /// original unchanged; the copy keeps the same MessageID and LastUpdatedTime.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
