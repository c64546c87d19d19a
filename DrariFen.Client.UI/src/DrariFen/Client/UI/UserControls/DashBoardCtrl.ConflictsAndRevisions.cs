/*
 * Drives the dashboard's context menus and owner-drawn lists for sync conflicts, the upload queue,
 * trash, file revisions and sharing contacts. Each menu-opening handler reads the first selected
 * grid row's ConflictType and relabels or hides menu items. Each click handler then switches on
 * the clicked item's Name, so names set at opening time must match the click cases. Most actions
 * go to ActivityItemHelpers.Instance.RaiseAction with the grid, an ActionTypes value and either
 * the ActivityItem or its Tag; trash and revision actions go through the am delegate. Draw
 * handlers lay out icons and text by pixel offsets, and the hover handlers derive tooltips from
 * those same offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Threading;

using System.IO;

using DrariFen.Client.UI.CustomForms;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Client.UI.Classes;
using DrariFen.Interop;
using DrariFen.Utility;

using Google.GData.Client;
using Google.GData.Documents;
using Google.GData.Extensions;



namespace DrariFen.Client.UI.UserControls
{
    public partial class DashBoardCtrl : UserControl
    {
        /// <summary>
        /// Prepares the conflict menu for the first selected row and leaves it untouched when
        /// nothing is selected. RenameFolder and ClearConflict start out visible and the help item
        /// hidden. A multi-row selection returns early with only the plural label, so item 0 keeps
        /// whatever it was given at the last single-row opening. For a single row, the switch
        /// rewrites item 0's Image, Name and Text, and that Name is what
        /// mConflictContextMenuItem_Click dispatches on.
        /// </summary>
        private void conflictContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (itemsGrid.SelectedDataRows.Length > 0)
            {
                ActivityItem activityItem = (ActivityItem)itemsGrid.SelectedDataRows[0];
                RenameFolder.Visible = true;
                ClearConflict.Text = "Clear this Conflict";
                ClearConflict.Visible = true;
                HelpForThisItem.Visible = false;
                // With two or more rows only ClearConflict is meant to act, and its click case is
                // the only one that loops over every selected row.
                if (itemsGrid.SelectedDataRows.Length > 1)
                {
                    ClearConflict.Text = "Clear Conflicts";
                    RenameFolder.Visible = false;
                    return;
                }


                // Each case guards its rewrite with ContainsKey on the target name, so reopening
                // for the same conflict type leaves item 0 as it is. A different type renames item
                // 0 again, because the previous name no longer matches.
                switch (activityItem.ConflictType)
                {
                    // These types keep the defaults set above and return without touching item 0,
                    // so it still shows the label from an earlier opening.
                    case SyncConflictType.ServerFileDeletedLocalUnchanged:
                    case SyncConflictType.ServerFileModifiedLocalDeleted:
                    case SyncConflictType.ServerFileModifiedLocalModified:
                    case SyncConflictType.ServerFolderDeletedLocalUnchanged:
                    case SyncConflictType.ServerFolderModifiedLocalDeleted:
                    case SyncConflictType.ServerFolderModifiedLocalModified:
                    case SyncConflictType.ServerSourceFileExist:
                    case SyncConflictType.ServerSourceFolderExist:
                    case SyncConflictType.OnlineDocUpgradeUnsupported:
                    case SyncConflictType.OnlineDocCopyUnsupported:
                        return;
                    case SyncConflictType.ServerDuplicatedFolder:
                        ClearConflict.Visible = false;
                        // Item 0 is rewritten here only when the menu has exactly one item.
                        // Example: a menu with two items keeps item 0's old label for a duplicated
                        // folder, even though ClearConflict is hidden.
                        if (conflictContextMenu.Items.Count == 1 && (!conflictContextMenu.Items.ContainsKey("ClearItem")))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_resolve;
                            conflictContextMenu.Items[0].Name = "ClearItem";
                            conflictContextMenu.Items[0].Text = "Clear this item";
                        }
                        break;
                    // Duplicated files and duplicated documents both name item 0 "Duplicate_File",
                    // so both lead to the RenameFile action on click.
                    case SyncConflictType.ServerDuplicatedFile:
                        ClearConflict.Visible = false;
                        if (!conflictContextMenu.Items.ContainsKey("Duplicate_File"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_renamev2;
                            conflictContextMenu.Items[0].Name = "Duplicate_File";
                            conflictContextMenu.Items[0].Text = "Rename File";
                        }
                        break;
                    case SyncConflictType.ServerDuplicatedDocument:
                        ClearConflict.Visible = false;
                        if (!conflictContextMenu.Items.ContainsKey("Duplicate_File"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_renamev2;
                            conflictContextMenu.Items[0].Name = "Duplicate_File";
                            conflictContextMenu.Items[0].Text = "Rename File";
                        }
                        break;
                    // For the three change/delete collisions ClearConflict is hidden, leaving item
                    // 0's resolve entry as the only way to act on the row.
                    case SyncConflictType.LocalChange_ServerChange:
                        ClearConflict.Visible = false;
                        if (!conflictContextMenu.Items.ContainsKey("LocalChange_ServerChange"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "LocalChange_ServerChange";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Change detected both Local and Server)";
                        }
                        break;
                    case SyncConflictType.LocalChange_ServerDelete:
                        ClearConflict.Visible = false;
                        if (!conflictContextMenu.Items.ContainsKey("LocalChange_ServerDelete"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "LocalChange_ServerDelete";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Change detected in Local but file Deleted in Server)";
                        }
                        break;
                    case SyncConflictType.LocalDelete_ServerChange:
                        ClearConflict.Visible = false;
                        if (!conflictContextMenu.Items.ContainsKey("LocalDelete_ServerChange"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "LocalDelete_ServerChange";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Change detected in Server but file Deleted in Local)";
                        }
                        break;
                    // From this case down ClearConflict stays visible next to item 0, so the row
                    // can be cleared as well as resolved.
                    case SyncConflictType.LocalAccessDeniedToUpload:
                        if (!conflictContextMenu.Items.ContainsKey("FileAccessDeniedToUpload"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "FileAccessDeniedToUpload";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to upload because file is being used by other process)";
                        }
                        break;
                    case SyncConflictType.ServerFileExisted:
                        if (!conflictContextMenu.Items.ContainsKey("FileDestinationExist"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "FileDestinationExist";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (File already exists, please rename)";
                        }
                        break;
                    case SyncConflictType.ServerFolderExisted:
                        if (!conflictContextMenu.Items.ContainsKey("DirDestinationExist"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "DirDestinationExist";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to upload because folder already exists)";
                        }
                        break;
                    case SyncConflictType.LocalFileTooLargeToUpload:
                        if (!conflictContextMenu.Items.ContainsKey("FileTooLarge"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "FileTooLarge";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to upload because file is too large)";
                        }
                        break;
                    case SyncConflictType.LocalFileTypeNotSupported:
                        if (!conflictContextMenu.Items.ContainsKey("FileTypeNotSupported"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "FileTypeNotSupported";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to upload because file type not supported by Google Docs)";
                        }
                        break;
                    case SyncConflictType.ServerFileMoveLocalLock:
                        if (!conflictContextMenu.Items.ContainsKey("ServerFileMoveLocalLock"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "ServerFileMoveLocalLock";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to move the file because it is locked)";
                        }
                        break;
                    case SyncConflictType.ServerFolderMoveLocalLock:
                        if (!conflictContextMenu.Items.ContainsKey("ServerFolderMoveLocalLock"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "ServerFolderMoveLocalLock";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to move the folder because it is locked)";
                        }
                        break;
                    // Both path-length cases also show HelpForThisItem, whose click shows the
                    // path-length dialog at the bottom of the click handler.
                    case SyncConflictType.ServerFilePathTooLong:
                        HelpForThisItem.Visible = true;
                        if (!conflictContextMenu.Items.ContainsKey("FilePathTooLong"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "FilePathTooLong";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to download file because the file path is too long)";
                        }
                        break;
                    case SyncConflictType.ServerFolderPathTooLong:
                        HelpForThisItem.Visible = true;
                        if (!conflictContextMenu.Items.ContainsKey("FolderPathTooLong"))
                        {
                            conflictContextMenu.Items[0].Image = Resource.icon_needsattention;
                            conflictContextMenu.Items[0].Name = "FolderPathTooLong";
                            conflictContextMenu.Items[0].Text = "Resolve Conflict (Unable to create folder because the folder path is too long)";
                        }
                        break;
                        
                }
            }
        }

        /// <summary>
        /// Acts on the first selected row, or on every selected row for ClearConflict, according to
        /// the clicked item's Name. A name matching no case does nothing. The resolve cases and the
        /// folder-rename-to-upload case pass activityItem.Tag as the payload, and the other cases
        /// pass the ActivityItem itself, so each action receives whichever object its handler
        /// expects.
        /// </summary>
        private void mConflictContextMenuItem_Click(object sender, EventArgs e)
        {
            if (itemsGrid.SelectedDataRows.Length > 0)
            {
                ActivityItem activityItem = (ActivityItem)itemsGrid.SelectedDataRows[0];
                ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
                switch (toolStripMenuItem.Name)
                {
                    case "Duplicate_Folder":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RenameFolder, activityItem);
                        return;
                    case "Duplicate_File":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RenameFile, activityItem);
                        return;
                   
                    // All four conflict kinds that the opening handler labels "Resolve Conflict"
                    // with a change or lock description go to the same ResolveConflict action; the
                    // Tag carries the details that tell them apart.
                    case "LocalChange_ServerChange":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ResolveConflict, activityItem.Tag);
                        return;
                    case "LocalChange_ServerDelete":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ResolveConflict, activityItem.Tag);
                        return;
                    case "LocalDelete_ServerChange":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ResolveConflict, activityItem.Tag);
                        return;
                    case "FileAccessDeniedToUpload":
                       ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ResolveConflict, activityItem.Tag);
                       return;
                    // A file whose upload target already exists gets the ActivityItem, while the
                    // folder case just below gets the Tag, even though both are rename-to-upload
                    // actions.
                    case "FileDestinationExist":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RenameFileToUpload, activityItem);
                        return;
                    case "DirDestinationExist":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RenameDirToUpload, activityItem.Tag);
                        return;
                    // Too-large files, unsupported types and over-long paths can't be fixed from
                    // here, so their menu entry just clears the row through ClearThisItem.
                    case "FileTooLarge":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ClearThisItem, activityItem);
                        return;
                    case "FileTypeNotSupported":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ClearThisItem, activityItem);
                        return;
                    case "ClearItem":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ClearThisItem, activityItem);
                        return;
                    // This is the only case that honours a multi-row selection, raising
                    // ClearThisItem once for each selected row in order.
                    case "ClearConflict":
                        foreach (object current in itemsGrid.SelectedDataRows)
                        {
                            ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ClearThisItem, current);
                        }
                        return;
                    case "ServerFileMoveLocalLock":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ServerFileMoveLocalLock, activityItem);
                        return;
                    case "ServerFolderMoveLocalLock":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ServerFolderMoveLocalLock, activityItem);
                        return;
                    case "FilePathTooLong":
                    case "FolderPathTooLong":
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.ClearThisItem, activityItem);
                        return;
                    // The dialog text is about path length only, matching the two path-too-long
                    // conflict types that made this item visible.
                    case "HelpForThisItem":
                        MessageBoxEx.ShowDialog(this, "MiviTec", 
"File Path Too Long<bold>", 
@"Windows cannot support a filename or folder path of this length. Shorten the filename or folder names within Google Docs",
                        MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        new Size(400, 180));
                        return;
                }
            }
        }

        /// <summary>
        /// Handles the two outbox menu items. The clicked item's Name picks the action, and any
        /// other name returns without acting. The first selected row's conflict type is logged
        /// before dispatch.
        /// </summary>
        private void mOutboxContextMenuItem_Click(object sender, EventArgs e)
        {
            if (itemsGrid.SelectedDataRows.Length > 0)
            {
                ActivityItem activityItem = (ActivityItem)itemsGrid.SelectedDataRows[0];
                ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;

                Utility.DBG.INFO(activityItem.ConflictType.ToString());

                string name = toolStripMenuItem.Name;
                if (name != null)
                {
                    // The negated tests route "mToolStripRemoveFromQueue" to the cancel-or-remove
                    // choice below, "mToolStripRetryUpload" to RetryFromUploadQueue, and every
                    // other name to an immediate return.
                    if (!(name == "mToolStripRemoveFromQueue"))
                    {
                        if (!(name == "mToolStripRetryUpload"))
                        {
                            return;
                        }

                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RetryFromUploadQueue, activityItem);
                        return;
                    }
                    // A cancelled or failed upload, and one in progress (the state the host gives
                    // an upload it has begun), is cancelled, not dequeued: the opening handler
                    // labels this same item "Cancel Upload" for both states.
                    if (activityItem.ConflictType == SyncConflictType.UploadFailedCancelled ||
                        activityItem.ConflictType == SyncConflictType.UploadInProgress)
                    {
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.CancelFileUpload, activityItem);
                        return;
                    }
                    else
                    {
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RemoveFromUploadQueue, activityItem);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the outbox menu consistent with mOutboxContextMenuItem_Click. For a
        /// cancelled/failed or in-progress upload, retry is hidden and the remove item reads
        /// "Cancel Upload". For any other state both items show, with the remove item labelled for
        /// dequeuing. With no selection the labels from the last opening remain.
        /// </summary>
        private void outboxContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (itemsGrid.SelectedDataRows.Length > 0)
            {
                ActivityItem activityItem = (ActivityItem)itemsGrid.SelectedDataRows[0];
                if ((activityItem.ConflictType == SyncConflictType.UploadFailedCancelled || 
                    activityItem.ConflictType == SyncConflictType.UploadInProgress))
                {
                    mToolStripRetryUpload.Visible = false;
                    mToolStripRemoveFromQueue.Text = "Cancel Upload";
                }
                else
                {
                    mToolStripRetryUpload.Visible = true;
                    mToolStripRemoveFromQueue.Text = "Remove from Queue";
                }
            }
        }


        /// <summary>
        /// The row leaves the grid and the trash dictionary, keyed by GDocId, before the trash node
        /// text is refreshed. The restore action is raised last, after the UI already reflects the
        /// removal. The ContainsKey check lets a row missing from the dictionary still be restored.
        /// </summary>
        private void mRestoreFile_Click(object sender, EventArgs e)
        {
            if (itemsGrid.SelectedDataRows.Length > 0)
            {
                ActivityItem activityItem = (ActivityItem)itemsGrid.SelectedDataRows[0];
                RemoveItemRow(activityItem);                
                if (mTrashedActivityItemList.ContainsKey(activityItem.GDocId))
                    mTrashedActivityItemList.Remove(activityItem.GDocId);
                updateTrashTreeNodeText();

                ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.RestoreDeletedFile, activityItem);
            }            
        }

        /// <summary>
        /// Only the first selected row is passed on, even when several are selected.
        /// </summary>
        private void mImportAsFileType_Click(object sender, EventArgs e)
        {
            if (itemsGrid.SelectedDataRows.Length > 0)
            {
                ActivityItemHelpers.ImportAsFileType(itemsGrid, (ActivityItem)itemsGrid.SelectedDataRows[0]);            
            }
        }

        /// <summary>
        /// The Delete key sends every selected row at once, as an object array, to the DeleteFiles
        /// action. When the grid reports a read-only folder in the selection, nothing is deleted
        /// and a view-permission dialog is shown instead.
        /// </summary>
        private void itemsGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {           
            if (e.KeyCode == Keys.Delete)
            {
                if (itemsGrid.SelectedDataRows.Length > 0)
                {
                    if (!itemsGrid.IsReadOnlyFolderSelected)
                    {
                        ActivityItemHelpers.Instance.RaiseAction(itemsGrid, ActionTypes.DeleteFiles, (object[])itemsGrid.SelectedDataRows);
                    }
                    else
                    {
                        MessageBoxEx.ShowDialog(this, "MiviTec", "File is shared with view permission.", "You cannot Delete this file.",
                        MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        new Size(400, 180));
                    }
                }
            }
        }


        /// <summary>
        /// One menu item serves two roles depending on its current text. Text beginning with
        /// "Cancel" raises CancelAllUpload, and any other text raises EmptyTrashedItems. Both are
        /// sent with a null payload, and nothing happens while am is unset.
        /// </summary>
        private void emptyTrashToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            if (am != null)
            {
                ActionTypes atype = ActionTypes.EmptyTrashedItems;
                if (((ToolStripDropDownItem)sender).Text.StartsWith("Cancel"))
                    atype = ActionTypes.CancelAllUpload;
                am(sender, atype, null);
            }
        }


        /// <summary>
        /// Owner-draws one revision row. A 16x16 icon sits at the left, a 30-pixel date band runs
        /// along the top and a 20-pixel name band sits below it. Both text bands start 25 pixels in
        /// and stop 5 pixels short of the right edge. Example: bounds (0,100,200,55) give a date
        /// rect (25,100,170,30) and an info rect (25,130,170,20). A negative index, sent for an
        /// empty list, draws nothing.
        /// </summary>
        private void mRevisionListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                RevisionedFileInfo revisionedFileInfo = (RevisionedFileInfo)mRevisionListBox.Items[e.Index];
                Graphics graphics = e.Graphics;
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Center;
                strFormat.FormatFlags = StringFormatFlags.NoWrap;
                strFormat.Trimming = StringTrimming.EllipsisCharacter;


                // The fill rect starts 1 pixel down and ends 2 pixels above the row's bottom, so
                // selected rows show a small gap between them.
                Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height - 3);
                Rectangle rectDate = new Rectangle(e.Bounds.X + 25, e.Bounds.Y,
                    e.Bounds.Width - 30, 30);
                Rectangle rectInfo = new Rectangle(e.Bounds.X + 25, e.Bounds.Y + 30,
                  e.Bounds.Width - 30, 20);
                // A selected row gets a light-blue fill and a darker blue date. Other rows use the
                // list's own background and a lighter blue date. The text layout is the same in
                // both branches.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    graphics.FillRectangle(new SolidBrush(Color.FromArgb(195, 225, 255)), rect);
                    // The timestamp is LastWriteTimeUtc formatted as is, with no conversion to
                    // local time. It shows as month/day/two-digit year followed by 12-hour time
                    // and an AM/PM marker.
                    graphics.DrawString(revisionedFileInfo.LastWriteTimeUtc.ToString("M/d/yy, hh:mm tt"), this.Font,
                new SolidBrush(Color.FromArgb(38, 117, 157)), rectDate, strFormat);
                    // The shared StringFormat is changed between draws. The name is drawn
                    // top-aligned in the lower band, preferring GivenName and otherwise using the
                    // file-name part of Name. Alignment is then set to Far so "Revisioned" lands
                    // right-aligned on the same band as the date.
                    strFormat.LineAlignment = StringAlignment.Near;
                    if (!string.IsNullOrEmpty(revisionedFileInfo.GivenName))
                        graphics.DrawString(revisionedFileInfo.GivenName, mRevisionListBox.Font, Brushes.Black, rectInfo, strFormat);
                    else
                        graphics.DrawString(Path.GetFileName(revisionedFileInfo.Name), mRevisionListBox.Font, Brushes.Black, rectInfo, strFormat);
                    strFormat.LineAlignment = StringAlignment.Center;
                    strFormat.Alignment = StringAlignment.Far;
                    graphics.DrawString("Revisioned", this.Font,
                       Brushes.Black, rectDate, strFormat);
                }
                else
                {
                    e.DrawBackground();

                    graphics.DrawString(revisionedFileInfo.LastWriteTimeUtc.ToString("M/d/yy, hh:mm tt"), this.Font,
                new SolidBrush(Color.FromArgb(58, 137, 177)), rectDate, strFormat);
                    strFormat.LineAlignment = StringAlignment.Near;
                    if (!string.IsNullOrEmpty(revisionedFileInfo.GivenName))
                        graphics.DrawString(revisionedFileInfo.GivenName, mRevisionListBox.Font, Brushes.Black, rectInfo, strFormat);
                    else
                        graphics.DrawString(Path.GetFileName(revisionedFileInfo.Name), mRevisionListBox.Font, Brushes.Black, rectInfo, strFormat);
                    strFormat.LineAlignment = StringAlignment.Center;
                    strFormat.Alignment = StringAlignment.Far;
                    graphics.DrawString("Revisioned", this.Font,
                       Brushes.Black, rectDate, strFormat);
                }




                // The icon is drawn after the text, at 2 pixels in and 6 pixels down, in the gap
                // left by the 25-pixel text inset.
                graphics.DrawImage(Resource.icon_revisionsv2, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 6, 16, 16));

                //Cleanup
                strFormat.Dispose();
                strFormat = null;
            }
        }


        /// <summary>
        /// Owner-draws one contact row: an avatar icon, then a role icon, then the email. The text
        /// offset is built from which images exist: 2, plus 20 for the avatar, plus 18 for a role
        /// icon, plus 2. Example: an avatar and the role "writer" give 2+20+18+2 = 42 pixels. A
        /// role other than owner, writer or reader gets no role icon, so the offset is 24.
        /// </summary>
        private void mContactListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                FileAccessEntry item = (FileAccessEntry)mContactListBox.Items[e.Index];
                Graphics graphics = e.Graphics;
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Center;
                strFormat.FormatFlags = StringFormatFlags.NoWrap;
                strFormat.Trimming = StringTrimming.None;

                Image im = null;                
                // A stored avatar file is loaded only when its path is set and the file exists;
                // otherwise the bundled 16x16 placeholder is used. Either way im ends up non-null,
                // so the 20-pixel avatar step is always added.
                if (!string.IsNullOrEmpty(item.AvatarPath) && File.Exists(item.AvatarPath))
                {                    
                    im = Image.FromFile(item.AvatarPath);
                }
                else //default avatar holder
                {                    
                    im = Resource.avatar_16x16;
                }

                Image permission = null;
                if (item.Role == "owner")
                {
                    permission = Resource.icon_owner;
                }
                else if (item.Role == "writer")
                {
                    permission = Resource.icon_editor;
                }
                else if (item.Role == "reader")
                {
                    permission = Resource.icon_viewer;
                }

                int diplace = e.Bounds.X + 2;

                if (im != null)
                    diplace += 20;
                if (permission != null)
                    diplace += 18;

                diplace += 2; //finall adjust

                // The list's HorizontalExtent grows to the widest text end seen so far, the offset
                // plus the measured email width. It is never reduced here, so removing a long
                // email doesn't shrink the scroll range.
                int extraDisplace = diplace + graphics.MeasureString(item.Email, mContactListBox.Font).ToSize().Width;
                if (mContactListBox.HorizontalExtent < extraDisplace)
                    mContactListBox.HorizontalExtent = extraDisplace;

                

                Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height - 3);
                // The text rect begins at the computed offset and keeps the full row height, so
                // the email, drawn without wrapping or trimming, is centred vertically next to the
                // icons.
                Rectangle rectText = new Rectangle(e.Bounds.X + diplace, e.Bounds.Y,
                    e.Bounds.Width - diplace, e.Bounds.Height);

                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    graphics.FillRectangle(new SolidBrush(Color.FromArgb(195, 225, 255)), rect);                    
                    graphics.DrawString(item.Email, mContactListBox.Font, Brushes.Black, rectText, strFormat);
                }
                else
                {
                    e.DrawBackground();
                    graphics.DrawString(item.Email, mContactListBox.Font, Brushes.Black, rectText, strFormat);
                }


                // Icons are drawn after the text, 7 pixels down. The avatar sits at 2 pixels in
                // and the role icon 20 pixels further, at 22. These positions match the offsets
                // added above.
                int drawIcon = e.Bounds.X + 2;                

                if (im != null)
                {
                    graphics.DrawImage(im, new Rectangle(drawIcon, e.Bounds.Y + 7, 16, 16));
                    drawIcon += 20;
                    im.Dispose();
                    im = null;
                }
                if (permission != null)
                {
                    graphics.DrawImage(permission, new Rectangle(drawIcon, e.Bounds.Y + 7, 16, 16));
                    permission.Dispose();
                    permission = null;
                }

                //Cleanup
                strFormat.Dispose();
                strFormat = null;
            }
        }

        /// <summary>
        /// Picks a tooltip for the contact under the cursor. A point below the last item's bottom
        /// clears the tooltip, so blank space beneath the list doesn't show the last contact's
        /// details.
        /// </summary>
        private void mContactListBox_MouseHover(object sender, EventArgs e)
        {
            if (mContactListBox.Items.Count > 0)
            {
                Point p = mContactListBox.PointToClient(Control.MousePosition);
                int itemIndex = mContactListBox.IndexFromPoint(p);

                Rectangle lastItemRect = mContactListBox.GetItemRectangle(mContactListBox.Items.Count - 1);
                
                
                if (itemIndex >= 0 && itemIndex < mContactListBox.Items.Count)                
                {
                    if (p.Y < lastItemRect.Bottom)
                    {
                        // X between 20 and 40 covers the role icon drawn at 22 to 38 pixels from
                        // the row's left. Hovering there shows the raw role string, such as
                        // "owner" or "reader", and anywhere else shows the email. Example: X = 30
                        // shows the role and X = 50 shows the email.
                        if (p.X > 20 && p.X < 40)
                        {
                            toolTip2.SetToolTip(mContactListBox, ((FileAccessEntry)mContactListBox.Items[itemIndex]).Role);
                        }
                        else
                        {
                            toolTip2.SetToolTip(mContactListBox, ((FileAccessEntry)mContactListBox.Items[itemIndex]).Email);
                        }

                        Win32Util.ResetMouseHover(mContactListBox.Handle);                        
                    }
                    else
                    {
                        toolTip2.SetToolTip(mContactListBox, string.Empty);
                        Win32Util.ResetMouseHover(mContactListBox.Handle);                        
                    }                    
                }
            }
        }

        /// <summary>
        /// Works like the contact hover, and the tooltip text uses the same fallback as the drawn
        /// row. It is GivenName when set, otherwise the file-name part of Name. The same
        /// blank-space check clears it below the last item.
        /// </summary>
        private void mRevisionListBox_MouseHover(object sender, EventArgs e)
        {
            if (mRevisionListBox.Items.Count > 0)
            {
                Point p = mRevisionListBox.PointToClient(Control.MousePosition);
                int itemIndex = mRevisionListBox.IndexFromPoint(p);

                Rectangle lastItemRect = mRevisionListBox.GetItemRectangle(mRevisionListBox.Items.Count - 1);


                if (itemIndex >= 0 && itemIndex < mRevisionListBox.Items.Count)
                {
                    if (p.Y < lastItemRect.Bottom)
                    {
                        RevisionedFileInfo rinfo =  (RevisionedFileInfo)mRevisionListBox.Items[itemIndex];
                        if (!string.IsNullOrEmpty(rinfo.GivenName))
                            toolTip2.SetToolTip(mRevisionListBox, rinfo.GivenName);
                        else
                         toolTip2.SetToolTip(mRevisionListBox, Path.GetFileName(rinfo.Name));

                        Win32Util.ResetMouseHover(mRevisionListBox.Handle);
                    }
                    else
                    {
                        toolTip2.SetToolTip(mRevisionListBox, string.Empty);
                        Win32Util.ResetMouseHover(mRevisionListBox.Handle);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the selected revision through the am delegate, but only after checking that the
        /// local file can be opened for reading. If the file is missing, the check is skipped and
        /// the restore goes ahead. Any exception from the probe, not just an IOException, ends in
        /// the lock dialog and a return.
        /// </summary>
        private void mRestoreRevMenu_Click(object sender, EventArgs e)
        {
            if (mRevisionListBox.SelectedItems.Count > 0)
            {
                RevisionedFileInfo rfi = (RevisionedFileInfo)mRevisionListBox.Items[mRevisionListBox.SelectedIndex];
                if (rfi != null)
                {
                    //Check if the file is not being used 
                    bool isOk = false;
                    try
                    {
                        if (File.Exists(rfi.LocalFilePath))
                        {
                            // The stream is opened and closed at once; it only tests whether read
                            // access is granted right now and holds no handle afterwards. Example:
                            // a file held exclusively by another process throws here and blocks
                            // the restore.
                            FileStream fs = File.OpenRead(rfi.LocalFilePath);
                            fs.Close();
                        }

                        isOk = true;
                    }
                    catch (IOException ioex) //assume that file is being used
                    {                    
                        DrariFen.Utility.DBG.ERROR(ioex.Message);
                    }
                    catch (Exception ex)
                    {
                        DrariFen.Utility.DBG.ERROR(ex.Message);
                    }

                    if (!isOk)
                    {
                        MessageBoxEx.ShowDialog(ParentForm, "File Lock Detected",
                            string.Format("The file \"{0}\" is locked.", Path.GetFileName(rfi.LocalFilePath)),
                            "Unable to restore the file, because the local file is being used in another process.\r\n\r\nPlease close the file and try again.",
                            MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                            new Size(500, 200));
                        return;
                    }
                                        
                    if (am != null)
                        am(this, ActionTypes.RestoreRevisionFile, rfi);
                }
            }
        }

        /// <summary>
        /// Opens the revision copy at RevisionedFilePath with its associated application.
        /// ShellExecute reports failure with a value of 32 or less, for instance when no
        /// application is registered for the extension. In that case OpenFileAs is called with the
        /// same path instead.
        /// </summary>
        private void mRestoreRevMenuOpen_Click(object sender, EventArgs e)
        {
            if (mRevisionListBox.SelectedItems.Count > 0)
            {
                RevisionedFileInfo rfi = (RevisionedFileInfo)mRevisionListBox.Items[mRevisionListBox.SelectedIndex];
                if (rfi != null)
                {
                    string file = rfi.RevisionedFilePath;
                    if (Shell32.ShellExecuteA(0, "open", file, null, null, Shell32.SW_SHOWNORMAL) <= 32)
                    {
                        Shell32.OpenFileAs(file);
                    }
                }
            }
        }
    }
}
