/*
 * Holds the details of one sync conflict as settable properties: the conflict type and message,
 * several related file paths, a document id, a self URI and a timestamp. Callers and subclasses
 * must have full trust because of the link and inheritance demands, and instances can be
 * serialized or copied with Clone.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	[Serializable]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
	public class ConflictedFileInfo : ICloneable {
		#region Properties
		public string ConflictErrorMessage { get { return mConflictErrorMessage; } set { mConflictErrorMessage = value; } }
		public string DestinationFilePath { get { return mDestinationFilePath; } set { mDestinationFilePath = value; } }
		public string SelfUri { get { return mSelfUri; } set { mSelfUri = value; } }
		public DateTime TimeStamp { get { return mTimeStamp; } set { mTimeStamp = value; } }
		public SyncConflictType ConflictType { get { return mConflictType; } set { mConflictType = value; } }
		public string GDocId { get { return mGDocId; } set { mGDocId = value; } }
		public string LocalFilePath { get { return mLocalFilePath; } set { mLocalFilePath = value; } }
		public string RevisionedFilePath { get { return mRevisionedFilePath; } set { mRevisionedFilePath = value; } }
		public string TrashedFilePath { get { return mTrashedFilePath; } set { mTrashedFilePath = value; } }
		#endregion Properties
		private SyncConflictType mConflictType;
		private string mGDocId = string.Empty;
		private string mLocalFilePath = string.Empty;
		private string mRevisionedFilePath = string.Empty;
		private string mTrashedFilePath = string.Empty;
		/// <summary>
		/// Set when the object is built, in local time as DateTime.Now gives it, not UTC.
		/// </summary>
		private DateTime mTimeStamp = DateTime.Now;
		private string mSelfUri = string.Empty;
		private string mDestinationFilePath = string.Empty;
		private string mConflictErrorMessage = string.Empty;
		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			// A shallow copy is enough here because every field is a string, a DateTime or an
			// enum, so changing the copy's properties leaves the original alone.
			return this.MemberwiseClone();
		}
	}
}
