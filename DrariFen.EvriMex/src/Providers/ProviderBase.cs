/*
 * Provides the shared base for providers that other code reaches through remoting proxies. It
 * keeps the provider's info and settings, prepares a per-instance configuration directory, and
 * passes provider events on to subscribers. Derived providers raise events through the DoNotify
 * helpers, and each helper checks the disposed flag before it invokes its delegate field. The
 * expected sequence is construction, Init with a ProviderInfo, Config with a settings table (which
 * fixes the instance id and directory), then Start and Stop; after Dispose most members throw
 * ObjectDisposedException. Most operational members are virtual and return a neutral result
 * (false, true, null, zero, or nothing done), so a provider overrides only what it supports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Google.GData.Client;
using Google.Documents;
using Google.GData.Documents;
using Google.GData.Extensions;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.Utility;
using Message = DrariFen.EvriMex.MessageQueue.Message;


namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// Base implementation of the IProvider interface
    /// </summary>
	[PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
	public abstract class ProviderBase : MarshalByRefObject, IProvider, IDisposable
	{
        #region Members
        /// <summary>
        /// Set by Dispose(bool), whether Dispose or the finalizer calls it, and never cleared. Most
        /// members test it first and throw ObjectDisposedException, so a disposed provider cannot
        /// be reused.
        /// </summary>
        private bool IsDisposed = false;
        // use protected instead of private for derived classes to use it.
		protected ProviderInfo mProviderInfo;

		/// <summary>
		/// Holds the same table object that was passed to Config, not a copy, so GetConfig hands
		/// back that object. It stays null until Config runs, and GetOwnerName and GetShareName
		/// depend on it.
		/// </summary>
		protected Hashtable mConfig;
		/// <summary>
		/// Built in Config from the application data path, an "instances" segment and mInstanceID;
		/// it is null before Config.
		/// </summary>
		protected string mProviderConfigDir;
		/// <summary>
		/// Starts with the constructor default and is replaced by the InstanceID setting in Config;
		/// it becomes the last segment of mProviderConfigDir.
		/// </summary>
		protected string mInstanceID;
		/// <summary>
		/// Set only when the settings contain "usermachine"; otherwise it keeps its earlier value,
		/// which is null on a fresh instance.
		/// </summary>
		protected string mJobName;
        #endregion

		#region EventHandlers
        /// <summary>
        /// define EventHandlers
        /// </summary>
        private ProviderEventHandler mNotifyHandler;
        /// <summary>
        /// Each delegate field backs one event declared below. The event's add and remove accessors
        /// combine into and remove from the field, and the matching DoNotify helper invokes it; a
        /// null field means nobody is subscribed.
        /// </summary>
        private FoldersRetrievedNotifyHandler mFoldersRetrievedHandler;
        private FileRenameNotifyHandler mFileRenamedHandler;
        private FileDeleteNotifyHandler mFileDeletedHandler;
        private FileRevisionedNotifyHandler mFileRevisionedHandler;
        private FileConflictNotifyHandler mFileConflictedHandler;
        private FileMovedNotifyHandler mFileMovedHandler;
        private FolderRenameNotifyHandler mFolderRenameHandler;
        private FolderDeleteNotifyHandler mFolderDeleteHandler;
        private IgnorePathNotifyHandler mPathIgnoredHandler;
        private ServerInterruptionsNotifyHandler mServerInterruptionsHandler;
        private ProviderEventHandler mServerPollingStartHandler;
        private ProviderEventHandler mServerPollingCompleteHandler;
        private NewDocumentsNotifyHandler mNewDocumentsNotifyHandler;
        private NewFolderMapNotifyHandler mNewFolderMapNotifyHandler;
        private RefreshGDriveNotifyHandler mRefreshGDriveNotifyHandler;
        private GDriveUploadNotifyHandler mGDriveUploadHandler;
        /// <summary>
        /// Backs the reconcile event, which is separate from the new-documents event above it, so
        /// subscribers to one are not called for the other.
        /// </summary>
        private NewDocumentsReconcileHandler mReconcileArrivedDocumentsHandler;
        private NotifyManualFileDownload mNotifyManualFileDownloadHandler;
        private FileUploadNotifyHandler mNotifyFileUploadHandler;
        /// <summary>
        /// The only handler whose invocation is wrapped in try/catch; see
        /// DoNotifyAclEntriesRetrieved.
        /// </summary>
        private AclEntriesRetrievedNotifyHandler mNotifyAclEntriesRetrievedHandler;

        /// <summary>
        /// Raised when a event occurs
        /// </summary>
        public event ProviderEventHandler                           Notify                      { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mNotifyHandler                    += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mNotifyHandler                    -= value; } }
        /// <summary>
        /// Like Notify, each event uses explicit accessors marked Synchronized, which lock on this
        /// instance for the duration of add or remove. Two threads subscribing at once therefore
        /// cannot both read the old delegate and overwrite each other's combined result.
        /// </summary>
        public event FoldersRetrievedNotifyHandler                  NotifyFoldersRetrieved      { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFoldersRetrievedHandler           += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFoldersRetrievedHandler           -= value; } }
        public event FileRenameNotifyHandler                        NotifyFileRenamed           { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFileRenamedHandler     += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFileRenamedHandler     -= value; } }
        public event FileDeleteNotifyHandler                        NotifyFileDeleted           { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFileDeletedHandler     += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFileDeletedHandler     -= value; } }
        public event FileRevisionedNotifyHandler                    NotifyFileRevisioned        { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFileRevisionedHandler           += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFileRevisionedHandler           -= value; } }
        public event FileConflictNotifyHandler                      NotifyFileConflicted        { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFileConflictedHandler     += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFileConflictedHandler     -= value; } }
        public event FileMovedNotifyHandler                         NotifyFileMoved             { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFileMovedHandler                   += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFileMovedHandler                   -= value; } }
        public event FolderRenameNotifyHandler                      NotifyFolderRenamed         { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFolderRenameHandler   += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFolderRenameHandler   -= value; } }
        public event FolderDeleteNotifyHandler                      NotifyFolderDeleted         { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mFolderDeleteHandler   += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mFolderDeleteHandler   -= value; } }
        public event IgnorePathNotifyHandler                        NotifyPathIgnored           { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mPathIgnoredHandler      += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mPathIgnoredHandler      -= value; } }
        public event ServerInterruptionsNotifyHandler               NotifyServerInterruptions   { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mServerInterruptionsHandler       += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mServerInterruptionsHandler       -= value; } }
        public event ProviderEventHandler                           NotifyServerPollingStart    { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mServerPollingStartHandler          += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mServerPollingStartHandler          -= value; } }
        public event ProviderEventHandler                           NotifyServerPollingComplete { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mServerPollingCompleteHandler         += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mServerPollingCompleteHandler         -= value; } }
        /// <summary>
        /// Raised by DoNotifyNewDocumentsArrieved; the misspelled event and helper names are part
        /// of the public surface and must stay paired.
        /// </summary>
        public event NewDocumentsNotifyHandler                      NotifyNewDocumentsArrieved  { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mNewDocumentsNotifyHandler  += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mNewDocumentsNotifyHandler  -= value; } }
        public event NewFolderMapNotifyHandler                      NotifyNewFolderMapArrived   { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mNewFolderMapNotifyHandler   += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mNewFolderMapNotifyHandler   -= value; } }
        public event RefreshGDriveNotifyHandler                     NotifyRefreshGDrive         { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mRefreshGDriveNotifyHandler          += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mRefreshGDriveNotifyHandler          -= value; } }
        public event GDriveUploadNotifyHandler                      NotifyGDriveUpload          { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mGDriveUploadHandler                              += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mGDriveUploadHandler                              -= value; } }
        /// <summary>
        /// Raised by DoNotifyReconcileArrievedDocuments with the same single data argument as the
        /// new-documents event.
        /// </summary>
        public event NewDocumentsReconcileHandler                   NotifyReconcileArrievedDocuments { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mReconcileArrivedDocumentsHandler += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mReconcileArrivedDocumentsHandler -= value; } }
        public event NotifyManualFileDownload                       NotifyManualFileDownloadRequested { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mNotifyManualFileDownloadHandler += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mNotifyManualFileDownloadHandler -= value; } }
        public event FileUploadNotifyHandler                        NotifyFileUpload            { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mNotifyFileUploadHandler += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mNotifyFileUploadHandler -= value; } }
        public event AclEntriesRetrievedNotifyHandler               NotifyAclEntriesRetrieved   { [MethodImplAttribute(MethodImplOptions.Synchronized)] add { mNotifyAclEntriesRetrievedHandler += value; } [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { mNotifyAclEntriesRetrievedHandler -= value; } }
        #endregion

        /// <summary>
        /// default constructor
        /// </summary>
        public ProviderBase()
        {
            // Default used until Config overwrites it from the InstanceID setting.
            mInstanceID = Guid.Empty.ToString();
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose removes the object from the
        /// finalization queue; it passes false to mark a finalizer-driven call.
        /// </summary>
        ~ProviderBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// The base keeps no window; providers that show UI override this.
        /// </summary>
        public virtual void SetParent(IWin32Window parent) { }

        /// <summary>
        /// The base neither downloads anything nor raises NotifyManualFileDownloadRequested, so
        /// callers get no callback from a provider that does not override it.
        /// </summary>
        public virtual void RequestManualFileDownload(string gDocId, Document.DocumentType docType, string newFilePath, bool isOpenAs, Guid msgID, bool showFileAfterDownloadCompleted)
        {

        }

        /// <summary>
        /// Reports success without removing anything, so callers see true from any provider that
        /// does not override it.
        /// </summary>
        public virtual bool CancelFileFromUpload(string filePath) { return true; }

        /// <summary>
        /// Non-virtual, so derived classes can hide it but not override it. It returns true and
        /// stores nothing, so GetSelectedFilesFromManifest never reflects files passed here.
        /// </summary>
        public bool AddSelectedFileToManifest(string filePath)
        {
            return true;
        }

        /// <summary>
        /// Creates a new empty list on every call, so a caller's changes to one result never show
        /// up in the next.
        /// </summary>
        public ArrayList GetSelectedFilesFromManifest()
        {
            return new ArrayList();
        }

        public virtual void DoNotifyFileCreatedOrChanged(Message msg) { }
	    /// <summary>
	    /// The base reports offline.
	    /// </summary>
	    public virtual bool OnlineNow() { return false ; }
        public virtual List<GDocsFolder> GetAllGDocsFolders()
        {
            // Checks for disposal, then returns null; callers must handle null from providers that
            // do not override this.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return null;
        }
        /// <summary>
        /// Same pattern as GetAllGDocsFolders: a disposed check, then null for any docId.
        /// </summary>
        public virtual GDocsFolder GetGDocFolderForDocId(string docId)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return null;
        }
        /// <summary>
        /// Same pattern: a disposed check, then a null table.
        /// </summary>
        public virtual Hashtable GetFolderDocuments()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return null;
        }
        private string GetProviderName()
        {
            // GetType resolves the runtime type, so this gives the concrete subclass's full name;
            // a subclass Foo in this namespace yields "DrariFen.EvriMex.Providers.Foo", not the
            // base class name.
            return (this.GetType().FullName);
        }
        #region receive
        /// <summary>
        /// Like the other helpers, it checks for disposal before the null test, so raising on a
        /// disposed provider throws even when nobody is subscribed. Exceptions from subscribers
        /// propagate to the caller of the helper.
        /// </summary>
        protected void DoNotifyServerInterruptions(bool bShow, string title, string message)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mServerInterruptionsHandler != null)
            {
                mServerInterruptionsHandler(this, bShow, title, message);
            }
        }

        protected void DoNotifyFileConflicted(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFileConflictedHandler != null)
            {
                mFileConflictedHandler(this, data);
            }
        }

        protected void DoNotifyFileMoved(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFileMovedHandler != null)
            {
                mFileMovedHandler(this, data);
            }
        }

        protected void DoNotifyManualFileDownload(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mNotifyManualFileDownloadHandler != null)
            {
                mNotifyManualFileDownloadHandler(this, data);
            }
        }

        protected void DoNotifyFileUpload(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mNotifyFileUploadHandler != null)
            {
                mNotifyFileUploadHandler(this, data);
            }
        }


        /// <summary>
        /// The boolean argument passed to subscribers is always false from this helper; the file
        /// list is passed through as given.
        /// </summary>
        protected void DoNotifyFileRevisioned(List<RevisionedFileInfo> files)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFileRevisionedHandler != null)
            {
                mFileRevisionedHandler(this, false, files);
            }
        }
        /// <summary>
        /// Also always passes false as the boolean argument; folders is passed through untyped.
        /// </summary>
        protected void DoNotifyFoldersRetrieved(object folders)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFoldersRetrievedHandler != null)
            {
                mFoldersRetrievedHandler(this, false, folders);
            }
        }

        /// <summary>
        /// Passes the new path separately from the data object, so subscribers get it without
        /// unpacking data.
        /// </summary>
        protected void DoNotifyFolderRenamed(string newPath, object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFolderRenameHandler != null)
            {
                mFolderRenameHandler(this, newPath, data);
            }
        }

        protected void DoNotifyFolderDeleted(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFolderDeleteHandler != null)
            {
                mFolderDeleteHandler(this, data);
            }
        }

        /// <summary>
        /// Unlike the other helpers, exceptions thrown by ACL subscribers are caught here, so the
        /// provider continues past a failing handler. The disposed check sits outside the try, so
        /// ObjectDisposedException still reaches the caller.
        /// </summary>
        protected void DoNotifyAclEntriesRetrieved(string gDocId, bool isFolder, bool readOnly, object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            try
            {
                if (mNotifyAclEntriesRetrievedHandler != null)
                {
                    mNotifyAclEntriesRetrievedHandler(this, gDocId, isFolder, readOnly, data);
                }
            }
            catch (Exception ex)
            {
                // Logs only the stack trace, not the exception message or type.
                DBG.ERROR("DoNotifyAclEntriesRetrieved - " + ex.StackTrace);
            }
        }

        protected void DoNotifyNewDocumentsArrieved(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mNewDocumentsNotifyHandler != null)
            {
                mNewDocumentsNotifyHandler(this, data);
            }
        }

        protected void DoNotifyReconcileArrievedDocuments(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mReconcileArrivedDocumentsHandler != null)
            {
                mReconcileArrivedDocumentsHandler(this, data);
            }
        }

        protected void DoNotifyFileRenamed(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFileRenamedHandler != null)
            {
                mFileRenamedHandler(this, data);
            }
        }

        protected void DoNotifyFileDeleted(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mFileDeletedHandler != null)
            {
                mFileDeletedHandler(this, data);
            }
        }

        protected void DoNotifyNewFolderMapArrived(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mNewFolderMapNotifyHandler != null)
            {
                mNewFolderMapNotifyHandler(this, data);
            }
        }

        protected void DoNotifyRefreshGDrive(object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mRefreshGDriveNotifyHandler != null)
            {
                mRefreshGDriveNotifyHandler(this, data);
            }
        }

        protected void DoNotifyGDriveUpload(bool bStart, object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mGDriveUploadHandler != null)
            {
                mGDriveUploadHandler(this, bStart, data);
            }
        }

        /// <summary>
        /// Public, unlike most helpers, so code outside the provider hierarchy can also raise
        /// NotifyPathIgnored; bAdd is passed through unchanged.
        /// </summary>
        public void DoNotifyPathIgnored(bool bAdd, object data)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mPathIgnoredHandler != null)
            {
                mPathIgnoredHandler(this, bAdd, data);
            }
        }


        /// <summary>
        /// General-purpose channel: any ProviderEventArgs goes to Notify subscribers, and every one
        /// of them sees every such event.
        /// </summary>
        protected void DoNotify( ProviderEventArgs args )
		{
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mNotifyHandler != null)
            {
                mNotifyHandler(this, args);
            }
        }

        /// <summary>
        /// Public and virtual, so an override can do extra work around raising; it must call the
        /// base to keep subscribers informed.
        /// </summary>
        public virtual void DoNotifyServerPollingStart(ProviderEventArgs args)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mServerPollingStartHandler != null)
            {
                mServerPollingStartHandler(this, args);
            }
        }

        /// <summary>
        /// Mirrors DoNotifyServerPollingStart for the completion event, with the same disposed
        /// check and the same null test.
        /// </summary>
        public virtual void DoNotifyServerPollingComplete(ProviderEventArgs args)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mServerPollingCompleteHandler != null)
            {
                mServerPollingCompleteHandler(this, args);
            }
        }
        #endregion

        /// <summary> 
        /// Obtain a lifetime service object to control the lifetime  
        /// policy for this instance. This object is used in the lifetime 
        /// service proxy... the LifetimeServices class. 
        /// </summary> 
        public override object InitializeLifetimeService()
        {
            // For a MarshalByRefObject, returning null as the lifetime service gives an infinite
            // remoting lease, so proxies to this provider are not dropped when a lease times out.
            // A disposed provider throws here instead.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return null;
        }

        /// <summary>
        /// Restores a file from manifolder trash folder to its original path or GDocs folder
        /// </summary>
        /// <param name="filePath">File name in manifolder trash folder. Can be actual file system path or GDoc path</param>
        /// <param name="isOriginalPath">Whether the path parameter is actual file system path or GDoc path. If it is GDoc path, it will be restored to the GDocs folder;
        /// If it is file system path, it will be restored to the original file path in local file system</param>
        public virtual bool RestoreFromTrashFolder(string filePath, bool isOriginalPath) { return false; }
        /// <summary>
        /// The base restores nothing and reports false.
        /// </summary>
        public virtual bool RestoreFromRevisionFolder(string revisionedFilePath) { return false; }
        /// <summary>
        /// Leaves the three ref lists as they were and returns false, so the caller keeps whatever
        /// the lists already held.
        /// </summary>
        public virtual bool GetAllFilesAndFoldersInManifest(ref List<FileInfoInManifest> fileList, ref List<FolderInfoInManifest> folderList, ref List<ACLInfoInManifest> aclList) { return false; }

        /// <summary>
        /// No-op in the base, as is the per-item cleanup below.
        /// </summary>
        public virtual void PerformTrashCleanup() { }
        public virtual void PerformTrashItemCleanup(string filePath, bool isOriginalPath) { }

        /// <summary>
        /// The base ignores every argument; this overload and the Message overload below are
        /// separate virtuals, so overriding one does not change the other.
        /// </summary>
        public virtual void PerformFileMove(string gDocId, string gDocFolderId, string previousPath, string newPath, string newETag, string fileName, bool isRootFolder) { }

        public virtual void PerformFileMove(Message msg)
        { 
        }

        public virtual void PerformFolderMove(Message msg)
        {

        }

        public virtual void PerformCreateFolder(Message msg)
        {

        }

        public virtual void PerformFileRename(Message msg)
        {

        }

        public virtual void PerformStarFile(Message msg)
        {

        }

        public virtual void PerformHideFile(Message msg)
        {

        }

        public virtual void PerformFolderRename(Message msg)
        {

        }

        /// <summary>
        /// False means nothing was moved to trash.
        /// </summary>
        public virtual bool MoveToTrashFolder(Message msg)
        {
            return false;
        }

        /// <summary>
        /// The base adds nothing from the entry; AddExistingFile below behaves the same way.
        /// </summary>
        public virtual void AddExistingFolder(DocumentEntry documentEntry)
        {

        }

        public virtual void AddExistingFile(DocumentEntry documentEntry)
        {

        }

        /// <summary>
        /// Initialize the Service Manager
        /// </summary>
        /// <param name="info"></param>
        public virtual void Init(ProviderInfo info)
        {
            // Init must come before GetInfo, which otherwise returns null.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            DBG.VERBOSE("In ProviderBase::Init");

            // Stores the reference as given; GetInfo later returns this same object.
            mProviderInfo = info;
        }

        /// <summary>
        /// Deinitialize the Service Manager
        /// </summary>
        public virtual void DeInit()
        {
        }

        /// <summary>
        /// Configure the Service Manager
        /// 
        /// Configuration is specific to service manager implementation.
        /// </summary>
        /// <param name="settings"></param>
        public virtual void Config(Hashtable settings)
        {
            // Config must run before any member that reads mConfig or the instance directory.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            DBG.VERBOSE("In ProviderBase::Config");

            mConfig = settings;

            // The settings must hold an InstanceID string, because it names the directory below; a
            // missing key makes the Hashtable indexer return null.
            mInstanceID = (string)mConfig["InstanceID"];

            // Note:
            // this getter is for the other provider which only has subscribers
            // otherwise we may get an exception here if the usermachine setting 
            // really wasn't configured in the provider type configuration ini
            if (mConfig.ContainsKey("usermachine"))
            {
                // Without the key, this assignment is skipped and mJobName keeps its earlier
                // value.
                mJobName = (string)mConfig["usermachine"];
            }

            // If AppDataPath("") returns P, this is P followed by \instances\, and with InstanceID
            // "abc" the combine below gives P\instances\abc.
            string appDataDir = ConfigManager.Instance.AppDataPath("") + "\\instances\\";

            mProviderConfigDir = Path.Combine(appDataDir, mInstanceID);

            // CreateDirectory also creates any missing parent folders, so the instances folder
            // need not exist beforehand.
            if (!Directory.Exists(mProviderConfigDir))
            {
                Directory.CreateDirectory(mProviderConfigDir);
            }

            // set the directory to be a system directory
            DirectoryInfo directoryInfo = new DirectoryInfo(mProviderConfigDir);
            // The OR keeps attributes already on the folder, such as Hidden, while adding System;
            // it is reapplied on every Config call.
            directoryInfo.Attributes |= FileAttributes.System;
        }

        /// <summary>
        /// Reports a successful connection without connecting; no disposed check is made.
        /// </summary>
        public virtual bool Connect()
        {
            return true;
        }

        /// <summary>
        /// Returns false whatever connectIfNecessary is, so callers treat the base provider as
        /// never ready.
        /// </summary>
        public virtual bool ReadyToProcess(bool connectIfNecessary)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            
            return false;
        }

        /// <summary>
        /// Starts nothing; derived providers override it to begin their work.
        /// </summary>
        public virtual void Start()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            DBG.VERBOSE("In ProviderBase::Start");
        }

        /// <summary>
        /// waitTime is not used in the base.
        /// </summary>
        public virtual void Stop(int waitTime)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            
            DBG.VERBOSE("In ProviderBase::Stop");
        }

        /// <summary>
        /// Returns the object stored by Init, or null if Init was not called.
        /// </summary>
        public virtual ProviderInfo GetInfo()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            
            DBG.VERBOSE("In ProviderBase::GetInfo");

            return mProviderInfo;
        }

        /// <summary>
        /// Returns the table stored by Config, or null before Config.
        /// </summary>
        public virtual Hashtable GetConfig()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            
            DBG.VERBOSE("In ProviderBase::GetConfig");

            return mConfig;
        }

        /// <summary>
        /// No image in the base; callers must handle a null stream.
        /// </summary>
        public virtual Stream GetImageStream()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            
            DBG.VERBOSE("In ProviderBase::GetImageStream");

            return null;
        }

        /// <summary>
        /// Same as GetImageStream for the gray image.
        /// </summary>
        public virtual Stream GetGrayImageStream()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            
            DBG.VERBOSE("In ProviderBase::GetGrayImageStream");

            return null;
        }

		/// <summary>
		/// The base never asks for maintenance.
		/// </summary>
		public virtual bool NeedsMaintenance()
		{
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return false;
		}

		/// <summary>
		/// Only the disposed check; no maintenance work is done.
		/// </summary>
		public virtual void DoMaintenance()
		{
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
		}

        /// <summary>
        /// Returns null with no disposed check.
        /// </summary>
        public virtual List<ChangeManagerEventArgs> VerifyLocalFiles()
        {
            return null;
        }
        /// <summary>
        /// The base stores no identifier file and reports false.
        /// </summary>
        public virtual bool StoreIdentifierFile(string jobId)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return false;
        }

		/// <summary>
		/// Store explorer metadata
		/// </summary>
		/// <param name="name"></param>
		/// <param name="rules"></param>
		/// <returns></returns>
		public virtual bool StoreMetaData( string name, Stream rules )
		{
			// Nothing is stored, and false reports that.
			return false;
		}

		/// <summary>
		/// Retrieve explorer metadata
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public virtual Stream GetMetaData( string name )
		{
			// Null stands for no metadata under any name.
			return null;
		}

        /// <summary>
        /// Only the disposed check; nothing is buffered in the base to flush.
        /// </summary>
        public virtual void Flush()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
        }

        /// <summary>
        /// The base keeps no password; both arguments are ignored.
        /// </summary>
        public virtual void ChangePassword(string oldPassword, string newPassword)
        {
        }
        /// <summary>
        /// The progress counters here and below all report zero in the base, and the
        /// AddToTotalFiles overloads do not change them.
        /// </summary>
        public virtual int GetTotalFiles()
        {
            return 0;
        }
        public virtual int GetProcessedFiles()
        {
            return 0;
        }
        public virtual int GetTotalUploadFiles()
        {
            return 0;
        }
        public virtual int GetTotalDownloadFiles()
        {
            return 0;
        }
        public virtual int GetProcessedUploadFiles()
        {
            return 0;
        }
        public virtual int GetProcessedDownloadFiles()
        {
            return 0;
        }
        /// <summary>
        /// No file is ever scheduled in the base, so the clear method below has nothing to remove.
        /// </summary>
        public virtual bool IsFileScheduledForUpload(Message message)
        {
            return false;
        }
        public virtual void ClearScheduledFileForUpload(Message message)
        {
        }
        public virtual void AddToTotalFiles(Message message)
        {
        }
        /// <summary>
        /// Both the array and checkInfo are ignored.
        /// </summary>
        public virtual void AddToTotalFiles(Array info, bool checkInfo)
        {
        }
        public virtual void ClearProcessedFileInfo()
        {
        }
        /// <summary>
        /// The base never reports new files.
        /// </summary>
        public virtual bool HasNewFiles()
        {
            return false;
        }
        /// <summary>
        /// Zero available space in the base.
        /// </summary>
        public virtual ulong GetAvailableSpace()
        {
            return 0;
        }
        /// <summary>
        /// No path counts as a download in the base.
        /// </summary>
        public virtual bool IsDownloadFile(string path)
        {
            return false;
        }


        /// <summary>
        /// Reports success without restoring anything; provider and msg are ignored.
        /// </summary>
        public virtual bool RestoreFileToManifest(IProvider provider, Message msg)
        {
            return true;
        }

        /// <summary>
        /// Depends on Config having set mConfig; a missing "ShareOwner" key gives null. No disposed
        /// check is made.
        /// </summary>
        public string GetOwnerName()
        {
            return (string)mConfig["ShareOwner"];
        }

        /// <summary>
        /// Same dependency on Config; a missing "ShareName" key gives null.
        /// </summary>
        public string GetShareName()
        {
            return (string)mConfig["ShareName"];
        }

        /// <summary>
        /// Non-virtual: it touches no folders and always returns ResultCode.IOError.
        /// </summary>
        public ResultCode RenameDirectory(string oldName, string newName)
        {
            return ResultCode.IOError;
        }

        /// <summary>
        /// Null means no poll messages in the base.
        /// </summary>
        public virtual ArrayList GetRSSPollMessages()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return null;
        }

        /// <summary>
        /// Null for every id after the disposed check.
        /// </summary>
        public virtual DocumentEntry GetExistingDocumentEntry(string gDocID)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            return null;
        }

        /// <summary>
        /// Public disposal: it marks the object disposed, then stops the finalizer from running
        /// later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Without this the finalizer would still run Dispose(false) on an object already
            // disposed.
            GC.SuppressFinalize(this);// Take yourself off the Finalization queue 
        }

        /// <summary>
        /// Overrides should release their own resources and then call this base so the flag gets
        /// set.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.IsDisposed)
            {
            }
            // Set whatever disposing is, so a repeated call just sets it again and throws nothing.
            IsDisposed = true;
        }
    }
}
