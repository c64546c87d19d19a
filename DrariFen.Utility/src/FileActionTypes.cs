/*
 * Codes start at 1, so a default value of 0 matches no member; FileAdded equals Backup and
 * FileOpened equals Download.
 */
namespace DrariFen.Utility
{
    public enum FileActionTypes
    {
        Backup = 1,
        Restore = 2,
        Sync = 3,
        Download = 4,
        FileAdded = Backup,
        FileOpened = Download,
    }
}
