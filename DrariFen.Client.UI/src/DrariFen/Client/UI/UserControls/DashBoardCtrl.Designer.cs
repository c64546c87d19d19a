namespace DrariFen.Client.UI.UserControls {
    public partial class DashBoardCtrl {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DashBoardCtrl));
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.mLeftPanel = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.mFolderView = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitter4 = new System.Windows.Forms.Splitter();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.mProgressPanel = new System.Windows.Forms.Panel();
            this.mDragAndDropPanel = new System.Windows.Forms.Panel();
            this.splitter6 = new System.Windows.Forms.Splitter();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameFoldertoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewOnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shareOnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRightPanel = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.mContactsContainer = new System.Windows.Forms.Panel();
            this.mContactListBox = new System.Windows.Forms.ListBox();
            this.btnAddContacts = new System.Windows.Forms.PictureBox();
            this.splitter7 = new System.Windows.Forms.Splitter();
            this.panel5 = new System.Windows.Forms.Panel();
            this.mLocalRevisionsContainer = new System.Windows.Forms.Panel();
            this.mRevisionListBox = new System.Windows.Forms.ListBox();
            this.mRestoreRevCMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mRestoreRevMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mRestoreRevMenuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mMiddleContainer = new System.Windows.Forms.Panel();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.mFileInfoContainer = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addMoreFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.folderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.accountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.yourFeedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.showLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpContentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.releaseNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnGripPanel = new System.Windows.Forms.PictureBox();
            this.btnSearchBusy = new System.Windows.Forms.PictureBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.normalContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mOpenFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mOpenInBrowser = new System.Windows.Forms.ToolStripMenuItem();
            this.mViewAsPDF = new System.Windows.Forms.ToolStripMenuItem();
            this.mOpenAsFileType = new System.Windows.Forms.ToolStripMenuItem();
            this.mImportAsFileType = new System.Windows.Forms.ToolStripMenuItem();
            this.mOpenFileLocation = new System.Windows.Forms.ToolStripMenuItem();
            this.mOpenFileInGDrive = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mShareFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mStarFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mHideFile = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mDeleteFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mRenameFile = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mShowFileProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.mShareOnline = new System.Windows.Forms.ToolStripMenuItem();
            this.conflictContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.RenameFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearConflict = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpForThisItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mRestoreFile = new System.Windows.Forms.ToolStripMenuItem();
            this.outboxContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mToolStripRemoveFromQueue = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolStripRetryUpload = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSearchMenu = new System.Windows.Forms.PictureBox();
            this.contextMenuSearchOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuDummy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSearchAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSearchName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSearchFullText = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.emptyTrashToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalContextMenuManyItems = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mDeleteFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.itemsGrid = new DrariFen.Client.UI.Classes.ActivityItemGrid();
            this.fileInfoCtrl1 = new FileInfoCtrl();
            this.embosedLabel2 = new EmbosedLabel();
            this.embosedLabel5 = new EmbosedLabel();
            this.mProgressCtrl = new ProgressControl();
            this.mCountLabel = new EmbosedLabel();
            this.onlineStatusCtrl1 = new OnlineStatusCtrl();
            this.shapeControl1 = new Gartelix.Client.UI.CustomControls.ShapeControl();
            this.topNavigationCtrl1 = new TopNavigationCtrl();
            this.mLeftPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.mProgressPanel.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.mRightPanel.SuspendLayout();
            this.panel4.SuspendLayout();
            this.mContactsContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddContacts)).BeginInit();
            this.panel5.SuspendLayout();
            this.mLocalRevisionsContainer.SuspendLayout();
            this.mRestoreRevCMenu.SuspendLayout();
            this.mMiddleContainer.SuspendLayout();
            this.mFileInfoContainer.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnGripPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSearchBusy)).BeginInit();
            this.normalContextMenu.SuspendLayout();
            this.conflictContextMenu.SuspendLayout();
            this.restoreContextMenu.SuspendLayout();
            this.outboxContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSearchMenu)).BeginInit();
            this.contextMenuSearchOptions.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.normalContextMenuManyItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtSearch.ForeColor = System.Drawing.Color.DarkGray;
            this.txtSearch.Location = new System.Drawing.Point(780, 43);
            this.txtSearch.MaxLength = 100;
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(174, 16);
            this.txtSearch.TabIndex = 9;
            this.txtSearch.Text = "Search...";
            this.txtSearch.Click += new System.EventHandler(this.txtSearch_Click);
            this.txtSearch.Leave += new System.EventHandler(this.txtSearch_Leave);
            this.txtSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyUp);
            this.txtSearch.Enter += new System.EventHandler(this.txtSearch_Enter);
            // 
            // mLeftPanel
            // 
            this.mLeftPanel.Controls.Add(this.panel2);
            this.mLeftPanel.Controls.Add(this.splitter4);
            this.mLeftPanel.Controls.Add(this.panel3);
            this.mLeftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.mLeftPanel.Location = new System.Drawing.Point(0, 77);
            this.mLeftPanel.MaximumSize = new System.Drawing.Size(300, 0);
            this.mLeftPanel.MinimumSize = new System.Drawing.Size(205, 0);
            this.mLeftPanel.Name = "mLeftPanel";
            this.mLeftPanel.Size = new System.Drawing.Size(205, 567);
            this.mLeftPanel.TabIndex = 12;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.mFolderView);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(205, 362);
            this.panel2.TabIndex = 25;
            // 
            // mFolderView
            // 
            this.mFolderView.AllowDrop = true;
            this.mFolderView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.mFolderView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mFolderView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mFolderView.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.mFolderView.ForeColor = System.Drawing.Color.Black;
            this.mFolderView.FullRowSelect = true;
            this.mFolderView.HideSelection = false;
            this.mFolderView.ImageIndex = 0;
            this.mFolderView.ImageList = this.imageList1;
            this.mFolderView.Indent = 19;
            this.mFolderView.ItemHeight = 18;
            this.mFolderView.Location = new System.Drawing.Point(0, 0);
            this.mFolderView.MinimumSize = new System.Drawing.Size(100, 0);
            this.mFolderView.Name = "mFolderView";
            this.mFolderView.SelectedImageIndex = 0;
            this.mFolderView.ShowLines = false;
            this.mFolderView.Size = new System.Drawing.Size(205, 362);
            this.mFolderView.TabIndex = 24;
            this.mFolderView.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.mFolderView_GiveFeedback);
            this.mFolderView.DragLeave += new System.EventHandler(this.mFolderView_DragLeave);
            this.mFolderView.DragDrop += new System.Windows.Forms.DragEventHandler(this.mFolderView_DragDrop);
            this.mFolderView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mFolderView_AfterSelect);
            this.mFolderView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mFolderView_MouseDown);
            this.mFolderView.DragEnter += new System.Windows.Forms.DragEventHandler(this.mFolderView_DragEnter);
            this.mFolderView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mFolderView_KeyDown);
            this.mFolderView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.mFolderView_ItemDrag);
            this.mFolderView.DragOver += new System.Windows.Forms.DragEventHandler(this.mFolderView_DragOver);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            // 
            // splitter4
            // 
            this.splitter4.BackColor = System.Drawing.Color.Gainsboro;
            this.splitter4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter4.Location = new System.Drawing.Point(0, 362);
            this.splitter4.Margin = new System.Windows.Forms.Padding(0);
            this.splitter4.MinSize = 50;
            this.splitter4.Name = "splitter4";
            this.splitter4.Size = new System.Drawing.Size(205, 5);
            this.splitter4.TabIndex = 12;
            this.splitter4.TabStop = false;
            this.splitter4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitter4_MouseDown);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitter2);
            this.panel3.Controls.Add(this.mProgressPanel);
            this.panel3.Controls.Add(this.mDragAndDropPanel);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 367);
            this.panel3.MaximumSize = new System.Drawing.Size(0, 200);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(205, 200);
            this.panel3.TabIndex = 26;
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.Color.Gainsboro;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter2.Location = new System.Drawing.Point(0, 172);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(205, 5);
            this.splitter2.TabIndex = 14;
            this.splitter2.TabStop = false;
            // 
            // mProgressPanel
            // 
            this.mProgressPanel.Controls.Add(this.mProgressCtrl);
            this.mProgressPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mProgressPanel.Location = new System.Drawing.Point(0, 177);
            this.mProgressPanel.Name = "mProgressPanel";
            this.mProgressPanel.Size = new System.Drawing.Size(205, 23);
            this.mProgressPanel.TabIndex = 13;
            // 
            // mDragAndDropPanel
            // 
            this.mDragAndDropPanel.AllowDrop = true;
            this.mDragAndDropPanel.BackgroundImage = Resource.upload_watermark_big3;
            this.mDragAndDropPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.mDragAndDropPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mDragAndDropPanel.Location = new System.Drawing.Point(0, 0);
            this.mDragAndDropPanel.MinimumSize = new System.Drawing.Size(0, 25);
            this.mDragAndDropPanel.Name = "mDragAndDropPanel";
            this.mDragAndDropPanel.Size = new System.Drawing.Size(205, 173);
            this.mDragAndDropPanel.TabIndex = 11;
            this.mDragAndDropPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.mDragAndDropPanel_DragDrop);
            this.mDragAndDropPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.mDragAndDropPanel_DragEnter);
            // 
            // splitter6
            // 
            this.splitter6.BackColor = System.Drawing.Color.Gainsboro;
            this.splitter6.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter6.Location = new System.Drawing.Point(795, 77);
            this.splitter6.MinSize = 65;
            this.splitter6.Name = "splitter6";
            this.splitter6.Size = new System.Drawing.Size(5, 567);
            this.splitter6.TabIndex = 9;
            this.splitter6.TabStop = false;
            this.splitter6.Click += new System.EventHandler(this.splitter6_Click);
            this.splitter6.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter6_SplitterMoved);
            this.splitter6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitter6_MouseDown);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Gainsboro;
            this.splitter1.Location = new System.Drawing.Point(205, 77);
            this.splitter1.MinSize = 205;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(5, 567);
            this.splitter1.TabIndex = 9;
            this.splitter1.TabStop = false;
            this.splitter1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitter1_MouseDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newFolderToolStripMenuItem,
            this.removeFolderToolStripMenuItem,
            this.renameFoldertoolStripMenuItem,
            this.openLocationToolStripMenuItem,
            this.viewOnlineToolStripMenuItem,
            this.shareOnlineToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(164, 136);
            // 
            // newFolderToolStripMenuItem
            // 
            this.newFolderToolStripMenuItem.Image = Resource.add_folder_16x16;
            this.newFolderToolStripMenuItem.Name = "newFolderToolStripMenuItem";
            this.newFolderToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.newFolderToolStripMenuItem.Text = "New Folder";
            this.newFolderToolStripMenuItem.Click += new System.EventHandler(this.newFolderToolStripMenuItem_Click);
            // 
            // removeFolderToolStripMenuItem
            // 
            this.removeFolderToolStripMenuItem.Image = Resource.remove_16x16;
            this.removeFolderToolStripMenuItem.Name = "removeFolderToolStripMenuItem";
            this.removeFolderToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.removeFolderToolStripMenuItem.Text = "Delete";
            this.removeFolderToolStripMenuItem.Click += new System.EventHandler(this.removeFolderToolStripMenuItem_Click);
            // 
            // renameFoldertoolStripMenuItem
            // 
            this.renameFoldertoolStripMenuItem.Image = Resource.icon_editor;
            this.renameFoldertoolStripMenuItem.Name = "renameFoldertoolStripMenuItem";
            this.renameFoldertoolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.renameFoldertoolStripMenuItem.Text = "Rename";
            this.renameFoldertoolStripMenuItem.Click += new System.EventHandler(this.renameFoldertoolStripMenuItem_Click);
            // 
            // openLocationToolStripMenuItem
            // 
            this.openLocationToolStripMenuItem.Image = Resource.icon_openfilelocation;
            this.openLocationToolStripMenuItem.Name = "openLocationToolStripMenuItem";
            this.openLocationToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.openLocationToolStripMenuItem.Text = "Open Location";
            this.openLocationToolStripMenuItem.Visible = false;
            this.openLocationToolStripMenuItem.Click += new System.EventHandler(this.openLocationToolStripMenuItem_Click);
            // 
            // viewOnlineToolStripMenuItem
            // 
            this.viewOnlineToolStripMenuItem.Image = Resource.icon_online;
            this.viewOnlineToolStripMenuItem.Name = "viewOnlineToolStripMenuItem";
            this.viewOnlineToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.viewOnlineToolStripMenuItem.Text = "View Online";
            this.viewOnlineToolStripMenuItem.Click += new System.EventHandler(this.viewOnlineToolStripMenuItem_Click);
            // 
            // shareOnlineToolStripMenuItem
            // 
            this.shareOnlineToolStripMenuItem.Image = Resource.icon_share;
            this.shareOnlineToolStripMenuItem.Name = "shareOnlineToolStripMenuItem";
            this.shareOnlineToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.shareOnlineToolStripMenuItem.Text = "Share Online";
            this.shareOnlineToolStripMenuItem.Click += new System.EventHandler(this.shareOnlineToolStripMenuItem_Click);
            // 
            // mRightPanel
            // 
            this.mRightPanel.Controls.Add(this.panel4);
            this.mRightPanel.Controls.Add(this.splitter7);
            this.mRightPanel.Controls.Add(this.panel5);
            this.mRightPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.mRightPanel.Location = new System.Drawing.Point(800, 77);
            this.mRightPanel.MaximumSize = new System.Drawing.Size(200, 0);
            this.mRightPanel.Name = "mRightPanel";
            this.mRightPanel.Size = new System.Drawing.Size(200, 567);
            this.mRightPanel.TabIndex = 14;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.mContactsContainer);
            this.panel4.Controls.Add(this.btnAddContacts);
            this.panel4.Controls.Add(this.embosedLabel2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(200, 243);
            this.panel4.TabIndex = 19;
            // 
            // mContactsContainer
            // 
            this.mContactsContainer.AutoSize = true;
            this.mContactsContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.mContactsContainer.Controls.Add(this.mContactListBox);
            this.mContactsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mContactsContainer.Location = new System.Drawing.Point(0, 25);
            this.mContactsContainer.Name = "mContactsContainer";
            this.mContactsContainer.Size = new System.Drawing.Size(200, 218);
            this.mContactsContainer.TabIndex = 18;
            // 
            // mContactListBox
            // 
            this.mContactListBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.mContactListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mContactListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mContactListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.mContactListBox.FormattingEnabled = true;
            this.mContactListBox.HorizontalScrollbar = true;
            this.mContactListBox.ItemHeight = 30;
            this.mContactListBox.Location = new System.Drawing.Point(0, 0);
            this.mContactListBox.Name = "mContactListBox";
            this.mContactListBox.Size = new System.Drawing.Size(200, 218);
            this.mContactListBox.Sorted = true;
            this.mContactListBox.TabIndex = 0;
            this.mContactListBox.MouseHover += new System.EventHandler(this.mContactListBox_MouseHover);
            this.mContactListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.mContactListBox_DrawItem);
            // 
            // btnAddContacts
            // 
            this.btnAddContacts.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddContacts.Image = Resource.icon_addshares;
            this.btnAddContacts.Location = new System.Drawing.Point(170, 4);
            this.btnAddContacts.Name = "btnAddContacts";
            this.btnAddContacts.Size = new System.Drawing.Size(16, 16);
            this.btnAddContacts.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnAddContacts.TabIndex = 12;
            this.btnAddContacts.TabStop = false;
            this.btnAddContacts.Visible = false;
            this.btnAddContacts.Click += new System.EventHandler(this.btnAddContacts_Click);
            // 
            // splitter7
            // 
            this.splitter7.BackColor = System.Drawing.Color.Gainsboro;
            this.splitter7.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter7.Location = new System.Drawing.Point(0, 243);
            this.splitter7.Margin = new System.Windows.Forms.Padding(0);
            this.splitter7.MinSize = 100;
            this.splitter7.Name = "splitter7";
            this.splitter7.Size = new System.Drawing.Size(200, 5);
            this.splitter7.TabIndex = 17;
            this.splitter7.TabStop = false;
            this.splitter7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitter7_MouseDown);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.mLocalRevisionsContainer);
            this.panel5.Controls.Add(this.embosedLabel5);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel5.Location = new System.Drawing.Point(0, 248);
            this.panel5.MaximumSize = new System.Drawing.Size(0, 319);
            this.panel5.MinimumSize = new System.Drawing.Size(0, 100);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(200, 319);
            this.panel5.TabIndex = 20;
            // 
            // mLocalRevisionsContainer
            // 
            this.mLocalRevisionsContainer.AutoSize = true;
            this.mLocalRevisionsContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.mLocalRevisionsContainer.Controls.Add(this.mRevisionListBox);
            this.mLocalRevisionsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mLocalRevisionsContainer.Location = new System.Drawing.Point(0, 25);
            this.mLocalRevisionsContainer.Name = "mLocalRevisionsContainer";
            this.mLocalRevisionsContainer.Size = new System.Drawing.Size(200, 294);
            this.mLocalRevisionsContainer.TabIndex = 13;
            // 
            // mRevisionListBox
            // 
            this.mRevisionListBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.mRevisionListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mRevisionListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mRevisionListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.mRevisionListBox.FormattingEnabled = true;
            this.mRevisionListBox.ItemHeight = 50;
            this.mRevisionListBox.Location = new System.Drawing.Point(0, 0);
            this.mRevisionListBox.Name = "mRevisionListBox";
            this.mRevisionListBox.Size = new System.Drawing.Size(200, 294);
            this.mRevisionListBox.TabIndex = 0;
            this.mRevisionListBox.MouseHover += new System.EventHandler(this.mRevisionListBox_MouseHover);
            this.mRevisionListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.mRevisionListBox_DrawItem);
            this.mRevisionListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mRevisionListBox_MouseDown);
            // 
            // mRestoreRevCMenu
            // 
            this.mRestoreRevCMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mRestoreRevMenu,
            this.mRestoreRevMenuOpen});
            this.mRestoreRevCMenu.Name = "mContextMenu";
            this.mRestoreRevCMenu.Size = new System.Drawing.Size(143, 48);
            this.mRestoreRevCMenu.Text = "FileActions";
            // 
            // mRestoreRevMenu
            // 
            this.mRestoreRevMenu.Image = Resource.icon_files;
            this.mRestoreRevMenu.Name = "mRestoreRevMenu";
            this.mRestoreRevMenu.Size = new System.Drawing.Size(142, 22);
            this.mRestoreRevMenu.Text = "Restore File";
            this.mRestoreRevMenu.Click += new System.EventHandler(this.mRestoreRevMenu_Click);
            // 
            // mRestoreRevMenuOpen
            // 
            this.mRestoreRevMenuOpen.Image = Resource.icon_files;
            this.mRestoreRevMenuOpen.Name = "mRestoreRevMenuOpen";
            this.mRestoreRevMenuOpen.Size = new System.Drawing.Size(142, 22);
            this.mRestoreRevMenuOpen.Text = "Open";
            this.mRestoreRevMenuOpen.Click += new System.EventHandler(this.mRestoreRevMenuOpen_Click);
            // 
            // mMiddleContainer
            // 
            this.mMiddleContainer.BackColor = System.Drawing.Color.White;
            this.mMiddleContainer.Controls.Add(this.itemsGrid);
            this.mMiddleContainer.Controls.Add(this.splitter3);
            this.mMiddleContainer.Controls.Add(this.mFileInfoContainer);
            this.mMiddleContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mMiddleContainer.Location = new System.Drawing.Point(210, 77);
            this.mMiddleContainer.Name = "mMiddleContainer";
            this.mMiddleContainer.Size = new System.Drawing.Size(585, 567);
            this.mMiddleContainer.TabIndex = 15;
            // 
            // splitter3
            // 
            this.splitter3.BackColor = System.Drawing.Color.Gainsboro;
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter3.Enabled = false;
            this.splitter3.Location = new System.Drawing.Point(0, 539);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(585, 5);
            this.splitter3.TabIndex = 9;
            this.splitter3.TabStop = false;
            // 
            // mFileInfoContainer
            // 
            this.mFileInfoContainer.BackgroundImage = Resource.header_bg;
            this.mFileInfoContainer.Controls.Add(this.fileInfoCtrl1);
            this.mFileInfoContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mFileInfoContainer.Location = new System.Drawing.Point(0, 544);
            this.mFileInfoContainer.Name = "mFileInfoContainer";
            this.mFileInfoContainer.Size = new System.Drawing.Size(585, 23);
            this.mFileInfoContainer.TabIndex = 8;
            // 
            // toolTip1
            // 
            this.toolTip1.BackColor = System.Drawing.Color.Gainsboro;
            this.toolTip1.IsBalloon = true;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.BackColor = System.Drawing.Color.Gray;
            this.menuStrip1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(1000, 25);
            this.menuStrip1.TabIndex = 6;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMoreFilesToolStripMenuItem,
            this.refreshNowToolStripMenuItem,
            this.toolStripMenuItem3,
            this.logoutToolStripMenuItem});
            this.fileToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(39, 21);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // addMoreFilesToolStripMenuItem
            // 
            this.addMoreFilesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filesToolStripMenuItem,
            this.folderToolStripMenuItem});
            this.addMoreFilesToolStripMenuItem.Name = "addMoreFilesToolStripMenuItem";
            this.addMoreFilesToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.addMoreFilesToolStripMenuItem.Text = "Add";
            // 
            // filesToolStripMenuItem
            // 
            this.filesToolStripMenuItem.Name = "filesToolStripMenuItem";
            this.filesToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.filesToolStripMenuItem.Text = "Files...";
            this.filesToolStripMenuItem.Click += new System.EventHandler(this.addMoreFilesToolStripMenuItem_Click);
            // 
            // folderToolStripMenuItem
            // 
            this.folderToolStripMenuItem.Name = "folderToolStripMenuItem";
            this.folderToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.folderToolStripMenuItem.Text = "Folder...";
            this.folderToolStripMenuItem.Click += new System.EventHandler(this.folderToolStripMenuItem_Click);
            // 
            // refreshNowToolStripMenuItem
            // 
            this.refreshNowToolStripMenuItem.Name = "refreshNowToolStripMenuItem";
            this.refreshNowToolStripMenuItem.ShortcutKeyDisplayString = "F5";
            this.refreshNowToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.refreshNowToolStripMenuItem.Text = "&Refresh Now";
            this.refreshNowToolStripMenuItem.Click += new System.EventHandler(this.refreshNowToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(173, 6);
            // 
            // logoutToolStripMenuItem
            // 
            this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
            this.logoutToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+L";
            this.logoutToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.logoutToolStripMenuItem.Text = "&Logout";
            this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.preferencesToolStripMenuItem,
            this.registrationToolStripMenuItem,
            this.accountToolStripMenuItem,
            this.advancedToolStripMenuItem});
            this.settingsToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.settingsToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(64, 21);
            this.settingsToolStripMenuItem.Text = "&Settings";
            this.settingsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.settingsToolStripMenuItem_DropDownOpening);
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            this.preferencesToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.preferencesToolStripMenuItem.Text = "Preferences...";
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferencesToolStripMenuItem_Click);
            // 
            // registrationToolStripMenuItem
            // 
            this.registrationToolStripMenuItem.Name = "registrationToolStripMenuItem";
            this.registrationToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.registrationToolStripMenuItem.Text = "Registration...";
            this.registrationToolStripMenuItem.Click += new System.EventHandler(this.registrationToolStripMenuItem_Click);
            // 
            // accountToolStripMenuItem
            // 
            this.accountToolStripMenuItem.Name = "accountToolStripMenuItem";
            this.accountToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.accountToolStripMenuItem.Text = "Account...";
            this.accountToolStripMenuItem.Click += new System.EventHandler(this.accountToolStripMenuItem_Click);
            // 
            // advancedToolStripMenuItem
            // 
            this.advancedToolStripMenuItem.Name = "advancedToolStripMenuItem";
            this.advancedToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.advancedToolStripMenuItem.Text = "Advanced...";
            this.advancedToolStripMenuItem.Click += new System.EventHandler(this.advancedPreferencesToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.yourFeedbackToolStripMenuItem,
            this.toolStripMenuItem2,
            this.showLogToolStripMenuItem,
            this.helpContentsToolStripMenuItem,
            this.releaseNotesToolStripMenuItem,
            this.toolStripMenuItem1,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.helpToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(45, 21);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // yourFeedbackToolStripMenuItem
            // 
            this.yourFeedbackToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.yourFeedbackToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.yourFeedbackToolStripMenuItem.Name = "yourFeedbackToolStripMenuItem";
            this.yourFeedbackToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.yourFeedbackToolStripMenuItem.Text = "&Send Feedback...";
            this.yourFeedbackToolStripMenuItem.Click += new System.EventHandler(this.yourFeedbackToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(206, 22);
            this.toolStripMenuItem2.Text = "&Check for Updates";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // showLogToolStripMenuItem
            // 
            this.showLogToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.showLogToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.showLogToolStripMenuItem.Name = "showLogToolStripMenuItem";
            this.showLogToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.showLogToolStripMenuItem.Text = "&Show Logs";
            this.showLogToolStripMenuItem.Click += new System.EventHandler(this.showLogToolStripMenuItem_Click);
            // 
            // helpContentsToolStripMenuItem
            // 
            this.helpContentsToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.helpContentsToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.helpContentsToolStripMenuItem.Name = "helpContentsToolStripMenuItem";
            this.helpContentsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.helpContentsToolStripMenuItem.Text = "Online &Documentation";
            this.helpContentsToolStripMenuItem.Click += new System.EventHandler(this.helpContentsToolStripMenuItem_Click);
            // 
            // releaseNotesToolStripMenuItem
            // 
            this.releaseNotesToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.releaseNotesToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.releaseNotesToolStripMenuItem.Name = "releaseNotesToolStripMenuItem";
            this.releaseNotesToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.releaseNotesToolStripMenuItem.Text = "&Online Support";
            this.releaseNotesToolStripMenuItem.Click += new System.EventHandler(this.releaseNotesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(203, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.aboutToolStripMenuItem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gray;
            this.panel1.Controls.Add(this.mCountLabel);
            this.panel1.Controls.Add(this.onlineStatusCtrl1);
            this.panel1.Controls.Add(this.btnGripPanel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 644);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1000, 26);
            this.panel1.TabIndex = 11;
            // 
            // btnGripPanel
            // 
            this.btnGripPanel.BackColor = System.Drawing.Color.Transparent;
            this.btnGripPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGripPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnGripPanel.Image = Resource.hide;
            this.btnGripPanel.Location = new System.Drawing.Point(970, 0);
            this.btnGripPanel.Name = "btnGripPanel";
            this.btnGripPanel.Size = new System.Drawing.Size(30, 26);
            this.btnGripPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnGripPanel.TabIndex = 3;
            this.btnGripPanel.TabStop = false;
            this.btnGripPanel.Click += new System.EventHandler(this.btnGripPanel_Click);
            // 
            // btnSearchBusy
            // 
            this.btnSearchBusy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearchBusy.Image = Resource.Close;
            this.btnSearchBusy.Location = new System.Drawing.Point(963, 39);
            this.btnSearchBusy.Name = "btnSearchBusy";
            this.btnSearchBusy.Size = new System.Drawing.Size(23, 25);
            this.btnSearchBusy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnSearchBusy.TabIndex = 10;
            this.btnSearchBusy.TabStop = false;
            this.btnSearchBusy.Tag = "C";
            this.btnSearchBusy.Click += new System.EventHandler(this.btnSearchBusy_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.AddExtension = false;
            this.openFileDialog.Filter = "All Files (*.*)|*.*";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            this.openFileDialog.Title = "Browse for files to upload...";
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = "Browse for folder to upload...";
            this.folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // normalContextMenu
            // 
            this.normalContextMenu.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.normalContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mOpenFile,
            this.mOpenInBrowser,
            this.mViewAsPDF,
            this.mOpenAsFileType,
            this.mImportAsFileType,
            this.mOpenFileLocation,
            this.mOpenFileInGDrive,
            this.Separator1,
            this.mShareFile,
            this.mStarFile,
            this.mHideFile,
            this.Separator2,
            this.mDeleteFile,
            this.mRenameFile,
            this.Separator3,
            this.mShowFileProperties,
            this.toolStripMenuItem4,
            this.mShareOnline});
            this.normalContextMenu.Name = "mContextMenu";
            this.normalContextMenu.Size = new System.Drawing.Size(232, 336);
            this.normalContextMenu.Text = "FileActions";
            this.normalContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.normalContextMenu_Opening);
            // 
            // mOpenFile
            // 
            this.mOpenFile.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOpenFile.Image = Resource.icon_files;
            this.mOpenFile.Name = "mOpenFile";
            this.mOpenFile.Size = new System.Drawing.Size(231, 22);
            this.mOpenFile.Text = "Open...";
            this.mOpenFile.Visible = false;
            this.mOpenFile.Click += new System.EventHandler(this.mOpenFile_Click);
            // 
            // mOpenInBrowser
            // 
            this.mOpenInBrowser.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOpenInBrowser.Image = Resource.icon_online;
            this.mOpenInBrowser.Name = "mOpenInBrowser";
            this.mOpenInBrowser.Size = new System.Drawing.Size(231, 22);
            this.mOpenInBrowser.Text = "View Online";
            this.mOpenInBrowser.Visible = false;
            this.mOpenInBrowser.Click += new System.EventHandler(this.mOpenInBrowser_Click);
            // 
            // mViewAsPDF
            // 
            this.mViewAsPDF.Image = Resource.icon_pdf;
            this.mViewAsPDF.Name = "mViewAsPDF";
            this.mViewAsPDF.Size = new System.Drawing.Size(231, 22);
            this.mViewAsPDF.Text = "View As PDF";
            this.mViewAsPDF.Visible = false;
            this.mViewAsPDF.Click += new System.EventHandler(this.mViewAsPDF_Click);
            // 
            // mOpenAsFileType
            // 
            this.mOpenAsFileType.Image = Resource.icon_doc;
            this.mOpenAsFileType.Name = "mOpenAsFileType";
            this.mOpenAsFileType.Size = new System.Drawing.Size(231, 22);
            this.mOpenAsFileType.Text = "Open As New {0}";
            this.mOpenAsFileType.Click += new System.EventHandler(this.mOpenAsFileType_Click);
            // 
            // mImportAsFileType
            // 
            this.mImportAsFileType.Image = Resource.gicon_doc;
            this.mImportAsFileType.Name = "mImportAsFileType";
            this.mImportAsFileType.Size = new System.Drawing.Size(231, 22);
            this.mImportAsFileType.Text = "Convert {0} to Google Docs";
            this.mImportAsFileType.Click += new System.EventHandler(this.mImportAsFileType_Click);
            // 
            // mOpenFileLocation
            // 
            this.mOpenFileLocation.Image = Resource.icon_openfilelocation;
            this.mOpenFileLocation.Name = "mOpenFileLocation";
            this.mOpenFileLocation.Size = new System.Drawing.Size(231, 22);
            this.mOpenFileLocation.Text = "Open File Location";
            this.mOpenFileLocation.Visible = false;
            this.mOpenFileLocation.Click += new System.EventHandler(this.mOpenFileLocation_Click);
            // 
            // mOpenFileInGDrive
            // 
            this.mOpenFileInGDrive.Image = Resource.gdrive;
            this.mOpenFileInGDrive.Name = "mOpenFileInGDrive";
            this.mOpenFileInGDrive.Size = new System.Drawing.Size(231, 22);
            this.mOpenFileInGDrive.Text = "Open File in GDrive";
            this.mOpenFileInGDrive.Visible = false;
            this.mOpenFileInGDrive.Click += new System.EventHandler(this.mOpenFileInGDrive_Click);
            // 
            // Separator1
            // 
            this.Separator1.Name = "Separator1";
            this.Separator1.Size = new System.Drawing.Size(228, 6);
            // 
            // mShareFile
            // 
            this.mShareFile.Image = Resource.icon_share;
            this.mShareFile.Name = "mShareFile";
            this.mShareFile.Size = new System.Drawing.Size(231, 22);
            this.mShareFile.Text = "Share";
            this.mShareFile.Click += new System.EventHandler(this.mShareFile_Click);
            // 
            // mStarFile
            // 
            this.mStarFile.Image = Resource.icon_star;
            this.mStarFile.Name = "mStarFile";
            this.mStarFile.Size = new System.Drawing.Size(231, 22);
            this.mStarFile.Text = "Star";
            this.mStarFile.Click += new System.EventHandler(this.mStarFile_Click);
            // 
            // mHideFile
            // 
            this.mHideFile.Image = Resource.Hidden;
            this.mHideFile.Name = "mHideFile";
            this.mHideFile.Size = new System.Drawing.Size(231, 22);
            this.mHideFile.Text = "Hide";
            this.mHideFile.Click += new System.EventHandler(this.mHideFile_Click);
            // 
            // Separator2
            // 
            this.Separator2.Name = "Separator2";
            this.Separator2.Size = new System.Drawing.Size(228, 6);
            // 
            // mDeleteFile
            // 
            this.mDeleteFile.Image = Resource.icon_delete;
            this.mDeleteFile.Name = "mDeleteFile";
            this.mDeleteFile.Size = new System.Drawing.Size(231, 22);
            this.mDeleteFile.Text = "Delete";
            this.mDeleteFile.Click += new System.EventHandler(this.mDeleteFile_Click);
            // 
            // mRenameFile
            // 
            this.mRenameFile.Image = Resource.icon_renamev2;
            this.mRenameFile.Name = "mRenameFile";
            this.mRenameFile.Size = new System.Drawing.Size(231, 22);
            this.mRenameFile.Text = "Rename";
            this.mRenameFile.Click += new System.EventHandler(this.mRenameFile_Click);
            // 
            // Separator3
            // 
            this.Separator3.Name = "Separator3";
            this.Separator3.Size = new System.Drawing.Size(228, 6);
            this.Separator3.Visible = false;
            // 
            // mShowFileProperties
            // 
            this.mShowFileProperties.Image = Resource.unknown;
            this.mShowFileProperties.Name = "mShowFileProperties";
            this.mShowFileProperties.Size = new System.Drawing.Size(231, 22);
            this.mShowFileProperties.Text = "Properties";
            this.mShowFileProperties.Visible = false;
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(228, 6);
            // 
            // mShareOnline
            // 
            this.mShareOnline.Image = Resource.icon_share;
            this.mShareOnline.Name = "mShareOnline";
            this.mShareOnline.Size = new System.Drawing.Size(231, 22);
            this.mShareOnline.Text = "Share Online";
            this.mShareOnline.Click += new System.EventHandler(this.mShareOnline_Click);
            // 
            // conflictContextMenu
            // 
            this.conflictContextMenu.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.conflictContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.RenameFolder,
            this.ClearConflict,
            this.HelpForThisItem});
            this.conflictContextMenu.Name = "mConflictContextMenu";
            this.conflictContextMenu.Size = new System.Drawing.Size(181, 70);
            this.conflictContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.conflictContextMenu_Opening);
            // 
            // RenameFolder
            // 
            this.RenameFolder.Name = "RenameFolder";
            this.RenameFolder.Size = new System.Drawing.Size(180, 22);
            this.RenameFolder.Text = "Rename Folder";
            this.RenameFolder.Click += new System.EventHandler(this.mConflictContextMenuItem_Click);
            // 
            // ClearConflict
            // 
            this.ClearConflict.Name = "ClearConflict";
            this.ClearConflict.Size = new System.Drawing.Size(180, 22);
            this.ClearConflict.Text = "Clear this Conflict";
            this.ClearConflict.Click += new System.EventHandler(this.mConflictContextMenuItem_Click);
            // 
            // HelpForThisItem
            // 
            this.HelpForThisItem.Name = "HelpForThisItem";
            this.HelpForThisItem.Size = new System.Drawing.Size(180, 22);
            this.HelpForThisItem.Text = "Help for this Item";
            this.HelpForThisItem.Click += new System.EventHandler(this.mConflictContextMenuItem_Click);
            // 
            // restoreContextMenu
            // 
            this.restoreContextMenu.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.restoreContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mRestoreFile});
            this.restoreContextMenu.Name = "mContextMenu";
            this.restoreContextMenu.Size = new System.Drawing.Size(151, 26);
            this.restoreContextMenu.Text = "FileActions";
            // 
            // mRestoreFile
            // 
            this.mRestoreFile.Image = Resource.icon_files;
            this.mRestoreFile.Name = "mRestoreFile";
            this.mRestoreFile.Size = new System.Drawing.Size(150, 22);
            this.mRestoreFile.Text = "Restore File";
            this.mRestoreFile.Click += new System.EventHandler(this.mRestoreFile_Click);
            // 
            // outboxContextMenu
            // 
            this.outboxContextMenu.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.outboxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mToolStripRemoveFromQueue,
            this.mToolStripRetryUpload});
            this.outboxContextMenu.Name = "mOutboxContextMenu";
            this.outboxContextMenu.Size = new System.Drawing.Size(198, 48);
            this.outboxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.outboxContextMenu_Opening);
            // 
            // mToolStripRemoveFromQueue
            // 
            this.mToolStripRemoveFromQueue.Name = "mToolStripRemoveFromQueue";
            this.mToolStripRemoveFromQueue.Size = new System.Drawing.Size(197, 22);
            this.mToolStripRemoveFromQueue.Text = "Remove from Queue";
            this.mToolStripRemoveFromQueue.Click += new System.EventHandler(this.mOutboxContextMenuItem_Click);
            // 
            // mToolStripRetryUpload
            // 
            this.mToolStripRetryUpload.Name = "mToolStripRetryUpload";
            this.mToolStripRetryUpload.Size = new System.Drawing.Size(197, 22);
            this.mToolStripRetryUpload.Text = "Retry Upload";
            this.mToolStripRetryUpload.Click += new System.EventHandler(this.mOutboxContextMenuItem_Click);
            // 
            // btnSearchMenu
            // 
            this.btnSearchMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearchMenu.Image = Resource.icon_search2;
            this.btnSearchMenu.Location = new System.Drawing.Point(740, 39);
            this.btnSearchMenu.Name = "btnSearchMenu";
            this.btnSearchMenu.Size = new System.Drawing.Size(34, 25);
            this.btnSearchMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnSearchMenu.TabIndex = 16;
            this.btnSearchMenu.TabStop = false;
            this.btnSearchMenu.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnSearchMenu_MouseClick);
            // 
            // contextMenuSearchOptions
            // 
            this.contextMenuSearchOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuDummy,
            this.toolStripSearchAll,
            this.toolStripSearchName,
            this.toolStripSearchFullText});
            this.contextMenuSearchOptions.Name = "contextMenuSearchOptions";
            this.contextMenuSearchOptions.ShowCheckMargin = true;
            this.contextMenuSearchOptions.ShowImageMargin = false;
            this.contextMenuSearchOptions.Size = new System.Drawing.Size(139, 92);
            this.contextMenuSearchOptions.Text = "Search";
            this.contextMenuSearchOptions.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuSearchOptions_Opening);
            // 
            // toolStripMenuDummy
            // 
            this.toolStripMenuDummy.Enabled = false;
            this.toolStripMenuDummy.Name = "toolStripMenuDummy";
            this.toolStripMenuDummy.Size = new System.Drawing.Size(138, 22);
            this.toolStripMenuDummy.Text = "Search";
            // 
            // toolStripSearchAll
            // 
            this.toolStripSearchAll.Name = "toolStripSearchAll";
            this.toolStripSearchAll.Size = new System.Drawing.Size(138, 22);
            this.toolStripSearchAll.Text = "   All";
            this.toolStripSearchAll.Click += new System.EventHandler(this.toolStripSearchAll_Click);
            // 
            // toolStripSearchName
            // 
            this.toolStripSearchName.Name = "toolStripSearchName";
            this.toolStripSearchName.Size = new System.Drawing.Size(138, 22);
            this.toolStripSearchName.Text = "   Filename";
            this.toolStripSearchName.Click += new System.EventHandler(this.toolStripSearchName_Click);
            // 
            // toolStripSearchFullText
            // 
            this.toolStripSearchFullText.Name = "toolStripSearchFullText";
            this.toolStripSearchFullText.Size = new System.Drawing.Size(138, 22);
            this.toolStripSearchFullText.Text = "   Contents";
            this.toolStripSearchFullText.Click += new System.EventHandler(this.toolStripSearchFullText_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.emptyTrashToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip1";
            this.contextMenuStrip2.Size = new System.Drawing.Size(146, 26);
            // 
            // emptyTrashToolStripMenuItem
            // 
            this.emptyTrashToolStripMenuItem.Image = Resource.icon_empty_trash;
            this.emptyTrashToolStripMenuItem.Name = "emptyTrashToolStripMenuItem";
            this.emptyTrashToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.emptyTrashToolStripMenuItem.Text = "Empty Trash";
            this.emptyTrashToolStripMenuItem.Click += new System.EventHandler(this.emptyTrashToolStripMenuItem_Click);
            // 
            // normalContextMenuManyItems
            // 
            this.normalContextMenuManyItems.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.normalContextMenuManyItems.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mDeleteFiles});
            this.normalContextMenuManyItems.Name = "mContextMenu";
            this.normalContextMenuManyItems.Size = new System.Drawing.Size(120, 26);
            this.normalContextMenuManyItems.Text = "FileActions";
            // 
            // mDeleteFiles
            // 
            this.mDeleteFiles.Image = Resource.icon_delete;
            this.mDeleteFiles.Name = "mDeleteFiles";
            this.mDeleteFiles.Size = new System.Drawing.Size(119, 22);
            this.mDeleteFiles.Text = "Delete";
            this.mDeleteFiles.Click += new System.EventHandler(this.mDeleteFile_Click);
            // 
            // toolTip2
            // 
            this.toolTip2.AutoPopDelay = 5000;
            this.toolTip2.InitialDelay = 20;
            this.toolTip2.ReshowDelay = 100;
            // 
            // itemsGrid
            // 
            this.itemsGrid.AllowDrop = true;
            this.itemsGrid.AutoStretchColumnsToFitWidth = true;
            this.itemsGrid.BackColor = System.Drawing.Color.White;
            this.itemsGrid.DeleteQuestionMessage =  "Are you sure to delete all the selected rows?";
            this.itemsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemsGrid.EnableSort = false;
            this.itemsGrid.FixedRows = 1;
            this.itemsGrid.Location = new System.Drawing.Point(0, 0);
            this.itemsGrid.Name = "itemsGrid";
            this.itemsGrid.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.itemsGrid.Size = new System.Drawing.Size(585, 539);
            this.itemsGrid.TabIndex = 10;
            this.itemsGrid.TabStop = true;
            this.itemsGrid.ToolTipText = "";
            this.itemsGrid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.itemsGrid_PreviewKeyDown);
            this.itemsGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.itemsGrid_DragDrop);
            this.itemsGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.itemsGrid_DragEnter);
            // 
            // fileInfoCtrl1
            // 
            this.fileInfoCtrl1.Activity = "";
            this.fileInfoCtrl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fileInfoCtrl1.BackgroundImage")));
            this.fileInfoCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileInfoCtrl1.FilePath = "";
            this.fileInfoCtrl1.Location = new System.Drawing.Point(0, 0);
            this.fileInfoCtrl1.Name = "fileInfoCtrl1";
            this.fileInfoCtrl1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.fileInfoCtrl1.Size = new System.Drawing.Size(585, 23);
            this.fileInfoCtrl1.Status = "";
            this.fileInfoCtrl1.TabIndex = 0;
            // 
            // embosedLabel2
            // 
            this.embosedLabel2.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel2.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel2.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel2.AutoHeight = 14;
            this.embosedLabel2.AutoScrollParent = false;
            this.embosedLabel2.AutoWidth = false;
            this.embosedLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.embosedLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.embosedLabel2.EnableHyphen = false;
            this.embosedLabel2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(83)))), ((int)(((byte)(140)))));
            this.embosedLabel2.FormatText = "";
            this.embosedLabel2.IsField = false;
            this.embosedLabel2.IsLink = false;
            this.embosedLabel2.IsProgressBar = false;
            this.embosedLabel2.LabelText = "PEOPLE WITH ACCESS";
            this.embosedLabel2.LineColor1 = System.Drawing.Color.Silver;
            this.embosedLabel2.LineColor2 = System.Drawing.Color.Silver;
            this.embosedLabel2.LinePosition = new System.Drawing.Point(0, 12);
            this.embosedLabel2.LineThickness = 1;
            this.embosedLabel2.Location = new System.Drawing.Point(0, 0);
            this.embosedLabel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel2.Name = "embosedLabel2";
            this.embosedLabel2.Percentage = 0;
            this.embosedLabel2.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel2.ShadowLeft = 1;
            this.embosedLabel2.ShadowTop = 1;
            this.embosedLabel2.ShowLine = true;
            this.embosedLabel2.ShowShadow = false;
            this.embosedLabel2.Size = new System.Drawing.Size(200, 25);
            this.embosedLabel2.TabIndex = 5;
            this.embosedLabel2.Tag = "off";
            this.embosedLabel2.TextLeft = 0;
            this.embosedLabel2.TextLeftOnRectangle = 10;
            this.embosedLabel2.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel2.TextTop = 0;
            this.embosedLabel2.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // embosedLabel5
            // 
            this.embosedLabel5.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.embosedLabel5.AlignmentMode = TextAlignMode.Rectangle;
            this.embosedLabel5.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.embosedLabel5.AutoHeight = 14;
            this.embosedLabel5.AutoScrollParent = false;
            this.embosedLabel5.AutoWidth = false;
            this.embosedLabel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(249)))), ((int)(((byte)(254)))));
            this.embosedLabel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.embosedLabel5.EnableHyphen = false;
            this.embosedLabel5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.embosedLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(83)))), ((int)(((byte)(140)))));
            this.embosedLabel5.FormatText = "";
            this.embosedLabel5.IsField = false;
            this.embosedLabel5.IsLink = false;
            this.embosedLabel5.IsProgressBar = false;
            this.embosedLabel5.LabelText = "LOCAL REVISIONS";
            this.embosedLabel5.LineColor1 = System.Drawing.Color.Silver;
            this.embosedLabel5.LineColor2 = System.Drawing.Color.Silver;
            this.embosedLabel5.LinePosition = new System.Drawing.Point(0, 12);
            this.embosedLabel5.LineThickness = 1;
            this.embosedLabel5.Location = new System.Drawing.Point(0, 0);
            this.embosedLabel5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.embosedLabel5.Name = "embosedLabel5";
            this.embosedLabel5.Percentage = 0;
            this.embosedLabel5.ShadowColor = System.Drawing.Color.Black;
            this.embosedLabel5.ShadowLeft = 1;
            this.embosedLabel5.ShadowTop = 1;
            this.embosedLabel5.ShowLine = true;
            this.embosedLabel5.ShowShadow = false;
            this.embosedLabel5.Size = new System.Drawing.Size(200, 25);
            this.embosedLabel5.TabIndex = 15;
            this.embosedLabel5.Tag = "off";
            this.embosedLabel5.TextLeft = 0;
            this.embosedLabel5.TextLeftOnRectangle = 10;
            this.embosedLabel5.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.embosedLabel5.TextTop = 0;
            this.embosedLabel5.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // mProgressCtrl
            // 
            this.mProgressCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mProgressCtrl.BackColor = System.Drawing.Color.LightGray;
            this.mProgressCtrl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mProgressCtrl.BackgroundImage")));
            this.mProgressCtrl.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mProgressCtrl.Location = new System.Drawing.Point(3, 3);
            this.mProgressCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.mProgressCtrl.Name = "mProgressCtrl";
            this.mProgressCtrl.PositionText = "0%";
            this.mProgressCtrl.PositionValue = 0;
            this.mProgressCtrl.ProgressMaxValue = 100;
            this.mProgressCtrl.ProgressText = "";
            this.mProgressCtrl.Size = new System.Drawing.Size(199, 17);
            this.mProgressCtrl.TabIndex = 2;
            // 
            // mCountLabel
            // 
            this.mCountLabel.AlignmentHorizantal = System.Drawing.StringAlignment.Near;
            this.mCountLabel.AlignmentMode = TextAlignMode.Rectangle;
            this.mCountLabel.AlignmentVertical = System.Drawing.StringAlignment.Center;
            this.mCountLabel.AutoHeight = 14;
            this.mCountLabel.AutoScrollParent = false;
            this.mCountLabel.AutoWidth = false;
            this.mCountLabel.BackColor = System.Drawing.Color.Transparent;
            this.mCountLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.mCountLabel.EnableHyphen = true;
            this.mCountLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mCountLabel.ForeColor = System.Drawing.Color.White;
            this.mCountLabel.FormatText = "";
            this.mCountLabel.IsField = false;
            this.mCountLabel.IsLink = false;
            this.mCountLabel.IsProgressBar = false;
            this.mCountLabel.LabelText = "0 items";
            this.mCountLabel.LineColor1 = System.Drawing.Color.White;
            this.mCountLabel.LineColor2 = System.Drawing.Color.Black;
            this.mCountLabel.LinePosition = new System.Drawing.Point(0, 0);
            this.mCountLabel.LineThickness = 1;
            this.mCountLabel.Location = new System.Drawing.Point(487, 0);
            this.mCountLabel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.mCountLabel.Name = "mCountLabel";
            this.mCountLabel.Percentage = 0;
            this.mCountLabel.ShadowColor = System.Drawing.Color.Black;
            this.mCountLabel.ShadowLeft = 1;
            this.mCountLabel.ShadowTop = 1;
            this.mCountLabel.ShowLine = false;
            this.mCountLabel.ShowShadow = false;
            this.mCountLabel.Size = new System.Drawing.Size(228, 26);
            this.mCountLabel.TabIndex = 9;
            this.mCountLabel.Tag = "off";
            this.mCountLabel.TextLeft = 0;
            this.mCountLabel.TextLeftOnRectangle = 1;
            this.mCountLabel.TextRenderingType = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.mCountLabel.TextTop = 0;
            this.mCountLabel.TrimType = System.Drawing.StringTrimming.Character;
            // 
            // onlineStatusCtrl1
            // 
            this.onlineStatusCtrl1.BackColor = System.Drawing.Color.Transparent;
            this.onlineStatusCtrl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.onlineStatusCtrl1.Location = new System.Drawing.Point(0, 0);
            this.onlineStatusCtrl1.Name = "onlineStatusCtrl1";
            this.onlineStatusCtrl1.Size = new System.Drawing.Size(487, 26);
            this.onlineStatusCtrl1.TabIndex = 5;
            this.onlineStatusCtrl1.Load += new System.EventHandler(this.onlineStatusCtrl1_Load);
            // 
            // shapeControl1
            // 
            this.shapeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.shapeControl1.AutoHeight = 30;
            this.shapeControl1.AutoWidth = false;
            this.shapeControl1.BackColor = System.Drawing.Color.Transparent;
            this.shapeControl1.BorderColor = System.Drawing.Color.DarkGray;
            this.shapeControl1.FillColor = System.Drawing.Color.White;
            this.shapeControl1.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            this.shapeControl1.IsActive = false;
            this.shapeControl1.IsAscending = true;
            this.shapeControl1.IsAscendingBackgroundImage = null;
            this.shapeControl1.IsClickEnabled = false;
            this.shapeControl1.IsDescendingBackgroundImage = null;
            this.shapeControl1.IsSelected = false;
            this.shapeControl1.LabelText = "";
            this.shapeControl1.LeftPadding = 0;
            this.shapeControl1.Location = new System.Drawing.Point(736, 37);
            this.shapeControl1.Name = "shapeControl1";
            this.shapeControl1.NeutralBackgroundImage = null;
            this.shapeControl1.Radius = 2;
            this.shapeControl1.SelectedFillColor = System.Drawing.Color.Yellow;
            this.shapeControl1.ShadowBorderColor = System.Drawing.Color.White;
            this.shapeControl1.ShadowFillColor = System.Drawing.Color.DimGray;
            this.shapeControl1.ShadowSize = 2;
            this.shapeControl1.ShowBorder = true;
            this.shapeControl1.ShowShadow = false;
            this.shapeControl1.ShowShadowBorder = true;
            this.shapeControl1.ShowSortingArrow = false;
            this.shapeControl1.ShowTextShadow = false;
            this.shapeControl1.Size = new System.Drawing.Size(252, 29);
            this.shapeControl1.SortingEnabled = false;
            this.shapeControl1.TabIndex = 8;
            this.shapeControl1.TextShadowColor = System.Drawing.Color.Black;
            this.shapeControl1.TextShadowSize = 1;
            // 
            // topNavigationCtrl1
            // 
            this.topNavigationCtrl1.BackColor = System.Drawing.Color.White;
            this.topNavigationCtrl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("topNavigationCtrl1.BackgroundImage")));
            this.topNavigationCtrl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.topNavigationCtrl1.Location = new System.Drawing.Point(0, 25);
            this.topNavigationCtrl1.Name = "topNavigationCtrl1";
            this.topNavigationCtrl1.Size = new System.Drawing.Size(1000, 52);
            this.topNavigationCtrl1.TabIndex = 7;
            // 
            // DashBoardCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnSearchBusy);
            this.Controls.Add(this.btnSearchMenu);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.mMiddleContainer);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.splitter6);
            this.Controls.Add(this.mRightPanel);
            this.Controls.Add(this.mLeftPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.shapeControl1);
            this.Controls.Add(this.topNavigationCtrl1);
            this.Controls.Add(this.menuStrip1);
            this.Name = "DashBoardCtrl";
            this.Size = new System.Drawing.Size(1000, 670);
            this.Load += new System.EventHandler(this.DashBoardCtrl_Load);
            this.mLeftPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.mProgressPanel.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.mRightPanel.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.mContactsContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnAddContacts)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.mLocalRevisionsContainer.ResumeLayout(false);
            this.mRestoreRevCMenu.ResumeLayout(false);
            this.mMiddleContainer.ResumeLayout(false);
            this.mFileInfoContainer.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnGripPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSearchBusy)).EndInit();
            this.normalContextMenu.ResumeLayout(false);
            this.conflictContextMenu.ResumeLayout(false);
            this.restoreContextMenu.ResumeLayout(false);
            this.outboxContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnSearchMenu)).EndInit();
            this.contextMenuSearchOptions.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.normalContextMenuManyItems.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }


}
