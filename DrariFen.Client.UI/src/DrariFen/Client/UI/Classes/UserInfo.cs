/*
 * Holds one user's identity and login details as a mutable set of properties. Each property is a
 * plain get/set over a private field, with no validation or change notification.
 */
using System.Windows.Forms;

namespace DrariFen.Client.UI.Classes
{
    public class UserInfo
    {
        /// <summary>
        /// This stays 0 until assigned, and nothing here tells an unset ID apart from a real one.
        /// </summary>
        private long _userID;
        /// <summary>
        /// Every string field starts as empty rather than null, so reading a property before it is
        /// set gives an empty string. A setter can still store null.
        /// </summary>
        private string _userName = string.Empty;
        private string _userEmail = string.Empty;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private string _password = string.Empty;
        /// <summary>
        /// This is a string, not a bool, so any text is accepted.
        /// </summary>
        private string _remember = string.Empty;

        public long UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string UserEmail
        {
            get { return _userEmail; }
            set { _userEmail = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string Remember
        {
            get { return _remember; }
            set { _remember = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }
    }
}
