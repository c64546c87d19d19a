using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	/// <summary>
	/// Record that links a local file to a saved revision copy, keyed by FileId and GDocId.
	/// </summary>
	[Serializable]
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class RevisionedFileInfo : ICloneable {
		#region Properties
		public long Id { get { return mId; } set { mId = value; } }
		public long FileId { get { return mFileId; } set { mFileId = value; } }
		public string RevisionedFilePath { get { return mRevisionedFilePath; } set { mRevisionedFilePath = value; } }
		public string LocalFilePath { get { return mLocalFilePath; } set { mLocalFilePath = value; } }
		public string GivenName { get { return mGivenName; } set { mGivenName = value; } }
		public string Name { get { return mName; } set { mName = value; } }
		public string GDocId { get { return mGDocId; } set { mGDocId = value; } }
		public DateTime LastWriteTimeUtc { get { return mUpdateTimeUtc; } set { mUpdateTimeUtc = value; } }
		#endregion Properties

		/// <summary>
		/// An Id of -1 means not yet saved. Unlike the other string fields, mGDocId defaults to
		/// null rather than empty.
		/// </summary>
		private long mId = -1;
		private string mLocalFilePath = string.Empty;
		private string mRevisionedFilePath = string.Empty;
		private string mName = string.Empty;
		private string mGivenName = string.Empty;
		private string mGDocId;
		/// <summary>
		/// The default is local Now, though the property is named Utc. Callers should pass a UTC
		/// time through the constructor.
		/// </summary>
		private DateTime mUpdateTimeUtc = DateTime.Now;
		private long mFileId = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="RevisionedFileInfo"/> class.
		/// </summary>
		public RevisionedFileInfo() { }
		/// <summary>
		/// Initializes a new instance of the <see cref="RevisionedFileInfo"/> class.
		/// </summary>
		/// <param name="file_id">The id.</param>
		/// <param name="revisionedFilePath">The revisioned file path.</param>
		/// <param name="name">The name.</param>
		/// <param name="given_name">The given_name.</param>
		/// <param name="updateTimeUtc">The update time UTC.</param>
		/// <param name="gDocId">The gDoc id.</param>
		public RevisionedFileInfo(long file_id, string revisionedFilePath, string name, string given_name,
									DateTime updateTimeUtc, string gDocId) {
			// Id is reset to -1 even when built from stored values, so the database assigns it on
			// insert.
			mId = -1;
			mFileId = file_id;
			mRevisionedFilePath = revisionedFilePath;
			mName = name;
			mGivenName = given_name;
			mUpdateTimeUtc = updateTimeUtc;
			mGDocId = gDocId;

		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			return this.MemberwiseClone();
		}
	}
}
