/*
 * Tests the ways files reach the store and the dashboard's file operations, each acting on the
 * client's controls by reflection and then waiting until the store, the local data folders and the
 * grid agree. Files to add are written to a fresh temporary directory by NewFile, then dropped or
 * chosen through the client's own dialogs and found again by name with InStoreAndGrid. GridNames
 * and SelectRow first select a tree node, so the grid's bound rows are those of that view before
 * they are read or selected. Handlers that open modal dialogs or message boxes are posted and the
 * dialog answered afterwards, message boxes through Answer.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrariFen.Client;
using DrariFen.Client.UI.Classes;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using DrariFen.Utility;
using Xunit;
using static Client.Tests.ClientFixture;

namespace Client.Tests
{
    /// <summary>
    /// Uploads (from the menu's dialogs, by drag and drop, through the local folder, import with
    /// conversion) and file operations from the dashboard, checked in the store, the local folder and
    /// the dashboard's grid.
    /// </summary>
    public partial class ClientTests
    {
        /// <summary>
        /// With no arguments the handler gets a null sender and EventArgs.Empty, the usual pair of
        /// a click handler; any arguments given replace that pair.
        /// </summary>
        private static void Click(object owner, string handler, params object[] args)
        {
            Call(owner, handler, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });
        }

        /// <summary>The names in the dashboard's grid once the node (All Files) is shown.</summary>
        private static string[] GridNames(string node = "<ItemNode>AllFiles")
        {
            DashBoardCtrl dashboard = Dashboard();
            string[] names = null;
            On(dashboard, () =>
            {
                // Nodes.Find searches node names at every level; [0] throws if the node is not in
                // the tree.
                Click(dashboard, "SelectTreeNode", ((TreeView)Field(dashboard, "mFolderView")).Nodes.Find(node, true)[0]);
                // DataSource is null before any rows are bound, which yields an empty array of
                // names.
                DevAge.ComponentModel.IBoundList rows = (DevAge.ComponentModel.IBoundList)((SourceGrid.DataGrid)Field(dashboard, "itemsGrid")).DataSource;
                names = rows == null ? new string[0] : Enumerable.Range(0, rows.Count).Select(i => ((ActivityItem)rows[i]).FileName).ToArray();
            });
            return names;
        }

        private static string NewFile(string name, string content)
        {
            // A new directory per call, named by a GUID, so the file keeps exactly the asked-for
            // name without clashing with earlier files.
            string dir = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static void InStoreAndGrid(string name)
        {
            // The store is checked first, then the grid's All Files view.
            Until(() => Store.Find(name) != null, name + " in the store");
            Until(() => GridNames().Contains(name), name + " in the grid");
        }

        [Fact]
        public void Job09a_AddFilesFromTheMenuReachTheStoreAndTheGrid()
        {
            string file = NewFile("Upload-Menu.txt", "added from the menu");
            DashBoardCtrl dashboard = Dashboard();
            Post(dashboard, () => Click(dashboard, "addMoreFilesToolStripMenuItem_Click"));
            // The dialog is found as the visible open form that contains its openSaveButton, read
            // from the dialog's private fields.
            OpenFileDialog dialog = (OpenFileDialog)Field(dashboard, "openFileDialog");
            Form form = null;
            Until(() => (form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && All(f).Contains((Control)Member2(dialog, "openSaveButton")))) != null, "the open file dialog");
            // The full path is typed into the name box, so no browsing is needed before Open.
            On(form, () => ((Control)Member2(dialog, "fileNameComboBox")).Text = file);
            Post(form, ((Button)Member2(dialog, "openSaveButton")).PerformClick);
            InStoreAndGrid("Upload-Menu.txt");

            // The first upload congratulates; the user asks not to be told again.
            Until(() => Form<DragDropCongratsForm>() != null, "the congratulations");
            DragDropCongratsForm congrats = Form<DragDropCongratsForm>();
            // The check box and the OK button are found by type and text, not by field name.
            On(congrats, () => All(congrats).OfType<CheckBox>().First().Checked = true);
            Post(congrats, All(congrats).OfType<Button>().First(b => b.Text == "OK").PerformClick);
            Until(() => Form<DragDropCongratsForm>() == null, "the congratulations to close");
        }

        [Fact]
        public void Job09b_AddFolderFromTheMenuReachesTheStoreAndTheGrid()
        {
            // Builds Upload-Folder beside the temporary file, moves the file into it and adds a
            // subfolder with one file, giving two levels to check.
            string folder = Path.Combine(Path.GetDirectoryName(NewFile("Upload-Inside.txt", "in a folder")), "Upload-Folder");
            Directory.CreateDirectory(folder);
            File.Move(Path.Combine(Path.GetDirectoryName(folder), "Upload-Inside.txt"), Path.Combine(folder, "Upload-Inside.txt"));
            Directory.CreateDirectory(Path.Combine(folder, "Upload-Sub"));
            File.WriteAllText(Path.Combine(folder, "Upload-Sub", "Upload-Deep.txt"), "in a subfolder");
            DashBoardCtrl dashboard = Dashboard();
            FolderBrowserDialog dialog = (FolderBrowserDialog)Field(dashboard, "folderBrowserDialog");
            // The user browses to the folder (the dialog opens on it) and presses OK.
            dialog.SelectedPath = folder;
            Post(dashboard, () => Click(dashboard, "folderToolStripMenuItem_Click"));
            Button ok = (Button)Field(dialog, "okButton");
            // ok is a private button of the dialog; its being visible marks the dialog as shown.
            Until(() => ok.Visible, "the folder dialog");
            Post(ok, ok.PerformClick);
            Until(() => Store.Find("Upload-Folder") != null, "the folder in the store");
            InStoreAndGrid("Upload-Inside.txt");
            // Parents holds folder titles, so the folder's name, not its id, is asserted.
            Assert.Contains("Upload-Folder", Store.Find("Upload-Inside.txt").Parents);
            // The subfolder stands inside the folder, its file inside it, in the store and the tree.
            InStoreAndGrid("Upload-Deep.txt");
            Assert.Contains("Upload-Folder", Store.Find("Upload-Sub").Parents);
            Assert.Contains("Upload-Sub", Store.Find("Upload-Deep.txt").Parents);
            TreeView tree = (TreeView)Field(dashboard, "mFolderView");
            // Tree nodes are named by store id, so the subfolder's node is found by its id, must
            // be the only one, and its parent's Name must be the folder's id.
            Until(() => { TreeNode[] sub = null; On(tree, () => sub = tree.Nodes.Find(Store.Find("Upload-Sub").Id, true)); return sub.Length == 1 && sub[0].Parent.Name == Store.Find("Upload-Folder").Id; }, "the subfolder inside the folder in the tree");
        }

        [Fact]
        public void Job09c_FilesDroppedOnTheDashboardReachTheStoreAndTheGrid()
        {
            string file = NewFile("Upload-Dropped.txt", "dropped on the dashboard");
            Control grid = (Control)Field(Dashboard(), "itemsGrid");
            // Dropped at Point.Empty; the grid takes the file paths from the FileDrop data.
            Post(grid, () => Drop(grid, new DataObject(DataFormats.FileDrop, new[] { file }), Point.Empty));
            InStoreAndGrid("Upload-Dropped.txt");
        }

        [Fact]
        public void Job09d_AFileCopiedIntoTheLocalFolderReachesTheStoreAndTheGrid()
        {
            // The local files path is a format string filled with the primary email.
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            // Only the copy into the local folder happens here, with no action in the client's UI.
            File.Copy(NewFile("Upload-Local.txt", "copied into the local folder"), Path.Combine(files, "Upload-Local.txt"));
            InStoreAndGrid("Upload-Local.txt");
        }

        [Fact]
        public void Job09e_FilesDroppedOnAllGoogleDocumentsAreImportedAsDocuments()
        {
            string file = NewFile("Upload-Table.csv", "a,b\n1,2\n");
            TreeView tree = (TreeView)Field(Dashboard(), "mFolderView");
            Post(tree, () =>
            {
                TreeNode node = tree.Nodes.Find("<ItemNode>AllGoogleDocuments", true)[0];
                // The drop point is two pixels inside the node's left edge at half its height, in
                // screen coordinates, as OnDragDrop's event args carry.
                Drop(tree, new DataObject(DataFormats.FileDrop, new[] { file }), tree.PointToScreen(new Point(node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2)));
            });
            // Either title is accepted, with or without the .csv extension.
            Until(() => Store.Find("Upload-Table") != null || Store.Find("Upload-Table.csv") != null, "the imported document in the store");
            // The CSV must arrive converted, with the kind spreadsheet.
            Assert.Equal("spreadsheet", (Store.Find("Upload-Table") ?? Store.Find("Upload-Table.csv")).Kind);
        }

        [Fact]
        public void Job11a_CreateFolderRenameAndMoveFromTheDashboard()
        {
            DropAndWait("Ops-File.txt");
            string id = Store.Find("Ops-File.txt").Id;
            // Ids present beforehand are kept so the new folder is found as the one folder not
            // among them.
            string[] before = Store.List().Select(i => i.Id).ToArray();

            // New Folder under My Folders.
            DashBoardCtrl dashboard = Dashboard();
            TreeView tree = (TreeView)Field(dashboard, "mFolderView");
            // New Folder is issued with My Folders selected.
            On(dashboard, () => Click(dashboard, "SelectTreeNode", tree.Nodes.Find("<RootNode>MyFolders", true)[0]));
            On(dashboard, () => Click(dashboard, "newFolderToolStripMenuItem_Click"));
            StoreClient.Item folder = null;
            Until(() => (folder = Store.List().FirstOrDefault(i => i.Kind == "folder" && !before.Contains(i.Id))) != null, "the new folder in the store");
            Assert.StartsWith("New Folder", folder.Title);
            // On disk a folder is a directory named by its store id under the data folders path.
            Until(() => Directory.Exists(Path.Combine(DataFolder("[DrariFen_DataFolders]"), folder.Id)), "the new folder on disk");
            TreeNode node = null;
            Until(() => { On(tree, () => node = tree.Nodes.Find(folder.Id, true).FirstOrDefault()); return node != null; }, "the new folder in the tree");

            // Rename the file.
            Post(dashboard, () => { SelectRow("Ops-File.txt"); Click(dashboard, "mRenameFile_Click"); });
            Until(() => Form<GenericRenameForm>() != null, "the rename dialog");
            GenericRenameForm rename = Form<GenericRenameForm>();
            // mNameBox's Text is set through its runtime type by reflection.
            On(rename, () => Field(rename, "mNameBox").GetType().GetProperty("Text").SetValue(Field(rename, "mNameBox"), "Ops-Renamed.txt"));
            Post(rename, ((Button)Field(rename, "mOkButton")).PerformClick);
            Until(() => Store.Get(id).Title == "Ops-Renamed.txt", "the new name in the store");
            // On disk a file sits in a directory named by its id, under its title.
            Until(() => File.Exists(Path.Combine(DataFolder("[DrariFen_DataFiles]"), id, "Ops-Renamed.txt")), "the new name on disk");
            Until(() => GridNames().Contains("Ops-Renamed.txt"), "the new name in the grid");

            // Drag the file's row onto the folder.
            On(tree, () =>
            {
                node.EnsureVisible();
                // The row is dropped under the "MiviTec.ActivityItem" data format carrying the
                // selected item, at a point inside the folder's node as in Job09e.
                Drop(tree, new DataObject("MiviTec.ActivityItem", SelectRow("Ops-Renamed.txt")), tree.PointToScreen(new Point(node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2)));
            });
            // Parents is compared with the folder's title, not its id.
            Until(() => Store.Get(id).Parents.Contains(folder.Title), "the file in the folder in the store");

            // Delete the folder: it leaves the store and, after a poll, the tree.
            On(dashboard, () => Click(dashboard, "SelectTreeNode", node));
            Post(dashboard, () => Click(dashboard, "removeFolderToolStripMenuItem_Click"));
            // Yes confirms the delete.
            Answer("Yes");
            Until(() => !Store.List().Any(i => i.Id == folder.Id), "the folder gone from the store");
            // Each pass asks for a poll and waits 2 s, since the folder leaves the tree only after
            // a poll.
            Until(() => { On(Shell, Shell.TriggerEngineToStartPolling); System.Threading.Thread.Sleep(2000); On(tree, () => node = tree.Nodes.Find(folder.Id, true).FirstOrDefault()); return node == null; }, "the folder gone from the tree");
        }

        private static void DropAndWait(string name)
        {
            string file = NewFile(name, name + " content");
            Control grid = (Control)Field(Dashboard(), "itemsGrid");
            Post(grid, () => Drop(grid, new DataObject(DataFormats.FileDrop, new[] { file }), Point.Empty));
            InStoreAndGrid(name);
        }

        private static string DataFolder(string token)
        {
            // Fills the path pattern of the token with the primary email.
            return string.Format(SpecialPaths.GetSpecialPath(token), ConfigManager.Instance.PrimaryEmail);
        }

        /// <summary>Selects the named row of the shown view (All Files) and returns its item; on the dashboard's thread.</summary>
        private static ActivityItem SelectRow(string name, string node = "<ItemNode>AllFiles")
        {
            DashBoardCtrl dashboard = Dashboard();
            TreeView tree = (TreeView)Field(dashboard, "mFolderView");
            // Must run on the dashboard's thread, as it calls the handler and sets the grid
            // directly.
            Click(dashboard, "SelectTreeNode", tree.Nodes.Find(node, true)[0]);
            SourceGrid.DataGrid grid = (SourceGrid.DataGrid)Field(dashboard, "itemsGrid");
            DevAge.ComponentModel.IBoundList rows = (DevAge.ComponentModel.IBoundList)grid.DataSource;
            // First throws if no row has the name, so a missing row fails at once instead of
            // waiting.
            ActivityItem item = Enumerable.Range(0, rows.Count).Select(i => (ActivityItem)rows[i]).First(i => i.FileName == name);
            grid.SelectedDataRows = new object[] { item };
            return item;
        }

        /// <summary>Presses the button of the message box the client shows.</summary>
        private static void Answer(string button)
        {
            // Waits for the box, presses the button whose text matches exactly, then waits for it
            // to close so the next step does not see the same box.
            Until(() => Form<MessageBoxEx>() != null, "the question");
            MessageBoxEx box = Form<MessageBoxEx>();
            Post(box, All(box).OfType<Button>().First(b => b.Text == button).PerformClick);
            Until(() => Form<MessageBoxEx>() == null, "the question to close");
        }

        [Fact]
        public void Job11b_StarHideDeleteRestoreAndEmptyTrashFromTheDashboard()
        {
            DropAndWait("Ops-Other.txt");
            string id = Store.Find("Ops-Other.txt").Id;
            DashBoardCtrl dashboard = Dashboard();

            // Star and Hide run through On, waiting for each handler, and their effect is then
            // waited for in the store.
            On(dashboard, () => { SelectRow("Ops-Other.txt"); Click(dashboard, "mStarFile_Click"); });
            Until(() => Store.Get(id).Starred, "the star in the store");
            On(dashboard, () => { SelectRow("Ops-Other.txt"); Click(dashboard, "mHideFile_Click"); });
            Until(() => Store.Get(id).Hidden, "hidden in the store");
            Until(() => GridNames("<ItemNode>Hidden").Contains("Ops-Other.txt"), "the file among the hidden");

            // Delete keeps a copy in the local trash, named by the document.
            string trash = DataFolder("[DrariFen_DataTrash]");
            // A hidden file is selected in the Hidden view, where its row stands.
            Post(dashboard, () => { SelectRow("Ops-Other.txt", "<ItemNode>Hidden"); Click(dashboard, "mDeleteFile_Click"); });
            Answer("Yes");
            Until(() => Store.Get(id).Trashed, "the file in the store's trash");
            // The local trash copy is named by the document id plus .txt.
            Until(() => File.Exists(Path.Combine(trash, id + ".txt")), "the file in the local trash");
            Until(() => GridNames("<ItemNode>Trash").Contains("Ops-Other.txt"), "the file in the dashboard's trash");

            // Restore sends the trashed copy again.
            On(dashboard, () => { SelectRow("Ops-Other.txt", "<ItemNode>Trash"); Click(dashboard, "mRestoreFile_Click"); });
            StoreClient.Item restored = null;
            // The restored item is found by title and its Id used from here on, since it may
            // differ from the first id.
            Until(() => (restored = Store.List().FirstOrDefault(i => i.Title == "Ops-Other.txt")) != null, "the restored file in the store");
            Until(() => GridNames().Contains("Ops-Other.txt"), "the restored file in the grid");

            // Delete it again, then empty the trash.
            Post(dashboard, () => { SelectRow("Ops-Other.txt"); Click(dashboard, "mDeleteFile_Click"); });
            Answer("Yes");
            Until(() => File.Exists(Path.Combine(trash, restored.Id + ".txt")), "the restored file in the local trash");
            ToolStripItem empty = (ToolStripItem)Field(dashboard, "emptyTrashToolStripMenuItem");
            // The handler gets the menu item as sender.
            Post(dashboard, () => Click(dashboard, "emptyTrashToolStripMenuItem_Click", empty, EventArgs.Empty));
            // OK answers the message that follows emptying the trash.
            Answer("OK");
            Until(() => !File.Exists(Path.Combine(trash, restored.Id + ".txt")), "the local trash emptied");
            Assert.DoesNotContain("Ops-Other.txt", GridNames("<ItemNode>Trash"));
        }

        /// <summary>What the control does when files are dropped on it at the screen point.</summary>
        private static void Drop(Control target, IDataObject data, Point at)
        {
            // OnDragDrop is protected, so it is invoked by reflection with a key state of 0, all
            // effects allowed and Copy chosen; DragEnter and DragOver are not raised.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.All, DragDropEffects.Copy) });
        }

        private static object Member2(object owner, string name)
        {
            // Looks the field up on FileDialog itself, since GetType on an OpenFileDialog would
            // not find private fields declared in its base class.
            return typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
