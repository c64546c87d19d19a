using System;

namespace DrariFen.EvriMex.MessageQueue
{
    /// <summary>
    /// A document or folder waiting to be downloaded from the store, as DownloadMessageQueue keeps
    /// it: the message fields plus the document's ids, local path and download progress.
    /// </summary>
    [Serializable]
    public class DownloadMessage
    {
        public Guid MessageID = Guid.NewGuid();
        public Message.MessageTypes Type;
        public string Path = string.Empty;
        public string Name = string.Empty;
        public ulong Size;
        public MessageSinkResultCode Result;
        public Guid Provider = Guid.Empty;
        public Guid Rule = Guid.Empty;
        public DateTime LastUpdatedTime = DateTime.Now;
        public string AdditionalInfo = string.Empty;
        public string MetaData = string.Empty;
        public string GDocId = string.Empty;
        public string GParentFolderId = string.Empty;
        public string FileLocalPath = string.Empty;
        public bool IsDownloaded;
        public long DownloadedBytes;
        public long DownloadedTimestamp;
    }

    /// <summary>
    /// Pairs a download message with a text label, as MessageHolder does for messages.
    /// </summary>
    public class DownloadMessageHolder
    {
        public DownloadMessage Message;
        public string Label;

        public DownloadMessageHolder(DownloadMessage m, string l)
        {
            this.Message = m;
            Label = l;
        }
    }
}
