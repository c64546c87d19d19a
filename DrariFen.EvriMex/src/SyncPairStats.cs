using System;
using System.Resources;
using System.Reflection;
using System.Text;

namespace DrariFen.EvriMex
{
	/// <summary>
	/// This class holds counts of the various kinds of file operations that can occur during
	/// the syncing of a pair of directories.
	/// </summary>
	[Serializable]
	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class SyncPairStats
	{
		public Int32 numIdenticals;

        public Int32 numLeftIsNewer;
		public Int32 numRightIsNewer;
		public Int32 numLeftIsMissing;
		public Int32 numRightIsMissing;

		public Int32 numLeftDirIsMissing;
		public Int32 numRightDirIsMissing;

        public Int32 numRenameLeft;
        public Int32 numRenameRight;

		public Int32 numConflicts;
		public Int32 numDeleteLeft;
		public Int32 numDeleteRight;
		public Int32 numCopyRightToLeft;
		public Int32 numCopyLeftToRight;
		public Int32 numDirsCreated;

		/// <summary>
		/// constructor
		/// </summary>
		public SyncPairStats()
		{
			this.Reset();
		}

		/// <summary>
		/// Resets all counters
		/// </summary>
		public void Reset()
		{
			// Every counter must be zeroed here, because the constructor relies on Reset.
			this.numIdenticals			= 0;
			this.numLeftIsNewer			= 0;
			this.numRightIsNewer		= 0;
			this.numLeftIsMissing		= 0;
			this.numRightIsMissing		= 0;
			this.numLeftDirIsMissing	= 0;
			this.numRightDirIsMissing	= 0;
			this.numRenameLeft			= 0;
			this.numRenameRight			= 0;
			this.numConflicts			= 0;
			this.numDeleteLeft			= 0;
			this.numDeleteRight			= 0;
			this.numCopyRightToLeft		= 0;
			this.numCopyLeftToRight		= 0;
			this.numDirsCreated			= 0;
		}

		/// <summary>
		/// Composes a readable string for the sync results.
		/// </summary>
		public override string  ToString()
		{
			return ToStringBuilder().ToString();
		}

		/// <summary>
		/// Returns boolean for whether or not the folders were modified 
		/// during the sync process
		/// </summary>
		public bool AnyUpdate()
		{
			// Only these nine counters are read. A nonzero numIdenticals alone returns true, and
			// the IsNewer, IsMissing and DirIsMissing counts never affect the result.
			if(numIdenticals == 0 && numConflicts == 0 && numCopyRightToLeft == 0 && numCopyLeftToRight == 0 && numDirsCreated == 0 && 
				numDeleteRight == 0 && numDeleteLeft == 0 && numRenameLeft == 0 && numRenameRight == 0)
			{
				return false;
			}
			else 
			{
				return true;
			}
		}

		/// <summary>
		/// Returns only a localized status line for the current UI culture, not the counts.
		/// </summary>
		public StringBuilder ToStringBuilder()
		{
			ResourceManager rm = new ResourceManager("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly()); 
			StringBuilder results = new StringBuilder();

			// Same nine-counter test as AnyUpdate, so the message agrees with AnyUpdate's result;
			// change both together.
			if(numIdenticals == 0 && numConflicts == 0 && numCopyRightToLeft == 0 && numCopyLeftToRight == 0 && numDirsCreated == 0 && 
				numDeleteRight == 0 && numDeleteLeft == 0 && numRenameLeft == 0 && numRenameRight == 0)
			{
				// The resource text is used as a format string with no arguments, so braces in it
				// throw FormatException, and a missing key (null) throws ArgumentNullException.
				results.AppendFormat(rm.GetString("NoFilesUpdated.Text"));
			}
			else
			{
				results.AppendFormat(rm.GetString("SyncCompleted.Text"));
			}
			return results;
		}
	}
}
