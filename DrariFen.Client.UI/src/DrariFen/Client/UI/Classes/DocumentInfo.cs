/*
 * Holds one document's or folder's metadata as plain get/set properties: numeric and string
 * identifiers, local and remote paths, an ETag, four timestamps, kind and state flags, owner
 * details, several URIs, access and revision lists, and download progress. No property validates
 * or derives anything, so each getter returns exactly what its setter last stored. Callers alone
 * keep the values consistent with one another. Until set, strings and lists are null, numbers are
 * zero, flags are false and dates are DateTime.MinValue.
 */
using System;
using System.Collections.Generic;


namespace DrariFen.Client.UI.Classes
{
    public class DocumentInfo
    {
        /// <summary>
        /// Numeric identifier kept apart from the string identifiers below; the class never checks
        /// one against another.
        /// </summary>
        private long _documentID;

        private string _googleDocID;

        private string _resourceID;

        private long _userId;

        /// <summary>
        /// The long _folderID and the string _gFolderID (exposed as GoogleFolderID) are independent
        /// fields, so setting one leaves the other unchanged.
        /// </summary>
        private long _folderID;

        private string _localPath;

        private string _givenName;

        private string _remotePath;

        private string _eTag;

        /// <summary>
        /// Four separate timestamps. Nothing here compares or orders the publish and update pairs,
        /// so DateTime.MinValue may simply mean a value was never set.
        /// </summary>
        private DateTime _publishTime;

        private DateTime _updateTime;

        private DateTime _lastPublishTime;

        private DateTime _lastUpdateTime;

        /// <summary>
        /// Kind flags are independent booleans. Nothing stops two of them, such as IsDocument and
        /// IsFolder, from both being true, or all of them from being false, so readers must decide
        /// which one wins.
        /// </summary>
        private bool _isDocument;

        private bool _isFolder;

        private bool _isPDF;

        private bool _isPresentation;

        private bool _isSpreadsheet;

        private bool _isUnknown;

        /// <summary>
        /// The state flags IsStarred, IsReadOnly, IsDraft, IsHidden and IsLocalFile are likewise
        /// plain stored values, independent of the kind flags and of each other.
        /// </summary>
        private bool _isStarred;

        private bool _isReadOnly;

        private bool _isDraft;

        private bool _isHidden;

        private bool _isLocalFile;

        private string _ownerName;

        private string _ownerEmail;

        /// <summary>
        /// URIs are kept as raw strings with no parsing or checks, so a malformed or null value
        /// only surfaces where a caller uses it.
        /// </summary>
        private string _feedUri;

        private string _mediaUri;

        private string _editUri;

        private string _selfUri;

        private string _alternateUri;

        private string _gFolderID;

        /// <summary>
        /// All three lists start null and are never created here, so callers must assign them
        /// before adding items, or else guard against null.
        /// </summary>
        private List<DrariFen.EvriMex.DataAccess.FileAccessEntry> _accessList;

        private List<DrariFen.EvriMex.DataAccess.FileRevisionEntry> _revisionList;

        private List<DrariFen.EvriMex.DataAccess.RevisionedFileInfo> _localRevisionList;

        /// <summary>
        /// Download progress is three independent fields, and IsDownloaded is not derived from
        /// DownloadedBytes versus RemoteFileSize. For example, 512 of 1024 bytes can still carry
        /// IsDownloaded true unless the caller keeps them in step.
        /// </summary>
        private bool _isDownloaded;

        private long _downloadedBytes;

        /// <summary>
        /// Stored as a long rather than a DateTime; its unit and starting point are whatever the
        /// writer uses.
        /// </summary>
        private long _downloaded_TimeStamp;


        private long _remoteFileSize;

        private Google.GData.Documents.GDocFileType _supportedFileType;

        private bool _writersCanInvite;

       

        public bool WritersCanInvite
        {
            get { return _writersCanInvite; }
            set { _writersCanInvite = value; }
        }
       

        public Google.GData.Documents.GDocFileType SupportedFileType
        {
            get { return _supportedFileType; }
            set { _supportedFileType = value; }
        }
        

        public long RemoteFileSize
        {
            get { return _remoteFileSize; }
            set { _remoteFileSize = value; }
        }

        public bool IsDownloaded
        {
            get { return _isDownloaded; }
            set { _isDownloaded = value; }
        }
        

        public long DownloadedBytes
        {
            get { return _downloadedBytes; }
            set { _downloadedBytes = value; }
        }
        

