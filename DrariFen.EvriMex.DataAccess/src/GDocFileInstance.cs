using System;
using System.IO;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	/// <summary>
	/// Local record of one file on the document service, with its IDs, ETag, owner and remote time.
	/// </summary>
	[Serializable]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
	public class GDocFileInstance : ICloneable {
		#region Properties

		public string GoogleDocsFolderID { get { return mGoogleDocsFolderID; } set { mGoogleDocsFolderID = value; } }

		public long Id { get { return mId; } set { mId = value; } }

		public long FileId { get { return mFileId; } set { mFileId = value; } }

		/// <summary>
		/// Resource ID
		/// </summary>
		public string ResourceID { get { return mResourceID; } set { mResourceID = value; } }

		/// <summary>
		/// File name
		/// </summary>
		public string Name { get { return mName; } set { mName = value; } }

		public string GDocId { get { return mGDocId; } set { mGDocId = value; } }

		public string ETag { get { return mETag; } set { mETag = value; } }

		/// <summary>
		/// Revision Date
		/// </summary>
		public DateTime RemoteLastWriteTimeUtc { get { return mRemoteUpdateTimeUtc; } set { mRemoteUpdateTimeUtc = value; } }

		public long Length { get { return mLength; } set { mLength = value; } }

		public string MetaData { get { return mMetaData; } set { mMetaData = value; } }

		public bool Deleted { get { return mDeleted; } set { mDeleted = value; } }

		public string OwnerName { get { return mOwnerName; } set { mOwnerName = value; } }
		public string OwnerEmail { get { return mOwnerEmail; } set { mOwnerEmail = value; } }

		#endregion Properties

		#region locals
		private long mId = -1;
		private string mName = string.Empty;
		private string mResourceID = string.Empty;
		private string mGDocId = string.Empty;
		private string mETag = string.Empty;
		/// <summary>
		/// The default remote time is local Now, not UTC, despite the Utc name. Rows built with the
		/// parameterless constructor should have it set explicitly.
		/// </summary>
		private DateTime mRemoteUpdateTimeUtc = DateTime.Now;
		private long mLength = 0;	// length of the file in bytes
		private String mMetaData = String.Empty;
		private bool mDeleted = false;
		private long mFileId = -1;
		private string mGoogleDocsFolderID = string.Empty;
		private string mOwnerName = string.Empty;
		private string mOwnerEmail = string.Empty;
		
		#endregion locals

		/// <summary>
		/// Initializes a new instance of the <see cref="GDocFileInstance"/> class.
		/// </summary>
		public GDocFileInstance() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="GDocFileInstance"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="gDocId">The g doc id.</param>
		/// <param name="gParentId">The g parent id.</param>
		/// <param name="eTag">The e tag.</param>
		/// <param name="remoteUpdateTimeUtc">The remote update time UTC.</param>
		/// <param name="length">The length.</param>
		public GDocFileInstance(long file_id, string name, string resource_id, string gDocId, string gParentId, string eTag,
								DateTime remoteUpdateTimeUtc, long length, string metadata, string ownerName, string ownerEmail, bool deleted) {
			// -1 marks a row not yet stored. The database assigns the real ID on insert.
			mId = -1; //autonumber for db
			mFileId = file_id;
			mName = name;
			mResourceID = resource_id;
			mGDocId = gDocId;
			mGoogleDocsFolderID = gParentId;
			mETag = eTag;
			mRemoteUpdateTimeUtc = remoteUpdateTimeUtc;
			mLength = length;
			mMetaData = metadata;
			mOwnerName = ownerName;
			mOwnerEmail = ownerEmail;
			mDeleted = deleted;
		}


		/// <summary>
		/// Gets the directory path.
		/// </summary>
		public string GetDirectoryPath() {
			// Name is treated as a path, so for a bare file name the result is an empty string.
			return Path.GetDirectoryName(mName);
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			// A shallow copy. All fields are strings, numbers, bools or DateTime, so the clone is
			// independent.
			return this.MemberwiseClone();
		}
	}
}
