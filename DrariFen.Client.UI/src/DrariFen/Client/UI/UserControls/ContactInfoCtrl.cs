/*
 * Displays one contact as a row with an avatar, a role icon and the name label. SetContactDetails
 * stores the contact's name, email, type and role, then updates the images and tooltips. A click
 * on the control, its label or either picture focuses the row and raises OnContactsClicked with
 * the stored email. Enter and Leave switch the background to highlight the focused row. CompareTo
 * orders rows by contact name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Client.UI.UserControls
{
    public partial class ContactInfoCtrl : UserControl, IComparable
    {
        private string _contactName;
        private string _contactEmail;
        private string _contactType;
        private string _contactRole;

        public event ContactInfoClickedHandler OnContactsClicked;

        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        public string ContactEmail
        {
            get { return _contactEmail; }
            set { _contactEmail = value; }
        }

        public string ContactType
        {
            get { return _contactType; }
            set { _contactType = value; }
        }

        public string ContactRole
        {
            get { return _contactRole; }
            set { _contactRole = value; }
        }


        public ContactInfoCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this to fill the row. The property setters only change the fields and never touch
        /// the label or images.
        /// </summary>
        public void SetContactDetails(string contactName, string contactEmail, string contactType, string contactRole, string avatarPath, bool showPermission)
        {
            this._contactName = contactName;
            this._contactEmail = contactEmail;
            this._contactType = contactType;
            this._contactRole = contactRole;

            embosedLabel1.LabelText = contactName;
            toolTip1.SetToolTip(this.embosedLabel1, contactName);

            // Zoom scales an image loaded from disk to fit the 24x22 box. An empty path or a
            // missing file falls back to the bundled 16x16 avatar, which is centred without
            // scaling.
            if (!string.IsNullOrEmpty(avatarPath) && System.IO.File.Exists(avatarPath))
            {
                //Load avatar into image
                this.pictUserAvatar.SizeMode = PictureBoxSizeMode.Zoom;
                this.pictUserAvatar.Image = Image.FromFile(avatarPath);

            }
            else
            {
                this.pictUserAvatar.SizeMode = PictureBoxSizeMode.CenterImage;
                this.pictUserAvatar.Image = Resource.avatar_16x16;
            }

            // Only the exact lowercase strings match. Any other role, including null, leaves the
            // earlier icon and tooltip in place.
            switch (contactRole)
            {
                case "owner":
                    this.pictPermission.Image = Resource.icon_owner;
                    toolTip1.SetToolTip(this.pictPermission, "Owner");
                   break;
                case "writer":
                    this.pictPermission.Image = Resource.icon_editor;
                    toolTip1.SetToolTip(this.pictPermission, "Writer");
                   break;
                case "reader":
                    this.pictPermission.Image = Resource.icon_viewer;
                    toolTip1.SetToolTip(this.pictPermission, "Reader");
                   break;
            }

            if (!showPermission)
            {
                // With a width of zero, the left-docked label shifts left to fill the gap.
                pictPermission.Width = 0;
            }

        }

        private void ContactInfoCtrl_Click(object sender, EventArgs e)
        {            
            this.Focus();

            // The null check covers the case where nobody has subscribed. The handler receives the
            // email, not the name.
            if (OnContactsClicked != null) 
                OnContactsClicked(this, this._contactEmail);
        }

        private void ContactInfoCtrl_Enter(object sender, EventArgs e)
        {
            this.BackColor = Color.LightSkyBlue;
        }

        private void ContactInfoCtrl_Leave(object sender, EventArgs e)
        {
            // This restores the background colour set in the designer.
            this.BackColor = Color.FromArgb(246, 249, 254);
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (!(obj is ContactInfoCtrl)) throw new ArgumentException("Object passed to ContactInfoCtrl::CompareTo is not a ContactInfoCtrl");
            // A row with a null name sorts first, even against another null. Otherwise the names
            // are compared as strings, so "Ann" versus "Bob" gives a negative result.
            if (this.ContactName == null) return -1;
            return this.ContactName.CompareTo(((ContactInfoCtrl)obj).ContactName);
        }

        #endregion
    }
}
