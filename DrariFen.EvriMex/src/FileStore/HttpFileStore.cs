/*
 * Connects the program's general file-store interface to Google Docs. Real transfers go through
 * the shared GoogleDocsServiceManager.Instance object, and many store operations are empty or
 * return fixed values. A download chooses an export format and a download route from the queued
 * Message, stamps the saved file with the document's last update time, and turns failures into
 * ResultCode values. An upload clears any leftover stop flag, checks that the manager is logged
 * in, waits for any running upload to finish and wraps network faults in WebException. Transfers
 * are coordinated through flags on the manager: StopTransfers sets the terminate flags, and each
 * new transfer clears its flag before it starts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using Google.Documents;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Documents;
using Google.GData.Extensions.MediaRss;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using DrariFen.EvriMex.Manifest;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.GoogleDocs;
using Message = DrariFen.EvriMex.MessageQueue.Message;


namespace DrariFen.EvriMex.FileStore
{
    /// <summary>
    /// The class keeps no state of its own apart from the two event backing delegates. Every
    /// instance therefore works through the same manager object and shares its login state and
    /// transfer flags.
    /// </summary>
    public class HttpFileStore : IFileStore2, IDisposable
	{
		/// <summary>
		/// Upload/Download progress feedback event
		/// </summary>
		private EventHandler<FeedbackEventArgs> FeedbackDelegate = null;
		/// <summary>
		/// The explicit accessors put subscriptions into the FeedbackDelegate field instead of a
		/// compiler-generated one; += adds a handler and -= removes it.
		/// </summary>
		public event EventHandler<FeedbackEventArgs> Feedback
		{
			add { this.FeedbackDelegate += value; }
			remove { this.FeedbackDelegate -= value; }
		}
				
        /// <summary>
        /// All three arguments are ignored and nothing is stored. The manager must already be
        /// logged in before uploads, deletes or renames will work.
        /// </summary>
        public HttpFileStore(string serverUrl, string email, string shareId)
		{
		}
				
		//This function forcibly stops all the transfers that are currently in progress.
		public void StopTransfers()
		{
            DrariFen.Utility.DBG.INFO("Stop Transfer Requested");
			
            int nSleepTimes;
            // Setting the terminate flag asks the manager's running upload to stop, and the loop
            // then checks UploadInProgress once a second. The counter goes up before the check, so
            // the sixth pass sees 6 > 5 and breaks. That allows at most five one-second sleeps,
            // about five seconds, after which the method moves on whether or not the upload has
            // stopped.
            if (GoogleDocsServiceManager.Instance.UploadInProgress)
            {
                GoogleDocsServiceManager.Instance.TerminateUploadAsyncProcess = true;
                nSleepTimes = 0;
                while (GoogleDocsServiceManager.Instance.UploadInProgress)
                {
                    nSleepTimes++;

                    // 5 x 1000 mil sec == 5 seconds
                    if (nSleepTimes > 5)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }
            }

            // The download side repeats the same bounded wait, so when both transfers are active
            // the caller can be blocked for about ten seconds in total. Both terminate flags stay
            // set until the next DownloadFileAsync or upload entry point clears them.
            if (GoogleDocsServiceManager.Instance.DownloadInProgress)
            {
                GoogleDocsServiceManager.Instance.TerminateDownloadAsyncProcess = true;
                nSleepTimes = 0;
                while (GoogleDocsServiceManager.Instance.DownloadInProgress)
                {
                    nSleepTimes++;

                    // 5 x 1000 mil sec == 5 seconds
                    if (nSleepTimes > 5)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }
            }
		}

        /// <summary>
        /// Returns a ResultCode instead of throwing. The result is Success when the manager reports
        /// the file downloaded, IOError for timeouts or faults that CheckWebException accepts,
        /// ConfigurationError for GData request failures and GeneralError for anything else.
        /// </summary>
        public ResultCode DownloadFileAsync(string localDir, string localFile, string destinationFile, Message msg, FeedbackObject2 feed)
        {                        			
			// Clears a stop request left over from an earlier StopTransfers, so that it cannot
			// cancel this new download.
			if (GoogleDocsServiceManager.Instance.TerminateDownloadAsyncProcess)
			{
				GoogleDocsServiceManager.Instance.TerminateDownloadAsyncProcess = false;
			}
					
			// Starts as Success; each failure path below overwrites it.
			ResultCode result = ResultCode.Success;
			Google.Documents.Document.DownloadType exportFormat = msg.DownloadType;
			// Form documents are exported in the OpenOffice format, whatever DownloadType the
			// message asked for. Because openoffice meets the branch condition below, this also
			// sends forms into the first branch.
			if (msg.DocType == Document.DocumentType.Form)
			{
				exportFormat = Document.DownloadType.openoffice;
			}

            try
			{
                try
                {
					// The export endpoint takes "format=", and other paths take "exportFormat=".
					// Both are built from exportFormat.
					string url = msg.Path + "&exportFormat=" + exportFormat.ToString();
					// For example, with csv, a Path containing export/Export?id=abc gives Path
					// plus &format=csv, and any other Path gives Path plus &exportFormat=csv.
					if (msg.Path.Contains("export/Export?id="))
					{
                        url = msg.Path + "&format=" + exportFormat.ToString();
					}
					// The format parameter is added to the request only when the message has a
					// manual document type; otherwise the raw Path is used. A malformed Path makes
					// the Uri constructor throw, and the general catch turns that into
					// GeneralError.
					Uri serverUrl = new Uri(msg.Path);
					if (msg.ManualDocType != Document.DocumentType.NONE)
					{
						serverUrl = new Uri(url);
					}

                    bool success = false;

                    // The manager's typed DownloadFileAsync is used unless a manual type other
                    // than NONE or Other is set, or the format is csv or openoffice. In that case,
                    // DocType Other still goes to DownloadFileAsync, and every other type fetches
                    // serverUrl directly through DownloadOtherFileAsync.
                    if ((msg.ManualDocType != Document.DocumentType.NONE &&
                        msg.ManualDocType != Document.DocumentType.Other) ||
                        exportFormat == Document.DownloadType.csv ||
                        exportFormat == Document.DownloadType.openoffice)
                    {

                        if (msg.DocType == Document.DocumentType.Other)
                        {
                            success = GoogleDocsServiceManager.Instance.DownloadFileAsync(msg.GDocID, localDir, localFile,
                                                    destinationFile, msg.DocType, exportFormat);
                        }
                        else
                        {
                            success = GoogleDocsServiceManager.Instance.DownloadOtherFileAsync(msg.GDocID, serverUrl,
                                                    localDir, localFile,
                                                    destinationFile);
                        }
                    }
                    else
                    {
                        success = GoogleDocsServiceManager.Instance.DownloadFileAsync(msg.GDocID, localDir, localFile,
                                                    destinationFile, msg.DocType, exportFormat);
                    }

                    // On success, the local file's modified time is set to the document's last
                    // update time, so the copy carries the remote timestamp instead of the
                    // download time. If this throws, the general catch returns GeneralError.
                    if (success)
                    {
                        FileInfo localFileInfo = new FileInfo(destinationFile);
                        localFileInfo.LastWriteTime = msg.LastUpdatedTime;
                    }
                    else
                    {
                        // A false return gives no reason, so the manager's LastDownloadException
                        // is checked to choose between IOError and GeneralError.
                        Exception exception = GoogleDocsServiceManager.Instance.LastDownloadException;

                        if (exception is System.TimeoutException || GoogleDocsServiceManager.Instance.CheckWebException(exception))
                        {
                            result = ResultCode.IOError;
                        }
                        else
                        {
                            result = ResultCode.GeneralError;
                        }
                    }
                }
				catch (GDataRequestException gre)
				{
					// GData request failures map to ConfigurationError. The handlers that follow
					// all log and return GeneralError; they differ only in which exception type
					// they catch.
					DBG.INFO("HttpFileStore.DownloadFileAsync - " + gre.ToString());
					result = ResultCode.ConfigurationError;
				}
				catch (NotSupportedException nse)
				{
					DBG.INFO("HttpFileStore.DownloadFileAsync - " + nse.ToString());
					result = ResultCode.GeneralError;
				}
				catch (InvalidOperationException ioe)
				{
					DBG.INFO("HttpFileStore.DownloadFileAsync - " + ioe.ToString());
					result = ResultCode.GeneralError;
				}
				catch (ArgumentException ae)
				{
					DBG.INFO("HttpFileStore.DownloadFileAsync - " + ae.ToString());
					result = ResultCode.GeneralError;
				}
			catch (Exception e)
			{
					DBG.INFO("HttpFileStore.DownloadFileAsync - " + e.ToString());
					result = ResultCode.GeneralError;
				}
			}
			catch( Exception ex )
			{
				// The inner catch-all already handles anything thrown in the try block, so this
				// handler runs only if an inner handler throws, for example while logging. It
				// still reports GeneralError.
				DBG.ERROR(ex.ToString());
				result = ResultCode.GeneralError;
			}
						
            return result;
        }

        /// <summary>
        /// Rebuilds a DocumentEntry from XML text by running XmlSerializer over the UTF-8 bytes of
        /// the string. Any failure, including a null or malformed string, is logged and gives null,
        /// so callers must check the result.
        /// </summary>
        public Google.GData.Documents.DocumentEntry DeserializeDocumentEntry(string xml)
        {
            DocumentEntry entry = null;

            try
            {
                XmlSerializer deSer = new XmlSerializer(typeof(DocumentEntry));
                MemoryStream memStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(xml));
                XmlTextWriter xtw = new XmlTextWriter(memStream, Encoding.UTF8);
                entry = (DocumentEntry)deSer.Deserialize(memStream);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }

            return entry;
        }

        /// <summary>
        /// Rebuilds an object from bytes with BinaryFormatter, and SafeTypeBinder limits which
        /// types may be bound. A null array throws before deserialization starts, and a type
        /// outside the binder's list throws SerializationException; neither is caught here.
        /// </summary>
        private object ByteArrayToObject(byte[] arrBytes)
        {
            MemoryStream memStream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binForm.Binder = new SafeTypeBinder();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            // Write leaves the stream position at the end, so the stream is rewound; without this,
            // Deserialize would start reading at the end of the stream.
            memStream.Seek(0, SeekOrigin.Begin);
            object obj = (object)binForm.Deserialize(memStream);

            return obj;
        }

        /// <summary>
        /// Restricts deserialization to simple value types.
        /// </summary>
        private sealed class SafeTypeBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Looks up the type from its name and assembly without throwing if the lookup fails.
            /// It accepts the type only if it is a primitive such as int or bool, or is string,
            /// decimal or DateTime. A name that cannot be resolved and any other type both raise
            /// SerializationException, which stops the whole deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !(type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)))
                {
                    throw new System.Runtime.Serialization.SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }
        }

        /// <summary>
        /// Backing delegate for OnProcessingProgress, filled and emptied through the explicit add
        /// and remove accessors below.
        /// </summary>
        private RemoteEventArrivedHandler delOnProcessingProgress;
        public event RemoteEventArrivedHandler OnProcessingProgress
        {
            add { delOnProcessingProgress += value; }
            remove { delOnProcessingProgress -= value; }
        }

        /// <summary>
        /// Empty, like the other generic store writes here; this class uploads through
        /// PutInstance2.
        /// </summary>
        public void PutFile(string sourceFile, bool bHidden)
        {

        }

        public void PutLastBackupTimeFile()
        {

        }

        public void PutInstance(DrariFen.EvriMex.DataAccess.FileInstance instance, string sourceFile, bool encrypt)
        {
        }

        /// <summary>
        /// Clears any pending upload stop flag, then hands off to HandleUpload2. The encrypt
        /// argument is accepted but not passed on.
        /// </summary>
        private Google.GData.Documents.DocumentEntry PutInstance3(GDocFileInstance gdocInstance, DrariFen.EvriMex.DataAccess.FileInstance instance, string sourceFile, 
            DrariFen.EvriMex.MessageQueue.Message msg, bool encrypt, string importFilename,
            string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder)
        {            
            if (GoogleDocsServiceManager.Instance.TerminateUploadAsyncProcess)
            {                
                GoogleDocsServiceManager.Instance.TerminateUploadAsyncProcess = false;
            }

            return HandleUpload2(gdocInstance, instance, sourceFile, msg, importFilename, gDocFolderID, bIsResume, partiallyUploadedUri, isReadOnlyFolder);  
        }

        /// <summary>
        /// Public upload entry point. A TerminateUploadAsyncProcess flag left set by an earlier
        /// StopTransfers is cleared first, so it cannot cancel this upload, and HandleUpload then
        /// does the work. existingDocEntry, bIsResume and partiallyUploadedUri are passed through
        /// unchanged to the manager.
        /// </summary>
        public Google.GData.Documents.DocumentEntry PutInstance2(Google.GData.Documents.DocumentEntry existingDocEntry, DrariFen.EvriMex.DataAccess.FileInstance instance, string sourceFile, 
            DrariFen.EvriMex.MessageQueue.Message msg, bool encrypt, string importFilename, 
            string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder)
        {            
            if (GoogleDocsServiceManager.Instance.TerminateUploadAsyncProcess)
            {                
                GoogleDocsServiceManager.Instance.TerminateUploadAsyncProcess = false;
            }

            return HandleUpload(existingDocEntry, instance, sourceFile, msg, importFilename, gDocFolderID, bIsResume, partiallyUploadedUri, isReadOnlyFolder);  
        }

        /// <summary>
        /// Returns null without uploading when the manager is not logged in; otherwise exceptions
        /// from UploadFile2 reach the caller.
        /// </summary>
        private Google.GData.Documents.DocumentEntry HandleUpload2(GDocFileInstance gdocInstance, FileInstance instance, string file,
            Message msg, string importFilename, string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder)
        {
            Google.GData.Documents.DocumentEntry docEntry = null;

            if (!GoogleDocsServiceManager.Instance.LoggedIn)
            {
                return null;
            }

            try
            {
                docEntry = UploadFile2(gdocInstance, instance, file, msg, importFilename, gDocFolderID, bIsResume, partiallyUploadedUri, isReadOnlyFolder);
            }
            catch (ArgumentException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return docEntry;
        }

        /// <summary>
        /// Unlike UploadFile, this method returns null instead of throwing ApplicationException
        /// when the manager is not logged in, so callers must treat null as not uploaded.
        /// Exceptions from UploadFile, including the wrapped WebException, reach the caller.
        /// </summary>
        public Google.GData.Documents.DocumentEntry HandleUpload(Google.GData.Documents.DocumentEntry existingDocEntry, FileInstance instance, string file,
            Message msg, string importFilename, string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder)
        {
            Google.GData.Documents.DocumentEntry docEntry = null;

            if (!GoogleDocsServiceManager.Instance.LoggedIn)
            {
                return null;
            }

            try
            {
                docEntry = UploadFile(existingDocEntry, instance, file, msg, importFilename, gDocFolderID, bIsResume, partiallyUploadedUri, isReadOnlyFolder);
            }
            catch (ArgumentException argException)
            {             
                throw argException;
            }
            catch (Exception exception)
            {
                throw exception;
            }
            return docEntry;
        }

        /// <summary>
        /// Uses the same login check, wait loop and error wrapping as UploadFile but calls no
        /// upload method. After the wait, it throws the manager's recorded LastUploadException if
        /// there is one, and otherwise returns null.
        /// </summary>
        private Google.GData.Documents.DocumentEntry UploadFile2(GDocFileInstance gdocInstance, FileInstance instance, string fileName, DrariFen.EvriMex.MessageQueue.Message msg,
            string importFilename, string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder)
        {
            Google.GData.Documents.DocumentEntry docEntry = null;
		
            if (!GoogleDocsServiceManager.Instance.LoggedIn)
            {
                throw new ApplicationException("Need to be logged in to upload documents.");
            }

            while (GoogleDocsServiceManager.Instance.UploadInProgress)
            {
                Thread.Sleep(1000);

                Application.DoEvents();
            }
					
            try
            {
                if ((docEntry == null) && (GoogleDocsServiceManager.Instance.LastUploadException != null))
                {
                    throw GoogleDocsServiceManager.Instance.LastUploadException;
                }
            }
            catch (Exception ex)
            {
                DBG.INFO("HttpFileStore.UploadFile:Exception - " + ex.Message);

                if (GoogleDocsServiceManager.Instance.CheckWebException(ex) && ex.GetType() != typeof(WebException))
                {
                    throw new WebException("Network error", ex, WebExceptionStatus.PipelineFailure, null);
                }
                else
                {
                    throw ex;
                }
            }

            return docEntry;
        }

        /// <summary>
        /// Uploads through the manager's UploadUnConvertibleDocumentAsync and returns the resulting
        /// entry or null. Only one upload may run at a time, so the method first waits for
        /// UploadInProgress to clear.
        /// </summary>
        public Google.GData.Documents.DocumentEntry UploadFile(Google.GData.Documents.DocumentEntry existingDocEntry, FileInstance instance, string fileName, DrariFen.EvriMex.MessageQueue.Message msg,
            string importFilename, string gDocFolderID, bool bIsResume, string partiallyUploadedUri, bool isReadOnlyFolder)
        {
            Google.GData.Documents.DocumentEntry docEntry = null;
		
            if (!GoogleDocsServiceManager.Instance.LoggedIn)
            {
                throw new ApplicationException("Need to be logged in to upload documents.");
            }

            // Checks once a second with no time limit. Application.DoEvents processes the Windows
            // Forms message queue, so a UI thread that calls this keeps handling messages while it
            // waits.
            while (GoogleDocsServiceManager.Instance.UploadInProgress)
            {
                Thread.Sleep(1000);

                Application.DoEvents();
            }
					
            try
            {
                docEntry = GoogleDocsServiceManager.Instance.UploadUnConvertibleDocumentAsync(existingDocEntry, instance, fileName, msg,
                    importFilename, gDocFolderID, bIsResume, partiallyUploadedUri, isReadOnlyFolder);
                // A null entry alone is not treated as an error. It is raised only when the
                // manager has recorded an exception; otherwise null goes back to the caller.
                if ((docEntry == null) && (GoogleDocsServiceManager.Instance.LastUploadException != null))
                {
                    throw GoogleDocsServiceManager.Instance.LastUploadException;
                }
            }
            catch (Exception ex)
            {
                DBG.INFO("HttpFileStore.UploadFile:Exception - " + ex.Message);

                // Network failures that CheckWebException recognises are wrapped in a WebException
                // with PipelineFailure status and the original as its inner exception, so callers
                // get one exception type for network faults. An existing WebException, or any
                // other exception, is rethrown as it is.
                if (GoogleDocsServiceManager.Instance.CheckWebException(ex) && ex.GetType() != typeof(WebException))
                {
                    throw new WebException("Network error", ex, WebExceptionStatus.PipelineFailure, null);
                }
                else
                {
                    throw ex;
                }
            }

            return docEntry;
        }

        public void PutInstance(DrariFen.EvriMex.DataAccess.FileInstance instance, System.IO.Stream sourceStream, bool encrypt)
        {
        }
				
        public void UpdateMetaDataFile(StoreFileInstance instance)
        {
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        /// <param name="name">Name of the meta-data file to store.</param>
        /// <param name="data">Meta-data file data.</param>
        /// <returns>Always true.</returns>
        public bool StoreMetaData(string name, Stream data)
        {
            // Reports success without storing anything; the data stream is not read.
            return true;
        }

        public Stream GetMetaData(string name)
        {
            // No metadata or instance records are kept here, so this lookup and the instance
            // lookups below return null, and callers must handle that.
            return null;
        }

        public StoreFileInstance GetInstanceInfo(string path, string checksum)
        {
            return null;
        }

        public StoreFileInstance GetLatestInstanceInfo(string path)
        {
            return null;
        }
		
        public void GetInstance(FileInstance instance, string destFile)
        {
        }
							
		public void GetInstance(DrariFen.EvriMex.DataAccess.FileInstance instance, System.IO.Stream outputStream)
		{}

        /// <summary>
        /// This method is a no-op.
        /// </summary>
        /// <param name="dirPath">path to the directory to create.</param>
        public void CreateDirectory(string dirPath)
        {
        }

        /// <summary>
        /// Lists the subdirectories in the directory.  Always returns null.
        /// </summary>
        /// <param name="dirPath">path to the directory to enumerate.</param>
        /// <returns>An array of paths to the subdirectories, and null on failure.</returns>
        public string[] EnumDirectories(string dirPath)
        {
            return null;
        }
    
        /// <summary>
        /// List the files in the directory.  Always returns null.
        /// </summary>
        /// <param name="dirPath">path to the directory to enumerate.</param>
        /// <returns>An array of paths to the files in the directory, and null on failure.</returns>
        public string[] EnumFiles(string dirPath)
        {
            return null;
        }
    
        /// <summary>
        /// Retrieves all the instances of a file.  Always returns null.
        /// </summary>
        /// <param name="filePath">Path to the file to enumerate the instances of.</param>
        /// <returns>array of StoreFileInstance objects containing instance metadata or null if no instances are found.</returns>
        public StoreFileInstance[] EnumInstances(string filePath)
        {
            return null;
        }
    
        public void DeleteInstance(FileInstance instance)
        {
        }
									  
        /// <summary>
        /// Always returns null.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="minInstances"></param>
        /// <returns></returns>
        public FileInstance DeleteOldestInstance(string filePath, int minInstances)
        {
            return null;
        }
    
        public void DeleteFile(string filePath)
        {
        }
					
		/// <summary>
		/// Deletes the remote document described by the instance's stored metadata and sends its
		/// ETag with the request. Throws ApplicationException when the manager is not logged in,
		/// and returns false without making any request when MetaData is null or empty. Otherwise
		/// the result is whatever the manager's DeleteDocument returns.
		/// </summary>
		public bool DeleteFile(GDocFileInstance gdocInstance)
		{
            bool success = false;

			if (!GoogleDocsServiceManager.Instance.LoggedIn)
			{
				throw new ApplicationException("Need to be logged in to delete documents.");
			}
						
			if (!string.IsNullOrEmpty(gdocInstance.MetaData))
			{
				DocumentEntry docEntry = null;
				docEntry = DeserializeDocumentEntry(gdocInstance.MetaData);
                // DocID and SelfUri are read from the additional information held in the same
                // metadata string. SelfUri must be an absolute URI, or the Uri constructor throws;
                // that exception is not caught here.
                DrariFen.EvriMex.DataAccess.FeedbackObject2 feed = new DrariFen.EvriMex.DataAccess.FeedbackObject2().DeserializeAdditionalInfo(gdocInstance.MetaData);

                Uri docEntryUri = new Uri(feed.SelfUri);
                success = GoogleDocsServiceManager.Instance.DeleteDocument(feed.DocID, docEntryUri, gdocInstance.ETag);
			}

            return success;
		}

        /// <summary>
        /// Renames through the manager using the DocID and SelfUri from the stored metadata, and
        /// returns the updated entry from RenameDocument. Returns null when MetaData is null or
        /// empty, and throws ApplicationException when the manager is not logged in.
        /// </summary>
        public DocumentEntry RenameFile(GDocFileInstance gdocInstance, string newFilename)
        {
            DocumentEntry docEntry = null;

            if (!GoogleDocsServiceManager.Instance.LoggedIn)
            {
                throw new ApplicationException("Need to be logged in to rename documents.");
            }

            if (!string.IsNullOrEmpty(gdocInstance.MetaData))
            {
                DrariFen.EvriMex.DataAccess.FeedbackObject2 feed = new DrariFen.EvriMex.DataAccess.FeedbackObject2().DeserializeAdditionalInfo(gdocInstance.MetaData);
                docEntry = GoogleDocsServiceManager.Instance.RenameDocument(feed.DocID, feed.SelfUri, newFilename);
            }

            return docEntry;
        }

        /// <summary>
        /// This method is a no-op.
        /// </summary>
        /// <param name="dirPath">path to the directory to delete.</param>
        public void DeleteDirectory(string dirPath)
        {
        }

        /// <summary>
        /// Path-based moves and destination removal do nothing; remote renames go through
        /// RenameFile instead.
        /// </summary>
        public void MoveFile(string sourceFile, string DestFile)
        {
        }
				
        public void MoveDirectory(string sourceDir, string destDir)
        {
        }
				
        public void RemoveBackupDestination(string destPath)
        {
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        /// <returns></returns>
        public ulong GetUsedSpace()
        {
            // This store does not track space, so both space queries report zero.
            return 0;
        }

        public ulong GetAvailableSpace()
        {
            return 0;
        }

        /// <summary>
        /// Does nothing. Not to be called on the client side.
        /// </summary>
        /// <param name="userToken"></param>
        public void InitJob(string userToken)
        {
        }

        /// <summary>
        /// Does nothing. Not to be called on the client side.
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="password"></param>
        public void InitJob(string userToken, string password)
        {
        }

        /// <summary>
        /// Does nothing. Not to be called on the client side.
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="password"></param>
        public void InitJob(string userToken, string password, string oldEncryptionKey)
        {
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public bool Connect(string userToken)
        {
            // No connection is made and the result is always true. Login state is checked
            // separately on the upload, delete and rename paths.
            return true;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Connect(string userToken, string password)
        {
            return true;
        }

        public string GetOwnerToken()
        {
            // No owner token is kept; callers get an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        /// <param name="password"></param>
        public void SetPassword(string password)
        {  }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        public bool IsEncrypted()
        { return false; }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        /// <returns>Always returns false</returns>
        public bool IsV1Job()
        { return false; }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        /// <returns>Always returns false</returns>
        public bool IsV1JobEncrypted(string jobName)
        { return false; }
				
        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        /// <returns></returns>
        public string GetEncryptionKey()
        { return string.Empty; }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        /// <param name="password"></param>
        /// <returns>Always returns false</returns>
        public bool IsPasswordValid(string password)
        { return false; }

        /// <summary>
        /// Always returns true.
        /// </summary>
        /// <returns></returns>
        public bool Ping() {return true;}

        public bool ValidStoreDestination(string instanceID)
        {
            // Every instance ID is accepted as a valid destination.
            return true;
        }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        public bool StoreIdentifierFile(string jobId)
        { return true; }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        public string GetDefaultOLFile()
        { return string.Empty; }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        public void PutOneClickRestore()
        { }


        /// <summary>
        /// Always returns false.
        /// </summary>
        /// <param name="jobId">Job ID to retrieve the manifest for.</param>
        /// <returns>Always false.</returns>
        public bool GetManifestFromStore(string jobId)
        {
            return false;
        }

        /// <summary>
        /// This method is not to be used for HttpStore V3.
        /// </summary>
        public DateTime GetLastBackupTime()
        { return DateTime.MinValue; }
				
        /// <summary>
        /// Fin.
        /// </summary>
        ~HttpFileStore()
        {
            // The finalizer calls Dispose(false) in the usual dispose pattern. Both Dispose
            // overloads are empty, so no resources are released here.
            Dispose(false);
        }

        public void Dispose(bool isDisposed)
        {
        }

        public void Dispose()
        {
        }
    }
}
