/*
 * Declares EventArrivedHandler, the Notify delegate of both queue interfaces, and IMessageQueue.
 * IMessageQueue has the shape of IDownloadMessageQueue without the isFolder flag, works on Message
 * rather than DownloadMessage, and adds a Dequeue that takes a file path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;

namespace DrariFen.EvriMex.MessageQueue
{
    public delegate void EventArrivedHandler(MessageQueueEventArgs msg);

    [CLSCompliant(false)]
    public interface IMessageQueue
    {
        object GetSyncRoot();
        WaitHandle GetWaitHandle();
        void Enqueue(Message obj, string label);
        void AddMessagesFromQueue(Queue q);
        Message Dequeue();
        Message Peek();
        int Find(Message msg);
        int GetCount();
        ulong GetBytes();
        Array Copy();
        void Purge();
        bool IsEmpty();
        void DoNotify(MessageQueueEventArgs args);
        void Cleanup();
        IEnumerator GetEnumerator();
        Message Dequeue(string filePath);
        event EventArrivedHandler Notify;

        long GetCountForPath(string path);
    }
}