        public long Downloaded_TimeStamp
        {
            get { return _downloaded_TimeStamp; }
            set { _downloaded_TimeStamp = value; }
        }
        

        /// <summary>
        /// The setter stores the given list reference without copying it, so changes made through
        /// the caller's reference show up here, and the reverse holds too. The same applies to
        /// RevisionList and AccessList.
        /// </summary>
        public List<DrariFen.EvriMex.DataAccess.RevisionedFileInfo> LocalRevisionList
        {
            get { return _localRevisionList; }
            set { _localRevisionList = value; }
        }
        

        public List<DrariFen.EvriMex.DataAccess.FileRevisionEntry> RevisionList
        {
            get { return _revisionList; }
            set { _revisionList = value; }

        }

        public List<DrariFen.EvriMex.DataAccess.FileAccessEntry> AccessList
        {
            get { return _accessList; }
            set { _accessList = value; }
        }   
        

        public long DocumentID
        {
            get { return this._documentID; }
            set { this._documentID = value; }
        }

        public string GoogleDocID
        {
            get { return this._googleDocID; }
            set { this._googleDocID = value; }
        }

        public string ResourceID
        {
            get { return this._resourceID; }
            set { this._resourceID = value; }
        }

        public long UserId
        {
            get { return this._userId; }
            set { this._userId = value; }
        }

        public long FolderID
        {
            get { return this._folderID; }
            set { this._folderID = value; }
        }

        public string GoogleFolderID
        {
            get { return this._gFolderID; }
            set { this._gFolderID = value; }
        }
	
        public string LocalPath 
        {
            get { return this._localPath ; }
            set { this._localPath = value; }
        }

        public string GivenName
        {
            get { return this._givenName; }
            set { this._givenName = value; }
        }

        public string RemotePath // include complete virtual folder path
        {
            get { return this._remotePath; }
            set { this._remotePath = value; }
        }
        
        public string ETag
        {
            get { return this._eTag; }
            set { this._eTag = value; }
        }

        public DateTime PublishTime
        {
            get { return this._publishTime; }
            set { this._publishTime = value; }
        }

        public DateTime UpdateTime
        {
            get { return this._updateTime; }
            set { this._updateTime = value; }
        }

        public DateTime LastPublishTime
        {
            get { return this._lastPublishTime; }
            set { this._lastPublishTime = value; }
        }

        public DateTime LastUpdateTime
        {
            get { return this._lastUpdateTime; }
            set { this._lastUpdateTime = value; }
        }

        public bool IsDocument
        {
            get { return this._isDocument; }
            set { this._isDocument = value; }
        }

        public bool IsFolder
        {
            get { return this._isFolder; }
            set { this._isFolder = value; }
        }

        public bool IsPDF
        {
            get { return this._isPDF; }
            set { this._isPDF = value; }
        }

        public bool IsPresentation
        {
            get { return this._isPresentation; }
            set { this._isPresentation = value; }
        }

        public bool IsSpreadsheet
        {
            get { return this._isSpreadsheet; }
            set { this._isSpreadsheet = value; }
        }

        public bool IsUnknown
        {
            get { return this._isUnknown; }
            set { this._isUnknown = value; }
        }

        public bool IsStarred
        {
            get { return this._isStarred; }
            set { this._isStarred = value; }
        }

        public bool IsReadOnly
        {
            get { return this._isReadOnly; }
            set { this._isReadOnly = value; }
        }

        public bool IsDraft
        {
            get { return this._isDraft; }
            set { this._isDraft = value; }
        }

        public bool IsHidden
        {
            get { return this._isHidden; }
            set { this._isHidden = value; }
        }

        public bool IsLocalFile
        {
            get { return this._isLocalFile; }
            set { this._isLocalFile = value; }
        }

        public string OwnerName
        {
            get { return this._ownerName; }
            set { this._ownerName = value; }
        }

        public string OwnerEmail
        {
            get { return this._ownerEmail; }
            set { this._ownerEmail = value; }
        }

        public string FeedUri
        {
            get { return this._feedUri; }
            set { this._feedUri = value; }
        }

        public string MediaUri
        {
            get { return this._mediaUri; }
            set { this._mediaUri = value; }
        }
         
        public string EditUri
        {
            get { return this._editUri; }
            set { this._editUri = value; }
        }

        public string SelfUri
        {
            get { return this._selfUri; }
            set { this._selfUri = value; }
        }

        public string AlternateUri
        {
            get { return this._alternateUri; }
            set { this._alternateUri = value; }
        }
    }
}
