#region " Imports "
using System;
using System.IO;
using System.Xml.Serialization;
using DrariFen.Utility;
#endregion

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Manages the list of sync folders stored in an
    /// XML file in the application data folder.
    /// </summary>
    public class SyncFolderManager
    {
        #region " Member Vars "
        /// <summary>
        /// Replaced wholesale by Load, so callers should not keep a reference to the earlier
        /// collection.
        /// </summary>
        public SyncFolderCollection SyncFolderList = new SyncFolderCollection();

		private string mFileName = string.Empty;
        #endregion

        #region " Constructors "
        public SyncFolderManager()
		{
			// Any failure here is swallowed and mFileName stays empty, making later file opens
			// throw.
			try
			{
				string path = string.Format("{0}/Gartelix/DrariFen", SpecialPaths.GetAppDataFolder());
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				mFileName = string.Format("{0}/SyncFolderList.xml", path);
			}
			catch(Exception)
			{
			}
		}
        #endregion

        #region " Public Members "
        /// <summary>
        /// Loads from the XML file into SyncFolderList.
        /// </summary>
        public void Load()
        {
            XmlSerializer xmlSerializer = null;
			FileStream xmlStream = null;
			try
			{
				xmlSerializer = new XmlSerializer(typeof(SyncFolderCollection));
				// OpenOrCreate creates an empty file on first run; deserializing it fails and the
				// catch keeps the existing empty collection.
				xmlStream = new FileStream(mFileName, FileMode.OpenOrCreate);
				SyncFolderList = (SyncFolderCollection)xmlSerializer.Deserialize(xmlStream);
			}
			catch(Exception ex)
			{
				// A list that cannot be opened or read is reported, so that no save overwrites it.
				if (xmlStream == null || xmlStream.Length > 0)
					throw;
			}
			finally
			{
				if (xmlStream != null)
				{
					xmlStream.Close(); 
				}
			}
        }

        /// <summary>
        /// Save the loaded SyncFolder object into the 
        /// Collection and save it to the file.
        /// </summary>
        /// <param name="sf"></param>
        public void Save(SyncFolder sf)
        {
            // A folder whose name already exists ignoring case is neither added nor written, so a
            // changed count or size is not saved.
            if (!SyncFolderList.Exist(sf.FolderName))
            {
                SyncFolderList.AddItem(sf);

                XmlSerializer xmlSerializer = null;
				FileStream xmlStream = null;
				try
				{
					xmlSerializer = new XmlSerializer(typeof(SyncFolderCollection));
					// Create truncates the file before writing; if serialization fails midway the
					// file is left partial and the error is passed to the caller.
					xmlStream = new FileStream(mFileName, FileMode.Create);
					xmlSerializer.Serialize(xmlStream, SyncFolderList);
				}
				finally
				{
					if (xmlStream != null)
					{
						xmlStream.Close(); 
					}
				}
            }
        }

        /// <summary>
        /// Remove the SyncFolder with the passed path
        /// from the collection and serialize it
        /// back to the file
        /// </summary>
        /// <param name="folderPath"></param>
        public void Remove(string folderPath)
        {
            // The existence check avoids rewriting the file when nothing would be removed.
            if (SyncFolderList.Exist(folderPath))
            {
                SyncFolderList.RemoveItem(folderPath);

                XmlSerializer xmlSerializer = null;
				FileStream xmlStream = null;
				try
				{
					xmlSerializer = new XmlSerializer(typeof(SyncFolderCollection));
					xmlStream = new FileStream(mFileName, FileMode.Create);
					xmlSerializer.Serialize(xmlStream, SyncFolderList);
				}
				finally
				{
					if (xmlStream != null)
					{
						xmlStream.Close(); 
					}
				}
				}
        }

		/// <summary>
		/// Update the active status of the SyncFolder with
		/// the passed path and serialize the collection
		/// back to the file
		/// </summary>
		/// <param name="folderPath"></param>
		/// <param name="active"></param>
		public void UpdateStatus(string folderPath, string active)
		{
			// The file is rewritten only when the path is known; the new status is stored as the
			// given string.
			if (SyncFolderList.Exist(folderPath))
			{
				SyncFolderList.UpdateStatus(folderPath, active);

				XmlSerializer xmlSerializer = null;
				FileStream xmlStream = null;
				try
				{
					xmlSerializer = new XmlSerializer(typeof(SyncFolderCollection));
					xmlStream = new FileStream(mFileName, FileMode.Create);
					xmlSerializer.Serialize(xmlStream, SyncFolderList);
				}
				finally
				{
					if (xmlStream != null)
					{
						xmlStream.Close(); 
					}
				}
			}
		}
        #endregion
    }
}
