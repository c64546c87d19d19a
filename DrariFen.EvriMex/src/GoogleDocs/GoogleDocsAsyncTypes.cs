using System;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// A failed call to the document store, as the service manager reports it to the client: the
    /// document (or an operation tag) it was about, which call failed, the store's exception and,
    /// for moves, the folder and file names.
    /// </summary>
    [Serializable]
    public class GDataCustomException : Exception
    {
        private string mGoogleDocID;
        private GoogleDocsServiceManager.GDataAPICallType mExceptionType;
        private string mFolderName;
        private string mFileName;

        public GDataCustomException(string gDocId, GoogleDocsServiceManager.GDataAPICallType type, Exception exception)
            : this(gDocId, type, exception, string.Empty, string.Empty)
        {
        }

        public GDataCustomException(string gDocId, GoogleDocsServiceManager.GDataAPICallType type, Exception exception, string folderName, string fileName)
            : base(exception == null ? type.ToString() : exception.Message, exception)
        {
            mGoogleDocID = gDocId;
            mExceptionType = type;
            mFolderName = folderName;
            mFileName = fileName;
        }

        public string GoogleDocID
        {
            get { return mGoogleDocID; }
        }

        public GoogleDocsServiceManager.GDataAPICallType ExceptionType
        {
            get { return mExceptionType; }
        }

        /// <summary>
        /// The store's own exception.
        /// </summary>
        public object ExceptionObject
        {
            get { return InnerException; }
        }

        public string FolderName
        {
            get { return mFolderName; }
        }

        public string FileName
        {
            get { return mFileName; }
        }
    }

    /// <summary>
    /// What an asynchronous store call carries to its progress and completion handlers: which
    /// transfer it is and its files. For a resumed upload, StartRange is where it goes on from.
    /// </summary>
    public class UserAsyncData
    {
        public enum FileActionTypes
        {
            Upload,
            Download,
            Search
        }

        public FileActionTypes FileAction;
        public string GDocID = string.Empty;
        public string LocalFilePath = string.Empty;
        public string ResumeUri = string.Empty;
        public string TempFilePath = string.Empty;
        public long StartRange;
        public long TotalLength;

        public UserAsyncData()
        {
        }

        public UserAsyncData(string gDocId, string localFilePath, string resumeUri, string tempFilePath, FileActionTypes fileAction, long startRange, long totalLength)
        {
            GDocID = gDocId;
            LocalFilePath = localFilePath;
            ResumeUri = resumeUri;
            TempFilePath = tempFilePath;
            FileAction = fileAction;
            StartRange = startRange;
            TotalLength = totalLength;
        }
    }

    /// <summary>
    /// Progress of an upload, download or search, for the dashboard: the item's state, its files
    /// and how far it got (Percentage 0 to 100, bytes done, position).
    /// </summary>
    [Serializable]
    public class AsyncProgressInfo
    {
        private DashBoardItemStatus mItemStatus;
        private string mGDocID;
        private string mLocalFilePath;
        private string mTempFilePath;
        private int mPercentage;
        private long mCompleteSize;
        private long mPosition;

        public AsyncProgressInfo(DashBoardItemStatus itemStatus, string gDocId, string localFilePath, string tempFilePath, long percentage, long completeSize, long position)
        {
            mItemStatus = itemStatus;
            mGDocID = gDocId;
            mLocalFilePath = localFilePath;
            mTempFilePath = tempFilePath;
            mPercentage = (int)percentage;
            mCompleteSize = completeSize;
            mPosition = position;
        }

        public DashBoardItemStatus ItemStatus
        {
            get { return mItemStatus; }
        }

        public string GDocID
        {
            get { return mGDocID; }
        }

        public string LocalFilePath
        {
            get { return mLocalFilePath; }
        }

        public string TempFilePath
        {
            get { return mTempFilePath; }
        }

        public int Percentage
        {
            get { return mPercentage; }
        }

        public long CompleteSize
        {
            get { return mCompleteSize; }
        }

        public long Position
        {
            get { return mPosition; }
        }
    }
}
