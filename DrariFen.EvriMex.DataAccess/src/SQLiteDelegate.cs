/*
 * Implements the SqlDelegate contract over a SQLite database file through the Finisar provider.
 * Connect is the main entry: a clean connect opens a new database and builds the full schema with
 * CreateTables, while a normal connect upgrades an existing file in place, adding missing columns
 * through UpdateTable, UpdateTable2 and UpdateTable3 and the metadata table through AddTable. Two
 * instance flags record that those upgrades are done, so later Connect calls on the same object
 * skip them. Column and table checks probe the database itself (a trial SELECT, or a lookup in
 * sqlite_master), and upgrade failures are logged rather than thrown. The methods that run SQL
 * cast the given IDbConnection to SQLiteConnection.
 */
using System;
using System.Data;
using Finisar.SQLite;
using DrariFen.Utility;

namespace DrariFen.EvriMex.DataAccess
{
    public class SQLiteDelegate : SqlDelegate
    {
        #region Member

        /// <summary>
        /// Database file name from the constructor, used to build mConnectionString.
        /// </summary>
        private String mDBName;
        /// <summary>
        /// Stays null when the parameterless constructor is used, so GetConnectionString then
        /// returns null.
        /// </summary>
        private String mConnectionString;

        /// <summary>
        /// Set once any of UpdateTable, UpdateTable2 or UpdateTable3 finds or adds its column;
        /// while true, Connect skips all three. It is an instance field, so a new instance runs the
        /// checks again.
        /// </summary>
        private Boolean bUpdateTable;
        /// <summary>
        /// Set once AddTable finds or creates the metadata table; while true, Connect skips
        /// AddTable.
        /// </summary>
        private Boolean bAddTable;

        #endregion 
        #region Ctor

        public SQLiteDelegate (String dbName)
        {
            mDBName = dbName;
            // For example dbName "cache.db" gives "Data Source=cache.db;Version=3", which callers
            // can pass to Connect.
            mConnectionString = String.Format ("Data Source={0};Version=3", mDBName);
        }

        public SQLiteDelegate ()
        {
        }

        #endregion Ctor
        #region SqlDelegate Members

        public override String GetConnectionString()
        {
            return mConnectionString;
        }

        /// <summary>
        /// Opens a SQLiteConnection on connString and returns it still open, leaving closing to the
        /// caller. With clean set, ";New=True" is appended so the provider starts a new database
        /// and the whole schema is created; otherwise the existing file is brought up to date.
        /// </summary>
        public override IDbConnection Connect(String connString, Boolean clean)
        {
            SQLiteConnection conn = new SQLiteConnection();
            
            if (clean)
            {
                connString += ";New=True";
            }
            conn.ConnectionString = connString;
            conn.Open();

            // Guards against Open returning without an open connection; the DataException message
            // carries the full connection string.
            if (conn.State != ConnectionState.Open)
                throw new DataException(String.Format("failed to connect to '{0}'", connString));

            if (clean)
            {
                // A clean database gets the current schema directly, so the upgrade checks and
                // their flags are not touched on this path.
                CreateTables (conn);
            }
            else
            {
                // Runs on the first non-clean connect of this instance; any one of the three
                // upgrades succeeding sets bUpdateTable, after which none of them run again.
                if (!bUpdateTable)
                {
                    UpdateTable (conn);
                    UpdateTable2 (conn);
                    UpdateTable3 (conn);
                }

                // Errors inside AddTable and the UpdateTable methods are logged there, so Connect
                // still returns the connection when an upgrade fails.
                if (!bAddTable)
                {
                    AddTable (conn);
                }
            }

            return conn;
        }

