/*
 * Tests the dashboard control inside a shown form by driving it as a user would and checking which
 * actions it raises to its host. The constructor records each raised action and its data in
 * mRaised, so each test reads the last entry after a click. Entries reach the dashboard in two
 * ways: parsed from an Atom entry that Push builds, or as ActivityItems passed to its add methods.
 * Shown reads the grid's rows back. Private menus, items and handlers are reached by reflection,
 * so the tests depend on those member names as they stand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DrariFen.Client.UI;
using DrariFen.Client.UI.Classes;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.Utility;
using DrariFen.Utility;
using Google.GData.Client;
using Google.GData.Documents;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The dashboard as the main window holds it: the actions its menus raise to the window, and
    /// its action items.
    /// </summary>
    [Collection("UI")]
    public class DashBoardTests : IDisposable
    {
        /// <summary>
        /// Used both as the configured primary email and as the author of every pushed entry.
        /// </summary>
        private const string Me = "alex.doe@mail.example";

        private readonly Form mForm = new Form();
        private readonly DashBoardCtrl mDashBoard;
        /// <summary>
        /// Every action the dashboard raises, in order; tests read the last one to see what a click
        /// produced.
        /// </summary>
        private readonly List<KeyValuePair<ActionTypes, object>> mRaised = new List<KeyValuePair<ActionTypes, object>>();

        public DashBoardTests()
        {
            ConfigManager.Instance.PrimaryEmail = Me;
            // As MainFormEx makes it: a field initializer, then docked, named and listened to.
            mDashBoard = new DashBoardCtrl();
            mDashBoard.Dock = DockStyle.Fill;
            mDashBoard.Name = "mDashBoardCtrl";
            mDashBoard.OnActionRaised += delegate(object sender, ActionTypes action, object data)
            {
                mRaised.Add(new KeyValuePair<ActionTypes, object>(action, data));
            };
            mDashBoard.OnStatusControlDoubleClicked += delegate { };
            mForm.Size = new System.Drawing.Size(1000, 700);
            mForm.Controls.Add(mDashBoard);
            // Showing the form creates the control handles, and its size sets where the grid lays
            // out rows, which the fixed click point in RightClickFirstRow has to hit.
            mForm.Show();
            // Offline: the search is by name and asks the store nothing.
            mDashBoard.SetServerStatus(ConfigManager.ServerStatus.DISCONNECTED);
            // Runs the pending messages from Show and the status change before any test starts.
            Application.DoEvents();
        }

        public void Dispose()
        {
            mForm.Dispose();
        }

        /// <summary>An entry as the store lists it (a folder when kind is "folder").</summary>
        private void Push(string id, string kind, string title, string parentId, bool starred)
        {
            // The title is joined in unescaped, so a title with XML markup characters would break
            // the parse; the parent link is added only when parentId is given, and the starred
            // label only when starred is true.
            string xml =
                "<entry xmlns='http://www.w3.org/2005/Atom' xmlns:gd='http://schemas.google.com/g/2005' xmlns:local='urn:docstore:local'>" +
                "<id>https://docs.google.com/feeds/id/" + kind + "%3A" + id + "</id>" +
                "<updated>2024-03-04T15:05:00Z</updated>" +
                "<category scheme='http://schemas.google.com/g/2005#kind' term='http://schemas.google.com/docs/2007#" + kind + "' label='" + kind + "'/>" +
                (starred ? "<category scheme='http://schemas.google.com/g/2005/labels' term='http://schemas.google.com/g/2005/labels#starred' label='starred'/>" : "") +
                "<title>" + title + "</title>" +
                (parentId == null ? "" : "<link rel='http://schemas.google.com/docs/2007#parent' href='https://docs.google.com/feeds/default/private/full/folder%3A" + parentId + "'/>") +
                "<author><name>Alex</name><email>" + Me + "</email></author>" +
                "<gd:resourceId>" + kind + ":" + id + "</gd:resourceId>" +
                "<local:localPath>" + Path.Combine(Path.GetTempPath(), "docs", title) + "</local:localPath>" +
                "</entry>";
            // The parser asks for the entry object while CreatingEntry is set, so the handler
            // supplies a DocumentEntry and the result is typed; the later call hands back the
            // filled entry, which the handler keeps.
            AtomFeedParser parser = new AtomFeedParser();
            DocumentEntry entry = null;
            parser.NewAtomEntry += delegate(object sender, FeedParserEventArgs e)
            {
                if (e.CreatingEntry)
                    e.Entry = new DocumentEntry();
                else
                    entry = (DocumentEntry)e.Entry;
            };
            parser.ParseEntry(XmlReader.Create(new StringReader(xml)));
            // Wrapped as an ItemAdded change, the form PushToDashBoard takes.
            mDashBoard.PushToDashBoard(new DictionaryChangedEventArgs<DocumentEntry>(ListChangedType.ItemAdded, entry));
        }

        private SourceGrid.DataGrid Grid
        {
            get { return UIFixture.Find<SourceGrid.DataGrid>(mDashBoard, "itemsGrid"); }
        }

        private List<string> Shown()
        {
            List<string> names = new List<string>();
            SourceGrid.DataGrid grid = Grid;
            // Rows below FixedRows are headers, so the loop starts there; names are sorted so
            // assertions do not depend on grid order.
            for (int row = grid.FixedRows; row < grid.Rows.Count; row++)
                names.Add(((ActivityItem)grid.Rows.IndexToDataSourceRow(row)).FileName);
            names.Sort();
            return names;
        }

        private T Field<T>(string name)
        {
            // If the field is renamed, GetField returns null and the call throws, which fails the
            // test at once.
            return (T)typeof(DashBoardCtrl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mDashBoard);
        }

        /// <summary>A right click on the grid's first row, as the mouse gives it.</summary>
        private void RightClickFirstRow()
        {
            // Right button, one click; the point is where the first data row is expected to sit,
            // so if the grid's layout changes the click misses.
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Right, 1, 300, 24 + 19, 0);
            // Calling the protected handlers directly runs the grid's own mouse handling,
            // including opening its context menu, with down before up as a real click gives.
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Grid, new object[] { click });
            // Lets the menu finish showing before Visible is checked.
            Application.DoEvents();
        }

        [Fact]
        public void ContextMenuItemsRaiseTheirActions()
        {
            Push("d1", "document", "Plan", null, false);
            // ActivityItemList is keyed by the id given to Push, so this selects the pushed
            // document's item.
            Grid.SelectedDataRows = new object[] { mDashBoard.ActivityItemList["d1"] };
            RightClickFirstRow();
            ContextMenuStrip menu = Field<ContextMenuStrip>("normalContextMenu");
            Assert.True(menu.Visible);
            Assert.Equal("Star", Field<ToolStripMenuItem>("mStarFile").Text);

            Field<ToolStripMenuItem>("mStarFile").PerformClick();
            menu.Close();
            Assert.Equal(ActionTypes.StarFile, mRaised[mRaised.Count - 1].Key);
            // Same, not Equal: the raised data must be the very item instance the grid holds.
            Assert.Same(mDashBoard.ActivityItemList["d1"], mRaised[mRaised.Count - 1].Value);

            // Delete is the dashboard's own: it asks, then has the window delete the file.
            UIFixture.WithDialog<MessageBoxEx, bool>(() =>
            {
                Field<ToolStripMenuItem>("mDeleteFile").PerformClick();
                return true;
            }, f => UIFixture.Find<Button>(f, "Button2").PerformClick());
            // DeleteFile is raised only after the confirmation box's Button2 is clicked inside
            // WithDialog.
            Assert.Equal(ActionTypes.DeleteFile, mRaised[mRaised.Count - 1].Key);

            // The upload queue's menu cancels an upload in progress, as its label says.
            ActivityItem upload = Item("u1", "Big.pdf", SyncConflictType.UploadInProgress);
            upload.IsOutBoxItem = true;
            mDashBoard.AddOutBoxActivityItem(upload);
            TreeView tree = UIFixture.Find<TreeView>(mDashBoard, "mFolderView");
            // Node keys carry an "<ItemNode>" prefix, and Find searches the whole tree; selecting
            // this node switches the grid to the queue's items.
            tree.SelectedNode = tree.Nodes.Find("<ItemNode>UploadQueue", true)[0];
            Assert.Equal(new[] { "Big.pdf" }, Shown());
            Grid.SelectedDataRows = new object[] { upload };
            // The menu is never shown here; its label is checked only after this opening handler
            // has run for the selected upload.
            Open("outboxContextMenu_Opening");
            Assert.Equal("Cancel Upload", Field<ToolStripMenuItem>("mToolStripRemoveFromQueue").Text);
            Field<ToolStripMenuItem>("mToolStripRemoveFromQueue").PerformClick();
            Assert.Equal(ActionTypes.CancelFileUpload, mRaised[mRaised.Count - 1].Key);
        }

        /// <summary>
        /// Only id, name and conflict type are set; every other field keeps its default.
        /// </summary>
        private static ActivityItem Item(string id, string name, SyncConflictType type)
        {
            ActivityItem item = new ActivityItem();
            item.GDocId = id;
            item.FileName = name;
            item.ConflictType = type;
            return item;
        }

        private void Open(string openingHandler)
        {
            // Opening handlers get a null sender and a fresh CancelEventArgs, so these tests need
            // handlers that do not use the sender.
            typeof(DashBoardCtrl).GetMethod(openingHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mDashBoard, new object[] { null, new CancelEventArgs() });
        }

        [Fact]
        public void ClearingAConflictTakesItOffTheActionItems()
        {
            ActivityItem conflict = new ActivityItem();
            conflict.GDocId = "c1";
            conflict.FileName = "Huge.iso";
            conflict.FilePath = "/tmp/Huge.iso";
            conflict.IsActionItem = true;
            conflict.ConflictType = SyncConflictType.LocalFileTooLargeToUpload;
            mDashBoard.AddConflictedActivityItem(conflict);
            TreeView tree = UIFixture.Find<TreeView>(mDashBoard, "mFolderView");
            // While it holds items, the node shows their count in parentheses.
            Assert.Equal("Action Items (1)", tree.Nodes.Find("<ItemNode>ActionItems", true)[0].Text);

            // Switches the grid to the conflicted items.
            mDashBoard.ShowConflictedItems();
            Assert.Equal(new[] { "Huge.iso" }, Shown());
            Grid.SelectedDataRows = new object[] { conflict };
            RightClickFirstRow();
            ContextMenuStrip menu = Field<ContextMenuStrip>("conflictContextMenu");
            ToolStripItem first = menu.Items[0];
            // The first item's label names the conflict type of the selected item.
            Assert.Equal("Resolve Conflict (Unable to upload because file is too large)", first.Text);
            first.PerformClick();
            menu.Close();

            // Resolving removes the item from the grid and drops the count from the node label.
            Assert.Empty(Shown());
            Assert.Equal("Action Items", tree.Nodes.Find("<ItemNode>ActionItems", true)[0].Text);
            // No ClearThisItem reaches the host, so this removal stays within the dashboard.
            Assert.DoesNotContain(mRaised, a => a.Key == ActionTypes.ClearThisItem);

            // A file the store holds twice is renamed as a file.
            ActivityItem duplicate = Item("c2", "Twice.txt", SyncConflictType.ServerDuplicatedFile);
            duplicate.IsActionItem = true;
            mDashBoard.AddConflictedActivityItem(duplicate);
            Grid.SelectedDataRows = new object[] { duplicate };
            // The same menu is reused; running its opening handler again gives the first item the
            // label for a server duplicate.
            Open("conflictContextMenu_Opening");
            Assert.Equal("Rename File", menu.Items[0].Text);
            menu.Items[0].PerformClick();
            Assert.Equal(ActionTypes.RenameFile, mRaised[mRaised.Count - 1].Key);
        }
    }
}
