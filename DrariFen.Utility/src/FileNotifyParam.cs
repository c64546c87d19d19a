/*
 * Bundles the details of one file action notification into a single value set once through the
 * constructor: the action type, the share name and owner, the local and cached file paths, a
 * timestamp and an arbitrary message object.
 */
namespace DrariFen.Utility
{
    public class FileNotifyParam
    {
        public object Msg;
        private FileActionTypes mActionType;

        public string ShareName = string.Empty;
        public string FileLocalPath = string.Empty;
        public string FileCachePath = string.Empty;
        public string ShareOwner = string.Empty;
        public string Timestamp = string.Empty;

        public FileNotifyParam(FileActionTypes actionType, string shareName, string shareOwner, string fileLocalPath, string fileCachePath, string timestamp, object msg)
        {
            this.mActionType = actionType;
            
            this.ShareName = shareName;
            this.ShareOwner = shareOwner;
            this.FileLocalPath = fileLocalPath;
            this.FileCachePath = fileCachePath;
            this.Timestamp = timestamp;

            this.Msg = msg;
        }
    }
}
