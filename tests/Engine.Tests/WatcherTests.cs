/*
 * Starts FSWatcherChangeManager on a new folder, makes one file go through create, change, rename
 * and delete, and checks that each step raises one notification in that order. Files with a ~$
 * prefix or a .tmp extension, written first, must raise none; after Stop nothing more may arrive.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using DrariFen.EvriMex;
using DrariFen.Utility;
using Xunit;

namespace Engine.Tests
{
    [Collection("Engine")]
    public class WatcherTests
    {
        [Fact]
        public void ReportsCreatedChangedRenamedAndDeletedFilesButNotBlacklistedOnes()
        {
            string folder = EngineFixture.NewFolder();
            // Notify adds to this collection, and the test takes from it with a timeout, one event
            // at a time.
            BlockingCollection<ChangeMessage> seen = new BlockingCollection<ChangeMessage>();
            using (FSWatcherChangeManager manager = new FSWatcherChangeManager())
            {
                manager.Notify += delegate(object sender, ChangeManagerEventArgs e) { seen.Add(e.ChangeMessage); };
                manager.PathsToWatch = new PathSpec[] { new PathSpec(folder, true, true, true, true, true, string.Empty) };
                manager.Start();

                string file = Path.Combine(folder, "report.txt");
                // Both files are written before report.txt, so a notification for either one would
                // be taken first and fail the check on Created.
                File.WriteAllText(Path.Combine(folder, "~$report.txt"), "owner lock");
                File.WriteAllText(Path.Combine(folder, "report.tmp"), "scratch");
                File.WriteAllText(file, "one");
                Next(seen, ChangeType.Created, file);

                File.AppendAllText(file, " two");
                Next(seen, ChangeType.Changed, file);

                string renamed = Path.Combine(folder, "final.txt");
                File.Move(file, renamed);
                // A rename carries the old path in AdditionalInfo and the new path in Path.
                Assert.Equal(file, Next(seen, ChangeType.Renamed, renamed).AdditionalInfo);

                File.Delete(renamed);
                Next(seen, ChangeType.Deleted, renamed);

                manager.Stop();
                ChangeMessage extra;
                // After Stop nothing may arrive within a second; if something does, its text
                // becomes the failure message.
                Assert.False(seen.TryTake(out extra, 1000), extra == null ? null : extra.ToString());
            }
        }

        private static ChangeMessage Next(BlockingCollection<ChangeMessage> seen, ChangeType type, string path)
        {
            ChangeMessage change;
            // Waits up to ten seconds for each event.
            Assert.True(seen.TryTake(out change, 10000), "no " + type + " for " + path);
            Assert.Equal(type + " " + path, change.ChangeType + " " + change.Path);
            return change;
        }
    }
}
