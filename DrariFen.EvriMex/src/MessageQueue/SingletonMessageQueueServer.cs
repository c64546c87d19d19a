/*
 * Keeps at most one queued message per path, with paths compared without regard to case; a message
 * can be found by path and pulled out from anywhere in the queue.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace DrariFen.EvriMex.MessageQueue
{
    /// <summary>
    /// An in-memory queue that holds each path at most once: enqueuing a path already queued is
    /// dropped. Its messages can be found and taken out by path. Saved and restored like its base.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class SingletonMessageQueueServer : MessageQueueServer
    {
        public SingletonMessageQueueServer() : base()
        {
        }

        protected SingletonMessageQueueServer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override bool DoEnqueue(Message obj, string label)
        {
            lock (mSyncRoot)
            {
                // Check and enqueue share one lock, so two threads cannot both add a path; a
                // duplicate returns false.
                if (IndexOfPath(obj.Path) != -1)
                    return false;
                mQ.Enqueue(obj);
            }
            return true;
        }

        public override int Find(Message msg)
        {
            lock (mSyncRoot)
            {
                return IndexOfPath(msg.Path);
            }
        }

        public override Message Dequeue(string filePath)
        {
            Message found = null;
            lock (mSyncRoot)
            {
                // The messages are copied into a new queue minus the first path match: with a, b,
                // c queued, Dequeue("B") returns b and leaves a, c.
                Queue rest = new Queue();
                foreach (Message m in mQ)
                {
                    if (found == null && string.Compare(m.Path, filePath, true) == 0)
                        found = m;
                    else
                        rest.Enqueue(m);
                }
                // With no match, mQ and mBytes stay as they were and null returns.
                if (found != null)
                {
                    mQ = rest;
                    mBytes -= found.Size;
                }
            }
            return found;
        }

        /// <summary>
        /// Takes no lock of its own; both callers hold mSyncRoot.
        /// </summary>
        private int IndexOfPath(string path)
        {
            int i = 0;
            foreach (Message m in mQ)
            {
                if (string.Compare(m.Path, path, true) == 0)
                    return i;
                i++;
            }
            return -1;
        }
    }
}
