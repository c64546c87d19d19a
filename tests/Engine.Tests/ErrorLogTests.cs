/*
 * Records two failed files in an error log kept in SQLite and checks how each is counted by its
 * result code. A second instance on the same database file shows that the rows are kept on disk. A
 * repeat failure for the same file replaces its row, and a removal drops it.
 */
using System;
using System.Collections;
using System.IO;
using DrariFen.EvriMex;
using Xunit;

namespace Engine.Tests
{
    [Collection("Engine")]
    public class ErrorLogTests
    {
        [Fact]
        public void RecordsListsAndCountsErrorsByTheirLevel()
        {
            string folder = EngineFixture.NewFolder();
            string db = Path.Combine(folder, "plan-errors.db3");
            string refused = Path.Combine(folder, "Refused.doc");
            string later = Path.Combine(folder, "later.doc");

            SQLiteFileError log = new SQLiteFileError(db);
            // A RejectedError result counts as an error and a TransientError as a warning, so the
            // counts are one of each.
            log.Add(new AutoBackupErrorItem(refused, DateTime.Now, (long)MessageSinkResultCode.RejectedError, new IOException("refused by the store")));
            log.Add(new AutoBackupErrorItem(later, DateTime.Now, (long)MessageSinkResultCode.TransientError, new IOException("timed out")));
            Assert.Equal(1, log.GetErrorCount());
            Assert.Equal(1, log.GetWarningCount());

            SQLiteFileError reopened = new SQLiteFileError(db);
            ArrayList all = reopened.GetAll();
            Assert.Equal(2, all.Count);
            AutoBackupErrorItem first = (AutoBackupErrorItem)all[0];
            // The file name comes back in lower case.
            Assert.Equal(refused.ToLower(), first.FileName);
            Assert.Equal("refused by the store", first.OriginalExceptionMessage);
            Assert.Equal(1, reopened.GetErrorCount());

            // The same file failing again replaces its row; here it moves from warning to error.
            reopened.Add(new AutoBackupErrorItem(later.ToUpper(), DateTime.Now, (long)MessageSinkResultCode.RejectedError, new IOException("refused")));
            // The upper-case path matches the lower-cased row, so the row is replaced: two rows,
            // both errors now, and no warnings.
            Assert.Equal(2, reopened.GetAll().Count);
            Assert.Equal(2, reopened.GetErrorCount());
            Assert.Equal(0, reopened.GetWarningCount());

            // The path is passed in its original case and still finds the stored row.
            reopened.Remove(refused);
            Assert.Equal(1, reopened.GetErrorCount());
            Assert.Equal(1, reopened.GetAll().Count);
        }
    }
}
