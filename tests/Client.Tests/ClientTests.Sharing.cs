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
    /// PLAN.md jobs 13 to 16 (share, conflicts, upload queue, local revisions) against the client of ClientFixture.
    /// </summary>
    public partial class ClientTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, Any).GetValue(owner);
        }

        private static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, Any).Invoke(owner, args);
        }

        /// <summary>The dashboard's item of the store document, once a poll has brought it.</summary>
        private static ActivityItem Item(string id)
        {
            DashBoardCtrl dashboard = Dashboard();
            ActivityItem item = null;
            On(Shell, Shell.TriggerEngineToStartPolling);
            Until(() =>
            {
                On(dashboard, () => ((Dictionary<string, ActivityItem>)dashboard.GetType().GetProperty("ActivityItemList", Any).GetValue(dashboard)).TryGetValue(id, out item));
                return item != null;
            }, "the document on the dashboard");
            return item;
        }

        /// <summary>Selects the item's row in the dashboard's grid.</summary>
        private static void Select(ActivityItem item)
        {
            DashBoardCtrl dashboard = Dashboard();
            GridNames(); // All Files, where every row stands
            On(dashboard, () => ((SourceGrid.DataGrid)Field(dashboard, "itemsGrid")).SelectedDataRows = new object[] { item });
        }

        private static string[] People(ListBox list)
        {
            string[] people = null;
            On(list, () => people = list.Items.Cast<FileAccessEntry>().Select(e => e.Email + " " + e.Role).ToArray());
            return people;
        }

        /// <summary>Clicks the enabled control (without waiting: it may open a modal dialog).</summary>
        private static void Click(Control control)
        {
            Assert.True(control.Enabled, control.Name + " is enabled");
            Post(control, () => typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty }));
        }

        private static FileShareForm OpenShareDialog()
        {
            DashBoardCtrl dashboard = Dashboard();
            Post(dashboard, () => Call(dashboard, "btnAddContacts_Click", null, EventArgs.Empty));
            Until(() => Form<FileShareForm>() != null, "the share dialog");
            return Form<FileShareForm>();
        }

        [Fact]
        public void Job13_ShareDialogListsAddsAndRemovesPeopleOnADocument()
        {
            string id = Store.Put("Share me.txt", "to share");
            ActivityItem item = Item(id);
            Select(item);
            ListBox panel = (ListBox)Field(Dashboard(), "mContactListBox");

            FileShareForm share = OpenShareDialog();
            Assert.Equal(new[] { "alex.doe@mail.example owner" }, People((ListBox)Field(share, "mContactListBox")));
            On(share, () =>
            {
                TextBox contacts = (TextBox)Field(share, "txtContacts");
                contacts.Text = "sam.roe@mail.example";
                Call(share, "txtContacts_KeyUp", contacts, new KeyEventArgs(Keys.M));
                ((RadioButton)Field(share, "radioView")).Checked = true;
            });
            Click((Control)Field(share, "btnShare"));
            Until(() => Form<FileShareForm>() == null, "the share dialog to close");
            Assert.Equal("reader", Store.Roles(id)["sam.roe@mail.example"]);
            Until(() => People(panel).Contains("sam.roe@mail.example reader"), "the new person in the people panel");

            share = OpenShareDialog();
            ListBox people = (ListBox)Field(share, "mContactListBox");
            Assert.Contains("sam.roe@mail.example reader", People(people));
            On(share, () => people.SelectedIndex = People(people).ToList().IndexOf("sam.roe@mail.example reader"));
            Click((Control)Field(share, "btnCancel"));
            Until(() => Form<FileShareForm>() == null, "the share dialog to close");
            Assert.False(Store.Roles(id).ContainsKey("sam.roe@mail.example"));
            Until(() => !People(panel).Any(p => p.StartsWith("sam.roe")), "the person gone from the people panel");
        }
    }
}
