/*
 * Holds one access entry for a remote document: a numeric id, the document's file id, and a user's
 * email, type and role, each as a field behind a plain get/set property. The type demands full
 * trust from callers that link to it and from classes that inherit it. Clone returns a member-wise
 * copy, and since every field is a long or a string, the copy shares no mutable state with the
 * original.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess
{
    using DBG = DrariFen.Utility.DBG;

    [Serializable()]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class ACLInfoInManifest : ICloneable
    {
        /// <summary>
        /// A new entry made by the parameterless constructor has Id -1 and empty, non-null strings.
        /// </summary>
        private long mId = -1;
        private string mGDocFileID = string.Empty;
        private string mUserEmail = string.Empty;
        private string mUserType = string.Empty;
        private string mUserRole = string.Empty;

        public ACLInfoInManifest()
        {
        }

        public ACLInfoInManifest(long id, string gdocFileID, string userEmail, string userType, string userRole)
        {
            mId = id;
            mGDocFileID = gdocFileID;
            mUserEmail = userEmail;
            mUserType = userType;
            mUserRole = userRole;
        }

        public long Id
        {
            set { mId = value; }
            get { return mId; }
        }

        public string GDocFileID
        {
            set { mGDocFileID = value; }
            get { return mGDocFileID; }
        }

        public string UserEmail
        {
            set { mUserEmail = value; }
            get { return mUserEmail; }
        }

        public string UserType
        {
            set { mUserType = value; }
            get { return mUserType; }
        }

        public string UserRole
        {
            set { mUserRole = value; }
            get { return mUserRole; }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
