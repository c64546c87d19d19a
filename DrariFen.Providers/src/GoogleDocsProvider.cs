/*
 * Keeps a local folder tree in step with a remote documents store. Local changes are uploaded,
 * remote changes are downloaded, and rename, move, star, hide, trash and folder-creation commands
 * are sent to the server. Each poll compares fresh folder and file lists from the
 * GoogleDocsFeedPoll singleton with its cached entries, marks vanished items as deleted, returns
 * download messages and hands ACL lookups to two background workers. Backup routes each message by
 * path: paths starting with http go to the inherited download path, and others go to BackupAFile
 * or a Perform method. After each server change, the DocumentEntry the server returns replaces the
 * cached one and is saved again. Config must run before polling or DeInit, because it resolves the
 * server URLs and creates the workers.
 */
namespace DrariFen.Providers {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Threading;

	using Google.GData.Documents;
	using Google.GData.Extensions;

	using DrariFen.Utility;
	using DrariFen.EvriMex;
	using DrariFen.EvriMex.Providers;
	using DrariFen.EvriMex.MessageQueue;
	using DrariFen.EvriMex.DataAccess;
	using DrariFen.EvriMex.FileStore;
	using DrariFen.EvriMex.GoogleDocs;

	/// <summary>
	/// Provider state is split between the fields below and the shared caches on
	/// mGoogleDocsFeedPoll: mExistingFileEntries and mExistingFolderEntries (document id to entry)
	/// and mAllFolderLocalMap (folder id to lowercased local path). Every server-side operation
	/// here reads or rewrites those caches.
	/// </summary>
	public class GoogleDocsProvider : BackupProviderBase {

		/// <summary>
		/// Windows limits path length to this constant.  Technically paths may be longer
		/// depending on API used, but try to stick with this limit to avoid problems with
		/// many Windows programs that may need to work with the files
		/// </summary>
		private const int MAX_PATH = 260; // see http://msdn.microsoft.com/en-us/library/aa365247.aspx
		#region Variables Local to this delegate only

		/// <summary>
		/// Read from AutoShareSettingsManager in Config and switched to https by SetSSLMode. It is
		/// the base address for the HTTP file store, and GetTweakedSelfUri builds folder self links
		/// from it.
		/// </summary>
		string mServerUrl = null;

		/// <summary>
		/// Upload endpoint. Its host name is handed to DocumentsListQuery in SetSSLMode, so the
		/// value must be an absolute URI when Config runs.
		/// </summary>
		string mUploadServerUrl = null;

		/// <summary>
		/// Holds the Guid.Empty text until Config finds an InstanceID setting.
		/// </summary>
		string mUserId = null;

		/// <summary>
		/// Taken from the ShareUserName setting and passed, with mShareId, to the HttpFileStore
		/// created by CreateFileStore.
		/// </summary>
		string mUserName = null;

		string mShareId = null;

		/// <summary>
		/// Share name and owner are copied into the FileNotifyParam of upload and download
		/// completion notifications.
		/// </summary>
		string mShareName = null;

		string mShareOwner = null;

		/// <summary>
		/// Passed to GetNewDocumentItems on every poll as the local download root.
		/// </summary>
		string mDownloadFolder = null;

		/// <summary>
		/// The GoogleDocsFeedPoll singleton, assigned in Config. DeInit calls through it without a
		/// null check, so DeInit must not run before Config.
		/// </summary>
		GoogleDocsFeedPoll mGoogleDocsFeedPoll = null;

		string mClosetFolder;

		/// <summary>
		/// Fetches document ACLs off the polling thread. It is created in Config and dropped in
		/// DeInit. GetRSSPollMessages starts it only when it is idle.
		/// </summary>
		BackgroundWorker mBackgroundWorker_RetrieveDocAcl;


		BackgroundWorker mBackgroundWorker_RetrieveFolderAcl;

		/// <summary>
		/// The DoWork handlers reset these events on entry and set them on every exit. DeInit waits
		/// on them so that the handlers are detached only after a running ACL pass has returned.
		/// </summary>
		AutoResetEvent mBackgroundWorker_RetrieveDocAcl_resetEvent;
		AutoResetEvent mBackgroundWorker_RetrieveFolderAcl_resetEvent;

		/// <summary>
		/// Progress counters. AddToTotalFiles raises the totals, and successful uploads and
		/// downloads raise the processed counts. Once the processed count for a direction reaches
		/// its total, the next AddToTotalFiles call in that direction resets all four counters.
		/// </summary>
		int mProcessedUploadFiles = 0;
		int mProcessedDownloadFiles = 0;
		int mTotalUploadFiles = 0;
		int mTotalDownloadFiles = 0;

		/// <summary>
		/// Maps a local path or message path to a publish state. A missing key means the path has
		/// not been seen, false means it is scheduled or in progress, and true means it was
		/// uploaded. The CultureComparer controls how path keys match.
		/// </summary>
		Hashtable mFilesPublishedList = null;

		string mLastBackupTime = string.Empty;

		/// <summary>
		/// Maps a folder document id to a local directory path. BackupAFile searches its values to
		/// find the server folder for a newly created file, and MoveLocalDirectory rewrites the
		/// paths beneath a moved directory.
		/// </summary>
		Hashtable mGoogleDataFolderList = null;

		/// <summary>
		/// Set when a Create or Rename message is counted, and cleared by ClearProcessedFileInfo.
		/// HasNewFiles reports it.
		/// </summary>
		bool mNewFilesPublished = false;

		#endregion // Variables Local to this delegate only


		#region ProviderBase Overrides, Version and Person interface

		/// <summary>
		/// Constructor
		/// </summary>
		public GoogleDocsProvider() {
			mUserId = Guid.Empty.ToString();

			mBackgroundWorker_RetrieveDocAcl_resetEvent = new AutoResetEvent(false);
			mBackgroundWorker_RetrieveFolderAcl_resetEvent = new AutoResetEvent(false);

			mLastBackupTime = string.Empty;

			// Path keys for the publish table are compared through CultureComparer rather than the
			// default key comparison.
			mFilesPublishedList = new Hashtable(new CultureComparer());
			mGoogleDataFolderList = new Hashtable();

			// The special-path template is filled with the primary account email, so each account
			// gets its own data folder.
			mClosetFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
		}

		/// <summary>
		/// Initialize this delegate
		/// </summary>
		/// <param name="info">Provider information such as scope settings, instance id, name, version, etc</param>
		public override void Init(ProviderInfo info) {
			base.Init(info);
		}

		/// <summary>
		/// Release resources for this delegate
		/// </summary>
		public override void DeInit() {

			// Outstanding service requests are cancelled before the workers are stopped, so a
			// worker blocked in RetrieveAcl can return sooner.
			GoogleDocsServiceManager.Instance.CancelAllRequests();

			// Clean up anything that was allocated in the delegate and needs to be released manually
			mGoogleDocsFeedPoll.ResetExistingData();

			// CancelAsync only raises CancellationPending. Each DoWork loop checks it after
			// finishing the current ACL request, so one more request can complete after this call.
			if (mBackgroundWorker_RetrieveDocAcl.IsBusy) {
				mBackgroundWorker_RetrieveDocAcl.CancelAsync();
			}

			if (mBackgroundWorker_RetrieveFolderAcl.IsBusy) {
				mBackgroundWorker_RetrieveFolderAcl.CancelAsync();
			}

			// Blocks until the worker's DoWork sets its reset event, which happens both at the end
			// of the loop and on the cancelled path.
			if (mBackgroundWorker_RetrieveDocAcl.IsBusy) {
				mBackgroundWorker_RetrieveDocAcl_resetEvent.WaitOne();
			}

			if (mBackgroundWorker_RetrieveFolderAcl.IsBusy) {
				mBackgroundWorker_RetrieveFolderAcl_resetEvent.WaitOne();
			}

			// The handlers are detached and the workers are discarded. Config creates new workers,
			// so Config must run again before the next poll, because GetRSSPollMessages reads
			// IsBusy on them.
			mBackgroundWorker_RetrieveDocAcl.DoWork -= new DoWorkEventHandler(mBackgroundWorker_RetrieveDocAcl_DoWork);
			mBackgroundWorker_RetrieveFolderAcl.DoWork -= new DoWorkEventHandler(mBackgroundWorker_RetrieveFolderAcl_DoWork);

			mBackgroundWorker_RetrieveDocAcl = null;
			mBackgroundWorker_RetrieveFolderAcl = null;
		}

		private void SetSSLMode() {

			mServerUrl = mServerUrl.Replace("http://", "https://");

			mUploadServerUrl = mUploadServerUrl.Replace("http://", "https://");

			GoogleDocsServiceManager.Instance.HttpProtocol = @"https://";

			// Protocol and upload host are static on DocumentsListQuery, so these settings apply
			// to every query in the process, not just this provider.
			Google.GData.Documents.DocumentsListQuery.HttpProtocol = "https://";
			// The host is taken from the already-rewritten upload URL. A relative or malformed URL
			// makes the Uri constructor throw out of Config.
			string hostheader = new Uri(mUploadServerUrl).Host;

			Google.GData.Documents.DocumentsListQuery.UpdateUploadHostName(hostheader, mUploadServerUrl);
		}

		/// <summary>
		/// Configure this delegate
		/// </summary>
		/// <param name="settings">name-value pair settings.</param>
		public override void Config(Hashtable settings) {
			// Get base handling done
			base.Config(settings);

			// The server URLs come from the global settings manager, not from the settings table,
			// and are converted to https before any store or worker is created.
			mServerUrl = AutoShareSettingsManager.Instance.ServerUrl;
			mUploadServerUrl = AutoShareSettingsManager.Instance.UploadServerUrl;

			this.SetSSLMode();

			// Get reference to our local data store
			mGoogleDocsFeedPoll = GoogleDocsFeedPoll.Instance;

			// Each key is tested in the passed table but read from mConfig. A missing key leaves
			// the field at its earlier value, for example the Guid.Empty text for the user id.
			if (settings.ContainsKey("InstanceID")) {
				mUserId = (string)mConfig["InstanceID"];
			}

			if (settings.ContainsKey("ShareId")) {
				mShareId = (string)mConfig["ShareId"];
			}

			if (settings.ContainsKey("ShareUserName")) {
				mUserName = (string)mConfig["ShareUserName"];
			}

			if (settings.ContainsKey("ShareName")) {
				mShareName = (string)mConfig["ShareName"];
			}

			if (settings.ContainsKey("ShareOwner")) {
				mShareOwner = (string)mConfig["ShareOwner"];
			}

			if (settings.ContainsKey("DownloadFolder")) {
				mDownloadFolder = (string)mConfig["DownloadFolder"];
			}

			// WorkerSupportsCancellation must be true, because BackgroundWorker.CancelAsync throws
			// InvalidOperationException otherwise, and DeInit calls it.
			mBackgroundWorker_RetrieveDocAcl = new BackgroundWorker();
			mBackgroundWorker_RetrieveDocAcl.WorkerSupportsCancellation = true;
			mBackgroundWorker_RetrieveDocAcl.DoWork += new DoWorkEventHandler(mBackgroundWorker_RetrieveDocAcl_DoWork);

			mBackgroundWorker_RetrieveFolderAcl = new BackgroundWorker();
			mBackgroundWorker_RetrieveFolderAcl.WorkerSupportsCancellation = true;
			mBackgroundWorker_RetrieveFolderAcl.DoWork += new DoWorkEventHandler(mBackgroundWorker_RetrieveFolderAcl_DoWork);
		}

		/// <summary>
		/// Runs on a thread-pool thread. The argument maps a document id to its ACL feed URL. It is
		/// copied into a new dictionary so that enumeration here is unaffected by the poller's
		/// cleanup.
		/// </summary>
		void mBackgroundWorker_RetrieveDocAcl_DoWork(object sender, DoWorkEventArgs e) {

			// Clears the event so that a DeInit arriving during this pass waits until the pass
			// ends.
			mBackgroundWorker_RetrieveDocAcl_resetEvent.Reset();

			BackgroundWorker worker = sender as BackgroundWorker;
			Dictionary<string, string> parameters = new Dictionary<string, string>(e.Argument as Dictionary<string, string>);
			List<FileAccessEntry> fileAccessList = new List<FileAccessEntry>();
			string accessFilePath;

			// Retrieve document acl
			foreach (KeyValuePair<string, string> pair in parameters) {

				fileAccessList.Clear();

				// One ACL folder per document, built from the special-path template with the
				// account email and the document id. It is created before RetrieveAcl writes into
				// it.
				accessFilePath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Acl]"), ConfigManager.Instance.PrimaryEmail, pair.Key);

				if (!Directory.Exists(accessFilePath)) {
					Directory.CreateDirectory(accessFilePath);
				}

				try {
					fileAccessList = GoogleDocsServiceManager.Instance.RetrieveAcl(pair.Key, pair.Value, accessFilePath);
					// The ReadOnly flag comes from the cached entry. If the document has left the
					// cache since the poll, the lookup fails and the catch logs it like a failed
					// request. The list is copied, so listeners get their own instance.
					DoNotifyAclEntriesRetrieved(pair.Key, false, mGoogleDocsFeedPoll.mExistingFileEntries[pair.Key].ReadOnly, new List<FileAccessEntry>(fileAccessList));
				} catch(Exception ex1) {
					// A failure on one document is logged and passed to CheckWebException, and the
					// loop moves on to the next document. The return value is not used here.
					DBG.ERROR("mBackgroundWorker_RetrieveDocAcl_DoWork - " + ex1.ToString());
					GoogleDocsServiceManager.Instance.CheckWebException(ex1);
				}

				// Checked after every document. A cancel therefore ends the pass with Cancel set
				// and the event signalled before the remaining documents are requested.
				if (worker.CancellationPending) {
					e.Cancel = true;
					e.Result = false;
					mBackgroundWorker_RetrieveDocAcl_resetEvent.Set();
					return;
				}
			}
			mBackgroundWorker_RetrieveDocAcl_resetEvent.Set();
		}

