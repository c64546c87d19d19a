/*
 * Declares a download queue that holds DownloadMessage items in two sets, folders and files,
 * chosen by the isFolder flag that many members take. Entries can also be found by name or gDocId,
 * updated with downloaded bytes and a timestamp, and listed as gDocId dictionaries. The interface
 * also exposes a lock object and a WaitHandle for callers on other threads.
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
    [CLSCompliant(false)]
    public interface IDownloadMessageQueue
    {
        object GetSyncRoot();
        WaitHandle GetWaitHandle();
        void Enqueue(DownloadMessage obj, string label, bool isFolder);
        void BatchEnqueue(ArrayList msgArray, bool isFolder);
        /// <summary>
        /// Applies three ArrayLists, for insert, update and delete, against one set in a single
        /// call.
        /// </summary>
        void BatchProcess(ArrayList msgArrayToInsert, ArrayList msgArrayToUpdate, ArrayList msgArrayToDelete, bool isFolder);
        void AddMessagesFromQueue(Queue q, bool isFolder);
        DownloadMessage Dequeue(bool isFolder);
        DownloadMessage Peek(bool isFolder);
        DownloadMessage Peek(string gDocId, bool isFolder);
        int Find(DownloadMessage msg);
        int FindByNameInRootFolder(string fileName);
        int GetCount(bool isFolder);
        ulong GetBytes();
        Array Copy(bool isFolder);
        void Purge(bool isFolder);
        bool IsEmpty(bool isFolder);
        void DoNotify(MessageQueueEventArgs args);
        void Cleanup();
        IEnumerator GetEnumerator();

        event EventArrivedHandler Notify;

        long GetCountForPath(string path);
        Dictionary<string, string> GetAllGDocIDs();
        Dictionary<string, string> GetAllGDocFolderIDs();
        void UpdateMessage(bool isDownloaded, long downloadedBytes, long downloadedTimeStamp, string gDocId);
        Hashtable EnumAllSourceQFilesByGDocID();
        void RemoveByGDocID(string gDocId);
    }
}
