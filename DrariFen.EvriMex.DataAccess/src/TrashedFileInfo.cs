using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	/// <summary>
	/// Record of a file moved to the local trash, with its trash path and original names.
	/// </summary>
	[Serializable]
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class TrashedFileInfo : ICloneable {
		#region Properties
		public long Id { get { return mId; } set { mId = value; } }
		public string TrashedFilePath { get { return mTrashedFilePath; } set { mTrashedFilePath = value; } }
		public string GivenName { get { return mGivenName; } set { mGivenName = value; } }
		public string Name { get { return mName; } set { mName = value; } }
		public DateTime LastWriteTimeUtc { get { return mUpdateTimeUtc; } set { mUpdateTimeUtc = value; } }
		#endregion Properties

		private long mId = -1;
		private string mTrashedFilePath = string.Empty;
		private string mName = string.Empty;
		private string mGivenName = string.Empty;
		/// <summary>
		/// The default time is local, not UTC. The constructor overwrites it with the caller's
		/// value.
		/// </summary>
		private DateTime mUpdateTimeUtc = DateTime.Now;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrashedFileInfo"/> class.
		/// </summary>
		public TrashedFileInfo() { }
		/// <summary>
		/// Initializes a new instance of the <see cref="TrashedFileInfo"/> class.
		/// </summary>
		/// <param name="given_name">The given_name.</param>
		/// <param name="updateTimeUtc">The update time UTC.</param>
		public TrashedFileInfo(string trashedFilePath, string name, string given_name, DateTime updateTimeUtc) {
			// -1 marks a trash entry that has not been stored yet.
			mId = -1;
			mTrashedFilePath = trashedFilePath;
			mName = name;
			mGivenName = given_name;
			mUpdateTimeUtc = updateTimeUtc;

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
