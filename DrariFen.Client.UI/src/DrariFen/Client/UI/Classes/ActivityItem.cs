namespace DrariFen.Client.UI.Classes
{
	using System;
    using System.Collections.Generic;
	using System.IO;
	using Google.GData.Client;
	using Google.Documents;
	using Google.GData.AccessControl;
    using Google.GData.Documents;
	using Gartelix.Client.UI.CustomControls;
	using DrariFen.EvriMex.DataAccess;
    using Google.GData.Extensions;
    using DrariFen.EvriMex.GoogleDocs;

	/// <summary>
	/// A single activity-list entry. SortingExtension is kept in step by the DocType and FilePath
	/// setters, so change those two only through their properties, never through the fields.
	/// </summary>
	public class ActivityItem: IExtendedPanelKey
	{
		#region member vars -----------------------------------------------------------------

		// used by google docs
		private string _filePath = string.Empty;				// filePath excluding fileName
		private string _fileClosetPath = string.Empty;			// temp filepath
		private string _sourceName = string.Empty;
		private string _uriString = string.Empty;
		private string _eTag = string.Empty;
		private string _ownerName = string.Empty;
		private string _ownerEmail = string.Empty;
		private string _fileName = string.Empty;				// filename.ext
		private string _macName = string.Empty;
		private string _folderName = string.Empty;
        private string _selfUri = string.Empty;               // docs' self uri
        private string _editUri = string.Empty;               // docs' edit uri
        private string _webUri = string.Empty;                // docs'' web uri
		private string _gDocId = string.Empty;                // unique google document id
		private string _conflictErrorMessage = string.Empty;

		private GDocFileType _supportedFileType = GDocFileType.NATIVE;
		private Document.DocumentType _docType = Document.DocumentType.Other;
        private string _sortingExtension = string.Empty;
        private string _outFileDestinationPath = string.Empty;
        private string _resourceId = string.Empty;
		private bool _canInvite;

		private TransferActionType _action;
		private DateTime _timestamp;
		private bool _starred;
		private bool _hidden;
		private bool _isReadOnly;
		private bool _isDraft;
		/// <summary>
		/// No initial value is given. Like the other list fields, it stays null until set.
		/// </summary>
		private Dictionary<string, GDocFolderInfo> _gDocFolderInfoList;
		private bool _shared;
		private List<FileAccessEntry> _accessList;
		private List<FileRevisionEntry> _revisionList;
        private string _timestampString;
        private string _accessListString;
        private string _revisionListString;
        private List<RevisionedFileInfo> _localRevisionList;

		// used by local accessible files
		private bool _isDownloaded;				// needed for Local file items
		private long _downloadedBytes;			// needed for Local file items
		private long _downloaded_TimeStamp;		// needed for Local file items
		private bool _isDeletedItem;
		private bool _isOutBoxItem;
		private bool _isActionItem;

		private SyncConflictType _conflictType;
		#endregion

		#region constructors ----------------------------------------------------------------

		public ActivityItem()
		{
		}

		#endregion

		#region overridden methods ----------------------------------------------------------

		/// <summary>
		/// Gives the default type name, not any item field.
		/// </summary>
		public override string ToString()
		{
			return base.ToString();
		}

        /// <summary>
        /// Works out the sort key. It starts from the FilePath extension, lower-cased and without
        /// its dot, so "Report.DOC" gives "doc". A known document kind then replaces it. Called
        /// from two setters, so the result depends on whichever of DocType and FilePath was set
        /// last.
        /// </summary>
        private void updateSortingExtension()
        {
            // Path.GetExtension returns an empty string when there is no extension, so an
            // extensionless path sorts under "". A path with characters that Path rejects makes
            // this throw inside the setter, on .NET Framework 4.5.
            string sortExtension = (this.FilePath == null) ? string.Empty : Path.GetExtension(this.FilePath).TrimStart(new char[] { '.' }).ToLower();

            // Kinds not listed here keep the extension taken from the path.
            switch (this.DocType)
            {
                // Each native cloud kind gets a fixed key, whatever the file name says, so every
                // native document sorts together.
                case Document.DocumentType.Document:
                    sortExtension = "doc";
                    break;

                case Document.DocumentType.PRESENTATION:
                    sortExtension = "ppt";
                    break;

                case Document.DocumentType.SPREADSHEET:
                    sortExtension = "xls";
                    break;

                case Document.DocumentType.PDF:
                    sortExtension = "pdf";
                    break;

                // A native "doc" key is already taken by DOCUMENT. An OTHER item whose own name
                // ends in doc, xls or ppt is therefore moved to the x-suffixed key, which keeps
                // the two groups apart when sorting. Other extensions pass through unchanged.
                case Document.DocumentType.Other: // other can actually be an MS office file.
                    if (sortExtension == "doc")
                    {
                        sortExtension = "docx";
                    }
                    else if (sortExtension == "xls")
                    {
                        sortExtension = "xlsx";
                    }
                    else if (sortExtension == "ppt")
                    {
                        sortExtension = "pptx";
                    }
                    break;
            }

            // Only this method writes the field, since the property has no setter.
            this._sortingExtension = sortExtension;
        }

        #endregion

        #region properties ---------------------------------------------------------------
		public bool CanInvite
		{
			get { return _canInvite; }
			set { _canInvite = value; }
		}
        
        /// <summary>
        /// used for file copies via LS sync.
        /// holds the ResourceId information gaened from the file item.
        /// </summary>
        public string ResourceId
        {
            get { return _resourceId; }
            set { _resourceId = value; }
        }

        /// <summary>
        /// which local path store the file copy should be output to.
        /// </summary>
        public string OutFileDestinationPath
        {
            get { return _outFileDestinationPath; }
            set { _outFileDestinationPath = value; }
        }
        
        /// <summary>
        /// keeps track of this object's sorting extension.
        /// </summary>
        public string SortingExtension
        {
            get { return _sortingExtension; }
        }

        /// <summary>
        /// Determines if the file type has an online view.
        /// </summary>
        /// <remarks>
        /// In GD speak, this is a SupportedFileType (bool) combined with not being a PDF file type.
        /// </remarks>
        public bool IsOnline
        {
            get
            {
                // True only for native kinds that are not PDF. A PDF reported as NATIVE still
                // counts as offline.
                return SupportedFileType == GDocFileType.NATIVE && DocType != Document.DocumentType.PDF ? true : false;
            }
        }

        // To track status for Dashboard
        public DashBoardItemStatus ItemTransferStatus { get; set; }
        /// <summary>
        /// Nothing here limits these values. Any range check, such as 0 to 100, is left to the
        /// callers.
        /// </summary>
        public int PercentComplete { get; set; }
        public int Degree { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// used for file copies via LS sync.
        /// used to display copy status for each file.
        /// </summary>
        public string StatusMessage { get; set; }

		/// <summary>
		/// [Google Docs] 
		/// Represents the fileType
		/// </summary>
		public Document.DocumentType DocType
		{
			get { return _docType; }
			// Setting the kind recomputes SortingExtension immediately, even when FilePath has not
			// been set yet.
			set 
            { 
                _docType = value; 
                updateSortingExtension(); 
            }
		}

        /// <summary>
        /// [Google Docs] holds the file's type (excluding PDF)
        /// </summary>
        public GDocFileType SupportedFileType
        {
            get { return _supportedFileType; }
            set { _supportedFileType = value; }
        }

        /// <summary>
        /// Used for File Item
        /// </summary>
		public long RemoteFileSize { get; set; }
        
        /// <summary>
        /// [Google Docs] 
        /// used to determine if the file is an unknown file type
        /// </summary>
		public bool IsUnknownFile
		{
			// Also true for the default value, so an item whose kind was never set counts as
			// unknown.
			get { return DocType == Document.DocumentType.Other; }
		}

		/// <summary>
		/// webContentLink (partial URL, sometimes direct download). 
		/// This content is hosted either on googleapis.com or on googleusercontent.com to guard againstJavaScript injection attacks. 
		/// (web view of a file)
		/// </summary>
		public string WebUri
		{
			get { return _webUri; }
			set { _webUri = value; }
		}

		/// <summary>
		/// The API-only URI you can use to operate on this resource with GET requests and edit its metadata.
		/// (metadata and content of file)
		/// </summary>
		public string SelfUri
		{
			get { return _selfUri; }
			set { _selfUri = value; }
		}

		/// <summary>
		/// The URI you should access in a browser to edit this item.
		/// (edit of file)
		/// </summary>
		public string EditUri
		{
			get { return _editUri; }
			set { _editUri = value; }
		}

		/// <summary>
		/// [Google Docs] holds the current sync conflict type.
		/// </summary>
		public SyncConflictType ConflictType
		{
			get { return _conflictType; }
			set { _conflictType = value;}
		}

		/// <summary>
		/// [Google Docs] used to determine if the file needs or is undergoing a sync action
		/// </summary>
		public bool IsActionItem
		{
			get { return _isActionItem; }
			set { _isActionItem = value; }
		}

		/// <summary>
		/// [Google Docs] used to determine if the file needs to be pushed to the cloud --possibly with overwrite.
		/// </summary>
		public bool IsOutBoxItem
		{
			get { return _isOutBoxItem; }
			set { _isOutBoxItem = value; }
		}

		/// <summary>
		/// [Google Docs] used to determine if the file was deleted remotely.
		/// </summary>
		public bool IsDeletedItem
		{
			get { return _isDeletedItem; }
			set { _isDeletedItem = value; }
		}

		/// <summary>
		/// [Google Docs] used to describe any remote sync conflicts affecting the file
		/// </summary>
		public string ConflictErrorMessage
		{
			get { return _conflictErrorMessage; }
			set { _conflictErrorMessage = value;}
		}

		/// <summary>
		/// [Google Docs] used to capture Docs folder Name. It is built from meso folder list.
		/// </summary>
		public string FolderName
		{
			get { return _folderName; }
			set { _folderName = value; }
		}

		/// <summary>
		/// [Google Docs] list of revisions used by this activity item
		/// </summary>
		public List<RevisionedFileInfo> LocalRevisionList
		{
            get { return this._localRevisionList; }
			set { this._localRevisionList = value;}
		}

		public List<FileRevisionEntry> RevisionList
		{
			get { return this._revisionList; }
			set { this._revisionList = value; }
		}

		/// <summary>
		/// [Google Docs] access list of this activity item
		/// </summary>
		public List<FileAccessEntry> AccessList
		{
			get { return this._accessList; }
			set { this._accessList = value; }
		}

		public string AccessListString
		{
            get { return this._accessListString; }
			set { this._accessListString = value;}
		}
        
		public string RevisionListString
		{
            get { return this._revisionListString; }
            set { this._revisionListString = value;}
		}

		/// <summary>
		/// [Google Docs] Indicates if ownerName has starred this File or Collection.
		/// </summary>
		public bool Starred
		{
            get { return this._starred; }
			set { this._starred = value; }
		}

		/// <summary>
		/// [Google Docs] OwnerName has hidden this Resource. This may only be tracked by the browser interface. (false by default)
		/// </summary>
		public bool Hidden
		{
		   get { return this._hidden; }
			set { this._hidden = value;}
		}

		/// <summary>
		/// [Google Docs] true if OwnerName can invite others to access these files. (false by default)
		/// </summary>
		public bool Shared
		{
		   get { return this._shared; }
			set { this._shared = value; }
		}

		/// <summary>
        /// The path of where this item lives in relation to a Evrimex.
		/// </summary>
		public string FilePath
		{
			get { return this._filePath; }
			// Recomputes SortingExtension. A null path is allowed and gives an empty extension
			// before DocType is applied.
			set 
            { 
                this._filePath = value;
                updateSortingExtension();
            }
		}

		/// <summary>
		/// [Google Docs] Path to the downloaded file.
		/// </summary>
		public string FileClosetPath
		{
			get { return this._fileClosetPath; }
			set { this._fileClosetPath = value; }
		}

        /// <summary>
        /// The type of transfer record type.
        /// </summary>
		public TransferActionType Action
		{
			get { return this._action; }
			set { this._action = value; }
		}

        /// <summary>
        /// The type of source for which the file originated.
        /// </summary>
		public string SourceName
		{
			get { return this._sourceName; }
			set { this._sourceName = value;}
		}

        /// <summary>
        /// A timestamp of when the file event occurred.
        /// </summary>
		public DateTime Timestamp
		{
			get { return this._timestamp; }
			set { this._timestamp = value;}
		}

        public string TimestampString
        {
            get { return this._timestampString; }
            set { this._timestampString = value; }
        }

		/// <summary>
		/// <para>[Checkout Files]</para>
		/// <para>Holds the read only state. (not checked out)</para>
		/// </summary>
		public bool IsReadOnly
		{
			get { return this._isReadOnly; }
			set { this._isReadOnly = value;}
		}

		/// <summary>
		/// <para>[Checkout Files]</para>
		/// <para>Holds the write out state.  (checked out already)</para>
		/// </summary>
		public bool IsDraft
		{
			get { return this._isDraft; }
			set { this._isDraft = value; }
		}

		/// <summary>
		/// The native URI associated with this item
		/// </summary>
		public string UriString
		{
			get { return this._uriString; }
			set { this._uriString = value;}
		}

		/// <summary>
		/// <para>[Google Docs]</para>
		/// <para>Holds the unique appengine version tag of this item.</para>
		/// </summary>
		public string ETag
		{
			get { return this._eTag; }
			set { this._eTag = value;}
		}

		/// <summary>
		/// <para>[Google Docs] Holds the unique ID associated with the tracking of this item</para>
		/// </summary>
		public string GDocId
		{
			get { return this._gDocId; }
			set { this._gDocId = value;}
		}

		/// <summary>
		/// Returns the stored dictionary itself, so changes made by a caller show up in this item.
		/// </summary>
		public Dictionary<string, GDocFolderInfo> FolderInfo
		{
            get { return this._gDocFolderInfoList;}
			set { this._gDocFolderInfoList = value; }
		}

		/// <summary>
		/// <para>[Google Docs] Holds the name of the resource owner</para>
		/// </summary>
		public string OwnerName
		{
            get { return this._ownerName;}
			set { this._ownerName = value;}
		}

		/// <summary>
		/// Gets or sets the user email.
		/// </summary>
		/// <value>The user email.</value>
		public string OwnerEmail
		{
            // Returns the address lower-cased, so it compares without regard to case. Null or
            // empty are returned as they are.
            get
            {
                if (!string.IsNullOrEmpty(this._ownerEmail))
                {
                    // ToLower uses the current culture, so the result can differ between locales.
                    return this._ownerEmail.ToLower();
                }
                else
                {
                    return this._ownerEmail;
                }
            }
            set { this._ownerEmail = value; }
		}

		/// <summary>
		/// Gets or sets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
            get { return this._fileName;}
			set { this._fileName = value;}
		}

		/// <summary>
		/// <para>[Filesystem Items]</para>
		/// <para>Holds the non-formatted filesystem name</para>
		/// </summary>
		public string MacName
		{
            get { return this._macName;}
			set { this._macName = value;}
		}

		/// <summary>
		/// Gets or sets the current download state
		/// </summary>
		/// <value>The is downloaded.</value>
		public bool IsDownloaded
		{
            get { return this._isDownloaded;}
			set { this._isDownloaded = value;}
		}

		/// <summary>
		/// Gets or sets the current download progress 
		/// </summary>
		/// <value>The downloaded bytes.</value>
		public long DownloadedBytes
		{
            get { return this._downloadedBytes;}
			set { this._downloadedBytes = value;}
		}

		/// <summary>
		/// Gets or sets the last download cycle to tick over 100% of this particular item
		/// </summary>
		/// <value>The downloaded_ time stamp.</value>
		public long Downloaded_TimeStamp
		{
            // Stored as a raw long, and this class does not fix any time unit for it.
            get { return this._downloaded_TimeStamp;}
			set { this._downloaded_TimeStamp = value;}
		}
		#endregion
	}
}
