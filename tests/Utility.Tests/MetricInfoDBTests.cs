/*
 * Writes metric counters through one MetricInfoDB and then opens the same database file again with
 * a rules file that does not exist. It checks that the counters were stored in the file and not
 * only in memory.
 */
using System;
using System.IO;
using DrariFen.Utility;
using Xunit;

namespace Utility.Tests
{
    [Collection("Utility")]
    public class MetricInfoDBTests
    {
        [Fact]
        public void CountersAreKeptInTheDatabaseAcrossOpens()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string dbFile = Path.Combine(folder, "ProductMetric.db3");
            string rules = Path.Combine(folder, "ProductInfoRules.xml");
            // Send="0" keeps the first instance from sending, and src is named as an ignored
            // field.
            File.WriteAllText(rules, "<Rules><MetricInfo Send=\"0\" /><IgnoredField Name=\"src\" /></Rules>");
            DateTime synced = new DateTime(2024, 3, 5, 10, 0, 0);

            MetricInfoDB db = new MetricInfoDB(dbFile, rules);
            Assert.False(db.CanSendMetricData);
            MetricInfo mi = db.Get_MetricInfo();
            mi.mNumFilesDashboard = 5;
            mi.mVersion = "1.2.3.4";
            db.Update_MetricInfo(mi);
            // With false the count is taken off: 5 set above minus 2 gives the 3 read back.
            db.Update_FieldValueCount("nfd", 2, false);
            db.Update_FieldValue("tsu", 1000, true);
            db.Update_FieldValueCount("src", 4, true);
            // A field name holding SQL text must be handled as a plain name; the reopened database
            // still reads normally afterwards.
            db.Update_FieldValueCount("nfd; DROP TABLE metricinfo", 1, true);
            db.Update_LastSyncDate(synced);

            // With the rules file missing, sending is expected to be allowed again.
            MetricInfoDB reopened = new MetricInfoDB(dbFile, Path.Combine(folder, "none.xml"));
            MetricInfo read = reopened.Get_MetricInfo();
            Assert.True(reopened.CanSendMetricData);
            Assert.Equal(3, read.mNumFilesDashboard);
            Assert.Equal(1000.0, read.mTotalSizeUploaded);
            Assert.Equal(0, read.mNumSearches);
            Assert.Equal("1.2.3.4", read.mVersion);
            Assert.Equal(synced, read.mLastSyncDate);
        }
    }
}
