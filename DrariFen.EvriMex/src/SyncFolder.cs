/*
 * Holds the name, active flag, file count and total size of one sync folder. The parameterless
 * constructor and public getters and setters let SyncFolderCollection's XML serialization write
 * and rebuild instances. The collection matches folders by a lower-cased FolderName.
 */
#region " Imports "
using System.Xml.Serialization;
#endregion

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The SyncFolder class is a simple container to hold all
    /// the properties of a SyncFolder
    /// </summary>
    public class SyncFolder
    {
        #region " Public Properties "
		public string FolderName
		{
			get
			{
				return mFolderName;
			}
			set
			{
				mFolderName = value;
			}
		}

        /// <summary>
        /// The active flag is a string, not a bool, and is stored exactly as given.
        /// </summary>
        public string IsActive
		{
			get
			{
				return mIsActive;
			}
			set
			{
				mIsActive = value;
			}
		}

        public int FilesCount
        {
            get
            {
                return mFilesCount;
            }
            set
            {
                mFilesCount = value;
            }
        }

        public long TotalSize
        {
            get
            {
                return mTotalSize;
            }
            set
            {
                mTotalSize = value;
            }
        }

		#endregion

		#region " Member Variables "
		/// <summary>
		/// Defaults to an empty string rather than null, so the collection's FolderName.ToLower()
		/// lookups work on a default-constructed folder unless null is set explicitly.
		/// </summary>
		private string mFolderName = string.Empty;
        private string mIsActive = string.Empty;
        private int mFilesCount = 0;
        private long mTotalSize = 0;
		#endregion

		#region " Constructors "
		/// <summary>
		/// Default Constructor
		/// </summary>
		public SyncFolder() {}

		/// <summary>
		/// Constructs a SyncFolder object
		/// </summary>
		public SyncFolder(string folderName,int totalFiles, long totalSize, string isActive)
		{
			// The argument order is name, count, size, then active flag, which differs from the
			// order the properties are declared in.
			mFolderName = folderName;
			mFilesCount = totalFiles;
            mTotalSize = totalSize;
			mIsActive = isActive;
		}
		#endregion
    }
}
