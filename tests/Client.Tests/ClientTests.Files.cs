/*
 * Exercises the client end to end through its dashboard control and its shell facade.
 * SeedFilesJobs fills the document store before the client signs in. Each Fact then waits with
 * Until for the sync to carry those documents into the per-account local folder and into the
 * dashboard's grid and folder tree. Private helpers read and drive the dashboard's private
 * controls by field name through reflection, with UI reads and clicks wrapped in On. Rows and
 * FolderNode are the read side that the assertions poll. Job10 and Job21 change shared client
 * state, and their finally blocks restore the polling interval or detach the progress listener.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrariFen.Client;
using DrariFen.Client.UI.Classes;
using DrariFen.Client.UI.UserControls;
using DrariFen.Utility;
using Xunit;
using static Client.Tests.ClientFixture;

namespace Client.Tests
{
    /// <summary>
    /// The first sync, the dashboard, remote changes and download or export, on the store's folders and
    /// documents of several kinds seeded before the client starts, and a plan's rules and its verify,
    /// through the client's facade.
    /// </summary>
    public partial class ClientTests
    {
        /// <summary>The folders and documents of these jobs, in the store before the first sign-in.</summary>
        public static void SeedFilesJobs(StoreClient store)
        {
            // Folder returns a string that later Folder and Put calls take as the parent, so
            // Archive ends up nested under Quarterly; null places an item at the store's top
            // level.
            string quarterly = store.Folder("Quarterly", null);
            string archive = store.Folder("Archive", quarterly);
            // The fourth argument is true for Agenda and Budget and false for Scan.pdf and
            // Ledger.txt. Job08 expects Budget alone under spreadsheets and Scan.pdf, but not
            // Agenda, under other files. Job12 expects a PDF export beside Agenda and Budget.
            store.Put("Agenda", "Agenda of the harbour meeting", "text/plain", true, null);
            store.Put("Budget", "item,cost\nboat,12\n", "text/csv", true, quarterly);
            store.Put("Scan.pdf", "%PDF-1.4 scanned receipt", "application/pdf", false, null);
            store.Put("Ledger.txt", "ledger of the lighthouse", "text/plain", false, archive);
        }

        /// <summary>The names of the grid's rows, in their order.</summary>
        private static List<string> Rows(DashBoardCtrl dashboard)
        {
            List<string> names = null;
            On(dashboard, () =>
            {
                // The grid is the private itemsGrid field, read through Field. A grid with no
                // DataSource gives an empty list rather than throwing.
                SourceGrid.DataGrid grid = Field<SourceGrid.DataGrid>(dashboard, "itemsGrid");
                // Each data-source item is read as an ActivityItem, and names come out in
                // data-source order, the same order ClickHeader reads after a sort.
                names = Enumerable.Range(0, grid.DataSource == null ? 0 : grid.DataSource.Count).Select(i => ((ActivityItem)grid.DataSource[i]).FileName).ToList();
            });
            return names;
        }

        private static TreeNode FolderNode(DashBoardCtrl dashboard, string text)
        {
            TreeNode found = null;
            // Searches the whole tree through Nodes and matches on display text. It returns the
            // first node in pre-order, or null when no node matches.
            On(dashboard, () => found = Nodes(Field<TreeView>(dashboard, "mFolderView").Nodes).FirstOrDefault(n => n.Text == text));
            return found;
        }

        /// <summary>
        /// Pre-order walk: each node is yielded before its children, recursively, so a parent
        /// always comes before its descendants.
        /// </summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        [Fact]
        public void Job07_FirstSyncBringsTheStoresFoldersAndDocumentsToTheLocalFolderAndTheDashboard()
        {
            DashBoardCtrl dashboard = Dashboard();
            // The data-files path template is formatted with the primary email, which gives the
            // per-account local folder that the sync writes into.
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            // Ledger.txt sits two folders deep in the store, so the search covers all
            // subdirectories, and its arrival shows that nested folders were synced.
            Until(() => Directory.GetFiles(files, "Ledger.txt", SearchOption.AllDirectories).Length > 0, "Ledger.txt in the local folder");
            Until(() => Rows(dashboard).Contains(StoreDocument) && Rows(dashboard).Contains("Ledger.txt"), "the documents on the dashboard");
            Until(() => FolderNode(dashboard, "Archive") != null, "the store's folders in the tree");
            // Archive was seeded under Quarterly, so the tree must keep that nesting.
            On(dashboard, () => Assert.Equal("Quarterly", FolderNode(dashboard, "Archive").Parent.Text));
        }

        private static void SelectNode(DashBoardCtrl dashboard, TreeNode node)
        {
            // The tests read Rows straight after this and expect the grid to be filtered by the
            // new selection already.
            On(dashboard, () => Field<TreeView>(dashboard, "mFolderView").SelectedNode = node);
        }

        private static TreeNode NamedNode(DashBoardCtrl dashboard, string name)
        {
            TreeNode found = null;
            // TreeNodeCollection.Find matches node keys (Name), not text, at all levels. Taking
            // [0] throws when no node has that key.
            On(dashboard, () => found = Field<TreeView>(dashboard, "mFolderView").Nodes.Find(name, true)[0]);
            return found;
        }

        /// <summary>Types the term into the search box and presses Enter, with the search mode chosen from the box's menu.</summary>
        private static void Search(DashBoardCtrl dashboard, string mode, string term)
        {
            On(dashboard, () =>
            {
                // The mode item is clicked first so that the box searches in that mode when Enter
                // arrives.
                Field<ToolStripMenuItem>(dashboard, mode).PerformClick();
                TextBox box = Field<TextBox>(dashboard, "txtSearch");
                box.Text = term;
                // OnKeyUp is protected, so it is invoked by reflection with an Enter key event.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
            });
        }

        /// <summary>Clicks the column's header; returns the column's values down the grid.</summary>
        private static List<object> ClickHeader(DashBoardCtrl dashboard, int column)
        {
            List<object> values = null;
            On(dashboard, () =>
            {
                SourceGrid.DataGrid grid = Field<SourceGrid.DataGrid>(dashboard, "itemsGrid");
                // GetCellRectangle is non-public on GridVirtual. Row 0 is the header row, and the
                // simulated left click lands at the centre of its rectangle.
                Rectangle cell = (Rectangle)typeof(SourceGrid.GridVirtual).GetMethod("GetCellRectangle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new SourceGrid.Position(0, column) });
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0) });
                // Values are read through the column's PropertyColumn descriptor after the click,
                // so they follow the order that the click produced.
                PropertyDescriptor property = grid.Columns[column].PropertyColumn;
                values = Enumerable.Range(0, grid.DataSource.Count).Select(i => property.GetValue(grid.DataSource[i])).ToList();
            });
            return values;
        }

        [Fact]
        public void Job08_DashboardShowsFoldersCategoriesSearchesAndSorts()
        {
            DashBoardCtrl dashboard = Dashboard();
            // All five documents must be listed before the folder, category, search and sort
            // checks begin.
            Until(() => new[] { "Agenda", "Budget", "Scan.pdf", "Ledger.txt", StoreDocument }.All(Rows(dashboard).Contains), "the documents on the dashboard");

            // Selecting a folder limits the grid to that folder's documents; Archive holds only
            // Ledger.txt.
            SelectNode(dashboard, FolderNode(dashboard, "Archive"));
            Assert.Equal(new[] { "Ledger.txt" }, Rows(dashboard));
            // Category nodes are found by key; the spreadsheets node shows only Budget, the seeded
            // text/csv document.
            SelectNode(dashboard, NamedNode(dashboard, "<ItemNode>GOOGLESpreadsheets"));
            Assert.Equal(new[] { "Budget" }, Rows(dashboard));
            SelectNode(dashboard, NamedNode(dashboard, "<ItemNode>OtherFiles"));
            Assert.Contains("Scan.pdf", Rows(dashboard));
            Assert.DoesNotContain("Agenda", Rows(dashboard));

            // The search runs from all files, so every document is a candidate.
            SelectNode(dashboard, NamedNode(dashboard, "<ItemNode>AllFiles"));
            // The name search for LEDG matches Ledger.txt despite the case difference. The
            // full-text search finds harbour only in Agenda's content. The all mode with an empty
            // term brings Ledger.txt back.
            Search(dashboard, "toolStripSearchName", "LEDG");
            Assert.Equal(new[] { "Ledger.txt" }, Rows(dashboard));
            Search(dashboard, "toolStripSearchFullText", "harbour");
            Assert.Equal(new[] { "Agenda" }, Rows(dashboard));
            Search(dashboard, "toolStripSearchAll", string.Empty);
            Assert.Contains("Ledger.txt", Rows(dashboard));

            // The column count is read inside On and used outside it. Each column is clicked twice
            // and must sort ascending and then descending under Comparer<object>.Default.
            int columns = 0;
            On(dashboard, () => columns = Field<SourceGrid.DataGrid>(dashboard, "itemsGrid").Columns.Count);
            for (int column = 0; column < columns; column++)
            {
                List<object> values = ClickHeader(dashboard, column);
                Assert.Equal(values.OrderBy(v => v, Comparer<object>.Default), values);
                values = ClickHeader(dashboard, column);
                Assert.Equal(values.OrderByDescending(v => v, Comparer<object>.Default), values);
            }
        }

        /// <summary>The document's local copies (Files\&lt;id&gt;\name), outside its revisions.</summary>
        private static string[] LocalCopies(string id)
        {
            string folder = Path.Combine(string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail), id);
            // Directory.GetFiles lists only the top level of the id folder. A folder that does not
            // exist yet counts as no copies, so Until can poll before the first download.
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void Job10_RemoteAddChangeRenameAndRemoveReachTheLocalFolderAndTheDashboard()
        {
            DashBoardCtrl dashboard = Dashboard();
            // The store is asked every 2 s instead of every minute.
            ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, BackMeUpConfigInfo.RssFeedPollingInterval, "2");
            // The finally sets the interval back to 60 even when a wait below times out.
            try
            {
                StoreClient store = Store;
                // Put returns the new document's id, which LocalCopies uses to find the document's
                // local folder.
                string id = store.Put("Tide.txt", "high tide at six", "text/plain", false, null);
                // Both the file name and the exact content must match before the added document
                // counts as arrived.
                Until(() => LocalCopies(id).Any(f => Path.GetFileName(f) == "Tide.txt" && File.ReadAllText(f) == "high tide at six"), "the added document in the local folder");
                Until(() => Rows(dashboard).Contains("Tide.txt"), "the added document on the dashboard");

                // The poll takes an update within 2 s of the last one for the client's own.
                System.Threading.Thread.Sleep(2500);
                store.Change(id, "high tide at seven");
                // Only the content is compared here, because the name stays Tide.txt until the
                // rename below.
                Until(() => LocalCopies(id).Any(f => File.ReadAllText(f) == "high tide at seven"), "the changed content in the local folder");

                store.Rename(id, "Tides.txt");
                // SequenceEqual demands exactly one file, so the old Tide.txt copy must be gone
                // and not kept beside the new name.
                Until(() => LocalCopies(id).Select(Path.GetFileName).SequenceEqual(new[] { "Tides.txt" }), "the renamed document in the local folder");
                Until(() => Rows(dashboard).Contains("Tides.txt") && !Rows(dashboard).Contains("Tide.txt"), "the renamed document on the dashboard");

                store.Delete(id);
                // An empty id folder and a missing one both count as removed.
                Until(() => LocalCopies(id).Length == 0, "the removed document gone from the local folder");
                Until(() => !Rows(dashboard).Contains("Tides.txt"), "the removed document gone from the dashboard");
            }
            finally
            {
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection, BackMeUpConfigInfo.RssFeedPollingInterval, "60");
            }
        }

        [Fact]
        public void Job12_TheGridsMenuShowsADocumentAsPdfAndCreatesItAsANewOfficeFile()
        {
            // The sync keeps a PDF export of each of the store's own documents beside it; View As
            // PDF fetches it again and opens it (the shell's opener records it here); Create As New
            // fetches a spreadsheet as an Office file and puts that in the store as a new document,
            // a text document as a Word file at its own path, opened.
            DashBoardCtrl dashboard = Dashboard();
            Until(() => GridNames().Contains("Agenda") && GridNames().Contains("Budget"), "the documents on the dashboard");
            // The opener script appends its first argument to shellLog. Set as WINDOWS_SHELL_OPEN,
            // it leaves a line for each open request that the test can poll for.
            string shellLog = Path.Combine(Path.GetTempPath(), "export-open.log");
            string opener = Path.Combine(Path.GetTempPath(), "export-open.sh");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> " + shellLog + "\n");
            // WaitForExit makes sure the script is executable before the variable points at it.
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            Environment.SetEnvironmentVariable("WINDOWS_SHELL_OPEN", opener);
            // Each entry holds the name, the text expected in its PDF, and the store name expected
            // after Create As New; Agenda has no store name because it is opened locally instead.
            foreach (string[] document in new[] { new[] { "Agenda", "Agenda of the harbour meeting", null }, new[] { "Budget", "boat,12", "Budget.xls" } })
            {
                ActivityItem item = null;
                On(dashboard, () => item = dashboard.ActivityItemList.Values.First(i => i.FileName == document[0]));
                string pdf = item.FileClosetPath;
                // The export must begin with the PDF header and draw the expected text with the Tj
                // operator, for example (boat,12) Tj for Budget.
                Until(() => File.Exists(pdf) && File.ReadAllText(pdf).StartsWith("%PDF-") && File.ReadAllText(pdf).Contains("(" + document[1] + ") Tj"), document[0] + " as PDF");

                Select(item);
                On(dashboard, () =>
                {
                    // The context menu's opening handler is called directly so that it sets which
                    // items are available for the selected row.
                    Click(dashboard, "normalContextMenu_Opening", null, new CancelEventArgs());
                    Assert.True(Field<ToolStripMenuItem>(dashboard, "mViewAsPDF").Available);
                    Assert.True(Field<ToolStripMenuItem>(dashboard, "mOpenAsFileType").Available);
                    if (document[0] == "Agenda")
                        Assert.Equal("Create As New Document", Field<ToolStripMenuItem>(dashboard, "mOpenAsFileType").Text);
                    Click(dashboard, "mViewAsPDF_Click");
                });
                // The log holds forward slashes, so backslashes in the path are swapped before
                // matching.
                Until(() => File.Exists(shellLog) && File.ReadAllText(shellLog).Contains(pdf.Replace('\\', '/')), document[0] + " as PDF opened");

                On(dashboard, () => Click(dashboard, "mOpenAsFileType_Click"));
                // For Agenda, the log must hold the item's file path as a whole line, and that
                // file must read exactly as the seeded text. For Budget, a document named
                // Budget.xls must appear in the store.
                if (document[0] == "Agenda")
                    Until(() => File.ReadAllText(shellLog).Contains(item.FilePath.Replace('\\', '/') + "\n") && File.ReadAllText(item.FilePath) == document[1], "Agenda as a Word file opened");
                else
                    Until(() => Store.Find(document[2]) != null, document[2] + " in the store");
            }

            // A file the store keeps as it is is offered for conversion.
            ActivityItem file = null;
            On(dashboard, () => file = dashboard.ActivityItemList.Values.First(i => i.FileName == StoreDocument));
            Select(file);
            On(dashboard, () =>
            {
                Click(dashboard, "normalContextMenu_Opening", null, new CancelEventArgs());
                Assert.Equal("Convert Other to Google Docs", Field<ToolStripMenuItem>(dashboard, "mImportAsFileType").Text);
            });
        }

        [Fact]
        public void Job21_AFolderARuleExcludesStaysHereAndVerifyOfThePlanReportsItsProgress()
        {
            // A fixed plan id, looked up both by GetRulesForJob and by the engine's message-sink
            // controller; the rule row stores its upper-case string form.
            Guid plan = new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B");
            string files = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            // Private lies inside the account's data folder and is created before the rule, so the
            // path row points at a folder that exists.
            string excluded = Path.Combine(files, "Private");
            Directory.CreateDirectory(excluded);
            DrariFen.EvriMex.DataAccess.ProcessingRules rules = AutoShareShell.Instance.Facade.GetRulesForJob(plan);
            // The new rule gets a fresh upper-case id and is tied to the plan. The path, type and
            // filter rows below all hang off this row.
            var exclude = rules.ProcessingRule.AddProcessingRuleRow(Guid.NewGuid().ToString().ToUpper(), true, false, "User", "Private", "Exclude", plan.ToString().ToUpper(), null);
            rules.Path.AddPathRow(true, excluded, true, true, true, true, exclude);
            // The *.* pattern makes the rule cover every file type under the excluded path.
            rules.Type.AddTypeRow(true, false, "*.*", rules.FileTypes.AddFileTypesRow(rules.Filters.AddFiltersRow(exclude)));
            // The HUD is the plan's progress source on the engine side, and ProgressListener
            // receives its events across the channel.
            var hud = ((DrariFen.EvriMex.ProxyMessageSinkController)AutoShareShell.Instance.Facade.GetEngineController().GetMessageSinkControllerById(plan)).HUD;
            ProgressListener listener = new ProgressListener();
            // A verify counts as finished once a progress event reports ...done! at 100.
            Func<bool> done = () => listener.Seen.Cast<ProgressEventArgs>().Any(a => a.Message == "...done!" && a.Progress == 100);
            hud.OnProgress += listener.Progress;
            try
            {
                // The engine takes the new rules and verifies the plan against them; then the verify asked for.
                AutoShareShell.Instance.Facade.SetRulesForJob(plan, rules);
                Until(done, "the rule change's verify");
                // One file inside the excluded folder and one at the top level are written after
                // the rules took effect, so the requested verify meets both.
                File.WriteAllText(Path.Combine(excluded, "salaries.txt"), "confidential");
                File.WriteAllText(Path.Combine(files, "inventory.txt"), "12 chairs");
                // Clearing Seen drops the first verify's done event, which would otherwise satisfy
                // done at once.
                listener.Seen.Clear();
                AutoShareShell.Instance.Facade.VerifyJob(plan, true);
                Until(done, "the verify's result");
            }
            finally
            {
                // Unsubscribing in finally stops the HUD from calling this listener after the
                // test, even when a wait failed.
                hud.OnProgress -= listener.Progress;
            }
            var seen = listener.Seen.Cast<ProgressEventArgs>().ToArray();
            // File progress messages use forward-slash paths. inventory.txt must show progress,
            // and no file under /Private/ may appear.
            Assert.Contains(seen, a => a.Type == (int)ProgressEventArgs.ProgressType.File && a.Message.EndsWith("/inventory.txt") && a.Progress > 0);
            Assert.DoesNotContain(seen, a => a.Type == (int)ProgressEventArgs.ProgressType.File && a.Message.Contains("/Private/"));
            Until(() => Store.Find("inventory.txt") != null, "inventory.txt in the store");
            // This is checked only after inventory.txt reached the store, because both files went
            // through the same verify.
            Assert.Null(Store.Find("salaries.txt"));
        }

        /// <summary>Takes the plan's progress events across the engine's IPC channel.</summary>
        public class ProgressListener : MarshalByRefObject
        {
            /// <summary>
            /// The list is synchronized because events delivered across the channel are added while
            /// the test thread reads and clears it.
            /// </summary>
            public readonly System.Collections.ArrayList Seen = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList());

            public void Progress(EventArgs args)
            {
                Seen.Add(args);
            }

            public override object InitializeLifetimeService()
            {
                // A null lease never expires, so the remoted listener stays connected however long
                // a verify takes.
                return null;
            }
        }
    }
}
