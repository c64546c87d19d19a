/*
 * Builds the message sink for a plan from its kind string, handing the plan's eight queues, four
 * for upload and four for download, straight to the sink's constructor.
 */
using System;
using DrariFen.EvriMex.MessageQueue;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Makes the sink that works a plan's queues. "Backup" (every plan type so far) gives the
    /// BackupMessageSink.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class MessageSinkFactory
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated.
        /// </summary>
        private MessageSinkFactory()
        {
        }

        public static MessageSink Create(string kind, ProviderInstance instance,
            IMessageQueue inQueue_Upload, IMessageQueue outQueue_Upload, IMessageQueue retryQueue_Upload, IMessageQueue preInQueue_Upload,
            IMessageQueue inQueue_Download, IMessageQueue outQueue_Download, IMessageQueue retryQueue_Download, IMessageQueue preInQueue_Download)
        {
            switch (kind)
            {
                case "Backup":
                    return new BackupMessageSink(instance,
                        inQueue_Upload, outQueue_Upload, retryQueue_Upload, preInQueue_Upload,
                        inQueue_Download, outQueue_Download, retryQueue_Download, preInQueue_Download);
                default:
                    // Any other kind, null included, throws ArgumentException naming the kind
                    // parameter; the match on "Backup" is case-sensitive.
                    throw new ArgumentException("No message sink of kind " + kind, "kind");
            }
        }
    }
}
