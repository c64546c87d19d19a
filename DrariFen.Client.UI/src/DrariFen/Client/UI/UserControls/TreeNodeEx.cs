/*
 * Plain data holders for a folder tree and its file operations: a tree node carrying a folder
 * path, an access list, a parent folder ID and drag/drop flags, plus records for folders to
 * create, files to upload and files or folders to move. Apart from DeleteFileSettings, each class
 * only stores what it is given. DeleteFileSettings holds state across one delete run. A multi-item
 * delete calls initMultiDelete first, then asks showDialog before each file, and calls
 * setYesToAllFor to stop further prompts for a file type.
 */
using System;
using System.Windows.Forms;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// A WinForms TreeNode with extra per-node data. New nodes allow both drag and drop and are not
    /// folders until IsFolder is set. FolderPath and ParentFolderID start empty and AccessList
    /// starts null; AccessList is typed object, so callers must cast it themselves.
    /// </summary>
    public class TreeNodeEx : TreeNode
    {
        private string _folderPath = string.Empty;
        private bool _canDrop = true;
        private bool _canDrag = true;
        private object _accessList = null;
        private bool _isFolder = false;
        private string _parentFolderID = string.Empty;

        public bool CanDrop
        {
            get { return _canDrop; }
            set { _canDrop = value; }
        }

        public bool CanDrag
        {
            get { return _canDrag; }
            set { _canDrag = value; }
        }

        public string FolderPath
        {
            get { return _folderPath; }
            set { _folderPath = value; }
        }

        public object AccessList
        {
            get { return _accessList; }
            set { _accessList = value; }
        }

        public bool IsFolder
        {
            get { return _isFolder; }
            set { _isFolder = value; }
        }

        public string ParentFolderID
        {
            get { return _parentFolderID; }
            set { _parentFolderID = value; }
        }

        public TreeNodeEx()
            : base()
        {
        }

        public TreeNodeEx(string text)
            : base(text)
        {
        }
    }

    /// <summary>
    /// Describes a folder to create. The parameterless constructor leaves FolderGuid as Guid.Empty
    /// and the strings empty rather than null.
    /// </summary>
    public class CreateFolderInfo
    {
        private Guid folderGuid = Guid.Empty;
        private String folderName = String.Empty;
        private String localPath = string.Empty;
        private String parentFolderID = string.Empty;

        public CreateFolderInfo()
        {
        }
        
        public CreateFolderInfo(Guid guid, String foldername, String localpath, String parentfolderid)
        {
            this.folderGuid = guid;
            this.folderName = foldername;
            this.localPath = localpath;
            this.parentFolderID = parentfolderid;
        }

        public Guid FolderGuid
        {
            get { return this.folderGuid; }
            set { this.folderGuid = value; }
        }

        public String FolderName
        {
            get { return this.folderName; }
            set { this.folderName = value; }
        }

        public String LocalPath
        {
            get { return this.localPath; }
            set { this.localPath = value; }
        }

        public String ParentFolderID
        {
            get { return this.parentFolderID; }
            set { this.parentFolderID = value; }
        }
    }

    public class UploadFileInfo
    {
        private Guid fileGuid = Guid.Empty;
        private String fileName = String.Empty;
        private String localPath = String.Empty;
        private String parentFolderID = String.Empty;
        private String uploadPath = String.Empty;
        private String uploadDir = String.Empty;
        private String fileDisplayName = String.Empty;
        private String fileExtension = String.Empty;
        private String gdocFolder = String.Empty;
        /// <summary>
        /// Stamped with local time when the object is built, not when any upload happens; neither
        /// constructor changes it, so callers wanting another time must set LastUpdateDateTime.
        /// </summary>
        private DateTime lastUpdateDateTime = DateTime.Now;
        private Guid parentFolderGuid = Guid.Empty;

        public UploadFileInfo()
        {
        }

        /// <summary>
        /// Sets eight of the eleven fields. GDocFolder, LastUpdateDateTime and ParentFolderGuid
        /// keep their initial values (empty string, construction time, Guid.Empty) until set
        /// through their properties.
        /// </summary>
        public UploadFileInfo(Guid guid, String filename, String displayName, String extension, String localpath, 
                              String parentfolderid, String uploadpath, String uploaddir)
        {
            this.fileGuid = guid;
            this.fileName = filename;
            this.fileDisplayName = displayName;
            this.fileExtension = extension;
            this.localPath = localpath;
            this.parentFolderID = parentfolderid;            
            this.uploadPath = uploadpath;
            this.uploadDir = uploaddir;
        }

        public Guid FileGuid
        {
            get { return this.fileGuid; }
            set { this.fileGuid = value; }
        }

        public String FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        public String LocalPath
        {
            get { return this.localPath; }
            set { this.localPath = value; }
        }

        public String ParentFolderID
        {
            get { return this.parentFolderID; }
            set { this.parentFolderID = value; }
        }

        public String UploadPath
        {
            get { return this.uploadPath; }
            set { this.uploadPath = value; }
        }

        public String UploadDir
        {
            get { return this.uploadDir; }
            set { this.uploadDir = value; }
        }

        public String FileDisplayName
        {
            get { return this.fileDisplayName; }
            set { this.fileDisplayName = value; }
        }

        public String FileExtension
        {
            get { return this.fileExtension; }
            set { this.fileExtension = value; }
        }

        public String GDocFolder
        {
            get { return this.gdocFolder; }
            set { this.gdocFolder = value; }
        }

        public DateTime LastUpdateDateTime
        {
            get { return this.lastUpdateDateTime; }
            set { this.lastUpdateDateTime = value; }
        }

        public Guid ParentFolderGuid
        {
            get { return this.parentFolderGuid; }
            set { this.parentFolderGuid = value; }
        }
    }

    /// <summary>
    /// A file dropped on a folder node: the document, the folder it goes to (with IsRootFolder, the
    /// folder it leaves, or empty) and whether it goes to the root.
    /// </summary>
    public class MoveFileInfo
    {
        public String GDocId { get; set; }
        public String GDocFolderID { get; set; }
        public bool IsRootFolder { get; set; }
    }

    /// <summary>
    /// A folder node dropped on another: the folder, its new parent (with IsRootFolder, its old
    /// one) and whether it goes to the root.
    /// </summary>
    public class MoveFolderInfo
    {
        public String FolderID { get; set; }
        public String ParentFolderID { get; set; }
        public bool IsRootFolder { get; set; }
    }

    /// <summary>
    /// Remembers, for one delete run, which file types should no longer prompt and whether the view
    /// needs a refresh afterwards. Outside a multi-delete every file prompts; inside one, a type
    /// keeps prompting until setYesToAllFor marks it.
    /// </summary>
    public class DeleteFileSettings {
        /// <summary>
        /// VisibleFile is the host's name for a file shown in the Trash view (TrashedFile).
        /// </summary>
        public enum FileType { FileNotDownloaded, FileOnline, SharedFile, TrashedFile, NormalFile, VisibleFile = TrashedFile };

        /// <summary>
        /// Keyed by each distinct FileType. VisibleFile has the same value as TrashedFile, so both
        /// names read and write one entry. reset fills all five keys, which keeps showDialog's
        /// indexer from throwing for any named member.
        /// </summary>
        System.Collections.Generic.Dictionary<FileType, Boolean> settings = new System.Collections.Generic.Dictionary<FileType, bool>();
        Boolean refreshRequired = false;
        Boolean multiDelete = false;

        public DeleteFileSettings() {
            reset();
        }

        /// <summary>
        /// Example: after initMultiDelete and setYesToAllFor(SharedFile), showDialog(SharedFile) is
        /// false while showDialog(NormalFile) stays true. After reset every call returns true
        /// again, because multiDelete is false.
        /// </summary>
        public Boolean showDialog(FileType fileType) {
            if(!multiDelete)
                return true;

            return !settings[fileType];
        }

        public void setYesToAllFor(FileType fileType) {
            settings[fileType] = true;
        }

        /// <summary>
        /// Only sets the flag; it is cleared only by reset, which initMultiDelete also calls.
        /// </summary>
        public void setRefreshRequired() {
            refreshRequired = true;
        }

        public Boolean isRefreshRequired() {
            return refreshRequired;
        }

        /// <summary>
        /// reset must run first: it clears multiDelete, so setting the flag before it would undo
        /// the multi-delete mode.
        /// </summary>
        public void initMultiDelete() {
            this.reset();
            multiDelete = true;
        }

        public Boolean isMultiDelete() {
            return multiDelete;
        }

        public void reset() {
            refreshRequired = false;
            multiDelete = false;

            settings[FileType.FileNotDownloaded] = false;
            settings[FileType.FileOnline] = false;
            settings[FileType.SharedFile] = false;
            settings[FileType.TrashedFile] = false;
            settings[FileType.NormalFile] = false;
        }
    }
}