        /// <summary>
        /// VACUUM rebuilds the database file so space freed by deletes is given back; SQLite
        /// refuses it while a transaction is open on the connection.
        /// </summary>
        public override void Cleanup(IDbConnection conn)
        {
            SQLiteConnection theConn = (SQLiteConnection)conn;
            using (SQLiteCommand cmd = theConn.CreateCommand())
            {
                cmd.CommandText = "VACUUM";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Drops the tables CreateTables makes. The first ten are dropped without a check, so each
        /// must exist, since SQLite fails DROP TABLE on a missing table.
        /// </summary>
        public override void DropTables(IDbConnection conn)
        {
            SQLiteConnection theConn = (SQLiteConnection)conn;
            using (SQLiteCommand cmd = theConn.CreateCommand ())
            {
                cmd.CommandText = "DROP TABLE [properties]";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [file_instances] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [files] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [dirs] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [gdoc_file_instances] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [gdoc_folders] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [gdoc_folder_map] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [revisioned_files] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [trashed_files] ";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DROP TABLE [upload_file_link] ";
                cmd.ExecuteNonQuery();

                // These two can also be created separately, by CreateTable and AddTable, so they
                // are dropped only if present.
                if (DoesTableExist(conn, "selected_files"))
                {
                    cmd.CommandText = "DROP TABLE [selected_files] ";
                    cmd.ExecuteNonQuery();
                }

                if (DoesTableExist(conn, "metadata"))
                {
                    cmd.CommandText = "DROP TABLE [metadata] ";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Builds the full schema on an empty database; every CREATE fails if its table or index
        /// already exists, which suits the clean path of Connect.
        /// </summary>
        public override void CreateTables(IDbConnection conn)
        {

            SQLiteConnection theConn = (SQLiteConnection)conn;
            using (SQLiteCommand cmd = theConn.CreateCommand())
            {

                // Exclusive locking mode makes this connection keep its locks once taken instead
                // of releasing them after each transaction, so other connections cannot use the
                // file while it stays open; the setting lasts for the connection.
                cmd.CommandText = "PRAGMA locking_mode = EXCLUSIVE";
                cmd.ExecuteNonQuery();

                //create property table
                cmd.CommandText = "CREATE TABLE [properties] " +
                    "([name] text primary key unique, [value] text NULL)";
                cmd.ExecuteNonQuery();
               
                //create file instance table
                cmd.CommandText = "CREATE TABLE [file_instances] " +
                    "([id] integer primary key autoincrement not null unique, " +
                    "[file_id] integer NOT NULL, [created_date] long default 0, [modified_date] long default 0, " +
                    "[attributes] integer NULL, [checksum] text NULL,  [length] long default 0, [purgeable] char (1) NULL)";
                cmd.ExecuteNonQuery ();

                //create gdoc file instance table
                cmd.CommandText = "CREATE TABLE [gdoc_file_instances] " +
                    "([id] integer primary key autoincrement not null unique, " +
                    "[name] text NOT NULL, [resource_id] text NOT NULL, [file_id] integer NOT NULL, [gparent_folder_id] text NOT NULL, " +
                    "[gdocid] text NULL, [etag] text NULL, [remote_update] long default 0, [length] long default 0, [owner_name] text NOT NULL, " +
                    "[owner_email] text NOT NULL, [metadata] text NULL)";
                cmd.ExecuteNonQuery();

                //create folder table
                cmd.CommandText = "CREATE TABLE [gdoc_folders] " +
                    "([id] integer primary key autoincrement not null unique, " +
                    "[name] text NOT NULL, [given_name] text NOT NULL, [remote_path] text NULL, [gparent_folder_id] text NOT NULL, [gfolder_id] text NOT NULL, " +
                    "[owner_name] text NOT NULL, [owner_email] text NOT NULL, [readonly] int default 0, [deleted] char (1) NULL)";
                cmd.ExecuteNonQuery();

                //create gdoc folder map table
                cmd.CommandText = "CREATE TABLE [gdoc_folder_map] " +
                    "([gfi_id] integer NOT NULL, [gf_id] integer NOT NULL)";
                // No key, unique constraint or index is declared on gdoc_folder_map, so duplicate
                // pairs are not rejected.
                cmd.ExecuteNonQuery();

                //create files
                cmd.CommandText = "CREATE TABLE [files] " +
                    "( [id] integer primary key autoincrement not null unique, " +
                    "[name] text NOT NULL , [lower_name] text, [parent_id] integer NOT NULL , [deleted] char (1) NULL, [deleted_date] long default 0)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE TABLE [selected_files] " +
                    "( [id] integer primary key autoincrement not null unique, " +
                    "[name] text NOT NULL , [lower_name] text)";
                // Same definition as in CreateTable; a change to these columns has to be made in
                // both places.
                cmd.ExecuteNonQuery();

                //create directories
                cmd.CommandText = "CREATE TABLE [dirs] " +
                    "( [id] integer primary key autoincrement not null unique, " +
                    "[name] text NOT NULL , [lower_name] text, [parent_id] integer NOT NULL, [deleted] char (1) NULL)";
                cmd.ExecuteNonQuery();

                //create Metadata table
                cmd.CommandText = "CREATE TABLE [metadata] " +
                    "( [id] integer primary key autoincrement not null unique, " +
                    "[file] text NOT NULL , [metadata_update_time] long default 0, [uploader] text NOT NULL)";
                // Same definition and indexes as AddMetadataTable, so built and upgraded databases
                // end up with matching metadata tables.
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE TABLE [revisioned_files] " +
                    "([id] integer primary key autoincrement not null unique, " +          
                    "[file_id] integer NOT NULL, [rev_file_path] text NOT NULL, " +
                    "[name] text NOT NULL, [given_name] text NOT NULL, [gdoc_id] text NOT NULL, [modified_date] long default 0)";
                cmd.ExecuteNonQuery();

                //create trash table
                cmd.CommandText = "CREATE TABLE [trashed_files] " +
                    "([id] integer primary key autoincrement not null unique, " +
                    "[trashed_file_path] text NOT NULL, [name] text NOT NULL, [given_name] text NOT NULL, [modified_date] long default 0)";
                cmd.ExecuteNonQuery();

                //create upload link table
                cmd.CommandText = "CREATE TABLE [upload_file_link] " +
                    "([id] integer primary key autoincrement not null unique, " +
                    "[file_path] text NOT NULL, [modified_date] long default 0, [isnew] int default 0, [uri_path] text NOT NULL)";
                cmd.ExecuteNonQuery();

                //create indices
                cmd.CommandText = "CREATE INDEX ix_fi_fileId ON [file_instances] ([file_id])";
                // Index names must be unique in the database; the two metadata index names are
                // also used by AddMetadataTable.
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_fi_modDate ON [file_instances] ([modified_date])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_gfi_fileId ON [gdoc_file_instances] ([file_id])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_gfi_gdocId ON [gdoc_file_instances] ([gdocid])";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE INDEX ix_dirs_parentId ON [dirs] ([parent_id])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_files_parentId ON [files] ([parent_id])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_dirs_lower ON [dirs] ([lower_name])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_files_lower ON [files] ([lower_name])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_dirs_deleted ON [dirs] ([deleted])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_files_deleted ON [files] ([deleted])";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE INDEX ix_metadata_file ON [metadata] ([file])";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX ix_metadata_uploader ON [metadata] ([uploader])";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE INDEX ix_revf_fileId ON [revisioned_files] ([file_id])";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates selected_files after switching this connection to exclusive locking; there is no
        /// existence check, so callers should use DoesTableExist first because CREATE TABLE fails
        /// on an existing table.
        /// </summary>
        public override void CreateTable(IDbConnection conn, String tableName)
        {
            SQLiteConnection theConn = (SQLiteConnection)conn;
            using (SQLiteCommand cmd = theConn.CreateCommand())
            {
                //Lock to EXCLUSIVE.
                cmd.CommandText = "PRAGMA locking_mode = EXCLUSIVE";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE TABLE [selected_files] " +
                    "( [id] integer primary key autoincrement not null unique, " +
                    "[name] text NOT NULL , [lower_name] text)";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds deleted_date to files when the column probe fails: an older file runs ALTER TABLE
        /// files ADD deleted_date integer default 0, and existing rows then read 0. Found or added,
        /// bUpdateTable becomes true; a failed ALTER leaves it false so the next Connect tries
        /// again.
        /// </summary>
        public void UpdateTable(IDbConnection conn)
        {
            String tableName = "files";
            String fieldName = "deleted_date";
            String fieldType = "integer default 0";
            try
            {
                if (!IsColumnExist (conn, tableName, fieldName))
                {
                    if (AddFieldToTables(conn, tableName, fieldName, fieldType))
                    {
                        bUpdateTable = true;
                    }
                }
                else
                {
                    bUpdateTable = true;
                }
            }
            catch (Exception ex)
            {
                // Any other exception is logged and swallowed, so Connect proceeds with the column
                // possibly still absent.
                DBG.ERROR("SQLiteDelegate::UpdateTable: " + ex.ToString());
            }
        }

		/// <summary>
		/// Same pattern as UpdateTable for gdoc_folders.readonly; it shares bUpdateTable, so its
		/// success alone sets the flag that skips all three upgrades.
		/// </summary>
		public void UpdateTable2(IDbConnection conn)
		{
			String tableName = "gdoc_folders";
			String fieldName = "readonly";
			String fieldType = "int default 0";
			try
			{
				if (!IsColumnExist (conn, tableName, fieldName))
				{
					if (AddFieldToTables(conn, tableName, fieldName, fieldType))
					{
						bUpdateTable = true;
					}
				}
				else
				{
					bUpdateTable = true;
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR("SQLiteDelegate::UpdateTable2: " + ex.ToString());
			}
		}

		//Adds the modified_date and isnew columns to the upload link table.
		public void UpdateTable3(IDbConnection conn)
		{
			String tableName = "upload_file_link";
			String fieldName = "modified_date";
			String fieldType = "long default 0";

			String fieldName2 = "isnew";
			String fieldType2 = "int default 0";

			try
			{
				if (!IsColumnExist (conn, tableName, fieldName))
				{
					if (AddFieldToTables(conn, tableName, fieldName, fieldType))
					{
						bUpdateTable = true;
					}
				}
				else
				{
					bUpdateTable = true;
				}

				// The second column is probed whatever happened to the first; bUpdateTable ends
				// true if either step succeeded.
				if (!IsColumnExist (conn, tableName, fieldName2))
				{
					if (AddFieldToTables(conn, tableName, fieldName2, fieldType2))
					{
						bUpdateTable = true;
					}
				}
				else
				{
					bUpdateTable = true;
				}

			}
			catch (Exception ex)
			{
				DBG.ERROR("SQLiteDelegate::UpdateTable3: " + ex.ToString());
			}
		}


        /// <summary>
        /// Creates the metadata table and its two indexes, returning false if any statement throws.
        /// A failure after the CREATE TABLE leaves the table in place, so a later AddTable sees it
        /// as existing and does not retry the indexes.
        /// </summary>
        private Boolean AddMetadataTable(IDbConnection conn)
        {
            Boolean bResult = true;
            try
            {
                SQLiteConnection theConn = (SQLiteConnection)conn;
                using (SQLiteCommand cmd = theConn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [metadata] " +
                        "([id] integer primary key autoincrement not null unique, " +
                        "[file] text NOT NULL , [metadata_update_time] long default 0, [uploader] text NOT NULL)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX ix_metadata_file ON [metadata] ([file])";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "CREATE INDEX ix_metadata_uploader ON [metadata] ([uploader])";
                    cmd.ExecuteNonQuery();
                }
    
            }
            catch (Exception ex)
            {
                DBG.ERROR("SQLiteDelegate::AddMetadataTable - Error Creating metadata table/index " + ex.ToString());
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// bAddTable becomes true once the metadata table is found or created. DoesTableExist has
        /// no catch of its own, so its exceptions land in this catch and are logged.
        /// </summary>
        public void AddTable(IDbConnection conn)
        {
            String tableName = "metadata";
            try
            {
                if (!DoesTableExist (conn, tableName))
                {
                    if (AddMetadataTable(conn))
                    {
                        bAddTable = true;
                    }
                }
                else
                {
                    bAddTable = true;
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("SQLiteDelegate::AddTable: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true when sqlite_master has a table row with exactly this name; the comparison
        /// is case-sensitive, so "Files" does not match "files". Apostrophes are doubled to stay
        /// inside the literal: tab'le becomes 'tab''le'. Null is treated as an empty name, and
        /// query errors are not caught.
        /// </summary>
        public override Boolean DoesTableExist(IDbConnection conn, String tableName)
        {
            Boolean bExist = true;

            SQLiteConnection theConn = (SQLiteConnection)conn;
            using (SQLiteCommand cmd = theConn.CreateCommand ())
            {
                cmd.CommandText = String.Format ("SELECT name FROM sqlite_master WHERE type='table' AND name='{0}' LIMIT 1",
                    (tableName ?? String.Empty).Replace("'", "''"));
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read()) // SELECT returns no results
                    {
                        bExist = false;
                    }
                }
            }
            return bExist;
        }  

        /// <summary>
        /// Probes by running select fieldName from tableName; an empty table still succeeds, since
        /// SQLite checks column names when compiling the statement. Any failure, including a
        /// missing table, returns false with a warning. Names are inserted unquoted, so they must
        /// be plain identifiers.
        /// </summary>
        private Boolean IsColumnExist(IDbConnection conn, String tableName, String fieldName)
        {
            Boolean bExist = true;
            try
            {
                SQLiteConnection theConn = (SQLiteConnection)conn;
                using (SQLiteCommand cmd = theConn.CreateCommand())
                {
                    cmd.CommandText = String.Format("select {0} from {1}", fieldName, tableName);
                    cmd.ExecuteScalar();
                }
            }
            catch (Exception)
            {
               
                bExist = false;
                DBG.WARNING(String.Format("DOES NOT EXIST: \"{0}\" field to \"{1}\" table in {2}",
                        fieldName, tableName, conn.ConnectionString));
             }

            return bExist;
        }

        /// <summary>
        /// Runs ALTER TABLE tableName ADD fieldName fieldType, e.g. ALTER TABLE gdoc_folders ADD
        /// readonly int default 0, and returns true only if it executed without throwing; errors
        /// are logged.
        /// </summary>
        private Boolean AddFieldToTables(IDbConnection conn, String tableName, String fieldName, String fieldType)
        {
            Boolean bAdd = false;
            try
            {
                SQLiteConnection theConn = (SQLiteConnection)conn;
                using (SQLiteCommand cmd = theConn.CreateCommand())
                {
                    cmd.CommandText = String.Format("ALTER TABLE {0} ADD {1} {2}", tableName, fieldName, fieldType);
                    cmd.ExecuteNonQuery();

                    bAdd = true;

                    DBG.INFO(String.Format("Add \"{0}\" field to \"{1}\" table in {2}", 
                        fieldName, tableName, conn.ConnectionString));
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(String.Format("SQLiteDelegate::AddFieldToTables - Adding \"{0}\" field to \"{1}\" table in {2} Msg: {3}", 
                    fieldName, tableName, conn.Database, ex.ToString()));
            }       

            return bAdd;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the collection comes from another provider.
        /// </summary>
        public override void AddParameter(IDataParameterCollection cmdParams, String name, Object val)
        {
            SQLiteParameterCollection theParams = (SQLiteParameterCollection)cmdParams;
            theParams.Add(name, val);
        }

        #endregion
        #region Delete DB
        /// <summary>
        /// Removes the database file at dbName; File.Delete does nothing when the file does not
        /// exist.
        /// </summary>
        public override void Delete(String dbName)
        {
            System.IO.File.Delete(String.Format("{0}", dbName));
        }
        #endregion
    }
}
