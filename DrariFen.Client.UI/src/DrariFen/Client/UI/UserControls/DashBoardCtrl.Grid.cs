/*
 * Keeps the dashboard's folder tree and file grid in step with changed document entries, and
 * builds the grid's columns and cell views. PushToDashBoard turns each changed entry into either a
 * GDocsFolder or an ActivityItem cached by document id. It uses ShouldUpdateActivityItem to choose
 * between the add, deleted-add and update routines, while PopFromDashboard takes entries back out.
 * Several public methods check InvokeRequired and call themselves again through Invoke before
 * touching controls. Grid rows are found by mapping an item's index in the BoundListEx data source
 * to a grid row. CreateActivityItemColumns assigns the views that InitializeGridComponent creates,
 * so that call comes first; SetActivityItemFolderColumn later relabels the folder column built
 * there.
 */
using DevAge.Drawing;
using Google.GData.AccessControl;
using Google.GData.Client;
using Google.GData.Documents;
using Google.GData.Extensions;
using DrariFen.Utility;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.Utility;
using DrariFen.Client.UI.Classes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Views;
using SourceGrid.Conditions;
using SourceGrid.Selection;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Virtual;
using SourceGrid.Cells.DataGrid;

namespace DrariFen.Client.UI.UserControls
{
    public partial class DashBoardCtrl : UserControl
    {
        /// <summary>
        /// Handles the MouseDown event of the mRevisionListBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void mRevisionListBox_MouseDown(object sender, MouseEventArgs e)
        {
            //right click
            if (e.Button == MouseButtons.Right)
            {
                // Control.MousePosition is in screen coordinates, so it is converted to the list
                // box's client coordinates before hit-testing.
                Point pt = this.mRevisionListBox.PointToClient(Control.MousePosition);
                // IndexFromPoint returns a negative value when the point is not over an item, such
                // as the empty area below the last entry.
                int index = mRevisionListBox.IndexFromPoint(pt);
                // The restore menu only opens over a real revision row; a right click on blank
                // space does nothing.
                if (index >= 0 && index < mRevisionListBox.Items.Count)
                {
                    // The menu is placed at e.Location, which is already relative to the list box
                    // it is shown on.
                    mRestoreRevCMenu.Show(mRevisionListBox, e.Location);
                }
            }
        }

