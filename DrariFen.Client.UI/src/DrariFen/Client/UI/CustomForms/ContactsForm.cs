/*
 * Lists the account's contacts as e-mail addresses in a sorted, multi-select list and turns each
 * address the user picks into an AddToContactList action. On Load it asks GoogleDocsServiceManager
 * for the contacts with the flags (false, false), and only when that gives null or an empty list
 * asks again with (true, false). Each contact adds just its first address, and only when it has
 * one and the list does not hold it yet. Add raises one action per selected address, a double
 * click one for the selected item; with no handler attached nothing happens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Google.Contacts;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// The address book of the share dialog: the account's contacts by e-mail address. Each one
    /// picked (Add, or a double click) is raised as AddToContactList with a FileAccessEntry for
    /// that address.
    /// </summary>
    public class ContactsForm : InfoDialog
    {
        private ListBox listContacts;

        public event RaiseAction OnActionRaised;

        public ContactsForm()
        {
            this.listContacts = new ListBox();
            // MultiExtended lets the user pick several addresses with Shift or Ctrl, so one Add
            // can raise several actions.
            this.listContacts.SelectionMode = SelectionMode.MultiExtended;
            this.listContacts.Location = new Point(20, 56);
            this.listContacts.Size = new Size(410, 220);
            // Sorted keeps the list in alphabetical order whatever order the contacts come in.
            this.listContacts.Sorted = true;
            this.listContacts.DoubleClick += new EventHandler(listContacts_DoubleClick);
            this.Controls.Add(this.listContacts);

            this.pictureIcon.Visible = false;
            this.lblMessage.Visible = false;
            this.lblTitle.Location = new Point(20, 20);
            this.lblTitle.Text = "Contacts";
            this.Text = "Address Book";
            this.ClientSize = new Size(450, 330);
            AddButton("Close", DialogResult.Cancel);
            // DialogResult.None keeps the dialog open after Add, so the user can pick more
            // addresses before Close.
            Button add = AddButton("Add", DialogResult.None);
            add.Click += new EventHandler(btnAdd_Click);
            this.Load += new EventHandler(ContactsForm_Load);
        }

        /// <summary>
        /// The list's own item collection, so adding or removing through it changes what the form
        /// shows.
        /// </summary>
        public ListBox.ObjectCollection Contacts
        {
            get { return listContacts.Items; }
        }

        private void ContactsForm_Load(object sender, EventArgs e)
        {
            GoogleDocsServiceManager manager = GoogleDocsServiceManager.Instance;
            List<Contact> contacts = manager.RetrieveAllContacts(false, false);
            // The second call is made only when the first gives null or no contacts; if that one
            // also gives null the list stays empty.
            if (contacts == null || contacts.Count == 0)
                contacts = manager.RetrieveAllContacts(true, false);
            if (contacts == null)
                return;
            foreach (Contact contact in contacts)
            {
                // Only the first address counts; a contact without one is skipped and an address
                // already listed is not added twice.
                if (contact.Emails.Count > 0 && !listContacts.Items.Contains(contact.Emails[0].Address))
                    listContacts.Items.Add(contact.Emails[0].Address);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            foreach (object email in listContacts.SelectedItems)
                RaiseContact((string)email);
        }

        private void listContacts_DoubleClick(object sender, EventArgs e)
        {
            if (listContacts.SelectedItem != null)
                RaiseContact((string)listContacts.SelectedItem);
        }

        private void RaiseContact(string email)
        {
            // Each picked address becomes a FileAccessEntry with the address in two fields, "user"
            // and "reader", and an empty first argument.
            if (OnActionRaised != null)
                OnActionRaised(this, ActionTypes.AddToContactList, new FileAccessEntry(string.Empty, email, email, "user", "reader", false));
        }
    }
}
