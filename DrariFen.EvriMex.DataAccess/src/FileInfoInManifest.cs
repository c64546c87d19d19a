using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	/// <summary>
	/// Manifest entry that ties a local file to its remote ID, parent folder, ETag and update time.
	/// </summary>
	[Serializable]
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class FileInfoInManifest : ICloneable {
		#region Properties
		public long Id { get { return mId; } set { mId = value; } }
		public long ParentId { get { return mParentId; } set { mParentId = value; } }
		public string GDocParentFolderID { get { return mGDocParentFolderID; } set { mGDocParentFolderID = value; } }
		/// <summary>
		/// FileLocalPath is not set by the constructor and stays empty until it is assigned.
		/// </summary>
		public string FileLocalPath { get { return mFileLocalPath; } set { mFileLocalPath = value; } }
		public string GDocFileID { get { return mGDocFileID; } set { mGDocFileID = value; } }
		public string GDocETag { get { return mGDocETag; } set { mGDocETag = value; } }
		public DateTime GDocsUpdateTimeUtc { get { return mGDocUpdateTimeUtc; } set { mGDocUpdateTimeUtc = value; } }
		public string Metadata { get { return mMetadata; } set { mMetadata = value; } }

		#endregion Properties

		private long mId = -1;
		/// <summary>
		/// -1 for both IDs marks an entry that is not stored or not linked.
		/// </summary>
		private long mParentId = -1;
		private string mGDocParentFolderID = string.Empty;
		private string mFileLocalPath = string.Empty;
		private string mGDocFileID = string.Empty;
		private string mGDocETag = string.Empty;
		/// <summary>
		/// No initializer, so the update time defaults to DateTime.MinValue when the parameterless
		/// constructor is used.
		/// </summary>
		private DateTime mGDocUpdateTimeUtc;
		private string mMetadata = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileInfoInManifest"/> class.
		/// </summary>
		public FileInfoInManifest() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FileInfoInManifest"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="parentID">The parent ID.</param>
		/// <param name="gdocID">The gdoc ID.</param>
		/// <param name="gdocETag">The gdoc E tag.</param>
		/// <param name="gdocUpdateTimeUtc">The gdoc update time UTC.</param>
		public FileInfoInManifest(long id, long parentID, string gdocParentFolderID, string gdocID, string gdocETag, DateTime gdocUpdateTimeUtc, string metadata) {
			mId = id;
			mParentId = parentID;
			mGDocParentFolderID = gdocParentFolderID;
			mGDocFileID = gdocID;
			mGDocETag = gdocETag;
			mGDocUpdateTimeUtc = gdocUpdateTimeUtc;
			mMetadata = metadata;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			// A shallow copy. All fields are immutable or value types.
			return this.MemberwiseClone();
		}
	}
}
