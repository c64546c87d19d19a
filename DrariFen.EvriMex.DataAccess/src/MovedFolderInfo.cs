/*
 * Records one folder move: the document id, the parent folder ids and folder paths before and
 * after the move, and an ETag, each starting as an empty string.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	[Serializable]
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class MovedFolderInfo : ICloneable {
		#region Properties
		/// <summary>
		/// The properties pass values straight through to their fields without checks, so null can
		/// replace the empty-string defaults.
		/// </summary>
		public string GDocID { get { return mGDocID; } set { mGDocID = value; } }
		public string PreviousParentFolderID { get { return mPreviousParentFolderID; } set { mPreviousParentFolderID = value; } }
		public string NewParentFolderID { get { return mNewParentFolderID; } set { mNewParentFolderID = value; } }
		public string PreviousFolderPath { get { return mPreviousFolderPath; } set { mPreviousFolderPath = value; } }
		public string NewFolderPath { get { return mNewFolderPath; } set { mNewFolderPath = value; } }
		public string ETag { get { return _eTag; } set{_eTag = value;}}
		#endregion Properties
		private string mGDocID = string.Empty;
		private string mPreviousParentFolderID = string.Empty;
		private string mNewParentFolderID = string.Empty;
		private string mPreviousFolderPath = string.Empty;
		private string mNewFolderPath = string.Empty;
		private string _eTag = string.Empty;
		/// <summary>
		/// Clones this instance.
		/// </summary>
		public object Clone() {
			// Every field is a string, so the shallow copy can be changed freely without affecting
			// the source.
			return this.MemberwiseClone();
		}
	}
}
