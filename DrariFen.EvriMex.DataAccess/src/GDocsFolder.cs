/*
 * Holds one remote folder's id, name, ETag, remote path, parent folder ids, owner, read-only and
 * deleted flags, plus an access list kept as a plain object. IsFeedFoundThisItem and
 * TempGDocParentFolderID are extra settable values beside the stored ones. ToString reports the
 * folder id, the last segment of the name and the found flag.
 */
using System;
using System.IO;
using System.Security.Permissions;
using System.Collections.Generic;

namespace DrariFen.EvriMex.DataAccess {
    [Serializable]
    [PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
    PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class GDocsFolder : ICloneable {
        #region Properties
        public long Id { get { return mId; } set { mId = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public string ETag { get { return mETag; } set { mETag = value; } }
        public string RemotePath { get { return mRemotePath; } set { mRemotePath = value; } }
        public string GDocFolderId { get { return mGDocFolderId; } set { mGDocFolderId = value; } }
        public List<string> GDocParentFolderIDs { get { return mGDocParentFolderIds; } set { mGDocParentFolderIds = value; } }
        public bool Deleted { get { return mDeleted; } set { mDeleted = value; } }
        public string OwnerName { get { return mOwnerName; } set { mOwnerName = value; } }
        public string OwnerEmail { get { return mOwnerEmail; } set { mOwnerEmail = value; } }
        public bool ReadOnly { get { return mReadOnly; } set { mReadOnly = value; } }
        public Object FileAccessList { get { return mFileAccessList; } set { mFileAccessList = value; } }
        #endregion Properties
        public string TempGDocParentFolderID {
            get;
            set;
        }

        #region locals
        private long mId = -1;
        private string mName = string.Empty;
        private string mETag = string.Empty;
        private string mRemotePath = string.Empty;
        private string mGDocFolderId = string.Empty;
        /// <summary>
        /// Has no initializer, so it stays null after the parameterless constructor until a list is
        /// assigned.
        /// </summary>
        private List<string> mGDocParentFolderIds;
        private bool mDeleted = false;
        private string mOwnerName = string.Empty;
        private string mOwnerEmail = string.Empty;
        private bool mReadOnly = false;
        private object mFileAccessList;
        public bool IsFeedFoundThisItem = false;
        #endregion locals
        public GDocsFolder() { }
        public GDocsFolder(long id, string name, string eTag, string remote_path, 
            string gdoc_folderid, List<string> parent_folderid, string ownerName, 
            string ownerEmail, bool deleted, bool readOnly) {
            mId = id;
            mName = name;
            mETag = eTag;
            mRemotePath = remote_path;
            mGDocFolderId = gdoc_folderid;
            // The caller's list is stored as given, not copied, so later changes to that list show
            // up here.
            GDocParentFolderIDs = parent_folderid;
            mOwnerName = ownerName;
            mOwnerEmail = ownerEmail;
            mDeleted = deleted;
            mReadOnly = readOnly;
        }

        public override string ToString() {
            // For a folder named 'a\Reports' this gives 'GDocsFolder: <id>, [Reports],
            // Found?False' until the flag is set.
            return "GDocsFolder: " + mGDocFolderId + ", [" + Path.GetFileName(mName) + "], Found?" +
            IsFeedFoundThisItem.ToString();
        }

        public object Clone() {
            // A shallow copy: strings and flags are independent, but the clone and the original
            // share the same parent id list and access list object.
            return this.MemberwiseClone();
        }
    }
}
