using System;
using System.Runtime.Serialization;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// A provider failure. LogEntry holds the detail meant for the log rather than the user.
    /// </summary>
    [Serializable]
    public class ProviderException : Exception
    {
        private string mLogEntry;

        public ProviderException() : base() { }

        public ProviderException(string message, string logEntry) : base(message)
        {
            mLogEntry = logEntry;
        }

        public ProviderException(string message, Exception inner) : base(message, inner) { }

        public ProviderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mLogEntry = info.GetString("LogEntry");
        }

        public string LogEntry
        {
            get { return mLogEntry; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("LogEntry", mLogEntry);
        }
    }

    /// <summary>
    /// The plan's encryption password is missing or wrong.
    /// </summary>
    [Serializable]
    public class PasswordException : ProviderException
    {
        public PasswordException() : base() { }

        public PasswordException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The plan was asked to work before its configuration completed.
    /// </summary>
    [Serializable]
    public class NotReadyException : ProviderException
    {
        public NotReadyException() : base() { }

        public NotReadyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
