/*
 * Holds the dashboard user control's state: the image-list keys for folder and category icons, the
 * string names that identify tree nodes, references to selected and special tree nodes, search
 * state, parsers for contact and revision feed entries, and the Windows Forms controls and grid
 * columns that make up the view. Dispose releases the component container and detaches the control
 * from the ActivityItemHelpers singleton's OnActionRaised event, so a disposed dashboard stops
 * receiving raised actions. SendMessage is the Win32 call from user32.dll, declared here for
 * posting window messages to control handles.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows.Forms;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using Google.GData.Documents;

using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Client.UI;
using DrariFen.Client.UI.Classes;
using SGLib = SourceGrid;
using System.Diagnostics.CodeAnalysis;
using DataGridColumn = SourceGrid.DataGridColumn;

namespace DrariFen.Client.UI.UserControls
{
    public partial class DashBoardCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// 260 is the Win32 MAX_PATH, the longest full path in characters including the terminating
        /// null. 248 is the limit for a directory path, which leaves 12 characters so that an 8.3
        /// file name can still be appended within 260.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int MAX_PATH_DIR = 248;

        // These image names are mapped to Resource names for the images, so should not be changed without adjusting Resources.
        private const string FOLDER_CLOSED_IMGKEY = "folderclosed";
        /// <summary>
        /// The suffix _RD or _WR picks the read-only or the writable variant of each folder icon,
        /// so every sharing state needs two resource images.
        /// </summary>
        private const string FOLDER_SHARED_IMGKEY_RD = "icon_sharedfolder";
        private const string FOLDER_SHARED_IMGKEY_WR = "icon_sharedfolder_w";
        /// <summary>
        /// The OWNED and SHARED_MINE keys hold the same strings, so a folder in either state shows
        /// the same icon. Giving them different looks means new resource images and new values
        /// here.
        /// </summary>
        private const string FOLDER_OWNED_IMGKEY_RD = "icon_sharedfolder_bk";
        private const string FOLDER_OWNED_IMGKEY_WR = "icon_sharedfolder_bk_w";
        private const string FOLDER_SHARED_MINE_IMGKEY_RD = "icon_sharedfolder_bk";
        private const string FOLDER_SHARED_MINE_IMGKEY_WR = "icon_sharedfolder_bk_w";

        // These represent the tree node types
        private const string FOLDER_ALL_FILES_IMGKEY = "icon_files";
        /// <summary>
        /// Each key names the icon for one category node in the navigation tree. The keys starting
        /// with icon_g go with the GOOGLE node names below, and the plain doc, ppt and xls keys go
        /// with the OFFICE ones.
        /// </summary>
        private const string FOLDER_DOC_IMGKEY = "icon_doc";
        private const string FOLDER_PPT_IMGKEY = "icon_ppt";
        private const string FOLDER_XLS_IMGKEY = "icon_xls";
        private const string FOLDER_PDF_IMGKEY = "icon_pdf";
        private const string FOLDER_STAR_IMGKEY = "icon_star";
        private const string FOLDER_HIDDEN_IMGKEY = "hidden";
        private const string FOLDER_TRASH_IMGKEY = "icon_delete";
        private const string FOLDER_ACTION_IMGKEY = "icon_needsattention";
        private const string FOLDER_GDOC_IMGKEY = "icon_gdoc";
        private const string FOLDER_GPPT_IMGKEY = "icon_gppt";
        private const string FOLDER_GXLS_IMGKEY = "icon_gxls";

        /// <summary>
        /// The &lt;RootNode&gt; prefix marks a top-level group and the &lt;ItemNode&gt; prefix
        /// marks a category beneath a group, so a node's kind can be told from its name string
        /// alone. These values are identifiers, not display text, so renaming one means changing
        /// every place that looks a node up by that name.
        /// </summary>
        private const string NODE_NAME_ALL_ITEMS = "<RootNode>Items";
        private const string NODE_NAME_MY_FOLDERS = "<RootNode>MyFolders";
        private const string NODE_NAME_SHARED_FOLDERS = "<RootNode>SharedFolders";
        private const string NODE_NAME_ALL_FILES = "<ItemNode>AllFiles";
        private const string NODE_NAME_ALL_GOOGLE_DOCUMENTS = "<ItemNode>AllGoogleDocuments";
        private const string NODE_NAME_ALL_OFFICE_FILES = "<ItemNode>AllOfficeFiles";
        private const string NODE_NAME_ALL_DOCUMENTS = "<ItemNode>AllDocuments";
        private const string NODE_NAME_ALL_PRESENTATIONS = "<ItemNode>AllPresentations";
        private const string NODE_NAME_ALL_SPREADSHEETS = "<ItemNode>AllSpreadsheets";
        private const string NODE_NAME_OFFICE_DOCUMENTS = "<ItemNode>OFFICEDocuments";
        private const string NODE_NAME_OFFICE_PRESENTATIONS = "<ItemNode>OFFICEPresentations";
        private const string NODE_NAME_OFFICE_SPREADSHEETS = "<ItemNode>OFFICESpreadsheets";
        private const string NODE_NAME_GOOGLE_DOCUMENTS = "<ItemNode>GOOGLEDocuments";
        private const string NODE_NAME_GOOGLE_PRESENTATIONS = "<ItemNode>GOOGLEPresentations";
        private const string NODE_NAME_GOOGLE_SPREADSHEETS = "<ItemNode>GOOGLESpreadsheets";
        private const string NODE_NAME_OTHER_FILES = "<ItemNode>OtherFiles";
        private const string NODE_NAME_STARRED = "<ItemNode>Starred";
        private const string NODE_NAME_HIDDEN = "<ItemNode>Hidden";
        private const string NODE_NAME_TRASH = "<ItemNode>Trash";
        private const string NODE_NAME_UPLOAD_QUEUE = "<ItemNode>UploadQueue";
        private const string NODE_NAME_ACTION_ITEMS = "<ItemNode>ActionItems";

        /// <summary>
        /// The filter that matches the navigation node currently chosen in the tree.
        /// </summary>
        private DrariFen.Client.UI.Classes.ActivityItemFilter mSelectedNavigationFilter;
        /// <summary>
        /// All of these node references start as null. Code that reads them before they are
        /// assigned must handle null.
        /// </summary>
        private TreeNodeEx mSelectedTreeNode = null;
        /// <summary>
        /// Kept apart from mSelectedTreeNode so that the earlier selection can still be reached
        /// after the selection changes.
        /// </summary>
        private TreeNodeEx mPreviouslySelectedNode = null;
        /// <summary>
        /// Direct references to the upload-queue, action-items and trash nodes, so these special
        /// nodes can be reached without searching the tree by name.
        /// </summary>
        private TreeNodeEx mUploadQueueTreeNode = null;
        private TreeNodeEx mActionItemsTreeNode = null;
        private TreeNodeEx mTrashItemsTreeNode = null;
        private TreeNodeEx mSavedSelectedNode = null;
        /// <summary>
        /// Starts at -1, a value that no count or index can hold.
        /// </summary>
        private int mSearchTrigger = -1;
        /// <summary>
        /// Starts as an empty string rather than null, so comparing it with new search text needs
        /// no null check.
        /// </summary>
        private string LastSearchString = "";
        /// <summary>
        /// Two separate parsers, one for contact feed entries and one for revision feed entries.
        /// </summary>
        private AtomFeedParser mContactEntryParser;
        private AtomFeedParser mRevisionEntryParser;
        private StatusControlDoubleClickHandler mStatusDoubleClickHandler;
        /// <summary>
        /// Uses the same delegate type as ActivityItemHelpers.OnActionRaised, the event that
        /// Dispose detaches from.
        /// </summary>
        private RaiseAction mRaiseAction;

        /// <summary>
        /// Container for the designer-created components. Dispose releases it, and with it every
        /// component added to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpContentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem releaseNotesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem yourFeedbackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private TopNavigationCtrl topNavigationCtrl1;
        private DrariFen.Client.UI.Classes.ActivityItemGrid itemsGrid;
        private Gartelix.Client.UI.CustomControls.ShapeControl shapeControl1;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.PictureBox btnSearchBusy;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel mLeftPanel;
        private System.Windows.Forms.Panel mRightPanel;
        private System.Windows.Forms.Panel mMiddleContainer;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Splitter splitter3;
        private System.Windows.Forms.Splitter splitter4;
        private System.Windows.Forms.Splitter splitter6;
        private System.Windows.Forms.Splitter splitter7;
        private System.Windows.Forms.Panel mFileInfoContainer;
        private EmbosedLabel embosedLabel2;
        private FileInfoCtrl fileInfoCtrl1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem newFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openLocationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.PictureBox btnAddContacts;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox btnGripPanel;
        private System.Windows.Forms.ToolStripMenuItem showLogToolStripMenuItem;
        private EmbosedLabel embosedLabel5;
        private Panel mLocalRevisionsContainer;
        private ToolStripMenuItem renameFoldertoolStripMenuItem;
        private Panel mContactsContainer;
        private OnlineStatusCtrl onlineStatusCtrl1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem logoutToolStripMenuItem;
        private EmbosedLabel mCountLabel;

        /// <summary>
        /// A typed list of ActivityItem objects, kept next to the grid columns declared after it.
        /// </summary>
        private BoundListEx<ActivityItem> mBoundList;
        /// <summary>
        /// One field per grid column, from star and share through file name and folder to date, so
        /// each column can be reached directly instead of by its index.
        /// </summary>
        private DataGridColumn starGridColmn;
        private DataGridColumn shareGridColumn;
        private DataGridColumn filenameGridColumn;
        private DataGridColumn folderGridColumn;
        private DataGridColumn dateGridColumn;
        private ToolStripSeparator toolStripMenuItem1;
        private Panel panel3;
        private Splitter splitter2;
        private Panel mProgressPanel;
        private ProgressControl mProgressCtrl;
        private Panel mDragAndDropPanel;
        private Panel panel2;
        private ToolStripMenuItem preferencesToolStripMenuItem;
        private Panel panel4;
        private Panel panel5;
        private ActivityItemHeaderView viewColumnHeader;
        private ActivityItemHeaderView viewStarColumnHeader;
        private ActivityItemGenericCell viewCell;
        private ActivityItemSharedCell viewSharedCell;
        private ActivityItemStarCell viewStarCell;
        private ActivityItemFileTypeCell viewFileTypeCell;
        private ActivityItemNameCell viewNameCell;
        private ActivityItemFolderCell viewFolderCell;
        private ActivityItemDateCell viewDateCell;
        private ActivityOutboxItemFolderCell viewOutboxFolderCell;
        private ToolStripMenuItem addMoreFilesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private OpenFileDialog openFileDialog;
        private ToolStripMenuItem filesToolStripMenuItem;
        private ToolStripMenuItem folderToolStripMenuItem;
        private FolderBrowserDialog folderBrowserDialog;
        private ContextMenuStrip normalContextMenu;
        private ToolStripMenuItem mOpenFile;
        private ToolStripMenuItem mOpenInBrowser;
        private ToolStripMenuItem mShareOnline;
        private ToolStripMenuItem mViewAsPDF;
        private ToolStripMenuItem mOpenAsFileType;
        private ToolStripMenuItem mOpenFileLocation;
        private ToolStripSeparator Separator1;
        private ToolStripMenuItem mShareFile;
        private ToolStripMenuItem mStarFile;
        private ToolStripSeparator Separator2;
        private ToolStripMenuItem mDeleteFile;
        private ToolStripMenuItem mRenameFile;
        private ToolStripSeparator Separator3;
        private ToolStripMenuItem mShowFileProperties;
        private ContextMenuStrip conflictContextMenu;
        private ToolStripMenuItem RenameFolder;
        private ContextMenuStrip restoreContextMenu;
        private ToolStripMenuItem mRestoreFile;
        private ContextMenuStrip outboxContextMenu;
        private ToolStripMenuItem mToolStripRemoveFromQueue;
        private ToolStripMenuItem mToolStripRetryUpload;
        private ToolStripMenuItem mHideFile;
        private ToolStripMenuItem mImportAsFileType;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem registrationToolStripMenuItem;
        private ToolStripMenuItem ClearConflict;
        private PictureBox btnSearchMenu;
        private ContextMenuStrip contextMenuSearchOptions;
        private ToolStripMenuItem toolStripSearchAll;
        private ToolStripMenuItem toolStripSearchName;
        private ToolStripMenuItem toolStripSearchFullText;
        private ToolStripMenuItem toolStripMenuDummy;
        private TreeView mFolderView;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem emptyTrashToolStripMenuItem;
        private ToolStripMenuItem refreshNowToolStripMenuItem;
        private ToolStripMenuItem HelpForThisItem;
        private ContextMenuStrip normalContextMenuManyItems;
        private ToolStripMenuItem mDeleteFiles;
        private ToolStripMenuItem accountToolStripMenuItem;
        private ToolStripMenuItem viewOnlineToolStripMenuItem;
        private ToolStripMenuItem shareOnlineToolStripMenuItem;
        private ToolStripMenuItem mOpenFileInGDrive;
        private ListBox mRevisionListBox;
        private ToolTip toolTip2;
        private ContextMenuStrip mRestoreRevCMenu;
        private ToolStripMenuItem mRestoreRevMenu;
        private ToolStripMenuItem mRestoreRevMenuOpen;
        private ToolStripMenuItem advancedToolStripMenuItem;
        private ListBox mContactListBox;

        /// <summary>
        /// The delegate is created once, when the class is first initialised, and shared by every
        /// instance. Each sort of RevisionedFileInfo items can then reuse this one comparison
        /// instead of building a new delegate from the method group on every call.
        /// </summary>
        static Comparison<RevisionedFileInfo> sOnRowsInserted_Comparer = OnRowsInserted_Comparer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only when Dispose is called from code. Managed members such as
            // components and event handlers are touched only in that case, because during
            // finalization they may already have been collected. The unsubscribe below builds a
            // fresh RaiseAction delegate, and it still removes the handler, because delegate
            // equality compares the target object and the method, not the instance.
            if (disposing)
            {
                // components stays null when the designer added nothing that needs disposal, so it
                // is checked before use.
                if (components != null)
                    components.Dispose();
                // The helper outlives the dashboard: it must not raise actions to a disposed one.
                ActivityItemHelpers.Instance.OnActionRaised -= new RaiseAction(item_OnActionRaised);
            }
            // Runs in both the disposing and the finalizer path, so the base UserControl can
            // release its window handle and its own resources.
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The Win32 SendMessage call.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Remembers an earlier position of splitter4. It is 0 until a position is first recorded.
        /// </summary>
        private int splitter4PreviousPosition = 0;

        /// <summary>
        /// All is 0, the default value of the enum, so this matches what the field would
        /// hold without an initializer.
        /// </summary>
        public SearchOptions LastSearchOption = SearchOptions.All;

        /// <summary>
        /// Indicates that the right panel needs to be resized once visible again
        /// </summary>
        private Boolean rightPanelNeedsResize = false;
    }
}
