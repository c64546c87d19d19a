using System;

namespace DrariFen.Utility
{
    /// <summary>
    /// Progress of a long operation. Type holds a ProgressType value (or a caller's own message
    /// type); Context carries extra data such as the rule matches of a file.
    /// </summary>
    [Serializable]
    public class ProgressEventArgs : EventArgs
    {
        public enum ProgressType
        {
            File,
            RestoreFile,
            RulePathMissing,
            RulePathRestored,
        }

        private string mMessage;
        private int mProgress;
        private int mType;
        private object mContext;

        public ProgressEventArgs(string message, int progress, int type)
        {
            mMessage = message;
            mProgress = progress;
            mType = type;
        }

        public string Message
        {
            get { return mMessage; }
        }

        public int Progress
        {
            get { return mProgress; }
        }

        public int Type
        {
            get { return mType; }
        }

        public object Context
        {
            get { return mContext; }
            set { mContext = value; }
        }
    }
}
