/*
 * Builds one GET URL from a MetricInfo record and requests it, reading nothing from the reply.
 * Update reads the target URL from BackMeUp.xml and returns at once when it is empty. Otherwise it
 * overwrites the identity fields of the caller's record, flattens identity and counters into
 * name/value pairs, and appends them as an escaped query string. GetMacAddress supplies the
 * hardware address that goes into the record.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace DrariFen.Utility
{
    /// <summary>
    /// Sends the usage counters to the metric server named by BackMeUp.xml [MetricUpdate]
    /// MetricUpdateURL, as one GET whose query names are the metricinfo table's columns.
    /// </summary>
    public class UpdateMetricManager
    {
        /// <summary>
        /// Stamps this install's identity into the record first (product key, MAC address,
        /// eSeller id, version, locale and account), the same facts the licence check sends, so
        /// the caller stores them with the counters. A failed send is logged.
        /// </summary>
        public void Update(ref MetricInfo mi)
        {
            // The empty default means a missing setting and an empty one both end the call here,
            // before any field of the record is written.
            string url = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.MetricUpdateSection, BackMeUpConfigInfo.MetricUpdateURL, string.Empty);
            if (url.Length == 0)
            {
                DBG.WARNING("UpdateMetricManager::Update() - no MetricUpdateURL is set");
                return;
            }

            // The identity fields are written into the caller's record before the query is built,
            // so the values sent and the values the caller keeps are the same.
            mi.mProductKey = ConfigManager.Instance.ProductKey;
            mi.mMacAddress = GetMacAddress();
            mi.mESellerID = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "eSellerate", "eSellerId", string.Empty);
            mi.mVersion = VersionInfo.GetBuildVersion() ?? string.Empty;
            mi.mLocal = CultureInfo.CurrentCulture.Name;
            mi.mUserAccount = ConfigManager.Instance.PrimaryEmail;

            // Names sit at even indexes and their values at the next odd index, so entries must be
            // added in pairs. Dates are sent as their Ticks count, not as formatted text.
            object[] fields = {
                "pk", mi.mProductKey, "ma", mi.mMacAddress, "ei", mi.mESellerID, "v", mi.mVersion, "lo", mi.mLocal, "bl", mi.mUserAccount,
                "nfd", mi.mNumFilesDashboard, "nft", mi.mNumFilesTrash, "nfr", mi.mNumFilesRevisions, "nf", mi.mNumFilesFolders,
                "af", mi.mNumFilesAdded, "fc", mi.mNumFilesConflicts, "cr", mi.mNumFilesCrashes, "tfd", mi.mTotalItemsDownloaded,
                "tiu", mi.mTotalItemsUploaded, "gdoc", mi.mNumGoogleDOC, "doc", mi.mNumDOC, "gxls", mi.mNumGoogleXLS, "xls", mi.mNumFilesXLS,
                "gppt", mi.mNumGooglePPT, "ppt", mi.mNumFilesPPT, "pdf", mi.mNumFilesPDF, "shi", mi.mNumSharedItems, "sti", mi.mNumStareedItems,
                "col", mi.mMaxNumCollaborators, "odb", mi.mNumOpensThroughDashboard, "rt", mi.mNumRestoredItemsFromTrash,
                "rr", mi.mNumRestoredItemsFromRevision, "src", mi.mNumSearches, "tsd", mi.mTotalSizeDownloaded, "tsu", mi.mTotalSizeUploaded,
                "ll", mi.mLastLoginDate.Ticks, "lsd", mi.mLastSyncDate.Ticks, "dmf", mi.mNumFilesDroppedMagicFolder,
                "golf", mi.mNumberOfLocalFilesOpenedFromGDrive, "gorf", mi.mNumberOfRemoteFilesOpenedFromGDrive };

            StringBuilder query = new StringBuilder(url);
            for (int i = 0; i < fields.Length; i += 2)
            {
                query.Append(i == 0 ? "?" : "&").Append(fields[i]).Append("=");
                // InvariantCulture keeps numbers free of locale separators, and escaping keeps
                // '&', '=' and spaces in values from splitting the query; for example "a@b" is
                // sent as "a%40b".
                query.Append(Uri.EscapeDataString(Convert.ToString(fields[i + 1], CultureInfo.InvariantCulture)));
            }

            try
            {
                WebRequest request = WebRequest.Create(query.ToString());
                // The 5000 ms timeout bounds the wait in GetResponse.
                request.Timeout = 5000;
                // The response is disposed at once; only getting one without an exception counts
                // as sent.
                using (WebResponse response = request.GetResponse())
                {
                }
                DBG.INFO("UpdateMetricManager::Update() - metrics sent");
            }
            catch (Exception e)
            {
                // Any failure, including a URL WebRequest.Create rejects or a timeout, is only
                // logged; the caller is never told.
                DBG.ERROR("UpdateMetricManager::Update() - " + e.Message);
            }
        }

        private static string GetMacAddress()
        {
            // The first non-loopback interface, in the order the system lists them, with a
            // non-empty address wins; adapters with no hardware address are skipped.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.GetPhysicalAddress().GetAddressBytes().Length > 0)
                    return nic.GetPhysicalAddress().ToString();
            }
            // With no such interface the value is empty and is sent as "ma=".
            return string.Empty;
        }
    }
}
