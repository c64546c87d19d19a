using System;
using System.Runtime.Serialization;

namespace DrariFen.Utility
{
    /// <summary>
    /// A failure of the product's own machinery (channels, services), as opposed to a user's file.
    /// </summary>
    [Serializable]
    public class DrariFenException : Exception
    {
        public DrariFenException(string message) : base(message)
        {
        }

        public DrariFenException(string message, Exception inner) : base(message, inner)
        {
        }

        protected DrariFenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// The engine (the "Gartelix Service") cannot be reached or did not answer; the inner
    /// exception, when there is one, is the transport's own error.
    /// </summary>
    [Serializable]
    public class ServiceNotRespondingException : DrariFenException
    {
        public ServiceNotRespondingException(string message) : base(message)
        {
        }

        public ServiceNotRespondingException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ServiceNotRespondingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
