/*
 * Holds one folder record: a numeric id, the local folder path, the remote folder's URI, its own
 * remote id and its parent's remote id, and a deleted flag, each behind a plain get/set property.
 * It demands full trust from linking callers and from subclasses. Clone gives a member-wise copy,
 * and all fields are values or strings, so the copy can be changed without touching the original.
 */
using System;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace DrariFen.EvriMex.DataAccess
{
    [Serializable()]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class FolderInfoInManifest : ICloneable
    {
        /// <summary>
        /// With the parameterless constructor the record starts with Id -1, empty non-null strings
        /// and Deleted false.
        /// </summary>
        private long mId = -1;
        private string mFolderLocalPath = string.Empty;
        private string mGDocFolderUri = string.Empty;
        private string mGDocParentFolderID = string.Empty;
        private string mGDocFolderID = string.Empty;
        private bool mDeleted = false;

        public FolderInfoInManifest()
        {
        }

        public FolderInfoInManifest(long id, string localPath, string remotePath, string gdocParentFolderID, string gdocFolderID, bool deleted)
        {
            mId = id;
            mFolderLocalPath = localPath;
            // The constructor's remotePath argument is what lands in GDocFolderUri.
            mGDocFolderUri = remotePath;
            mGDocParentFolderID = gdocParentFolderID;
            mGDocFolderID = gdocFolderID;
            mDeleted = deleted;
        }

        public long Id
        {
            set { mId = value; }
            get { return mId; }
        }

        public string FolderLocalPath
        {
            set { mFolderLocalPath = value; }
            get { return mFolderLocalPath; }
        }

        public string GDocFolderUri
        {
            set { mGDocFolderUri = value; }
            get { return mGDocFolderUri; }
        }

        public string GDocParentFolderID
        {
            set { mGDocParentFolderID = value; }
            get { return mGDocParentFolderID; }
        }

        public string GDocFolderID
        {
            set { mGDocFolderID = value; }
            get { return mGDocFolderID; }
        }

        public bool Deleted
        {
            set { mDeleted = value; }
            get { return mDeleted; }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
