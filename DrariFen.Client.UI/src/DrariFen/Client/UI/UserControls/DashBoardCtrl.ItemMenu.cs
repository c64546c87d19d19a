/*
 * Handles the dashboard control's startup layout, its folder-tree icon list, the preference
 * dialogs and the right-click menu over the items grid. Load adapts panel sizes for low resolution
 * and routes grid selection changes and the shared helper's action event to this control. The
 * menu's Opening handler decides which entries show for the first selected row, and each Click
 * handler then acts on that same first row, mostly by raising an ActionTypes value through
 * ActivityItemHelpers.Instance instead of doing the work here. Public cleanup methods keep the
 * trash and upload-queue dictionaries in step with their tree node captions, and they re-list the
 * grid only when the matching fixed node is selected. Settings are stored as strings under the
 * "Setting" section of the user config, and booleans are read by comparing against
 * bool.TrueString.
 */
namespace DrariFen.Client.UI.UserControls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Configuration;
    using DrariFen.Client.UI.CustomForms;
    using DrariFen.Client.UI.Classes;
    using Google.GData.Documents;
    using DrariFen.Utility;
    using DrariFen.EvriMex.GoogleDocs;
    using DrariFen.Interop;
    using Google.Documents;

    public partial class DashBoardCtrl : UserControl {

        #region Form Methods
        /// <summary>
        /// Runs once when the control loads, before any menu can open, so the layout limits and
        /// event wiring below are in place for every later handler.
        /// </summary>
        private void DashBoardCtrl_Load(object sender, EventArgs e) {

            // Equal minimum and maximum widths of 180 pin the left panel, and a zero height in
            // these sizes leaves height unconstrained; the splitter is disabled so the user cannot
            // drag past that width.
            if (ConnectUtils.RunningOnLowResolution()) {
                mLeftPanel.MaximumSize = new Size(180, 0);
                mLeftPanel.MinimumSize = new Size(180, 0);
                splitter1.MinSize = 180;
                splitter1.Enabled = false;

                // The right panel is capped at 200 pixels wide while keeping its current height as
                // the height limit.
                mRightPanel.MaximumSize = new Size(200, mRightPanel.Size.Height);
                // Resizing panel3 to 140 high first and then copying its size into MaximumSize
                // locks it at that height and its current width.
                panel3.Size = new Size(panel3.Size.Width, 140);
                panel3.MaximumSize = new Size(panel3.Width, panel3.Height);
            }

            // Subscribes to the shared helper singleton; the handler stays registered until this
            // control is disposed, so every menu action raised through it reaches this control.
            ActivityItemHelpers.Instance.OnActionRaised += new RaiseAction(item_OnActionRaised);
            // Selection changes on the grid go to item_OnActivityItemCtrlSelected, which is wired
            // separately from the menu action event subscribed above.
            itemsGrid.Selection.SelectionChanged += new SourceGrid.RangeRegionChangedEventHandler(item_OnActivityItemCtrlSelected);

            filenameGridColumn.Width = 300;
        }

        /// <summary>
        /// Rebuilds imageList1 from scratch: fixed resource icons first, then a closed-folder icon
        /// that comes from a cached PNG, or failing that from the system folder icon, which is
        /// saved as that PNG for later runs.
        /// </summary>
        private void FixUpTreeView() {
            bool errorLoading = false;

            // Clearing first means the list holds only what this call adds, so calling it again
            // starts from an empty set of keys.
            this.imageList1.Images.Clear();
            // The tree can point at the closed-folder key before that image exists, because image
            // keys are looked up by name when nodes are drawn.
            this.mFolderView.ImageKey = FOLDER_CLOSED_IMGKEY;
            this.mFolderView.SelectedImageKey = FOLDER_CLOSED_IMGKEY;

            imageList1.Images.Add(FOLDER_SHARED_IMGKEY_RD, Resource.icon_sharedfolder);
            imageList1.Images.Add(FOLDER_SHARED_IMGKEY_WR, Resource.icon_sharedfolder_w);
            imageList1.Images.Add("icon_sharedfolder_bk", Resource.icon_sharedfolder_bk);
            imageList1.Images.Add("icon_sharedfolder_bk_w", Resource.icon_sharedfolder_bk_w);

            imageList1.Images.Add(FOLDER_ALL_FILES_IMGKEY, Resource.icon_files);
            imageList1.Images.Add(FOLDER_DOC_IMGKEY, Resource.icon_doc);
            imageList1.Images.Add(FOLDER_PPT_IMGKEY, Resource.icon_ppt);
            imageList1.Images.Add(FOLDER_XLS_IMGKEY, Resource.icon_xls);
            imageList1.Images.Add(FOLDER_PDF_IMGKEY, Resource.icon_pdf);
            imageList1.Images.Add(FOLDER_STAR_IMGKEY, Resource.icon_star);
            imageList1.Images.Add(FOLDER_HIDDEN_IMGKEY, Resource.Hidden);

            imageList1.Images.Add(FOLDER_TRASH_IMGKEY, Resource.icon_delete);
            imageList1.Images.Add(FOLDER_ACTION_IMGKEY, Resource.icon_needsattention);
            imageList1.Images.Add(FOLDER_GDOC_IMGKEY, Resource.icon_gdoc);
            imageList1.Images.Add(FOLDER_GPPT_IMGKEY, Resource.icon_gppt);
            imageList1.Images.Add(FOLDER_GXLS_IMGKEY, Resource.icon_gxls);

            Icon folderIcon = null;
            string appDataFolder = SpecialPaths.GetAppDataFolder();
            // The relative path is written with backslashes and then converted to the platform
            // separator, so the same code builds a valid path wherever Path.DirectorySeparatorChar
            // differs.
            string fileIconName = Path.Combine(appDataFolder, string.Format(@"Gartelix\MiviTec\Icons\{0}.png", FOLDER_CLOSED_IMGKEY)).Replace('\\', Path.DirectorySeparatorChar);
            // A PNG saved by an earlier run is reused directly, which skips asking the system for
            // the folder icon.
            if (File.Exists(fileIconName)) {
                imageList1.Images.Add(FOLDER_CLOSED_IMGKEY, Image.FromFile(fileIconName));
            } else {
                try {
                    folderIcon = IconReader.GetFolderIcon(IconReader.IconSize.Small, IconReader.FolderType.Closed);
                    // A temporary 16x16, 32-bit ImageList converts the Icon into a bitmap, and
                    // Images[0] returns that bitmap so it can be written out as PNG.
                    ImageList imglistPicture = new ImageList();
                    imglistPicture.ColorDepth = ColorDepth.Depth32Bit;
                    imglistPicture.ImageSize = new Size(16, 16);
                    imglistPicture.TransparentColor = Color.White;
                    imglistPicture.Images.Add(folderIcon);
                    // CreateDirectory builds every missing folder on the path and does nothing
                    // when the folder already exists, so the save below has a target.
                    Directory.CreateDirectory(Path.GetDirectoryName(fileIconName));
                    imglistPicture.Images[0].Save(fileIconName, System.Drawing.Imaging.ImageFormat.Png);
                    imglistPicture.Images.Clear();
                    imglistPicture.Dispose();
                } catch (Exception ex) {
                    DBG.ERROR("DashboardCtrl_Load(): " + ex.Message + ex.StackTrace);
                }
                // Fallback order: the PNG just saved, then the raw Icon if it was fetched but
                // could not be saved, and otherwise the error flag.
                if (File.Exists(fileIconName)) {
                    imageList1.Images.Add(FOLDER_CLOSED_IMGKEY, Image.FromFile(fileIconName));
                } else if (folderIcon != null) {
                    imageList1.Images.Add(FOLDER_CLOSED_IMGKEY, folderIcon);
                } else {
                    errorLoading = true;
                }
            }
            if (errorLoading) {
                this.mFolderView.ImageKey = FOLDER_CLOSED_IMGKEY;
                this.mFolderView.SelectedImageKey = FOLDER_CLOSED_IMGKEY;
            }
        }

        /// <summary>
        /// Removes one item from the trash view by its GDocId: the grid row goes first, then the
        /// dictionary entry, then the trash node caption is recomputed. An id that is not in the
        /// trash, or a null entry, leaves everything unchanged.
        /// </summary>
        public void RemoveDeletedDocInfo(ActivityItem item) {
            if (mTrashedActivityItemList.ContainsKey(item.GDocId)) {
                ActivityItem aItem = (ActivityItem)mTrashedActivityItemList[item.GDocId];
                if (aItem != null) {
                    RemoveItemRow(aItem);
                    mTrashedActivityItemList.Remove(aItem.GDocId);
                    updateTrashTreeNodeText();
                }
            }
        }

        /// <summary>
        /// Returns true when the Google Docs service reports online; when offline it shows
        /// NotConnectedActionForm modally over this control and returns false only after the user
        /// closes it.
        /// </summary>
        public bool CheckStateBeforeExecute() {
            bool isConnected = true;
            if (!GoogleDocsServiceManager.Instance.IsOnline()) {
                NotConnectedActionForm notConnForm = new NotConnectedActionForm();
                isConnected = false;
                notConnForm.ShowDialog(this);
            }
            return isConnected;
        }

        /// <summary>
        /// Reads the stored location mode and both the default and custom data paths, and writes
        /// the choice back only when the dialog returns OK.
        /// </summary>
        private void advancedPreferencesToolStripMenuItem_Click(object sender, EventArgs e) {
            //GetDefaultAppdataLocation
            bool useDefaultLocation = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "UseAppDataLocation", bool.TrueString) == bool.TrueString;
            // Both locations are fetched up front so the dialog can show one of them, whichever
            // mode is stored.
            string defaultApplicationDataSettingsPath = AppDataLocationHandler.GetAppDataLocation(AppDataLocationHandler.LocationType.DEFAULT);
            string applicationDataSettingsPath = AppDataLocationHandler.GetAppDataLocation(AppDataLocationHandler.LocationType.CUSTOM);

            AdvancedPreferences ap = new AdvancedPreferences();
            ap.UseDefaultLocation = useDefaultLocation;
            // The dialog opens on the custom path, falling back to the default path when no custom
            // path is set, e.g. an empty custom path shows the default location.
            ap.SelectedPath = string.IsNullOrEmpty(applicationDataSettingsPath) ? defaultApplicationDataSettingsPath : applicationDataSettingsPath;
            if (ap.ShowDialog(this) == DialogResult.OK) {
                // The mode flag is saved on every OK, changed or not.
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "UseAppDataLocation", ap.UseDefaultLocation.ToString());
                // The custom location is written when the mode changed or the dialog holds any
                // path; since the dialog is prefilled, an unchanged OK usually rewrites the same
                // path.
                if (useDefaultLocation != ap.UseDefaultLocation || !string.IsNullOrEmpty(ap.SelectedPath)) {
                    AppDataLocationHandler.SetAppDataLocation(ap.SelectedPath, AppDataLocationHandler.LocationType.CUSTOM);
                }
            }
        }

        /// <summary>
        /// Shows the drop zone, or collapses it under its splitter.
        /// </summary>
        private void ApplyDragAndDropZone(bool showDragAndDrop) {
            //Setting in the UI
            splitter4.MinSize = showDragAndDrop ? 50 : 25;
            // Hiding stores the current position before collapsing to 0 so that showing again can
            // restore it; the MinSize of 25 set above applies while collapsed.
            if (showDragAndDrop) {
                splitter4.SplitPosition = splitter4PreviousPosition;
            } else {
                splitter4PreviousPosition = splitter4.SplitPosition;
                splitter4.SplitPosition = 0;
            }
            this.mDragAndDropPanel.Visible = showDragAndDrop;
            // A disabled splitter stops the user from dragging the hidden zone back open by hand.
            this.splitter4.Enabled = showDragAndDrop;
        }

        /// <summary>
        /// Open the preferences dialogbox to let user change the settings
        /// </summary>
        private void preferencesToolStripMenuItem_Click(object sender, EventArgs e) {

            // Defaults when a setting is missing: drop zone shown, download index 1, and both news
            // and statistics flags true.
            bool showDragAndDrop = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "ShowDragAndDropZone", bool.TrueString) == bool.TrueString;
            int settingGDocsIndex;
            settingGDocsIndex = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "InitialDownloadIndex", 1);

            bool keepMeInformedChangesValue = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "KeepMeInformedOfGartelixNewsAndProducs", bool.TrueString) == bool.TrueString;
            bool sendStatsValue = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "SendStatisticsToGartelixServer", bool.TrueString) == bool.TrueString;

            PreferencesForm mPreferenceForm = new PreferencesForm(showDragAndDrop, keepMeInformedChangesValue, settingGDocsIndex, sendStatsValue);
            if (mPreferenceForm.ShowDialog(this) == DialogResult.OK) {
                // The zone is applied only on a real change, because hiding twice in a row would
                // overwrite the remembered splitter position with 0.
                if (mPreferenceForm.ShowDragAndDropZone != showDragAndDrop) {
                    //Setting in the UI
                    showDragAndDrop = mPreferenceForm.ShowDragAndDropZone;
                    ApplyDragAndDropZone(showDragAndDrop);
                    //Commit the setting to the disk
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "ShowDragAndDropZone", showDragAndDrop.ToString());
                }
                // A changed download index is saved together with a DownloadIndexUpdated flag, and
                // RefreshRssFeed is then invoked so the new choice takes effect; an unchanged
                // index triggers neither.
                if (settingGDocsIndex != mPreferenceForm.DownloadSelectionIndex) {
                    ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "InitialDownloadIndex", mPreferenceForm.DownloadSelectionIndex);
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "DownloadIndexUpdated", bool.TrueString);
                    am.Invoke(this, ActionTypes.RefreshRssFeed, null);
                }
                // The news and statistics flags are saved on every OK, even when the user left
                // them unchanged.
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "KeepMeInformedOfGartelixNewsAndProducs", mPreferenceForm.KeepMeInformed.ToString());
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "SendStatisticsToGartelixServer", mPreferenceForm.SendStatsToServer.ToString());
            }
        }

        /// <summary>
        /// MiviTec Client needs to monitor for updates to catch any changes to its table and update the internal store and UI proper.
        /// </summary>
        /// <param name="oldFile">Old File Name.</param>
        /// <param name="newFile">New File Name.</param>
        public void MoveFileName(string gDocId, string gDocParentId, string eTag, string oldFile, string newFile) {
            // Any exception while updating the record is logged and swallowed, so a failed rename
            // update never reaches the caller.
            try {
                // Find the file to see if it is even in the list..
                if (mActivityItemList.ContainsKey(gDocId)) {
                    // Files not tracked in mActivityItemList are ignored; only known items get
                    // their ETag, path, name and folder updated.
                    ActivityItem aItem = (ActivityItem)mActivityItemList[gDocId];
                    if (aItem != null) {
                        // Update ETag
                        aItem.ETag = eTag;

                        // Update record with new name and path
                        aItem.FilePath = newFile;
                        aItem.FileName = Path.GetFileName(newFile);

                        // An empty parent id clears the folder name; otherwise the folder is the
                        // last segment of the new directory, e.g. newFile "C:\Data\Docs\Plan.txt"
                        // gives FileName "Plan.txt" and FolderName "Docs".
                        if (string.IsNullOrEmpty(gDocParentId)) {
                            aItem.FolderName = String.Empty;
                        } else {
                            DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(newFile));
                            aItem.FolderName = dirInfo.Name;
                        }
                        // Only this item's row is redrawn, which leaves the other rows and the
                        // current selection untouched.
                        this.InvalidateItemRow(aItem);
                    }
                }
            } catch (Exception ex) {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Method used to performe a trash cleanup, from the download process.
        /// </summary>
        public void PerformTrashCleanup() {
            // Clearing an empty trash is skipped, so no caption update or grid refresh happens
            // when there is nothing to remove.
            if (mTrashedActivityItemList.Count > 0) { //We need to remove the items from the trash if there are any
                mTrashedActivityItemList.Clear();

                //Change the size of the trash can to 0
                updateTrashTreeNodeText();

                // The grid is re-listed only when the trash node is the selected one; otherwise
                // the updated caption is all that is visible.
                if (isSelectedFixedTreeNode(NODE_NAME_TRASH)) {
                    ShowAllDeletedItems();
                }

            }
        }

        /// <summary>
        /// Unlike RemoveDeletedDocInfo it removes no grid row directly; it drops the dictionary
        /// entry and, when the trash node is selected, re-lists the deleted items so the row
        /// disappears. An unknown id does nothing.
        /// </summary>
        public void PerformTrashItemCleanup(ActivityItem item) {
            if (mTrashedActivityItemList.ContainsKey(item.GDocId)) {
                mTrashedActivityItemList.Remove(item.GDocId);

                updateTrashTreeNodeText();

                if (isSelectedFixedTreeNode(NODE_NAME_TRASH)) {
                    ShowAllDeletedItems();
                }
            }
        }

        /// <summary>
        /// Cancel all of the uploads in the queue
        /// </summary>
        public void PerformCancelAllUpload() {
            // Only the in-memory outbox dictionary is cleared here; the caption and, when the
            // queue node is selected, the grid are then rebuilt from that empty list.
            if (mOutBoxActivityItemList.Count > 0) { //We need to remove the items from the upload queue if there are any
                mOutBoxActivityItemList.Clear();

                updateUploadQueueTreeNodeText();

                if (isSelectedFixedTreeNode(NODE_NAME_UPLOAD_QUEUE)) {
                    ShowAllOutBoxItems();
                }
            }
        }

        /// <summary>
        /// Used to check if GDrive is registered or not.
        /// </summary>
        /// <returns>true if GDrive registry entry is found else false.</returns>
        private bool GetGDriveStatus() {
            // Reports whether the namespace key below exists under the local machine hive; only
            // its presence is checked, none of its values are read.
            bool isPinned = false;
            string gDriveKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\MyComputer\NameSpace\{018A39F5-9099-4D73-9476-5F8D2A4856AD}";

            // A failure to open the key, e.g. access denied, is logged and the method reports
            // false.
            try {
                // OpenSubKey returns null for a missing key, and the using block disposes a found
                // key right after the check.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(gDriveKeyPath)) {
                    if (key != null) {
                        isPinned = true;
                    }
                }
            } catch (Exception ex) {
                DBG.ERROR("GetGDriveStatus - " + ex.Message);
            }
            return isPinned;
        }

        /// <summary>
        /// Sets the menu entries for the first selected row each time the menu opens; with no
        /// selection nothing is changed.
        /// </summary>
        private void normalContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                // These four entries start hidden on every opening, and the rules below show the
                // ones that apply.
                mOpenFile.Visible = false;
                mViewAsPDF.Visible = false;
                mOpenAsFileType.Visible = false;
                mShareFile.Visible = false;

                // Only the first selected row decides the menu, even when several rows are
                // selected.
                ActivityItem firstItem = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                // Action items skip all the rules below, so for them only the four entries hidden
                // above change.
                if (!firstItem.IsActionItem) {
                    // Exactly Ctrl, not Ctrl with another modifier, reveals Share, and for a file
                    // present on disk also the file-location and drive entries; the drive entry is
                    // enabled only when the registry key is found.
                    if (ModifierKeys == Keys.Control) {
                        mShareFile.Visible = true;
                        if (File.Exists(firstItem.FilePath)) {
                            mOpenFileLocation.Visible = true;
                            mOpenFileInGDrive.Visible = true;
                            mOpenFileInGDrive.Enabled = GetGDriveStatus();
                        } else {
                            mOpenFileLocation.Visible = false;
                            mOpenFileInGDrive.Visible = false;
                        }
                    } else {
                        mOpenFileLocation.Visible = false;
                        mOpenFileInGDrive.Visible = false;
                    }

                    // When the parent form's first control is a DashBoardCtrl, IsRightPanelVisible
                    // is called on it.
                    if (this.ParentForm.Controls[0] as DashBoardCtrl != null) {
                        ((DashBoardCtrl)this.ParentForm.Controls[0]).IsRightPanelVisible();
                    }

                    // Unknown and PDF files always get Open; the browser entry shows in regular
                    // weight when the file is local, or when it is missing but its type is a
                    // regular document, spreadsheet or PDF.
                    if (firstItem.IsUnknownFile == true || firstItem.DocType == Document.DocumentType.PDF) {
                        if (File.Exists(firstItem.FilePath)) {
                            this.mOpenFile.Visible = true;
                            this.mOpenInBrowser.Font = new Font(this.mOpenInBrowser.Font, FontStyle.Regular);
                            this.mOpenInBrowser.Visible = true;
                        } else {
                            this.mOpenFile.Visible = true;
                            if (firstItem.SupportedFileType == GDocFileType.RegularDocument || firstItem.SupportedFileType == GDocFileType.Spreadsheet || firstItem.DocType == Document.DocumentType.PDF) {
                                this.mOpenInBrowser.Font = new Font(this.mOpenInBrowser.Font, FontStyle.Regular);
                                this.mOpenInBrowser.Visible = true;
                            }
                        }
                    } else {
                        // Other known documents make the browser entry bold as the main action and
                        // offer View as PDF.
                        this.mOpenInBrowser.Font = new Font(this.mOpenInBrowser.Font, FontStyle.Bold);
                        this.mOpenInBrowser.Visible = true;
                        this.mViewAsPDF.Visible = true;
                    }

                    // Both conversion entries start hidden, and at most one of them is shown again
                    // below.
                    this.mImportAsFileType.Visible = false;
                    this.mOpenAsFileType.Visible = false;

                    // Known document, presentation and spreadsheet types get "Create As New" only
                    // for premium accounts; every other case keeps it hidden.
                    if (!firstItem.IsUnknownFile) {
                        if (firstItem.DocType == Document.DocumentType.Document || firstItem.DocType == Document.DocumentType.PRESENTATION || firstItem.DocType == Document.DocumentType.SPREADSHEET) {
                            //Only show this if the user has a premium GDocs Account
                            if (GoogleDocsMetadataManager.Instance.IsPremiumUser) {
                                this.mOpenAsFileType.Visible = true;

                                // The caption uses the enum member name, e.g. a SPREADSHEET item
                                // reads "Create As New SPREADSHEET", and the icon below matches
                                // the type.
                                string s = "Create As New {0}";
                                string strDocumentType = firstItem.DocType.ToString();
                                s = String.Format(s, strDocumentType);
                                mOpenAsFileType.Text = s;

                                if (firstItem.DocType == Document.DocumentType.Document)
                                    mOpenAsFileType.Image = Resource.icon_doc;
                                else if (firstItem.DocType == Document.DocumentType.SPREADSHEET)
                                    mOpenAsFileType.Image = Resource.icon_xls;
                                else if (firstItem.DocType == Document.DocumentType.PRESENTATION)
                                    mOpenAsFileType.Image = Resource.icon_ppt;
                            } else {
                                this.mOpenAsFileType.Visible = false;
                            }
                        } else {
                            this.mOpenAsFileType.Visible = false;
                        }
                    } else {
                        // Unknown files are offered conversion instead, with the document icon as
                        // the starting image.
                        mImportAsFileType.Visible = true;

                        string str = firstItem.DocType.ToString();
                        mImportAsFileType.Image = Resource.gicon_doc;

                        #region Checking whether the appropriate converter exists for each format.
                        FileInfo fi = new FileInfo(firstItem.FilePath);
                        // For an UNKNOWN type the lower-cased extension, dot included, e.g.
                        // "Report.CSV" gives ".csv", is checked against the allowed document,
                        // spreadsheet and presentation lists in that order; the first match sets
                        // the caption and icon, and no match hides the entry.
                        if (firstItem.DocType == Document.DocumentType.UNKNOWN) {
                            string strExt = fi.Extension.ToLower();

                            if (GoogleDocsServiceManager.Instance.GetAllowedDocuments().Contains(strExt)) {
                                str = Document.DocumentType.Document.ToString();
                                mImportAsFileType.Image = Resource.gicon_doc;
                            } else if (GoogleDocsServiceManager.Instance.GetAllowedSpreadsheets().Contains(strExt)) {
                                str = Document.DocumentType.SPREADSHEET.ToString();
                                mImportAsFileType.Image = Resource.gicon_xls;
                            } else if (GoogleDocsServiceManager.Instance.GetAllowedPresentations().Contains(strExt)) {
                                str = Document.DocumentType.PRESENTATION.ToString();
                                mImportAsFileType.Image = Resource.gicon_ppt;
                            } else {
                                mImportAsFileType.Visible = false;
                            }
                        }
                        #endregion
                        // The caption names the chosen type, e.g. "Convert SPREADSHEET to Google
                        // Docs", and the entry is enabled only while the file exists on disk.
                        mImportAsFileType.Text = String.Format("Convert {0} to Google Docs", str);
                        mImportAsFileType.Enabled = fi.Exists ? true : false;
                    }
                    // The Hide and Star captions show the opposite of the row's current state, so
                    // one entry serves as a toggle.
                    if (firstItem.Hidden) {
                        this.mHideFile.Text = "Unhide";
                    } else {
                        this.mHideFile.Text = "Hide";
                    }
                    if (firstItem.Starred) {
                        this.mStarFile.Text = "Unstar";
                    } else {
                        this.mStarFile.Text = "Star";
                    }
                }
            }
        }

        private void mOpenFile_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstItem = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                // The first row is opened locally with the flags true, false; mViewAsPDF_Click
                // makes the same call with the last flag set to true.
                ActivityItemHelpers.OpenLocalFile(this.itemsGrid, this.ParentForm, firstItem, true, false);
            }
        }

        private void mOpenInBrowser_Click(object sender, EventArgs e) {
            // The connection check runs only after a selection is found, so no offline dialog
            // appears when nothing is selected.
            if (this.itemsGrid.SelectedDataRows.Length > 0 && CheckStateBeforeExecute()) {
                ActivityItem firstItem = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                ActivityItemHelpers.OpenFileInBrowser(firstItem, false);
            }
        }

        private void mViewAsPDF_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstItem = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                ActivityItemHelpers.OpenLocalFile(this.itemsGrid, this.ParentForm, firstItem, true, true);
            }
        }

        private void mShareOnline_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                bool bCanShare = true;
                // Sharing needs the service online; when offline the not-connected dialog has
                // already been shown and nothing else happens.
                if (!CheckStateBeforeExecute()) {
                    return;
                }
                // The info dialog shows unless the setting, compared without case, is something
                // other than "True"; cancelling it stops the share.
                if (string.Compare(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "ShowShareOnlineDialog", "True"), "True", true) == 0) {
                    ShareOnlineInfoForm shareOnlineInfo = new ShareOnlineInfoForm();
                    if (shareOnlineInfo.ShowDialog(this) == DialogResult.OK) {
                        bCanShare = true;
                    } else {
                        bCanShare = false;
                    }
                }

                if (bCanShare) {
                    ActivityItem firstItem = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                    ActivityItemHelpers.OpenFileInBrowser(firstItem, true);
                }
            }
        }

        /// <summary>
        /// Raises OpenAsFileType for the first row through the shared helper, which passes the
        /// request to its subscribers.
        /// </summary>
        private void mOpenAsFileType_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstRow = (ActivityItem)this.itemsGrid.SelectedDataRows[0];

                if (firstRow != null) {
                    ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.OpenAsFileType, firstRow);
                }
            }
        }

        private void mOpenFileLocation_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstRow = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                string path = firstRow.FilePath;

                // Explorer opens the file's folder with the file highlighted, and the path is
                // quoted so spaces do not split the argument.
                if (File.Exists(path)) {
                    string dir = Path.GetDirectoryName(path);
                    Shell32.ShellExecuteA(0, "open", "explorer.exe", "/select,\"" + path + "\"", dir, 1);
                }
                // NotifyFileOpen is raised even when the file is missing and no Explorer window
                // opened.
                ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.NotifyFileOpen, null);
            }
        }

        private void mOpenFileInGDrive_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstRow = (ActivityItem)this.itemsGrid.SelectedDataRows[0];
                string path = firstRow.FilePath;

                if (File.Exists(path)) {
                    // The local root is the special files path formatted with the primary email; a
                    // file under it is reduced to its relative path, e.g. root "D:\Root" and path
                    // "D:\Root\Work\x.doc" give "Work\x.doc".
                    string gdL = string.Format(SpecialPaths.GetSpecialPath(@"[DrariFen_Files]"), ConfigManager.Instance.PrimaryEmail);
                    if (path.StartsWith(gdL, StringComparison.CurrentCultureIgnoreCase)) {
                        path = path.Replace(gdL + "\\", "");
                    }
                    // The relative path is appended to the shell namespace path so Explorer
                    // selects the file in that view; a path outside the root is appended whole.
                    Shell32.ShellExecuteA(0, "open", "explorer.exe", "/e,/select,\"::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{018A39F5-9099-4D73-9476-5F8D2A4856AD}\\" + path + "\"", null, 1);
                    ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.NotifyFileOpen, null);
                }
            }
        }

        private void mShareFile_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                // Share raises ShowShareWindow for the first selected row only.
                ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.ShowShareWindow, (ActivityItem)this.itemsGrid.SelectedDataRows[0]);
            }
        }

        private void mStarFile_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstRow = (ActivityItem)this.itemsGrid.SelectedDataRows[0];

                // Action items and outbox items are skipped without any message.
                if (firstRow.IsActionItem == false && firstRow.IsOutBoxItem == false) {
                    // Read-only rows, shared with view permission, get an information box instead
                    // of the star toggle.
                    if (!firstRow.IsReadOnly) {
                        Cursor.Current = Cursors.WaitCursor;
                        ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.SetFileStarred, firstRow);
                        Cursor.Current = Cursors.Default;
                    } else {
                        MessageBoxEx.ShowDialog(this, "MiviTec", "File is shared with view permission.", "You Cannot Star/UnStar this file.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new Size(400, 180));
                    }
                }
            }
        }

        private void mHideFile_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstRow = (ActivityItem)this.itemsGrid.SelectedDataRows[0];

                if (firstRow.IsActionItem == false && firstRow.IsOutBoxItem == false) {
                    // The wait cursor is set before the read-only check, and the hide request is
                    // raised only for rows the user can change.
                    Cursor.Current = Cursors.WaitCursor;

                    if (!firstRow.IsReadOnly) {
                        ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.SetFileHidden, firstRow);
                    } else {
                        MessageBoxEx.ShowDialog(this, "MiviTec", "File is shared with view permission.", "You cannot Hide/UnHide this file.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new Size(400, 180));
                        return;
                    }

                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void mDeleteFile_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                //Delete the file
                ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.DeleteFiles, this.itemsGrid.SelectedDataRows);
            }
        }

        private void mRenameFile_Click(object sender, EventArgs e) {
            if (this.itemsGrid.SelectedDataRows.Length > 0) {
                ActivityItem firstRow = (ActivityItem)this.itemsGrid.SelectedDataRows[0];

                // Rename goes ahead only when the local file can be opened for reading, or when
                // there is no local file at all.
                bool fileAccessible = false;
                //Here we should check the file is able to be renamed.. if not just completely skip the rename process and ignore,
                //And notify the developers of what we did..
                if (System.IO.File.Exists(firstRow.FilePath)) {
                    try {
                        // Opening and closing the file at once checks access without holding it;
                        // if the open fails, e.g. because another process has it locked, the error
                        // is logged and rename is silently skipped.
                        FileStream fs = File.OpenRead(firstRow.FilePath);
                        fs.Close();
                        fileAccessible = true;
                    } catch (IOException ioEx) {
                        DBG.ERROR(ioEx.Message);
                    } catch (Exception ex) {
                        DBG.ERROR(ex.Message);
                    }
                } else {
                    // An item with no local copy is treated as accessible, so its rename still
                    // reaches the helper.
                    fileAccessible = true;
                }

                if (fileAccessible) {
                    ActivityItemHelpers.Instance.RaiseAction(this.itemsGrid, ActionTypes.RenameFile, firstRow);
                }
            }
        }

        #endregion
    }
}
