/*
 * Records one file move: the document id, the old and new parent folder ids and file paths, and an
 * ETag, all starting as empty strings.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	[Serializable]
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class MovedFileInfo : ICloneable {
		#region Properties
		/// <summary>
		/// Each property reads and writes its field directly with no checks, so null can still be
		/// stored despite the empty-string defaults.
		/// </summary>
		public string GDocID { get { return mGDocID; } set { mGDocID = value; } }
		public string PreviousParentFolderID { get { return mPreviousParentFolderID; } set { mPreviousParentFolderID = value; } }
		public string NewParentFolderID { get { return mNewParentFolderID; } set { mNewParentFolderID = value; } }
		public string PreviousFilePath { get { return mPreviousFilePath; } set { mPreviousFilePath = value; } }
		public string NewFilePath { get { return mNewFilePath; } set { mNewFilePath = value; } }
		public string ETag { get { return _eTag; } set{_eTag = value;}}
		#endregion Properties
		private string mGDocID = string.Empty;
		private string mPreviousParentFolderID = string.Empty;
		private string mNewParentFolderID = string.Empty;
		private string mPreviousFilePath = string.Empty;
		private string mNewFilePath = string.Empty;
		private string _eTag = string.Empty;
		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			// All fields are strings, so the shallow copy is independent of the original.
			return this.MemberwiseClone();
		}
	}
}
