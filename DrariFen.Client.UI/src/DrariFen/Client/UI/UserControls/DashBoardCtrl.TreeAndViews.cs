/*
 * Keeps four dictionaries of items keyed by GDocId (documents, trash, upload queue, action items)
 * and two hashtables of folder nodes and folders keyed by folder id, and rebuilds the grid from
 * one of the dictionaries when a tree node is selected. Methods the host calls from other threads
 * first move onto the UI thread with Invoke (BeginInvoke for progress), update a dictionary, and
 * then add, repaint or drop the single affected row through ShowOrHideItemRow when that dictionary
 * is the one shown. Actions from the grid, menus and tree pass through am to item_OnActionRaised,
 * which handles some itself and forwards the rest to the host. Folder nodes hang under their first
 * known parent folder, else under one of two root nodes, and move when that parent arrives later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrariFen.Client.UI.Classes;
using DrariFen.Client.UI.CustomForms;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Interop;
using DrariFen.Utility;
using Google.Documents;
using DataGridColumn = SourceGrid.DataGridColumn;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// The dashboard's construction, its lists of items and folders, the folder tree, the views
    /// the tree and the search box choose, the actions it raises to its host, and what the host
    /// calls to keep it up to date.
    /// </summary>
    public partial class DashBoardCtrl : System.Windows.Forms.UserControl
    {
        #region Fields

        /// <summary>
        /// Every action the dashboard, its grid and its menus raise goes through here
        /// (item_OnActionRaised): the ones the dashboard does itself stop there, the others go on
        /// to the host through OnActionRaised.
        /// </summary>
        private RaiseAction am;

        /// <summary>Folder nodes (TreeNodeEx) by folder id; a missing id gives null.</summary>
        private Hashtable mTreeNodeList = new Hashtable();
        /// <summary>Folders (GDocsFolder) by folder id; a missing id gives null.</summary>
        private Hashtable mFolderIdList = new Hashtable();
        /// <summary>
        /// The documents, keyed by GDocId; storing an item under a known id replaces the earlier
        /// one, and AddActivityItem first drops the earlier row.
        /// </summary>
        private Dictionary<string, ActivityItem> mActivityItemList = new Dictionary<string, ActivityItem>();
        /// <summary>
        /// The trash, keyed by GDocId; its count is shown in the Trash node's text.
        /// </summary>
        private Dictionary<string, ActivityItem> mTrashedActivityItemList = new Dictionary<string, ActivityItem>();
        /// <summary>
        /// The upload queue, keyed by GDocId; its count is shown in the Upload Queue node's text.
        /// </summary>
        private Dictionary<string, ActivityItem> mOutBoxActivityItemList = new Dictionary<string, ActivityItem>();
        /// <summary>
        /// The action items (conflicts), keyed by GDocId; its count is shown in the Action Items
        /// node's text.
        /// </summary>
        private Dictionary<string, ActivityItem> mConflictedActivityItemList = new Dictionary<string, ActivityItem>();
        /// <summary>The list the grid shows now (one of the four above).</summary>
        private Dictionary<string, ActivityItem> mShownList;

        /// <summary>Folder id to the folder's path, as the host last set it.</summary>
        public Dictionary<string, string> latestFolderMap = new Dictionary<string, string>();

        /// <summary>
        /// The "Yes to All" state of a delete; DeleteFiles sets it up at the start of each delete
        /// and resets it at the end.
        /// </summary>
        private DeleteFileSettings mDeleteFileSettings = new DeleteFileSettings();
        private long mDragOverTicks = -1L;
        /// <summary>
        /// While false, mFolderView_AfterSelect ignores selection changes, so they do not change
        /// the grid.
        /// </summary>
        private bool mAfterSelectEnabled = true;
        private DateTime mLastSyncTime = DateTime.MinValue;
        /// <summary>
        /// The search box takes its suggestions from this collection, set in the constructor.
        /// </summary>
        private AutoCompleteStringCollection mAutoCompleteStringCollection = new AutoCompleteStringCollection();
        /// <summary>
        /// Resource ids of the online full-text search hits; ItemMatchesSearch tests each item's
        /// ResourceId against it.
        /// </summary>
        private List<string> LastOnlineSearchResult = new List<string>();
        /// <summary>
        /// Null until the first ShowItems, which sets it to the date column; SortByHeader changes
        /// it afterwards.
        /// </summary>
        private DataGridColumn mSortColumn;
        /// <summary>
        /// The direction for the first sort by date; SortByHeader flips it on a second click of the
        /// same column and sets Ascending for a new column.
        /// </summary>
        private ListSortDirection mSortDirection = ListSortDirection.Descending;

        private string txtSearchDefault = "Search...";
        private string txtSearchFileNameDefault = "Search file names...";
        private string txtSearchFullTextDefault = "Search contents...";

        /// <summary>
        /// Why a file was not added, by SkipFlags value (shown in the skipped files list).
        /// </summary>
        private static readonly string[] SkipReasons = new string[]
        {
            string.Empty,
            "File is too large to add to Google Docs",
            "Hidden, system or temporary file",
            "File is empty",
            "File type is not supported by Google Docs",
            "File not found",
            "Unknown error",
            "Path is too long",
            "Only PDF files can be added with this account"
        };

        #endregion

        #region Construction and host events

        /// <summary>
        /// The order matters: the grid's columns must exist before the sort controllers go onto
        /// their headers, and the fixed tree nodes must exist before All Files is looked up and
        /// selected, since Find(...)[0] throws when nothing is found. Afterwards a drop-zone
        /// setting other than exactly "True" (missing counts as "True") hides the drop zone.
        /// </summary>
        public DashBoardCtrl()
        {
            InitializeComponent();

            // Every action raised inside the dashboard is routed through am into
            // item_OnActionRaised.
            am = new RaiseAction(item_OnActionRaised);
            mSelectedNavigationFilter = new ActivityItemFilter();

            txtSearch.AutoCompleteCustomSource = mAutoCompleteStringCollection;
            txtSearch.AutoCompleteSource = AutoCompleteSource.CustomSource;
            txtSearch.AutoCompleteMode = AutoCompleteMode.Suggest;

            InitializeGridComponent();
            FixUpTreeView();
            CreateActivityItemColumns(FileViewTypes.DefaultView);
            // Only the columns present now, those of the default view, get a header controller
            // that sorts on click.
            foreach (DataGridColumn column in itemsGrid.Columns)
            {
                column.HeaderCell.AddController(new ColumnHeaderSortEvent(this));
            }
            // The grid calls back here when its list changes, so the item count label follows
            // additions and removals.
            itemsGrid.OnListChanged = new ActivityItemGrid.ListChangedDelegate(UpdateCountLabel);

            BuildFixedTreeNodes();
            ResetSearch();
            // Runs before the tree may have a window, so SelectTreeNode calls OnTreeNodeSelected
            // directly when the node is not already the recorded selection.
            SelectTreeNode((TreeNodeEx)mFolderView.Nodes.Find(NODE_NAME_ALL_FILES, true)[0]);

            // The drop zone as Preferences saved it.
            if (ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "ShowDragAndDropZone", bool.TrueString) != bool.TrueString)
                ApplyDragAndDropZone(false);
        }

        /// <summary>
        /// The host's handler of the actions the dashboard does not do itself.
        /// </summary>
        public event RaiseAction OnActionRaised
        {
            // Handlers go onto mRaiseAction, which only RaiseToHost calls; item_OnActionRaised is
            // not among them, so the host sees only what the dashboard passes on.
            add { mRaiseAction += value; }
            remove { mRaiseAction -= value; }
        }

        /// <summary>
        /// Raised when the server status at the bottom is double-clicked ("POLL-SERVER").
        /// </summary>
        public event StatusControlDoubleClickHandler OnStatusControlDoubleClicked
        {
            // Handlers go onto mStatusDoubleClickHandler, which
            // onlineStatusCtrl1_OnStatusControlDoubleClicked raises with the dashboard as sender.
            add { mStatusDoubleClickHandler += value; }
            remove { mStatusDoubleClickHandler -= value; }
        }

        public Dictionary<string, ActivityItem> ActivityItemList
        {
            // The live dictionary, not a copy; changes made through it skip the grid updates that
            // AddActivityItem and the other methods perform.
            get { return mActivityItemList; }
        }

        /// <summary>
        /// The delete confirmations' "Yes to All" choices, shared with the host while a selection
        /// is deleted.
        /// </summary>
        public DeleteFileSettings deleteFileSettings
        {
            // The same object DeleteFiles uses while it asks; it is reset when each delete ends.
            get { return mDeleteFileSettings; }
        }

        private void RaiseToHost(object sender, ActionTypes action, object data)
        {
            // The handler is copied first, so a handler removed between the check and the call
            // cannot make the call fail; with no handler the action is dropped.
            RaiseAction handler = mRaiseAction;
            if (handler != null)
                handler(sender, action, data);
        }

        /// <summary>
        /// Does the actions the host has no case for; every other action goes on to the host.
        /// </summary>
        private void item_OnActionRaised(object sender, ActionTypes action, object data)
        {
            // Null whenever the data is not an ActivityItem, such as a GDocsFolder, a row array or
            // a dictionary; each case checks for that.
            ActivityItem item = data as ActivityItem;
            switch (action)
            {
                // Clearing an action item only drops it from the action items list; the host is
                // not told.
                case ActionTypes.ClearThisItem:
                    if (item != null)
                        SetConflictResolved(item);
                    break;
                case ActionTypes.DeleteFiles:
                    // Data that is not an object array arrives as null, which DeleteFiles ignores.
                    DeleteFiles(data as object[]);
                    break;
                case ActionTypes.ShowShareWindow:
                    ShowShareWindow();
                    break;
                case ActionTypes.OpenLocalFileAsPDF:
                    // An online document is fetched as a PDF to its PDF copy and shown (the host's
                    // RequestManualDownloadAsPdf makes a new document of it); a file that has its own copy opens it.
                    if (item != null && item.IsOnline)
                        GoogleDocsMessageQueueManager.Instance.Generate_ManualFileDownload_Message(item.GDocId, item.FileName, Document.DocumentType.PDF, item.FileClosetPath, true, string.Empty, true);
                    else if (item != null)
                        ActivityItemHelpers.OpenLocalFile(itemsGrid, ParentForm, item, true, false);
                    // An item that is neither online nor null opens its local copy, with the
                    // missing-file message shown when the copy is not on disk.
                    break;
                case ActionTypes.OpenLocalFileAsOfficeDoc:
                // Both actions go to OpenAsOfficeFile, which picks the host request from the
                // item's document type.
                case ActionTypes.OpenAsFileType:
                    if (item != null)
                        OpenAsOfficeFile(sender, item);
                    break;
                case ActionTypes.NotifySearch:
                    // A search is passed on as a metric increase, not as the search action itself.
                    RaiseToHost(sender, ActionTypes.IncreaseSourceClickMetric, data);
                    break;
                case ActionTypes.NotifyFileOpen:
                    // Opening a local file (raised by ActivityItemHelpers.OpenLocalFile or Open
                    // Location) reaches the host as an online action metric.
                    RaiseToHost(sender, ActionTypes.IncreaseOnlineActionMetric, data);
                    break;
                case ActionTypes.AddExcludedFile:
                    // The host lists a skipped file among the action items as it lists a conflict.
                    RaiseToHost(sender, ActionTypes.ConflictedItemResolved, data);
                    break;
                case ActionTypes.FilesDragged:
                    // Only a source-to-destination dictionary of paths is copied here; other drop
                    // data goes to the host, such as the CreateFolderInfo dictionary New Folder
                    // sends, which is a Dictionary<string, CreateFolderInfo>.
                    if (data is Dictionary<string, string>)
                        CopyToLocalFolder((Dictionary<string, string>)data);
                    else
                        RaiseToHost(sender, action, data);
                    break;
                case ActionTypes.RenameFile:
                    // A duplicate-file conflict renames the document it stands for.
                    if (item != null && item.IsActionItem && mActivityItemList.ContainsKey(item.GDocId))
                        data = mActivityItemList[item.GDocId];
                    // For an action item whose GDocId names a known document, the document itself
                    // replaces the data, so the host renames the real document; otherwise the data
                    // goes on unchanged.
                    RaiseToHost(sender, action, data);
                    break;
                case ActionTypes.RenameFolder:
                    if (item != null)
                    {
                        // A folder the dashboard does not know yet is built from the item's id and
                        // name, so the host always receives a GDocsFolder; when data is already a
                        // GDocsFolder, item is null and it passes unchanged.
                        GDocsFolder folder = (GDocsFolder)mFolderIdList[item.GDocId];
                        if (folder == null)
                        {
                            folder = new GDocsFolder();
                            folder.GDocFolderId = item.GDocId;
                            folder.Name = item.FileName;
                        }
                        data = folder;
                    }
                    RaiseToHost(sender, action, data);
                    break;
                default:
                    // Anything without a case here is the host's to handle.
                    RaiseToHost(sender, action, data);
                    break;
            }
        }

        /// <summary>
        /// Asks the host for the item as an Office file (document, spreadsheet, presentation);
        /// any other item opens its own copy.
        /// </summary>
        private void OpenAsOfficeFile(object sender, ActivityItem item)
        {
            // Google documents, spreadsheets and presentations are asked for in the matching
            // Office format; any other type opens the local copy and reports a missing one.
            switch (item.DocType)
            {
                case Document.DocumentType.Document:
                    RaiseToHost(sender, ActionTypes.RequestManualDownloadAsDocument, item);
                    break;
                case Document.DocumentType.Spreadsheet:
                    RaiseToHost(sender, ActionTypes.RequestManualDownloadAsSpreadsheet, item);
                    break;
                case Document.DocumentType.Presentation:
                    RaiseToHost(sender, ActionTypes.RequestManualDownloadAsPresentation, item);
                    break;
                default:
                    ActivityItemHelpers.OpenLocalFile(itemsGrid, ParentForm, item, true, false);
                    break;
            }
        }

        /// <summary>
        /// Puts each source (file or folder) at its destination in the local folder, where the
        /// folder watch uploads it.
        /// </summary>
        private void CopyToLocalFolder(Dictionary<string, string> destinations)
        {
            // Each key is a source path and its value the destination path.
            foreach (KeyValuePair<string, string> kvp in destinations)
            {
                try
                {
                    // For a folder only the destination folder is created; the files inside it are
                    // not copied here.
                    if (Directory.Exists(kvp.Key))
                    {
                        Directory.CreateDirectory(kvp.Value);
                    }
                    else if (File.Exists(kvp.Key))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(kvp.Value));
                        // Overwrite is off: an existing destination file makes File.Copy throw,
                        // which is logged, and the next entry is still tried.
                        File.Copy(kvp.Key, kvp.Value, false);
                    }
                }
                catch (Exception ex)
                {
                    // A failure stops only this entry; a source that is neither a folder nor a
                    // file is skipped without a message.
                    DBG.ERROR("DashBoardCtrl::CopyToLocalFolder - " + kvp.Key + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Deletes the selected rows: trashed ones for good and queued uploads from the queue
        /// (the host asks), the others after a confirmation per kind of file, with "Yes to All"
        /// when several are deleted.
        /// </summary>
        private void DeleteFiles(object[] rows)
        {
            if (rows == null || rows.Length == 0)
                return;

            // With more than one row the confirmation gets a third button, used as "Yes to All"; a
            // single row gets only Yes and No.
            if (rows.Length > 1)
                mDeleteFileSettings.initMultiDelete();
            else
                mDeleteFileSettings.reset();

            foreach (object row in rows)
            {
                ActivityItem item = row as ActivityItem;
                // Action items are not files and are never deleted here.
                if (item == null || item.IsActionItem)
                    continue;
                // Queued uploads and trashed items are handed to the host without a confirmation.
                if (item.IsOutBoxItem)
                {
                    RaiseToHost(itemsGrid, ActionTypes.RemoveFromUploadQueue, item);
                    continue;
                }
                if (item.IsDeletedItem)
                {
                    RaiseToHost(itemsGrid, ActionTypes.EmptyTrashedItem, item);
                    continue;
                }

                DeleteFileSettings.FileType fileType;
                string message;
                // The order of these checks decides the kind: a document shared by another owner
                // counts as SharedFile even when it is online, and an online one counts as
                // FileOnline before the disk is checked.
                if (item.Shared && item.OwnerEmail != ConfigManager.Instance.PrimaryEmail)
                {
                    fileType = DeleteFileSettings.FileType.SharedFile;
                    message = "This file is shared with you. It will be removed from your documents.";
                }
                else if (item.IsOnline)
                {
                    fileType = DeleteFileSettings.FileType.FileOnline;
                    message = "This Google document will be moved to the trash online.";
                }
                else if (!File.Exists(item.FilePath))
                {
                    fileType = DeleteFileSettings.FileType.FileNotDownloaded;
                    message = "This file is not on this computer. It will be moved to the trash online.";
                }
                else
                {
                    fileType = DeleteFileSettings.FileType.NormalFile;
                    message = "The file will be moved to the trash, here and online.";
                }

                // After "Yes to All" for this kind, showDialog decides whether to ask again; when
                // it returns false the file is deleted without a question.
                if (mDeleteFileSettings.showDialog(fileType))
                {
                    DialogResult result = MessageBoxEx.ShowDialog(this, "Delete '" + item.FileName + "' ?", message,
                        "Are you sure you want to delete this file?", MessageBoxDefaultButton.Button1,
                        mDeleteFileSettings.isMultiDelete() ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, new Size(450, 200), "Yes to All");
                    // No or Abort skips only this file; the loop goes on with the next one.
                    if (result == DialogResult.No || result == DialogResult.Abort)
                        continue;
                    // A Cancel result stands for "Yes to All": it is recorded for this kind of
                    // file and this file is deleted as well.
                    if (result == DialogResult.Cancel)
                        mDeleteFileSettings.setYesToAllFor(fileType);
                }
                // The host does the actual delete; the flag makes the view refresh once after the
                // loop.
                RaiseToHost(itemsGrid, ActionTypes.DeleteFile, item);
                mDeleteFileSettings.setRefreshRequired();
            }

            // The grid is rebuilt once for the selected node, and only when at least one file was
            // passed to the host for deletion.
            if (mDeleteFileSettings.isRefreshRequired() && mSelectedTreeNode != null)
                ShowAllItemsInsideFolder(mSelectedTreeNode.Name);
            // Reset so the next delete starts without a "Yes to All" from this one.
            mDeleteFileSettings.reset();
        }

        private void onlineStatusCtrl1_Load(object sender, EventArgs e)
        {
            // Removing first means a repeated Load leaves one subscription; removing a handler
            // that was never added does nothing.
            onlineStatusCtrl1.OnStatusControlDoubleClicked -= new StatusControlDoubleClickHandler(onlineStatusCtrl1_OnStatusControlDoubleClicked);
            onlineStatusCtrl1.OnStatusControlDoubleClicked += new StatusControlDoubleClickHandler(onlineStatusCtrl1_OnStatusControlDoubleClicked);
        }

        private void onlineStatusCtrl1_OnStatusControlDoubleClicked(object sender, object data)
        {
            // Passed on with the dashboard, not the status control, as sender.
            StatusControlDoubleClickHandler handler = mStatusDoubleClickHandler;
            if (handler != null)
                handler(this, data);
        }

        #endregion

        #region Folder tree

        /// <summary>
        /// A fixed node uses one image whether selected or not and can never be dragged; canDrop
        /// decides whether items can be dropped on it.
        /// </summary>
        private TreeNodeEx AddFixedTreeNode(TreeNodeCollection parent, string name, string text, string imageKey, bool canDrop)
        {
            TreeNodeEx node = new TreeNodeEx();
            node.Name = name;
            node.Text = text;
            node.ImageKey = imageKey;
            node.SelectedImageKey = imageKey;
            node.CanDrag = false;
            node.CanDrop = canDrop;
            parent.Add(node);
            return node;
        }

        /// <summary>
        /// The categories under the product's node, then the user's folders and the folders
        /// shared with the user.
        /// </summary>
        private void BuildFixedTreeNodes()
        {
            // BeginUpdate and EndUpdate make the whole tree appear in one repaint.
            mFolderView.BeginUpdate();
            TreeNodeEx items = AddFixedTreeNode(mFolderView.Nodes, NODE_NAME_ALL_ITEMS, "MIVITEC", FOLDER_ALL_FILES_IMGKEY, true);
            AddFixedTreeNode(items.Nodes, NODE_NAME_ALL_FILES, "All Files", FOLDER_ALL_FILES_IMGKEY, true);
            AddFixedTreeNode(items.Nodes, NODE_NAME_ALL_DOCUMENTS, "Documents", FOLDER_DOC_IMGKEY, true);
            AddFixedTreeNode(items.Nodes, NODE_NAME_ALL_SPREADSHEETS, "Spreadsheets", FOLDER_XLS_IMGKEY, true);
            AddFixedTreeNode(items.Nodes, NODE_NAME_ALL_PRESENTATIONS, "Presentations", FOLDER_PPT_IMGKEY, true);
            AddFixedTreeNode(items.Nodes, NODE_NAME_OTHER_FILES, "PDF & Other Files", FOLDER_PDF_IMGKEY, true);
            TreeNodeEx google = AddFixedTreeNode(items.Nodes, NODE_NAME_ALL_GOOGLE_DOCUMENTS, "Google Docs", FOLDER_GDOC_IMGKEY, true);
            AddFixedTreeNode(google.Nodes, NODE_NAME_GOOGLE_DOCUMENTS, "Documents", FOLDER_GDOC_IMGKEY, true);
            AddFixedTreeNode(google.Nodes, NODE_NAME_GOOGLE_SPREADSHEETS, "Spreadsheets", FOLDER_GXLS_IMGKEY, true);
            AddFixedTreeNode(google.Nodes, NODE_NAME_GOOGLE_PRESENTATIONS, "Presentations", FOLDER_GPPT_IMGKEY, true);
            TreeNodeEx office = AddFixedTreeNode(items.Nodes, NODE_NAME_ALL_OFFICE_FILES, "Office Files", FOLDER_DOC_IMGKEY, true);
            AddFixedTreeNode(office.Nodes, NODE_NAME_OFFICE_DOCUMENTS, "Documents", FOLDER_DOC_IMGKEY, true);
            AddFixedTreeNode(office.Nodes, NODE_NAME_OFFICE_SPREADSHEETS, "Spreadsheets", FOLDER_XLS_IMGKEY, true);
            AddFixedTreeNode(office.Nodes, NODE_NAME_OFFICE_PRESENTATIONS, "Presentations", FOLDER_PPT_IMGKEY, true);
            AddFixedTreeNode(items.Nodes, NODE_NAME_STARRED, "Starred", FOLDER_STAR_IMGKEY, true);
            // Hidden, Action Items, Upload Queue, Trash and Folders Shared With Me do not accept
            // drops.
            AddFixedTreeNode(items.Nodes, NODE_NAME_HIDDEN, "Hidden", FOLDER_HIDDEN_IMGKEY, false);
            // These three nodes are kept so their texts can show the counts of their lists.
            mActionItemsTreeNode = AddFixedTreeNode(items.Nodes, NODE_NAME_ACTION_ITEMS, "Action Items", FOLDER_ACTION_IMGKEY, false);
            mUploadQueueTreeNode = AddFixedTreeNode(items.Nodes, NODE_NAME_UPLOAD_QUEUE, "Upload Queue", FOLDER_ALL_FILES_IMGKEY, false);
            mTrashItemsTreeNode = AddFixedTreeNode(items.Nodes, NODE_NAME_TRASH, "Trash", FOLDER_TRASH_IMGKEY, false);
            AddFixedTreeNode(mFolderView.Nodes, NODE_NAME_MY_FOLDERS, "MY FOLDERS", FOLDER_CLOSED_IMGKEY, true);
            AddFixedTreeNode(mFolderView.Nodes, NODE_NAME_SHARED_FOLDERS, "FOLDERS SHARED WITH ME", FOLDER_SHARED_IMGKEY_RD, false);
            items.Expand();
            mFolderView.EndUpdate();
        }

        private bool isFixedTreeNode(string nodeName)
        {
            // Folder nodes are named by folder id, fixed nodes by these prefixes; AddGFolder uses
            // this to find folder nodes that still hang under a fixed node.
            return nodeName.StartsWith("<RootNode>") || nodeName.StartsWith("<ItemNode>");
        }

        private bool isSelectedFixedTreeNode(string nodeName)
        {
            // False when nothing is selected yet.
            return mSelectedTreeNode != null && mSelectedTreeNode.Name == nodeName;
        }

        private static string CountedText(string text, int count)
        {
            // The count is shown only when above zero: ("Trash", 3) gives "Trash (3)", ("Trash",
            // 0) gives "Trash".
            return count > 0 ? string.Format("{0} ({1})", text, count) : text;
        }

        private void updateTrashTreeNodeText()
        {
            mTrashItemsTreeNode.Text = CountedText("Trash", mTrashedActivityItemList.Count);
        }

        private void updateUploadQueueTreeNodeText()
        {
            mUploadQueueTreeNode.Text = CountedText("Upload Queue", mOutBoxActivityItemList.Count);
        }

        private void updateActionItemsTreeNodeText()
        {
            mActionItemsTreeNode.Text = CountedText("Action Items", mConflictedActivityItemList.Count);
        }

        /// <summary>
        /// Selects the node; the grid shows its items even when the tree raised no AfterSelect
        /// (the node was selected already, or the tree has no window yet).
        /// </summary>
        private void SelectTreeNode(TreeNodeEx node)
        {
            if (node == null)
                return;
            // When the tree raises AfterSelect here, OnTreeNodeSelected has already run and the
            // check below finds the node selected, so its items are shown once more; without the
            // event OnTreeNodeSelected runs here.
            mFolderView.SelectedNode = node;
            if (mSelectedTreeNode != node)
                OnTreeNodeSelected(node);
            else
                ShowAllItemsInsideFolder(node.Name);
        }

        private void mFolderView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // While something is dragged over the tree, the selection only shows the drop target.
            if (!mAfterSelectEnabled || e.Node == null)
                return;
            OnTreeNodeSelected((TreeNodeEx)e.Node);
        }

        private void OnTreeNodeSelected(TreeNodeEx node)
        {
            // The node selected before is kept in mPreviouslySelectedNode.
            mPreviouslySelectedNode = mSelectedTreeNode;
            mSelectedTreeNode = node;
            // The grid treats the folder as read-only when the node carries the read-only shared
            // image.
            itemsGrid.IsReadOnlyFolderSelected = node.ImageKey == FOLDER_SHARED_IMGKEY_RD;
            // The menu is rebuilt for each node, since it depends on the node's kind, its rights
            // and the list counts.
            mFolderView.ContextMenuStrip = TreeContextMenuFor(node);
            SetupOfflineSearch();
            // The search setup comes before the items are shown, so the view is filtered with the
            // current search.
            ShowAllItemsInsideFolder(node.Name);
        }

        /// <summary>
        /// The trash and the upload queue get "Empty Trash" / "Cancel All Uploads", folders the
        /// folder menu (only New Folder on My Folders), other nodes none.
        /// </summary>
        private ContextMenuStrip TreeContextMenuFor(TreeNodeEx node)
        {
            if (node.Name == NODE_NAME_TRASH)
            {
                // One menu item serves both nodes with a different text and image; it is enabled
                // only when the node's list holds something.
                emptyTrashToolStripMenuItem.Text = "Empty Trash";
                emptyTrashToolStripMenuItem.Image = Resource.icon_empty_trash;
                emptyTrashToolStripMenuItem.Enabled = mTrashedActivityItemList.Count > 0;
                return contextMenuStrip2;
            }
            if (node.Name == NODE_NAME_UPLOAD_QUEUE)
            {
                emptyTrashToolStripMenuItem.Text = "Cancel All Uploads";
                emptyTrashToolStripMenuItem.Image = Resource.remove_16x16;
                emptyTrashToolStripMenuItem.Enabled = mOutBoxActivityItemList.Count > 0;
                return contextMenuStrip2;
            }
            if (node.IsFolder || node.Name == NODE_NAME_MY_FOLDERS)
            {
                // New Folder is enabled only on a node that takes drops, such as My Folders or a
                // folder that is not read-only.
                newFolderToolStripMenuItem.Enabled = node.CanDrop;
                // Only the owner removes or renames a folder (CanDrag marks the user's own).
                removeFolderToolStripMenuItem.Visible = node.IsFolder;
                removeFolderToolStripMenuItem.Enabled = node.CanDrag;
                renameFoldertoolStripMenuItem.Visible = node.IsFolder;
                renameFoldertoolStripMenuItem.Enabled = node.CanDrag;
                openLocationToolStripMenuItem.Visible = node.IsFolder;
                viewOnlineToolStripMenuItem.Visible = node.IsFolder;
                shareOnlineToolStripMenuItem.Visible = node.IsFolder;
                return contextMenuStrip1;
            }
            // Null removes the tree's menu, so category nodes show none.
            return null;
        }

        private void mFolderView_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click selects the node under it, so its menu (as it is now) acts on it.
            if (e.Button == MouseButtons.Right)
            {
                // A right click on empty space finds no node and leaves the menu as it was.
                TreeNodeEx node = mFolderView.GetNodeAt(e.X, e.Y) as TreeNodeEx;
                if (node == null)
                    return;
                if (node != mSelectedTreeNode)
                    SelectTreeNode(node);
                // The menu is rebuilt even when the node was already selected, so it reflects the
                // current counts and rights.
                mFolderView.ContextMenuStrip = TreeContextMenuFor(node);
            }
        }

        private void mFolderView_KeyDown(object sender, KeyEventArgs e)
        {
            TreeNodeEx node = mFolderView.SelectedNode as TreeNodeEx;
            // Keys act only on a folder node the user owns (CanDrag); categories and shared
            // folders ignore them.
            if (node == null || !node.IsFolder || !node.CanDrag)
                return;
            if (e.KeyCode == Keys.Delete)
            {
                // Delete and F2 run the same handlers as the menu's Remove and Rename, and are
                // marked handled.
                removeFolderToolStripMenuItem_Click(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.F2)
            {
                renameFoldertoolStripMenuItem_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The folder's path under the local folder, from its place in the tree: "MY
        /// FOLDERS\A\B" gives "A\B", a root node gives "".
        /// </summary>
        private string RelativeFolderPath(TreeNodeEx node)
        {
            // Only the first separator matters: with the separator "\", "MY FOLDERS\A\B" has it at
            // index 10 and the result starts at index 11, giving "A\B".
            string path = node.FullPath;
            int separator = path.IndexOf(mFolderView.PathSeparator);
            return separator < 0 ? string.Empty : path.Substring(separator + mFolderView.PathSeparator.Length);
        }

        private string LocalFolderPath(TreeNodeEx node)
        {
            // The special path is a format string, filled with the primary e-mail to give the
            // user's local folder.
            string root = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Files]"), ConfigManager.Instance.PrimaryEmail);
            return Path.Combine(root, RelativeFolderPath(node));
        }

        private GDocsFolder SelectedFolder()
        {
            if (mSelectedTreeNode == null || !mSelectedTreeNode.IsFolder)
                return null;
            // A folder node's name is its folder id; an id missing from mFolderIdList gives null.
            return (GDocsFolder)mFolderIdList[mSelectedTreeNode.Name];
        }

        private void newFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNodeEx parent = mSelectedTreeNode;
            // A folder can be created only under a node that takes drops and is either a folder or
            // My Folders itself.
            if (parent == null || !parent.CanDrop || !(parent.IsFolder || parent.Name == NODE_NAME_MY_FOLDERS))
                return;

            // "New Folder", or "New Folder (2)", ... when the parent has one by that name.
            string name = "New Folder";
            // Names are compared with the children's texts, ignoring case: when "New Folder" and
            // "new folder (2)" exist, n=2 gives "New Folder (2)", which exists, and n=3 gives "New
            // Folder (3)", which is used.
            for (int n = 2; ContainsChildNamed(parent, name); n++)
                name = string.Format("New Folder ({0})", n);

            string parentPath = RelativeFolderPath(parent);
            // A new Guid names the request; the path is relative to the local folder ("A\New
            // Folder", or "New Folder" under My Folders), and the parent id is empty at the root.
            CreateFolderInfo info = new CreateFolderInfo(Guid.NewGuid(), name,
                string.IsNullOrEmpty(parentPath) ? name : parentPath + "\\" + name,
                parent.IsFolder ? parent.Name : string.Empty);
            Dictionary<string, CreateFolderInfo> folders = new Dictionary<string, CreateFolderInfo>();
            folders[info.FolderGuid.ToString()] = info;
            // The request travels as FilesDragged; item_OnActionRaised passes it to the host
            // because it is not a Dictionary<string, string>.
            am(this, ActionTypes.FilesDragged, folders);
        }

        private static bool ContainsChildNamed(TreeNode parent, string name)
        {
            foreach (TreeNode child in parent.Nodes)
            {
                if (string.Compare(child.Text, name, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            return false;
        }

        private void removeFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GDocsFolder folder = SelectedFolder();
            // Only folders the user owns can be removed.
            if (folder == null || !mSelectedTreeNode.CanDrag)
                return;
            // Button2 makes No the default, so Enter does not remove the folder.
            if (MessageBoxEx.ShowDialog(this, "MiviTec", string.Format("Delete the folder '{0}'?", folder.Name),
                "The folder and everything in it will be moved to the trash.", MessageBoxDefaultButton.Button2,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, new Size(450, 180)) == DialogResult.Yes)
            {
                // Only a message is queued; the tree is not changed here.
                GoogleDocsMessageQueueManager.Instance.Generate_RemoveFolder_Message(folder.GDocFolderId, folder.Name);
            }
        }

        private void renameFoldertoolStripMenuItem_Click(object sender, EventArgs e)
        {
            GDocsFolder folder = SelectedFolder();
            // item_OnActionRaised passes the folder through unchanged, since a GDocsFolder is not
            // an ActivityItem.
            if (folder != null && mSelectedTreeNode.CanDrag)
                am(this, ActionTypes.RenameFolder, folder);
        }

        private void openLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mSelectedTreeNode == null || !mSelectedTreeNode.IsFolder)
                return;
            string path = LocalFolderPath(mSelectedTreeNode);
            // Nothing happens when the folder is not on disk.
            if (Directory.Exists(path))
            {
                Shell32.ShellExecuteA(0, "explore", path, null, null, Shell32.SW_SHOWNORMAL);
                // Passed on to the host as an online action metric, with no data.
                am(this, ActionTypes.NotifyFileOpen, null);
            }
        }

        private void viewOnlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GDocsFolder folder = SelectedFolder();
            // The folder needs an online address, and CheckStateBeforeExecute must allow the
            // action.
            if (folder != null && !string.IsNullOrEmpty(folder.RemotePath) && CheckStateBeforeExecute())
            {
                InternetBrowser.LaunchBrowser(folder.RemotePath);
                am(this, ActionTypes.IncreaseOnlineActionMetric, folder);
            }
        }

        private void shareOnlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GDocsFolder folder = SelectedFolder();
            if (folder == null || string.IsNullOrEmpty(folder.RemotePath) || !CheckStateBeforeExecute())
                return;
            // The same notice as for a file's Share Online, unless the user turned it off.
            if (string.Compare(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "ShowShareOnlineDialog", "True"), "True", true) == 0)
            {
                // The notice shows when the setting equals "True" ignoring case (a missing setting
                // counts as "True"); any answer other than OK stops the share.
                ShareOnlineInfoForm shareOnlineInfo = new ShareOnlineInfoForm();
                if (shareOnlineInfo.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            InternetBrowser.LaunchBrowser(folder.RemotePath);
            am(this, ActionTypes.IncreaseOnlineActionMetric, folder);
        }

        public void AddGFolder(GDocsFolder folder, bool bSelect)
        {
            if (InvokeRequired)
            {
                // Invoke waits for the UI thread, so the folder is in the tree when the caller
                // goes on.
                Invoke(new AddGFolderDelegate(AddGFolder), folder, bSelect);
                return;
            }
            // A known folder id is updated in place rather than given a second node.
            if (mTreeNodeList.ContainsKey(folder.GDocFolderId))
            {
                UpdateGFolder(folder);
            }
            else
            {
                mFolderIdList[folder.GDocFolderId] = folder;
                TreeNodeEx node = new TreeNodeEx();
                node.Name = folder.GDocFolderId;
                node.Text = folder.Name;
                node.IsFolder = true;
                // The node is registered before it is placed, so PlaceFolderNode can skip the
                // folder's own node if its parent ids name itself.
                mTreeNodeList[folder.GDocFolderId] = node;
                PlaceFolderNode(node, folder);

                // Folders that arrived before this one, their parent, move under it now.
                foreach (GDocsFolder other in mFolderIdList.Values)
                {
                    // A folder that arrived before its parent was put under a root node; once the
                    // parent is known it moves under it, while children already under another
                    // folder stay where they are.
                    if (other != folder && other.GDocParentFolderIDs != null && other.GDocParentFolderIDs.Contains(folder.GDocFolderId))
                    {
                        TreeNodeEx child = (TreeNodeEx)mTreeNodeList[other.GDocFolderId];
                        if (child != null && child.Parent != null && isFixedTreeNode(child.Parent.Name))
                            PlaceFolderNode(child, other);
                    }
                }
            }
            // The node is selected whether it was added or updated.
            if (bSelect)
                SelectTreeNode((TreeNodeEx)mTreeNodeList[folder.GDocFolderId]);
        }

        /// <summary>
        /// Puts the node under its first known parent folder, else under My Folders (the user's
        /// own) or Folders Shared With Me, in name order, and sets what it allows.
        /// </summary>
        private void PlaceFolderNode(TreeNodeEx node, GDocsFolder folder)
        {
            // A folder with no owner e-mail counts as the user's own.
            bool owned = string.IsNullOrEmpty(folder.OwnerEmail) || folder.OwnerEmail == ConfigManager.Instance.PrimaryEmail;
            TreeNode parent = null;
            if (folder.GDocParentFolderIDs != null)
            {
                // The first parent id with a node other than this one wins; ids without a node yet
                // are skipped.
                foreach (string id in folder.GDocParentFolderIDs)
                {
                    parent = (TreeNode)mTreeNodeList[id];
                    if (parent != null && parent != node)
                        break;
                    parent = null;
                }
            }
            if (parent == null)
                parent = mFolderView.Nodes[owned ? NODE_NAME_MY_FOLDERS : NODE_NAME_SHARED_FOLDERS];

            // ParentFolderID holds the parent node's name, which is a folder id or a root node's
            // name.
            node.ParentFolderID = parent.Name;
            // CanDrag marks the user's own folders, which are the ones that can be renamed or
            // removed; CanDrop follows ReadOnly.
            node.CanDrag = owned;
            node.CanDrop = !folder.ReadOnly;
            // A node whose parent does not change keeps its place, even after its text changed.
            if (node.Parent != parent)
            {
                // Remove detaches the node from a parent node or from the tree's top level.
                if (node.Parent != null || node.TreeView != null)
                    node.Remove();
                int index = 0;
                // Inserted before the first child whose text is not smaller, ignoring case: with
                // "Alpha" and "Gamma", "beta" goes to index 1.
                while (index < parent.Nodes.Count && string.Compare(parent.Nodes[index].Text, node.Text, StringComparison.CurrentCultureIgnoreCase) < 0)
                    index++;
                parent.Nodes.Insert(index, node);
            }
            // The path comes from the node's place in the tree, so it is set only once the node is
            // inserted.
            node.FolderPath = RelativeFolderPath(node);
            UpdateTreeNodeAccess(folder.GDocFolderId, folder.OwnerEmail, folder.ReadOnly);
        }

        public void UpdateGFolder(GDocsFolder folder)
        {
            if (InvokeRequired)
            {
                // Invoke waits, so the folder is updated before the caller goes on.
                Invoke(new MethodInvoker(delegate() { UpdateGFolder(folder); }));
                return;
            }
            TreeNodeEx node = (TreeNodeEx)mTreeNodeList[folder.GDocFolderId];
            // A folder not yet in the tree is added without selecting it.
            if (node == null)
            {
                AddGFolder(folder, false);
                return;
            }
            // What the access list told of the folder stays when the update does not carry it.
            GDocsFolder known = (GDocsFolder)mFolderIdList[folder.GDocFolderId];
            // An older entry that is read-only keeps the update read-only: known.ReadOnly true and
            // folder.ReadOnly false give true.
            if (known != null && known != folder)
            {
                folder.ReadOnly = folder.ReadOnly || known.ReadOnly;
                if (folder.FileAccessList == null)
                    folder.FileAccessList = known.FileAccessList;
            }
            // The new object replaces the old one for later lookups.
            mFolderIdList[folder.GDocFolderId] = folder;
            node.Text = folder.Name;
            PlaceFolderNode(node, folder);

            // The items in the folder show its new name.
            foreach (ActivityItem item in mActivityItemList.Values)
            {
                // An item records its folders in FolderInfo by folder id; only items in this
                // folder change.
                if (item.FolderInfo != null && item.FolderInfo.ContainsKey(folder.GDocFolderId))
                {
                    item.FolderInfo[folder.GDocFolderId] = new GDocFolderInfo(folder.GDocFolderId, folder.Name);
                    List<string> names = new List<string>();
                    foreach (GDocFolderInfo info in item.FolderInfo.Values)
                        names.Add(info.FolderName);
                    names.Sort();
                    // The folder column lists the names sorted and joined by commas: folders
                    // "Work" and "Archive" give "Archive,Work".
                    item.FolderName = string.Join(",", names.ToArray());
                }
            }
            // Only a repaint: no row is added or removed and the view is not filtered again.
            itemsGrid.Invalidate();
        }

        /// <summary>
        /// Removes a folder deleted here or online, with its sub-folders, from the tree.
        /// </summary>
        public void DeleteGDirectory(string parentFolder, string folderPath, string gDocFolderId)
        {
            if (InvokeRequired)
            {
                Invoke(new DeleteGDirectoryDelegate(DeleteGDirectory), parentFolder, folderPath, gDocFolderId);
                return;
            }
            TreeNodeEx node = (TreeNodeEx)mTreeNodeList[gDocFolderId];
            // An unknown id is ignored.
            if (node == null)
                return;
            // The separator is appended so a sibling with a longer name does not match: "MY
            // FOLDERS\AB" does not start with "MY FOLDERS\A\".
            bool selectedInside = mSelectedTreeNode != null &&
                (mSelectedTreeNode == node || mSelectedTreeNode.FullPath.StartsWith(node.FullPath + mFolderView.PathSeparator));
            // The ids are forgotten before the node is removed; the items in the folder stay in
            // the lists.
            ForgetFolderNodes(node);
            node.Remove();
            // When the selection was the folder or inside it, My Folders is selected so the grid
            // does not show a removed folder.
            if (selectedInside)
                SelectTreeNode((TreeNodeEx)mFolderView.Nodes[NODE_NAME_MY_FOLDERS]);
        }

        private void ForgetFolderNodes(TreeNodeEx node)
        {
            // Sub-folders first, then the node itself; each id leaves the node, folder and path
            // maps.
            foreach (TreeNode child in node.Nodes)
                ForgetFolderNodes((TreeNodeEx)child);
            mTreeNodeList.Remove(node.Name);
            mFolderIdList.Remove(node.Name);
            latestFolderMap.Remove(node.Name);
        }

        public void PerformFolderRename(string newPath, GDocsFolder folder)
        {
            if (InvokeRequired)
            {
                Invoke(new PerformFolderRenameDelegate(PerformFolderRename), newPath, folder);
                return;
            }
            // The new name is the last part of the path, with trailing separators dropped:
            // "C:\x\Docs\" gives "Docs"; an empty path keeps the old name.
            if (!string.IsNullOrEmpty(newPath))
                folder.Name = Path.GetFileName(newPath.TrimEnd('\\', '/'));
            UpdateGFolder(folder);
        }

        #endregion

        #region Views

        /// <summary>
        /// Picks from a dictionary the items a view shows, before the search narrows them.
        /// </summary>
        private delegate List<ActivityItem> ItemsFilter(Dictionary<string, ActivityItem> list);

        /// <summary>
        /// Shows the items of the node: a category, a folder, the action items, the upload queue
        /// or the trash, narrowed by the search.
        /// </summary>
        private void ShowAllItemsInsideFolder(string nodeName)
        {
            // One filter object serves all views; the folder view sets its FolderId, which stays
            // set afterwards.
            ActivityItemFilter filter = mSelectedNavigationFilter;
            switch (nodeName)
            {
                case NODE_NAME_TRASH:
                    ShowAllDeletedItems();
                    break;
                case NODE_NAME_UPLOAD_QUEUE:
                    ShowAllOutBoxItems();
                    break;
                case NODE_NAME_ACTION_ITEMS:
                    ShowItems(mConflictedActivityItemList, filter.AllConflictedItemsFilter, FileViewTypes.ActionItemsView);
                    break;
                case NODE_NAME_ALL_ITEMS:
                case NODE_NAME_ALL_FILES:
                // My Folders itself shows every document, as All Files does.
                case NODE_NAME_MY_FOLDERS:
                    ShowItems(mActivityItemList, filter.AllItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_ALL_DOCUMENTS:
                    ShowItems(mActivityItemList, filter.AllDocumentItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_ALL_SPREADSHEETS:
                    ShowItems(mActivityItemList, filter.AllSpreadSheetItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_ALL_PRESENTATIONS:
                    ShowItems(mActivityItemList, filter.AllPresentationItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_OTHER_FILES:
                    ShowItems(mActivityItemList, filter.AllPDFItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_ALL_GOOGLE_DOCUMENTS:
                    ShowItems(mActivityItemList, filter.AllGoogleFileItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_GOOGLE_DOCUMENTS:
                    ShowItems(mActivityItemList, filter.AllGoogleDocumentItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_GOOGLE_SPREADSHEETS:
                    ShowItems(mActivityItemList, filter.AllGoogleSpreadsheetItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_GOOGLE_PRESENTATIONS:
                    ShowItems(mActivityItemList, filter.AllGooglePresentationItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_ALL_OFFICE_FILES:
                    ShowItems(mActivityItemList, filter.AllOfficeFileItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_OFFICE_DOCUMENTS:
                    ShowItems(mActivityItemList, filter.AllOfficeDocumentItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_OFFICE_SPREADSHEETS:
                    ShowItems(mActivityItemList, filter.AllOfficeSpreadSheetItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_OFFICE_PRESENTATIONS:
                    ShowItems(mActivityItemList, filter.AllOfficePresentationItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_STARRED:
                    ShowItems(mActivityItemList, filter.AllStarredItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_HIDDEN:
                    ShowItems(mActivityItemList, filter.AllHiddenItemsFilter, FileViewTypes.DefaultView);
                    break;
                case NODE_NAME_SHARED_FOLDERS:
                    ShowItems(mActivityItemList, filter.AllSharedFolderItemsFilter, FileViewTypes.DefaultView);
                    break;
                // Any name not matched above is a folder node's name, that is, a folder id.
                default:
                    filter.FolderId = nodeName;
                    ShowItems(mActivityItemList, filter.AllNamedFolderItemsFilter, FileViewTypes.DefaultView);
                    break;
            }
        }

        private void ShowAllDeletedItems()
        {
            ShowItems(mTrashedActivityItemList, mSelectedNavigationFilter.AllDeletedItemsFilter, FileViewTypes.DefaultView);
        }

        private void ShowAllOutBoxItems()
        {
            ShowItems(mOutBoxActivityItemList, mSelectedNavigationFilter.AllOutBoxItemsFilter, FileViewTypes.OutBoxItemsView);
        }

        private void ShowItems(Dictionary<string, ActivityItem> source, ItemsFilter filter, FileViewTypes viewType)
        {
            // Records which dictionary the grid shows; ShowOrHideItemRow and the remove methods
            // compare against it by reference.
            mShownList = source;
            List<ActivityItem> items = filter(source).FindAll(ItemMatchesSearch);
            SetActivityItemFolderColumn(viewType);
            // A new bound list is made for each view, so rows from the previous view never remain.
            mBoundList = new BoundListEx<ActivityItem>(items);
            itemsGrid.DataSource = mBoundList;
            // Newest first until a header is clicked.
            if (mSortColumn == null)
            {
                mSortColumn = dateGridColumn;
                itemsGrid.SortByColumn(mSortColumn, mSortDirection);
            }
            // The count and the right panel are refreshed for the new rows and the new selection.
            UpdateCountLabel();
            item_OnActivityItemCtrlSelected(itemsGrid, null);
        }

        /// <summary>
        /// The search narrows a view to the names holding the term (Filename), the online
        /// full-text hits (Contents), or either (All).
        /// </summary>
        private bool ItemMatchesSearch(ActivityItem item)
        {
            // With no search term every item passes.
            if (string.IsNullOrEmpty(LastSearchString))
                return true;
            // The name is lower-cased and LastSearchString is used as it stands, so only a
            // lower-case term can match a name.
            bool byName = item.FileName != null && item.FileName.ToLower().Contains(LastSearchString);
            // A content hit needs a ResourceId that is in the latest online results.
            bool byContents = !string.IsNullOrEmpty(item.ResourceId) && LastOnlineSearchResult.Contains(item.ResourceId);
            switch (LastSearchOption)
            {
                case SearchOptions.FileName:
                    return byName;
                case SearchOptions.FullText:
                    return byContents;
                // Any other option matches by name or by contents.
                default:
                    return byName || byContents;
            }
        }

        /// <summary>
        /// Adds, repaints or removes the item's row after a change, when the grid shows its list.
        /// </summary>
        private void ShowOrHideItemRow(ActivityItem item, Dictionary<string, ActivityItem> source)
        {
            // Nothing is done unless the grid shows the given dictionary.
            if (mBoundList == null || mShownList != source)
                return;
            // The row belongs in the grid only when this exact object is the dictionary's entry,
            // passes the view's filter and matches the search.
            bool show = source.ContainsKey(item.GDocId) && source[item.GDocId] == item
                && mSelectedNavigationFilter.ItemPassesFilter(item) && ItemMatchesSearch(item);
            int index = mBoundList.IndexOf(item);
            // A row that now belongs is added and the list sorted again, so it lands in place.
            if (show && index < 0)
            {
                mBoundList.BeginAddNew(item);
                itemsGrid.SortDataSource(true);
            }
            else if (!show && index >= 0)
            {
                // A row that no longer belongs is dropped, such as an item just unstarred while
                // Starred is shown.
                mBoundList.RemoveAt(index);
            }
            else if (show)
            {
                // A row that stays is sorted again, since the changed field may be the sort key,
                // and repainted.
                itemsGrid.SortDataSource(true);
                InvalidateItemRow(item);
            }
        }

        /// <summary>
        /// Drops the row only; the item stays in its dictionary, and an item not shown is ignored.
        /// </summary>
        private void RemoveRowOnly(ActivityItem item)
        {
            if (mBoundList != null)
            {
                int index = mBoundList.IndexOf(item);
                if (index >= 0)
                    mBoundList.RemoveAt(index);
            }
        }

        private void UpdateCountLabel()
        {
            int count = mBoundList == null ? 0 : mBoundList.Count;
            // "1 item" for one, otherwise the number with "items": 0 gives "0 items", 5 gives "5
            // items".
            mCountLabel.LabelText = count == 1 ? "1 item" : string.Format("{0} items", count);
        }

        /// <summary>
        /// A header click sorts by its column, the other way on a second click.
        /// </summary>
        private void SortByHeader(DataGridColumn column)
        {
            // A second click reverses; another column always starts ascending: date descending,
            // click date gives ascending, then click name gives name ascending.
            if (column == mSortColumn)
                mSortDirection = mSortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            else
                mSortDirection = ListSortDirection.Ascending;
            mSortColumn = column;
            itemsGrid.SortByColumn(column, mSortDirection);
        }

        private class ColumnHeaderSortEvent : SourceGrid.Cells.Controllers.ControllerBase
        {
            private readonly DashBoardCtrl mDashBoard;

            public ColumnHeaderSortEvent(DashBoardCtrl dashBoard)
            {
                mDashBoard = dashBoard;
            }

            public override void OnClick(SourceGrid.CellContext sender, EventArgs e)
            {
                MouseEventArgs mouse = e as MouseEventArgs;
                // A click without mouse data, or with the left button, sorts; other buttons do
                // not.
                if (mouse == null || mouse.Button == MouseButtons.Left)
                    mDashBoard.SortByHeader(mDashBoard.itemsGrid.Columns[sender.Position.Column]);
            }
        }

        /// <summary>
        /// Selects All Files (or shows it again when it is selected).
        /// </summary>
        public void SetSelectedAllItems()
        {
            // Find(...)[0] throws when the All Files node is missing.
            SelectTreeNode((TreeNodeEx)mFolderView.Nodes.Find(NODE_NAME_ALL_FILES, true)[0]);
        }

        public void ShowConflictedItems()
        {
            SelectTreeNode(mActionItemsTreeNode);
        }

        #endregion

        #region Items

        private void AddActivityItem(ActivityItem item, bool delayUiUpdate)
        {
            if (InvokeRequired)
            {
                // Invoke waits, so the item is in the list before the caller goes on.
                Invoke(new AddActivityItemDelegate(AddActivityItem), item, delayUiUpdate);
                return;
            }
            ActivityItem old;
            // The replaced object's row is dropped first; the grid finds rows by object, so
            // without this one id could have two rows.
            if (mActivityItemList.TryGetValue(item.GDocId, out old) && old != item)
                RemoveRowOnly(old);
            mActivityItemList[item.GDocId] = item;
            // A batch (delayUiUpdate) is shown at once when it is done (SetSelectedAllItems).
            if (!delayUiUpdate)
                ShowOrHideItemRow(item, mActivityItemList);
        }

        private void UpdateActivityItem(ActivityItem item)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateActivityItemDelegate(UpdateActivityItem), item);
                return;
            }
            // Stores the item under its id and updates its row when documents are shown.
            mActivityItemList[item.GDocId] = item;
            ShowOrHideItemRow(item, mActivityItemList);
        }

        /// <summary>
        /// A document moved to the trash leaves the lists of documents for the trash's.
        /// </summary>
        private void AddDeletedActivityItem(ActivityItem item)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateActivityItemDelegate(AddDeletedActivityItem), item);
                return;
            }
            // The document leaves the documents list through RemoveItemRow before it enters the
            // trash.
            if (mActivityItemList.ContainsKey(item.GDocId))
                RemoveItemRow(mActivityItemList[item.GDocId]);
            // Keyed by GDocId, so the same document trashed twice gives one entry.
            mTrashedActivityItemList[item.GDocId] = item;
            updateTrashTreeNodeText();
            ShowOrHideItemRow(item, mTrashedActivityItemList);
        }

        public void DeleteFileName(string gDocId)
        {
            if (InvokeRequired)
            {
                Invoke(new DeleteFileNameDelegate(DeleteFileName), gDocId);
                return;
            }
            ActivityItem item;
            // An unknown id is ignored.
            if (mActivityItemList.TryGetValue(gDocId, out item))
                RemoveItemRow(item);
        }

        public void AddConflictedActivityItem(ActivityItem item)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateActivityItemDelegate(AddConflictedActivityItem), item);
                return;
            }
            ActivityItem old;
            // As in AddActivityItem, the replaced object's row is dropped first.
            if (mConflictedActivityItemList.TryGetValue(item.GDocId, out old) && old != item)
                RemoveRowOnly(old);
            mConflictedActivityItemList[item.GDocId] = item;
            updateActionItemsTreeNodeText();
            ShowOrHideItemRow(item, mConflictedActivityItemList);
        }

        public void SetConflictResolved(string gDocId)
        {
            if (InvokeRequired)
            {
                Invoke(new DeleteFileNameDelegate(SetConflictResolved), gDocId);
                return;
            }
            ActivityItem item;
            // A null or unknown id is ignored.
            if (gDocId != null && mConflictedActivityItemList.TryGetValue(gDocId, out item))
            {
                mConflictedActivityItemList.Remove(gDocId);
                updateActionItemsTreeNodeText();
                // The row is dropped only when the action items are shown; otherwise there is no
                // row to drop.
                if (mShownList == mConflictedActivityItemList)
                    RemoveRowOnly(item);
            }
        }

        public void SetConflictResolved(ActivityItem item)
        {
            // A null item is ignored.
            if (item != null)
                SetConflictResolved(item.GDocId);
        }

        public void AddOutBoxActivityItem(ActivityItem item)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateActivityItemDelegate(AddOutBoxActivityItem), item);
                return;
            }
            ActivityItem old;
            // As in AddActivityItem, the replaced object's row is dropped first.
            if (mOutBoxActivityItemList.TryGetValue(item.GDocId, out old) && old != item)
                RemoveRowOnly(old);
            mOutBoxActivityItemList[item.GDocId] = item;
            updateUploadQueueTreeNodeText();
            ShowOrHideItemRow(item, mOutBoxActivityItemList);
        }

        public void ClearOutBoxItem(string gDocId)
        {
            if (InvokeRequired)
            {
                Invoke(new DeleteFileNameDelegate(ClearOutBoxItem), gDocId);
                return;
            }
            ActivityItem item;
            // An unknown id is ignored; the row is dropped only when the upload queue is shown.
            if (mOutBoxActivityItemList.TryGetValue(gDocId, out item))
            {
                mOutBoxActivityItemList.Remove(gDocId);
                updateUploadQueueTreeNodeText();
                if (mShownList == mOutBoxActivityItemList)
                    RemoveRowOnly(item);
            }
        }

        /// <summary>
        /// The upload progress of a queued item: Information carries progress, Failure an error;
        /// any other status is the item's new upload state.
        /// </summary>
        public void SetOutBoxItemStatus(string uniqueDocId, int pos, string errorMsg, SyncConflictType fileStatus)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the uploader is never held up by the UI thread.
                BeginInvoke(new MethodInvoker(delegate() { SetOutBoxItemStatus(uniqueDocId, pos, errorMsg, fileStatus); }));
                return;
            }
            ActivityItem item;
            // Progress for an item no longer queued is ignored.
            if (!mOutBoxActivityItemList.TryGetValue(uniqueDocId, out item))
                return;
            // The percentage is stored whatever the status.
            item.PercentComplete = pos;
            if (fileStatus == SyncConflictType.Failure)
            {
                item.ConflictType = SyncConflictType.UploadError;
                item.ConflictErrorMessage = errorMsg;
            }
            else if (fileStatus == SyncConflictType.Information)
            {
                // Information at 100 or more means done: pos 100 gives UploadSuccess, pos 40 gives
                // Uploading.
                item.ConflictType = pos >= 100 ? SyncConflictType.UploadSuccess : SyncConflictType.Uploading;
            }
            else
            {
                // Any other status becomes the item's upload state as it is.
                item.ConflictType = fileStatus;
            }
            InvalidateItemRow(item);
        }

        /// <summary>
        /// Runs without Invoke, so it must be called on the UI thread.
        /// </summary>
        public void UpdateUploadCanelledStatus(ActivityItem item)
        {
            item.ConflictType = SyncConflictType.UploadCancelled;
            InvalidateItemRow(item);
            fileInfoCtrl1.Activity = "Upload Cancelled: ";
            fileInfoCtrl1.FilePath = item.FileName;
            fileInfoCtrl1.Status = string.Empty;
        }

        /// <summary>
        /// The name the user gave, shown until the rename is done online (RenameFileName).
        /// </summary>
        public void SetFileRenamed(ActivityItem info, string newName)
        {
            ActivityItem item;
            // Runs without Invoke; for an unknown id the object passed in gets the name.
            if (!mActivityItemList.TryGetValue(info.GDocId, out item))
                item = info;
            // Only the name changes here; the path follows in RenameFileName.
            item.FileName = newName;
            InvalidateItemRow(item);
            fileInfoCtrl1.Activity = "Renaming: ";
            fileInfoCtrl1.FilePath = newName;
            fileInfoCtrl1.Status = string.Empty;
        }

        public void RenameFileName(string gDocId, string newFileName)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate() { RenameFileName(gDocId, newFileName); }));
                return;
            }
            ActivityItem item;
            if (!mActivityItemList.TryGetValue(gDocId, out item))
                return;
            // The file keeps its folder and gets the new name: "C:\d\a.doc" with "b.doc" becomes
            // "C:\d\b.doc".
            item.FileName = newFileName;
            if (!string.IsNullOrEmpty(item.FilePath))
                item.FilePath = Path.Combine(Path.GetDirectoryName(item.FilePath), newFileName);
            // Filtered again, since a search by name may now hide or show the row.
            ShowOrHideItemRow(item, mActivityItemList);
        }

        public void SetFileStarred(string gDocId, string errorMsg, bool bStarred)
        {
            if (InvokeRequired)
            {
                Invoke(new SetFileStarredDelegate(SetFileStarred), gDocId, errorMsg, bStarred);
                return;
            }
            ActivityItem item;
            if (!mActivityItemList.TryGetValue(gDocId, out item))
                return;
            // On an error the item stays as it was and the status bar shows the message.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                DBG.ERROR("DashBoardCtrl::SetFileStarred - " + item.FileName + ": " + errorMsg);
                fileInfoCtrl1.Status = errorMsg;
                return;
            }
            item.Starred = bStarred;
            // The Starred view gains or loses the row.
            ShowOrHideItemRow(item, mActivityItemList);
        }

        public void SetFileHidden(string gDocId, string errorMsg, bool bHidden)
        {
            if (InvokeRequired)
            {
                Invoke(new SetFileStarredDelegate(SetFileHidden), gDocId, errorMsg, bHidden);
                return;
            }
            ActivityItem item;
            if (!mActivityItemList.TryGetValue(gDocId, out item))
                return;
            if (!string.IsNullOrEmpty(errorMsg))
            {
                DBG.ERROR("DashBoardCtrl::SetFileHidden - " + item.FileName + ": " + errorMsg);
                fileInfoCtrl1.Status = errorMsg;
                return;
            }
            item.Hidden = bHidden;
            // The Hidden view gains or loses the row.
            ShowOrHideItemRow(item, mActivityItemList);
        }

        #endregion

        #region Status, access and revisions

        public void UpdateUserLogin()
        {
            onlineStatusCtrl1.SetLoginUser(ConfigManager.Instance.PrimaryEmail);
        }

        public void SetServerStatus(ConfigManager.ServerStatus status)
        {
            onlineStatusCtrl1.SetServerStatus(status);
            // The search setup is renewed with each server status change.
            SetupOfflineSearch();
        }

        public void UpdateDownloadStatus(object data, Exception ex, long pending)
        {
            AsyncProgressInfo info = data as AsyncProgressInfo;
            // Any other data is ignored; the file name is taken from the local path.
            if (info != null)
                UpdateUploadDownloadStatus(false, "Downloading: ", info.ItemStatus, info.GDocID, Path.GetFileName(info.LocalFilePath), info.Percentage, pending, ex);
        }

        /// <summary>
        /// Shows a transfer in the status bar and the progress bar; a download's row shows its
        /// state and percentage too.
        /// </summary>
        public void UpdateUploadDownloadStatus(bool isUpload, string activity, DashBoardItemStatus status, string gDocId, string fileName, int percentage, long pending, Exception ex)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so transfers are never held up by the UI thread.
                BeginInvoke(new MethodInvoker(delegate() { UpdateUploadDownloadStatus(isUpload, activity, status, gDocId, fileName, percentage, pending, ex); }));
                return;
            }
            fileInfoCtrl1.Activity = activity;
            fileInfoCtrl1.FilePath = fileName ?? string.Empty;
            // An error shows its message in parentheses, otherwise the percentage, as "(45%)".
            fileInfoCtrl1.Status = ex != null ? "(" + ex.Message + ")" : string.Format("({0}%)", percentage);
            // Pending transfers show as "3 pending", nothing when there are none; the bar drops to
            // 0 on an error.
            mProgressCtrl.SetValues(pending > 0 ? string.Format("{0} pending", pending) : string.Empty, ex != null ? 0 : percentage);

            ActivityItem item;
            // Only downloads of known documents update a row; uploads show only in the status bar.
            if (!isUpload && !string.IsNullOrEmpty(gDocId) && mActivityItemList.TryGetValue(gDocId, out item))
            {
                item.ItemTransferStatus = ex != null ? DashBoardItemStatus.DownloadError : status;
                item.PercentComplete = percentage;
                InvalidateItemRow(item);
            }
        }

        private bool IsRightPanelVisible()
        {
            // The right panel counts as hidden when its width is 0.
            return mRightPanel.Width > 0;
        }

        private ActivityItem FirstSelectedItem()
        {
            object[] rows = itemsGrid.SelectedDataRows;
            // The first selected row, or null when nothing is selected or it is not an
            // ActivityItem.
            return rows.Length > 0 ? rows[0] as ActivityItem : null;
        }

        /// <summary>
        /// The right panel follows the first selected row: who has access and its local
        /// revisions.
        /// </summary>
        private void item_OnActivityItemCtrlSelected(object sender, SourceGrid.RangeRegionChangedEventArgs e)
        {
            ActivityItem item = FirstSelectedItem();
            LoadContacts(item);
            LoadRevisions(item);
            // Access can be added only to ordinary documents, not to action items, queued uploads
            // or trashed items.
            btnAddContacts.Enabled = item != null && !item.IsActionItem && !item.IsOutBoxItem && !item.IsDeletedItem;
        }

        private void LoadContacts(ActivityItem item)
        {
            mContactListBox.BeginUpdate();
            mContactListBox.Items.Clear();
            // The horizontal scroll width is reset, so a long address from the last item does not
            // keep the scroll bar.
            mContactListBox.HorizontalExtent = 0;
            if (item != null && item.AccessList != null)
            {
                foreach (FileAccessEntry entry in item.AccessList)
                    mContactListBox.Items.Add(entry);
            }
            mContactListBox.EndUpdate();
        }

        private void LoadRevisions(ActivityItem item)
        {
            mRevisionListBox.BeginUpdate();
            mRevisionListBox.Items.Clear();
            if (item != null && item.LocalRevisionList != null)
            {
                foreach (RevisionedFileInfo revision in item.LocalRevisionList)
                    mRevisionListBox.Items.Add(revision);
            }
            mRevisionListBox.EndUpdate();
        }

        /// <summary>
        /// Who has access to a document or folder. A list with others than the owner marks the
        /// document shared.
        /// </summary>
        public void AddDocAccessInfo(bool isFolder, bool readOnly, List<FileAccessEntry> accessList, string gDocId)
        {
            if (InvokeRequired)
            {
                Invoke(new AddDocAccessInfoDelegate2(AddDocAccessInfo), isFolder, readOnly, accessList, gDocId);
                return;
            }
            if (isFolder)
            {
                GDocsFolder folder = (GDocsFolder)mFolderIdList[gDocId];
                TreeNodeEx node = (TreeNodeEx)mTreeNodeList[gDocId];
                // A folder needs both its entry and its node; otherwise the update is dropped.
                if (folder == null || node == null)
                    return;
                folder.ReadOnly = readOnly;
                folder.FileAccessList = accessList;
                node.AccessList = accessList;
                node.CanDrop = !readOnly;
                UpdateTreeNodeAccess(gDocId, folder.OwnerEmail, readOnly);
                return;
            }
            ActivityItem item;
            if (!mActivityItemList.TryGetValue(gDocId, out item))
                return;
            item.AccessList = accessList;
            item.IsReadOnly = readOnly;
            // A document counts as shared when another person owns it or more than one entry has
            // access: the owner alone is not shared, the owner plus one reader is.
            item.Shared = item.OwnerEmail != ConfigManager.Instance.PrimaryEmail || (accessList != null && accessList.Count > 1);
            InvalidateItemRow(item);
            // The right panel is reloaded only when this item is the first selected one.
            if (item == FirstSelectedItem())
                LoadContacts(item);
        }

        public void AddDocAccessInfo(bool isFolder, FileAccessEntry access, string gDocId)
        {
            if (InvokeRequired)
            {
                Invoke(new AddDocAccessInfoDelegate(AddDocAccessInfo), isFolder, access, gDocId);
                return;
            }
            bool readOnly;
            List<FileAccessEntry> list = AccessListOf(isFolder, gDocId, out readOnly);
            if (list == null)
                return;
            // An entry for the same address is replaced, so a new role does not leave two entries
            // for one person.
            list.RemoveAll(delegate(FileAccessEntry entry) { return entry.Email == access.Email; });
            list.Add(access);
            AddDocAccessInfo(isFolder, readOnly, list, gDocId);
        }

        public void RemoveGDocAccessInfo(string gDocId, string email)
        {
            if (InvokeRequired)
            {
                Invoke(new RemoveGDocAccessInfoHandler(RemoveGDocAccessInfo), gDocId, email);
                return;
            }
            // Whether the id is a folder is taken from mFolderIdList.
            bool isFolder = mFolderIdList.ContainsKey(gDocId);
            bool readOnly;
            List<FileAccessEntry> list = AccessListOf(isFolder, gDocId, out readOnly);
            if (list == null)
                return;
            // Every entry with the address is removed, and Shared is worked out again from what is
            // left.
            list.RemoveAll(delegate(FileAccessEntry entry) { return entry.Email == email; });
            AddDocAccessInfo(isFolder, readOnly, list, gDocId);
        }

        /// <summary>
        /// A copy of the known access list of the document or folder (empty when none is known
        /// yet), or null when there is no such document or folder.
        /// </summary>
        private List<FileAccessEntry> AccessListOf(bool isFolder, string gDocId, out bool readOnly)
        {
            readOnly = false;
            object known = null;
            if (isFolder)
            {
                GDocsFolder folder = (GDocsFolder)mFolderIdList[gDocId];
                if (folder == null)
                    return null;
                readOnly = folder.ReadOnly;
                known = folder.FileAccessList;
            }
            else
            {
                ActivityItem item;
                if (!mActivityItemList.TryGetValue(gDocId, out item))
                    return null;
                readOnly = item.IsReadOnly;
                known = item.AccessList;
            }
            // A copy is returned, so the stored list changes only when AddDocAccessInfo assigns
            // the edited list; an access list of any other type counts as empty.
            List<FileAccessEntry> list = known as List<FileAccessEntry>;
            return list == null ? new List<FileAccessEntry>() : new List<FileAccessEntry>(list);
        }

        /// <summary>
        /// A local revision of a document; the newest comes first.
        /// </summary>
        public void AddRevisionedFileInfo(RevisionedFileInfo revFile, string gDocId)
        {
            if (InvokeRequired)
            {
                Invoke(new AddRevisionedFileInfoDelegate(AddRevisionedFileInfo), revFile, gDocId);
                return;
            }
            ActivityItem item;
            if (!mActivityItemList.TryGetValue(gDocId, out item))
                return;
            // The first revision creates the list.
            if (item.LocalRevisionList == null)
                item.LocalRevisionList = new List<RevisionedFileInfo>();
            // A revision with a known path replaces the earlier entry.
            item.LocalRevisionList.RemoveAll(delegate(RevisionedFileInfo known) { return known.RevisionedFilePath == revFile.RevisionedFilePath; });
            item.LocalRevisionList.Add(revFile);
            item.LocalRevisionList.Sort(sOnRowsInserted_Comparer);
            if (item == FirstSelectedItem())
                LoadRevisions(item);
        }

        private static int OnRowsInserted_Comparer(RevisionedFileInfo x, RevisionedFileInfo y)
        {
            // y is compared with x, so the later LastWriteTimeUtc sorts first.
            return y.LastWriteTimeUtc.CompareTo(x.LastWriteTimeUtc);
        }

        /// <summary>
        /// After the user logs off: no documents, folders, queue, conflicts or search are left.
        /// </summary>
        public void PerformLogoutProcess()
        {
            mActivityItemList.Clear();
            mTrashedActivityItemList.Clear();
            mOutBoxActivityItemList.Clear();
            mConflictedActivityItemList.Clear();
            // Each folder node is detached; the fixed nodes stay in the tree.
            foreach (TreeNodeEx node in new ArrayList(mTreeNodeList.Values))
                node.Remove();
            mTreeNodeList.Clear();
            mFolderIdList.Clear();
            latestFolderMap.Clear();
            // With the lists empty the three node texts lose their counts.
            updateTrashTreeNodeText();
            updateUploadQueueTreeNodeText();
            updateActionItemsTreeNodeText();

            LastOnlineSearchResult.Clear();
            // The search term is cleared before ResetSearch, so the next view is not filtered.
            LastSearchString = string.Empty;
            ResetSearch();
            fileInfoCtrl1.Activity = string.Empty;
            fileInfoCtrl1.FilePath = string.Empty;
            fileInfoCtrl1.Status = string.Empty;
            mProgressCtrl.SetValues(string.Empty, 0);
            // The view returns to All Files, which is now empty.
            SetSelectedAllItems();
        }

        #endregion

        #region Splitters

        private void splitter1_MouseDown(object sender, MouseEventArgs e)
        {
            // A tooltip of the grid would stay where the columns move from.
            itemsGrid.ToolTipText = string.Empty;
        }

        private void splitter4_MouseDown(object sender, MouseEventArgs e)
        {
            // The height the drop zone is given back when it is shown again (Preferences).
            splitter4PreviousPosition = splitter4.SplitPosition;
        }

        private void splitter6_MouseDown(object sender, MouseEventArgs e)
        {
            // Records whether the right panel was hidden when the drag began.
            rightPanelNeedsResize = mRightPanel.Width == 0;
        }

        /// <summary>
        /// Dragging the hidden right panel out shows it as the grip button does.
        /// </summary>
        private void splitter6_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // A drag that opens a hidden panel shows it properly and saves "True", so it stays
            // shown.
            if (rightPanelNeedsResize && mRightPanel.Width > 0)
            {
                ShowRightPanel();
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.CONNECT, "Setting", "ShowAccessAndRevisionHistoryColumn", "True");
            }
            rightPanelNeedsResize = false;
            // The columns are resized after every move, as the grid's width changed.
            itemsGrid.ResizeColumns();
        }

        /// <summary>
        /// A click on the splitter of the hidden right panel shows it.
        /// </summary>
        private void splitter6_Click(object sender, EventArgs e)
        {
            // A click with the panel shown does nothing.
            if (mRightPanel.Width == 0)
                btnGripPanel_Click(sender, e);
        }

        private void splitter7_MouseDown(object sender, MouseEventArgs e)
        {
            // The lists' tooltips would stay where the lists move from.
            toolTip2.Hide(mContactListBox);
            // Both lists' tooltips are hidden, not just the one under the mouse.
            toolTip2.Hide(mRevisionListBox);
        }

        #endregion
    }
}
