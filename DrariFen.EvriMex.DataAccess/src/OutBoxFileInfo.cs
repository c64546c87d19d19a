/*
 * Holds one outbox entry: the local path, destination path, display name, unique document id, a
 * status of the conflict enum type, a message, a converted-file flag and a timestamp.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	[Serializable]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
	public class OutBoxFileInfo : ICloneable {
		#region Properties
		public bool IsConvertedFile { get { return _isConvertedFile; }set{_isConvertedFile = value;} }
		public string DestinationPath { get { return _destinationPath; } set { _destinationPath = value; } }
		public string ConflictErrorMessage { get { return mConflictErrorMessage; } set { mConflictErrorMessage = value; } }
		public DateTime TimeStamp { get { return mTimeStamp; } set { mTimeStamp = value; } }
		/// <summary>
		/// Status reuses the conflict type enum and starts at its zero value, since the field has
		/// no initializer.
		/// </summary>
		public SyncConflictType FileStatus { get { return mFileStatus; } set { mFileStatus = value; } }
		public string UniqueDocID { get { return mUniqueDocID; } set { mUniqueDocID = value; } }
		public string LocalFilePath { get { return mLocalFilePath; } set { mLocalFilePath = value; } }
		public string FileDisplayName { get { return _fileDisplayName; } set { _fileDisplayName = value; } }
		#endregion Properties

		#region locls
		private SyncConflictType mFileStatus;
		private string mUniqueDocID = string.Empty;
		private string mLocalFilePath = string.Empty;
		/// <summary>
		/// Captured in local time when the object is built.
		/// </summary>
		private DateTime mTimeStamp = DateTime.Now;
		private string mConflictErrorMessage = string.Empty;
		private string _destinationPath = string.Empty;
		private string _fileDisplayName = string.Empty;
		private bool _isConvertedFile = false;
		#endregion locals

		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			// Every field is a string, bool, DateTime or enum, so the shallow copy stands on its
			// own.
			return this.MemberwiseClone();
		}
	}
}
