/*
 * Handles the dashboard's menus, global shortcut keys, search box and file drops, and turns each
 * user action into either a local UI change or a call to the shared action delegate am. A search
 * starts from typing, from Enter or from the busy button. PerformSearch keeps the last term, the
 * search mode and any online full-text hits in fields, then lists the selected folder again.
 * Drops, picked files and picked folders all pass through ProcessDragAndDrop, which posts the work
 * back onto the UI thread. The upload helpers build maps from source path to destination path and
 * send them on as FilesDragged.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using ConfigManager = DrariFen.Utility.ConfigManager;
using DrariFen.Utility;
using DrariFen.Interop;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.Classes;
using Google.GData.Documents;
using Google.GData.Extensions;
using System.Drawing;

namespace DrariFen.Client.UI.UserControls
{
    public partial class DashBoardCtrl : System.Windows.Forms.UserControl
    {

        #region Properties

        /// <summary>
        /// The three search modes have explicit values, and the value 2 is not used.
        /// LastSearchOption holds the current mode; it picks both the placeholder text and whether
        /// the online full-text feed is asked.
        /// </summary>
        public enum SearchOptions
        {
            All = 0,
            FileName = 1,
            FullText = 3
        }

        #endregion

        #region Events

        /// <summary>
        /// Uses the panel width as the toggle state, where zero means hidden. It saves the new
        /// state to the CONNECT config, so the choice persists under the
        /// ShowAccessAndRevisionHistoryColumn key.
        /// </summary>
        private void btnGripPanel_Click(object sender, System.EventArgs e)
        {
            if (mRightPanel.Width > 0)
            {
                HideRightPanel();
                DrariFen.Utility.ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.CONNECT, "Setting", "ShowAccessAndRevisionHistoryColumn", "False");
            }
            else
            {
                ShowRightPanel();
                DrariFen.Utility.ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.CONNECT, "Setting", "ShowAccessAndRevisionHistoryColumn", "True");
            }
        }

        public void HideRightPanel()
        {
            btnGripPanel.Image = Resource.unhide;
            mRightPanel.Width = 0;
            // The grid is resized after the width change so that its columns fill the space the
            // panel freed.
            itemsGrid.ResizeColumns();
        }

        private void ShowRightPanel()
        {
            btnGripPanel.Image = Resource.hide;
            // Restores a fixed width of 200 and swaps the grip image. Columns are then recomputed
            // for the narrower grid.
            mRightPanel.Width = 200;
            itemsGrid.ResizeColumns();
        }

        /// <summary>
        /// Picks the largest unit the count reaches and formats with "##.##", which drops trailing
        /// zeros. For example, 1536 bytes gives 1.5 KB and 1048576 gives 1 MB. A count of zero or
        /// less falls through to "0 Byte".
        /// </summary>
        private string ConstructFileSize(long byteCount)
        {
            //if bytes are > 1 GB size, display in GB
            // if bytes are > 1 MB size, display in MB
            // if bytes are > 1 KB size, display in KB

            string size = "0 Byte";
            if (byteCount >= (1024 * 1024 * 1024)) //Gigabyte
            {
                size = String.Format("{0:##.##}", (double)byteCount / (1024 * 1024 * 1024)) + " GB";
            }
            else if (byteCount >= (1024 * 1024)) //Megabyte
            {
                size = String.Format("{0:##.##}", (double)byteCount / (1024 * 1024)) + " MB";
            }
            else if (byteCount >= 1024) //Kilobyte
            {
                size = String.Format("{0:##.##}", (double)byteCount / 1024) + " KB";
            }
            else if (byteCount < 1024 && byteCount > 0)
            {
                size = byteCount.ToString() + " Bytes";
            }
            return size;
        }

        #endregion

        #region Sync Handlers

        /// <summary>
        /// Suspends tree redraws while many nodes change. Each call must be matched by
        /// EndFolderUpdate, or the folder tree stops painting.
        /// </summary>
        public void BeginFolderUpdate()
        {
            mFolderView.BeginUpdate();
        }

        public void EndFolderUpdate()
        {
            mFolderView.EndUpdate();
        }

        public void SetStatusImage(TopNavigationCtrl.StatusImage image, string message, string url)
        {
            topNavigationCtrl1.SetStatusImage(image, message, url);
        }

        #endregion

        #region GlobalKeys

        /// <summary>
        /// Catches shortcuts before child controls see them. F5 with no modifiers refreshes the
        /// feed and Ctrl+L logs out, and both are then reported as handled. Every other key goes to
        /// the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool bCtrlProcessed = false;

            // The key code and the modifier bits are split apart, so a single key such as F5 is
            // matched only when no Ctrl, Shift or Alt is held.
            Keys keyNoModifiers = (keyData & Keys.KeyCode);
            Keys keyOnlyModifier = (keyData & Keys.Modifiers);

            if (keyNoModifiers == Keys.F5 && keyOnlyModifier == Keys.None)
            {
                am(this, ActionTypes.RefreshRssFeed, null);
                bCtrlProcessed = true;
            }
            else if (keyNoModifiers == Keys.L && keyOnlyModifier == Keys.Control)
            {
                am(this, ActionTypes.LogOutProcess, null);
                bCtrlProcessed = true;
            }
            else
            {
                bCtrlProcessed = base.ProcessCmdKey(ref msg, keyData);
            }

            return bCtrlProcessed;
        }

        #endregion

        #region TopMenu Actions

        private void addMoreFilesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // FileName is the first selected file, and its folder is saved as the start folder for
            // the next open dialog. A failure to save is only logged, so the chosen files are
            // still processed.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                   string lastOpenedDir = Path.GetDirectoryName(openFileDialog.FileName);
                   DrariFen.Utility.ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.CONNECT, "Setting", "OpenFileInitDir", lastOpenedDir);
                }
                    catch(Exception ex)
                {
                    DrariFen.Utility.DBG.ERROR(ex.Message + ex.StackTrace);
                }
        
                ProcessDragAndDrop(openFileDialog.FileNames);
            }
        }

        private void folderToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A chosen folder is wrapped in a one-item array so it goes down the same path as
                // dropped items.
                string[] dirArgs = new string[] { folderBrowserDialog.SelectedPath };
                ProcessDragAndDrop(dirArgs);
            }
        }

        private void logoutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (am != null)
            {
                am(this, ActionTypes.LogOutProcess, null);
            }
        }

        private void helpContentsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                Landing.DoRedirectLanding(Landing.PageType.HELP);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        private void releaseNotesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                Landing.DoRedirectLanding(Landing.PageType.UPGRADE);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        private void accountInfoToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (am != null)
            {
                am(this, ActionTypes.ShowAccountInformation, null);
            }
        }

        private void registrationToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (am != null)
            {
                am(this, ActionTypes.ShowRegistration, null);
            }
        }

        private void accountToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            AccountDetailsForm af = new AccountDetailsForm(onlineStatusCtrl1.IsConnected);
            af.ShowDialog();
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The About form is a single shared instance. If it is already visible it is only
            // focused, because ShowDialog on a form that is already shown throws.
            AboutMiviTec about = AboutMiviTec.getInstance();

            if (about.Visible)
            {
                about.Focus();
                return;
            }
            else
            {
                about.ShowDialog(this.Parent);
            }
        }

        /// <summary>
        /// Opens Explorer on the logs folder under LocalApplicationData. The show command 1 opens
        /// the window normally; if the folder is missing, nothing happens.
        /// </summary>
        private void showLogToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The logs folder is where DBG writes the trace logs. It is opened only if it exists.
            string logPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\temp\logs";

            if (Directory.Exists(logPath))
            {
                Shell32.ShellExecuteA(0, "explore", logPath, null, null, 1);
            }
        }

        private void refreshNowToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (am != null)
            {
                am(this, ActionTypes.RefreshRssFeed, null);
            }
        }

        private void yourFeedbackToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (am != null)
            {
                am(this, ActionTypes.ShowSendFeedback, null);
            }
        }

        private void toolStripMenuItem2_Click(object sender, System.EventArgs e)
        {
            if (am != null)
            {
                am(this, ActionTypes.CheckForUpdates, null);
            }
        }

        #endregion
        #region Search Box Handlers

        /// <summary>
        /// Returns false only when the trimmed box text equals one of the three placeholder
        /// strings. Any other text, typed by the user, counts as a term.
        /// </summary>
        private bool IsSearchTermPresent()
        {
            bool IsSearchTermPresent = true;

            string txtSearchBoxText = txtSearch.Text.Trim();

            if (txtSearchBoxText == txtSearchDefault ||
                        txtSearchBoxText == txtSearchFileNameDefault ||
                        txtSearchBoxText == txtSearchFullTextDefault)
            {
                IsSearchTermPresent = false;
            }
            return IsSearchTermPresent;
        }

        /// <summary>
        /// Clearing the placeholder on both click and focus-enter lets the user type straight away,
        /// whether focus arrives by mouse or by Tab.
        /// </summary>
        private void txtSearch_Click(object sender, System.EventArgs e)
        {
            if (IsSearchTermPresent() == false)
            {
                txtSearch.Text = string.Empty;
                txtSearch.ForeColor = Color.Black;
            }
        }

        private void txtSearch_Enter(object sender, System.EventArgs e)
        {
            if (IsSearchTermPresent() == false)
            {
                txtSearch.Text = string.Empty;
                txtSearch.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// When the user leaves an empty box, the gray placeholder for the current mode is put
        /// back.
        /// </summary>
        private void txtSearch_Leave(object sender, System.EventArgs e)
        {
            string searchText = txtSearch.Text.Trim();

            if (searchText == string.Empty)
            {
                ResetSearch();
            }
        }

        /// <summary>
        /// Placeholders are shown in DarkGray and real terms in Black; the colour is the only
        /// visual sign of which one the box holds.
        /// </summary>
        private void ResetSearch()
        {
            txtSearch.ForeColor = Color.DarkGray;
            switch (LastSearchOption)
            {
                case SearchOptions.All:
                    txtSearch.Text = txtSearchDefault;
                    break;
                case SearchOptions.FileName:
                    txtSearch.Text = txtSearchFileNameDefault;
                    break;
                case SearchOptions.FullText:
                    txtSearch.Text = txtSearchFullTextDefault;
                    break;
            }
        }

        /// <summary>
        /// Debounces typing: every key-up with text shows the loading image, tags the busy button
        /// "L" and resets the tick counter. timer1_Tick searches only after two ticks pass with no
        /// new key. Delete and Backspace that empty the box search at once with an empty term,
        /// which clears the filter. Enter stops the timer and searches immediately.
        /// </summary>
        private void txtSearch_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
           
            string searchText = txtSearch.Text;

            if (searchText != string.Empty)
            {
                btnSearchBusy.Image = Resource.loading;
                btnSearchBusy.Tag = "L";

                // Resetting the counter on every key pushes the search back, so it waits for a
                // pause in typing.
                mSearchTrigger = 0;
                // Enter does not start the timer, because the Return branch below searches at
                // once.
                if (!timer1.Enabled && e.KeyCode != Keys.Enter)
                {
                    timer1.Enabled = true;
                }
            }

            if (e.KeyCode == Keys.Delete)
            {
                
                if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
                {
                    PerformSearch(string.Empty);
                    txtSearch.Focus();
                }
                return;
            }

            if (e.KeyCode == Keys.Back)
            {
                if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
                {
                    PerformSearch(string.Empty);
                    txtSearch.Focus();
                }
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                // Stops a timer started by earlier keys, so the same term is not searched a second
                // time.
                timer1.Enabled = false;
                mSearchTrigger = 0;

                DBG.VERBOSE("Performing Search...");
                if (IsSearchTermPresent())
                {
                    PerformSearch(txtSearch.Text.Trim());
                }
                return;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The first tick after a key only counts. The search fires on the second tick, once
            // mSearchTrigger reaches 2, and the counter is then set back to 0.
            mSearchTrigger++;
            DBG.VERBOSE("Search Trigger : " + mSearchTrigger.ToString());

            if (mSearchTrigger > 1)
            {
                timer1.Enabled = false;
                mSearchTrigger = 0;

                DBG.VERBOSE("Performing Search...");
                if (IsSearchTermPresent())
                {
                    PerformSearch(txtSearch.Text.Trim());
                }
            }
        }

        /// <summary>
        /// Sets the search state and then lists the folder again. It lowercases the term, adds a
        /// non-empty term to the autocomplete list, and stores it in LastSearchString. It clears
        /// old online hits and may force file-name mode. For All or FullText mode it asks
        /// GoogleDocsServiceManager for full-text hits. An empty term clears the search state and
        /// relists the folder without sending NotifySearch.
        /// </summary>
        private void PerformSearch(string searchText)
        {
            List<string> downloadedSearchResult;
            searchText = searchText.ToLower();

            if (!string.IsNullOrEmpty(searchText))
            {
                DBG.INFO("Search Term : " + searchText);
                mAutoCompleteStringCollection.Add(searchText);
            }

            LastSearchString = searchText;

            LastOnlineSearchResult.Clear();

            // Action Items, Upload Queue and Trash support file-name search only, so the mode is
            // changed there and stays changed after the search.
            if (isSelectedFixedTreeNode(NODE_NAME_ACTION_ITEMS) || isSelectedFixedTreeNode(NODE_NAME_UPLOAD_QUEUE) || isSelectedFixedTreeNode(NODE_NAME_TRASH))
            {
                LastSearchOption = SearchOptions.FileName;
            }

            // When offline the menu is limited to name search and the mode becomes FileName. This
            // skips the online feed below.
            if (!onlineStatusCtrl1.IsConnected)
            {
                SetupOfflineSearch();
                LastSearchOption = SearchOptions.FileName;
            }

            if (!string.IsNullOrEmpty(LastSearchString) )
            {
                if (LastSearchOption == SearchOptions.All ||
                    LastSearchOption == SearchOptions.FullText)
                {
                    downloadedSearchResult = GoogleDocsServiceManager.Instance.GetFullTextSearchFeed(LastSearchString);

                    // Online hits replace the cleared list only when the feed returned at least
                    // one entry; a null or empty result leaves the list empty.
                    if (downloadedSearchResult != null && downloadedSearchResult.Count > 0)
                    {
                        LastOnlineSearchResult = downloadedSearchResult;
                    }

                }
            }
           

            // The folder is listed again after LastSearchString and LastOnlineSearchResult are
            // set, so the listing runs with the new search state.
            if (mFolderView.SelectedNode != null && !string.IsNullOrEmpty(mFolderView.SelectedNode.Name))
            {
                ShowAllItemsInsideFolder(mFolderView.SelectedNode.Name);
            }
            
            

            if (!string.IsNullOrEmpty(searchText))
            {
                // Notify Sync about Search is Completed
                if (am != null)
                {
                    // NotifySearch is posted with BeginInvoke, so it runs on the UI thread after
                    // this handler and the relisting have finished.
                    MethodInvoker invoker = delegate
                    {
                        am(this, ActionTypes.NotifySearch, null);
                    };

                    this.BeginInvoke((Delegate)invoker);

                }

                DBG.VERBOSE("Search Completed...");
            }


            // Tag "C" marks the button as the clear button again; btnSearchBusy_Click reads the
            // tag to choose between clear and cancel.
            btnSearchBusy.Image = Resource.Close;
            btnSearchBusy.Tag = "C";

            if (!string.IsNullOrEmpty(searchText))
            {
                txtSearch.Focus();
            }
           

           
        }

        /// <summary>
        /// Runs the search again with the current box text for outside callers. Nothing happens
        /// while the box shows a placeholder.
        /// </summary>
        public void TriggerLocalSearch()
        {
            if (IsSearchTermPresent())
            {
                PerformSearch(txtSearch.Text.Trim());
            }
        }

        #endregion

        #region Search Options Popup
        private void btnSearchMenu_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Opens the options menu just below the button, aligned with its left edge.
                Point popUpLoc = new Point(0, btnSearchMenu.Height);
                contextMenuSearchOptions.Show(btnSearchMenu, popUpLoc);
            }
        }

        /// <summary>
        /// Switches to All mode. If the box holds any placeholder, it is replaced by the All
        /// placeholder in gray. A real term stays and is shown in black. Focus then moves off the
        /// box, so txtSearch_Enter does not clear the new placeholder.
        /// </summary>
        private void  toolStripSearchAll_Click(object sender, EventArgs e)
        {
            LastSearchOption = SearchOptions.All;
            txtSearch.ForeColor = Color.DarkGray;

            string txtSearchBoxText = txtSearch.Text.Trim();

            if (IsSearchTermPresent() == false)
            {
                txtSearch.Text = txtSearchDefault;
            }
            else if (txtSearchBoxText == txtSearchFileNameDefault ||
                    txtSearchBoxText == txtSearchFullTextDefault)
            {
                txtSearch.Text = txtSearchDefault;
            }
            else
            {
                txtSearch.ForeColor = Color.Black;
            }

            shapeControl1.Focus();

        }

        /// <summary>
        /// Same steps as the All option, but for file-name mode and its placeholder.
        /// </summary>
        private void toolStripSearchName_Click(object sender, EventArgs e)
        {
            LastSearchOption = SearchOptions.FileName;
            txtSearch.ForeColor = Color.DarkGray;
            string txtSearchBoxText = txtSearch.Text.Trim();
            if (IsSearchTermPresent() == false)
            {
                txtSearch.Text = txtSearchFileNameDefault;
            }
            else if (txtSearchBoxText == txtSearchDefault ||
                    txtSearchBoxText == txtSearchFullTextDefault)
            {
                txtSearch.Text = txtSearchFileNameDefault;
            }
            else
            {
                txtSearch.ForeColor = Color.Black;
            }

            shapeControl1.Focus();

        }

        /// <summary>
        /// Same steps as the All option, but for full-text mode and its placeholder.
        /// </summary>
        private void toolStripSearchFullText_Click(object sender, EventArgs e)
        {
            LastSearchOption = SearchOptions.FullText;
            txtSearch.ForeColor = Color.DarkGray;
            string txtSearchBoxText = txtSearch.Text.Trim();
            if (IsSearchTermPresent() == false)
            {
                txtSearch.Text = txtSearchFullTextDefault;
            }
            else if (txtSearchBoxText == txtSearchDefault ||
                    txtSearchBoxText == txtSearchFileNameDefault)
            {
                txtSearch.Text = txtSearchFullTextDefault;
            }
            else
            {
                txtSearch.ForeColor = Color.Black;
            }

            shapeControl1.Focus();

        }

        /// <summary>
        /// Checks the item for the current mode, then lets SetupOfflineSearch override it. When
        /// offline, or on a fixed node, only the name item stays enabled and checked.
        /// </summary>
        private void contextMenuSearchOptions_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            toolStripSearchAll.Checked = false;
            toolStripSearchName.Checked = false;
            toolStripSearchFullText.Checked = false;
            switch (LastSearchOption)
            {
                case SearchOptions.All:
                    toolStripSearchAll.Checked = true;
                    break;
                case SearchOptions.FileName:
                    toolStripSearchName.Checked = true;
                    break;
                case SearchOptions.FullText:
                    toolStripSearchFullText.Checked = true;
                    break;
            }

            SetupOfflineSearch();
        }

        #endregion
        /// <summary>
        /// Does nothing while a placeholder is shown. With tag "C" it drops online hits, restores
        /// the placeholder and searches with an empty term to show the unfiltered listing. With tag
        /// "L" it only sets the cancel flag on the shared service manager for the search that is
        /// running.
        /// </summary>
        private void btnSearchBusy_Click(object sender, EventArgs e)
        {
            if (IsSearchTermPresent()  && btnSearchBusy.Tag != null)
            {
                if ((string)btnSearchBusy.Tag == "C")
                {
                    LastOnlineSearchResult.Clear();
                    ResetSearch();
                    PerformSearch(string.Empty);
                }
                else if ((string)btnSearchBusy.Tag == "L")
                {
                    GoogleDocsServiceManager.Instance.CancelSearchInProgress = true;
                    DBG.INFO("SEARCH CANCELLED..");
                }
            }
        }

        /// <summary>
        /// All three items are first enabled again, so a return to online mode or to a normal
        /// folder brings the full menu back. They are then limited when offline or on Action Items,
        /// Upload Queue or Trash.
        /// </summary>
        private void SetupOfflineSearch()
        {
            toolStripSearchName.Enabled = true;
            toolStripSearchAll.Enabled = true;
            toolStripSearchFullText.Enabled = true;

            if (onlineStatusCtrl1.IsConnected == false || isSelectedFixedTreeNode(NODE_NAME_ACTION_ITEMS) || isSelectedFixedTreeNode(NODE_NAME_UPLOAD_QUEUE) || isSelectedFixedTreeNode(NODE_NAME_TRASH))
            {
                toolStripSearchName.Checked = true;
                toolStripSearchName.Enabled = true;

                toolStripSearchAll.Checked = false;
                toolStripSearchAll.Enabled = false;

                toolStripSearchFullText.Checked = false;
                toolStripSearchFullText.Enabled = false;
            }
        }

        public void UpdateSearchFeedDownloadStatus(object data, Exception ex)
        {
            if (data != null)
            {

            }

        }

        /// <summary>
        /// Maps every file under the chosen folder into the local DrariFen files folder for the
        /// primary account. Paths under the copied folder are then rebased onto
        /// info.DestinationFilePath. Skipped files are shown in a dialog before the map is sent as
        /// FilesDragged.
        /// </summary>
        public void ProcessUploadDir(ConflictedFileInfo info)
        {
            Dictionary<string, string> destFileMap = new Dictionary<string, string>();
            Dictionary<string, string> localdestFileMap = new Dictionary<string, string>();
            Dictionary<string, string> list = new Dictionary<string, string>();

            string googleDocDir = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Files]"), ConfigManager.Instance.PrimaryEmail);

            string sourceDir = info.LocalFilePath;
            bool isFileTooBig = false;
            bool isUnsupportedFileType = false;
            bool isCritical = false;

            if (Directory.Exists(sourceDir))
            {
                DirectoryInfo srcDirInfo = new DirectoryInfo(sourceDir);

                // A root such as C:\ already ends in a backslash, and other parents need one
                // added. So for C:\Docs\Proj the prefix is C:\Docs\ and the name left is Proj; for
                // C:\Proj the prefix is C:\ and the name is again Proj.
                string parentDir = srcDirInfo.Root.FullName == srcDirInfo.Parent.FullName ? srcDirInfo.Parent.FullName : srcDirInfo.Parent.FullName + @"\";

                string dragedDirName = sourceDir.Replace(parentDir, "");

                string destCopyDir = Path.Combine(googleDocDir, dragedDirName);

                // The folder itself is the first entry, so the folder is created at its
                // destination as well as its files.
                destFileMap[sourceDir] = destCopyDir;

                BuildFiles(googleDocDir, sourceDir, sourceDir, ref destFileMap, ref list, ref isFileTooBig, ref isCritical, ref isUnsupportedFileType, false);
            
                if (destFileMap.Count > 0)
                {
                    foreach (string key in destFileMap.Keys)
                    {
                        // Entries under the copied folder's local destination are rebased, so
                        // C:\Docs\Proj\a.txt ends up under DestinationFilePath\a.txt. Other
                        // entries keep the destination that BuildFiles gave them.
                        if (destFileMap[key].StartsWith(destCopyDir))
                        {
                            localdestFileMap[key] = destFileMap[key].Replace(destCopyDir, info.DestinationFilePath);
                        }
                        else
                        {
                            localdestFileMap[key] = destFileMap[key];
                        }

                    }
                }
            
            }


            if (list.Count > 0)
            {
                SkippedFiles f = new SkippedFiles(list, false);
                f.ShowDialog(this);
            }

            if (localdestFileMap.Count > 0)
            {
                DBG.INFO("Total Dragged Files : " + localdestFileMap.Count);
                if (am != null)
                {
                    am(this, ActionTypes.FilesDragged, localdestFileMap);
                }
            }
        }

        /// <summary>
        /// Sends a one-entry map from local file to destination under the same FilesDragged action
        /// that dropped files use.
        /// </summary>
        public void ProcessUploadFile(ConflictedFileInfo info)
        {
            Dictionary<string, string> localdestFileMap = new Dictionary<string, string>();

            localdestFileMap[info.LocalFilePath] = info.DestinationFilePath;

            if (localdestFileMap.Count > 0)
            {
                DBG.INFO("Total Dragged Files : " + localdestFileMap.Count);
                if (am != null)
                {
                    am(this, ActionTypes.FilesDragged, localdestFileMap);
                }
            }
        }

        private void btnAddContacts_Click(object sender, EventArgs e)
        {
            ShowShareWindow();
        }

        /// <summary>
        /// Uses the first selected grid row. Its ACL is fetched and added, and contacts are loaded,
        /// before FileShareForm opens; the form receives mContactListBox.Items after both calls.
        /// </summary>
        private void ShowShareWindow()
        {
            if (((object[])itemsGrid.SelectedDataRows).Length > 0)
            {
                ActivityItem selectedItem = (ActivityItem)((object[])itemsGrid.SelectedDataRows)[0];

                if (selectedItem != null)
                {
                    AddDocAccessInfo(false, selectedItem.IsReadOnly, GoogleDocsServiceManager.Instance.RetrieveAcl(selectedItem.GDocId), selectedItem.GDocId);
                    LoadContacts(selectedItem);
                    FileShareForm fv = new FileShareForm(selectedItem, mContactListBox.Items);
                    fv.ShowDialog(this.Parent);
                }
                else
                {
                    MessageBoxEx.ShowDialog(
                        this.Parent,
                        "Alert",
                        "File Selection Error",
                        "Please select a file",
                        MessageBoxDefaultButton.Button1,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand,
                        new Size(350, 175));
                }
            }
        }

        #region DragAndDrop

        /// <summary>
        /// Only Explorer-style file drops are accepted; any other dragged data shows the no-drop
        /// cursor.
        /// </summary>
        private void itemsGrid_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void itemsGrid_DragDrop(object sender, DragEventArgs e)
        {

            GoogleDocsServiceManager.Instance.IsOnline();

            // Get the array of data that was dragged.
            string[] droppedItems = (string[])e.Data.GetData(DataFormats.FileDrop);
            ProcessDragAndDrop(droppedItems);
        }

        private void mDragAndDropPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Returns true when the file must be skipped and sets skipFlag to the reason: 5 when the
        /// file is missing, 3 when it is empty, and 2 when it is hidden, system or temporary. It
        /// returns false with 0 otherwise. Existence is checked first, because reading Length on a
        /// missing file throws.
        /// </summary>
        bool ExcludeByAttribute(FileInfo fInfo, ref int skipFlag)
        {
            skipFlag = 0;
            if (!fInfo.Exists)
            {
                skipFlag = 5;
                return true;
            }
            if (fInfo.Length == 0)
            {
                skipFlag = 3;
                return true;
            }
            if ((fInfo.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) != 0)
            {
                skipFlag = 2;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same checks as the file overload but without the size test: 5 when the folder is
        /// missing, 2 for hidden, system or temporary folders, and 0 when it is kept.
        /// </summary>
        bool ExcludeByAttribute(DirectoryInfo dirInfo, ref int skipFlag)
        {
            skipFlag = 0;
            if (!dirInfo.Exists)
            {
                skipFlag = 5;
                return true;
            }
            if ((dirInfo.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) != 0)
            {
                skipFlag = 2;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the rule manager returns BY_PASS and the name does not start
        /// with ".~" or "~$". Such names are treated as FILENAME_RULE, and every other status
        /// excludes the file. Only for premium users is a reason code set: 1 when the size is
        /// exceeded, 4 for a name rule, 6 otherwise. Also for premium users only, and when not
        /// importing, a conflict record with a new GUID id goes out as AddExcludedFile. Non-premium
        /// users get true with skipFlag 0.
        /// </summary>
        bool ExcludeByFileTypeRule(FileInfo fInfo, ref int skipFlag, bool isImportToGoogleDocs)
        {
            FileTypeRuleStatus status = GoogleDocsMetadataManager.Instance.IsExcluded(fInfo, isImportToGoogleDocs);
            skipFlag = 0;
            if (status == FileTypeRuleStatus.BY_PASS)
            {
                if (fInfo.Name.StartsWith(".~") || fInfo.Name.StartsWith("~$"))
                {
                    status = FileTypeRuleStatus.FILENAME_RULE;
                }
                else
                {
                    return false;
                }
            }

             if (GoogleDocsMetadataManager.Instance.IsPremiumUser)
            {

                DBG.INFO("Excluding file: " + fInfo.FullName + " size: " + fInfo.Length + " by file type rule");

                ConflictedFileInfo cInfo = new ConflictedFileInfo();
                cInfo.GDocId = Guid.NewGuid().ToString();
                cInfo.LocalFilePath = fInfo.FullName;
                cInfo.TimeStamp = DateTime.Now;
                cInfo.SelfUri = null;

                if (status == FileTypeRuleStatus.MAXSIZE_EXCEED)
                {
                    skipFlag = 1;
                    cInfo.ConflictType = SyncConflictType.SKIP_EXCEED;
                    cInfo.ConflictErrorMessage = "File is too large to add to Google Docs";
                }
                else if (status == FileTypeRuleStatus.FILENAME_RULE)
                {
                    skipFlag = 4;
                    cInfo.ConflictType = SyncConflictType.SKIP_TYPE;
                    cInfo.ConflictErrorMessage = "File type is not supported by Google Docs";
                }
                else
                {
                    skipFlag = 6;
                    cInfo.ConflictType = SyncConflictType.SYNC_NONE;
                    cInfo.ConflictErrorMessage = "Unknown error";
                }
                
                if (am != null && !isImportToGoogleDocs)
                {
                    am(this, ActionTypes.AddExcludedFile, cInfo);
                }
            }

            return true;
        }

        private void mDragAndDropPanel_DragDrop(object sender, DragEventArgs e)
        {

            GoogleDocsServiceManager.Instance.IsOnline();

            // Get the array of data that was dragged.
            string[] droppedItems = (string[])e.Data.GetData(DataFormats.FileDrop);
            ProcessDragAndDrop(droppedItems);
        }

        /// <summary>
        /// The work is posted with BeginInvoke, so the drop handler returns before any copying
        /// starts. The destination is read from the tree node selected when the delegate runs. A
        /// path such as MY FOLDERS\Work\Q1 becomes Work\Q1. Nodes outside the two folder roots, or
        /// with no FolderPath, give an empty destination.
        /// </summary>
        private void ProcessDragAndDrop(string[] droppedItems)
        {

            MethodInvoker invoker = delegate
            {
                string explicitDestFolder = string.Empty;
                if (mSelectedTreeNode != null && !string.IsNullOrEmpty(mSelectedTreeNode.FolderPath))
                {
                    if (mSelectedTreeNode.FullPath.StartsWith("MY FOLDERS"))
                    {
                        explicitDestFolder = mSelectedTreeNode.FullPath.Replace(@"MY FOLDERS\", "");
                    }
                    else if (mSelectedTreeNode.FullPath.StartsWith("FOLDERS SHARED WITH ME"))
                    {
                        explicitDestFolder = mSelectedTreeNode.FullPath.Replace(@"FOLDERS SHARED WITH ME\", "");
                    }
                }


                DoProcessDragAndDrop(droppedItems, explicitDestFolder, false);
            };

            this.BeginInvoke((Delegate)invoker);
        }

        #endregion

    }
}
