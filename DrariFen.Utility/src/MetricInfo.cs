/*
 * A plain holder of usage counters and identity values: public mutable fields and no logic, so
 * whoever loads or saves the metricinfo row reads and writes them directly. The text fields start
 * as empty strings, the dates as DateTime.MinValue, and the numbers as zero until filled.
 */
using System;

namespace DrariFen.Utility
{
    /// <summary>
    /// The usage counters kept in the single metricinfo row of MetricInfoDB.
    /// </summary>
    public class MetricInfo
    {
        /// <summary>
        /// Starting as empty strings means readers can concatenate or compare these without a null
        /// check.
        /// </summary>
        public string mProductKey = string.Empty;
        public string mMacAddress = string.Empty;
        public string mESellerID = string.Empty;
        public string mVersion = string.Empty;
        public string mLocal = string.Empty;
        public string mUserAccount = string.Empty;
        /// <summary>
        /// Until set, both dates hold DateTime.MinValue.
        /// </summary>
        public DateTime mLastLoginDate;
        public DateTime mLastSyncDate;
        public double mTotalSizeDownloaded;
        public double mTotalSizeUploaded;
        /// <summary>
        /// Each int counter starts at zero.
        /// </summary>
        public int mNumFilesDashboard;
        public int mNumFilesTrash;
        public int mNumFilesRevisions;
        public int mNumFilesFolders;
        public int mNumFilesAdded;
        public int mNumFilesConflicts;
        public int mNumFilesCrashes;
        public int mTotalItemsDownloaded;
        public int mTotalItemsUploaded;
        public int mNumGoogleDOC;
        public int mNumDOC;
        public int mNumGoogleXLS;
        public int mNumFilesXLS;
        public int mNumGooglePPT;
        public int mNumFilesPPT;
        public int mNumFilesPDF;
        public int mNumSharedItems;
        public int mNumStareedItems;
        public int mMaxNumCollaborators;
        public int mNumOpensThroughDashboard;
        public int mNumRestoredItemsFromTrash;
        public int mNumRestoredItemsFromRevision;
        public int mNumSearches;
        public int mNumFilesDroppedMagicFolder;
        public int mNumberOfLocalFilesOpenedFromGDrive;
        public int mNumberOfRemoteFilesOpenedFromGDrive;
    }
}
