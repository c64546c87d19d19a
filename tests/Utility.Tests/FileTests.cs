/*
 * Tests MDriveInfo against the volume holding the temp folder and tests FileRoutines.CopyFile with
 * its progress callback. One copy runs to the end and one is cancelled from the callback. Source
 * files get random names in the temp folder so runs do not collide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrariFen.Utility;
using Xunit;

namespace Utility.Tests
{
    [Collection("Utility")]
    public class FileTests
    {
        [Fact]
        public void DriveInfoDescribesTheVolumeOfAFolder()
        {
            string root = Path.GetPathRoot(Path.GetTempPath());

            MDriveInfo drive = new MDriveInfo(root);

            // Expects the temp folder's volume to report as a fixed drive with free space between
            // one byte and its capacity.
            Assert.Equal(MDriveInfo.DeviceType.FixedDrive, drive.DriveType);
            Assert.True(drive.Capacity > 0);
            Assert.InRange(drive.FreeSpace, 1UL, drive.Capacity);
            Assert.Contains(" free)", drive.ToString());
        }

        [Fact]
        public void CopyReportsProgressUpToTheWholeFile()
        {
            string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // 3 MiB plus 7 bytes, 3145735 in all, so the copy ends on a partial chunk that must
            // still be reported; seed 1 makes the bytes repeatable.
            byte[] data = new byte[3 * 1024 * 1024 + 7];
            new Random(1).NextBytes(data);
            File.WriteAllBytes(source, data);
            List<long> reported = new List<long>();

            FileRoutines.CopyFile(new FileInfo(source), new FileInfo(source + ".copy"), CopyFileOptions.None,
                delegate(FileInfo s, FileInfo d, object state, long total, long done)
                {
                    Assert.Equal(data.Length, total);
                    reported.Add(done);
                    return CopyFileCallbackAction.Continue;
                });

            Assert.Equal(data, File.ReadAllBytes(source + ".copy"));
            // The last progress report must cover the whole file, 3145735 bytes, not just the last
            // full chunk.
            Assert.Equal(data.Length, reported[reported.Count - 1]);
        }

        [Fact]
        public void CancelledCopyFails()
        {
            string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(source, new byte[1024 * 1024]);

            // Returning Cancel from the callback is expected to abort the copy and surface as an
            // IOException.
            Assert.Throws<IOException>(() => FileRoutines.CopyFile(new FileInfo(source), new FileInfo(source + ".copy"), CopyFileOptions.None,
                delegate(FileInfo s, FileInfo d, object state, long total, long done) { return CopyFileCallbackAction.Cancel; }));
        }
    }
}
