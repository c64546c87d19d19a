using System;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// One row of a plan's error log (SQLiteFileError): the file, when it failed, the error id
    /// (a MessageSinkResultCode value, looked up in ErrorDescriptions.xml) and the exception text.
    /// </summary>
    [Serializable]
    public class AutoBackupErrorItem
    {
        public long IndexID;
        public string FileName;
        public DateTime FileTimeStamp;
        public long ErrorID;
        public string OriginalExceptionMessage;

        public AutoBackupErrorItem()
        {
        }

        public AutoBackupErrorItem(string fileName, DateTime fileTimeStamp, long errorId, Exception ex)
        {
            FileName = fileName;
            FileTimeStamp = fileTimeStamp;
            ErrorID = errorId;
            OriginalExceptionMessage = ex == null ? string.Empty : ex.Message;
        }
    }
}
