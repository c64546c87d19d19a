/*
 * Holds the list of synced files as plain SyncFile records in an ArrayList, shaped for
 * XmlSerializer as a SyncFileList root with one SyncFile element per entry. Lookups and removals
 * by path compare SyncFileLocalPath case-insensitively, while the SyncFile overloads compare by
 * object reference.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace DrariFen.EvriMex
{
	/// <summary>
	/// Summary description for SyncFile.
	/// </summary>
	public class SyncFile
	{
		private string _mSyncFileId = string.Empty;

		public string SyncFileId
		{
			get
			{
				return _mSyncFileId;
			}

			set
			{
				_mSyncFileId = value;
			}
		}

		private string _mSyncFileLocalPath = string.Empty;

		public string SyncFileLocalPath
		{
			get
			{
				return _mSyncFileLocalPath;
			}

			set
			{
				_mSyncFileLocalPath = value;
			}
		}

		private string _mSyncFileRemotePath = string.Empty;

		public string SyncFileRemotePath
		{
			get
			{
				return _mSyncFileRemotePath;
			}

			set
			{
				_mSyncFileRemotePath = value;
			}
		}

		private string _mSyncFileAlternateRemotePath = string.Empty;

		public string SyncFileAlternateRemotePath
		{
			get
			{
				return _mSyncFileAlternateRemotePath;
			}

			set
			{
				_mSyncFileAlternateRemotePath = value;
			}
		}

		private string _mSyncFileFolder = string.Empty;

		public string SyncFileFolder
		{
			get
			{
				return _mSyncFileFolder;
			}

			set
			{
				_mSyncFileFolder = value;
			}
		}

		/// <summary>
		/// Size and last-write time are kept as text and never parsed here.
		/// </summary>
		private string _mSyncFileSize = string.Empty;

		public string SyncFileSize
		{
			get
			{
				return _mSyncFileSize;
			}

			set
			{
				_mSyncFileSize = value;
			}
		}

		private string _mSyncFileLastWriteDateTime = string.Empty;

		public string SyncFileLastWriteDateTime
		{
			get
			{
				return _mSyncFileLastWriteDateTime;
			}

			set
			{
				_mSyncFileLastWriteDateTime = value;
			}
		}

		/// <summary>
		/// Set to the time the object is created, and kept when deserialized XML has no value for
		/// it.
		/// </summary>
		private DateTime _mSyncFilePublishedDateTime = System.DateTime.Now;

		public DateTime SyncFilePublishedDateTime
		{
			get
			{
				return _mSyncFilePublishedDateTime;
			}

			set
			{
				_mSyncFilePublishedDateTime = value;
			}
		}


		public SyncFile()
		{
		}
	}

	/// <summary>
	/// Summary description for SyncFileCollection.
	/// </summary>
	[XmlRootAttribute("SyncFileList")]
		[Serializable]
	public class SyncFileCollection
	{
		ArrayList SyncFileList;

		public SyncFileCollection()
		{
			SyncFileList = new ArrayList();
		}

		/// <summary>
		/// The getter copies into a new array on every call, so editing that array does not change
		/// the collection, though the SyncFile objects are shared. The setter ignores null and
		/// otherwise replaces the whole list; XmlSerializer uses it when reading.
		/// </summary>
		[XmlElementAttribute("SyncFile")]
			public SyncFile[] SyncFiles
		{
			get
			{
				SyncFile[] SyncFileArray = new SyncFile[SyncFileList.Count];

				SyncFileList.CopyTo(SyncFileArray);
				return SyncFileArray;
			}

			set
			{
				if (value == null) return;
				SyncFile[] SyncFileArray = (SyncFile[]) value;
				SyncFileList.Clear();

				foreach (SyncFile sf in SyncFileArray)
					SyncFileList.Add(sf);
			}
		}

		/// <summary>
		/// SyncFile does not override Equals, so this finds only the same instance, not an equal
		/// copy.
		/// </summary>
		public bool Exist(SyncFile syncFile)
		{
			return SyncFileList.Contains(syncFile);
		}

		/// <summary>
		/// Lower-cases both sides, so C:\Data\A.txt matches c:\data\a.txt; a null path, or an entry
		/// with a null local path, throws.
		/// </summary>
		public bool Exist(string filePath)
		{
			bool ret = false;
			filePath = filePath.ToLower();

			foreach (SyncFile item in SyncFileList)
			{
				if (item.SyncFileLocalPath.ToLower() == filePath)
				{
					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the new index; no duplicate check is made here, since SyncFileManager.Save does
		/// that first.
		/// </summary>
		public int AddItem(SyncFile syncFile)
		{
			return SyncFileList.Add(syncFile);
		}

		public void RemoveItem(SyncFile syncFile)
		{
			SyncFileList.Remove(syncFile);
		}

		/// <summary>
		/// Finds the first matching entry before removing it, because an ArrayList cannot be
		/// changed while it is being enumerated; other entries with the same path stay.
		/// </summary>
		public void RemoveItem(string filePath)
		{
			SyncFile sf = null;
			filePath = filePath.ToLower();

			foreach (SyncFile item in SyncFileList)
			{
				if (item.SyncFileLocalPath.ToLower() == filePath)
				{
					sf = item;
					break;
				}
			}

			if (sf != null)
				SyncFileList.Remove(sf);
		}

		public void UpdateStatus(string filePath, string active)
		{
			filePath = filePath.ToLower();

			foreach (SyncFile item in SyncFileList)
			{
				if (item.SyncFileLocalPath.ToLower() == filePath)
					break;
			}
		}
	}
}