		/// <summary>
		/// Same pass as the document worker, but for folders. It writes into the folder ACL path,
		/// reads ReadOnly from the folder cache, and passes true as the folder flag to the
		/// notification.
		/// </summary>
		void mBackgroundWorker_RetrieveFolderAcl_DoWork(object sender, DoWorkEventArgs e) {
			mBackgroundWorker_RetrieveFolderAcl_resetEvent.Reset();
			BackgroundWorker worker = sender as BackgroundWorker;
			Dictionary<string, string> parameters = new Dictionary<string, string>(e.Argument as Dictionary<string, string>);
			List<FileAccessEntry> fileAccessList = new List<FileAccessEntry>();
			string accessFilePath;

			// Retrieve folder acl
			foreach (KeyValuePair<string, string> pair in parameters) {

				fileAccessList.Clear();

				accessFilePath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders_Acl]"), ConfigManager.Instance.PrimaryEmail, pair.Key);

				if (!Directory.Exists(accessFilePath)) {
					Directory.CreateDirectory(accessFilePath);
				}

				try {
					fileAccessList = GoogleDocsServiceManager.Instance.RetrieveAcl(pair.Key, pair.Value, accessFilePath);
					DoNotifyAclEntriesRetrieved(pair.Key, true, mGoogleDocsFeedPoll.mExistingFolderEntries[pair.Key].ReadOnly, new List<FileAccessEntry>(fileAccessList));
				} catch (Exception ex2) {
					DBG.ERROR("mBackgroundWorker_RetrieveFolderAcl_DoWork - " + ex2.ToString());
					GoogleDocsServiceManager.Instance.CheckWebException(ex2);
				}

				if (worker.CancellationPending) {
					e.Cancel = true;
					e.Result = false;

					mBackgroundWorker_RetrieveFolderAcl_resetEvent.Set();
					return;
				}
			}
			mBackgroundWorker_RetrieveFolderAcl_resetEvent.Set();
		}

		/// <summary>
		/// Reports the destination as Ready with both capacities at UInt64.MaxValue. The config
		/// argument is not consulted.
		/// </summary>
		public static SpaceInfo GetSpaceInformation(Settings config) {
			return new SpaceInfo(ProviderDestinationStatus.Ready, false, UInt64.MaxValue, UInt64.MaxValue, 0);
		} // SpaceInfo

		#endregion // ProviderBase Overloads

		#region Overridden required methods

		protected override DrariFen.EvriMex.FileStore.IFileStore2 CreateFileStore() {

			// Builds the store from the https server URL, user name and share id set in Config, so
			// it must not be called before Config.
			return new DrariFen.EvriMex.FileStore.HttpFileStore(mServerUrl, mUserName, mShareId);
		}


		/// <summary>
		/// The base stop runs first, then in-flight HTTP transfers are halted. If mStore is not an
		/// HttpFileStore, the cast yields null and the resulting exception is logged at verbose
		/// level only.
		/// </summary>
		public override void Stop(int waitTime) {

			base.Stop(waitTime);
			try {
				if (this.mStore != null) {
					DrariFen.EvriMex.FileStore.HttpFileStore store = this.mStore as DrariFen.EvriMex.FileStore.HttpFileStore;
					store.StopTransfers();
				}
			} catch (Exception ex) {
				DBG.VERBOSE("GoogleDocsProvider::Stop - Error stopping store: " + ex.ToString());
			}
		}

	#endregion

		/// <summary>
		/// Uploads one local file. It resolves the parent folder id, checks a cached document
		/// against the live server copy, uploads through the store (resumable above a size
		/// threshold), optionally moves the new document into its folder, aligns the local write
		/// time with the server's Updated time, moves the file into its closet folder and refreshes
		/// the cache. It returns true when uploaded, skipped as unchanged, or reported as a
		/// conflict. It returns false when the store returns no entry.
		/// </summary>
		protected override bool BackupAFile(string fileToBackup, FileInstance inst, Message msg) {
			bool backedUp = false;
			string tempFileName = String.Empty;
			bool isFileAtTempFileName = false;

			// Root of the account's local upload tree. Relative folder paths in search messages
			// are resolved against it.
			string uploadFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

			string tempParentDocID = string.Empty;

			// For a "search" parent, AdditionalInfo is the folder path relative to the upload
			// root. It is combined with the root, lowercased, and matched against the values of
			// mAllFolderLocalMap, and the key of the match becomes the parent id. For example,
			// "Reports" under C:\Root gives c:\root\reports, which maps to its folder id. No match
			// or empty info leaves the parent empty, so the file goes to the top level.
			if (msg.GParentDocID == "search") {
				tempParentDocID = msg.AdditionalInfo;

				if (!string.IsNullOrEmpty(tempParentDocID)) {
					tempParentDocID = Path.Combine(uploadFolderPath, tempParentDocID);
					if (mGoogleDocsFeedPoll.mAllFolderLocalMap.ContainsValue(tempParentDocID.ToLower()) == false) {
						tempParentDocID = string.Empty;
					} else {
						foreach (string tempDocID in mGoogleDocsFeedPoll.mAllFolderLocalMap.Keys) {
							if (mGoogleDocsFeedPoll.mAllFolderLocalMap[tempDocID] == tempParentDocID.ToLower()) {
								tempParentDocID = tempDocID;
								break;
							}
						} //end - foreach loop
					}
				} else {
					tempParentDocID = string.Empty;
				}

			} else if (!string.IsNullOrEmpty(msg.GParentDocID)) {

				tempParentDocID = msg.GParentDocID;
			}

			Google.Documents.Document.DocumentType manualDocType;

			try {

				//if this file is already exist, it must be an update file
				DocumentEntry fileEntry = null;

				// A cached entry for the message's document id means the server already has this
				// file, so the upload becomes an update of that document.
				if (!string.IsNullOrEmpty(msg.GDocID) &&
					mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(msg.GDocID)) {

					fileEntry = mGoogleDocsFeedPoll.mExistingFileEntries[msg.GDocID];
				}

				// Move messages skip this check and go straight to the upload.
				if (fileEntry != null &&
					msg.Type != Message.MessageTypes.Move) {

					// CreateFile event gets fired twice when a new document is created.  Sometimes the second one
					// catches us before the file can be updated to the real GDocID.  In that case it is actually
					// a Change event so let the file renaming logic in the "Change" conditional below do its thing.
					// In some cases both create events occur on the server before the local file gets updated with 
					// the real GDocID so catch this situation here.					
					//
					// If an inbound Create event wasn't skipped here, it would try to rev document that didn't 
					// exist yet and this would cause the file to temporarily lose its link-extensions items
					// when the mExistingFileEntries update occurs below just before the rev operation. 

					try { 
						FileInfo localFileInfo = new FileInfo(fileToBackup);
						// After an upload, this method sets the local write time to the server's
						// Updated time. Equal times therefore mean the file has not changed since
						// it was last synced, and the upload is skipped with a success result.
						if (fileEntry.Updated.ToUniversalTime() == localFileInfo.LastWriteTimeUtc) {
							DBG.INFO("Skipping upload: " + msg.Path + " - Timestamps match");
							return true;
						}

						// Fetches the live entry through the cached self link. Comparing it with
						// the cached entry shows whether someone else changed the document since
						// the last poll.
						DocumentEntry recentFileEntry = GoogleDocsServiceManager.Instance.RetrieveDocumentEntry(fileEntry.DocID, new System.Uri(fileEntry.SelfUri.Content));

						if (recentFileEntry != null) {
							// More than 2 seconds between the cached and the live server time
							// means the server copy changed since it was cached. Uploading now
							// would overwrite that remote edit, so the local change is kept as the
							// previous version and reported; the next poll brings the server's.
							if ((fileEntry.Updated.ToUniversalTime() - recentFileEntry.Updated.ToUniversalTime()).Duration() >
														TimeSpan.FromSeconds(2.0)) {
								// HOT zone and 5 minute edit window present issue - changes on both sides
								DBG.INFO("GoogleDocsProvider::BackupAFile() - HOT! 5 minute edit window issue, changes on both sides: " + msg.Path);
								// For example, a cached time of 10:00:00 and a live time of
								// 10:00:05 differ by 5 seconds, which is above 2, so this branch
								// is taken. NotifyConflict copies the local file next to the
								// revisions. Returning true marks the message as handled, so it is
								// not retried.
								NotifyConflict(SyncConflictType.ServerChangedLocalChanged, fileEntry.DocID, msg.Path);
								return true;
							}

							// A non-null trashed element on the live entry means the document is
							// in the server's trash, so the local edit is kept as a conflict copy
							// instead of being uploaded.
							if (recentFileEntry.IsTrashed != null) {
								// this file live on the server has been trashed
								NotifyConflict(SyncConflictType.ServerDeletedLocalChanged, fileEntry.DocID, msg.Path);
								return true;
							}
						} else {
							// Without a live entry there is nothing safe to compare against, so
							// the message is treated as handled and nothing is uploaded.
							return true;
						}

						string mPrimaryEmail = ConfigManager.Instance.GDocsUserName.ToLower();

						// The current local file is recorded in the document's revision folder,
						// stamped with the cached Updated time, before the upload replaces the
						// server copy.
						DoLocalFileRevisionManagement(msg.Path, fileEntry, fileEntry.Updated, mPrimaryEmail, true);
					} catch (Exception ex1) {
						// Errors in the pre-upload check are logged, and the method carries on
						// with the upload. The result of CheckWebException is not used here.
						DBG.ERROR("GoogleDocsProvider::BackupAFile - " + ex1.Message);
						GoogleDocsServiceManager.Instance.CheckWebException(ex1);
					}
				}

				// Connects lazily. If the store is not an HttpFileStore, the cast leaves store
				// null.
				if (mStore == null) {
					Connect();
				}
				DrariFen.EvriMex.FileStore.HttpFileStore store = this.mStore as DrariFen.EvriMex.FileStore.HttpFileStore;

				try {
					BackupStartedEventArgs notifyArgs = new BackupStartedEventArgs(msg.Path, ResultCode.Success, "Upload Started", msg);
					DoNotify(notifyArgs);

					// setting the publish status for det must be set after DoNotify() is called 
					// notify the files is already published
					// because file watch service, which is listening to max local file
					// may miss this message
					mFilesPublishedList[fileToBackup] = false;

					string sourceFile = fileToBackup;
					DBG.INFO("GoogleDocsProvider::BackupAFile - Publishing: " + msg.Type + " - " + msg.Path);

					DocumentEntry docEntry = null;
					string resumableUploadUri = string.Empty;

					try {

						string preferredDocsContainer = string.Empty;
						bool usePremiumFormatOptions = false;

						FileInfo fi = new FileInfo(sourceFile);

						string folderPath2 = string.Empty;
						if (msg.Type == Message.MessageTypes.Move && !string.IsNullOrEmpty(msg.AdditionalInfo)) {
							folderPath2 = msg.AdditionalInfo;
						} else {
							folderPath2 = sourceFile;
						}

						folderPath2 = Path.GetDirectoryName(folderPath2);
						bool convert = false;

						bool isResumableUpload = false;
						int resumeThreshold = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.AutoShareSettings, "AutoShareSettings", "ResumeThreshold", -1);
						// ResumeThreshold is in kilobytes, and the default of -1 turns resumable
						// uploads off. For example, a threshold of 512 makes files larger than
						// 524288 bytes resumable.
						isResumableUpload = (resumeThreshold != -1 && fi.Length > (resumeThreshold * 1024));
						if (isResumableUpload) {

							string docid = string.Empty;
							if (msg.Type == Message.MessageTypes.Create) {
								// The manifest keeps an upload session URI keyed by path, a
								// create-or-update flag and the file's write-time ticks. An empty
								// lookup opens a new session on the server, and the URI is saved
								// back so that a later attempt on the same unchanged file can
								// resume it.
								resumableUploadUri = mManifest.GetUploadUriPath(sourceFile, true, fi.LastWriteTime.Ticks);
								if (string.IsNullOrEmpty(resumableUploadUri)) {
									resumableUploadUri = GoogleDocsServiceManager.Instance.GetResumableUploadUri(msg.Name, string.Empty, fi.Length, convert);
								}
								mManifest.AddOrUpdateUploadUriPath(sourceFile, true, fi.LastWriteTime.Ticks, resumableUploadUri);
							} else if (msg.Type == Message.MessageTypes.Change) {
								// An update needs the existing document id. For message types
								// other than Create and Change, the session URI stays empty even
								// when the size is over the threshold.
								docid = msg.GDocID;
								resumableUploadUri = mManifest.GetUploadUriPath(sourceFile, false, fi.LastWriteTime.Ticks);
								if (string.IsNullOrEmpty(resumableUploadUri)) {
									resumableUploadUri = GoogleDocsServiceManager.Instance.GetResumableUpdateUri(msg.Name, string.Empty, docid, fi.Length, convert);
								}
								mManifest.AddOrUpdateUploadUriPath(sourceFile, false, fi.LastWriteTime.Ticks, resumableUploadUri);
							}
						}

						// Listeners are told when the transfer starts and ends. The end notice is
						// repeated in the catch, so it is sent even when the upload throws.
						DoNotifyGDriveUpload(true, msg);

						docEntry = store.PutInstance2(fileEntry, inst, sourceFile, msg, convert, preferredDocsContainer, tempParentDocID, isResumableUpload, resumableUploadUri, usePremiumFormatOptions); 

						DoNotifyGDriveUpload(false, msg);
					} catch (Exception ex2) {
						DoNotifyGDriveUpload(false, msg);
						DBG.ERROR("GoogleDocsProvider::BackupAFile - Error uploading file: " + msg.Path + ex2.ToString());
						// When CheckWebException returns true, the exception is rethrown to the
						// outer handlers below. Otherwise it is swallowed, docEntry stays null and
						// the method returns false.
						if (GoogleDocsServiceManager.Instance.CheckWebException(ex2)) {
							throw;
						}
					}

					if (docEntry != null) {
						// A finished resumable upload no longer needs its saved session URI.
						if (!string.IsNullOrEmpty(resumableUploadUri)) {
							//if this is a resumed upload, remove the saved upload path
							mManifest.RemoveUploadUriPath(sourceFile);
						}

						FileInfo fi = new FileInfo(msg.Path);

						string localFolderToMove = string.Empty;
						string movingFolderID = docEntry.DocID;

						// A new file with no known parent is matched by its directory against
						// mGoogleDataFolderList. When a folder matches, the new document is moved
						// into that folder on the server, using a type derived from the entry's
						// flags that defaults to Document.
						if (string.IsNullOrEmpty(tempParentDocID) && 
							msg.Type == Message.MessageTypes.Create) {
							
							foreach (string tempDocID in mGoogleDataFolderList.Keys) {

								if (fi.DirectoryName == (string)mGoogleDataFolderList[tempDocID]) {
									localFolderToMove = tempDocID;
									break;
								}
							}

							if (!string.IsNullOrEmpty(localFolderToMove)) {

								manualDocType = Google.Documents.Document.DocumentType.Document;

								if (docEntry.IsFolder) {
									manualDocType = Google.Documents.Document.DocumentType.Folder;
								} else if (docEntry.IsPDF) {
									manualDocType = Google.Documents.Document.DocumentType.PDF;
								} else if (docEntry.IsPresentation) {
									manualDocType = Google.Documents.Document.DocumentType.Presentation;
								} else if (docEntry.IsSpreadsheet) {
									manualDocType = Google.Documents.Document.DocumentType.Spreadsheet;
								}

								DocumentEntry movingDoc = GoogleDocsServiceManager.Instance.MovingAResourceIntoAnotherFolder(false,
																											movingFolderID,
																											localFolderToMove,
																											docEntry.Id,
																											manualDocType,
																											docEntry.SelfUri.Content,
																											fi.DirectoryName,
																											fi.Name);

								// The moved entry replaces the uploaded one only when the move
								// returned a result. Otherwise the upload still counts as done.
								if (movingDoc != null) {
									docEntry = movingDoc;
								}
							}
						}

						if (!string.IsNullOrEmpty(tempParentDocID)) {
							localFolderToMove = tempParentDocID;

							try {

								// The entry is fetched again so it reflects the parent set during
								// upload. GetTweakedSelfUri swaps folder-style self links for a
								// server URL. A failed fetch keeps the entry from the upload.
								string selfuri = GetTweakedSelfUri(docEntry);
								DocumentEntry movedDocEntry = GoogleDocsServiceManager.Instance.RetrieveDocumentEntry(movingFolderID, new System.Uri(selfuri));

								if (movedDocEntry != null) {
									docEntry = movedDocEntry;
								}
							} catch (Exception ex3) {
								DBG.ERROR(ex3.ToString());
							}
						}

						backedUp = true;

						mProcessedUploadFiles++;

						// Marking the path true tells IsFileScheduledForUpload and AddToTotalFiles
						// that this upload is complete.
						mFilesPublishedList[fileToBackup] = true;

						//save the manifest file
						if (msg.Type != Message.MessageTypes.Move) {
							// The manifest instance starts from the message's time. It takes the
							// file's current write time when the file exists, because the file may
							// have been locked during upload, which changes the write time and
							// would otherwise produce extra versions.
							FileInstance newInst = GetNewFileInstance(msg.Path);
							newInst.LastWriteTimeUtc = msg.LastUpdatedTime;

							if (fi.Exists) {
								// File was locked for access during upload and the LastWriteTime is now different. This causes extra versions with no real changes.
								// Copy the LastWriteTime back to the original state.
								newInst.LastWriteTimeUtc = fi.LastWriteTimeUtc;
							}

							// Setting the local write time to the server's Updated time is what
							// lets the timestamp check in the update branch skip an unchanged file
							// next time. The path is ignored while the date is changed, and the
							// one-second sleep keeps it ignored until the resulting change event
							// has arrived.
							if (newInst.LastWriteTimeUtc != docEntry.Updated) {
								// Notify the system to ignore the file changes caused by changing file date below.
								DoNotifyPathIgnored(true, msg.Path);

								// Spoof the last write time to match the edit time on the server so we don't re-upload files with the same information but different dates on saves.
								try {
									fi.LastWriteTime = docEntry.Updated;
									newInst.LastWriteTimeUtc = docEntry.Updated;
								} catch (Exception ex4) {
									DBG.ERROR("GoogleDocsProvider::BackupAFile - Cannot set LastWriteTime: " + ex4.Message);
								}

								Thread.Sleep(1000);
								// Re-Notify the system normal file notifies can go on.
								DoNotifyPathIgnored(false, msg.Path);
							}

						}

						// The completion notice and the cache update happen only while the
						// uploaded file is still on disk. The message takes the server's document
						// id so later handlers of this message see it.
						if (fi.Exists) {

							msg.GDocID = docEntry.DocID;

							FileNotifyParam notifyParams = new FileNotifyParam(FileActionTypes.FileAdded, mShareName, mShareOwner, string.Empty, string.Empty, docEntry.Updated.Ticks.ToString(), null);
							BackupCompletedEventArgs completedNotifyArgs = new BackupCompletedEventArgs(string.Empty, ResultCode.Success, "Upload Completed", notifyParams, msg);

							DoNotify(completedNotifyArgs);

							if (msg.Type != Message.MessageTypes.Move) {
								mManifest.RemoveUploadUriPath(sourceFile);
							}

							#region 2.
							// Each document gets a closet folder named from its id, and the file
							// keeps the document's title. The FileLocalPath extension stores that
							// location in the entry, so the saved XML records where the local copy
							// lives.
							string toClosetFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Closet]"), ConfigManager.Instance.PrimaryEmail, docEntry.DocID);
							string toClosetFilePath = Path.Combine(toClosetFolderPath, docEntry.Title.Text);

							// persist the path of file in the cloud
							FileLocalPath flp = new FileLocalPath();
							flp.Value = toClosetFilePath;
							docEntry.ExtensionElements.Add(flp);

							// The containment check stops a title made of path segments from
							// placing the file outside its closet folder; for example, a title of
							// "..\x" resolves outside the folder and the move is skipped. Both
							// source and destination are ignored by the watcher during the move,
							// and the sleep holds that window open.
							if (!File.Exists(toClosetFilePath) && IsPathInsideFolder(toClosetFolderPath, toClosetFilePath)) {

								string cloudFolderPath = Path.GetDirectoryName(toClosetFilePath);

								// preempt the file change event just fired by the system
								// because we are actually moving the file to the corresponding folder
								DoNotifyPathIgnored(true, sourceFile);
								DoNotifyPathIgnored(true, toClosetFilePath);

								try {
									if (!Directory.Exists(cloudFolderPath)) {
										Directory.CreateDirectory(cloudFolderPath);
									}

									File.Move(sourceFile, toClosetFilePath);

									// After the move, the closet copy becomes the latest local
									// copy in the revision folder, stamped with the server's
									// Updated time.
									DoLocalFileRevisionManagement(toClosetFilePath, docEntry, docEntry.Updated, ConfigManager.Instance.GDocsUserName.ToLower(), true);

								} catch (Exception ex5) {
									DBG.ERROR(ex5.ToString());
								}
								Thread.Sleep(1000);

								DoNotifyPathIgnored(false, sourceFile);
								DoNotifyPathIgnored(false, toClosetFilePath);
							}

							// New documents are added to the cache and announced as ItemAdded.
							// Known ones replace the cached entry and are announced as
							// ItemChanged. Both paths persist the entry's XML and refresh the
							// drive view.
							if (!mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(docEntry.DocID)) {
								mGoogleDocsFeedPoll.mExistingFileEntries.Add(docEntry.DocID, docEntry);

								mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(docEntry);
								mGoogleDocsFeedPoll.SaveDocumentEntry(docEntry);

								mGoogleDocsFeedPoll.NotifyDocumentEntry(ListChangedType.ItemAdded, docEntry);

								DoNotifyRefreshGDrive(docEntry);							
							} else {
								mGoogleDocsFeedPoll.mExistingFileEntries[docEntry.DocID] = docEntry;

								mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(docEntry);
								mGoogleDocsFeedPoll.SaveDocumentEntry(docEntry);

								mGoogleDocsFeedPoll.NotifyDocumentEntry(ListChangedType.ItemChanged, docEntry);

								DoNotifyRefreshGDrive(docEntry);
							}

							#endregion

						}
					} else {
						backedUp = false;
					}
				} catch (ThreadAbortException) {
					DBG.INFO("GoogleDocsProvider::BackupAFile - Thread aborted; stopping any remaining uploads");
					store.StopTransfers();
					backedUp = false;
				} catch (System.Net.WebException wex) {
					DBG.ERROR("GoogleDocsProvider::BackupAFile: System.Net.WebException was thrown. Error uploading: " + wex.ToString());
					backedUp = false;
					store.StopTransfers();
					Thread.Sleep(1000);
					throw;
				} catch (Exception ex) {
					DBG.ERROR("GoogleDocsProvider::BackupAFile: Exception was thrown. Error uploading: " + ex.ToString());
					backedUp = false;
					store.StopTransfers();
					Thread.Sleep(1000);
					throw new IOException(String.Format("Error uploading: {0}", ex.ToString()));
				}				
			} finally {
				// delete the temp file if used
				if (isFileAtTempFileName) {
					try {
						DeleteLocalFile(tempFileName);
					}
					catch (Exception ex) {
						DBG.ERROR("GoogleDocsProvider::BackupAFile: Error deleting temp file: " + tempFileName + " Error: " + ex.Message);
					}
				}
			}

			return backedUp;
		}

		/// <summary>
		/// Self links whose path contains the percent-encoded prefix folder%3A are replaced by the
		/// server URL followed by the entry's resource id. Any other self link is returned
		/// unchanged.
		/// </summary>
		private string GetTweakedSelfUri(DocumentEntry docEntry) {
			string uri = docEntry.SelfUri.Content;

			UriBuilder builder = new UriBuilder(uri);
			string uripath = builder.Path;
			if (uripath.Contains("folder%3A")) {
				uri = string.Format("{0}/{1}", mServerUrl, docEntry.ResourceId);
			}
			return uri;
		}

		/// <summary>
		/// Maps a path under the account's Files root to the same relative path under its Revisions
		/// root, and creates it if it is missing. For example, &lt;Files&gt;\A\B becomes
		/// &lt;Revisions&gt;\A\B. A path outside the Files root is created as given.
		/// </summary>
		protected string CreateRevisionedFilesFolders(string folderPath) {
			string revisionedFolderPath = folderPath;
			string oldFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Files]"), ConfigManager.Instance.PrimaryEmail);
			string newFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Revisions]"), ConfigManager.Instance.PrimaryEmail);

			revisionedFolderPath = revisionedFolderPath.Replace(oldFolderPath, newFolderPath);

			if (!Directory.Exists(revisionedFolderPath)) {
				Directory.CreateDirectory(revisionedFolderPath);
			}
			return revisionedFolderPath;
		}

		/// <summary>
		/// One revision folder per document id, inside the account's data area.
		/// </summary>
		private string GetRevisionFolderPath(string gDocID) {
			return string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Revision]"), ConfigManager.Instance.PrimaryEmail, gDocID);
		}

		/// <summary>
		/// Keeps a bounded local history per document. The folder holds the latest copy under the
		/// file's own name, older copies under name@timestamp names, and one .memeorev XML of the
		/// entry for each older copy. The first call for a file only stores the latest copy. Later
		/// calls move the previous latest copy to a timestamped name, copy the new file in, and
		/// report that revision. It does nothing for a null entry or a path of 260 characters or
		/// more.
		/// </summary>
		protected void DoLocalFileRevisionManagement(string filePath, DocumentEntry existingDocEntry, DateTime remoteUpdateTime, string modifiedBy, bool isUploadRevision) {

			if (existingDocEntry != null) {

				if (filePath.Length >= MAX_PATH) {
					// path is too long to operate on
					return;
				}

				string fileName = Path.GetFileName(filePath);
				string folderPath = Path.GetDirectoryName(filePath);
				string revisionedFolderPath = GetRevisionFolderPath(existingDocEntry.DocID);

				// Colons are not allowed in Windows file names, so the time is written with
				// semicolons. hh is the 12-hour clock, so 14:05:09 appears as 02;05;09. For
				// example, report.docx becomes report@<date>T02;05;09.docx.
				string revisionDateTime = remoteUpdateTime.ToString("yyyy-MM-dd") + "T" + remoteUpdateTime.ToString("hh;mm;ss");

				string fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);
				string fileExt = Path.GetExtension(fileName);

				string revisionedFileName = fileNameWithoutExt + "@" + revisionDateTime + fileExt;

				if (!Directory.Exists(revisionedFolderPath)) {
					Directory.CreateDirectory(revisionedFolderPath);
				} else {
					//AutoShare only keep 10 latest revision!
					//So special treatment required when there are already 10 revisions
					try {

						string[] revisionFiles = Directory.GetFiles(revisionedFolderPath, "*.memeorev");
						if (revisionFiles.Length >= 10) {

							Array.Sort(revisionFiles, new FileInfoComparerAsc());

							string fileNameToDelete = revisionFiles[0].Replace(".memeorev", "");

							if (File.Exists(revisionFiles[0])) {
								File.Delete(revisionFiles[0]);
							}

							if (File.Exists(fileNameToDelete)) {
								File.Delete(fileNameToDelete);
							}
						}
					} catch (Exception ex) {
						DBG.ERROR(ex.ToString());
					}
				}

				string revisionedFilePath = Path.Combine(revisionedFolderPath, revisionedFileName);
				string xmlFilePath = Path.Combine(revisionedFolderPath, (fileNameWithoutExt + fileExt));


				// A revision that already exists under this timestamp is not written again.
				if (!File.Exists(revisionedFilePath)) {
					try {
						try {

							bool firstTimeRevision = true;

							// it's possible that there has already been a revision for the same file
							if (File.Exists(xmlFilePath)) {
								firstTimeRevision = false;

								// the file pointed by xml means the revision for the same file was been done before
								// we need to swap the difference between the copied file and original file
								// to make the xml pointed file always be the latest copy of the file
								MoveLocalFile(xmlFilePath, revisionedFilePath);
							}

							CopyLocalFile(filePath, xmlFilePath);

							if (firstTimeRevision) {
								// With no earlier copy there is nothing to record as a revision
								// yet, so only the baseline copy is kept.
								return;
							}
						} catch (Exception ex) {
							DBG.ERROR("GoogleDocsProvider::DoLocalFileRevisionManagement - File.Copy(" + filePath + ", " + revisionedFilePath + ") throws exception: " + ex.ToString());
							return;
						}


						string revisionFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Revision]"), ConfigManager.Instance.PrimaryEmail, existingDocEntry.DocID);

						if (!Directory.Exists(revisionFolderPath)) {
							Directory.CreateDirectory(revisionFolderPath);
						}

						// persist the local path of this file
						FileRevisionPath revisionFileRevisionPath = new FileRevisionPath();
						revisionFileRevisionPath.Value = revisionedFilePath;
						// The entry records the revision's file path through a FileRevisionPath
						// extension before it is serialized.
						existingDocEntry.ExtensionElements.Add(revisionFileRevisionPath);

						// finally we persist the gdoc xml to the revision directory
						string revisionDocEntryPath = Path.Combine(revisionFolderPath, revisionedFileName + ".memeorev");
						// The XML is written to a temporary file first, then copied over an
						// existing .memeorev or moved into place. The leftover temporary file from
						// the copy case is deleted afterwards.
						string tempFileName = Path.GetTempFileName();
						FileStream fs = new FileStream(tempFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
						existingDocEntry.SaveToXml(fs);
						fs.Close();

						if (File.Exists(tempFileName)) {
							if (File.Exists(revisionDocEntryPath)) {
								File.Copy(tempFileName, revisionDocEntryPath, true);
							} else {
								File.Move(tempFileName, revisionDocEntryPath);
							}
						}

						if (File.Exists(tempFileName)) {
							File.Delete(tempFileName);
						}

						// The revision is reported with the server time converted to UTC, and with
						// the path of the live local file it came from.
						RevisionedFileInfo revision = new RevisionedFileInfo(-1, revisionedFilePath, fileName, string.Empty, remoteUpdateTime.ToUniversalTime(), existingDocEntry.DocID);
						revision.LocalFilePath = filePath;
						DoNotifyFileRevisioned(new List<RevisionedFileInfo> { revision });
					} catch (Exception ex) {
						DBG.ERROR("GoogleDocsProvider::DoLocalFileRevisionManagement - throws exception: " + ex.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Reports a local change the store's copy does not take; the local version is kept
		/// beside the document's revisions as the previous one.
		/// </summary>
		private void NotifyConflict(SyncConflictType type, string gDocId, string localPath) {
			ConflictedFileInfo conflict = new ConflictedFileInfo();
			conflict.ConflictType = type;
			conflict.GDocId = gDocId;
			conflict.LocalFilePath = localPath;
			// The copy name uses the current local time with a 24-hour HH, unlike the 12-hour
			// names in DoLocalFileRevisionManagement; for example, 14:05:09 gives
			// report@<date>T14;05;09.docx. The trashed path is set to the same file.
			conflict.RevisionedFilePath = Path.Combine(GetRevisionFolderPath(gDocId), Path.GetFileNameWithoutExtension(localPath) + "@" + DateTime.Now.ToString("yyyy-MM-ddTHH;mm;ss") + Path.GetExtension(localPath));
			conflict.TrashedFilePath = conflict.RevisionedFilePath;
			conflict.TimeStamp = DateTime.Now;
			// CreateDirectory succeeds silently when the folder already exists. The copy
			// overwrites any earlier copy made in the same second.
			Directory.CreateDirectory(GetRevisionFolderPath(gDocId));
			CopyLocalFile(localPath, conflict.RevisionedFilePath, true);
			DoNotifyFileConflicted(conflict);
		}

		/// <summary>
		/// Downloads one remote document to its local path. It skips the download when the local
		/// copy already carries the server's time, returns RetryMe when the target is locked or the
		/// transfer fails, writes through a temporary file, records a local revision, and then
		/// queues a create-file message for converted types or opens the file on request. A
		/// completion notification is sent on every path that reaches the end, carrying the final
		/// result code.
		/// </summary>
		protected override ResultCode DoDownloadFile(Message msg) {

			ConflictedFileInfo conflictedFile = new ConflictedFileInfo();
			ResultCode ret = ResultCode.Success;

			DrariFen.EvriMex.FileStore.HttpFileStore store = this.mStore as DrariFen.EvriMex.FileStore.HttpFileStore;

			string lastWriteTime = String.Empty;

			// The started notice is identified by the fixed scheme and host plus the document
			// name, not by a local path.
			UriBuilder ub = new UriBuilder();
			ub.Scheme = "Autoshare";
			ub.Host = "gartelix";
			ub.Path = String.Format("{0}", msg.Name);

			BackupStartedEventArgs args = new BackupStartedEventArgs(ub.ToString(), ResultCode.Success, "Download Started", msg);
			DoNotify(args);

			string downloadFilePath = string.Empty;

			// A PDF export of a typed document goes to its closet path. Every other download goes
			// to the document's local path.
			if (msg.ManualDocType != Google.Documents.Document.DocumentType.Other &&
				msg.DownloadType == Google.Documents.Document.DownloadType.PDF)
				downloadFilePath = msg.ClosetPath;
			else
				downloadFilePath = msg.LocalPath;

			// Reported as a non-fatal skip. The started notice has already gone out, but no
			// completion notice is sent on this path.
			if (downloadFilePath.Length >= MAX_PATH) {
				// path is too long to operate on
				return ResultCode.IgnoredNonFatal;
			}

			string downloadFolderPath = Path.GetDirectoryName(downloadFilePath);

			if (Directory.Exists(downloadFolderPath) == false) {
				Directory.CreateDirectory(downloadFolderPath);
			}

			// A document renamed in the store takes its local copy (the old path) to the new name.
			if (msg.Type == Message.MessageTypes.Rename && File.Exists(msg.AdditionalInfo) && !File.Exists(msg.LocalPath)) {
				MoveLocalFile(msg.AdditionalInfo, msg.LocalPath);
			}

			DocumentEntry matchedDocumentEntry = null;
			try {
				// Looking up the cached entry decides whether this is an update of a known
				// document or a new one. A lookup that throws is logged and treated as new.
				if (mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(msg.GDocID)) {

					matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFileEntries[msg.GDocID];
				}
			} catch (Exception ex) {
				DBG.ERROR("GoogleDocsProvider::DoDownloadFile: " + ex.ToString());
			}
			if (matchedDocumentEntry != null) {
				DBG.INFO("GoogleDocsProvider::DoDownloadFile() - " + downloadFilePath + " exist, this must be an updated file");

				// do local recent edit conflict detection
				if (File.Exists(downloadFilePath)) {
					FileInfo fi = new FileInfo(downloadFilePath);
					// An equal local write time means this version is already on disk. Completion
					// is reported without downloading, unless the file is asked for to be shown.
					if (fi.LastWriteTime == msg.LastUpdatedTime && msg.IsOpen != "1") {
						GoogleDocsServiceManager.Instance.SendDownloadFileProgressDone(msg.GDocID);

						FileNotifyParam notifyParams1 = new FileNotifyParam(FileActionTypes.FileOpened, 
							mShareName, mShareOwner, downloadFilePath, string.Empty, 
							msg.LastUpdatedTime.ToString("u"), null);

						BackupCompletedEventArgs completedNotifyArgs1 = new BackupCompletedEventArgs(
							Path.Combine(downloadFolderPath, msg.Name), ResultCode.Success, 
							"Download Completed", notifyParams1);

						DoNotify(completedNotifyArgs1);
						return ResultCode.Success;
					}
				}
			} else {
				// an online openned file is being saved to local, both local and remote are new file
				DBG.INFO("GoogleDocsProvider::DoDownloadFile() - " + downloadFilePath + "does not exist in manifest, this must be a new file");

				FileInfo fi = new FileInfo(downloadFilePath);
				if (fi.Exists) {
					if (fi.LastWriteTimeUtc > msg.LastUpdatedTime.ToUniversalTime()) {
						DBG.INFO("GoogleDocsProvider::DoDownloadFile() - detected conflict (new vs new): " + downloadFilePath);

						conflictedFile.ConflictType = SyncConflictType.RevCreep_LocalYoungerConflict;
						conflictedFile.ConflictErrorMessage = "Server changes detected";
						conflictedFile.GDocId = Guid.NewGuid().ToString();
						conflictedFile.LocalFilePath = downloadFilePath;
					}
				}
			}
	

			// make sure file is not locked before downloading
			if (File.Exists(downloadFilePath)) {
				try {
					FileStream fs_test = File.OpenRead(downloadFilePath);
					fs_test.Close();
				} catch {
					DBG.VERBOSE("GoogleDocsProvider::DoDownloadFile() - Cannot open file for overwriting, retry later " + downloadFilePath);
					return ResultCode.RetryMe;
				}
			}

			try {
				// GetTempFileName creates an empty file. The download fills it, and its length
				// decides below whether real content arrived.
				string tempFileName = Path.GetTempFileName();

				DBG.INFO("GoogleDocsProvider::DoDownloadFile() start - " + downloadFilePath);

				ret = store.DownloadFileAsync(Path.GetDirectoryName(downloadFilePath), downloadFilePath, tempFileName, msg, null);

				DBG.INFO("GoogleDocsProvider::DoDownloadFile() end - " + downloadFilePath + ", ret=" + ret.ToString());

				if (ret == ResultCode.Success) {
					if (File.Exists(tempFileName)) {

						// fix the time stamp and then copy the file
						FileInstance newInst = GetNewFileInstance(tempFileName);

						// An empty temporary file means nothing was downloaded. The result becomes
						// RetryMe and the temporary file is removed.
						if (newInst.Length > 0) {

							// For Other and PDF types, the target is ignored by the watcher while
							// it is replaced, so the new content is not picked up as a local
							// change.
							if (msg.ManualDocType == Google.Documents.Document.DocumentType.Other ||
								msg.ManualDocType == Google.Documents.Document.DocumentType.PDF) {
								DoNotifyPathIgnored(true, downloadFilePath);
							}

							string mPrimaryEmail = ConfigManager.Instance.GDocsUserName.ToLower();
							DocumentEntry temDocEntry = null;

							try {
								// The live entry supplies the name of the last modifier, with the
								// account user name as fallback. When the fetch fails, the entry
								// stays null and the revision step below does nothing.
								temDocEntry = GoogleDocsServiceManager.Instance.RetrieveDocumentEntry(msg.GDocID, new System.Uri(msg.SelfUri));

								if (temDocEntry != null && temDocEntry.LastModified != null && !string.IsNullOrEmpty(temDocEntry.LastModified.Name)) {
									mPrimaryEmail = temDocEntry.LastModified.Name.ToLower();
								}
							} catch (Exception ex) {
								DBG.ERROR(ex.ToString());
							}

							try {
								// The temporary file gets msg.LastUpdatedTime before it is moved
								// into place. The up-to-date check above compares the local write
								// time with that same value.
								ShareUtility.SetPubDate(tempFileName, msg.LastUpdatedTime);

								if (msg.ManualDocType == Google.Documents.Document.DocumentType.PDF &&
									File.Exists(downloadFilePath)) {
									// always overwrite the downloaded offline pdf copy
									DeleteLocalFile(downloadFilePath);
								}

								// move the temp file to the destination location
								try {
									// File.Move does not overwrite, so the old file is deleted
									// first. An IOException sets RetryMe, and its rethrow lands in
									// the surrounding catch, so the method goes on and reports
									// RetryMe.
									DeleteLocalFile(downloadFilePath);
									MoveLocalFile(tempFileName, downloadFilePath);
								} catch (IOException ex) {
									DBG.ERROR(ex.ToString());
									ret = ResultCode.RetryMe;
									throw;
								}

									if (File.Exists(downloadFilePath)) {
										// do mofification checks and then revision managemnt
										try
										{
											// The revision is stamped with the server's update
											// time and attributed to the last modifier found
											// above.
											DoLocalFileRevisionManagement(downloadFilePath, temDocEntry, msg.LastUpdatedTime, mPrimaryEmail, false);
											Thread.Sleep(1000);
										} catch (Exception ex) {
											DBG.ERROR("GoogleDocsProvider::DoDownloadFile() - Error deleting file: " + downloadFilePath + " throws exception: " + ex.Message);
										}
									}

								Thread.Sleep(1000);

							} catch (Exception ex) {
								DBG.ERROR("GoogleDocsProvider::DoDownloadFile - File.Move(" + tempFileName + ", " + downloadFilePath + ") throws exception: " + ex.ToString());
								conflictedFile.ConflictType = SyncConflictType.FileMoveFailed;
								conflictedFile.GDocId = Guid.NewGuid().ToString();
								conflictedFile.LocalFilePath = downloadFilePath;
								conflictedFile.DestinationFilePath = downloadFilePath;
								conflictedFile.ConflictErrorMessage = ex.Message;
								conflictedFile.TimeStamp = DateTime.Now;
							}

							if (msg.ManualDocType == Google.Documents.Document.DocumentType.Other ||
							   msg.ManualDocType == Google.Documents.Document.DocumentType.PDF) {
								DoNotifyPathIgnored(false, downloadFilePath);
							}

							// The completion notice carries the server time only when real content
							// was written.
							lastWriteTime = msg.LastUpdatedTime.ToString("u");
						} else {
							ret = ResultCode.RetryMe;
							// Clean up temp file if not in use
							DeleteLocalFile(tempFileName);
						}
						DBG.INFO("GoogleDocsProvider::DoDownloadFile() - Download Success");
					}

					// For documents, spreadsheets and presentations, a create-file message is
					// queued for the local path. Its name is the document name plus the extension
					// of the local file.
					if (msg.ManualDocType == Google.Documents.Document.DocumentType.Document ||
						msg.ManualDocType == Google.Documents.Document.DocumentType.Spreadsheet ||
						msg.ManualDocType == Google.Documents.Document.DocumentType.Presentation) {

						//now we need to open the file to convert to the rich format
						FileInfo fi2 = new FileInfo(msg.LocalPath);
						GoogleDocsMessageQueueManager.Instance.Generate_CreateFile_Message(msg.GParentDocID, msg.LocalPath, msg.Name + fi2.Extension, string.Empty, string.Empty, false);
					} else if (msg.IsOpen == "1" &&
						File.Exists(msg.LocalPath)) {

						// ShellExecute returns a value of 32 or less on failure. In that case the
						// Open With dialog is shown instead.
						int result = DrariFen.Interop.Shell32.ShellExecuteA(
							0,
							"open",
							msg.LocalPath,
							null,
							null,
							1);

						if (result <= 32) {
							DrariFen.Interop.Shell32.OpenFileAs(msg.LocalPath);
						}
					}
				}
			} catch (ThreadAbortException) {
				DBG.INFO("GoogleDocsProvider::DoDownloadFile() - Thread aborted; stopping any remaining downloads");
				store.StopTransfers(); // stop any ongoing transfers
				ret = ResultCode.RetryMe;
			} catch (Exception ex) {
				store.StopTransfers(); // stop any ongoing transfers
				ret = ResultCode.RetryMe;
				DBG.ERROR("GoogleDocsProvider::DoDownloadFile() - throws exception: " + ex.Message);
			}

			FileNotifyParam notifyParams = new FileNotifyParam(FileActionTypes.FileOpened, 
				mShareName, mShareOwner, downloadFilePath, string.Empty, 
				lastWriteTime, null);

			BackupCompletedEventArgs completedNotifyArgs = new BackupCompletedEventArgs(
				Path.Combine(downloadFolderPath, msg.Name), ret, "Download Completed", notifyParams);

			DoNotify(completedNotifyArgs);

			return ret;
		}

		/// <summary>
		/// The first entry for an id wins, and later calls with the same id are ignored.
		/// </summary>
		public override void AddExistingFolder(DocumentEntry folderEntry) {
			if (!mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(folderEntry.DocID)) {
				mGoogleDocsFeedPoll.mExistingFolderEntries.Add(folderEntry.DocID, folderEntry);
			}
		}

		public override void AddExistingFile(DocumentEntry fileEntry) {
			if (!mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(fileEntry.DocID)) {
				mGoogleDocsFeedPoll.mExistingFileEntries.Add(fileEntry.DocID, fileEntry);
			}
		}

		/// <summary>
		/// Produces the messages for one poll. It refreshes the feed, renames markers of cached
		/// items that vanished from the server, picks files that are new, changed, renamed or seen
		/// for the first time, caps the count on a first launch, and starts ACL retrieval for
		/// changed items in the background. An unsuccessful feed refresh returns an empty list.
		/// </summary>
		public override ArrayList GetRSSPollMessages() {

			// Both caches being empty is treated as a first launch, and every listed file then
			// becomes a download candidate.
			bool firstLaunch = (mGoogleDocsFeedPoll.mExistingFileEntries.Count == 0 && mGoogleDocsFeedPoll.mExistingFolderEntries.Count == 0);

			// Get the list of changes since the last poll
			ArrayList messages = new ArrayList();

			int getNewItemsResult = mGoogleDocsFeedPoll.GetNewDocumentItems(mInstanceID, mDownloadFolder);

			#region 1. switch getNewItemsResult
			// A nonzero result is a GDataAPICallType code. A timed-out feed download triggers an
			// online check whose result is not used. Every nonzero code returns the empty list.
			if (getNewItemsResult != 0) {
				switch ((GoogleDocsServiceManager.GDataAPICallType)getNewItemsResult) {

					case GoogleDocsServiceManager.GDataAPICallType.DownloadFeed:

						DBG.INFO("GoogleDocsServiceManager.GDataAPICallType.DownloadFeed - Download Documents List Operation timed out");
						GoogleDocsServiceManager.Instance.IsOnline();
						break;

					case GoogleDocsServiceManager.GDataAPICallType.NoFilesFound:

						//No new files found, re-schedule the polling timer
						DBG.INFO("GoogleDocsProvider.GoogleDocsServiceManager - NoFilesFound");
						break;
				}
				return messages;
			}
			#endregion

			Dictionary<string, GoogleDocument> tempFolderItems = mGoogleDocsFeedPoll.GetAllFolders();
			Dictionary<string, GoogleDocument> tempGDocItems = mGoogleDocsFeedPoll.GetAllFiles();

			Dictionary<string, string> tempAccessDocs = new Dictionary<string, string>();
			Dictionary<string, string> tempAccessFolders = new Dictionary<string, string>();

			Dictionary<string, DocumentEntry> modifiedDocuments = new Dictionary<string, DocumentEntry>();
			Dictionary<string, DocumentEntry> modifiedFolders = new Dictionary<string, DocumentEntry>();

			#region Notify UI the full mapping of folder
			//the full map of all folders has been changed 
			//during the download documents scyle operation
			//send to notify UI to refresh its controls
			DoNotifyNewFolderMapArrived(mGoogleDocsFeedPoll.mAllFolderLocalMap);
			#endregion

			#region sync and remove local copies of those folders get deleted on the server
			// Deletion detection is skipped when either list is empty, so an empty server listing
			// does not mark every cached folder as deleted.
			if (mGoogleDocsFeedPoll.mExistingFolderEntries.Count > 0 &&
				tempFolderItems.Count > 0) {

				for (int i = 0; i < mGoogleDocsFeedPoll.mExistingFolderEntries.Count; i++) {

					string gDocID = (new List<string>(mGoogleDocsFeedPoll.mExistingFolderEntries.Keys))[i];

					if (tempFolderItems.ContainsKey(gDocID) == false) {
						// remote folder does not exist any more
						DoDeleteLocalFolder(gDocID);
					}
				}
			}

			if (mGoogleDocsFeedPoll.mExistingFileEntries.Count > 0 &&
				tempGDocItems.Count > 0) {

				for (int i = 0; i < mGoogleDocsFeedPoll.mExistingFileEntries.Count; i++) {

					string gDocID = (new List<string>(mGoogleDocsFeedPoll.mExistingFileEntries.Keys))[i];

					if (tempGDocItems.ContainsKey(gDocID) == false) {
						// remote file does not exist any more; its local copy goes as a local delete's does
						DoDeleteLocalFile(gDocID);
						// The marker and the local copy are removed, but the entry stays in
						// mExistingFileEntries.
						DeleteLocalFile(mGoogleDocsFeedPoll.mExistingFileEntries[gDocID].LocalPath);
					}
				}
			}
			#endregion

			#region retrieve document acls
			if (tempFolderItems.Count > 0) {
				GoogleDocument f;

				// A folder's ACL is requested when it is new, modified or has changed permissions.
				// The key is the folder id and the value is its ACL feed URL.
				foreach (string gDocID in tempFolderItems.Keys) {

					f = tempFolderItems[gDocID];

					bool isToBeRetrieved = false;

					if (f.IsNew) {
						isToBeRetrieved = true;

					}

					if (f.IsModified) {
						isToBeRetrieved = true;

					}

					if (f.IsPermissionChanged) {
						isToBeRetrieved = true;
					}

					if (isToBeRetrieved && !tempAccessFolders.ContainsKey(gDocID)) {

						tempAccessFolders.Add(gDocID, f.FileObject.AccessControlList.AbsoluteUri);
					}
				}
			}
			#endregion


			#region 0.4. enqueue method which aim to sync files down from the cloud
			Dictionary<string, Message> messagesAddedToList = new Dictionary<string, Message>();

			if (tempGDocItems.Count > 0) {

				// InitialDownloadIndex selects a cap for first-launch downloads. The default of 1
				// allows 5, index 2 allows 10, and index 4 gives -1, meaning no cap. An index
				// outside 0 to 4 throws.
				int[] thresholds = new int[5] { 0, 5, 10, 25, -1 };

				bool usingDownloadThreshold = false;
				int downloadindex = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.Settings,
							   "Setting", "InitialDownloadIndex", 1);
				int downloadThreshold = thresholds[downloadindex];

				bool updatedDownloadIndex = bool.Parse(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings,
									  "Setting", "DownloadIndexUpdated", false.ToString()));


				// A changed download index makes this poll behave like a first launch once, and
				// the flag is cleared at the same time.
				if (updatedDownloadIndex) {

					firstLaunch = true;
					ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Settings,
							  "Setting", "DownloadIndexUpdated", false.ToString());

				}

				if (firstLaunch && downloadThreshold != -1) {
					usingDownloadThreshold = true;
				}


				// Caps document ACL requests at 100 per poll. The post-decrement lets exactly 100
				// through; for example, with 150 changed documents only the first 100 in
				// enumeration order get an ACL request.
				int acllimit = 100;
				GoogleDocument gdoc;

				foreach (string gDocID in tempGDocItems.Keys) {
					gdoc = tempGDocItems[gDocID];
					Message msg = gdoc.Message;

					bool isMsgNeeded = false;
					bool isAclNeeded = false;

					if (firstLaunch) {
						isMsgNeeded = true;
					}
					if (gdoc.IsNew) {
						isMsgNeeded = true;
						isAclNeeded = true;
					}

					if (gdoc.IsPermissionChanged) {
						isAclNeeded = true;
					}

					if (gdoc.IsModified) {
						isMsgNeeded = true;
						isAclNeeded = true;
					}

					// A rename becomes a Rename message carrying the old path in AdditionalInfo.
					// DoDownloadFile uses that path to move the old local file to the new name.
					if (gdoc.IsRenamed) {
						msg.Type = Message.MessageTypes.Rename;
						msg.AdditionalInfo = gdoc.RenamedPath;
						isMsgNeeded = true;
					}

					// Each document is queued once per poll. Paths that are too long are skipped,
					// and so are documents with a PreventAutoDownload rule, which is reset when a
					// manual download is asked for.
					if (isMsgNeeded && !messagesAddedToList.ContainsKey(gdoc.DocID) &&
						!gdoc.IsPathTooLong &&
						!GoogleDocsRulesManager.Instance.IsRuleExist(gdoc.DocID, GoogleDocsRuleTypes.PreventAutoDownload)) {

						// Without a cap, every candidate is returned. With a cap of 5 on a first
						// launch, the first five candidates are returned and the rest are left out
						// of this poll.
						if (!usingDownloadThreshold || 
							messagesAddedToList.Count < downloadThreshold) {
							messagesAddedToList.Add(gdoc.DocID, msg);

							messages.Add(msg);
						}
					}

					if (isAclNeeded) {

						if (acllimit-- > 0 && !tempAccessDocs.ContainsKey(gDocID)) {

							tempAccessDocs.Add(gDocID, gdoc.FileObject.AccessControlList.AbsoluteUri);
						}
					}
				}
			}
			


			#endregion

			#region 2. retrieve selected document acl and folder acl in background thread
			// The workers are started only when idle, so the ACL list from this poll is dropped if
			// the previous pass is still running. Each worker gets its own copy of the dictionary.
			if (!mBackgroundWorker_RetrieveFolderAcl.IsBusy && tempAccessFolders.Count > 0) {
				mBackgroundWorker_RetrieveFolderAcl.RunWorkerAsync(new Dictionary<string, string>(tempAccessFolders));
			}

			if (!mBackgroundWorker_RetrieveDocAcl.IsBusy && tempAccessDocs.Count > 0) {
				mBackgroundWorker_RetrieveDocAcl.RunWorkerAsync(new Dictionary<string, string>(tempAccessDocs));
			}
			#endregion

			#region clean up
			if (tempFolderItems != null && tempFolderItems.Count > 0) {
				tempFolderItems.Clear();
				tempFolderItems = null;
			}

			if (tempGDocItems != null && tempGDocItems.Count > 0) {
				tempGDocItems.Clear();
				tempGDocItems = null;
			}

			if (tempAccessDocs != null && tempAccessDocs.Count > 0) {
				tempAccessDocs.Clear();
				tempAccessDocs = null;
			}

			if (tempAccessFolders != null && tempAccessFolders.Count > 0) {
				tempAccessFolders.Clear();
				tempAccessFolders = null;
			}

			if (modifiedDocuments != null && modifiedDocuments.Count > 0) {
				modifiedDocuments.Clear();
				modifiedDocuments = null;
			}

			if (modifiedFolders != null && modifiedFolders.Count > 0) {
				modifiedFolders.Clear();
				modifiedFolders = null;
			}

			#endregion

			return messages;
		}

		/// <summary>
		/// The marker "&lt;id&gt;.gartelix" is renamed to "&lt;id&gt;.deleted". An older ".deleted"
		/// is removed first, because File.Move will not overwrite.
		/// </summary>
		private void DoDeleteLocalFile(string gDocID) {
			// Markers live in the account's data files folder as <id>.gartelix, and a missing
			// marker is left alone. Failures are logged, not thrown.
			string closetFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
			string filePath = Path.Combine(closetFolder, gDocID + ".gartelix");
			string dstPath = Path.Combine(closetFolder, gDocID + ".deleted");

			if (File.Exists(filePath)) {
				try {
					if (File.Exists(dstPath)) {
						File.Delete(dstPath);
					}
					File.Move(filePath, dstPath);
				} catch (Exception ex) {
					DBG.ERROR(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Folder markers follow the same .gartelix to .deleted scheme in the data folders area.
		/// The marker is a file, so File.Exists is the test.
		/// </summary>
		private void DoDeleteLocalFolder(string gDocID) {
			string closetFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
			string folderPath = Path.Combine(closetFolder, gDocID + ".gartelix");
			string dstPath = Path.Combine(closetFolder, gDocID + ".deleted");

			if (File.Exists(folderPath)) {
				try {
					if (File.Exists(dstPath)) {
						File.Delete(dstPath);
					}
					File.Move(folderPath, dstPath);
				} catch (Exception ex) {
					DBG.ERROR(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Queues an on-demand download for a cached document that is not of the Other type.
		/// Unknown ids are ignored without error.
		/// </summary>
		public override void RequestManualFileDownload(string gDocId, 
				Google.Documents.Document.DocumentType docType,
				string newFilePath,  
				bool isOpenAs,
				Guid msgID,
				bool showFileAfterDownloadCompleted) {

			try {
				if (mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(gDocId)) {
					DocumentEntry docItem = mGoogleDocsFeedPoll.mExistingFileEntries[gDocId];
					if (docItem != null &&
						docItem.Type != Google.Documents.Document.DocumentType.Other) {

						// Requesting the PDF type switches the download type to PDF. The message's
						// path is the document's content URL, so Backup treats it as a download.
						Message msg = ConstructDownloadMessage(docItem, docType == Google.Documents.Document.DocumentType.PDF);

						if (msgID != Guid.Empty) {
							msg.MessageID = msgID;
						}

						if (msg != null) {
							if (isOpenAs) {
								// Open-as sets the manual type, which DoDownloadFile uses to pick
								// the closet path and the follow-up action.
								msg.ManualDocType = docType;
							}

							if (showFileAfterDownloadCompleted) {
								// IsOpen "1" bypasses the up-to-date skip in DoDownloadFile and
								// opens the file once it has been written.
								msg.IsOpen = "1";
							}

							if (!string.IsNullOrEmpty(newFilePath)) {
								msg.LocalPath = newFilePath;
							}

							// A manual request clears the rule that blocks automatic downloads,
							// because Backup would otherwise ignore this message.
							if (GoogleDocsRulesManager.Instance.IsRuleExist(msg.GDocID, GoogleDocsRuleTypes.PreventAutoDownload)) {
								GoogleDocsRulesManager.Instance.ResetDownloadRule(msg.GDocID, GoogleDocsRuleTypes.PreventAutoDownload);
							}

							GoogleDocsServiceManager.Instance.UpdateDocumentQueuedStatus(msg.GDocID);

							// sending msg with duplication check disabled
							// we want this request pass straight through mssage manager
							// without being blocked
							DoNotifyManualFileDownload(msg);
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// Fills a Change message from a cached entry, using the content source URL as its path. If
		/// reading any property throws, the error is logged and the partly filled message is
		/// returned.
		/// </summary>
		private Message ConstructDownloadMessage(DocumentEntry docItem, bool isPdf) {
			Message msg = new Message();

			try {
				msg.LocalPath = docItem.LocalPath;
				msg.ClosetPath = docItem.ClosetPath;
				msg.Provider = new System.Guid(mInstanceID);
				msg.Rule = System.Guid.Empty;
				msg.Path = docItem.Content.Src.ToString();
				msg.MessageID = Guid.NewGuid();
				msg.Name = docItem.Title.Text;
				msg.Type = Message.MessageTypes.Change;
				msg.LastUpdatedTime = docItem.Updated;
				msg.MetaData = string.Empty;
				msg.AdditionalInfo = string.Empty;

				if (docItem.SelfUri != null) {
					msg.SelfUri = docItem.SelfUri.Content;
				}

				msg.GDocID = docItem.DocID;
				// The size comes from the entry's quota usage and is cast to ulong.
				msg.Size = (ulong)docItem.QuotaUsed.UnsignedIntegerValue;
				msg.DocType = docItem.Type;

				if (isPdf) {
					msg.DownloadType = Google.Documents.Document.DownloadType.PDF;
				} else {
					msg.DownloadType = docItem.DownloadType;
				}

			} catch (Exception ex) {
				DBG.ERROR(ex.ToString());
			}

			return msg;
		}

		/// <summary>
		/// Reports no local verification results.
		/// </summary>
		public override List<ChangeManagerEventArgs> VerifyLocalFiles() {
			return null;
		}
		#region Overidden Methods

		/// <summary>
		/// Dispatches one message. Paths starting with http are downloaded. Commands such as
		/// RenameFile, DeleteFile, StarFile, HideFile, CreateFolder and RenameFolder go to their
		/// Perform methods when the service is online, or become RetryMe otherwise. Everything else
		/// is uploaded through the path-based Backup overload.
		/// </summary>
		public override ResultCode Backup(Message msg) {

			ResultCode ret = ResultCode.Success;

			if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.Username &&
				string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) ||
				string.IsNullOrEmpty(ConfigManager.Instance.Password)) {

				if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAuth &&
					string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) ||
					string.IsNullOrEmpty(ConfigManager.Instance.AccessToken) ||
					string.IsNullOrEmpty(ConfigManager.Instance.AccessTokenSecret)) {

					string errorMsg = "Authentication is required. The following fields are empty: ";

					ret = ResultCode.AuthorizationFailure;
					throw new System.Exception(errorMsg);
				}
			}

			// A PDF request for a cached document is rewritten into a download of the document's
			// export URL, which starts with https and so takes the download branch. An uncached id
			// is skipped as non-fatal.
			if (!string.IsNullOrEmpty(msg.Command) &&
				msg.Command == "DownloadAsPDF" &&
				msg.ManualDocType == Google.Documents.Document.DocumentType.PDF) {
				if (mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(msg.GDocID)) {
					DocumentEntry doc = mGoogleDocsFeedPoll.mExistingFileEntries[msg.GDocID];
					msg.ClosetPath = doc.ClosetPath;
					msg.SelfUri = doc.SelfUri.Content;
					msg.DownloadType = Google.Documents.Document.DownloadType.PDF;
					msg.LastUpdatedTime = doc.Updated;
					msg.DocType = doc.Type;
					msg.Path = @"https://docs.google.com/feeds/download/documents/Export?docId=" + doc.DocID;
				} else {
					return ResultCode.IgnoredNonFatal;
				}
			}
			
			if (IsDownloadFile (msg.Path)) {
				DBG.INFO (string.Format("GoogleDocsProvider::Backup - Downloading {0}", msg.Path));

				#region file to be download
				// Documents with a PreventAutoDownload rule are left out of automatic downloads.
				if (GoogleDocsRulesManager.Instance.IsRuleExist(msg.GDocID, GoogleDocsRuleTypes.PreventAutoDownload)) {
					return ResultCode.IgnoredNonFatal;
				}

				// Only a successful download increases the processed-download count.
				ret = DownloadFile(msg);
				if (ret == ResultCode.Success) {
					mProcessedDownloadFiles++;
				}
				#endregion
			} else {
				#region file to be upload
				try {

					string folderOP = msg.Command;
					bool toBeUploaded = false;

					// No command, or CreateFile, means a plain upload of the file at msg.Path. If
					// that file is missing, nothing is done and the result stays Success.
					if (!string.IsNullOrEmpty(folderOP)) {
						toBeUploaded = true;

						if (folderOP == "CreateFile") {
							toBeUploaded = false;
						}
					}

					if (!toBeUploaded) {

						if (File.Exists(msg.Path)) {
							ret = Backup(msg.Path, msg);
						}
					} else {

						if (folderOP == "RenameFile") {

							if (GoogleDocsServiceManager.Instance.IsOnline()) {
								PerformFileRename(msg);
							} else {
								ret = ResultCode.RetryMe;
							}
						} else if (folderOP == "DeleteFile") {
							if (GoogleDocsServiceManager.Instance.IsOnline()) {
								MoveToTrashFolder(msg);
							} else {
								ret = ResultCode.RetryMe;
							}
						} else if (folderOP == "StarFile") {

							if (GoogleDocsServiceManager.Instance.IsOnline()) {
								PerformStarFile(msg);
							} else {
								ret = ResultCode.RetryMe;
							}
						} else if (folderOP == "HideFile") {

							if (GoogleDocsServiceManager.Instance.IsOnline()) {
								PerformHideFile(msg);
							} else {
								ret = ResultCode.RetryMe;
							}
						} else if (folderOP == "CreateFolder") {
							if (GoogleDocsServiceManager.Instance.IsOnline()) {
								PerformCreateFolder(msg);
							} else {
								ret = ResultCode.RetryMe;
							}
						} else if (folderOP == "RenameFolder") {
							if (GoogleDocsServiceManager.Instance.IsOnline()) {
								PerformFolderRename(msg);
							} else {
								ret = ResultCode.RetryMe;
							}
						} else if (folderOP == "DownloadFile") {
							ret = Backup(msg.Path, msg);
						} else if (folderOP == "DownloadAsPDF") {
							ret = Backup(msg.Path, msg);
						} else if (folderOP == "CreateAsNewDocument") {
							ret = Backup(msg.Path, msg);
						} else if (folderOP == "CreateAsNewSpreadsheet") {
							ret = Backup(msg.Path, msg);
						} else if (folderOP == "CreateAsNewPresentation") {
							ret = Backup(msg.Path, msg);
						} else {
							// An unrecognized command is returned as RetryMe.
							ret = ResultCode.RetryMe;
						}
					}
				} catch (ItemException ex) {
					DBG.ERROR(String.Format("GoogleDocsProvider::Backup - Upload {0} - Msg: {1}", msg.Path, ex.Message));
					// An ItemException is reported as Timeout instead of being thrown, so it
					// passes the failure check below without raising an error.
					ret = ResultCode.Timeout;
				} catch (Exception ex) {
					DBG.ERROR(String.Format("GoogleDocsProvider::Backup - Upload {0} - Msg: {1}", msg.Path, ex.Message));
					throw;
				}

				if (ret == ResultCode.Success) {
					if (msg.Type != Message.MessageTypes.Viewed &&
						File.Exists(msg.Path)) {

						if (ret == ResultCode.IgnoredNonFatal) {
							DBG.INFO("Upload Skipped");
							ret = ResultCode.Success;
						} else {
							DBG.INFO("Upload Success : " + Path.GetFileName(msg.Path));
						}
					}
				} else if (ret != ResultCode.NotSupported &&
							ret != ResultCode.IgnoredNonFatal &&
							ret != ResultCode.Timeout) {
					DBG.ERROR("GoogleDocsProvider::Backup - Didn't receive successful response when uploading " + msg.Path);
					throw new IOException(String.Format("Error uploading: {0}", msg.Path));
				}
				#endregion
			}
			return ret; 
		}

		/// <summary>
		/// Creates a folder on the server under the parent resolved from the message. It then
		/// removes the local placeholder at msg.Path, records the folder's local path in
		/// mAllFolderLocalMap, caches and saves the entry, and notifies the folder map and drive
		/// view. A failed server call returns with nothing changed locally.
		/// </summary>
		public override void PerformCreateFolder(Message msg) {

			string localBaseFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
			string tempFolderDocID = string.Empty;

			if (msg.GParentDocID == "search") {
				tempFolderDocID = msg.AdditionalInfo;
				// The parent is the directory above the new folder's relative path. A name without
				// a separator belongs at the top level, so no parent id is used.
				if (tempFolderDocID.Contains(Path.DirectorySeparatorChar.ToString())) {
					// The parent path is the part before the last separator, resolved under the
					// upload root. For example, "A\B\New" gives <root>\A\B, whose lowercased form
					// is looked up in the folder map to find the parent id.
					tempFolderDocID = Path.Combine(localBaseFolderPath, tempFolderDocID.Substring(0, tempFolderDocID.LastIndexOf(Path.DirectorySeparatorChar)));

					if (mGoogleDocsFeedPoll.mAllFolderLocalMap.ContainsValue(tempFolderDocID.ToLower()) == false) {
						tempFolderDocID = string.Empty;
					} else {
						foreach (string tempDocID in mGoogleDocsFeedPoll.mAllFolderLocalMap.Keys) {
							if (mGoogleDocsFeedPoll.mAllFolderLocalMap[tempDocID] == tempFolderDocID.ToLower()) {
								tempFolderDocID = tempDocID;
								break;
							}
						} //end - foreach loop
					}
				} else {
					tempFolderDocID = string.Empty;
				}
			} else if (!string.IsNullOrEmpty(msg.GParentDocID)) {

				tempFolderDocID = msg.GParentDocID;
			}

			DocumentEntry docEntry;

			docEntry = GoogleDocsServiceManager.Instance.CreateDirectory(msg.Name, tempFolderDocID);

			if (docEntry != null) {
				DeleteLocalFile(msg.Path);
			} else {
				return;
			}

			#region 2. persist the folder locally if it was created on the server
			// folder has been successfully created, persist it locally
			string toLocalFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
			// The folder's local record is a directory named by its id under the data folders
			// area, and its location is stored in the entry as a FileLocalPath extension.
			string tempFilePath = Path.Combine(toLocalFolderPath, docEntry.DocID);

			// persist the path of file in the cloud
			FileLocalPath flp = new FileLocalPath();
			flp.Value = tempFilePath;
			docEntry.ExtensionElements.Add(flp);

			if (!Directory.Exists(tempFilePath)) {
				Directory.CreateDirectory(tempFilePath);
			}

			String tempDirectoryPath = String.Empty;

			// A newly mapped folder goes under its parent's mapped path, or under the upload root,
			// and is stored lowercased to match the lookups above. For example, parent c:\root\a
			// and the name New give c:\root\a\new.
			if (!mGoogleDocsFeedPoll.mAllFolderLocalMap.ContainsKey(docEntry.DocID)) {
				if (!string.IsNullOrEmpty(tempFolderDocID)) {
					tempDirectoryPath = mGoogleDocsFeedPoll.mAllFolderLocalMap[tempFolderDocID];
				} else {
					tempDirectoryPath = localBaseFolderPath;
				}
				tempDirectoryPath = Path.Combine(tempDirectoryPath, msg.Name);
				mGoogleDocsFeedPoll.mAllFolderLocalMap[docEntry.DocID] = tempDirectoryPath.ToLower();
			}

			if (!mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(docEntry.DocID)) {
				mGoogleDocsFeedPoll.mExistingFolderEntries.Add(docEntry.DocID, docEntry);

				mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(docEntry);
				mGoogleDocsFeedPoll.SaveDocumentEntry(docEntry, tempDirectoryPath);

				mGoogleDocsFeedPoll.NotifyDocumentEntry(ListChangedType.ItemAdded, docEntry);
			}

			DoNotifyNewFolderMapArrived(mGoogleDocsFeedPoll.mAllFolderLocalMap);
			DoNotifyRefreshGDrive(docEntry);
			#endregion
		}

		#region Progress reporting and control
		// These 4 methods provide support for listening to the progress of the backup process
		// and reporting to ProviderBase.DoNotifyFileProgress().

		/// <summary>
		/// Called to determine how many files have been through AddToTotalFiles.
		/// </summary>
		/// <returns>The number of files processed.</returns>
		/// 
		public override int GetProcessedUploadFiles() {
			return mProcessedUploadFiles;
		}
		public override int GetProcessedDownloadFiles() {
			return mProcessedDownloadFiles;
		}

		/// <summary>
		/// Called to determine how many files there are total in a backup/change events.  
		/// </summary>
		/// <returns>Count of how many files need to be proccessed.</returns>
		/// 
		public override int GetTotalUploadFiles() {
			return mTotalUploadFiles;
		}
		public override int GetTotalDownloadFiles() {
			return mTotalDownloadFiles;
		}

		/// <summary>
		/// Called to clear the processed files and total files counters.
		/// </summary>
		/// 
		public override void ClearProcessedFileInfo() {

			// reset information for both upload and download
			mTotalUploadFiles = 0;
			// The publish table is cleared as well, so paths marked as in progress lose that mark,
			// and HasNewFiles turns false.
			mTotalDownloadFiles = 0;

			mProcessedUploadFiles = 0;
			mProcessedDownloadFiles = 0;

			mFilesPublishedList.Clear();
			mNewFilesPublished = false; 
		}

		
		/// <summary>
		/// Used internally to track the file names of the files currently backing up.  This is to provide indication
		/// of progress of the backup and give feedback for the user.
		/// </summary>
		/// <param name="message"></param>
		public override void AddToTotalFiles(Message message) {

			// Counts one message toward the totals for its direction, chosen by the http prefix
			// test. Before counting, a finished batch (processed at or above total, with at least
			// one processed) resets every counter and the publish table. For example, 3 of 3
			// downloads processed means the next download message starts a new batch.
			if (IsDownloadFile (message.Path)) {
				if (mProcessedDownloadFiles > 0) {
					DBG.VERBOSE("GoogleDocsProvider::AddToTotalFiles - Processed Files: " + mProcessedDownloadFiles+" Total Files: "+mTotalDownloadFiles);
					if (mProcessedDownloadFiles >= mTotalDownloadFiles) {
						ClearProcessedFileInfo();
					}
				}

				// Only Change, Create and Rename messages on an unseen or already published path
				// are counted, and each is marked in progress. A path already in progress is not
				// counted twice.
				if (mFilesPublishedList[message.Path] == null || (bool)mFilesPublishedList[message.Path]) {
					// if it's not in the hash or the value is true, we can publish it

					if (message.Type == Message.MessageTypes.Change) {
						mFilesPublishedList[message.Path] = false;
						mTotalDownloadFiles++;
					} else if (message.Type == Message.MessageTypes.Create) {
						mNewFilesPublished = true;
						mFilesPublishedList[message.Path] = false;
						mTotalDownloadFiles++;
					} else if (message.Type == Message.MessageTypes.Rename) {
						mNewFilesPublished = true;
						mFilesPublishedList[message.Path] = false;
						mTotalDownloadFiles++;
					}
				}
			} else { 
				if (mProcessedUploadFiles > 0) {
					DBG.VERBOSE("GoogleDocsProvider::AddToTotalFiles - Processed Files: " + mProcessedUploadFiles+" Total Files: "+mTotalUploadFiles);
					if (mProcessedUploadFiles >= mTotalUploadFiles) {
						ClearProcessedFileInfo();
					}
				}

				if (mFilesPublishedList[message.Path] == null || (bool)mFilesPublishedList[message.Path]) {
					// if it's not in the hash or the value is true, we can publish it

					if (message.Type == Message.MessageTypes.Change) {
						mFilesPublishedList[message.Path] = false;
						mTotalUploadFiles++;

						DBG.DEBUG_INFO(String.Format("AddToTotalFiles - Changed - {0}", message.Path));
					} else if (message.Type == Message.MessageTypes.Create) {
						mNewFilesPublished = true;
						mFilesPublishedList[message.Path] = false;
						mTotalUploadFiles++;

						DBG.DEBUG_INFO(String.Format("AddToTotalFiles - Created - {0}", message.Path));
					} else if (message.Type == Message.MessageTypes.Rename) {
						mNewFilesPublished = true;
						mFilesPublishedList[message.Path] = false;
						mTotalUploadFiles++;

						DBG.DEBUG_INFO(String.Format("AddToTotalFiles - Renamed - {0}", message.Path));
					}
				} else {
					// An upload path that is already in progress is still marked and counted
					// again. The count goes by the path's prefix rather than by the branch taken.
					DBG.DEBUG_INFO(String.Format("AddToTotalFiles - Handle Dragged Files - {0} - {1}", message.Type.ToString(), message.Path));

					mFilesPublishedList[message.Path] = false;
					IncrementUploadOrDownloadBasedOffPath(message.Path);

					if (message.Type == Message.MessageTypes.Create) {
						mNewFilesPublished = true;
					}
				}

				if (message.Type == Message.MessageTypes.Create) {
        
					// Every upload Create message is announced to listeners, whether or not it was
					// counted above.
					DoNotifyFileUpload(message);
				}
			}
		}

		public override bool IsFileScheduledForUpload(Message message) {
			bool isScheduled = false;

			// A path is scheduled only while its mark is false. Unseen paths and finished uploads
			// both return false.
			if (mFilesPublishedList[message.Path] != null && (bool)mFilesPublishedList[message.Path] == false) {
				isScheduled = true;
			}

			return isScheduled;
		}

		public override void ClearScheduledFileForUpload(Message message) {
			// Only an in-progress mark is removed. A finished mark stays, so AddToTotalFiles still
			// treats the path as published.
			if (mFilesPublishedList[message.Path] != null && (bool)mFilesPublishedList[message.Path] == false) {
				mFilesPublishedList.Remove(message.Path);
			}
		}

		/// <summary>
		/// Used internally to track the file names of the files currently backing up.  This is to provide indication
		/// of progress of the backup and give feedback for the user.
		/// </summary>
		/// <param name="messages"></param>
		/// <param name="checkMessages"></param>
		public override void AddToTotalFiles(Array messages, bool checkMessages) {

			// Only arrays typed as Message[] are counted. With checkMessages false, every message
			// is marked and counted with no state check.
			if (messages != null &&
				messages is Message[] &&
				messages.Length > 0) {

				foreach (Message message in messages) {
					if (checkMessages) {
						if (mFilesPublishedList[message.Path] == null || 
							(bool)mFilesPublishedList[message.Path]) {
							
							// if it's not in the hash or the value is true, we can publish it
							if (message.Type == Message.MessageTypes.Change) {
								mFilesPublishedList[message.Path] = false;
								IncrementUploadOrDownloadBasedOffPath(message.Path);
							} else if (message.Type == Message.MessageTypes.Create) {
								if (mFilesPublishedList[message.Path] == null || 
									(bool)mFilesPublishedList[message.Path]) {
									mNewFilesPublished = true;
									mFilesPublishedList[message.Path] = false;
									IncrementUploadOrDownloadBasedOffPath(message.Path);
								}
							} else if (message.Type == Message.MessageTypes.Rename) {
								if (mFilesPublishedList[message.Path] == null || 
									(bool)mFilesPublishedList[message.Path]) {
									mNewFilesPublished = true;
									mFilesPublishedList[message.Path] = false;
									IncrementUploadOrDownloadBasedOffPath(message.Path);
								}
							}
						}
					} else {
						mFilesPublishedList[message.Path] = false;
						IncrementUploadOrDownloadBasedOffPath(message.Path);

						if (message.Type == Message.MessageTypes.Create) {
							mNewFilesPublished = true;
						}
					}
				}
			}
		}

		private void IncrementUploadOrDownloadBasedOffPath(string path) {

			// Message paths starting with this download prefix count as downloads, and all other
			// paths count as uploads.
			if (path.StartsWith("autoshare://gartelix/")) {
				mTotalDownloadFiles++;
			} else {
				mTotalUploadFiles++;
			}
		}

		/// <summary>
		/// Tells whether new files were published since the last use of ClearProcessedFileInfo().
		/// </summary>
		/// <returns>True if some sort of tracking mechanism has handled files since the last use of ClearProcessedFileInfo().</returns>
		public override bool HasNewFiles() {
			return mNewFilesPublished;
		}
		#endregion

		/// <summary>
		/// Both http and https paths count as downloads. A null path makes StartsWith throw, which
		/// is caught, so the result is false.
		/// </summary>
		public override bool IsDownloadFile (string path) {
			bool isDownload = false;

			try {
				if (path.StartsWith ("http")) {
					isDownload = true;
				}
			} catch { }
			return isDownload;
		}

		public override UInt64 GetAvailableSpace() {
			// On any failure, 1 byte is reported instead of an exception.
			UInt64 availableBytes = 1;

			try {
				if (mStore == null) {
					Connect();
				}

				availableBytes = mStore.GetAvailableSpace();
			} catch (Exception) {
				availableBytes = 1;
			}

			return availableBytes;
		}

		/// <summary>
		/// Query this delegate to determine if it is ready to backup files
		/// Provides a chance for the delegate to recognize network problems and
		/// disable processing to avoid performance penalties
		/// </summary>
		/// <param name="connectIfNecessary">Whether to try to connect to the provider if not already connected</param>
		/// <returns>true If this delegate is ready to back up files, false otherwise</returns>
		public override bool ReadyToProcess(bool connectIfNecessary) {

			// When offline, the base readiness check is not run.
			bool ready = ConfigManager.Instance.IsOnline();

			if (ready) {
				ready = base.ReadyToProcess(connectIfNecessary);
			}

			return ready;
		}

		/// <summary>
		/// Same mapping as CreateRevisionedFilesFolders, but from the Files root to the Trash root.
		/// </summary>
		protected string CreateTrashedFilesFolders(string folderPath) {
			string oldFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Files]"), ConfigManager.Instance.PrimaryEmail);
			string newFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Trash]"), ConfigManager.Instance.PrimaryEmail);

			folderPath = folderPath.Replace(oldFolderPath, newFolderPath);

			if (!Directory.Exists(folderPath)) {
				Directory.CreateDirectory(folderPath);
			}

			return folderPath;
		}

		/// <summary>
		/// The result does not depend on gDocID, so every document shares one trash folder per
		/// account.
		/// </summary>
		private string GetTrashFolderPath(string gDocID) {
			return string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataTrash]"), ConfigManager.Instance.PrimaryEmail);
		}

		/// <summary>
		/// backup the original file to the trash folder
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		public override bool MoveToTrashFolder(Message msg) {

			bool result = true;

			string filePath = msg.LocalPath;
			string gDocID = msg.GDocID;

			DocumentEntry matchedDocumentEntry = null;

			if (mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(gDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFileEntries[gDocID];

				DBG.INFO("GoogleDocsProvider::MoveToTrashFolder() - " + filePath);

				// The delete sends the entry's ETag. When the server refuses, nothing local is
				// touched and the method still returns true.
				if (GoogleDocsServiceManager.Instance.DeleteDocument(matchedDocumentEntry.DocID, new System.Uri(matchedDocumentEntry.SelfUri.Content), matchedDocumentEntry.Etag)) {
					string trashFolder = GetTrashFolderPath(matchedDocumentEntry.DocID);
					string fileExt = Path.GetExtension(filePath);

					FileInfo fi = new FileInfo(filePath);
					string fileName = matchedDocumentEntry.DocID + fileExt;
					string dstPath = Path.Combine(trashFolder, fileName);

					if (fi.Exists) {
						bool canOpenFile = true;

						try {
							FileStream fs_test = File.OpenRead(filePath);
							fs_test.Close();
						} catch (Exception) {
							canOpenFile = false;
						}

						// A file that cannot be opened for reading is first duplicated with
						// MakeACopy, and the duplicate is what goes to the trash.
						if (!canOpenFile) {
							// file is not readable try to make a copy
							// and move the copy to trash
							try {
								filePath = this.MakeACopy(filePath);
							} catch (Exception ex) {
								DBG.WARNING("GoogleDocsProvider::MoveToTrashFolder() - Cannot open file to move, retry later " + ex.Message + filePath);

								GoogleDocsServiceManager.Instance.NotifyServerError("RemoteFileDelete", GoogleDocsServiceManager.GDataAPICallType.DeleteFile, ex);
								return false;
							}
						}

					  	CopyLocalFile(filePath, dstPath, true);

						FileTrashPath flp = new FileTrashPath();
						flp.Value = dstPath;
						matchedDocumentEntry.ExtensionElements.Add(flp);

						// The entry, now carrying its trash path, is written to a temporary file
						// and then copied over or moved to <id>.memeodel, the same pattern as the
						// revision XML.
						string finalDstPath = Path.Combine(trashFolder, matchedDocumentEntry.DocID + ".memeodel");
						string tempFileName = Path.GetTempFileName();
						FileStream fs = new FileStream(tempFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
						matchedDocumentEntry.SaveToXml(fs);
						fs.Close();

						if (File.Exists(tempFileName)) {
							if (File.Exists(finalDstPath)) {
								File.Copy(tempFileName, finalDstPath, true);
							} else {
								File.Move(tempFileName, finalDstPath);
							}
						}

						if (File.Exists(tempFileName)) {
							File.Delete(tempFileName);
						}
					}

					DoDeleteLocalFile(matchedDocumentEntry.DocID);
					DeleteLocalFile(msg.Path);
				}
			} else if (mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(gDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFolderEntries[gDocID];

				DBG.INFO("GoogleDocsProvider - MoveToTrashFolder - RemoveFolder - " + msg.Name);

				// Folders are deleted by name and id. On success, only the folder marker is
				// renamed.
				if (GoogleDocsServiceManager.Instance.DeleteDirectory(msg.Name, msg.GDocID)) {
					DBG.INFO("Folder " + msg.Name + " Removed Successfully from server.");

					DoDeleteLocalFolder(msg.GDocID);
				}
			}
			
				
			return result;
		}

		/// <summary>
		/// Not used within Google Docs
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="isOriginalPath"></param>
		/// <returns></returns>
		public override bool RestoreFromTrashFolder(string filePath, bool isOriginalPath) {
			bool result = false;

			return result;
		}

		/// <summary>
		/// Not used within Google Docs
		/// </summary>
		/// <param name="revisionedFilePath"></param>
		/// <returns></returns>
		public override bool RestoreFromRevisionFolder(string revisionedFilePath) {
			bool result = false;

			return result;
		}

		/// <summary>
		/// since the local copies are not linked,
		/// we need to go through the trash folder and cleanly the files which have no
		/// corresponding trash link on the server
		/// </summary>
		public override void PerformTrashCleanup() {

			// Deletes every file in the account trash folder. The first failure stops the loop and
			// is logged with its stack trace.
			try {
				string gTrashFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataTrash]"), ConfigManager.Instance.PrimaryEmail);

				string filter = "*.*";

				string[] fileItems = Directory.GetFiles(gTrashFolder, filter);

				foreach (string fileItem in fileItems) {
					File.Delete(fileItem);
				}
			} catch (Exception ex) {
				DBG.ERROR("PerformTrashItemCleanup - " + ex.StackTrace);
			}
		}


		public override void PerformTrashItemCleanup(string GDocID, bool isOriginalPath) {

			try {
				string gTrashFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataTrash]"), ConfigManager.Instance.PrimaryEmail);

				// The pattern <id>.* matches both the saved copy and its .memeodel record; for
				// example, abc.* matches abc.docx and abc.memeodel.
				string filter = GDocID + ".*";

				string[] fileItems = Directory.GetFiles(gTrashFolder, filter);

				foreach (string fileItem in fileItems) {
					File.Delete(fileItem);
				}
			} catch (Exception ex) {
				DBG.ERROR("PerformTrashItemCleanup - " + ex.StackTrace);
			}
		}

		private void EmptyTrashedFilesFolder() {

		}		

		/// <summary>
		/// Moves a cached document on the server. MetaData "1" moves it out of the folder named by
		/// GParentDocID, and any other value moves it into that folder. On success, the placeholder
		/// is deleted, the entry gets its closet path and replaces the cached one, and the cache is
		/// saved. No list-change notification is sent.
		/// </summary>
		public override void PerformFileMove(Message msg) {

			string toDocID = msg.GDocID;
			string fromDocID = msg.GParentDocID;
			bool isOriginalLocation = (msg.MetaData == "1");

			DocumentEntry matchedDocumentEntry = null;

			if (!string.IsNullOrEmpty(toDocID) &&
				mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(toDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFileEntries[toDocID];
			}

			if (matchedDocumentEntry != null) {
				DocumentEntry movedDoc;

				if (isOriginalLocation) {
					movedDoc = GoogleDocsServiceManager.Instance.MovingAResourceOutOfAFolder(false, toDocID, fromDocID, matchedDocumentEntry.Id, matchedDocumentEntry.Type, matchedDocumentEntry.SelfUri.Content, string.Empty, string.Empty);
				} else {
					movedDoc = GoogleDocsServiceManager.Instance.MovingAResourceIntoAnotherFolder(false, toDocID, fromDocID, matchedDocumentEntry.Id, matchedDocumentEntry.Type, matchedDocumentEntry.SelfUri.Content, string.Empty, string.Empty);
				}

				if (movedDoc != null) {
					if (movedDoc != null) {
						DeleteLocalFile(msg.Path);
					}

					string toClosetFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Closet]"), ConfigManager.Instance.PrimaryEmail, movedDoc.DocID);
					string toClosetFilePath = Path.Combine(toClosetFolderPath, movedDoc.Title.Text);

					// persist the path of file in the cloud
					FileLocalPath flp = new FileLocalPath();
					flp.Value = toClosetFilePath;
					movedDoc.ExtensionElements.Add(flp);

					if (!mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(movedDoc.DocID)) {

						mGoogleDocsFeedPoll.mExistingFileEntries.Add(movedDoc.DocID, movedDoc);

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(movedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(movedDoc);
					} else {
						mGoogleDocsFeedPoll.mExistingFileEntries[movedDoc.DocID] = movedDoc;

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(movedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(movedDoc);
					}
				}
			}
		}


		public override bool OnlineNow() {

			// Try the get document list to see if we are online
			return GoogleDocsServiceManager.Instance.IsOnline();
		}

		/// <summary>
		/// Folder counterpart of PerformFileMove. On success, it also sets the folder's map path to
		/// the mapped path of GParentDocID (or the upload root) plus the folder's title, and saves
		/// the entry with that path.
		/// </summary>
		public override void PerformFolderMove(Message msg) {

			string toDocID = msg.GDocID;
			string fromDocID = msg.GParentDocID;
			bool isOriginalLocation = msg.MetaData == "1";

			DocumentEntry matchedDocumentEntry = null;

			if (!string.IsNullOrEmpty(toDocID) &&
				mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(toDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFolderEntries[toDocID];
			}

			if (matchedDocumentEntry != null) {
				DocumentEntry movedDoc;

				if (isOriginalLocation) {
					movedDoc = GoogleDocsServiceManager.Instance.MovingAResourceOutOfAFolder(true, toDocID, fromDocID, matchedDocumentEntry.Id, matchedDocumentEntry.Type, matchedDocumentEntry.SelfUri.Content, matchedDocumentEntry.Title.Text, string.Empty);
				} else {
					movedDoc = GoogleDocsServiceManager.Instance.MovingAResourceIntoAnotherFolder(true, toDocID, fromDocID, matchedDocumentEntry.Id, matchedDocumentEntry.Type, matchedDocumentEntry.SelfUri.Content, matchedDocumentEntry.Title.Text, string.Empty);
				}

				if (movedDoc != null) {

					string defaultGoogleDriveFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

					if (movedDoc != null) {
						DeleteLocalFile(msg.Path);
					}

					string toFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
					// The local record path is built from the cached entry's id, which is also the
					// key rewritten in the folder map.
					string toFilePath = Path.Combine(toFolderPath, matchedDocumentEntry.DocID);

					// persist the path of file in the cloud
					FileLocalPath flp = new FileLocalPath();
					flp.Value = toFilePath;
					movedDoc.ExtensionElements.Add(flp);

					String tempDirectoryPath = String.Empty;

					if (!string.IsNullOrEmpty(fromDocID)) {
						tempDirectoryPath = mGoogleDocsFeedPoll.mAllFolderLocalMap[fromDocID];
					} else {
						tempDirectoryPath = defaultGoogleDriveFolderPath;
					}
					tempDirectoryPath = Path.Combine(tempDirectoryPath, matchedDocumentEntry.Title.Text);
					mGoogleDocsFeedPoll.mAllFolderLocalMap[matchedDocumentEntry.DocID] = tempDirectoryPath.ToLower();

					if (!mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(movedDoc.DocID)) {

						mGoogleDocsFeedPoll.mExistingFolderEntries.Add(movedDoc.DocID, movedDoc);

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(movedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(movedDoc, tempDirectoryPath);
					} else {
						mGoogleDocsFeedPoll.mExistingFolderEntries[movedDoc.DocID] = movedDoc;

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(movedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(movedDoc, tempDirectoryPath);
					}
				}
			}
		}

		/// <summary>
		/// Renames a cached document on the server. On success, it deletes the placeholder,
		/// replaces and saves the cached entry, and moves the local copy from its old path to the
		/// closet path under the new title when that path stays inside the closet folder.
		/// </summary>
		public override void PerformFileRename (Message msg) {
			string gDocID = msg.GDocID;
			string newName = msg.Name;

			DocumentEntry matchedDocumentEntry = null;

			if (!string.IsNullOrEmpty(gDocID) &&
				mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(gDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFileEntries[gDocID];
			}

			if (matchedDocumentEntry != null) {
				// The old local path is read before the cached entry is replaced, because the
				// renamed entry carries the new location.
				string fromFilePath = matchedDocumentEntry.LocalPath;

				DocumentEntry renamedDoc = GoogleDocsServiceManager.Instance.RenameDocument(gDocID, matchedDocumentEntry.SelfUri.Content, newName);

				if (renamedDoc != null) {
					if (matchedDocumentEntry != null) {
						DeleteLocalFile(msg.Path);
					}

					string toClosetFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Closet]"), ConfigManager.Instance.PrimaryEmail, renamedDoc.DocID);
					string toClosetFilePath = Path.Combine(toClosetFolderPath, renamedDoc.Title.Text);

					// persist the path of file in the cloud
					FileLocalPath flp = new FileLocalPath();
					flp.Value = toClosetFilePath;
					renamedDoc.ExtensionElements.Add(flp);

					if (!mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(renamedDoc.DocID)) {

						mGoogleDocsFeedPoll.mExistingFileEntries.Add(renamedDoc.DocID, renamedDoc);

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(renamedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(renamedDoc);
					} else {
						mGoogleDocsFeedPoll.mExistingFileEntries[renamedDoc.DocID] = renamedDoc;

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(renamedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(renamedDoc);
					}

					if (File.Exists(fromFilePath) && IsPathInsideFolder(toClosetFolderPath, toClosetFilePath)) {
						MoveLocalFile(fromFilePath, toClosetFilePath);
					}
				}
			}
		}

		/// <summary>
		/// Flips the hidden state: the server is asked for the opposite of the cached flag. On
		/// success, the steps match PerformFileRename, plus an ItemAdded or ItemChanged
		/// notification.
		/// </summary>
		public override void PerformHideFile(Message msg) {
			string gDocID = msg.GDocID;
			string newName = msg.Name;

			DocumentEntry matchedDocumentEntry = null;

			if (!string.IsNullOrEmpty(gDocID) &&
				mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(gDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFileEntries[gDocID];
			}

			if (matchedDocumentEntry != null) {
				string fromFilePath = matchedDocumentEntry.LocalPath;

				DocumentEntry hiddenDoc = GoogleDocsServiceManager.Instance.SetHidden(gDocID, matchedDocumentEntry.ResourceId, matchedDocumentEntry.SelfUri.Content, !matchedDocumentEntry.IsHidden);

				if (hiddenDoc != null) {
					if (matchedDocumentEntry != null) {
						DeleteLocalFile(msg.Path);
					}

					string toClosetFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Closet]"), ConfigManager.Instance.PrimaryEmail, hiddenDoc.DocID);
					string toClosetFilePath = Path.Combine(toClosetFolderPath, hiddenDoc.Title.Text);

					// persist the path of file in the cloud
					FileLocalPath flp = new FileLocalPath();
					flp.Value = toClosetFilePath;
					hiddenDoc.ExtensionElements.Add(flp);

					if (!mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(hiddenDoc.DocID)) {

						mGoogleDocsFeedPoll.mExistingFileEntries.Add(hiddenDoc.DocID, hiddenDoc);

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(hiddenDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(hiddenDoc);

						mGoogleDocsFeedPoll.NotifyDocumentEntry(ListChangedType.ItemAdded, hiddenDoc);
					} else {
						mGoogleDocsFeedPoll.mExistingFileEntries[hiddenDoc.DocID] = hiddenDoc;

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(hiddenDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(hiddenDoc);

						mGoogleDocsFeedPoll.NotifyDocumentEntry(ListChangedType.ItemChanged, hiddenDoc);
					}

					if (File.Exists(fromFilePath) && IsPathInsideFolder(toClosetFolderPath, toClosetFilePath)) {
						MoveLocalFile(fromFilePath, toClosetFilePath);
					}
				}
			}
		}

		/// <summary>
		/// Flips the starred state in the same way as PerformHideFile. The cache is refreshed, but
		/// no local file is moved and no list-change notification is sent.
		/// </summary>
		public override void PerformStarFile(Message msg) {
			string gDocID = msg.GDocID;
			string newName = msg.Name;

			DocumentEntry matchedDocumentEntry = null;

			if (!string.IsNullOrEmpty(gDocID) &&
				mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(gDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFileEntries[gDocID];
			}

			if (matchedDocumentEntry != null) {
				DocumentEntry starredDoc = GoogleDocsServiceManager.Instance.SetStarred(gDocID, matchedDocumentEntry.ResourceId, matchedDocumentEntry.SelfUri.Content, !matchedDocumentEntry.IsStarred);

				if (starredDoc != null) {
					if (matchedDocumentEntry != null) {
						DeleteLocalFile(msg.Path);
					}

					string toClosetFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Closet]"), ConfigManager.Instance.PrimaryEmail, starredDoc.DocID);
					string toClosetFilePath = Path.Combine(toClosetFolderPath, starredDoc.Title.Text);

					// persist the path of file in the cloud
					FileLocalPath flp = new FileLocalPath();
					flp.Value = toClosetFilePath;
					starredDoc.ExtensionElements.Add(flp);

					if (!mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(starredDoc.DocID)) {

						mGoogleDocsFeedPoll.mExistingFileEntries.Add(starredDoc.DocID, starredDoc);

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(starredDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(starredDoc);
					} else {
						mGoogleDocsFeedPoll.mExistingFileEntries[starredDoc.DocID] = starredDoc;

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(starredDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(starredDoc);
					}
				}
			}
		}

		/// <summary>
		/// Renames a cached folder. Its new map path is the mapped path of GParentDocID, or the
		/// upload root when that is empty, plus the new name. For example, c:\root\a with the name
		/// New gives c:\root\a\new.
		/// </summary>
		public override void PerformFolderRename(Message msg) {
			string gDocID = msg.GDocID;
			string toGDocID = msg.GParentDocID;
			string newName = msg.Name;
			DocumentEntry matchedDocumentEntry = null;

			if (!string.IsNullOrEmpty(gDocID) &&
				mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(gDocID)) {
				matchedDocumentEntry = mGoogleDocsFeedPoll.mExistingFolderEntries[gDocID];
			}

			if (matchedDocumentEntry != null) {
				DocumentEntry renamedDoc = GoogleDocsServiceManager.Instance.RenameDocument(gDocID, matchedDocumentEntry.SelfUri.Content, newName);

				if (renamedDoc != null) {
					string defaultGoogleDriveFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);

					if (matchedDocumentEntry != null) {
						DeleteLocalFile(msg.Path);
					}

					string toFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
					string toFilePath = Path.Combine(toFolderPath, matchedDocumentEntry.DocID);

					// persist the path of file in the cloud
					FileLocalPath flp = new FileLocalPath();
					flp.Value = toFilePath;
					renamedDoc.ExtensionElements.Add(flp);

					String tempDirectoryPath = String.Empty;

					if (!string.IsNullOrEmpty(toGDocID)) {
						tempDirectoryPath = mGoogleDocsFeedPoll.mAllFolderLocalMap[toGDocID];
					} else {
						tempDirectoryPath = defaultGoogleDriveFolderPath;
					}

					tempDirectoryPath = Path.Combine(tempDirectoryPath, newName);
					mGoogleDocsFeedPoll.mAllFolderLocalMap[matchedDocumentEntry.DocID] = tempDirectoryPath.ToLower();

					if (!mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(renamedDoc.DocID)) {

						mGoogleDocsFeedPoll.mExistingFolderEntries.Add(renamedDoc.DocID, renamedDoc);

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(renamedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(renamedDoc, tempDirectoryPath);
					} else {
						mGoogleDocsFeedPoll.mExistingFolderEntries[renamedDoc.DocID] = renamedDoc;

						mGoogleDocsFeedPoll.CreateOrUpdateDocumentEntryXML(renamedDoc);
						mGoogleDocsFeedPoll.SaveDocumentEntry(renamedDoc, tempDirectoryPath);
					}
				}
			}
		}

		/// <summary>
		/// FileInfo.Delete fails on read-only files, so the flag is cleared first. A missing file
		/// is left alone.
		/// </summary>
		private void DeleteLocalFile(string filePath) {
			FileInfo File = new System.IO.FileInfo(filePath);

			if (File.Exists) {
				if (File.IsReadOnly) {
					File.IsReadOnly = false;
				}

				File.Delete();
			}
		}

		/// <summary>
		/// The trailing separator stops a sibling with the same prefix from matching; for example,
		/// folder C:\a\b does not contain C:\a\bc\f. The comparison ignores case. Paths that
		/// GetFullPath rejects count as outside.
		/// </summary>
		private static bool IsPathInsideFolder(string folderPath, string filePath) {
			try {
				string baseFull = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(filePath);
				return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Read-only flags are cleared on both ends before File.Move, which throws when the
		/// destination already exists.
		/// </summary>
		private void MoveLocalFile(string srcFilePath, string dstFilePath) {
			FileInfo srcFile = new System.IO.FileInfo(srcFilePath);
			if (srcFile.Exists && srcFile.IsReadOnly) {
				srcFile.IsReadOnly = false;
			}

			FileInfo dstFile = new System.IO.FileInfo(dstFilePath);
			if (dstFile.Exists && dstFile.IsReadOnly) {
				dstFile.IsReadOnly = false;
			}

			File.Move(srcFilePath, dstFilePath);
		}

		/// <summary>
		/// Without the overwrite flag, File.Copy throws if the destination exists.
		/// DoLocalFileRevisionManagement moves the old copy away before calling this.
		/// </summary>
		private void CopyLocalFile(string srcFilePath, string dstFilePath) {
			FileInfo srcFile = new System.IO.FileInfo(srcFilePath);
			if (srcFile.Exists && srcFile.IsReadOnly) {
				srcFile.IsReadOnly = false;
			}

			FileInfo dstFile = new System.IO.FileInfo(dstFilePath);
			if (dstFile.Exists && dstFile.IsReadOnly) {
				dstFile.IsReadOnly = false;
			}

			File.Copy(srcFilePath, dstFilePath);
		}

		private void CopyLocalFile(string srcFilePath, string dstFilePath, bool overwrite) {
			FileInfo srcFile = new System.IO.FileInfo(srcFilePath);
			if (srcFile.Exists && srcFile.IsReadOnly) {
				srcFile.IsReadOnly = false;
			}

			FileInfo dstFile = new System.IO.FileInfo(dstFilePath);
			if (dstFile.Exists && dstFile.IsReadOnly) {
				dstFile.IsReadOnly = false;
			}

			File.Copy(srcFilePath, dstFilePath, overwrite);
		}

		/// <summary>
		/// Only the top directory's read-only attribute is cleared before the delete.
		/// </summary>
		private void DeleteLocalDirectory(string dirPath, bool recursive) {
			DirectoryInfo dir = new System.IO.DirectoryInfo(dirPath);

			if (dir.Exists) {
				if ((dir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
					dir.Attributes &= ~FileAttributes.ReadOnly;
				}

				dir.Delete(recursive);
			}
		}

		/// <summary>
		/// After moving the directory, every mapped folder path that starts with the source path,
		/// ignoring case, is rebased onto the destination; for example, with C:\a moved to C:\z,
		/// C:\a\b becomes C:\z\b. The keys are copied first so the table can be written while
		/// looping.
		/// </summary>
		private void MoveLocalDirectory(string srcDirPath, string dstDirPath) {
			DirectoryInfo dir = new System.IO.DirectoryInfo(srcDirPath);
			if (dir.Exists && (dir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
				dir.Attributes &= ~FileAttributes.ReadOnly;
			}

			Directory.Move(srcDirPath, dstDirPath);


			// update all child node's path
			string[] folder_keys = new string[mGoogleDataFolderList.Count];
			mGoogleDataFolderList.Keys.CopyTo(folder_keys, 0);

			string orgFolderPath, newFolderPath;

			foreach (string tempFolderKey in folder_keys) {
				orgFolderPath = (string)mGoogleDataFolderList[tempFolderKey];
				if (orgFolderPath.Length >= srcDirPath.Length
					&& string.Compare(srcDirPath, 0, orgFolderPath, 0, srcDirPath.Length, true) == 0) {
					newFolderPath = dstDirPath + orgFolderPath.Substring(srcDirPath.Length, orgFolderPath.Length - srcDirPath.Length);

					mGoogleDataFolderList[tempFolderKey] = newFolderPath;
				}
			}

		}

		/// <summary>
		/// Works only while an upload is in progress. An empty path falls back to the current
		/// upload's path. After the cancel request, up to eleven one-second waits are made for the
		/// cancellation to finish, and then the local file is deleted. It returns false only when
		/// that delete fails.
		/// </summary>
		public override bool CancelFileFromUpload(string filePath) {
			bool success = true;

			if (GoogleDocsServiceManager.Instance.UploadInProgress) {

				if (string.IsNullOrEmpty(filePath)) {
					filePath = GoogleDocsServiceManager.Instance.CurrentUploadFilePath;
				}

				GoogleDocsServiceManager.Instance.CancelUploadFile();

				int iRetryCount = 1;

				while (GoogleDocsServiceManager.Instance.CancelUploadAsyncProcess) {
					// wait until the upload has been cancelled
					Thread.Sleep(1000);

					//Limits the wait to about ten seconds.
					if (iRetryCount > 10)
						break;

					iRetryCount++;
				}

				try {
					if (!string.IsNullOrEmpty(filePath)) {

						DeleteLocalFile(filePath);
					}
				} catch (Exception ex) {
					success = false;
					DBG.ERROR("GoogleDocsProvider::CancelFileFromUpload - Error deleting cancelled file: " + ex.ToString());
				}
			}

			return success;
		}


		/// <summary>
		/// File entries are searched before folder entries, and null is returned when the id is in
		/// neither cache.
		/// </summary>
		public override DocumentEntry GetExistingDocumentEntry(string gDocID) {

			if (mGoogleDocsFeedPoll.mExistingFileEntries.ContainsKey(gDocID)) {
				return mGoogleDocsFeedPoll.mExistingFileEntries[gDocID];
			}

			if (mGoogleDocsFeedPoll.mExistingFolderEntries.ContainsKey(gDocID)) {
				return mGoogleDocsFeedPoll.mExistingFolderEntries[gDocID];
			}

			return null;
		}
		#endregion // Overidden methods
	}
}
