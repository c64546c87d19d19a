/*
 * Declares DBResultCode and the notification delegates behind many of IProvider's and
 * IMessageSinkController's events. Each delegate takes a sender and an untyped object payload, and
 * some add a flag or string before it: bUpload, bRemote, bStart, newPath, or gDocId with isFolder
 * and readOnly.
 */
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.DataAccess;
using Google.Documents;

namespace DrariFen.EvriMex.Providers
{
	/// <summary>
	/// Values are implicit: Success is 0, Failed is 1 and GeneralError is 2.
	/// </summary>
	public enum DBResultCode { Success, Failed, GeneralError };

    public delegate void FoldersRetrievedNotifyHandler(object sender, bool bUpload, object data);
    public delegate void FileRenameNotifyHandler(object sender, object data);
    public delegate void FileDeleteNotifyHandler(object sender, object data);
    public delegate void FileRevisionedNotifyHandler(object sender, bool bRemote, object data);
    public delegate void FileConflictNotifyHandler(object sender, object data);
    public delegate void FileMovedNotifyHandler(object sender, object data);
    public delegate void FolderRenameNotifyHandler(object sender, string newPath, object data);
    public delegate void FolderDeleteNotifyHandler(object sender, object data);
    public delegate void GDriveUploadNotifyHandler(object sender, bool bStart, object data);
    public delegate void FileUploadNotifyHandler(object sender, object data);

    public delegate void AclEntriesRetrievedNotifyHandler(object sender, string gDocId, bool isFolder, bool readOnly, object data);

}