        public void PushToDashBoard(DictionaryChangedEventArgs<DocumentEntry> args)
        {
            // Folder entries go to the tree through GDocsFolder; every other entry becomes an
            // ActivityItem row in the grid.
            DocumentEntry item = args.ChangedItem;
            if (item.IsFolder)
            {
                GDocsFolder gDocFolder = new GDocsFolder();
                gDocFolder.GDocFolderId = item.DocID;
                gDocFolder.ETag = item.Etag;
                gDocFolder.Name = item.Title.Text;
                gDocFolder.RemotePath = item.RemotePath;
                // With no parents, GDocParentFolderIDs keeps whatever value a new GDocsFolder
                // starts with, rather than an empty list.
                if (item.ParentFolderIDs.Count > 0)
                {
                    gDocFolder.GDocParentFolderIDs = item.ParentFolderIDs;
                }
                gDocFolder.OwnerName = item.OwnerName;
                gDocFolder.OwnerEmail = item.OwnerEmail;
                // A folder id that is already known is updated in place; an unknown id is added,
                // with false passed for the select flag.
                if (mFolderIdList.ContainsKey(gDocFolder.GDocFolderId))
                {
                    UpdateGFolder(gDocFolder);
                }
                else
                {
                    AddGFolder(gDocFolder, false);
                }
            }
            else
            {
                bool needAdd = false;
                String key = item.DocID;

                ActivityItem activityItem = null;
                // Existing items are reused by document id, so the object already bound to the
                // grid is changed in place.
                if (ActivityItemList.ContainsKey(key))
                {
                    activityItem = ActivityItemList[key];
                }
                else
                {
                    activityItem = new ActivityItem();
                    needAdd = true;
                }

                // This must run before the fields below are overwritten, because it compares the
                // item's old values with the incoming entry.
                bool needUpdate = ShouldUpdateActivityItem(activityItem, item);

                activityItem.ResourceId = item.ResourceId;
                activityItem.SourceName = Environment.MachineName;
                activityItem.Action = TransferActionType.Download;
                activityItem.FilePath = item.LocalPath;
                activityItem.FileClosetPath = item.ClosetPath;
                // A new etag drops the sharing list, which the provider's poll fetches again; the
                // revision list is reset on every push and loaded again later.
                if (activityItem.ETag != item.Etag)
                    activityItem.AccessList = null;
                activityItem.RevisionList = null;
                // Timestamp, FilePath and the other compared fields are copied only after the
                // comparison above has been made.
                activityItem.Timestamp = item.Updated;
                activityItem.OwnerName = item.OwnerName;
                activityItem.OwnerEmail = item.OwnerEmail;
                // Shared is only ever raised here, never cleared: an entry owned by someone other
                // than the primary account marks the item as shared.
                if (activityItem.OwnerEmail != ConfigManager.Instance.PrimaryEmail)
                {
                    activityItem.Shared = true;
                }
                activityItem.Starred = item.IsStarred;
                activityItem.Hidden = item.IsHidden;
                if (item.MediaUri != null)
                {
                    activityItem.UriString = item.MediaUri.Content;
                }
                activityItem.ETag = item.Etag;
                activityItem.GDocId = item.DocID;
                activityItem.IsReadOnly = item.ReadOnly;
                // A non-empty trash path forces needAdd even for an item already in the list, so
                // it goes through AddDeletedActivityItem rather than the update path.
                if (!string.IsNullOrEmpty(item.TrashPath))
                {
                    activityItem.IsDeletedItem = true;
                    if (needAdd == false)
                    {
                        needAdd = true;
                    }
                }
                activityItem.FolderName = string.Empty;

                List<string> parentFolderIDs = item.ParentFolderIDs;
                // When the item had folders before, any old folder id missing from the new parent
                // list marks it for update; the old map is then dropped and rebuilt below.
                if (activityItem.FolderInfo != null)
                {
                    foreach (string id in activityItem.FolderInfo.Keys)
                    {
                        if (!parentFolderIDs.Contains(id))
                        {
                            needUpdate = true;
                            break;
                        }
                    }
                    activityItem.FolderInfo.Clear();
                    activityItem.FolderInfo = null;
                }
                else if ((parentFolderIDs.Count > 0) && !needAdd)
                {
                    needUpdate = true;
                }

                if (parentFolderIDs.Count > 0)
                {
                    List<string> folderNames = new List<string>();
                    // The map is rebuilt from scratch on every push. It stays an empty dictionary,
                    // not null, when no parent id resolves to a known folder.
                    activityItem.FolderInfo = new Dictionary<string, GDocFolderInfo>();

                    foreach (string id in parentFolderIDs)
                    {
                        // Parent ids that have no folder in mFolderIdList are skipped, so
                        // FolderInfo can hold fewer entries than parentFolderIDs.
                        GDocsFolder folder = (GDocsFolder)mFolderIdList[id];
                        // Folders are de-duplicated by name: if two parents are both named Work,
                        // only the first id is stored and the name appears once.
                        if ((folder != null) && !folderNames.Contains(folder.Name))
                        {
                            folderNames.Add(folder.Name);
                            activityItem.FolderInfo.Add(id, new GDocFolderInfo(id, folder.Name));
                        }
                    }
                    if (folderNames.Count > 0)
                    {
                        // Names are sorted before joining, so parents named Work and Archive show
                        // as "Archive,Work" whatever their order in the entry.
                        folderNames.Sort();
                        activityItem.FolderName = string.Join(",", folderNames.ToArray());
                    }
                }

                activityItem.FileName = System.IO.Path.GetFileName(item.LocalPath);
                activityItem.IsDownloaded = false;
                activityItem.DownloadedBytes = 0;
                // Stores the local wall-clock time in ticks, which are 100-nanosecond units.
                activityItem.Downloaded_TimeStamp = System.DateTime.Now.Ticks;
                activityItem.MacName = System.Environment.MachineName;
                if (item.SelfUri != null)
                {
                    activityItem.SelfUri = item.SelfUri.Content;
                }
                if (item.EditUri != null)
                {
                    activityItem.EditUri = item.EditUri.Content;
                }
                if (item.AlternateUri != null)
                {
                    activityItem.WebUri = item.AlternateUri.Content;
                }
                // A missing quota value counts as a size of 0; otherwise its unsigned value is
                // stored as the remote size.
                activityItem.RemoteFileSize = (uint)(item.QuotaUsed != null ? item.QuotaUsed.UnsignedIntegerValue : 0);
                activityItem.CanInvite = item.WritersCanInvite;
                activityItem.DocType = item.Type;
                activityItem.SupportedFileType = item.SupportedFileType;

                // needAdd wins over needUpdate, so a new or trashed item is never also passed to
                // UpdateActivityItem. An unchanged existing item keeps its new field values but
                // triggers no UI call.
                if (needAdd == true)
                {
                    if (activityItem.IsDeletedItem)
                    {
                        AddDeletedActivityItem(activityItem);
                    }
                    else
                    {
                        // New live items are added with the event's DelayUIUpdate flag, which lets
                        // the caller control when the grid refreshes.
                        AddActivityItem(activityItem, args.DelayUIUpdate);
                    }
                }
                else if (needUpdate == true)
                {
                    UpdateActivityItem(activityItem);
                }
            }
            // Processes pending window messages after each push, so the UI can repaint between a
            // run of pushes.
            Application.DoEvents();
        }

