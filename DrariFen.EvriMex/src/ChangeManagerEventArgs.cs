using System;
using System.IO;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// One change seen under a watched folder. ChangeType uses the same numbers as
    /// WatcherChangeTypes and Message.MessageTypes, so it casts straight across. On a rename
    /// AdditionalInfo holds the old path.
    /// </summary>
    [Serializable]
    public class ChangeMessage
    {
        private string mName;

        public ChangeType ChangeType;
        public string Path;
        public string AdditionalInfo;

        public ChangeMessage()
        {
        }

        /// <summary>
        /// The file name; taken from Path when none was set.
        /// </summary>
        public string Name
        {
            get { return mName != null ? mName : (Path == null ? null : System.IO.Path.GetFileName(Path)); }
            set { mName = value; }
        }

        public override string ToString()
        {
            return ChangeType + " " + Path + (AdditionalInfo != null ? " (from " + AdditionalInfo + ")" : string.Empty);
        }
    }

    /// <summary>
    /// What ChangeManager.Notify carries; it crosses the IPC channel, so it is serializable.
    /// </summary>
    [Serializable]
    public class ChangeManagerEventArgs : EventArgs
    {
        private ChangeMessage mChangeMessage;

        public ChangeManagerEventArgs(ChangeMessage changeMessage)
        {
            mChangeMessage = changeMessage;
        }

        public ChangeMessage ChangeMessage
        {
            get { return mChangeMessage; }
        }

        public override string ToString()
        {
            return mChangeMessage == null ? string.Empty : mChangeMessage.ToString();
        }
    }
}
