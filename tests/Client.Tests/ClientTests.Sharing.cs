/*
 * Drives the client's dashboard and its dialogs by reflection, as a user would, and checks each
 * outcome in the store, the local folder and the dashboard's own collections. Private fields and
 * handlers are reached by name through Field and Call, so a renamed member fails a test at run
 * time, not at build. Work on controls goes through On, which waits, or Post, which does not, so a
 * handler that opens a modal dialog is posted and the dialog is then found with Form and waited
 * for with Until. Each test creates its document through Store, brings it onto the dashboard with
 * Item and a poll, and then acts on its selected row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrariFen.Client;
using DrariFen.Client.UI.Classes;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using DrariFen.EvriMex.DataAccess;
using Xunit;
using static Client.Tests.ClientFixture;

namespace Client.Tests
{
    /// <summary>
    /// Sharing, conflicts, the upload queue and local revisions against the client of ClientFixture.
    /// </summary>
    public partial class ClientTests
    {
        /// <summary>
        /// Instance members of any visibility, so private controls and handlers are found by name;
        /// static members are not.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private static object Field(object owner, string name)
        {
            // Looks the field up on the runtime type of owner; an unknown name gives a null
            // FieldInfo and so a NullReferenceException rather than an assertion message.
            return owner.GetType().GetField(name, Any).GetValue(owner);
        }

        private static void Call(object owner, string name, params object[] args)
        {
            // GetMethod by name alone throws AmbiguousMatchException when the type has overloads
            // of that name, and an exception thrown inside the handler comes back wrapped in
            // TargetInvocationException.
            owner.GetType().GetMethod(name, Any).Invoke(owner, args);
        }

        /// <summary>The dashboard's item of the store document, once a poll has brought it.</summary>
        private static ActivityItem Item(string id)
        {
            DashBoardCtrl dashboard = Dashboard();
            ActivityItem item = null;
            // Null on the first pass, so the first pass always asks for a poll; after that a new
            // poll is asked for only once more than 5000 ms have passed since the last request.
            System.Diagnostics.Stopwatch sincePoll = null;
            Until(() =>
            {
                // A poll asked for while another runs is lost: ask again now and then.
                if (sincePoll == null || sincePoll.ElapsedMilliseconds > 5000)
                {
                    On(Shell, Shell.TriggerEngineToStartPolling);
                    sincePoll = System.Diagnostics.Stopwatch.StartNew();
                }
                // ActivityItemList is read as a property, keyed by the store's document id;
                // TryGetValue leaves item null while the id is absent, which keeps Until going.
                On(dashboard, () => ((Dictionary<string, ActivityItem>)dashboard.GetType().GetProperty("ActivityItemList", Any).GetValue(dashboard)).TryGetValue(id, out item));
                return item != null;
            }, "the document on the dashboard");
            return item;
        }

        /// <summary>Selects the item's row in the dashboard's grid.</summary>
        private static void Select(ActivityItem item)
        {
            DashBoardCtrl dashboard = Dashboard();
            // Replaces any earlier selection with just this one item.
            On(dashboard, () => ((SourceGrid.DataGrid)Field(dashboard, "itemsGrid")).SelectedDataRows = new object[] { item });
        }

        private static string[] People(ListBox list)
        {
            string[] people = null;
            // Each entry becomes email, a space, then role, the form every people check in these
            // tests compares against.
            On(list, () => people = list.Items.Cast<FileAccessEntry>().Select(e => e.Email + " " + e.Role).ToArray());
            return people;
        }

        /// <summary>Clicks the enabled control (without waiting: it may open a modal dialog).</summary>
        private static void Click(Control control)
        {
            // Invoking OnClick directly raises Click even on a disabled control, so the assert is
            // what makes a disabled button fail here, with its name.
            Assert.True(control.Enabled, control.Name + " is enabled");
            // OnClick is protected, so it is reached through typeof(Control); it is posted so a
            // modal dialog it opens does not block the test.
            Post(control, () => typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty }));
        }

        private static FileShareForm OpenShareDialog()
        {
            DashBoardCtrl dashboard = Dashboard();
            // Posted because the share dialog opens modally and would block a waiting call until
            // closed; the handler gets a null sender.
            Post(dashboard, () => Call(dashboard, "btnAddContacts_Click", null, EventArgs.Empty));
            Until(() => Form<FileShareForm>() != null, "the share dialog");
            return Form<FileShareForm>();
        }

        [Fact]
        public void Job13_ShareDialogListsAddsAndRemovesPeopleOnADocument()
        {
            string id = Store.Put("Share me.txt", "to share");
            ActivityItem item = Item(id);
            // Kept so that a later poll bringing a newer version of the document can be told by a
            // changed ETag.
            string etag = item.ETag;
            GridNames(); // All Files, where every row stands
            Select(item);
            // The dashboard's people panel, read again after each change to see what the selected
            // document shows.
            ListBox panel = (ListBox)Field(Dashboard(), "mContactListBox");

            FileShareForm share = OpenShareDialog();
            // Before any share the dialog lists only the owner.
            Assert.Equal(new[] { "alex.doe@mail.example owner" }, People((ListBox)Field(share, "mContactListBox")));
            On(share, () =>
            {
                TextBox contacts = (TextBox)Field(share, "txtContacts");
                contacts.Text = "sam.roe@mail.example";
                // Setting Text does not raise KeyUp, so the dialog's key handler is called by hand
                // to take the typed address; the View choice is what the store then records as the
                // reader role.
                Call(share, "txtContacts_KeyUp", contacts, new KeyEventArgs(Keys.M));
                ((RadioButton)Field(share, "radioView")).Checked = true;
            });
            Click((Control)Field(share, "btnShare"));
            Until(() => Form<FileShareForm>() == null, "the share dialog to close");
            // The store's role map is keyed by email address.
            Assert.Equal("reader", Store.Roles(id)["sam.roe@mail.example"]);
            Until(() => People(panel).Contains("sam.roe@mail.example reader"), "the new person in the people panel");

            // The polls that see the change bring the store's list again: the document selected anew shows it.
            Until(() => { On(Shell, Shell.TriggerEngineToStartPolling); System.Threading.Thread.Sleep(2000); return item.ETag != etag; }, "a poll of the shared document");
            GridNames();
            Select(item);
            Until(() => People(panel).Contains("sam.roe@mail.example reader"), "the person in the people panel after the polls");

            share = OpenShareDialog();
            ListBox people = (ListBox)Field(share, "mContactListBox");
            Assert.Contains("sam.roe@mail.example reader", People(people));
            // The person is picked by the panel's email-and-role text; Cancel with that person
            // selected then removes them, as the store's roles confirm below.
            On(share, () => people.SelectedIndex = People(people).ToList().IndexOf("sam.roe@mail.example reader"));
            Click((Control)Field(share, "btnCancel"));
            Until(() => Form<FileShareForm>() == null, "the share dialog to close");
            Assert.False(Store.Roles(id).ContainsKey("sam.roe@mail.example"));
            Until(() => !People(panel).Any(p => p.StartsWith("sam.roe")), "the person gone from the people panel");
        }

        /// <summary>Waits until the sync has written the text to the file and a moment more, while it takes a change there for its own.</summary>
        private static void Settled(string path, string text, string what)
        {
            // Text gives null while the file is locked, so the wait goes on instead of failing on
            // an IOException.
            Until(() => Text(path) == text, what);
            // A fixed 3000 ms pause after the text matches, before the test is allowed to write to
            // the file.
            System.Threading.Thread.Sleep(3000);
        }

        /// <summary>The file's text, or null while the sync replaces it.</summary>
        private static string Text(string path)
        {
            // FileNotFoundException derives from IOException, so a file not there yet also reads
            // as null.
            try { return File.ReadAllText(path); } catch (IOException) { return null; }
        }

        /// <summary>The dashboard's conflict row of the document, or null.</summary>
        private static ActivityItem Conflict(string id)
        {
            DashBoardCtrl dashboard = Dashboard();
            ActivityItem item = null;
            // The conflict dictionary is keyed by document id and read on the dashboard's thread.
            On(dashboard, () => ((Dictionary<string, ActivityItem>)Field(dashboard, "mConflictedActivityItemList")).TryGetValue(id, out item));
            return item;
        }

        /// <summary>Shows the action items, selects the conflict and takes the first item of its menu, Resolve Conflict.</summary>
        private static void Resolve(ActivityItem conflict)
        {
            DashBoardCtrl dashboard = Dashboard();
            // The conflicted view is shown first so the conflict row is the one in the grid to be
            // selected.
            On(dashboard, dashboard.ShowConflictedItems);
            Select(conflict);
            ContextMenuStrip menu = (ContextMenuStrip)Field(dashboard, "conflictContextMenu");
            // The Opening handler runs first, on the dashboard's thread, as when the menu opens;
            // the click is then posted because it opens a modal dialog.
            On(dashboard, () => Call(dashboard, "conflictContextMenu_Opening", menu, new System.ComponentModel.CancelEventArgs()));
            Post(dashboard, () => Call(dashboard, "mConflictContextMenuItem_Click", menu.Items[0], EventArgs.Empty));
        }

        /// <summary>Changes the document in the store and then in the local folder, before a poll sees either; returns its conflict row.</summary>
        private static ActivityItem ChangeOnBothSides(string id, string local, string inStore, string here)
        {
            Store.Change(id, inStore);
            File.WriteAllText(local, here);
            ActivityItem conflict = null;
            // Conflict reads the dictionary afresh on every pass, so the row is returned as soon
            // as the dashboard lists it.
            Until(() => (conflict = Conflict(id)) != null, "the conflict on the dashboard");
            return conflict;
        }

        /// <summary>The file that the shell's "open" (WINDOWS_SHELL_OPEN) appends each opened file's content to.</summary>
        private static string OpenedLog()
        {
            string opened = Path.Combine(Path.GetTempPath(), "opened.log"), opener = Path.Combine(Path.GetTempPath(), "opener.sh");
            // The script appends the file named by its first argument and then a newline to the
            // log, so each opened file's text can be looked for with Contains.
            File.WriteAllText(opener, "#!/bin/sh\ncat \"$1\" >> " + opened + "\necho >> " + opened + "\n");
            // The script must be executable to be run as the opener.
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            // The log is appended to and never cleared, so checks look for text with Contains
            // rather than comparing the whole log.
            Environment.SetEnvironmentVariable("WINDOWS_SHELL_OPEN", opener);
            return opened;
        }

        [Fact]
        public void Job14_ChangesOnBothSidesAreAConflictResolvedFromItsDialog()
        {
            string opened = OpenedLog();
            string id = Store.Put("Both sides.txt", "v1");
            string local = Item(id).FilePath;
            Settled(local, "v1", "the document in the local folder");

            // Leave it as it is: the store's version, now in the folder too, stays.
            ActivityItem conflict = ChangeOnBothSides(id, local, "store v2", "local v2");
            // Both sides changed before a poll gives ServerChangedLocalChanged; the grid shows its
            // type in the FolderName slot.
            Assert.Equal(SyncConflictType.ServerChangedLocalChanged, conflict.ConflictType);
            Assert.Equal("Change Conflict", conflict.FolderName); // the grid's Conflict Type column
            // After this poll the folder holds the store's version, which Settled waits for before
            // the dialog is opened.
            On(Shell, Shell.TriggerEngineToStartPolling);
            Settled(local, "store v2", "the store's version in the local folder");
            Resolve(conflict);
            Until(() => Form<ConflictInfoForm>() != null, "the conflict dialog");
            ConflictInfoForm dialog = Form<ConflictInfoForm>();
            // Open Previous hands the local version to the script, found in the log by its text
            // "local v2".
            Click((Control)Field(dialog, "btnOpenPrevious"));
            Until(() => File.Exists(opened) && File.ReadAllText(opened).Contains("local v2"), "the previous version opened");
            Click((Control)Field(dialog, "btnOpenCurrent"));
            Until(() => File.ReadAllText(opened).Contains("store v2"), "the current version opened");
            // Leave It As keeps the store's version in both places, as the two asserts after the
            // wait check.
            Click((Control)Field(dialog, "btnLeaveItAs"));
            Until(() => Form<ConflictInfoForm>() == null && Conflict(id) == null, "the conflict resolved");
            Assert.Equal("store v2", Store.Content(id));
            Assert.Equal("store v2", File.ReadAllText(local));

            // Restore previous: the local version goes back to the folder and to the store.
            conflict = ChangeOnBothSides(id, local, "store v3", "local v3");
            On(Shell, Shell.TriggerEngineToStartPolling);
            Settled(local, "store v3", "the store's version in the local folder");
            Resolve(conflict);
            Until(() => Form<ConflictInfoForm>() != null, "the conflict dialog");
            // Restore Previous puts the local text back in the folder at once; the store gets it
            // later, so that side is waited for with Until.
            Click((Control)Field(Form<ConflictInfoForm>(), "btnRestorePrevious"));
            Until(() => Form<ConflictInfoForm>() == null && Conflict(id) == null, "the conflict resolved");
            Assert.Equal("local v3", File.ReadAllText(local));
            Until(() => Store.Content(id) == "local v3", "the previous version in the store");

            // Changed here, deleted in the store: its own dialog, whose OK takes it as resolved.
            id = Store.Put("Deleted online.txt", "v1");
            local = Item(id).FilePath;
            Settled(local, "v1", "the document in the local folder");
            // Deleting in the store and then writing locally gives a different kind of conflict,
            // with its own dialog.
            Store.Delete(id);
            File.WriteAllText(local, "local v2");
            Until(() => (conflict = Conflict(id)) != null, "the conflict on the dashboard");
            Resolve(conflict);
            Until(() => Form<LocalChangeServerDeleteForm>() != null, "the deleted-in-the-store dialog");
            LocalChangeServerDeleteForm deleted = Form<LocalChangeServerDeleteForm>();
            Assert.Equal("This file was changed on this computer but deleted online.", ((Label)Field(deleted, "labelMessage")).Text);
            // PerformClick is posted because the dialog is modal.
            Post(deleted, ((Button)Field(deleted, "mButtonOk")).PerformClick);
            Until(() => Form<LocalChangeServerDeleteForm>() == null && Conflict(id) == null, "the conflict resolved");
        }

        [Fact]
        public void Job16_TheRevisionsADocumentKeepsAreListedOpenedAndRestored()
        {
            string opened = OpenedLog();
            string id = Store.Put("Revised.txt", "first");
            string local = Item(id).FilePath;
            // A store change within 2 s of the last is taken for the client's own.
            Settled(local, "first", "the document in the local folder");
            Store.Change(id, "second");
            On(Shell, Shell.TriggerEngineToStartPolling);
            Settled(local, "second", "the new version in the local folder");

            DashBoardCtrl dashboard = Dashboard();
            ListBox revisions = (ListBox)Field(dashboard, "mRevisionListBox");
            RevisionedFileInfo revision = null;
            GridNames(); // All Files, where every row stands
            // Each pass selects the item again and reads the first revision entry, since the list
            // fills only on selection and the revision may be kept after the first pass.
            Until(() => { Select(Item(id)); On(revisions, () => revision = revisions.Items.Cast<RevisionedFileInfo>().FirstOrDefault()); return revision != null; }, "the revision listed");
            Assert.Equal("first", File.ReadAllText(revision.RevisionedFilePath));

            // The user picks the revision and takes Open, then Restore, from its menu.
            Post(dashboard, () => { revisions.SelectedIndex = 0; Call(dashboard, "mRestoreRevMenuOpen_Click", null, EventArgs.Empty); });
            Until(() => File.Exists(opened) && File.ReadAllText(opened).Contains("first"), "the revision opened");
            Post(dashboard, () => { revisions.SelectedIndex = 0; Call(dashboard, "mRestoreRevMenu_Click", null, EventArgs.Empty); });
            // Text tolerates the file being replaced during the restore.
            Until(() => Text(local) == "first", "the revision restored in the local folder");
            Until(() => Store.Content(id) == "first", "the restored version in the store");
        }

        /// <summary>The upload queue's row of the file name, or null.</summary>
        private static ActivityItem Queued(string name)
        {
            DashBoardCtrl dashboard = Dashboard();
            ActivityItem item = null;
            // Matches by file name over the queue's values, not by key; if two rows share a name
            // the first found is returned.
            On(dashboard, () => item = ((Dictionary<string, ActivityItem>)Field(dashboard, "mOutBoxActivityItemList")).Values.FirstOrDefault(i => i.FileName == name));
            return item;
        }

        /// <summary>Shows the upload queue, selects the file's row, opens its menu and takes the item.</summary>
        private static void QueueMenu(string name, string menuItem)
        {
            DashBoardCtrl dashboard = Dashboard();
            // Shows the upload queue so its rows are the grid's rows before one is selected.
            GridNames("<ItemNode>UploadQueue");
            Select(Queued(name));
            // The Opening handler gets the menu as sender; the click handler is the same for both
            // menu items, the item passed as sender being what differs between remove and retry.
            On(dashboard, () => Call(dashboard, "outboxContextMenu_Opening", Field(dashboard, "outboxContextMenu"), new System.ComponentModel.CancelEventArgs()));
            Post(dashboard, () => Call(dashboard, "mOutboxContextMenuItem_Click", Field(dashboard, menuItem), EventArgs.Empty));
        }

        [Fact]
        public void Job15_TheUploadQueueListsWaitingUploadsAndCancelsClearsAndRetriesThem()
        {
            // With uploads refused both drops stay in the queue with an upload error; the finally
            // restores acceptance even if a wait in between fails.
            Store.RefuseUploads(true);
            try
            {
                Control grid = (Control)Field(Dashboard(), "itemsGrid");
                foreach (string name in new[] { "Queued-One.txt", "Queued-Two.txt" })
                {
                    string file = NewFile(name, name + " content");
                    Post(grid, () => Drop(grid, new DataObject(DataFormats.FileDrop, new[] { file }), System.Drawing.Point.Empty));
                }
                Until(() => GridNames("<ItemNode>UploadQueue").Contains("Queued-One.txt") && GridNames("<ItemNode>UploadQueue").Contains("Queued-Two.txt"), "the waiting uploads in the queue");
                // Queued returns null while a row is missing, but the wait above has made sure
                // both are listed.
                Until(() => Queued("Queued-One.txt").ConflictType == SyncConflictType.UploadError && Queued("Queued-Two.txt").ConflictType == SyncConflictType.UploadError, "the refused uploads failed in the queue");

                QueueMenu("Queued-One.txt", "mToolStripRemoveFromQueue");
                Until(() => !GridNames("<ItemNode>UploadQueue").Contains("Queued-One.txt"), "the cancelled upload out of the queue");
            }
            finally
            {
                Store.RefuseUploads(false);
            }
            // Retry comes after uploads are allowed again, so this attempt reaches the store.
            QueueMenu("Queued-Two.txt", "mToolStripRetryUpload");
            Until(() => Store.Find("Queued-Two.txt") != null, "the retried upload in the store");
            Until(() => Queued("Queued-Two.txt").ConflictType != SyncConflictType.UploadError, "the retried upload done in the queue");
            // The upload removed from the queue never reached the store.
            Assert.Null(Store.Find("Queued-One.txt"));

            // A finished upload stays listed until removed from the queue by hand.
            QueueMenu("Queued-Two.txt", "mToolStripRemoveFromQueue");
            Until(() => !GridNames("<ItemNode>UploadQueue").Contains("Queued-Two.txt"), "the finished upload cleared from the queue");
        }
    }
}
