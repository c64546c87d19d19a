/*
 * Three plain data holders. GDocFileInfo records a remote document's ids, ETag, name, local path,
 * timestamp and read-only flag. SourceQFileInfo records a smaller set with a DateTime timestamp.
 * FeedbackEventArgs carries a progress message, a percentage and an optional FeedbackObject2 to
 * event handlers. No type validates its input; each property reads or writes only its own backing
 * field, and constructors copy arguments straight in, so a null argument replaces the empty-string
 * default.
 */
using System;
using System.Linq;
using System.IO;

namespace DrariFen.EvriMex.DataAccess
{
    #region GDocFileInfo...
    public class GDocFileInfo
    {

        private string _parentFolderId = string.Empty;
        private string _gDocId = string.Empty;
        private string _eTag = string.Empty;
        private string _fileName = string.Empty;
        private string _filePath = string.Empty;
        /// <summary>
        /// A raw long with no unit fixed here, while SourceQFileInfo keeps a DateTime, so comparing
        /// the two needs a conversion the caller must supply.
        /// </summary>
        private long _lastUpdate;
        private bool _isReadOnly;
        /// <summary>
        /// Not set by the constructor, so every new instance starts with false until processing
        /// code marks it.
        /// </summary>
        public bool IsFeedFoundThisItem;    // temporary flag used in processing - may particularly useful when gdoc items have been deleted

        public string ParentFolderId
        {
            get { return _parentFolderId; }
            set { _parentFolderId = value; }
        }

        public string GDocId
        {
            get { return _gDocId; }
            set { _gDocId = value; }
        }

        /// <summary>
        /// ETag: for detecting update: etag is not available from 'folder' type entry feed by feedType= 'documents-list-folder'
        /// Its timestamp can be used for that purpose.
        /// </summary>
        public string ETag
        {
            get { return _eTag; }
            set { _eTag = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public string FileLocalPath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public long LastUpdate
        {
            get { return _lastUpdate; }
            set { _lastUpdate = value; }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        /// <summary>
        /// Assigns every field except IsFeedFoundThisItem, which keeps its default of false.
        /// </summary>
        public GDocFileInfo(string parentFolderId, string gDocId, string eTag, string fileName, string filePath,
            long lastUpdateTimeStamp, bool isReadOnly)
        {
            _parentFolderId = parentFolderId;
            _gDocId = gDocId;
            _eTag = eTag;
            _fileName = fileName;
            _filePath = filePath;
            _lastUpdate = lastUpdateTimeStamp;
            _isReadOnly = isReadOnly;
        }

        public override string ToString()
        {
            // Path.GetFileName keeps only the last path segment, so a _fileName of
            // "a/b/report.txt" with id "x1" gives "GDocFileInfo: x1, [report.txt], Found?False"
            // for a fresh instance.
            return "GDocFileInfo: " + this._gDocId + ", ["
                + Path.GetFileName(_fileName) + "], Found?" + this.IsFeedFoundThisItem;
        }
    }
    #endregion

    public class SourceQFileInfo
    {
        private string _parentFolderId = string.Empty;
        private string _gDocId = string.Empty;
        private string _filePath = string.Empty;
        private DateTime _lastUpdatedTimeStamp;

        public string ParentFolderId
        {
            get { return _parentFolderId; }
            set { _parentFolderId = value; }
        }

        public string GDocId
        {
            get { return _gDocId; }
            set { _gDocId = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public DateTime LastUpdatedTimeStamp
        {
            get { return _lastUpdatedTimeStamp; }
            set { _lastUpdatedTimeStamp = value; }
        }

        public SourceQFileInfo(string parentFolderId, string gDocId, string filePath, DateTime lastUpdated)
        {
            _parentFolderId = parentFolderId;
            _gDocId = gDocId;
            _filePath = filePath;
            _lastUpdatedTimeStamp = lastUpdated;
        }

        public override string ToString()
        {
            // Unlike GDocFileInfo, the bracketed name here is taken from the file path, since this
            // type stores no separate file name.
            return "SourceQFileInfo: " + this._gDocId + ", ["
               + Path.GetFileName(_filePath) + "]";
        }

    }

    /// <summary>
    /// Immutable event data: all three values are fixed at construction and exposed through getters
    /// only.
    /// </summary>
    public class FeedbackEventArgs : EventArgs
    {
        private string _message;
        private double _percent;
        private FeedbackObject2 _feedbackobj;

        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// No range is enforced, so handlers should not assume the value lies between 0 and 100.
        /// </summary>
        public double PerCent
        {
            get { return _percent; }
        }

        public FeedbackObject2 FeedbackObj
        {
            get { return _feedbackobj; }
        }

        /// <summary>
        /// With this overload FeedbackObj stays null, so handlers must check it before use.
        /// </summary>
        public FeedbackEventArgs(string message, double percent)
        {
            this._message = message;
            this._percent = percent;
        }

        public FeedbackEventArgs(string message, double percent, FeedbackObject2 fo)
        {
            this._message = message;
            this._percent = percent;
            this._feedbackobj = fo;
        }
    }
}
