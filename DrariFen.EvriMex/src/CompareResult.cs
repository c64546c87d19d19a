/*
 * Declares four enums. CompareResult and SyncSide set each value explicitly (0 to 11, and 0 and
 * 1), and GDriveActivities is the argument type of NotifyGDriveActivityHandler in
 * IEngineController.
 */
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.Providers;

namespace DrariFen.EvriMex
{
    public enum CompareResult
    {
        Identical = 0,
        LeftIsNewer = 1,
        RightIsNewer = 2,
        LeftIsMissing = 3,
        RightIsMissing = 4,
        LeftDirIsMissing = 5,
        RightDirIsMissing = 6,
        LeftIsDeleted = 7,
        RightIsDeleted = 8,
        LeftIsRenamed = 9,
        RightIsRenamed = 10,
        Conflict = 11
    }
    public enum SyncSide
    {
        LeftSide=0,
        RightSide=1
    }
    public enum FolderSelectType
    {
        /// <summary>
        /// Values are implicit, so MyDocument is 0 and Financial is 6; reordering or inserting a
        /// member renumbers the ones after it.
        /// </summary>
        MyDocument,
        MyPicture,
        MyMusic,
        MyVideos,
        MSOffice,
        MSOutlook,
        Financial
    }
    public enum GDriveActivities
    {
        OpenLocalFile = 0,
        OpenRemoteFile = 1
    }
}
