/*
 * Declares the status and rule enums and the callback delegates that the Google document code
 * shares. Enum values are set explicitly, and some members are aliases that share a number with an
 * earlier member. Every delegate except NotifyDocumentReceived takes the sender first, and several
 * pass their payload as object, so the handler must cast it.
 */
using System;
using Google.Documents;
using Google.GData.Documents;

namespace DrariFen.EvriMex.GoogleDocs
{
    public enum DashBoardItemStatus
    {
        /// <summary>
        /// An alias is the same constant, so a switch can't hold case labels for both Synced and
        /// Downloaded, and Enum.ToString on 9 may give either name.
        /// </summary>
        Uninitialized = 0,
        AvailableOnline = 1,
        Queued = 2,
        Downloading = 3,
        SearchFeedDownloading = 4,
        Uploading = 5,
        NotDownloaded = 6,
        UploadError = 7,
        DownloadError = 8,
        Synced = 9,
        DownloadCancelled = 10,
        // The names the dashboard's cells use for the same states.
        None = Uninitialized,
        QueuedForDownload = Queued,
        Downloaded = Synced
    }

    public enum FileTypeRuleStatus
    {
        OK = 0,
        FILE_TOO_LARGE = 1,
        FILE_NOT_SUPPORTED = 2,
        FILENAME_RULE = 3,
        // The names the dashboard uses: a file the rules let pass, and one over the size limit.
        BY_PASS = OK,
        MAXSIZE_EXCEED = FILE_TOO_LARGE
    }

    public enum GoogleDocsRuleTypes
    {
        None = 0,
        PreventAutoDownload = 1
    }

    public enum Namespace_Commands
    {
        Refresh = 0,
        Download = 1,
        DownloadPos = 2,
        Upload = 3,
        UploadPos = 4
    }

    public delegate void DeleteAclEntryNotifyHandler(object sender, string gDocId, string email);
    public delegate void DeleteFolderNotifyHandler(object sender, string folderPath, object data);
    public delegate void DocumentProgressHandler(object sender, Exception ex, object data);
    public delegate void GDocAclEntriesNotifyHandler(object sender, string gDocId, object data);
    public delegate void GDocServerExceptionHandler(object sender, object exceptionObject);
    public delegate void GoogleDocsFeedReaderErrorEventHandler(object sender, GoogleDocsFeedReaderErrorEventArgs e);
    public delegate void GoogleDocsFeedReaderEventHandler(object sender, GoogleDocsFeedReaderEventArgs e);
    public delegate void NewAclEntryNotifyHandler(object sender, string gDocId, object data);
    public delegate void NewFolderNotifyHandler(object sender, string folderPath, object data);
    /// <summary>
    /// Carries a Google.Documents Document, while NotifyNewImportHandler carries a
    /// Google.GData.Documents DocumentEntry, which is a different library type.
    /// </summary>
    public delegate void NotifyDocumentReceived(Document docEntry);
    public delegate void NotifyNewImportHandler(object sender, DocumentEntry document);
}
