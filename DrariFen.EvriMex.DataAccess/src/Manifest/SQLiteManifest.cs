/*
 * Keeps a sync client's record of local files and remote documents in a SQLite file and answers
 * queries over it. Every public operation goes through four private helpers that build a command
 * from name/value pairs and run it under one lock, so callers never touch the connection. Path
 * helpers turn caller paths into dirs and files rows, create missing parent directories on demand
 * and rebuild display paths in their stored case. Remote folders are kept as one row per parent,
 * and gdoc_folder_map ties remote file instances to those rows; MapToFolder rebuilds that link
 * whenever an instance's remote parent is written. After Close or Dispose the helpers refuse
 * further calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Finisar.SQLite;
using DrariFen.Utility;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.EvriMex.Manifest
{
    /// <summary>
    /// The local manifest of one provider instance: a SQLite file in SQLiteDelegate's schema that
    /// maps local directories, files and their instances to remote documents and folders.
    /// A new file is created with CreateTables; an existing one is opened and upgraded.
    /// Directory rows hold the full directory path (lower_name is its case-folded key with '/'
    /// separators), file rows hold the file name under their directory's id. Dates are stored as
    /// UTC ticks, and the char(1) flags deleted and purgeable as 'Y' or 'N'.
    /// Calls are serialised on one connection, so the manifest can be shared between threads.
    /// </summary>
    public class SQLiteManifest : IManifest, IDisposable
    {
        #region Member

        /// <summary>
        /// Values of the char(1) deleted and purgeable flags. Y() treats only the exact "Y" as
        /// true, so NULL and "N" both read as false.
        /// </summary>
        private const string YES = "Y";
        private const string NO = "N";

        /// <summary>
        /// Guards mConn. The helpers, CreateAndPopulateSelectedFilesTable, PerformBatchOperations
        /// and Close all lock it. Monitor locks are re-entrant, so a locked helper may call another
        /// on the same thread.
        /// </summary>
        private readonly object mSyncRoot = new object();
        /// <summary>
        /// Does the schema work (connect, create and upgrade tables) and adds each command
        /// parameter.
        /// </summary>
        private readonly SQLiteDelegate mDelegate;
        /// <summary>
        /// Holds the normalised name, which the constructor uses for the folder and File.Exists
        /// checks.
        /// </summary>
        private readonly String mDBName;
        /// <summary>
        /// Null once Close has run; Command then throws ObjectDisposedException.
        /// </summary>
        private SQLiteConnection mConn;

        #endregion
        #region Ctor

        public SQLiteManifest(String dbName)
        {
            // Normalising lets Path.GetDirectoryName and File.Exists read a path written with
            // backslashes on any platform.
            mDBName = dbName.Replace('\\', Path.DirectorySeparatorChar);
            string folder = Path.GetDirectoryName(mDBName);
            // The folder is created before connecting so that a new database file can be made
            // inside it. A bare file name has no folder and skips this step.
            if (!String.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            mDelegate = new SQLiteDelegate(dbName);
            // A missing file gets the whole schema; an existing one only the upgrades.
            mConn = (SQLiteConnection)mDelegate.Connect(mDelegate.GetConnectionString(), !File.Exists(mDBName));
        }

        public String DBName { get { return mDBName; } }

        public void Close()
        {
            // A second call finds mConn already null and does nothing.
            lock (mSyncRoot)
            {
                if (mConn != null)
                {
                    mConn.Close();
                    mConn.Dispose();
                    mConn = null;
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        #endregion Ctor
        #region SQL helpers

        private SQLiteCommand Command(String sql, object[] args)
        {
            // args holds alternating name and value entries. An odd trailing name without a value
            // is skipped by the i + 1 < Length test. A null value is sent as DBNull.Value and so
            // stored as SQL NULL; for example ("@id", 5, "@key", null) gives @id = 5 and @key =
            // NULL. This method takes no lock itself; each caller holds mSyncRoot before calling
            // it.
            if (mConn == null)
                throw new ObjectDisposedException("SQLiteManifest");
            SQLiteCommand cmd = mConn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                mDelegate.AddParameter(cmd.Parameters, (string)args[i], args[i + 1] ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>Runs a statement; args are name, value pairs such as "@id", 5.</summary>
        private int Execute(String sql, params object[] args)
        {
            // Returns the affected row count, which UpdateFileMetadata uses to fall back to an
            // insert when no row matched.
            lock (mSyncRoot)
            {
                using (SQLiteCommand cmd = Command(sql, args))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        private long Insert(String sql, params object[] args)
        {
            // The rowid is read in the same command and under the same lock as the insert, so no
            // other insert through this manifest can come between and change last_insert_rowid.
            // Callers store the returned id as the row's key (InstanceID, Id).
            lock (mSyncRoot)
            {
                using (SQLiteCommand cmd = Command(sql + "; SELECT last_insert_rowid()", args))
                {
                    return Convert.ToInt64(cmd.ExecuteScalar());
                }
            }
        }

        private object Scalar(String sql, params object[] args)
        {
            // Returns the first column of the first row. Both "no row" and a NULL value come back
            // as null, which L() turns into 0; for example SUM over no rows gives NULL, so
            // GetTotalInstanceSize yields 0.
            lock (mSyncRoot)
            {
                using (SQLiteCommand cmd = Command(sql, args))
                {
                    object o = cmd.ExecuteScalar();
                    return o == DBNull.Value ? null : o;
                }
            }
        }

        private List<object[]> Rows(String sql, params object[] args)
        {
            List<object[]> rows = new List<object[]>();
            // All rows are read into memory, and the reader is closed before the lock is released.
            // This lets callers run further queries while looping over the result, as
            // RemoveDirectoryRows and Revisions do. Each row is an object[] in select-list order,
            // with DBNull left for L, S and Y to map.
            lock (mSyncRoot)
            {
                using (SQLiteCommand cmd = Command(sql, args))
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        private static long L(object o)
        {
            // NULL maps to 0; callers rely on this for missing sums, counts and tick values.
            return (o == null || o == DBNull.Value) ? 0 : Convert.ToInt64(o);
        }

        private static string S(object o)
        {
            return (o == null || o == DBNull.Value) ? null : Convert.ToString(o);
        }

        private static bool Y(object o)
        {
            return S(o) == YES;
        }

        private static long Ticks(DateTime utc)
        {
            // The value's Kind is neither checked nor converted, so callers pass times that are
            // already UTC. Equality lookups such as GetInstanceByLastMod compare these ticks
            // exactly.
            return utc.Ticks;
        }

        private static DateTime Utc(object ticks)
        {
            // A stored 0 or NULL becomes DateTime.MinValue with Kind Utc.
            return new DateTime(L(ticks), DateTimeKind.Utc);
        }

        #endregion
        #region Paths

        /// <summary>
        /// Case-folded lookup key of a path: '/' separators, no trailing separator.
        /// </summary>
        private static string Key(string path)
        {
            // Example: "C:\Data\Sub\" becomes "c:/data/sub". A path made only of separators, such
            // as "\" or "//", trims to nothing and is kept as "/"; null or "" gives "".
            string key = (path ?? String.Empty).Replace('\\', '/');
            string trimmed = key.TrimEnd('/');
            return (trimmed.Length == 0 && key.Length > 0 ? "/" : trimmed).ToLowerInvariant();
        }

        private static string TrimPath(string path)
        {
            // Trailing separators are dropped, but the original separators and case are kept:
            // "C:\Data\" gives "C:\Data". A path of separators only keeps its first character, so
            // "/" stays "/" and the root is not lost; null gives "".
            string trimmed = (path ?? String.Empty).TrimEnd('\\', '/');
            return trimmed.Length == 0 && !String.IsNullOrEmpty(path) ? path.Substring(0, 1) : trimmed;
        }

        /// <summary>Splits a path into its directory and last name.</summary>
        private static void Split(string path, out string dir, out string name)
        {
            // Either separator is accepted, whichever comes last. Examples: "C:\Data\a.txt" gives
            // "C:\Data" and "a.txt"; "/etc" gives "/" and "etc" (the i == 0 case keeps the root);
            // "a.txt" gives "" and "a.txt". "/" itself gives dir "/" and name "", which EnsureDir
            // and UpdateDirName detect with parent == path.
            path = TrimPath(path);
            int i = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
            dir = i < 0 ? String.Empty : (i == 0 ? path.Substring(0, 1) : path.Substring(0, i));
            name = path.Substring(i + 1);
        }

        private static string Join(string dir, string name)
        {
            // The separator follows the one already in dir, with '/' winning over '\', and falls
            // back to the platform's. Examples: ("C:\Data", "a.txt") gives "C:\Data\a.txt"; ("/",
            // "a") gives "/a" without doubling; an empty dir returns the name alone.
            char sep = dir.IndexOf('/') >= 0 ? '/' : (dir.IndexOf('\\') >= 0 ? '\\' : Path.DirectorySeparatorChar);
            if (dir.Length == 0)
                return name;
            return dir[dir.Length - 1] == sep ? dir + name : dir + sep + name;
        }

        private long FindDir(string dirPath)
        {
            // The lookup uses the case-folded key, so "C:\DATA" finds the row stored as "C:\Data".
            // If several rows share a key, the lowest id wins. The result is -1 when the directory
            // is absent, and many callers pass that -1 straight into later queries.
            object id = Scalar("SELECT id FROM dirs WHERE lower_name = @key ORDER BY id LIMIT 1", "@key", Key(dirPath));
            return id == null ? -1 : L(id);
        }

        private string DirPath(long dirId)
        {
            // Returns the stored full path in its original case, or null for an unknown id such as
            // -1.
            return S(Scalar("SELECT name FROM dirs WHERE id = @id", "@id", dirId));
        }

        /// <summary>Returns the directory's id, adding it and every missing parent.</summary>
        private long EnsureDir(string dirPath)
        {
            // Walks up through Split until it reaches a stored directory or a root, then inserts
            // on the way back down, so parents get lower ids than the children created with them.
            // Example: with nothing stored, "C:\a\b" inserts "C:", then "C:\a", then "C:\a\b". New
            // rows start with deleted = 'N'.
            dirPath = TrimPath(dirPath);
            long id = FindDir(dirPath);
            if (id >= 0)
                return id;
            string parent, name;
            Split(dirPath, out parent, out name);
            // A root gets parent_id 0, which is where GetAllSubFolders(0, ...) starts. That covers
            // a path with no parent part ("C:") and one that splits to itself ("/"), where the
            // parent == dirPath test stops the recursion.
            long parentId = (parent.Length == 0 || parent == dirPath) ? 0 : EnsureDir(parent);
            return Insert("INSERT INTO dirs (name, lower_name, parent_id, deleted) VALUES (@name, @key, @parent, @deleted)",
                "@name", dirPath, "@key", Key(dirPath), "@parent", parentId, "@deleted", NO);
        }

        private long FindFile(string filePath)
        {
            // A file is keyed by its directory's id plus its lower-cased name, so both parts match
            // regardless of case. The result is -1 when the directory or the file is missing.
            string dir, name;
            Split(filePath, out dir, out name);
            long dirId = FindDir(dir);
            if (dirId < 0)
                return -1;
            object id = Scalar("SELECT id FROM files WHERE parent_id = @dir AND lower_name = @key ORDER BY id LIMIT 1",
                "@dir", dirId, "@key", name.ToLowerInvariant());
            return id == null ? -1 : L(id);
        }

        private long EnsureFile(string filePath)
        {
            // When the file is absent, its directory chain is created first: EnsureDir runs while
            // the insert's arguments are built. The new file row starts live, with deleted_date 0.
            long id = FindFile(filePath);
            if (id >= 0)
                return id;
            string dir, name;
            Split(filePath, out dir, out name);
            return Insert("INSERT INTO files (name, lower_name, parent_id, deleted, deleted_date) VALUES (@name, @key, @dir, @deleted, 0)",
                "@name", name, "@key", name.ToLowerInvariant(), "@dir", EnsureDir(dir), "@deleted", NO);
        }

        /// <summary>Rows of dirs at or under a directory: id, name, deleted.</summary>
        private List<object[]> DirTree(string dirPath)
        {
            // The prefix ends in "/" so that "c:/data" matches "c:/data/sub" but not
            // "c:/database". For the root key "/", the prefix is "/" itself and matches every key
            // that begins with it. substr is 1-based, so substr(lower_name, 1, len) compares the
            // first len characters.
            string key = Key(dirPath);
            string prefix = key == "/" ? key : key + "/";
            return Rows("SELECT id, name, deleted FROM dirs WHERE lower_name = @key OR substr(lower_name, 1, @len) = @prefix",
                "@key", key, "@len", prefix.Length, "@prefix", prefix);
        }

        private string FilePathOf(object[] fileRow, int nameCol, int parentCol)
        {
            // When the parent directory row is gone, DirPath gives null and the result is the bare
            // file name.
            return Join(DirPath(L(fileRow[parentCol])) ?? String.Empty, S(fileRow[nameCol]));
        }

        #endregion
        #region Basic Interfaces

        public void Clear()
        {
            // Empties every listed table but keeps the tables themselves. Properties are included,
            // so values from SetProperty are lost too.
            foreach (string table in new string[] { "properties", "file_instances", "gdoc_file_instances", "gdoc_folders",
                "gdoc_folder_map", "files", "selected_files", "dirs", "metadata", "revisioned_files", "trashed_files", "upload_file_link" })
            {
                Execute("DELETE FROM [" + table + "]");
            }
        }

        /// <summary>
        /// Every call writes through to the file as it is made, so there is nothing left to write.
        /// </summary>
        public void Save()
        {
        }

        public long AddDirectory(string path)
        {
            // An existing directory is reused, and the update below clears any deleted mark, so
            // adding a directory marked deleted makes it live again. Parents created on the way
            // start live.
            long id = EnsureDir(path);
            Execute("UPDATE dirs SET deleted = @deleted WHERE id = @id", "@deleted", NO, "@id", id);
            return id;
        }

        public long AddFileInstance(string dirPath, FileInstance instance)
        {
            string dir, name;
            // Only the last segment of instance.Name is used, and the file is placed under dirPath
            // whatever directory instance.Name names. Every call inserts a new instance row, even
            // for a modification time already recorded. New instances start as not purgeable, and
            // the generated id is written back to instance.InstanceID.
            Split(instance.Name, out dir, out name);
            long fileId = EnsureFile(Join(TrimPath(dirPath), name));
            long id = Insert("INSERT INTO file_instances (file_id, created_date, modified_date, attributes, checksum, length, purgeable) " +
                "VALUES (@file, @created, @modified, @attributes, @checksum, @length, @purgeable)",
                "@file", fileId, "@created", Ticks(instance.CreationTimeUtc), "@modified", Ticks(instance.LastWriteTimeUtc),
                "@attributes", (int)instance.Attributes, "@checksum", instance.Checksum, "@length", instance.Length, "@purgeable", NO);
            instance.InstanceID = id;
            return id;
        }

        public long AddFileInstance(string filePath, GDocFileInstance instance)
        {
            // Null strings are stored as "", except GDocId, ETag and MetaData, which go in as NULL
            // when null. After the insert the folder link is built, and the new row id and file id
            // are written back into instance.
            long fileId = EnsureFile(filePath);
            long id = Insert("INSERT INTO gdoc_file_instances (name, resource_id, file_id, gparent_folder_id, gdocid, etag, remote_update, length, owner_name, owner_email, metadata) " +
                "VALUES (@name, @resource, @file, @parent, @gdocid, @etag, @remote, @length, @ownerName, @ownerEmail, @metadata)",
                "@name", instance.Name ?? String.Empty, "@resource", instance.ResourceID ?? String.Empty, "@file", fileId,
                "@parent", instance.GoogleDocsFolderID ?? String.Empty, "@gdocid", instance.GDocId, "@etag", instance.ETag,
                "@remote", Ticks(instance.RemoteLastWriteTimeUtc), "@length", instance.Length,
                "@ownerName", instance.OwnerName ?? String.Empty, "@ownerEmail", instance.OwnerEmail ?? String.Empty, "@metadata", instance.MetaData);
            MapToFolder(id, instance.GoogleDocsFolderID);
            instance.Id = id;
            instance.FileId = fileId;
            return id;
        }

        /// <summary>Links a remote file instance to the folder rows of its remote parent.</summary>
        private void MapToFolder(long gfiId, string gParentFolderId)
        {
            // Old links are removed first so the instance points only at its current parent. The
            // insert adds one map row for each gdoc_folders row with that remote id, so a folder
            // known under several parents gives several links. An unknown or empty folder id
            // leaves the instance unlinked.
            Execute("DELETE FROM gdoc_folder_map WHERE gfi_id = @gfi", "@gfi", gfiId);
            Execute("INSERT INTO gdoc_folder_map (gfi_id, gf_id) SELECT @gfi, id FROM gdoc_folders WHERE gfolder_id = @folder",
                "@gfi", gfiId, "@folder", gParentFolderId ?? String.Empty);
        }

        public void UpdateFileMetadata(string filePath, long updateDate, string uploader)
        {
            // Works as an upsert keyed by the exact file string: the update runs first, and a new
            // row is inserted only when it touched no row. No case folding or separator handling
            // applies to this key.
            if (Execute("UPDATE metadata SET metadata_update_time = @time, uploader = @uploader WHERE file = @file",
                    "@time", updateDate, "@uploader", uploader ?? String.Empty, "@file", filePath) == 0)
            {
                Execute("INSERT INTO metadata (file, metadata_update_time, uploader) VALUES (@file, @time, @uploader)",
                    "@file", filePath, "@time", updateDate, "@uploader", uploader ?? String.Empty);
            }
        }

        public long AddSelectedFile(string filePath)
        {
            // Duplicates are found by case-folded key, so "C:\A.txt" and "c:/a.txt" count as one.
            // The first spelling stays stored, and its id is returned.
            object id = Scalar("SELECT id FROM selected_files WHERE lower_name = @key", "@key", Key(filePath));
            if (id != null)
                return L(id);
            return Insert("INSERT INTO selected_files (name, lower_name) VALUES (@name, @key)", "@name", filePath, "@key", Key(filePath));
        }

        public ArrayList GetSelectedFiles()
        {
            ArrayList files = new ArrayList();
            // Lists the paths in insertion order, each spelled as stored.
            foreach (object[] row in Rows("SELECT name FROM selected_files ORDER BY id"))
            {
                files.Add(S(row[0]));
            }
            return files;
        }

        public bool DirectoryExists(string dirPath)
        {
            // A NULL deleted flag counts as live, like 'N'. DirectoryDeleted is not the exact
            // opposite: an unknown path is neither existing nor deleted.
            return Scalar("SELECT id FROM dirs WHERE lower_name = @key AND (deleted IS NULL OR deleted <> @yes)", "@key", Key(dirPath), "@yes", YES) != null;
        }

        public bool DirectoryDeleted(string dirPath)
        {
            return Scalar("SELECT id FROM dirs WHERE lower_name = @key AND deleted = @yes", "@key", Key(dirPath), "@yes", YES) != null;
        }

        public bool SelectedFileExists(string filePath)
        {
            return Scalar("SELECT id FROM selected_files WHERE lower_name = @key", "@key", Key(filePath)) != null;
        }

        public bool FileExists(string filePath)
        {
            long id = FindFile(filePath);
            // Returns true only when the row exists and its flag is not 'Y'.
            return id >= 0 && !Y(Scalar("SELECT deleted FROM files WHERE id = @id", "@id", id));
        }

        public bool InstanceExists(string fileName)
        {
            // An unknown file is queried with file_id -1.
            return Scalar("SELECT id FROM file_instances WHERE file_id = @file LIMIT 1", "@file", FindFile(fileName)) != null;
        }

        public bool InstanceExists(string filePath, string lastModifiedUtc)
        {
            // The string goes through DateTime.Parse with the current culture. Text without an
            // offset is taken as local time before it is turned into UTC, and the result must then
            // match a stored modified tick exactly.
            return InstanceExists(filePath, DateTime.Parse(lastModifiedUtc).ToUniversalTime());
        }

        public bool InstanceExists(string filePath, DateTime lastModifiedUtc)
        {
            return GetInstanceByLastMod(filePath, lastModifiedUtc) != null;
        }

        public long GetFileModifiedDate(string fileName)
        {
            // Returns the newest modification as UTC ticks over all instances, purgeable ones
            // included, or 0 when the file or its instances are missing.
            return L(Scalar("SELECT MAX(modified_date) FROM file_instances WHERE file_id = @file", "@file", FindFile(fileName)));
        }

        public long GetLastMetadataUpdate(string fileName)
        {
            // When several rows exist for the exact file string, the highest id wins; the result
            // is 0 when there is none.
            return L(Scalar("SELECT metadata_update_time FROM metadata WHERE file = @file ORDER BY id DESC LIMIT 1", "@file", fileName));
        }

        /// <summary>
        /// Makes sure the selected_files table is there; an empty selection starts out as every file
        /// the manifest holds. Returns the selection.
        /// </summary>
        public ArrayList CreateAndPopulateSelectedFilesTable()
        {
            // The table check and creation use mConn directly rather than through the helpers, so
            // the lock is taken here.
            lock (mSyncRoot)
            {
                if (!mDelegate.DoesTableExist(mConn, "selected_files"))
                {
                    mDelegate.CreateTable(mConn, "selected_files");
                }
            }
            // Filling happens only when the table has no rows, so clearing the whole selection and
            // calling again selects every live file anew. Paths are built from stored names, and
            // AddSelectedFile skips duplicates.
            if (L(Scalar("SELECT COUNT(*) FROM selected_files")) == 0)
            {
                foreach (object[] row in Rows("SELECT name, parent_id FROM files WHERE deleted IS NULL OR deleted <> @yes ORDER BY id", "@yes", YES))
                {
                    AddSelectedFile(FilePathOf(row, 0, 1));
                }
            }
            return GetSelectedFiles();
        }

        /// <summary>
        /// Adds a remote folder as one row per parent; the row for this folder and parent is updated
        /// when it is already there.
        /// </summary>
        public long AddGDirectory(string path, string given_name, string remote_path, string parent_id, string gid,
            string ownerName, string ownerEmail, bool readOnly)
        {
            // One argument list serves both the update and the insert, since the two statements
            // use the same names. Null strings become "", except remote_path, which is stored as
            // NULL. readonly is stored as 1/0 and deleted as 'N', so this call also clears a
            // deleted mark.
            object[] args = new object[] { "@name", path ?? String.Empty, "@given", given_name ?? String.Empty, "@remote", remote_path,
                "@parent", parent_id ?? String.Empty, "@gid", gid ?? String.Empty, "@ownerName", ownerName ?? String.Empty,
                "@ownerEmail", ownerEmail ?? String.Empty, "@readonly", readOnly ? 1 : 0, "@deleted", NO };
            // A row is identified by the pair of remote folder id and remote parent id, so the
            // same folder under a second parent gets its own row.
            object id = Scalar("SELECT id FROM gdoc_folders WHERE gfolder_id = @gid AND gparent_folder_id = @parent", "@gid", gid ?? String.Empty, "@parent", parent_id ?? String.Empty);
            if (id != null)
            {
                Execute("UPDATE gdoc_folders SET name = @name, given_name = @given, remote_path = @remote, owner_name = @ownerName, " +
                    "owner_email = @ownerEmail, readonly = @readonly, deleted = @deleted WHERE gfolder_id = @gid AND gparent_folder_id = @parent", args);
                return L(id);
            }
            return Insert("INSERT INTO gdoc_folders (name, given_name, remote_path, gparent_folder_id, gfolder_id, owner_name, owner_email, readonly, deleted) " +
                "VALUES (@name, @given, @remote, @parent, @gid, @ownerName, @ownerEmail, @readonly, @deleted)", args);
        }

        public void DeleteGDirectory(string gDocId)
        {
            // Links go first, while the subquery can still find the folder rows. Then every row of
            // that remote id, across all parents, is removed.
            Execute("DELETE FROM gdoc_folder_map WHERE gf_id IN (SELECT id FROM gdoc_folders WHERE gfolder_id = @gid)", "@gid", gDocId);
            Execute("DELETE FROM gdoc_folders WHERE gfolder_id = @gid", "@gid", gDocId);
        }

        #endregion
        #region Enum files and directories

        private const string NOT_DELETED = " AND (deleted IS NULL OR deleted <> @yes)";

        public string[] EnumDirectoriesForDirectory(string dirPath)
        {
            List<string> dirs = new List<string>();
            // Returns the stored full paths of the live direct children, since dirs.name holds the
            // whole path. An unknown directory gives parent -1 and an empty array.
            foreach (object[] row in Rows("SELECT name FROM dirs WHERE parent_id = @dir" + NOT_DELETED + " ORDER BY lower_name", "@dir", FindDir(dirPath), "@yes", YES))
            {
                dirs.Add(S(row[0]));
            }
            return dirs.ToArray();
        }

        public string[] EnumFilesForDirectory(string dirPath)
        {
            List<string> files = new List<string>();
            // The prefix is the stored path in its original case when the directory is known,
            // otherwise the trimmed argument; file names are joined onto it.
            string dir = DirPath(FindDir(dirPath)) ?? TrimPath(dirPath);
            foreach (object[] row in Rows("SELECT name FROM files WHERE parent_id = @dir" + NOT_DELETED + " ORDER BY lower_name", "@dir", FindDir(dirPath), "@yes", YES))
            {
                files.Add(Join(dir, S(row[0])));
            }
            return files.ToArray();
        }

        private List<object[]> FilesWithExtension(string fileExt, bool liveOnly)
        {
            // The pattern is normalised first: "*.TXT" and "txt" both become ".txt", and null
            // becomes ".". A negative substr start takes the last len characters, so ".txt"
            // (length 4) matches "notes.txt" but not "notes.txt.bak". Matching is case-insensitive
            // through lower_name, and deleted rows are kept when liveOnly is false.
            string ext = (fileExt ?? String.Empty).TrimStart('*').ToLowerInvariant();
            if (!ext.StartsWith("."))
                ext = "." + ext;
            return Rows("SELECT id, parent_id, name, deleted FROM files WHERE substr(lower_name, -@len) = @ext" + (liveOnly ? NOT_DELETED : "") + " ORDER BY id",
                "@len", ext.Length, "@ext", ext, "@yes", YES);
        }

        public string[] EnumAllFilesWithFileExtension(string fileExt)
        {
            List<string> files = new List<string>();
            foreach (object[] row in FilesWithExtension(fileExt, true))
            {
                files.Add(FilePathOf(row, 2, 1));
            }
            return files.ToArray();
        }

        private static FSItem[] Items(List<object[]> rows, ItemTypes type)
        {
            // Expects each row as id, parent_id, name, deleted, in that order; every query passed
            // here selects those four columns.
            List<FSItem> items = new List<FSItem>();
            foreach (object[] row in rows)
            {
                FSItem item = new FSItem();
                item.Id = L(row[0]);
                item.ParentId = L(row[1]);
                item.Name = S(row[2]);
                item.Deleted = Y(row[3]);
                item.ItemType = type;
                items.Add(item);
            }
            return items.ToArray();
        }

        /// <summary>The directory's sub-directories, deleted ones flagged; Name is the full path.</summary>
        public FSItem[] EnumDirectoryItemsForDirectory(string dirPath)
        {
            // An unknown directory yields an empty array.
            return Items(Rows("SELECT id, parent_id, name, deleted FROM dirs WHERE parent_id = @dir ORDER BY lower_name", "@dir", FindDir(dirPath)), ItemTypes.Folder);
        }

        /// <summary>The directory's files, deleted ones flagged; Name is the file name.</summary>
        public FSItem[] EnumFileItemsForDirectory(string dirPath)
        {
            return Items(Rows("SELECT id, parent_id, name, deleted FROM files WHERE parent_id = @dir ORDER BY lower_name", "@dir", FindDir(dirPath)), ItemTypes.File);
        }

        public FSItem[] EnumFileItemsWithFileExtension(string fileExt)
        {
            return Items(FilesWithExtension(fileExt, false), ItemTypes.File);
        }

        public FSItem[] EnumDeletedFileItemsForDirectory(long dirId, long dateStart, long dateEnd)
        {
            // Both bounds are inclusive and are compared with the UTC ticks that MarkFileDeleted
            // writes into deleted_date. Results come oldest deletion first. dirId here is a row
            // id, not a path.
            return Items(Rows("SELECT id, parent_id, name, deleted FROM files WHERE parent_id = @dir AND deleted = @yes " +
                "AND deleted_date >= @start AND deleted_date <= @end ORDER BY deleted_date",
                "@dir", dirId, "@yes", YES, "@start", dateStart, "@end", dateEnd), ItemTypes.File);
        }

        private FileInstance[] Instances(string filePath, string where, params object[] args)
        {
            List<FileInstance> instances = new List<FileInstance>();
            // Returns an empty array for an unknown file. where must start with " AND", and its
            // parameters are appended after "@file"; for example Instances(p, " AND id = @id",
            // "@id", 7) runs with "@file", fileId, "@id", 7. Results are newest modification
            // first, with ties broken by the higher id.
            long fileId = FindFile(filePath);
            if (fileId < 0)
                return instances.ToArray();
            bool deleted = Y(Scalar("SELECT deleted FROM files WHERE id = @id", "@id", fileId));
            // The lookup is repeated to get the stored spelling, so every instance names the file
            // as the manifest holds it rather than as the caller wrote it. Each instance also
            // carries the file's deleted flag.
            string path = GetFullPathForFile(filePath);
            object[] all = new object[args.Length + 2];
            all[0] = "@file";
            all[1] = fileId;
            args.CopyTo(all, 2);
            foreach (object[] row in Rows("SELECT id, created_date, modified_date, attributes, checksum, length FROM file_instances " +
                "WHERE file_id = @file" + where + " ORDER BY modified_date DESC, id DESC", all))
            {
                instances.Add(new FileInstance(path, S(row[4]), (FileAttributes)L(row[3]), Utc(row[1]), Utc(row[2]), L(row[5]), L(row[0]), deleted));
            }
            return instances.ToArray();
        }

        /// <summary>The file's instances, newest first.</summary>
        public FileInstance[] EnumInstancesForFile(string filePath, bool includePurgeable)
        {
            // A NULL purgeable flag counts as not purgeable.
            return includePurgeable ? Instances(filePath, "") : Instances(filePath, " AND (purgeable IS NULL OR purgeable <> @yes)", "@yes", YES);
        }

        public FileInstance[] EnumPurgeableInstances(string filePath)
        {
            return Instances(filePath, " AND purgeable = @yes", "@yes", YES);
        }

        public string[] EnumAllDeletedFiles()
        {
            List<string> files = new List<string>();
            // Paths are rebuilt from stored names, in id order.
            foreach (object[] row in Rows("SELECT name, parent_id FROM files WHERE deleted = @yes ORDER BY id", "@yes", YES))
            {
                files.Add(FilePathOf(row, 0, 1));
            }
            return files.ToArray();
        }

        public string[] EnumAllDeletedDirectories()
        {
            List<string> dirs = new List<string>();
            foreach (object[] row in Rows("SELECT name FROM dirs WHERE deleted = @yes ORDER BY id", "@yes", YES))
            {
                dirs.Add(S(row[0]));
            }
            return dirs.ToArray();
        }

        #endregion
        #region delete & remove functions

        /// <summary>Removes a file row with its instances and remote instances.</summary>
        private void RemoveFileById(long fileId)
        {
            // Map rows are removed first because they are found through the remote instances that
            // the next statement deletes. The file row goes last. Rows in selected_files, metadata
            // and revisioned_files are not touched.
            Execute("DELETE FROM gdoc_folder_map WHERE gfi_id IN (SELECT id FROM gdoc_file_instances WHERE file_id = @file)", "@file", fileId);
            Execute("DELETE FROM gdoc_file_instances WHERE file_id = @file", "@file", fileId);
            Execute("DELETE FROM file_instances WHERE file_id = @file", "@file", fileId);
            Execute("DELETE FROM files WHERE id = @file", "@file", fileId);
        }

        private void RemoveDirectoryRows(List<object[]> tree)
        {
            // Each directory's files are removed before its own row. Rows() has already buffered
            // the tree, so these deletes do not disturb the loop.
            foreach (object[] dir in tree)
            {
                foreach (object[] file in Rows("SELECT id FROM files WHERE parent_id = @dir", "@dir", L(dir[0])))
                {
                    RemoveFileById(L(file[0]));
                }
                Execute("DELETE FROM dirs WHERE id = @dir", "@dir", L(dir[0]));
            }
        }

        /// <summary>Removes the directory with everything under it.</summary>
        public void RemoveDirectory(string dirPath)
        {
            // An unknown path gives an empty tree and removes nothing.
            RemoveDirectoryRows(DirTree(dirPath));
        }

        public void RemoveFile(string filePath)
        {
            long fileId = FindFile(filePath);
            if (fileId >= 0)
                RemoveFileById(fileId);
        }

        public void RemoveInstance(string filePath, DateTime lastModifiedUtc)
        {
            // Every instance of the file whose modified tick equals the given time is removed, so
            // duplicates recorded at the same time all go.
            Execute("DELETE FROM file_instances WHERE file_id = @file AND modified_date = @modified",
                "@file", FindFile(filePath), "@modified", Ticks(lastModifiedUtc));
        }

        public bool RemoveSelectedFile(string path)
        {
            // Returns true when at least one row matched the case-folded key.
            return Execute("DELETE FROM selected_files WHERE lower_name = @key", "@key", Key(path)) > 0;
        }

        public void MarkDirectoryDeleted(string dirPath, bool deleted)
        {
            // Only the directory itself is flagged; its sub-directories and files keep their
            // flags. An unknown path changes nothing.
            Execute("UPDATE dirs SET deleted = @deleted WHERE lower_name = @key", "@deleted", deleted ? YES : NO, "@key", Key(dirPath));
        }

        /// <summary>Sets or clears the deleted flag; deleted_date records when it was set.</summary>
        public void MarkFileDeleted(string filePath, bool deleted)
        {
            // Clearing the flag resets deleted_date to 0. An unknown file gives id -1 and changes
            // nothing.
            Execute("UPDATE files SET deleted = @deleted, deleted_date = @date WHERE id = @id",
                "@deleted", deleted ? YES : NO, "@date", deleted ? DateTime.UtcNow.Ticks : 0, "@id", FindFile(filePath));
        }

        public void MarkInstancePurgeable(FileInstance instance, bool purgeable)
        {
            // Matches by instance.InstanceID alone, so the instance must come from this manifest,
            // for example from AddFileInstance or an Enum call.
            Execute("UPDATE file_instances SET purgeable = @purgeable WHERE id = @id", "@purgeable", purgeable ? YES : NO, "@id", instance.InstanceID);
        }

        #endregion
        #region rename & move functions

        /// <summary>Gives the file its new name, moving it to the new path's directory.</summary>
        public void RenameFile(string oldPath, string newPath)
        {
            // An unknown old path is ignored. The target directory chain is created when missing,
            // and only the name, key and parent of the row change; its instances stay attached by
            // id.
            long fileId = FindFile(oldPath);
            if (fileId < 0)
                return;
            string dir, name;
            Split(newPath, out dir, out name);
            Execute("UPDATE files SET name = @name, lower_name = @key, parent_id = @dir WHERE id = @id",
                "@name", name, "@key", name.ToLowerInvariant(), "@dir", EnsureDir(dir), "@id", fileId);
        }

        /// <summary>newName is the file's new path, or a name in the same directory.</summary>
        public void MoveFile(string oldPath, string newName)
        {
            // A bare name with no separator is placed in the old file's directory: ("C:\a\x.txt",
            // "y.txt") becomes "C:\a\y.txt". A name containing any separator is used as the full
            // new path.
            if (newName.IndexOf('\\') < 0 && newName.IndexOf('/') < 0)
            {
                string dir, name;
                Split(oldPath, out dir, out name);
                newName = Join(dir, newName);
            }
            RenameFile(oldPath, newName);
        }

        /// <summary>Renames the directory and every directory under it.</summary>
        public void RenameDirectory(string oldPath, string newPath)
        {
            // The stored spelling of the old path is handed to UpdateDirName, so the lengths it
            // cuts off match the stored names of the children. Unknown paths are ignored.
            long id = FindDir(oldPath);
            if (id >= 0)
                UpdateDirName(id, DirPath(id), newPath);
        }

        #endregion
        #region get file instance functions

        public FileInstance GetInstanceByInstanceId(string filePath, long instanceId)
        {
            // Returns null when the file or instance id is unknown, or when the id belongs to
            // another file.
            FileInstance[] instances = Instances(filePath, " AND id = @id", "@id", instanceId);
            return instances.Length > 0 ? instances[0] : null;
        }

        public FileInstance GetInstanceByLastMod(string filePath, DateTime lastModified)
        {
            // The tick comparison is exact, so a time that differs by a single tick finds nothing.
            FileInstance[] instances = Instances(filePath, " AND modified_date = @modified", "@modified", Ticks(lastModified));
            return instances.Length > 0 ? instances[0] : null;
        }

        public FileInstance GetLatestInstance(string filePath)
        {
            // Purgeable instances are included, unlike EnumInstancesForFile(path, false).
            FileInstance[] instances = Instances(filePath, "");
            return instances.Length > 0 ? instances[0] : null;
        }

        #endregion
        #region misc query functions

        /// <summary>
        /// Selects instances whose file lies in the base directory or any directory under it, using
        /// the same key-and-prefix test as DirTree. Needs the arguments from BaseArgs.
        /// </summary>
        private const string UNDER_BASE = "FROM file_instances fi JOIN files f ON fi.file_id = f.id JOIN dirs d ON f.parent_id = d.id " +
            "WHERE (d.lower_name = @key OR substr(d.lower_name, 1, @len) = @prefix)";

        private object[] BaseArgs(string basePath)
        {
            // Example: "C:\Data" gives key "c:/data", prefix "c:/data/" and length 8. "@yes" is
            // included for the deleted test in CalculateFileCount.
            string key = Key(basePath);
            string prefix = key == "/" ? key : key + "/";
            return new object[] { "@key", key, "@len", prefix.Length, "@prefix", prefix, "@yes", YES };
        }

        /// <summary>Bytes held by the instances of the files under basePath.</summary>
        public long CalculateTotalFileSize(string basePath, bool latestInstanceOnly)
        {
            // With latestInstanceOnly, each file counts only the instance that Instances would
            // list first: newest modified, then highest id. Deleted files and purgeable instances
            // are included. No matching rows gives SUM NULL and so 0.
            string latest = latestInstanceOnly ? " AND fi.id = (SELECT fi2.id FROM file_instances fi2 WHERE fi2.file_id = fi.file_id " +
                "ORDER BY fi2.modified_date DESC, fi2.id DESC LIMIT 1)" : "";
            return L(Scalar("SELECT SUM(fi.length) " + UNDER_BASE + latest, BaseArgs(basePath)));
        }

        /// <summary>Files under basePath that are not marked deleted.</summary>
        public long CalculateFileCount(string basePath)
        {
            // Counts files in the base directory and all directories under it; directories
            // themselves are not counted.
            return L(Scalar("SELECT COUNT(*) FROM files f JOIN dirs d ON f.parent_id = d.id " +
                "WHERE (d.lower_name = @key OR substr(d.lower_name, 1, @len) = @prefix) AND (f.deleted IS NULL OR f.deleted <> @yes)", BaseArgs(basePath)));
        }

        public ItemTypes GetItemType(string pathToItem)
        {
            // Directories are checked first, so a path stored both as a directory and as a file
            // reports Folder. Neither lookup looks at the deleted flag.
            if (FindDir(pathToItem) >= 0)
                return ItemTypes.Folder;
            return FindFile(pathToItem) >= 0 ? ItemTypes.File : ItemTypes.None;
        }

        #endregion
        #region setting/getting persistent variables in manifest file

        public void SetProperty(string propertyName, string propertyValue)
        {
            // INSERT OR REPLACE replaces an earlier value only if the properties table makes name
            // unique. GetProperty returns NULL as null.
            Execute("INSERT OR REPLACE INTO properties (name, value) VALUES (@name, @value)", "@name", propertyName, "@value", propertyValue);
        }

        public string GetProperty(string propertyName)
        {
            return S(Scalar("SELECT value FROM properties WHERE name = @name", "@name", propertyName));
        }

        #endregion
        #region external format query functions

        /// <summary>The file's path as stored (its original case), or null when it is not there.</summary>
        public string GetFullPathForFile(string path)
        {
            long fileId = FindFile(path);
            if (fileId < 0)
                return null;
            // Rows(...)[0] is present because FindFile has just found this id.
            return FilePathOf(Rows("SELECT name, parent_id FROM files WHERE id = @id", "@id", fileId)[0], 0, 1);
        }

        public string GetFullPathForDir(string path)
        {
            // Returns null when the directory is unknown.
            return DirPath(FindDir(path));
        }

        #endregion
        #region GDoc functions

        private List<GDocsFolder> Folders(string where, params object[] args)
        {
            // Rows come in id order and are grouped by remote folder id: the first, oldest row
            // supplies the folder's fields, and every row adds its parent id to
            // GDocParentFolderIDs. Example: rows 5 (parent P1) and 9 (parent P2) for folder F give
            // one GDocsFolder built from row 5, with parents P1 and P2.
            List<GDocsFolder> folders = new List<GDocsFolder>();
            Dictionary<string, GDocsFolder> byId = new Dictionary<string, GDocsFolder>();
            foreach (object[] row in Rows("SELECT id, name, remote_path, gparent_folder_id, gfolder_id, owner_name, owner_email, readonly, deleted " +
                "FROM gdoc_folders" + where + " ORDER BY id", args))
            {
                GDocsFolder folder;
                if (!byId.TryGetValue(S(row[4]), out folder))
                {
                    folder = new GDocsFolder(L(row[0]), S(row[1]), String.Empty, S(row[2]), S(row[4]), new List<string>(),
                        S(row[5]), S(row[6]), Y(row[8]), L(row[7]) != 0);
                    byId[S(row[4])] = folder;
                    folders.Add(folder);
                }
                folder.GDocParentFolderIDs.Add(S(row[3]));
            }
            return folders;
        }

        /// <summary>Every remote folder once, with all its parents.</summary>
        public List<GDocsFolder> GetAllGDocFolders()
        {
            return Folders("");
        }

        public GDocsFolder GetGDocFolderForDocId(string docId)
        {
            List<GDocsFolder> folders = Folders(" WHERE gfolder_id = @gid", "@gid", docId);
            return folders.Count > 0 ? folders[0] : null;
        }

        public GDocsFolder GetGDocFolderByPath(string folderPath)
        {
            // Names are compared as stored, after trailing separators are trimmed. NOCASE folds
            // only ASCII letters and separators are not unified, so "C:/Data" does not find
            // "C:\Data".
            List<GDocsFolder> folders = Folders(" WHERE name = @name COLLATE NOCASE", "@name", TrimPath(folderPath));
            return folders.Count > 0 ? folders[0] : null;
        }

        /// <summary>
        /// Writes the folder's fields to its rows; when it carries a parent list, the rows follow it.
        /// </summary>
        public void UpdateGDocFolder(GDocsFolder folder)
        {
            string dir, givenName;
            // The given name is taken from the last segment of folder.Name. The first update
            // writes the shared fields to every row of the remote folder, whatever parent it has.
            Split(folder.Name, out dir, out givenName);
            Execute("UPDATE gdoc_folders SET name = @name, given_name = @given, remote_path = @remote, owner_name = @ownerName, " +
                "owner_email = @ownerEmail, readonly = @readonly, deleted = @deleted WHERE gfolder_id = @gid",
                "@name", folder.Name ?? String.Empty, "@given", givenName, "@remote", folder.RemotePath, "@ownerName", folder.OwnerName ?? String.Empty,
                "@ownerEmail", folder.OwnerEmail ?? String.Empty, "@readonly", folder.ReadOnly ? 1 : 0, "@deleted", folder.Deleted ? YES : NO,
                "@gid", folder.GDocFolderId);
            if (folder.GDocParentFolderIDs == null)
                return;
            // Rows whose parents are no longer in the list are removed, together with their map
            // rows.
            foreach (object[] row in Rows("SELECT id, gparent_folder_id FROM gdoc_folders WHERE gfolder_id = @gid", "@gid", folder.GDocFolderId))
            {
                if (!folder.GDocParentFolderIDs.Contains(S(row[1])))
                {
                    Execute("DELETE FROM gdoc_folder_map WHERE gf_id = @id", "@id", L(row[0]));
                    Execute("DELETE FROM gdoc_folders WHERE id = @id", "@id", L(row[0]));
                }
            }
            // For each listed parent, AddGDirectory updates the existing row or inserts a new one,
            // and in both cases sets deleted to 'N'.
            foreach (string parent in folder.GDocParentFolderIDs)
            {
                AddGDirectory(folder.Name, givenName, folder.RemotePath, parent, folder.GDocFolderId, folder.OwnerName, folder.OwnerEmail, folder.ReadOnly);
            }
            // The deleted flag is therefore written again here, to restore folder.Deleted on every
            // row.
            Execute("UPDATE gdoc_folders SET deleted = @deleted WHERE gfolder_id = @gid", "@deleted", folder.Deleted ? YES : NO, "@gid", folder.GDocFolderId);
        }

        public long GetDirectoryCount()
        {
            // "1 = 1" gives the leading AND of NOT_DELETED a WHERE clause to join.
            return L(Scalar("SELECT COUNT(*) FROM dirs WHERE 1 = 1" + NOT_DELETED, "@yes", YES));
        }

        public long GetFileCount()
        {
            return L(Scalar("SELECT COUNT(*) FROM files WHERE 1 = 1" + NOT_DELETED, "@yes", YES));
        }

        public long GetInstanceCount()
        {
            // Counts all instances, purgeable ones included.
            return L(Scalar("SELECT COUNT(*) FROM file_instances"));
        }

        public long GetTotalInstanceSize()
        {
            return L(Scalar("SELECT SUM(length) FROM file_instances"));
        }

        private GDocFileInstance GDocInstance(string where, params object[] args)
        {
            // where carries no leading AND here. Only the newest row by id is read, and the result
            // is null when none match.
            List<object[]> rows = Rows("SELECT id, file_id, name, resource_id, gdocid, gparent_folder_id, etag, remote_update, length, metadata, " +
                "owner_name, owner_email FROM gdoc_file_instances WHERE " + where + " ORDER BY id DESC LIMIT 1", args);
            if (rows.Count == 0)
                return null;
            object[] row = rows[0];
            // The deleted flag comes from the file row; a missing file row reads as not deleted.
            bool deleted = Y(Scalar("SELECT deleted FROM files WHERE id = @id", "@id", L(row[1])));
            GDocFileInstance instance = new GDocFileInstance(L(row[1]), S(row[2]), S(row[3]), S(row[4]), S(row[5]), S(row[6]),
                Utc(row[7]), L(row[8]), S(row[9]), S(row[10]), S(row[11]), deleted);
            instance.Id = L(row[0]);
            return instance;
        }

        public GDocFileInstance GetLatestGDocInstance(string filePath)
        {
            // An unknown file is queried with file_id -1.
            return GDocInstance("file_id = @file", "@file", FindFile(filePath));
        }

        public GDocFileInstance GetGDocFileInstanceForDocId(string docId)
        {
            return GDocInstance("gdocid = @gdocid", "@gdocid", docId);
        }

        public long GetFileRemoteUpdateDate(string fileName)
        {
            GDocFileInstance instance = GetLatestGDocInstance(fileName);
            // Returns the ticks of RemoteLastWriteTimeUtc, or 0 when the file has no remote
            // instance.
            return instance == null ? 0 : instance.RemoteLastWriteTimeUtc.Ticks;
        }

        public string GetFileGoogleDocID(string fileName)
        {
            GDocFileInstance instance = GetLatestGDocInstance(fileName);
            return instance == null ? null : instance.GDocId;
        }

        public string GetFileGoogleDocETag(string fileName)
        {
            GDocFileInstance instance = GetLatestGDocInstance(fileName);
            return instance == null ? null : instance.ETag;
        }

        /// <summary>Local file path to remote document id, for every file that has one.</summary>
        public Hashtable EnumAllGDocFilesGDocID()
        {
            Hashtable ids = new Hashtable();
            // Rows come in id order and each one overwrites the path's entry, so a file with
            // several remote instances ends up mapped to the id of its newest one. The key is the
            // stored path, case included.
            foreach (object[] row in Rows("SELECT f.name, f.parent_id, g.gdocid FROM gdoc_file_instances g JOIN files f ON g.file_id = f.id " +
                "WHERE g.gdocid IS NOT NULL ORDER BY g.id"))
            {
                ids[FilePathOf(row, 0, 1)] = S(row[2]);
            }
            return ids;
        }

        public string[] GetFilePathesByGDocID(string gdocID)
        {
            List<string> paths = new List<string>();
            // DISTINCT lists a file once even when several of its remote instances carry this
            // document id.
            foreach (object[] row in Rows("SELECT DISTINCT f.name, f.parent_id FROM gdoc_file_instances g JOIN files f ON g.file_id = f.id " +
                "WHERE g.gdocid = @gdocid", "@gdocid", gdocID))
            {
                paths.Add(FilePathOf(row, 0, 1));
            }
            return paths.ToArray();
        }

        /// <summary>
        /// Writes the remote data to the file's latest remote instance, or adds one when it has none.
        /// </summary>
        public void UpdateGDocInstance(string filePath, GDocFileInstance instance)
        {
            // Only the newest remote instance is changed; older ones keep their data. Its file_id
            // stays as it was, and that id and the row id are written back into instance.
            GDocFileInstance latest = GetLatestGDocInstance(filePath);
            if (latest == null)
            {
                AddFileInstance(filePath, instance);
                return;
            }
            Execute("UPDATE gdoc_file_instances SET name = @name, resource_id = @resource, gparent_folder_id = @parent, gdocid = @gdocid, " +
                "etag = @etag, remote_update = @remote, length = @length, owner_name = @ownerName, owner_email = @ownerEmail, metadata = @metadata WHERE id = @id",
                "@name", instance.Name ?? String.Empty, "@resource", instance.ResourceID ?? String.Empty,
                "@parent", instance.GoogleDocsFolderID ?? String.Empty, "@gdocid", instance.GDocId, "@etag", instance.ETag,
                "@remote", Ticks(instance.RemoteLastWriteTimeUtc), "@length", instance.Length,
                "@ownerName", instance.OwnerName ?? String.Empty, "@ownerEmail", instance.OwnerEmail ?? String.Empty,
                "@metadata", instance.MetaData, "@id", latest.Id);
            MapToFolder(latest.Id, instance.GoogleDocsFolderID);
            instance.Id = latest.Id;
            instance.FileId = latest.FileId;
        }

        /// <summary>
        /// Records a saved revision of a local file. The file is looked up by the info's
        /// LocalFilePath when its FileId is not set; file_id returns the id used.
        /// </summary>
        public long AddRevisionedFile(RevisionedFileInfo revFileInfo, ref long file_id)
        {
            // A negative FileId means the file is not yet known. EnsureFile then finds or creates
            // the file row, so a revision can be recorded for a path the manifest did not hold.
            if (revFileInfo.FileId < 0)
                revFileInfo.FileId = EnsureFile(revFileInfo.LocalFilePath);
            file_id = revFileInfo.FileId;
            revFileInfo.Id = Insert("INSERT INTO revisioned_files (file_id, rev_file_path, name, given_name, gdoc_id, modified_date) " +
                "VALUES (@file, @rev, @name, @given, @gdocid, @modified)",
                "@file", file_id, "@rev", revFileInfo.RevisionedFilePath ?? String.Empty, "@name", revFileInfo.Name ?? String.Empty,
                "@given", revFileInfo.GivenName ?? String.Empty, "@gdocid", revFileInfo.GDocId ?? String.Empty, "@modified", Ticks(revFileInfo.LastWriteTimeUtc));
            return revFileInfo.Id;
        }

        private List<RevisionedFileInfo> Revisions(string where, params object[] args)
        {
            List<RevisionedFileInfo> revisions = new List<RevisionedFileInfo>();
            // where has no leading AND. Results are newest modification first, with ties broken by
            // id. LocalFilePath is rebuilt for each revision from its file row, and is empty when
            // that row is gone.
            foreach (object[] row in Rows("SELECT id, file_id, rev_file_path, name, given_name, modified_date, gdoc_id FROM revisioned_files WHERE " +
                where + " ORDER BY modified_date DESC, id DESC", args))
            {
                RevisionedFileInfo info = new RevisionedFileInfo(L(row[1]), S(row[2]), S(row[3]), S(row[4]), Utc(row[5]), S(row[6]));
                info.Id = L(row[0]);
                List<object[]> file = Rows("SELECT name, parent_id FROM files WHERE id = @id", "@id", info.FileId);
                info.LocalFilePath = file.Count > 0 ? FilePathOf(file[0], 0, 1) : String.Empty;
                revisions.Add(info);
            }
            return revisions;
        }

        /// <summary>The file's revisions, newest first.</summary>
        public List<RevisionedFileInfo> GetAllRevisionedFiles(string filePath)
        {
            return Revisions("file_id = @file", "@file", FindFile(filePath));
        }

        public RevisionedFileInfo GetRevisionedFile(string revisionedFilePath)
        {
            List<RevisionedFileInfo> revisions = Revisions("rev_file_path = @rev", "@rev", revisionedFilePath);
            return revisions.Count > 0 ? revisions[0] : null;
        }

        public void DeleteRevisionedFile(RevisionedFileInfo revFileInfo)
        {
            // A non-negative Id deletes that row only. With a negative Id, every row whose
            // rev_file_path equals the given path is deleted instead; for example Id -1 removes
            // all revisions stored at that path.
            Execute("DELETE FROM revisioned_files WHERE id = @id OR (@id < 0 AND rev_file_path = @rev)",
                "@id", revFileInfo.Id, "@rev", revFileInfo.RevisionedFilePath);
        }

        #endregion
        #region Batch Copy

        public string GetGDocFolderIdByName(string folderPath)
        {
            // Matches names the same way as GetGDocFolderByPath. When several rows share the name
            // the oldest decides, and the result is null when none match.
            return S(Scalar("SELECT gfolder_id FROM gdoc_folders WHERE name = @name COLLATE NOCASE ORDER BY id LIMIT 1", "@name", TrimPath(folderPath)));
        }

        #endregion

        /// <summary>
        /// Gives a remote folder its new local path; the local paths of the folders under it follow.
        /// </summary>
        public void RenameGFolder(String newPath, GDocsFolder folder)
        {
            string oldPath = TrimPath(folder.Name);
            newPath = TrimPath(newPath);
            // Descendants are found by case-folded keys with "/" appended, which leaves out the
            // folder itself and a sibling such as "c:/database" for "c:/data". Each match keeps
            // its tail after oldPath.Length characters and gets newPath in front: with old
            // "C:\Data" and new "D:\Work", "C:\Data\Sub" becomes "D:\Work\Sub".
            string oldKey = Key(oldPath) + "/";
            // Every folder row is read here and filtered in memory.
            foreach (object[] row in Rows("SELECT id, name FROM gdoc_folders"))
            {
                string name = S(row[1]);
                if (Key(name).StartsWith(oldKey, StringComparison.Ordinal))
                {
                    Execute("UPDATE gdoc_folders SET name = @name WHERE id = @id", "@name", newPath + name.Substring(oldPath.Length), "@id", L(row[0]));
                }
            }
            string dir, givenName;
            Split(newPath, out dir, out givenName);
            // The folder's own rows are renamed under every parent, and folder.Name is then
            // updated to match.
            Execute("UPDATE gdoc_folders SET name = @name, given_name = @given WHERE gfolder_id = @gid",
                "@name", newPath, "@given", givenName, "@gid", folder.GDocFolderId);
            folder.Name = newPath;
        }

        public long GetDirNodeId(string path)
        {
            // Returns -1 when the directory is unknown.
            return FindDir(path);
        }

        /// <summary>
        /// Renames directory dirId from oldName to newName (full paths), with every directory under
        /// it; a new parent directory is taken when the new path has one.
        /// </summary>
        public void UpdateDirName(long dirId, string oldName, string newName)
        {
            // DirTree of the old path includes the directory itself, which receives newName; every
            // other row keeps its part after oldName.Length characters. Example: renaming "C:\a"
            // to "D:\b" turns "C:\a\c" into "D:\b\c". Children keep their parent_id, since ids do
            // not change.
            oldName = TrimPath(oldName);
            newName = TrimPath(newName);
            foreach (object[] row in DirTree(oldName))
            {
                string name = S(row[1]);
                string renamed = L(row[0]) == dirId ? newName : newName + name.Substring(oldName.Length);
                Execute("UPDATE dirs SET name = @name, lower_name = @key WHERE id = @id", "@name", renamed, "@key", Key(renamed), "@id", L(row[0]));
            }
            string parent, last;
            Split(newName, out parent, out last);
            // The parent is looked up after the renames, so EnsureDir sees the new names. A
            // missing parent chain is created, and a root gets parent_id 0. The final update also
            // covers dirId when its row was not in the old tree.
            long parentId = (parent.Length == 0 || parent == newName) ? 0 : EnsureDir(parent);
            Execute("UPDATE dirs SET name = @name, lower_name = @key, parent_id = @parent WHERE id = @id",
                "@name", newName, "@key", Key(newName), "@parent", parentId, "@id", dirId);
        }

        #region Reconcile

        public long AddTrashedFile(TrashedFileInfo trashedFileInfo)
        {
            // Each call adds a row; the new id is set on the info and returned.
            trashedFileInfo.Id = Insert("INSERT INTO trashed_files (trashed_file_path, name, given_name, modified_date) VALUES (@trashed, @name, @given, @modified)",
                "@trashed", trashedFileInfo.TrashedFilePath ?? String.Empty, "@name", trashedFileInfo.Name ?? String.Empty,
                "@given", trashedFileInfo.GivenName ?? String.Empty, "@modified", Ticks(trashedFileInfo.LastWriteTimeUtc));
            return trashedFileInfo.Id;
        }

        private List<TrashedFileInfo> Trashed(string where, params object[] args)
        {
            List<TrashedFileInfo> trashed = new List<TrashedFileInfo>();
            // where brings its own WHERE. Results are newest first by id.
            foreach (object[] row in Rows("SELECT id, trashed_file_path, name, given_name, modified_date FROM trashed_files" + where + " ORDER BY id DESC", args))
            {
                TrashedFileInfo info = new TrashedFileInfo(S(row[1]), S(row[2]), S(row[3]), Utc(row[4]));
                info.Id = L(row[0]);
                trashed.Add(info);
            }
            return trashed;
        }

        /// <summary>The trash, newest first.</summary>
        public List<TrashedFileInfo> GetAllTrashedFiles()
        {
            return Trashed("");
        }

        /// <summary>
        /// Finds a trashed file by its original path (Name) or by its path in the trash.
        /// </summary>
        public TrashedFileInfo GetTrashedFile(string trashedFilePath, bool isOriginalPath)
        {
            // Matches the stored text exactly, using SQLite's default case-sensitive comparison;
            // the newest match wins.
            List<TrashedFileInfo> trashed = Trashed(isOriginalPath ? " WHERE name = @path" : " WHERE trashed_file_path = @path", "@path", trashedFilePath);
            return trashed.Count > 0 ? trashed[0] : null;
        }

        public void DeleteTrashedFile(TrashedFileInfo trashedFileInfo)
        {
            // Follows the same rule as DeleteRevisionedFile: delete by id, or by trashed path when
            // Id is negative.
            Execute("DELETE FROM trashed_files WHERE id = @id OR (@id < 0 AND trashed_file_path = @trashed)",
                "@id", trashedFileInfo.Id, "@trashed", trashedFileInfo.TrashedFilePath);
        }

        /// <summary>Every directory under parentId, at any depth: id to full path.</summary>
        public void GetAllSubFolders(long parentId, ref Dictionary<long, string> subFolders)
        {
            // Walks the tree depth-first with one query per directory, overwriting entries already
            // in the dictionary. Passing 0 walks everything from the roots, which EnsureDir stores
            // with parent_id 0. Deleted directories are included.
            foreach (object[] row in Rows("SELECT id, name FROM dirs WHERE parent_id = @parent ORDER BY id", "@parent", parentId))
            {
                subFolders[L(row[0])] = S(row[1]);
                GetAllSubFolders(L(row[0]), ref subFolders);
            }
        }

        public void GetAllFiles(ref List<ReconcileFile> allFiles)
        {
            // The LEFT JOIN keeps files whose directory row is missing, with just the name as
            // their path. Deleted files are included and flagged.
            foreach (object[] row in Rows("SELECT f.id, f.parent_id, f.name, f.deleted, d.name FROM files f LEFT JOIN dirs d ON f.parent_id = d.id ORDER BY f.id"))
            {
                ReconcileFile file = new ReconcileFile();
                file.Id = L(row[0]);
                file.DirId = L(row[1]);
                file.FilePath = Join(S(row[4]) ?? String.Empty, S(row[2]));
                file.Deleted = Y(row[3]);
                allFiles.Add(file);
            }
        }

        /// <summary>The files of directory dirId: id to path under dirPath.</summary>
        public void GetAllFiles(long dirId, String dirPath, ref Dictionary<long, string> dirFiles)
        {
            foreach (object[] row in Rows("SELECT id, name FROM files WHERE parent_id = @dir ORDER BY id", "@dir", dirId))
            {
                // Paths are built from the dirPath passed in, not from the stored directory name,
                // so the caller chooses the spelling.
                dirFiles[L(row[0])] = Join(TrimPath(dirPath), S(row[1]));
            }
        }

        /// <summary>
        /// Every file with its latest remote instance, and every remote folder row. False when the
        /// manifest could not be read.
        /// </summary>
        public bool GetAllFilesAndFolders(ref List<FileInfoInManifest> fileList, ref List<FolderInfoInManifest> folderList)
        {
            try
            {
                // Each file is joined to its remote instance with the highest id. Files without
                // one get empty strings and a remote time of tick 0. Folder rows are returned one
                // per parent, unlike GetAllGDocFolders.
                foreach (object[] row in Rows("SELECT f.id, f.parent_id, f.name, g.gparent_folder_id, g.gdocid, g.etag, g.remote_update, g.metadata " +
                    "FROM files f LEFT JOIN gdoc_file_instances g ON g.id = (SELECT MAX(id) FROM gdoc_file_instances WHERE file_id = f.id) ORDER BY f.id"))
                {
                    FileInfoInManifest file = new FileInfoInManifest(L(row[0]), L(row[1]), S(row[3]) ?? String.Empty, S(row[4]) ?? String.Empty,
                        S(row[5]) ?? String.Empty, Utc(row[6]), S(row[7]) ?? String.Empty);
                    file.FileLocalPath = FilePathOf(row, 2, 1);
                    fileList.Add(file);
                }
                foreach (object[] row in Rows("SELECT id, name, remote_path, gparent_folder_id, gfolder_id, deleted FROM gdoc_folders ORDER BY id"))
                {
                    folderList.Add(new FolderInfoInManifest(L(row[0]), S(row[1]), S(row[2]) ?? String.Empty, S(row[3]), S(row[4]), Y(row[5])));
                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure the lists may already hold entries added before the error.
                DBG.ERROR("SQLiteManifest::GetAllFilesAndFolders - " + ex.ToString());
                return false;
            }
        }

        public void RemoveDirectoryById(long dirId)
        {
            // Goes through the stored path, so the directory's whole subtree is removed; an
            // unknown id does nothing.
            string path = DirPath(dirId);
            if (path != null)
                RemoveDirectory(path);
        }

        public void UpdateFileParentId(long fileId, long dirId)
        {
            // Changes only the link; the directory id is not checked.
            Execute("UPDATE files SET parent_id = @dir WHERE id = @id", "@dir", dirId, "@id", fileId);
        }

        public void UpdateGDocFolderId(long fileId, string gParentFolderId)
        {
            // All remote instances of the file move to the new parent, and each one's folder links
            // are rebuilt to match.
            Execute("UPDATE gdoc_file_instances SET gparent_folder_id = @parent WHERE file_id = @file", "@parent", gParentFolderId ?? String.Empty, "@file", fileId);
            foreach (object[] row in Rows("SELECT id FROM gdoc_file_instances WHERE file_id = @file", "@file", fileId))
            {
                MapToFolder(L(row[0]), gParentFolderId);
            }
        }

        #endregion
        #region Transacation and Trash Functions

        /// <summary>
        /// Runs the scripts in one transaction: all of them take effect, or, when one fails, none.
        /// </summary>
        public void PerformBatchOperations(Dictionary<string, string> sqlScripts)
        {
            // The lock is held for the whole transaction, so no other call on this manifest runs
            // between the scripts. Keys are ignored, and each value runs as plain SQL without
            // parameters, in the dictionary's enumeration order. On the first failure the error is
            // logged, the transaction is rolled back and the exception is rethrown.
            lock (mSyncRoot)
            {
                using (SQLiteTransaction transaction = mConn.BeginTransaction())
                {
                    try
                    {
                        foreach (KeyValuePair<string, string> script in sqlScripts)
                        {
                            using (SQLiteCommand cmd = mConn.CreateCommand())
                            {
                                cmd.Transaction = transaction;
                                cmd.CommandText = script.Value;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("SQLiteManifest::PerformBatchOperations - " + ex.ToString());
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        public void DeleteAllTrashedItems()
        {
            // Only manifest rows are removed; this statement touches no trashed file on disk.
            Execute("DELETE FROM trashed_files");
        }

        #endregion

        #region Upload URI Table Functions

        /// <summary>One resumable-upload URI per file path, with the state it was made for.</summary>
        public long AddOrUpdateUploadUriPath(string filePath, bool isNew, long modified_date, string uriPath)
        {
            // Rows are matched by the exact path string. An existing row is overwritten, so only
            // the latest URI is kept, and its id is returned.
            object id = Scalar("SELECT id FROM upload_file_link WHERE file_path = @path", "@path", filePath);
            if (id != null)
            {
                Execute("UPDATE upload_file_link SET modified_date = @modified, isnew = @isnew, uri_path = @uri WHERE id = @id",
                    "@modified", modified_date, "@isnew", isNew ? 1 : 0, "@uri", uriPath ?? String.Empty, "@id", L(id));
                return L(id);
            }
            return Insert("INSERT INTO upload_file_link (file_path, modified_date, isnew, uri_path) VALUES (@path, @modified, @isnew, @uri)",
                "@path", filePath, "@modified", modified_date, "@isnew", isNew ? 1 : 0, "@uri", uriPath ?? String.Empty);
        }

        /// <summary>The stored URI when it was made for this new-file flag and modified date, else null.</summary>
        public string GetUploadUriPath(string path, bool isNew, long modified_date)
        {
            // All three values must match, so a URI recorded for an older modified date or a
            // different new-file flag gives null.
            return S(Scalar("SELECT uri_path FROM upload_file_link WHERE file_path = @path AND isnew = @isnew AND modified_date = @modified",
                "@path", path, "@isnew", isNew ? 1 : 0, "@modified", modified_date));
        }

        public void RemoveUploadUriPath(string path)
        {
            // Removes the stored URI for that exact path, if there is one.
            Execute("DELETE FROM upload_file_link WHERE file_path = @path", "@path", path);
        }

        #endregion
    }
}
