using System;
using System.IO;

using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using Google.GData.Documents;
using Google.GData.Client;
using Google.GData.Extensions;

namespace DrariFen.EvriMex.FileStore
{
	/// <summary>
	/// Driver for backup to Google Docs
	/// </summary>
	public class GoogleDocsFileStore : IGoogleDocsFileStore
	{
        /// <summary>
        /// Backing delegate for OnProcessingProgress. Subscribers are added and removed only
        /// through the synchronized accessors below.
        /// </summary>
        private RemoteEventArrivedHandler OnProcessingProgressDelegate  = null;

        public GoogleDocsFileStore(string serverUrl )
		{
		}

		#region Interface

		#region IFileStore Members

		/// <summary>
		/// Processes progress events during upload and download.
		/// </summary>
		public event  RemoteEventArrivedHandler OnProcessingProgress
        { 
            // Synchronized locks the instance, so concurrent add and remove calls cannot lose a
            // subscriber from the combined delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                OnProcessingProgressDelegate += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OnProcessingProgressDelegate -= value;
            }
        }


		/// <summary>
		/// Stop any file transfers that are in process.
		/// </summary>
		public void StopTransfers()
		{
		}


		/// <summary>
		/// Download a file.
		/// </summary>
		/// <returns>true if download was successful, false otherwise.</returns>
		public bool DownloadFile()
		{
			return true;
		}

		/// <summary>
		/// Callers read true as meaning the store is reachable.
		/// </summary>
		public bool Ping()
		{
			return true;
		} // Ping

		/// <summary>
		/// The result reports whether the connection succeeded.
		/// </summary>
		public bool Connect(
			string userEmail,
			string password
			)
		{
			return(true);
		}

		/// <summary>
		/// Update the current store password
		/// </summary>
		/// <param name="password">New password</param>
		public void SetPassword(string password)
		{
		}

		/// <summary>
		/// Upload a file.
		/// </summary>
		/// <param name="sourceFile">File to be uploaded.</param>
		/// <param name="bHidden">Whether the file is hidden.</param>
		public void PutFile(
			string sourceFile,
			bool bHidden
			)
		{
		}


		/// <summary>
		/// Upload a single file instance.
		/// </summary>
		/// <param name="instance">Instance to be uploaded.</param>
		/// <param name="sourceFile">File associated with the instance.</param>
		public void PutInstance(
			FileInstance instance,
			string sourceFile,
			bool encrypt
			)
		{
		}

        /// <summary>
        /// Stream overload of PutInstance. The caller keeps ownership of sourceStream.
        /// </summary>
        public void PutInstance(
            FileInstance instance,
            Stream sourceStream,
            bool encrypt
            )
        {
        }

		/// <summary>
		/// Enumerator to control the enumeration of directories.
		/// </summary>
		public string[] EnumDirectories(string dirPath)
		{
			// Callers must handle a null array as well as an empty one.
			return null;
		}

	
		/// <summary>
		/// Enumerator to control the enumeration of files.
		/// </summary>
		public string[] EnumFiles(string dirPath)
		{
			// May return null instead of an empty array.
			return null;
		}


		/// <summary>
		/// Enumerator to control the enumeration of file instances.
		/// </summary>
		public StoreFileInstance[] EnumInstances(string filePath)
		{
			// May return null instead of an empty array.
			return null;
		}

		/// <summary>
		/// Delete the specified file and all instances.
		/// </summary>
		/// <param name="filePath">Full path to the file to be deleted.</param>
		public void DeleteFile(string filePath)
		{
		}

		/// <summary>
		/// Recursively delete the specified directory.
		/// </summary>
		/// <param name="dirPath">Full path to the directory.</param>
		public void DeleteDirectory(string dirPath)
		{
		}

		/// <summary>
		/// Renames a file in the backupset
		/// </summary>
		/// <param name="sourceFile">old full path</param>
		/// <param name="DestFile">full destination path for the file to be renamed</param>
		public void MoveFile(string sourceFile, string DestFile)
		{
		}

		/// <summary>
		/// Renames a directory in the backupset
		/// </summary>
		/// <param name="sourceDir">old full path</param>
		/// <param name="destDir">full destination path for the directory to be renamed</param>
		public void MoveDirectory(string sourceDir, string destDir)
		{
		} 

		/// <summary>
		/// Test if password is valid.
		/// </summary>
		/// <param name="password">New password</param>
		public bool IsPasswordValid(string password)
		{
			return true;
		}

		/// <summary>
		/// Fetch the time of the last successful backup.
		/// </summary>
		/// <returns>A DateTime representing the last backup, DateTime.MinValue if no backup is available.</returns>
		public System.DateTime GetLastBackupTime()
		{
			// DateTime.MinValue is the sentinel meaning no backup is available.
			return(DateTime.MinValue);
		}

		#endregion //IFileStore Members

        #endregion //Interface
    }
}
