using System;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The engine's new status; sent to the client over the remoting channel.
    /// </summary>
    [Serializable]
    public class EngineControllerStatusChangedEventArgs : EventArgs
    {
        private StatusCode mStatus;

        public EngineControllerStatusChangedEventArgs(StatusCode status)
        {
            mStatus = status;
        }

        public StatusCode Status
        {
            get { return mStatus; }
        }
    }

    /// <summary>
    /// The plan (message sink) that was added or removed.
    /// </summary>
    [Serializable]
    public class MessageSinksChangedEventArgs : EventArgs
    {
        private Guid mMessageSinkId;

        public MessageSinksChangedEventArgs(Guid messageSinkId)
        {
            mMessageSinkId = messageSinkId;
        }

        public Guid MessageSinkId
        {
            get { return mMessageSinkId; }
        }
    }
}
