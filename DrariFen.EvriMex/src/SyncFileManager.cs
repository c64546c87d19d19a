/*
 * Persists a SyncFileCollection through XmlSerializer to SyncFileList.xml in an application-data
 * subfolder. Load reads the whole file into SyncFileList. Save, Remove and UpdateStatus change the
 * collection and then rewrite the entire file, so Load must run first or those calls overwrite the
 * file with only what is in memory.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DrariFen.EvriMex
{
	/// <summary>
	/// Summary description for SyncFileManager.
	/// </summary>
	public class SyncFileManager
	{
		public SyncFileCollection SyncFileList = new SyncFileCollection();

		private string mFileName = string.Empty;

		public SyncFileManager()
		{
			// Creates the folder if needed; any failure is ignored and mFileName stays empty.
			try
			{
				string xmlPath = string.Format("{0}/Gartelix/DrariFen", DrariFen.Utility.SpecialPaths.GetAppDataFolder());
				if (!Directory.Exists(xmlPath))
				{
					Directory.CreateDirectory(xmlPath);
				}

				mFileName = string.Format("{0}/SyncFileList.xml", xmlPath);
			}
			catch (Exception)
			{
			}
		}

		public void Load()
		{
			XmlSerializer ser = null;
			FileStream fs = null;

			try
			{
				ser = new XmlSerializer(typeof(SyncFileCollection));
				// OpenOrCreate makes an empty file when none exists. Deserializing an empty file
				// throws, and that error is dropped so the collection stays as it was; errors on a
				// non-empty file are rethrown.
				fs = new FileStream(mFileName, FileMode.OpenOrCreate);
				SyncFileList = (SyncFileCollection) ser.Deserialize(fs);
			}
			catch (Exception)
			{
				if (File.Exists(mFileName) && new FileInfo(mFileName).Length > 0) throw;
			}
			finally
			{
				if (fs != null) fs.Close();
			}
		}

		public void Save(SyncFile sf)
		{
			// Adds only when no entry has the same local path, ignoring case. FileMode.Create
			// truncates the file, and write errors are swallowed while the in-memory entry
			// remains.
			if (!SyncFileList.Exist(sf.SyncFileLocalPath))
			{
				SyncFileList.AddItem(sf);

				XmlSerializer ser = null;
				FileStream fs = null;

				try
				{
					ser = new XmlSerializer(typeof(SyncFileCollection));
					fs = new FileStream(mFileName, FileMode.Create);
					ser.Serialize(fs, SyncFileList);
				}
				catch (Exception)
				{
				}
				finally
				{
					if (fs != null) fs.Close();
				}
			}
		}

		public void Remove(string filePath)
		{
			if (SyncFileList.Exist(filePath))
			{
				SyncFileList.RemoveItem(filePath);

				XmlSerializer ser = null;
				FileStream fs = null;

				try
				{
					ser = new XmlSerializer(typeof(SyncFileCollection));
					fs = new FileStream(mFileName, FileMode.Create);
					ser.Serialize(fs, SyncFileList);
				}
				catch (Exception)
				{
				}
				finally
				{
					if (fs != null) fs.Close();
				}
			}
		}

		public void UpdateStatus(string filePath, string active)
		{
			if (SyncFileList.Exist(filePath))
			{
				SyncFileList.UpdateStatus(filePath, active);

				XmlSerializer ser = null;
				FileStream fs = null;

				try
				{
					ser = new XmlSerializer(typeof(SyncFileCollection));
					fs = new FileStream(mFileName, FileMode.Create);
					ser.Serialize(fs, SyncFileList);
				}
				catch (Exception)
				{
				}
				finally
				{
					if (fs != null) fs.Close();
				}
			}
		}
	}
}
