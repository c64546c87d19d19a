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
    /// PLAN.md jobs 9 (upload from the menu's dialogs, by drag and drop, through the local folder, import
    /// with conversion) and 11 (file operations) from the dashboard, checked in the store, the local
    /// folder and the dashboard's grid.
    /// </summary>
    public partial class ClientTests
    {
        private static DashBoardCtrl Dashboard
        {
            get { return All(Form<MainFormEx>()).OfType<DashBoardCtrl>().First(c => c.Visible); }
        }

        private static object Member(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void Click(object owner, string handler, params object[] args)
        {
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });
        }

        private static Sync.Tests.StoreClient Store
        {
            get { return new Sync.Tests.StoreClient(Environment.GetEnvironmentVariable("DOCSTORE_URL"), "alex.doe@mail.example", "secret"); }
        }

        /// <summary>The names in the dashboard's grid once All Files is shown.</summary>
        private static string[] GridNames()
        {
            DashBoardCtrl dashboard = Dashboard;
            string[] names = null;
            On(dashboard, () =>
            {
                dashboard.SetSelectedAllItems();
                DevAge.ComponentModel.IBoundList rows = (DevAge.ComponentModel.IBoundList)((SourceGrid.DataGrid)Member(dashboard, "itemsGrid")).DataSource;
                names = rows == null ? new string[0] : Enumerable.Range(0, rows.Count).Select(i => ((ActivityItem)rows[i]).FileName).ToArray();
            });
            return names;
        }

        private static string NewFile(string name, string content)
        {
            string dir = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static void InStoreAndGrid(string name)
        {
            Until(() => Store.Find(name) != null, name + " in the store");
            Until(() => GridNames().Contains(name), name + " in the grid");
        }

        [Fact]
        public void Job09a_AddFilesFromTheMenuReachTheStoreAndTheGrid()
        {
            string file = NewFile("Upload-Menu.txt", "added from the menu");
            DashBoardCtrl dashboard = Dashboard;
            Post(dashboard, () => Click(dashboard, "addMoreFilesToolStripMenuItem_Click"));
            OpenFileDialog dialog = (OpenFileDialog)Member(dashboard, "openFileDialog");
            Form form = null;
            Until(() => (form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && All(f).Contains((Control)Member2(dialog, "openSaveButton")))) != null, "the open file dialog");
            On(form, () => ((Control)Member2(dialog, "fileNameComboBox")).Text = file);
            Post(form, ((Button)Member2(dialog, "openSaveButton")).PerformClick);
            InStoreAndGrid("Upload-Menu.txt");

            // The first upload congratulates; the user asks not to be told again.
            Until(() => Form<DragDropCongratsForm>() != null, "the congratulations");
            DragDropCongratsForm congrats = Form<DragDropCongratsForm>();
            On(congrats, () => All(congrats).OfType<CheckBox>().First().Checked = true);
            Post(congrats, All(congrats).OfType<Button>().First(b => b.Text == "OK").PerformClick);
            Until(() => Form<DragDropCongratsForm>() == null, "the congratulations to close");
        }

        [Fact]
        public void Job09b_AddFolderFromTheMenuReachesTheStoreAndTheGrid()
        {
            string folder = Path.Combine(Path.GetDirectoryName(NewFile("Upload-Inside.txt", "in a folder")), "Upload-Folder");
            Directory.CreateDirectory(folder);
            File.Move(Path.Combine(Path.GetDirectoryName(folder), "Upload-Inside.txt"), Path.Combine(folder, "Upload-Inside.txt"));
            DashBoardCtrl dashboard = Dashboard;
            FolderBrowserDialog dialog = (FolderBrowserDialog)Member(dashboard, "folderBrowserDialog");
            // The user browses to the folder (the dialog opens on it) and presses OK.
            dialog.SelectedPath = folder;
            Post(dashboard, () => Click(dashboard, "folderToolStripMenuItem_Click"));
            Button ok = (Button)Member(dialog, "okButton");
            Until(() => ok.Visible, "the folder dialog");
            Post(ok, ok.PerformClick);
            Until(() => Store.Find("Upload-Folder") != null, "the folder in the store");
            InStoreAndGrid("Upload-Inside.txt");
            Assert.Contains("Upload-Folder", Store.Find("Upload-Inside.txt").Parents);
        }

        [Fact]
        public void Job09c_FilesDroppedOnTheDashboardReachTheStoreAndTheGrid()
        {
            string file = NewFile("Upload-Dropped.txt", "dropped on the dashboard");
            Control grid = (Control)Member(Dashboard, "itemsGrid");
            Post(grid, () => Drop(grid, new DataObject(DataFormats.FileDrop, new[] { file }), Point.Empty));
            InStoreAndGrid("Upload-Dropped.txt");
        }

        [Fact]
        public void Job09d_AFileCopiedIntoTheLocalFolderReachesTheStoreAndTheGrid()
        {
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            File.Copy(NewFile("Upload-Local.txt", "copied into the local folder"), Path.Combine(files, "Upload-Local.txt"));
            InStoreAndGrid("Upload-Local.txt");
        }

        [Fact]
        public void Job09e_FilesDroppedOnAllGoogleDocumentsAreImportedAsDocuments()
        {
            string file = NewFile("Upload-Table.csv", "a,b\n1,2\n");
            TreeView tree = (TreeView)Member(Dashboard, "mFolderView");
            Post(tree, () =>
            {
                TreeNode node = tree.Nodes.Find("<ItemNode>AllGoogleDocuments", true)[0];
                Drop(tree, new DataObject(DataFormats.FileDrop, new[] { file }), tree.PointToScreen(new Point(node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2)));
            });
            Until(() => Store.Find("Upload-Table") != null || Store.Find("Upload-Table.csv") != null, "the imported document in the store");
            Assert.Equal("spreadsheet", (Store.Find("Upload-Table") ?? Store.Find("Upload-Table.csv")).Kind);
        }

        /// <summary>What the control does when files are dropped on it at the screen point.</summary>
        private static void Drop(Control target, IDataObject data, Point at)
        {
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.All, DragDropEffects.Copy) });
        }

        private static object Member2(object owner, string name)
        {
            return typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
