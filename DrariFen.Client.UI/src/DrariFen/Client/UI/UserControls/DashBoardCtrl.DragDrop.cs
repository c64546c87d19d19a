/*
 * Handles drag and drop on the dashboard's folder tree and turns each drop into a folder move, a
 * file move or a batch of uploads; the file also holds methods that update transfer and download
 * status in the grid and status panel. The drag events share three fields: the selection saved on
 * enter, a hover timer in ticks that drives edge scrolling and auto-expand, and the
 * mAfterSelectEnabled flag. DragLeave resets all three, and every path out of the drop handler
 * calls it. Dropped files go to DoProcessDragAndDrop, which uses GetUploadFilelist for folders to
 * build dictionaries keyed by new GUIDs, filters them through ProcessSkippedList, checks quota and
 * existing folders, and then raises the upload actions. The status methods find items by Google
 * document ID or local path and repaint only the affected grid cell or row.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Security.Principal;
using System.Web;
using SourceGrid;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.Classes;
using DrariFen.EvriMex;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using Google.Documents;

namespace DrariFen.Client.UI.UserControls
{
    public partial class DashBoardCtrl : UserControl
    {
        #region Drag and Drop Functionality

        #region FolderView Drag and Drop Events

        /// <summary>
        /// Starts a move drag for a tree node, but only if the node allows dragging. The node is
        /// wrapped under the custom "MiviTec.TreeNodeEx" format, which the enter, over and drop
        /// handlers test for to tell folder drags apart from file and activity-item drags.
        /// </summary>
        private void mFolderView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (((TreeNodeEx)e.Item).CanDrag == true)
            {
                DoDragDrop(new DataObject("MiviTec.TreeNodeEx",
                    (TreeNodeEx)e.Item), DragDropEffects.Move);
            }
        }

        private void mFolderView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Default cursors are turned off so the cursor set here is shown: a hand while a move
            // is allowed, and the no-move cursor otherwise, including when the effect is None.
            e.UseDefaultCursors = false;
            if ((e.Effect & DragDropEffects.Move) == DragDropEffects.Move)
                Cursor.Current = Cursors.Hand;
            else
                Cursor.Current = Cursors.NoMove2D;
        }
        
        /// <summary>
        /// On entry the effect is judged against the node that is currently selected, not the node
        /// under the pointer. DragOver refines this on every later mouse move.
        /// </summary>
        private void mFolderView_DragEnter(object sender, DragEventArgs e)
        {
            // Cleared for the whole drag while DragOver changes the selection to follow the
            // pointer. DragLeave sets it back to true.
            mAfterSelectEnabled = false;
            // Saved so that DragLeave can restore the selection the user had before the drag,
            // whether the drag is cancelled or completed.
            mSavedSelectedNode = (TreeNodeEx)this.mFolderView.SelectedNode;
            // A value of -1 means the hover timer is not running. DragOver treats elapsed time as
            // zero until it stores a real tick count.
            mDragOverTicks = -1L;

            // Folder nodes can only be moved, while files from Explorer and activity items are
            // copied in. Data in any other format leaves the effect unchanged.
            if (e.Data.GetDataPresent("MiviTec.TreeNodeEx") == true)
            {
                if (mSavedSelectedNode != null && mSavedSelectedNode.CanDrop == true)
                    e.Effect = DragDropEffects.Move;
                else
                    e.Effect = DragDropEffects.None;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop) == true ||
                 e.Data.GetDataPresent("MiviTec.ActivityItem") == true)
            {
                if (mSavedSelectedNode != null && mSavedSelectedNode.CanDrop == true)
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Runs on each mouse move during a drag. It sets the allowed effect for the node under the
        /// pointer, scrolls when the pointer hovers near the top or bottom edge, expands the
        /// selected node after a one-second hover, and moves the selection to follow the pointer.
        /// </summary>
        private void mFolderView_DragOver(object sender, DragEventArgs e)
        {
            // Focus is taken so the tree shows its selection highlight while the selection follows
            // the pointer.
            if (!mFolderView.Focused)
                mFolderView.Focus();

            // Drag coordinates arrive in screen space. They are converted to the tree's client
            // space so GetNodeAt and the edge-zone tests use the same origin.
            Point p = this.mFolderView.PointToClient(new Point(e.X, e.Y));
            TreeNodeEx targetNode = (TreeNodeEx)this.mFolderView.GetNodeAt(p);

            if (e.Data.GetDataPresent("MiviTec.TreeNodeEx") == true)
            {
                if (targetNode != null && targetNode.CanDrop == true)
                    e.Effect = DragDropEffects.Move;
                else
                    e.Effect = DragDropEffects.None;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop) == true ||
                 e.Data.GetDataPresent("MiviTec.ActivityItem") == true)
            {
                if (targetNode != null && targetNode.CanDrop == true)
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            }


            // Elapsed hover time since mDragOverTicks was last set. It is zero while the timer is
            // not running (-1), so the first event in an edge zone only starts the timer.
            TimeSpan ts = new TimeSpan(mDragOverTicks >= 0L ? DateTime.Now.Ticks - mDragOverTicks : 0);            

            // Bottom edge zone: the pointer is within half an indent of the bottom. For example,
            // with Indent 19 (half is 9 by integer division) and a client height of 200, any p.Y
            // above 191 counts.
            if (p.Y + this.mFolderView.Indent / 2 > this.mFolderView.ClientSize.Height){
                // Once the hover passes 300 ms, a scroll message is sent with wParam 1 and the
                // timer is cleared. The next check then restarts it, so scrolling repeats about
                // every 300 ms while the pointer stays in the zone.
                if(ts.TotalMilliseconds > 300) { // Scroll down after the user hovers for 300 milliseconds
                    mDragOverTicks = -1L;
                    SendMessage(this.mFolderView.Handle, 0x115, 1, 0);
                }

                // Starts the timer and returns early, which skips the expand and selection steps
                // below while the pointer is in the edge zone.
                if (mDragOverTicks < 0L)
                {
                    mDragOverTicks = DateTime.Now.Ticks;
                    return;
                }
            }

            // The top edge zone is half an indent high, measured in client coordinates like p.
            if (p.Y < this.mFolderView.Indent / 2){ 
                if(ts.TotalMilliseconds > 300) { // Scroll up after the user hovers for 300 milliseconds
                    mDragOverTicks = -1L;
                    // Same scroll message as above, but with wParam 0 for the opposite direction.
                    // It follows the same 300 ms start, fire and restart cycle.
                    SendMessage(this.mFolderView.Handle, 0x115, 0, 0);
                }
                if (mDragOverTicks < 0L)
                {
                    mDragOverTicks = DateTime.Now.Ticks;
                    return;
                }
            }

            // This uses the same timer, which is restarted whenever the selection moves to a new
            // node. The result is that a node expands only after the pointer has stayed on it for
            // more than a second.
            if (ts.TotalMilliseconds > 1000) // Expand the node after the user hovers for one second
            {
                mDragOverTicks = -1L;
                // Expands the selected node, which by now is the node under the pointer. This
                // happens only if the node is collapsed and has children; nodes without children
                // are left alone.
                if (this.mFolderView.SelectedNode != null
                 && !this.mFolderView.SelectedNode.IsExpanded
                 && this.mFolderView.SelectedNode.Nodes.Count > 0)
                    this.mFolderView.SelectedNode.Expand();
            }
            
            if (targetNode != null)
			{
		        // Only nodes whose bottom edge is inside the visible area are selected, so a
		        // partly hidden node at the bottom does not take the selection.
		        if (targetNode.Bounds.Bottom < this.mFolderView.ClientSize.Height)
		        {
		            // Selecting a different node restarts the hover timer. Staying on the same
		            // node lets the timer run on toward the one-second expand.
		            if (this.mFolderView.SelectedNode != targetNode)
		            {
		                this.mFolderView.SelectedNode = targetNode;
		                mDragOverTicks = DateTime.Now.Ticks;
		            }
		        }
        	}
        }
        
        /// <summary>
        /// Shared cleanup for both cancelled and completed drags. The drop handler calls it on
        /// every exit path, so the selection always returns to the pre-drag node and
        /// mAfterSelectEnabled is set back to true.
        /// </summary>
        private void mFolderView_DragLeave(object sender, EventArgs e)
        {
            mDragOverTicks = -1L;
            this.mFolderView.SelectedNode = mSavedSelectedNode;
            mSavedSelectedNode = null;
            mAfterSelectEnabled = true;
        }

        /// <summary>
        /// Resolves the real target folder, asking the user when needed, and then acts on one of
        /// three formats: a folder node is moved, dropped files are queued for upload preparation,
        /// or an activity item is moved to a folder.
        /// </summary>
        private void mFolderView_DragDrop(object sender, DragEventArgs e)
        {
            TreeNodeEx parentNode;
            bool isImportToGoogleDocs = false;
            DialogResult diagResult;
            

            Point p = this.mFolderView.PointToClient(new Point(e.X, e.Y));
            TreeNodeEx targetNode = (TreeNodeEx)this.mFolderView.GetNodeAt(p);
            
            // For each of the three known formats, a drop with no node under the pointer, or on a
            // node that refuses drops, ends here without doing anything.
            if (e.Data.GetDataPresent("MiviTec.TreeNodeEx") == true)
            {
                if (targetNode == null || targetNode.CanDrop == false)
                {
                    this.mFolderView_DragLeave(sender, e);
                    return;
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop) == true ||
                 e.Data.GetDataPresent("MiviTec.ActivityItem") == true)
            {
                if (targetNode == null || targetNode.CanDrop == false)
                {
                    this.mFolderView_DragLeave(sender, e);
                    return;
                }
            }

            // The all-documents node accepts only files from Explorer. A drop of files there sets
            // isImportToGoogleDocs, which makes the upload go through the ImportAsGoogleDocs
            // action instead of FilesDragged.
            if (targetNode != null && targetNode.Name == NODE_NAME_ALL_GOOGLE_DOCUMENTS)
            {
                if (!(
                    e.Data.GetDataPresent(DataFormats.FileDrop) == true 
                    )
                )
                {
                    // Drag and drop operations other than "copy" are not allowed on
                    // this folder. 
                    this.mFolderView_DragLeave(sender, e);
                    return;
                }
                isImportToGoogleDocs = true;                               
            }
			
			GoogleDocsServiceManager.Instance.IsOnline();
		
            // Reached only when the data has none of the three known formats, because those paths
            // have already returned when the target is null. Yes keeps the highlighted node, No
            // uses the My Folders node, and Cancel aborts.
            if (targetNode == null)
            {
                diagResult = MessageBoxEx.ShowDialog(this, "MiviTec", "You haven't dropped the file on any folder.",
                    "Do you want to move the file on the highlighed folder?\r\nChoosing \"No\" will move the file on the root folder.\r\nPress \"Cancel\" to abort this operation.",
                    MessageBoxDefaultButton.Button3, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, new Size(500, 200));

                switch (diagResult)
                {
                    case DialogResult.Yes:
                        targetNode = (TreeNodeEx)this.mFolderView.SelectedNode;
                        break;
                    case DialogResult.No:
                        // Send the file to My Folders
                        targetNode = (TreeNodeEx)this.mFolderView.Nodes[NODE_NAME_MY_FOLDERS];
                        // The My Folders node may not be present, in which case targetNode stays
                        // null and the block below is skipped.
                        if (targetNode != null)
                            mFolderView.SelectedNode = targetNode;
                        break;
                    case DialogResult.Cancel:
                        this.mFolderView_DragLeave(sender, e);
                        return;
                }
            }

            // From here on, parentNode is the folder that receives the drop, and its Name is used
            // as the folder ID in the move notifications.
            if (targetNode != null)
            {
                parentNode = targetNode;

                // If we drop on "Folders Shared With Me" or "MiviTec" node, execute
                // this section of code
                if (isFixedTreeNode(parentNode.Name) == true && parentNode.Name != NODE_NAME_MY_FOLDERS)
                {
                    // If someone wants to drag and drop to "MiviTec" node, we must check
                    // whether drag and drop operations on it are allowed
                    if (parentNode.CanDrop == true)
                    {                           
                        // Move the files to the selected node, but in fact we have to move them to
                        // "My Folders"; node
                        targetNode = (TreeNodeEx)this.mFolderView.Nodes[NODE_NAME_MY_FOLDERS];
                    }
                    else
                    {
                        // The folders shares are read only.
                        diagResult = MessageBoxEx.ShowDialog(this, "MiviTec", "You cannot drop files directly on '" + parentNode.Text + "' folder.",
                            "Do you want to move the file(s) to 'My Folders' folder instead?\r\nPress \"Cancel\" to abort this operation.",
                            MessageBoxDefaultButton.Button3, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, new Size(500, 200));
                        // OK redirects to My Folders, and Cancel aborts. Any other result leaves
                        // targetNode set to the fixed node itself.
                        switch (diagResult)
                        {
                            case DialogResult.OK:
                                targetNode = (TreeNodeEx)mFolderView.Nodes[NODE_NAME_MY_FOLDERS];
                                if (targetNode != null)
                                    mFolderView.SelectedNode = targetNode;
                                break;
                            case DialogResult.Cancel:
                                this.mFolderView_DragLeave(sender, e);
                                return;
                        }
                    }
                }

                // If the My Folders lookup returned null, the node that was actually dropped on is
                // kept as the destination.
                parentNode = targetNode ?? parentNode;

                // Folders that carry the read-only shared image key refuse every kind of drop.
                if (parentNode.ImageKey == FOLDER_SHARED_IMGKEY_RD)
                {
                    MessageBoxEx.ShowDialog(this, "MiviTec", "This is a read-only folder.",
                        "Please choose a different folder.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk, new Size(400, 180));
                    this.mFolderView_DragLeave(sender, e);
                    return;
                }
                
                GoogleDocsServiceManager.Instance.IsOnline();
                
                if (e.Data.GetDataPresent("MiviTec.TreeNodeEx") == true)
                {
                    // Node Name holds the folder ID, so comparing it to ParentFolderID finds a
                    // drop onto the folder's current parent.
                    TreeNodeEx sourceNode = e.Data.GetData("MiviTec.TreeNodeEx") as TreeNodeEx;

                    // Dropping a folder onto its current parent does nothing beyond restoring the
                    // selection and the AfterSelect flag.
                    if (sourceNode.ParentFolderID == parentNode.Name)
                    {
                        this.mFolderView_DragLeave(sender, e);
                        return;
                    }

                    // Move a folder
                    if (sourceNode.Name != parentNode.Name)
                    {
                        // if dropping on "My Folders" then this is root folder
                        if (parentNode.Name == NODE_NAME_MY_FOLDERS)
                        {

                            // When moving to the root, ParentFolderID carries the parent the
                            // folder is leaving, not the new parent, and IsRootFolder marks the
                            // destination as root.
                            MoveFolderInfo mfi = new MoveFolderInfo();
                            mfi.FolderID = sourceNode.Name;
                            mfi.ParentFolderID = sourceNode.ParentFolderID;
                            mfi.IsRootFolder = true;
                            sourceNode.Remove();
                            parentNode.Nodes.Add(sourceNode);
                            if (am != null)
                                am(this, ActionTypes.MoveFolderToFolder, mfi);
                        }
                        else
                        {

                            // When moving to a normal folder, ParentFolderID is the destination
                            // folder's ID.
                            MoveFolderInfo mfi = new MoveFolderInfo();
                            mfi.FolderID = sourceNode.Name;
                            mfi.ParentFolderID = parentNode.Name;
                            mfi.IsRootFolder = false;
                            sourceNode.Remove();
                            parentNode.Nodes.Add(sourceNode);
                            if (am != null)
                                am(this, ActionTypes.MoveFolderToFolder, mfi);
                        }
                    }

                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
                {
                    // Builds the destination path relative to the fixed roots. For example,
                    // FullPath "MY FOLDERS\\Work\\Reports" becomes "Work\\Reports". If the node
                    // has no FolderPath and is My Folders itself, the "<root>" marker is used; in
                    // every other case the path stays empty.
                    String[] droppedItems = (String[])e.Data.GetData(DataFormats.FileDrop);
                    string folderPath = string.Empty;
                    if (!string.IsNullOrEmpty(parentNode.FolderPath))
                    {
                        if (parentNode.FullPath.StartsWith("MY FOLDERS"))
                        {
                            folderPath = parentNode.FullPath.Replace("MY FOLDERS\\", "");
                        }
                        else if (parentNode.FullPath.StartsWith("FOLDERS SHARED WITH ME"))
                        {
                            folderPath = parentNode.FullPath.Replace("FOLDERS SHARED WITH ME\\", "");
                        }
                    }
                    else
                    {
                        if (parentNode.FullPath == "MY FOLDERS")
                        {
                            folderPath = "<root>";
                        }
                    }

                    // Upload preparation is queued on the UI message loop. It therefore runs after
                    // this handler, and the DragLeave call at its end, have finished, and its
                    // dialogs are not shown from inside the drop event.
                    this.BeginInvoke(new MethodInvoker(delegate()
                    {
                        DoProcessDragAndDrop(droppedItems, folderPath, isImportToGoogleDocs);
                    }));
                }
                else if (e.Data.GetDataPresent("MiviTec.ActivityItem") == true)
                {
                    ActivityItem sourceItem = e.Data.GetData("MiviTec.ActivityItem") as ActivityItem;
                    FileInfo fileInfo = new FileInfo(sourceItem.FilePath);
                    
                    // When the file moves to the root, GDocFolderID holds the first key of the
                    // item's current folders, which identifies the folder it leaves. If there are
                    // no folders, it stays empty.
                    if (parentNode.Name == NODE_NAME_MY_FOLDERS)
                    {
                        MoveFileInfo mfi = new MoveFileInfo();
                        mfi.GDocId = sourceItem.GDocId;
                        mfi.GDocFolderID = string.Empty;
                        if (sourceItem.FolderInfo.Count > 0)
                        {
                            foreach (string folder in sourceItem.FolderInfo.Keys)
                            {
                                mfi.GDocFolderID = folder;
                                break;
                            }
                        }
                        mfi.IsRootFolder = true;
                        if (am != null)
                            am(this, ActionTypes.MoveFileToFolder, mfi);
                    }
                    else
                    {
                        // When the file moves to a normal folder, GDocFolderID is the destination
                        // folder's ID taken from the node Name.
                        MoveFileInfo mfi = new MoveFileInfo();
                        mfi.GDocId = sourceItem.GDocId;
                        mfi.GDocFolderID = parentNode.Name;
                        mfi.IsRootFolder = false;
                        if (am != null)
                            am(this, ActionTypes.MoveFileToFolder, mfi);
                    }
                }
            }
            this.mFolderView_DragLeave(sender, e);
        }
        #endregion

        // Private methods that are relevant to Drag and Drop
        private void DoProcessDragAndDrop(string[] droppedItems, string parentFolder, bool isImportToGoogleDocs)
        {
            // Checks the read-only state the grid reports at the time this deferred call runs.
            if (this.itemsGrid.IsReadOnlyFolderSelected == true)
            {
                MessageBoxEx.ShowDialog(this, "MiviTec", "This is a read-only folder.",
                    "Please choose a different folder.", MessageBoxDefaultButton.Button1, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, new Size(400, 180));
                return;
            }
            // The uploads folder is a special path template formatted with the primary email. Each
            // file is staged there under its GUID plus its original extension.
            string uploadFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
            //fileList contains file guid and upload file information. 
            //File Guid will be used as a file name in upload folder.
            Dictionary<string, CreateFolderInfo> folderList = new Dictionary<string, CreateFolderInfo>();
            Dictionary<string, UploadFileInfo> fileList = new Dictionary<string, UploadFileInfo>();
            Dictionary<string, string> skippedList = new Dictionary<string, string>();

            // The "<root>" marker from the drop handler means "no parent path" here. An empty
            // pFolder keeps files at the root, and no ParentFolderID is set for them.
            string pFolder = parentFolder;
            if (pFolder == "<root>")
                pFolder = string.Empty;
            
            string googleDocsPath;
            foreach (string file in droppedItems)
            {
                googleDocsPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
                // Items that already sit inside the local synced data folder are skipped. The
                // match is a case-insensitive substring test on the full path.
                if (file.ToLower().Contains(googleDocsPath.ToLower()))
                {
                    continue;
                }

                if (Directory.Exists(file))
                {
                    DirectoryInfo directory = new DirectoryInfo(file);
                    // A dropped folder is expanded recursively. The drop target's path becomes the
                    // prefix of every folder and file path it contains.
                    GetUploadFilelist(directory.Parent.FullName, directory.Name, pFolder, ref folderList, ref fileList, isImportToGoogleDocs);
                }
                else
                {
                    FileInfo finfo = new FileInfo(file);
                    UploadFileInfo upFileInfo = new UploadFileInfo();
                    upFileInfo.FileGuid = System.Guid.NewGuid();
                    upFileInfo.FileName = finfo.Name;
                    upFileInfo.FileDisplayName = finfo.Name;
                    // For example, "report.docx" gives FileExtension "docx" and an UploadPath of
                    // the uploads folder plus "<guid>.docx".
                    upFileInfo.FileExtension = finfo.Extension == null ? string.Empty : finfo.Extension.TrimStart(new char[] {'.'});
                    upFileInfo.LocalPath = file;
                    upFileInfo.UploadPath = Path.Combine(uploadFolder, upFileInfo.FileGuid.ToString()) + finfo.Extension;
                    upFileInfo.UploadDir = string.Empty;
                    if (!string.IsNullOrEmpty(pFolder))
                    {
                        upFileInfo.UploadDir = pFolder;
                        // When a target path is present, ParentFolderID is set to the literal
                        // "search" rather than a real folder ID.
                        upFileInfo.ParentFolderID = "search";
                    }
                    fileList[upFileInfo.FileGuid.ToString()] = upFileInfo;
                }
            }

            // Some files have path and/or file name issue that will be uploaded by user.
            // Inform the user and ask them not to proceed?
            ProcessSkippedList(fileList, ref skippedList, true, isImportToGoogleDocs);
            // A path that is too long aborts the whole batch before the skipped-files dialog, so
            // nothing is uploaded.
            if (skippedList.ContainsValue(SkipReasons[7/*SKIP_PATH_TOO_LONG*/]))
            {

                MessageBoxEx.ShowDialog(this, "MiviTec", "Path too long error.",
                    "At least one file or folder has a path that is too long.  Please fix the problem and retry.", 
                    MessageBoxDefaultButton.Button1, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, new Size(400, 180));
                return;
            }

            if (skippedList.Count > 0) // if file or folder has some problem
            {                
                SkippedFiles sf = new SkippedFiles(skippedList, false);
                sf.ShowDialog(this);
            }
            else
            {
                //Check if quota has been exceeded before a single file is uploaded
                bool isOkToUpload = true;
                // Free space is the quota total minus used bytes and trash. For example, a total
                // of 1000 with 600 used and 100 in trash leaves 300, so 300 bytes of dropped files
                // is already refused, because the test is >=.
                if (fileList.Count > 0)
                {                    
                    //Compute the total size of the files being dragged.
                    long usedByAddedFiles = 0;
                    string localPathname;
                    foreach (string key in fileList.Keys)
                    {
                        localPathname = fileList[key].LocalPath;
                        // Only files that still exist on disk count toward the total size.
                        if (File.Exists(localPathname))
                            usedByAddedFiles += new FileInfo(localPathname).Length;
                    }
                    
                    //Compute the amount of storage available.
                    long availableStorageInBytes = GoogleDocsMetadataManager.Instance.QuotaBytesTotal -
                        (GoogleDocsMetadataManager.Instance.QuotaBytesUsed + GoogleDocsMetadataManager.Instance.QuotaBytesUsedInTrash);

                    if (usedByAddedFiles >= availableStorageInBytes)
                    {
                        MessageBoxEx.ShowDialog(this, "Storage Quota Exceeded", "Storage Quota Exceeded\n\nThe files could not be uploaded because you do not have enough storage available in Google Docs.",
                           "Contact Google or your IT Manager to request additional storage.", 
                           MessageBoxDefaultButton.Button1, MessageBoxButtons.OK,
                           MessageBoxIcon.Error, new Size(450, 250));
                        isOkToUpload = false;
                    }
                }

                //Make sure none of the dropped folders already exists.
                if (folderList.Count > 0)
                {
                    // A new folder counts as a duplicate if its path under the uploads folder
                    // exactly matches any value in latestFolderMap. The comparison is ordinal and
                    // case-sensitive.
                    string uploadPath;
                    uploadPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
                    foreach (KeyValuePair<string, CreateFolderInfo> subdir in folderList)
                    {
                        string directory = Path.Combine(uploadPath, subdir.Value.LocalPath);
                        // The loop works on a copy of latestFolderMap, so changes made to the map
                        // elsewhere do not affect it.
                        Dictionary<string, string> localFolders = new Dictionary<string, string>(this.latestFolderMap);
                        foreach (KeyValuePair<string, string> kvp in localFolders)
                        {
                            string dir = kvp.Value;
                            if (dir.CompareTo(directory) == 0)
                            {
                                MessageBoxEx.ShowDialog(this, "Duplicate Folder Detected", "Cannot Upload Duplicate Folder",
                                    "You attempted to upload a folder name that already exists. The operation has been canceled.\r\n\r\nTo help prevent duplicate folders, you may rename the folder being added or add the files to an existing folder. ",
                                    MessageBoxDefaultButton.Button1, MessageBoxButtons.OK,
                                   MessageBoxIcon.Exclamation, new Size(450, 200));
                                isOkToUpload = false;
                                break;
                            }
                        }
                                                    
                        if (isOkToUpload == false)
                            break;
                    }
                }

                //Add the files and folders to the upload queue.
                if (isOkToUpload)
                {
                    // Folders are raised before files, so the folders exist in the queue before
                    // the files that reference them through ParentFolderGuid.
                    if (am != null)
                    {
                        if (folderList.Count > 0)
                            am(this, ActionTypes.FilesDragged, folderList);

                        if (isImportToGoogleDocs)
                            am(this, ActionTypes.ImportAsGoogleDocs, fileList);
                        else
                            am(this, ActionTypes.FilesDragged, fileList);
                    }
                }
            }
        }

        /// <summary>
        /// Walks searchDir recursively and maps each accepted entry's local path to its path under
        /// uploadFolderPath, relative to baseDir's parent. Rejected entries go to SkippedFileList
        /// with a reason text. Three flags passed by reference are shared across the whole
        /// recursion.
        /// </summary>
        private void BuildFiles(string uploadFolderPath, string baseDir, string searchDir, ref Dictionary<string, string> fileList, ref Dictionary<string, string> SkippedFileList, ref bool isPDF, ref bool isFilePresent, ref bool isOtherFilesPresent, bool isImportToGoogleDocs)
        {
            if (Directory.Exists(baseDir) == false)
                return;

            DirectoryInfo baseLevelFolder = new DirectoryInfo(baseDir);
            // The parent path gets a trailing separator unless it is a drive root, which already
            // ends in one. For example, "C:\\Data\\Photos" gives "C:\\Data\\", so
            // "C:\\Data\\Photos\\x.jpg" becomes "Photos\\x.jpg".
            string baseFullName = (baseLevelFolder.Root.FullName == baseLevelFolder.Parent.FullName) ? baseLevelFolder.Parent.FullName : baseLevelFolder.Parent.FullName + "\\";
            string[] items = Directory.GetFileSystemEntries(searchDir);
            foreach (string path in items)
            {
                int skipReason = 0;
                int extensionSkipReason = 0;
                if (Directory.Exists(path))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(path);
                    string relativePath = path.Replace(baseFullName, "");
                    string folderPath = Path.Combine(uploadFolderPath, relativePath);
                    //Check the folder name to what should be skipped.
                    bool flag = ExcludeByAttribute(directoryInfo, ref skipReason);
                    if (flag == false)
                    {
                        fileList[path] = folderPath;
                        BuildFiles(uploadFolderPath, baseDir, path, ref fileList, ref SkippedFileList, ref isPDF, ref isFilePresent, ref isOtherFilesPresent, isImportToGoogleDocs);
                    }
                    else
                    {
                        SkippedFileList[path] = SkipReasons[skipReason];
                    }
                }
                else
                {
                    FileInfo fileInfo = new FileInfo(path);
                    if (fileInfo.Extension != null)
                    {
                        // isPDF is a shared reference flag. Once any .pdf has been seen during the
                        // walk it stays true, and from then on the gate below lets files through
                        // for non-premium users too.
                        if (fileInfo.Extension.ToLower() == ".pdf")
                            isPDF = true;
                        else
                            isOtherFilesPresent = true;
                    }
                    else
                        isOtherFilesPresent = true;

                    if (GoogleDocsMetadataManager.Instance.IsPremiumUser || isPDF)
                    {
                        string relativePath = path.Replace(baseFullName, "");
                        string folderPath = Path.Combine(uploadFolderPath, relativePath);

                        if ((ExcludeByFileTypeRule(fileInfo, ref extensionSkipReason, isImportToGoogleDocs) == false)
                            && (ExcludeByAttribute(fileInfo, ref skipReason)) == false)
                        {
                            isFilePresent = true;
                            fileList[path] = folderPath;
                        }
                        else
                        {
                            // When both tests reject a file, the attribute reason takes priority
                            // over the extension reason.
                            SkippedFileList[path] = SkipReasons[skipReason != 0 ? skipReason : extensionSkipReason];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a reason for each entry whose local path is too long, whose file type or
        /// attributes are excluded, or which is not a .pdf for a non-premium user. Because later
        /// checks write to the same key, the last matching check decides the reason. With
        /// shouldRemove set, entries whose key appears in the skipped list are removed.
        /// </summary>
        private void ProcessSkippedList(Dictionary<string, UploadFileInfo> FileList, ref Dictionary<string, string> SkippedFileList, bool shouldRemove, bool isImportToGoogleDocs)
        {
            foreach (string file in FileList.Keys)
            {
                string localFile = FileList[file].LocalPath;
                if (Directory.Exists(localFile))
                {

                    DirectoryInfo directoryInfo = new DirectoryInfo(localFile);
                    // A path is compared against a limit, and it is skipped when its length is
                    // equal to or greater than that limit.
                    int MAX_VALUE = directoryInfo.Exists ? MAX_PATH_DIR : MAX_PATH;
                    if (localFile.Length >= MAX_VALUE)
                    {
                        //Skipping due to the the path is too long
                        SkippedFileList[localFile] = SkipReasons[7/*SKIP_PATH_TOO_LONG*/];
                    }
                }
                else
                {
                    FileInfo fileInfo = new FileInfo(localFile);
                    int MAX_VALUE = fileInfo.Exists ? MAX_PATH: MAX_PATH_DIR;

                    if (localFile.Length >= MAX_VALUE)
                    {
                        //Skipping due to the the path is too long
                        SkippedFileList[localFile] = SkipReasons[7/*SKIP_PATH_TOO_LONG*/];
                    }
                                
                    
                    //Check the file extension whether it is supported or not.
                    int skipReason = 0;
                    if(ExcludeByFileTypeRule(fileInfo, ref skipReason, isImportToGoogleDocs))
                    {
                        SkippedFileList[localFile] = SkipReasons[skipReason];
                    }

                    //Check the file name to what should be skipped.
                    skipReason = 0;
                    if (ExcludeByAttribute(fileInfo, ref skipReason))
                    {
                        SkippedFileList[localFile] = SkipReasons[skipReason];
                    }

                    // Non-premium users may upload only .pdf files. This check runs last, so it
                    // replaces any earlier reason for the same file.
                    if (!GoogleDocsMetadataManager.Instance.IsPremiumUser)
                    {
                        if ((fileInfo.Extension != null) && (fileInfo.Extension.ToLower() != ".pdf"))
                        {
                            SkippedFileList[localFile] = SkipReasons[8];//SKIP_NON_PREMIUM
                        }
                    }
                }
            }

            if (shouldRemove)
            {
                foreach (string file in SkippedFileList.Keys)
                {
                    if (FileList.ContainsKey(file))
                        FileList.Remove(file);
                }
            }
        }

        /// <summary>
        /// Walks a folder tree depth-first using an explicit stack instead of recursion. It adds a
        /// CreateFolderInfo for every folder and an UploadFileInfo for every visible file, each
        /// under a new GUID key. If reading a folder throws, the rest of that folder, including its
        /// subfolders, is dropped and the walk continues.
        /// </summary>
        private void GetUploadFilelist(string basePath, string rootFolderName, string subFolderName, ref Dictionary<string, CreateFolderInfo> folderList, ref Dictionary<string, UploadFileInfo> fileList, bool isImportToGoogleDocs)
        {
            Stack<string> pending = new Stack<string>();
            string uploadFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
            // The trailing separator makes Replace produce clean relative paths. For example,
            // basePath "C:\\Data\\" with root "Photos" and subFolderName "Work" gives
            // "Work\\Photos", and its subfolder "Trips" gives "Work\\Photos\\Trips".
            if (basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
                basePath += Path.DirectorySeparatorChar;
            
            // In order to reconstruct folder structure on server, we must include basepath,foldername and subfoldername
            pending.Push(Path.Combine(basePath, rootFolderName));
            while (pending.Count > 0)
            {
                string path = pending.Pop();
                try
                {
                    // Stays Guid.Empty if path is not a directory. Otherwise it holds this
                    // folder's new GUID, which its files then carry as ParentFolderGuid.
                    Guid folder_guid = System.Guid.Empty;
                    if (Directory.Exists(path))
                    {
                        DirectoryInfo directory = new DirectoryInfo(path);
                        string folderPath = path.Replace(basePath, "");
                        if (string.IsNullOrEmpty(subFolderName) == false)
                            folderPath = subFolderName + "\\" + folderPath;

                        CreateFolderInfo createFolderInfo = new CreateFolderInfo();
                        createFolderInfo.FolderGuid = System.Guid.NewGuid();
                        folder_guid = createFolderInfo.FolderGuid;
                        createFolderInfo.FolderName = directory.Name;
                        createFolderInfo.LocalPath = folderPath;
                        // A path that contains a separator is nested below something, so it gets
                        // the "search" parent marker. A top-level folder with no target path gets
                        // none.
                        if ((string.IsNullOrEmpty(folderPath) == false) && (folderPath.Contains(Path.DirectorySeparatorChar.ToString()) == true))
                        {
                            createFolderInfo.ParentFolderID = "search";
                        }
                        folderList[createFolderInfo.FolderGuid.ToString()] = createFolderInfo;
                    }
                    
                    string[] pathfiles = Directory.GetFiles(path, "*.*");
                    

                    foreach (string file in pathfiles)
                    {
                        FileInfo finfo = new FileInfo(file);
                        // Files that are temporary, system or hidden are left out without being
                        // recorded as skipped. So are names starting with ".~" or "~$", which
                        // Office uses for lock and temporary files.
                        if ((finfo.Exists) && ((finfo.Attributes & FileAttributes.Temporary) == 0) && (finfo.Attributes & FileAttributes.System) == 0 && (finfo.Attributes & FileAttributes.Hidden) == 0)
                        {
                            if (finfo.Name.StartsWith(".~") || finfo.Name.StartsWith("~$"))
                                continue;

                            string folderPath = finfo.DirectoryName.Replace(basePath, "");
                            if (string.IsNullOrEmpty(subFolderName) == false)
                                folderPath = subFolderName + "\\" + folderPath;

                            UploadFileInfo upFileInfo = new UploadFileInfo();
                            upFileInfo.FileGuid = System.Guid.NewGuid();
                            upFileInfo.FileName = finfo.Name;
                            upFileInfo.FileDisplayName = finfo.Name;
                            upFileInfo.FileExtension = finfo.Extension == null ? string.Empty : finfo.Extension.TrimStart(new char[] { '.' }); 
                            upFileInfo.LocalPath = file;
                            upFileInfo.UploadPath = Path.Combine(uploadFolder, upFileInfo.FileGuid.ToString()) + finfo.Extension;                            
                            upFileInfo.UploadDir = folderPath;
                            upFileInfo.ParentFolderGuid = folder_guid;
                            if (!string.IsNullOrEmpty(folderPath))
                            {
                                upFileInfo.ParentFolderID = "search";
                            }
                            fileList[upFileInfo.FileGuid.ToString()] = upFileInfo;
                        }
                    }

                    // Subfolders are pushed on the stack, so they are processed after the files of
                    // the current folder, last-pushed first.
                    foreach (string subpath in Directory.GetDirectories(path))
                    {
                        pending.Push(subpath);
                    }
                }
                catch
                {

                }
            }
        }
        
        #endregion

        /// <summary>
        /// Unknown document IDs are ignored. For Other and PDF document types, the item is marked
        /// downloaded with the timestamp and its file-name cell is repainted; for every other type,
        /// only the ETag is stored.
        /// </summary>
        public void UpdateDownloadedStatus(DocumentInfo docInfo, string eTag, bool isDownloaded, long timestamp)
        {           
            string GoogleDocID = docInfo.GoogleDocID;
            if (mActivityItemList.ContainsKey(GoogleDocID) == true)
            {
                ActivityItem actItem = this.mActivityItemList[GoogleDocID];
                if (actItem != null)
                {
					if((actItem.DocType == Document.DocumentType.Other) || (actItem.DocType == Document.DocumentType.PDF))
					{
						actItem.IsDownloaded = true;
						actItem.Downloaded_TimeStamp = timestamp;
						actItem.ETag = eTag;

						Position position = GetGridDataCell(actItem, filenameGridColumn);
						// Position.Empty means the item has no visible cell, so nothing is
						// repainted.
						if (position != Position.Empty)
							InvalidateGridCell(position);
					}
					else
					{
						actItem.ETag = eTag;
					}
                }
            }
            
            
        }

        /// <summary>
        /// The time text is shown in the FilePath field of the status control. If it can be parsed
        /// as a date it becomes mLastSyncTime; otherwise the previous value is kept and the error
        /// is ignored.
        /// </summary>
        public void UpdateTransferStatus(string activity, string time)
        {
            this.fileInfoCtrl1.Activity = activity;
            this.fileInfoCtrl1.FilePath = time;
            this.fileInfoCtrl1.Status = string.Empty;
            this.fileInfoCtrl1.Refresh();
            try { mLastSyncTime = System.DateTime.Parse(time); }
            catch { }
        }

        public void ShowRetrievingManifestStatus()
        {
            this.fileInfoCtrl1.Activity = "Requesting file list...";
            this.fileInfoCtrl1.FilePath = string.Empty;
            this.fileInfoCtrl1.Status = string.Empty;
        }

        public void ShowReconcilingManifestStatus(bool bstart)
        {
            if (bstart)
                this.fileInfoCtrl1.Activity = "Reconciling file list...";
            else
                this.fileInfoCtrl1.Activity = "Reconciling initiated...";
            this.fileInfoCtrl1.FilePath = string.Empty;
            this.fileInfoCtrl1.Status = string.Empty;
        }

        /// <summary>
        /// data must be an AsyncProgressInfo. The outbox row is found by hashing the temp file
        /// path. On error, the row shows the exception message as a failure and the progress bar is
        /// reset to zero.
        /// </summary>
        public void UpdateUploadStatus(object data, System.Exception ex, long pending)
        {           
            AsyncProgressInfo info = (AsyncProgressInfo)data;
            FileInfo fileInfo = new FileInfo(info.LocalFilePath);
            UpdateUploadDownloadStatus(true, "Uploading: ", info.ItemStatus, info.GDocID, fileInfo.Name, info.Percentage, pending, ex);

            if (ex != null)
            {
                this.SetOutBoxItemStatus(this.GenerateUniqueFileId(info.TempFilePath), info.Percentage, ex.Message, SyncConflictType.Failure);
                this.mProgressCtrl.SetValues(string.Empty, 0);                
            }
            else
            {
                this.SetOutBoxItemStatus(this.GenerateUniqueFileId(info.TempFilePath), info.Percentage, string.Empty, SyncConflictType.Information);
            }
        }
        
        /// <summary>
        /// Builds an ID from the primary email plus the URL-decoded, lowercased file name, hashed
        /// and lowercased. Premium users keep the extension and others drop it, so
        /// "My%20Report.pdf" becomes "my report.pdf" or "my report". Names that differ only in case
        /// give the same ID.
        /// </summary>
        public string GenerateUniqueFileId(string filePath)
        {
            bool isPremium = GoogleDocsMetadataManager.Instance.IsPremiumUser;
            string uniqueName = string.Empty;
            if (isPremium)
                uniqueName = ConfigManager.Instance.PrimaryEmail + HttpUtility.UrlDecode(Path.GetFileName(filePath)).ToLower();
            else
                uniqueName = ConfigManager.Instance.PrimaryEmail + HttpUtility.UrlDecode(Path.GetFileNameWithoutExtension(filePath)).ToLower();
            string uniqueId = Encryptor.HashFromString(uniqueName).ToLower();            
            return uniqueId;
        }
        
        public void FileDownloaded(string filePath)
        {
            // The path must match exactly, including case. Only the first matching item's row is
            // repainted.
            foreach (ActivityItem item in mActivityItemList.Values)
            {
                if (item.FilePath == filePath)
                {
                    InvalidateItemRow(item);
                    break;
                }
            }
        }
    }

}
