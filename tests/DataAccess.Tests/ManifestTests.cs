/*
 * Tests SQLiteManifest through IManifest against a database in a fresh temporary folder. xUnit
 * makes a new instance for each test, so each test gets a new GUID folder and database file. Paths
 * are built under a Files root by P, and file instances by Instance, so expected values can be
 * traced from their day and length. The tests cover storage across a reopen, remote folder and
 * document ids, stored upload URIs, a schema upgrade, batch rollback, and the XML round trip of a
 * deleted instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.Manifest;
using Finisar.SQLite;
using Xunit;

namespace DataAccess.Tests
{
    public class ManifestTests
    {
        /// <summary>
        /// A new GUID in "N" form, 32 hex digits without dashes, for each test instance, so tests
        /// never share a database.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string mRoot;

        public ManifestTests()
        {
            mRoot = Path.Combine(mFolder, "Files");
        }

        private string DbPath { get { return Path.Combine(mFolder, "job-manifest.db3"); } }

        /// <summary>
        /// Joins the parts under mRoot in order; with no parts it returns mRoot itself.
        /// </summary>
        private string P(params string[] parts)
        {
            string path = mRoot;
            foreach (string part in parts) path = Path.Combine(path, part);
            return path;
        }

        private static FileInstance Instance(string path, int day, long length)
        {
            // The day sets both timestamps and the checksum text: day 2 gives "sum2" and 10:00 UTC
            // on day 2 of the fixed month.
            DateTime modified = new DateTime(2011, 3, day, 10, 0, 0, DateTimeKind.Utc);
            return new FileInstance(path, "sum" + day, FileAttributes.Archive, modified, modified, length, 0);
        }

        [Fact]
        public void RecordsFindsUpdatesAndRemovesFilesAndFoldersAcrossAReopen()
        {
            // The first block writes and then disposes, so the second block reads only what was
            // stored.
            using (SQLiteManifest owner = new SQLiteManifest(DbPath))
            {
                IManifest manifest = owner;
                manifest.AddDirectory(P("Docs", "Old"));
                manifest.AddFileInstance(P("Docs"), Instance(P("Docs", "Plan.txt"), 1, 10));
                // A second instance of the same file, later and longer; the file now has instances
                // of length 10 and 20.
                manifest.AddFileInstance(P("Docs"), Instance(P("Docs", "Plan.txt"), 2, 20));
                manifest.SetProperty("LastSync", "42");
            }

            using (SQLiteManifest owner = new SQLiteManifest(DbPath))
            {
                IManifest manifest = owner;
                Assert.Equal("42", manifest.GetProperty("LastSync"));
                Assert.True(manifest.DirectoryExists(P("Docs", "Old")));
                // Lookups ignore case: a differently cased path finds the file, and
                // GetFullPathForFile returns the stored casing.
                Assert.True(manifest.FileExists(P("docs", "plan.TXT")));
                Assert.Equal(P("Docs", "Plan.txt"), manifest.GetFullPathForFile(P("docs", "plan.txt")));
                // Docs was never added itself, yet it reads as a folder because of the file and
                // subfolder under it.
                Assert.Equal(ItemTypes.Folder, manifest.GetItemType(P("Docs")));
                Assert.Equal(new[] { P("Docs", "Old") }, manifest.EnumDirectoriesForDirectory(P("Docs")));
                Assert.Equal(new[] { P("Docs", "Plan.txt") }, manifest.EnumFilesForDirectory(P("Docs")));

                FileInstance latest = manifest.GetLatestInstance(P("Docs", "Plan.txt"));
                // The latest instance is the day-2 one, of length 20.
                Assert.Equal(20, latest.Length);
                Assert.True(manifest.InstanceExists(P("Docs", "Plan.txt"), new DateTime(2011, 3, 1, 10, 0, 0, DateTimeKind.Utc)));
                // 30 is 10 + 20, both instances under Docs; from the root with true, only the
                // latest instance's 20 is counted.
                Assert.Equal(30, manifest.CalculateTotalFileSize(P("Docs"), false));
                Assert.Equal(20, manifest.CalculateTotalFileSize(mRoot, true));

                manifest.MarkInstancePurgeable(latest, true);
                // After the latest is marked purgeable, the call with false returns a single
                // instance and the purgeable list holds one; the call with true below still
                // returns both.
                Assert.Single(manifest.EnumInstancesForFile(P("Docs", "Plan.txt"), false));
                Assert.Single(manifest.EnumPurgeableInstances(P("Docs", "Plan.txt")));

                // Renaming a directory carries its subfolders along with it.
                manifest.RenameDirectory(P("Docs"), P("Papers"));
                Assert.False(manifest.DirectoryExists(P("Docs")));
                Assert.True(manifest.DirectoryExists(P("Papers", "Old")));
                // Moving and renaming the file keeps both of its instances, as the count of 2
                // shows.
                manifest.RenameFile(P("Papers", "Plan.txt"), P("Papers", "Old", "Plan2.txt"));
                Assert.Equal(2, manifest.EnumInstancesForFile(P("Papers", "Old", "Plan2.txt"), true).Length);

                // A file marked deleted no longer exists, is listed among the deleted files, and
                // is not counted.
                manifest.MarkFileDeleted(P("Papers", "Old", "Plan2.txt"), true);
                Assert.False(manifest.FileExists(P("Papers", "Old", "Plan2.txt")));
                Assert.Equal(new[] { P("Papers", "Old", "Plan2.txt") }, manifest.EnumAllDeletedFiles());
                Assert.Equal(0, manifest.CalculateFileCount(P("Papers")));

                // Removing the top folder removes everything under it, instances included.
                manifest.RemoveDirectory(P("Papers"));
                Assert.Equal(ItemTypes.None, manifest.GetItemType(P("Papers", "Old", "Plan2.txt")));
                Assert.Equal(0, manifest.GetInstanceCount());
            }
        }

        [Fact]
        public void RemoteFoldersAndDocumentsAreKeptByTheirIds()
        {
            using (SQLiteManifest owner = new SQLiteManifest(DbPath))
            {
                IManifest manifest = owner;
                // Two records for the same folder id with different parents merge into one folder
                // whose parent ids are root and folder:9, in that order.
                manifest.AddGDirectory(P("Shared"), "Shared", "/Shared", "root", "folder:1", "Alex", "alex.doe@mail.example", false);
                manifest.AddGDirectory(P("Shared"), "Shared", "/Other/Shared", "folder:9", "folder:1", "Alex", "alex.doe@mail.example", true);
                GDocsFolder folder = manifest.GetGDocFolderForDocId("folder:1");
                Assert.Equal(new[] { "root", "folder:9" }, folder.GDocParentFolderIDs.ToArray());
                Assert.Single(manifest.GetAllGDocFolders());

                GDocFileInstance doc = new GDocFileInstance(-1, "Notes.doc", "document:7", "doc:7", "folder:1", "etag1",
                    new DateTime(2011, 4, 1, 0, 0, 0, DateTimeKind.Utc), 5, "<meta/>", "Alex", "alex.doe@mail.example", false);
                // GetFileGoogleDocID must return the fourth constructor argument, doc:7, not
                // document:7.
                manifest.AddFileInstance(P("Shared", "Notes.doc"), doc);
                Assert.Equal("doc:7", manifest.GetFileGoogleDocID(P("Shared", "Notes.doc")));
                Assert.Equal(new[] { P("Shared", "Notes.doc") }, manifest.GetFilePathesByGDocID("doc:7"));

                doc.ETag = "etag2";
                // Updating by path changes the ETag that is read back by document id.
                manifest.UpdateGDocInstance(P("Shared", "Notes.doc"), doc);
                Assert.Equal("etag2", manifest.GetGDocFileInstanceForDocId("doc:7").ETag);

                List<FileInfoInManifest> files = new List<FileInfoInManifest>();
                List<FolderInfoInManifest> folders = new List<FolderInfoInManifest>();
                Assert.True(manifest.GetAllFilesAndFolders(ref files, ref folders));
                Assert.Equal("etag2", files[0].GDocETag);
                Assert.Equal(2, folders.Count);

                // The parent list is changed on the object read earlier and then written back, so
                // only folder:9 remains.
                folder.GDocParentFolderIDs.Remove("root");
                manifest.UpdateGDocFolder(folder);
                Assert.Equal(new[] { "folder:9" }, manifest.GetGDocFolderByPath(P("Shared")).GDocParentFolderIDs.ToArray());
                manifest.DeleteGDirectory("folder:1");
                // After DeleteGDirectory by id, the folder is no longer found by its path.
                Assert.Null(manifest.GetGDocFolderIdByName(P("Shared")));
            }
        }

        [Fact]
        public void AnUploadUriIsOnlyReusedForTheFileStateItWasMadeFor()
        {
            using (SQLiteManifest owner = new SQLiteManifest(DbPath))
            {
                IManifest manifest = owner;
                string file = P("Big.iso");
                // A stored URI is keyed by the path, the flag and the number: changing either the
                // number (101) or the flag (false) finds nothing.
                manifest.AddOrUpdateUploadUriPath(file, true, 100, "http://127.0.0.1/upload/1");
                Assert.Equal("http://127.0.0.1/upload/1", manifest.GetUploadUriPath(file, true, 100));
                Assert.Null(manifest.GetUploadUriPath(file, true, 101));
                Assert.Null(manifest.GetUploadUriPath(file, false, 100));

                manifest.AddOrUpdateUploadUriPath(file, false, 101, "http://127.0.0.1/upload/2");
                Assert.Equal("http://127.0.0.1/upload/2", manifest.GetUploadUriPath(file, false, 101));
                // Removal goes by the path alone.
                manifest.RemoveUploadUriPath(file);
                Assert.Null(manifest.GetUploadUriPath(file, false, 101));
            }
        }

        [Fact]
        public void AnOlderManifestIsUpgradedWhenOpened()
        {
            // Creating and disposing once builds the current schema; dropping metadata then leaves
            // a database without that table.
            new SQLiteManifest(DbPath).Dispose();
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = "Data Source=" + DbPath + ";Version=3";
                conn.Open();
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "DROP TABLE metadata";
                    cmd.ExecuteNonQuery();
                }
            }

            using (SQLiteManifest owner = new SQLiteManifest(DbPath))
            {
                ((IManifest)owner).UpdateFileMetadata(P("a.txt"), 7, "alex");
                ((IManifest)owner).UpdateFileMetadata(P("a.txt"), 8, "sam");
                // The reopened manifest must have restored the table, so the later update, 8, is
                // returned.
                Assert.Equal(8, ((IManifest)owner).GetLastMetadataUpdate(P("a.txt")));
            }
        }

        [Fact]
        public void AFailingBatchLeavesNothingBehind()
        {
            using (SQLiteManifest owner = new SQLiteManifest(DbPath))
            {
                Dictionary<string, string> scripts = new Dictionary<string, string>();
                scripts["1"] = "INSERT INTO properties (name, value) VALUES ('a', '1')";
                scripts["2"] = "INSERT INTO no_such_table VALUES (1)";
                // The second script names a table that does not exist, so the batch throws.
                Assert.ThrowsAny<Exception>(() => ((IManifest)owner).PerformBatchOperations(scripts));
                // The first insert must have been rolled back with it.
                Assert.Null(((IManifest)owner).GetProperty("a"));
            }
        }

        [Fact]
        public void ADeletedInstanceIsStillDeletedWhenReadBackFromItsXml()
        {
            FileInstance deleted = Instance(P("Docs", "Gone.txt"), 4, 40);
            deleted.Deleted = true;
            MemoryStream xml = new MemoryStream();
            using (System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(xml))
            {
                // ToXml writes inside an element that the caller opens; the constructor that takes
                // a stream reads that element back.
                w.WriteStartElement("file");
                deleted.ToXml(w);
                w.WriteEndElement();
            }
            xml.Position = 0;

            FileInstance read = new FileInstance(xml);
            Assert.Equal(P("Docs", "Gone.txt"), read.Name);
            // The Deleted flag survives the round trip.
            Assert.True(read.Deleted);
        }
    }
}
