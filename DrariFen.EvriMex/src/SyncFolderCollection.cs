#region " Imports "
using System;
using System.Collections;
using System.Xml.Serialization;
#endregion

namespace DrariFen.EvriMex
{
    /// <summary>
    /// SyncFolderCollection is a collection of SyncFolder objects  
    /// </summary>
    [Serializable]
    [XmlRoot("SyncFolderList")]
    public class SyncFolderCollection
    {
        #region " Member Variables "
        /// <summary>
        /// Untyped list; only SyncFolder items should be added, or the SyncFolders getter's CopyTo
        /// fails with a cast error.
        /// </summary>
        private ArrayList SyncFolderList = null;
        #endregion

        #region " Constructors "
        public SyncFolderCollection()
        {
            SyncFolderList = new ArrayList();
        }
        #endregion

        #region " Public Methods "
        /// <summary>
        /// XmlSerializer reads and writes the list through this array, one SyncFolder element per
        /// item under SyncFolderList.
        /// </summary>
        [XmlElement("SyncFolder")]
        public SyncFolder[] SyncFolders
        {
            get
            {
                // Returns a copy, so changing the array does not change the collection, though the
                // SyncFolder objects are shared.
                SyncFolder[] objects = new SyncFolder[SyncFolderList.Count];
                SyncFolderList.CopyTo(objects);
                return objects;
            }
            set
            {
                // A null value leaves the current list untouched instead of clearing it.
                if (value == null)
                {
                    return;
                }
                SyncFolder[] objects = (SyncFolder[])value;
                SyncFolderList.Clear();
                foreach (SyncFolder obj in objects)
                {
                    SyncFolderList.Add(obj);
                }
            }
        }

        /// <summary>
        /// Check to see if the passed SyncFolder object
        /// exists or not
        /// </summary>
        /// <param name="syncFolder"></param>
        /// <returns></returns>
        public bool Exist(SyncFolder syncFolder)
        {
            // Matches by reference, since SyncFolder does not override Equals; an equal but
            // separate object is not found.
            return SyncFolderList.Contains(syncFolder);
        }

        /// <summary>
        /// Check to see if the passed SyncFolder
        /// exists or not
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public bool Exist(string folderPath)
        {
            bool found = false;
            // Comparison is case-insensitive via ToLower; a null path or a stored null FolderName
            // throws.
            folderPath = folderPath.ToLower();
            foreach (SyncFolder currentItem in SyncFolderList)
            {
                if (currentItem.FolderName.ToLower() == folderPath)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Add a new item to the collection
        /// </summary>
        /// <param name="syncFolder"></param>
        /// <returns></returns>
        public int AddItem(SyncFolder syncFolder)
        {
            // Duplicates are not rejected here; SyncFolderManager.Save checks by name first.
            return SyncFolderList.Add(syncFolder);
        }

        /// <summary>
        /// Removes the item from the 
        /// collection
        /// </summary>
        /// <param name="syncFolder"></param>
        public void RemoveItem(SyncFolder syncFolder)
        {
            SyncFolderList.Remove(syncFolder);
        }

        /// <summary>
        /// Removes the item from the 
        /// collection
        /// </summary>
        /// <param name="folderPath"></param>
        public void RemoveItem(string folderPath)
        {
            SyncFolder targetsync = null;
            folderPath = folderPath.ToLower();
            foreach (SyncFolder currentItem in SyncFolderList)
            {
                if (currentItem.FolderName.ToLower() == folderPath)
                {
                    targetsync = currentItem;
                    break;
                }
            }
            if (targetsync != null)
            {
                SyncFolderList.Remove(targetsync);
            }
        }
					
		/// <summary>
		/// Sets the flag on the first case-insensitive match only; an unknown path is ignored.
		/// </summary>
		public void UpdateStatus(string folderPath, string active)
		{            
            folderPath = folderPath.ToLower();
            foreach (SyncFolder currentItem in SyncFolderList)
            {
                if (currentItem.FolderName.ToLower() == folderPath)
                {
                    currentItem.IsActive = active;
                    break;
                }
            }
        }
        #endregion
    }
}
