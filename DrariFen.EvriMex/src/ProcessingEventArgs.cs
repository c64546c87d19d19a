using System;
using DrariFen.EvriMex.Providers;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// A file's processing began or finished, in the upload or the download direction. It carries
    /// the provider's own event data (file, result, notify parameters, message).
    /// </summary>
    [Serializable]
    public class ProcessingEventArgs : ProviderEventArgs
    {
        public enum ActionTypes
        {
            Upload,
            Download
        }

        private ActionTypes mActionType;

        public ProcessingEventArgs(ActionTypes actionType, ProviderEventArgs args)
            : base(args.File, args.Result, args.Message, args.Fnp, args.Msg)
        {
            mActionType = actionType;
        }

        public ActionTypes ActionType
        {
            get { return mActionType; }
        }
    }

    /// <summary>
    /// Progress of the file being processed.
    /// </summary>
    [Serializable]
    public class ProcessingProgressEventArgs : ProcessingEventArgs
    {
        private int mPercentComplete;

        public ProcessingProgressEventArgs(ActionTypes actionType, BackupProcessingEventArgs args)
            : base(actionType, args)
        {
            mPercentComplete = args.PercentComplete;
        }

        public int PercentComplete
        {
            get { return mPercentComplete; }
        }
    }

    /// <summary>
    /// The pending queue changed; it now holds these items.
    /// </summary>
    [Serializable]
    public class QueueChangedEventArgs : EventArgs
    {
        private QueueStats mStats;

        public QueueChangedEventArgs(QueueStats stats)
        {
            mStats = stats;
        }

        public QueueStats Stats
        {
            get { return mStats; }
        }
    }

    /// <summary>
    /// A notice for the user: a title, a text and an optional link. EnableSyncing asks the client
    /// to start polling the store.
    /// </summary>
    [Serializable]
    public class NotifyUserEventArgs : EventArgs
    {
        public enum NotifyUserFlag
        {
            Info,
            EnableSyncing
        }

        private string mTitle;
        private string mMessage;
        private NotifyUserFlag mFlag;
        private string mUrl;

        public NotifyUserEventArgs(string title, string message, NotifyUserFlag flag, string url)
        {
            mTitle = title;
            mMessage = message;
            mFlag = flag;
            mUrl = url;
        }

        public string Title
        {
            get { return mTitle; }
        }

        public string Message
        {
            get { return mMessage; }
        }

        public NotifyUserFlag Flag
        {
            get { return mFlag; }
        }

        public string Url
        {
            get { return mUrl; }
        }

        public override string ToString()
        {
            return mTitle + ": " + mMessage;
        }
    }
}