        /// <summary>
        /// Returns true when any displayed field differs between the stored item and the entry, or
        /// when the entry's parent folder set differs from the item's folder map.
        /// </summary>
        private bool ShouldUpdateActivityItem(ActivityItem item, DocumentEntry docInfo)
        {
            bool retVal = false;
            if ((item.ETag != docInfo.Etag) ||
                (item.FileName != docInfo.Title.Text) ||
                (item.FilePath != docInfo.LocalPath) ||
                (item.Timestamp != docInfo.Updated) ||                
                (item.Starred != docInfo.IsStarred) ||
                (item.Hidden != docInfo.IsHidden) ||
                (item.SupportedFileType != docInfo.SupportedFileType) ||
                (item.Shared != (item.OwnerEmail != docInfo.OwnerEmail))) 
            {
                retVal = true;
            }

            // Folder membership is only checked when every scalar field matched.
            if (!retVal)
            {
                // A folder list on one side and none on the other counts as a change in either
                // direction.
                if ((docInfo.ParentFolderIDs == null) && (item.FolderInfo != null))
                {
                    retVal = true;
                }
                else if ((docInfo.ParentFolderIDs != null) && (item.FolderInfo == null))
                {
                    retVal = true;
                }
                else if ((docInfo.ParentFolderIDs != null) && (item.FolderInfo != null))
                {
                    // Differing counts mean a change. With equal counts, every parent id must be a
                    // key in the map: parents [A,B] against keys {A,C} gives true because B is
                    // missing.
                    if (docInfo.ParentFolderIDs.Count != item.FolderInfo.Count)
                    {
                        retVal = true;
                    }
                    else
                    {
                        foreach (string id in docInfo.ParentFolderIDs)
                        {
                            if (!item.FolderInfo.ContainsKey(id))
                            {
                                retVal = true;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same parameter list as the AddActivityItem call in PushToDashBoard: the item plus the
        /// delay-UI flag.
        /// </summary>
        private delegate void AddActivityItemDelegate(ActivityItem item, bool delayUiUpdate);

        private delegate void AddDocAccessInfoDelegate(bool isFolder, FileAccessEntry access, String gDocId);

        private delegate void AddDocAccessInfoDelegate2(bool isFolder, bool readOnly, List<FileAccessEntry> accessList, String gDocId);

        private delegate void RemoveGDocAccessInfoHandler(string gDocId, string email);

        private delegate void AddRevisionedFileInfoDelegate(RevisionedFileInfo revFile, String gDocId);

        public void PopFromDashboard(string gDocID, bool isFolder)
        {
            // Invoke blocks the calling thread until the UI thread has run the same call again.
            if (InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(delegate() { PopFromDashboard(gDocID, isFolder); });
                Invoke(d);
            }
            else
            {
                if (isFolder)
                {
                    // A folder is removed only when it has a tree node; without one, nothing
                    // happens, even if the id is still in mFolderIdList.
                    if (this.mTreeNodeList.ContainsKey(gDocID))
                    {
                        if (this.mFolderIdList.ContainsKey(gDocID))
                        {
                            this.mFolderIdList.Remove(gDocID);
                        }

                        ((TreeNodeEx)this.mTreeNodeList[gDocID]).Remove();
                        // The node is removed from the tree before its id is dropped from the
                        // lookup, so the cast above still finds it.
                        this.mTreeNodeList.Remove(gDocID);
                    }
                    return;
                }
                else if (ActivityItemList.ContainsKey(gDocID))
                {
                    ActivityItem item = (ActivityItem)ActivityItemList[gDocID];

                    if (item != null)
                    {
                        DeleteFileName(gDocID);
                    }
                }
            }
        }

        public void UpdateFolderPermission(string gDocID)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(delegate() { UpdateFolderPermission(gDocID); });
                Invoke(d);
            }
            else
            {
                // Only folders known in mFolderIdList get their icon refreshed, using the owner
                // and read-only flag stored on that folder.
                if (mFolderIdList.ContainsKey(gDocID))
                {
                    GDocsFolder folder = (GDocsFolder)mFolderIdList[gDocID];
                    if (folder != null)
                    {
                        UpdateTreeNodeAccess(gDocID, folder.OwnerEmail, folder.ReadOnly);
                    }
                }
            }
        }

        private delegate void AddGFolderDelegate(GDocsFolder folder, bool bSelect);

        private delegate void UpdateActivityItemDelegate(ActivityItem item);

        /// <summary>
        /// Picks one icon key per folder and writes it to all three image keys, so the node looks
        /// the same whether or not it is selected. Expects gDocID to already have a node in
        /// mTreeNodeList.
        /// </summary>
        private void UpdateTreeNodeAccess(string gDocID, string ownerEmail, bool readOnly)
        {
            if (String.IsNullOrEmpty(ownerEmail))
            {
                // error case, but just set a default image...
                ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_CLOSED_IMGKEY;
                ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = FOLDER_CLOSED_IMGKEY;
                ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_CLOSED_IMGKEY;
            }
            else
            {
                // Folders owned by another account always get a shared icon, with a read-only or
                // writable variant depending on readOnly.
                if (ownerEmail != ConfigManager.Instance.PrimaryEmail)
                {
                    if (readOnly)
                    {
                        ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_SHARED_IMGKEY_RD;
                        ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = FOLDER_SHARED_IMGKEY_RD;
                        ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_SHARED_IMGKEY_RD;
                    }
                    else
                    {
                        ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_SHARED_IMGKEY_WR;
                        ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = FOLDER_SHARED_IMGKEY_WR;
                        ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_SHARED_IMGKEY_WR;
                    }
                }
                else
                {
                    //try to load acl details from disk to follow sharing on folder
                    string new_path = string.Format(DrariFen.Utility.SpecialPaths.GetSpecialPath("[DrariFen_DataFolders_Acl]"),
                        ConfigManager.Instance.PrimaryEmail, gDocID);
                    // For folders the primary account owns, sharing is read from local ACL files.
                    // The special path is formatted with the primary email and the folder id to
                    // find them.
                    bool isShared = Directory.Exists(new_path);
                    if (isShared)
                    {
                        // Only files matching this pattern are counted; other files in the
                        // directory have no effect on the icon.
                        string[] targetFiles = Directory.GetFiles(new_path, "*.memeoacl");
                        if (targetFiles != null)
                        {
                            // More than one file counts as shared. A single file means only the
                            // owner's own entry, as the comment below notes, and zero files means
                            // not shared; both of those show the plain closed folder.
                            if (targetFiles.Length > 1)
                            {
                                if (readOnly)
                                {
                                    //folder shared, set sharing icon with client_disk
                                    ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = "icon_sharedfolder_bk";
                                    ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = "icon_sharedfolder_bk";
                                    ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = "icon_sharedfolder_bk";
                                }
                                else
                                {
                                   //folder shared, set sharing icon with client_disk
                                    ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = "icon_sharedfolder_bk_w";
                                    ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = "icon_sharedfolder_bk_w";
                                    ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = "icon_sharedfolder_bk_w";
                                }
                            }
                            else if (targetFiles.Length == 1)
                            {
                                //this means only owner file in ACL folder, don't set sharing icon
                                ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_CLOSED_IMGKEY;
                                ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = FOLDER_CLOSED_IMGKEY;
                                ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_CLOSED_IMGKEY;
                            }
                            else
                            {
                                //this means no acl file in ACL folder, don't set sharing icon
                                ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_CLOSED_IMGKEY;
                                ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = FOLDER_CLOSED_IMGKEY;
                                ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_CLOSED_IMGKEY;
                            }
                        }
                        else
                        {
                            //this means no acl file in ACL folder, don't set sharing icon
                            ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_CLOSED_IMGKEY;
                            ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey = FOLDER_CLOSED_IMGKEY;
                            ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_CLOSED_IMGKEY;
                        }
                    }
                    else
                    {
                        //no ACL folder at all, don't set sharing icon
                        ((TreeNodeEx)mTreeNodeList[gDocID]).ImageKey = FOLDER_CLOSED_IMGKEY;
                        ((TreeNodeEx)mTreeNodeList[gDocID]).SelectedImageKey =FOLDER_CLOSED_IMGKEY;
                        ((TreeNodeEx)mTreeNodeList[gDocID]).StateImageKey = FOLDER_CLOSED_IMGKEY;
                    }
                }
            }

                    
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void settingsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Exact match: the advanced item shows only when Ctrl alone is held as the menu opens,
            // so Ctrl+Shift hides it.
            if (Control.ModifierKeys == Keys.Control)
            {
                advancedToolStripMenuItem.Visible = true;
            }
            else
            {
                advancedToolStripMenuItem.Visible = false;
            }
        }

        private delegate void DeleteFileNameDelegate(String gDocId);

        /// <summary>
        /// Returns Position.Empty when the item has no grid row. Otherwise it returns the item's
        /// row and the index of the given column in the grid.
        /// </summary>
        private SourceGrid.Position GetGridDataCell(ActivityItem item, DataGridColumn column)
        {
            int nRow = GetGridDataRow(item);
            Position dataPos = Position.Empty;
            // This check rules out both the -1 not-found result and grid row 0.
            if (nRow > 0)
            {
                int colNum = itemsGrid.Columns.IndexOf(column);
                dataPos = new Position(nRow, colNum);
            }

            return dataPos;
        }

        /// <summary>
        /// Returns -1 when the data source list is null or does not contain the item.
        /// </summary>
        int GetGridDataRow(ActivityItem item)
        {
            int retval = -1;

            BoundListEx<ActivityItem> list = (BoundListEx<ActivityItem>)itemsGrid.DataSource;
            if (list.IsListNull() == false)
            {
                int index = list.IndexOf(item);
                if (index >= 0)
                {
                    // List positions and grid rows are numbered differently, so the data-source
                    // index is converted rather than used as a row directly.
                    retval = itemsGrid.Rows.DataSourceIndexToGridRowIndex(index);
                }
            }

            return retval;
        }

        public void InvalidateGridCell(Position cellPos)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(delegate() { itemsGrid.InvalidateCell(cellPos); });
                Invoke(d);
            }
            else
            {
                // Empty positions, such as the result GetGridDataCell gives for an item not in the
                // grid, are ignored.
                if (!cellPos.IsEmpty())
                {
                    itemsGrid.InvalidateCell(cellPos);
                }
            }
        }

        public void InvalidateItemRow(ActivityItem item)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(delegate() { InvalidateItemRow(item); });
                Invoke(d);
            }
            else
            {
                // Repaints every cell of the item's row. For grid row 5 in the six-column grid,
                // the range runs from (5,0) to (5,5).
                int row = GetGridDataRow(item);
                if (row >= 0)
                {
                    Position pos = new Position(row, 0);
                    Range range = Range.From(pos, 1, itemsGrid.Columns.Count);
                    itemsGrid.InvalidateRange(range);
                }
            }
        }

