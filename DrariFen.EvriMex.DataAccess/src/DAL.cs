using System;
using Google;
using Google.GData.Documents;
using Google.GData.Extensions;
using Google.GData.Client;

using System.Web;

namespace DrariFen.EvriMex.DataAccess
{
    /// <summary>
    /// A holder class for acl access data (permissions)
    /// </summary>
    public class FileAccessEntry
    {
        #region -- Variables and vars -------------------------------

        public string DocId
        {
            get { return _docId; }
            set { _docId = value; }
        }

        public string User
        {
            get { return _user; }
            set { this._user = value; }
        }

        public string Email
        {
            get { return _email; }
            set { this._email = value; }
        }

        public string Type
        {
            get { return _type; }
            set { this._type = value; }
        }

        public string Role
        {
            get { return _role; }
            set { this._role = value; }
        }

        public string AvatarPath
        {
            get { return _avatarPath; }
            set { this._avatarPath = value; }
        }

        public bool IsGroup
        {
            get { return _isGroup; }
            set { _isGroup = value; }
        }

        // private member variables
        private string _user = string.Empty;
        private string _email = string.Empty;
        private string _type = string.Empty;
        private string _role = string.Empty;

        private string _docId = string.Empty;
        private string _avatarPath = string.Empty;

        private bool _isGroup;

        /// <summary>
        /// Neither constructor sets this, so it stays empty until a caller assigns it.
        /// </summary>
        public string FormattedText = string.Empty;

        #endregion --- Variables and vars ---

        /// <summary>
        /// creates a new file access entry object
        /// </summary>
        public FileAccessEntry()
        {

        }

        /// <summary>
        /// creates a new file access entry object with different properties
        /// </summary>
        /// <param name="docId">GDocument Id</param>
        /// <param name="user">username</param>
        /// <param name="email">E-Mail address</param>
        /// <param name="type">Access Type</param>
        /// <param name="role">role</param>
        /// <param name="isGroup">whether the entry is a group</param>
        public FileAccessEntry(string docId, string user, string email, string type, string role, bool isGroup)
        {
            // Arguments are stored as given, so a null here replaces the empty-string default and
            // the property then returns null, which IsValid treats as missing.
            _docId = docId;
            _user = user;
            _email = email;
            _type = type;
            _role = role;
            _isGroup = isGroup;
        }

        public override string ToString()
        {
            if (_role == "owner")
            {
                // The role match is exact and case-sensitive, so only "owner" gets the prefix. For
                // user "bob" this returns "0bob", which sorts before "alice" in ordinal order, so
                // the owner leads a list sorted by ToString. The prefix also appears in any text
                // built from ToString.
                return "0" + _user; // move owner to list beginning
            }
            // For a non-owner with a null user this returns null, while an owner with a null user
            // gives "0".
            return _user;
        }

        public bool IsValid()
        {
            // Only Role, Email and Type are required; User, DocId and IsGroup are not checked, and
            // whitespace-only values pass. An entry from the parameterless constructor fails until
            // all three are set.
            return !string.IsNullOrEmpty(Role) && !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Type);
        }
    }

    /// <summary>
    /// A holder class for file revison data
    /// </summary>
    public class FileRevisionEntry
    {
        #region -- Variables and vars -------------------------------

        public string GDocId
        {
            get { return _gDocId; }
            set { _gDocId = value; }
        }

        public string Title
        {
            get { return _title; }
            set { this._title = value; }
        }

        public string AbsoluteUri
        {
            get { return _absoluteUri; }
            set { this._absoluteUri = value; }
        }

        public string Author
        {
            get { return _author; }
            set { this._author = value; }
        }

        public string EMail
        {
            get { return _eMail; }
            set { this._eMail = value; }
        }

        public string ContentUri
        {
            get { return _contentUri; }
            set { _contentUri = value; }
        }

        public long Edited
        {
            get { return _edited; }
            set { _edited = value; }
        }

        public long Updated
        {
            get { return _updated; }
            set { _updated = value; }
        }

        // private member variables
        private string _gDocId = string.Empty;
        private string _title = string.Empty;
        private string _absoluteUri = string.Empty;

        private string _author = string.Empty;
        private string _eMail = string.Empty;
        private string _contentUri = string.Empty;

        /// <summary>
        /// Both stay 0 when the parameterless constructor is used.
        /// </summary>
        private long _edited;
        private long _updated;

        #endregion --- Variables and vars ---

        /// <summary>
        /// creates a new file revision entry object
        /// </summary>
        public FileRevisionEntry()
        {

        }

        /// <summary>
        /// creates a new file revision entry object with different properties
        /// </summary>
        /// <param name="docId">GDocument Id</param>
        /// <param name="title">Document title</param>
        /// <param name="absolute_uri">Absolute URI</param>
        /// <param name="author">Author</param>
        /// <param name="email">E-Mail address</param>
        /// <param name="content_uri">Content URI</param>
        /// <param name="edited">Edited time</param>
        /// <param name="updated">Updated time</param>
        public FileRevisionEntry(string docId, string title, string absolute_uri, string author, string email, string content_uri, long edited, long updated)
        {
            // Arguments are stored unchecked, so a null replaces the empty-string default.
            this._gDocId = docId;
            this._title = title;
            this._absoluteUri = absolute_uri;
            this._author = author;
            this._eMail = email;
            this._contentUri = content_uri;
            this._edited = edited;
            this._updated = updated;
        }
    }
}