        public void RemoveItemRow(ActivityItem item)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(delegate() { RemoveItemRow(item); });
                Invoke(d);
            }
            else
            {
                // Removing from the bound list also removes the row from the grid; the item is
                // then dropped from the id lookup, even if it was not in the list.
                BoundListEx<ActivityItem> list = (BoundListEx<ActivityItem>)itemsGrid.DataSource;
                if (list.IsListNull() == false)
                {
                    int index = list.IndexOf(item);
                    if (index >= 0)
                    {
                        list.RemoveAt(index);
                    }
                }  
                
                if (mActivityItemList.ContainsKey(item.GDocId))
                {
                    mActivityItemList.Remove(item.GDocId);
                }
            }
        }

//////////// Grid code /////////////////////////
        private void InitializeGridComponent()
        {
            // Multi-selection is enabled here because the context menus include a variant for many
            // selected items.
            itemsGrid.Selection.EnableMultiSelection = true;
            itemsGrid.Columns.StretchToFit();

            viewColumnHeader = new ActivityItemHeaderView();
            viewStarColumnHeader = new ActivityItemHeaderView();
            // The star column header gets its own view with a custom sort indicator, and the
            // standard sort arrow and icon display turned off.
            viewStarColumnHeader.ElementSort = new ActivityItemStarSortIndicator();
            viewStarColumnHeader.DisplaySortAndIcon = false;

            // The folder, date, name and outbox views below reuse this view's font, so this cell
            // must be created first and all text columns match.
            viewCell = new ActivityItemGenericCell(new Font("Microsoft Sans Serif", 9));
            viewSharedCell = new ActivityItemSharedCell();
            viewStarCell = new ActivityItemStarCell();
            viewFileTypeCell = new ActivityItemFileTypeCell();
            viewFolderCell = new ActivityItemFolderCell(viewCell.Font);
            viewDateCell = new ActivityItemDateCell(viewCell.Font);
            viewNameCell = new ActivityItemNameCell(viewCell.Font);
            viewOutboxFolderCell = new ActivityOutboxItemFolderCell(viewCell.Font);
        }

        private void CreateActivityItemColumns(FileViewTypes viewType)
        {
            DataGridColumn column;
            string folderHeaderName = String.Empty;
            ActivityItemDragDropEvent eventDragDrop = new ActivityItemDragDropEvent();

            // Get rid of old columns
            if (itemsGrid.DataSource != null)
            {
                // The data source is detached before the old columns are removed, so the grid is
                // not bound while it has no columns.
                itemsGrid.DataSource = null;
            }

            if (itemsGrid.Columns.Count > 0)
            {
                itemsGrid.Columns.RemoveRange(0, itemsGrid.Columns.Count);
            }

            // The library's mouse selection controller is swapped for ActivityItemMouseSelection,
            // but only if it is present; the click and keyboard controllers are always added.
            IController mousController = itemsGrid.Controller.FindController(typeof(MouseSelection));
            if (mousController != null)
            {
                itemsGrid.Controller.RemoveController(mousController);
                itemsGrid.Controller.AddController(new ActivityItemMouseSelection());
            }
            itemsGrid.Controller.AddController(new ActivityItemCellClickEvent());
            itemsGrid.Controller.AddController(new ActivityItemCellKeyboardEvent());

            itemsGrid.DeleteQuestionMessage = null;

            // setup visuals of master
            DevAge.Drawing.RectangleBorder select = itemsGrid.Selection.Border;
            // A zero-width selection border, plus a focus color equal to the normal selection
            // color, makes focused and unfocused selections look the same.
            select.SetWidth(0);
            itemsGrid.Selection.Border = select;
            itemsGrid.Selection.FocusBackColor = itemsGrid.Selection.BackColor;

            initContextMenus();

            // Columns are added in grid order: Shared, Starred, SortingExtension, FileName,
            // FolderName and Timestamp. Each first argument is the bound ActivityItem property.
            column = itemsGrid.Columns.Add("Shared", String.Empty, new CellVirtual());
            shareGridColumn = column;
            // Icon columns are the icon width plus 2 pixels, with auto-size and user resizing
            // turned off, so their width stays fixed.
            column.Width = Resource.icon_share.Width + 2;
            column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
            ((SourceGrid.Cells.Virtual.ColumnHeader)column.HeaderCell).ResizeEnabled = false;
            column.HeaderCell.View = viewColumnHeader;
            column.DataCell.View = viewSharedCell;
            // A single drag-drop controller instance is shared by the data cells of every column.
            column.DataCell.AddController(eventDragDrop);

            ActivityItemStarToolTip tooltips = new ActivityItemStarToolTip();

            column = itemsGrid.Columns.Add("Starred", String.Empty, new CellVirtual());
            starGridColmn = column;
            column.Width = ActivityItemStarCell.StarImage.ImageValue.Width + 2;
            column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
            ((SourceGrid.Cells.Virtual.ColumnHeader)column.HeaderCell).ResizeEnabled = false;
            column.HeaderCell.View = viewStarColumnHeader;
            column.HeaderCell.Model.AddModel(new SourceGrid.Cells.Models.Image(Resource.star));
            column.DataCell.View = viewStarCell;
            // The star cells get a tooltip model and a tooltip controller, so hovering over a star
            // can show text.
            column.DataCell.Model.AddModel(ActivityItemStarToolTip.Default);
            column.DataCell.AddController(tooltips);
            column.DataCell.AddController(eventDragDrop);

            column = itemsGrid.Columns.Add("SortingExtension", String.Empty, new CellVirtual());
            column.Width = Resource.folder32x32.Width + 2;
            column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
            ((SourceGrid.Cells.Virtual.ColumnHeader)column.HeaderCell).ResizeEnabled = false;
            column.HeaderCell.View = viewColumnHeader;
            column.HeaderCell.Model.AddModel(new SourceGrid.Cells.Models.Image(Resource.icon_files));
            column.DataCell.View = viewFileTypeCell;
            column.DataCell.AddController(eventDragDrop);

            column = itemsGrid.Columns.Add("FileName", "Name", typeof(string));
            filenameGridColumn = column;
            // Name is the only stretchable column, so it takes the width left after StretchToFit;
            // the others keep fixed widths.
            column.AutoSizeMode = SourceGrid.AutoSizeMode.EnableStretch | SourceGrid.AutoSizeMode.EnableAutoSizeView;
            column.HeaderCell.View = viewColumnHeader;
            column.DataCell.View = viewNameCell;
            column.DataCell.AddController(eventDragDrop);

            // The fourth text column is reused per view: a conflict type in the action view, an
            // upload status in the outbox, and the folder otherwise.
            switch (viewType)
            {
                case FileViewTypes.ActionItemsView:
                    folderHeaderName = "Conflict Type";
                    break;
                case FileViewTypes.OutBoxItemsView:
                    folderHeaderName = "Upload Status";
                    break;
                case FileViewTypes.DefaultView:
                default:
                    folderHeaderName = "Folder";
                    break;
            }

            column = itemsGrid.Columns.Add("FolderName", folderHeaderName, typeof(string));                            
            folderGridColumn = column;
            column.Width = 125;
            column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
            column.HeaderCell.View = viewColumnHeader;
            column.DataCell.View = viewFolderCell;
            column.DataCell.AddController(eventDragDrop);

            column = itemsGrid.Columns.Add("Timestamp", "Date", typeof(string));                          
            dateGridColumn = column;
            column.Width = 100;
            column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
            ((SourceGrid.Cells.Virtual.ColumnHeader)column.HeaderCell).ResizeEnabled = false;
            column.HeaderCell.View = viewColumnHeader;
            column.DataCell.View = viewDateCell;
            column.DataCell.AddController(eventDragDrop);

        }

        private void SetActivityItemFolderColumn(FileViewTypes viewType)
        {
            // Relabels and re-skins the existing folder column without rebuilding the grid, so
            // CreateActivityItemColumns must already have set folderGridColumn.
            SourceGrid.Cells.DataGrid.ColumnHeader header = (SourceGrid.Cells.DataGrid.ColumnHeader)folderGridColumn.HeaderCell;
            string folderHeaderName;

            switch (viewType)
            {
                case FileViewTypes.ActionItemsView:
                    folderHeaderName = "Conflict Type";
                    folderGridColumn.DataCell.View = viewFolderCell;
                    break;
                case FileViewTypes.OutBoxItemsView:
                    folderHeaderName = "Upload Status";
                    // Only the outbox view uses the outbox cell view; every other view type
                    // switches back to the plain folder cell view.
                    folderGridColumn.DataCell.View = viewOutboxFolderCell;
                    break;
                case FileViewTypes.DefaultView:
                default:
                    folderHeaderName = "Folder";
                    folderGridColumn.DataCell.View = viewFolderCell;
                    break;
            }

            SourceGrid.Cells.Models.IValueModel valueModel = new ValueModel(folderHeaderName);
            // The header text is replaced by giving the header a new value model that holds the
            // chosen caption.
            header.Model.ValueModel = valueModel;
        }

        private void initContextMenus()
        {
            // All five context menus go into one controller, which is added to the grid.
            ActivityItemContextEvent eventContext = new ActivityItemContextEvent();            
            eventContext.NormalContextMenu = normalContextMenu;
            eventContext.NormalContextMenuManyItems = normalContextMenuManyItems;
            eventContext.ConflictContextMenu = conflictContextMenu;
            eventContext.RestoreContextMenu = restoreContextMenu;            
            eventContext.OutboxContextMenu = outboxContextMenu;
            itemsGrid.Controller.AddController(eventContext);
        }

        private delegate void DeleteGDirectoryDelegate(string parentFolder, string folderPath, string gDocFolderId);

        private delegate void PerformFolderRenameDelegate(string newPath, GDocsFolder folder);

        private delegate void SetFileStarredDelegate(string gDocId, string errorMsg, bool bStarred);

        /// <summary>
        /// The explicit values run from 0 to 8. SKIP_NOERROR is 0, so a default-initialized
        /// SkipFlags value reads as no error.
        /// </summary>
        private enum SkipFlags
        {
            SKIP_NOERROR = 0,
            SKIP_TOOLARGE = 1,
            SKIP_ATTRIBUTE = 2,
            SKIP_ZEROBYTE = 3,
            SKIP_NOTALLOWED = 4,
            SKIP_NOTFOUND = 5,
            SKIP_UNKNOWN = 6,
            SKIP_FILENAME_TOO_LONG = 7,
            SKIP_UPLOAD_FORBIDDEN = 8,
        }
    }
}
