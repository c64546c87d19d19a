/*
 * Keeps a persistent, bounded log of per-file backup errors in a SQLite table, one row per
 * lower-cased file name, and tracks in memory how many rows are errors and how many are warnings.
 * Each public method locks the instance, opens a fresh connection, hands the work to a private Do
 * method and then disposes the connection. Add updates the existing row for a name, or inserts a
 * new one after evicting the row with the smallest timestamp once the counted total reaches
 * MaxRecords. The error and warning counts change on each insert, delete and level-changing
 * update, using the level that ErrorDefinitions gives for the ErrorID. They are rebuilt from all
 * rows whenever their sum disagrees with the table's row count.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using Finisar.SQLite;
using DrariFen.EvriMex.Utility;
using DrariFen.Utility; 

namespace DrariFen.EvriMex   
{
	public class SQLiteFileError : MarshalByRefObject
	{
    string mDbPath = null;
    string mConnectionString;
    /// <summary>
    /// Cached counts: rows whose definition level is ERROR, and rows with any other defined level.
    /// A row whose ErrorID has no definition is in neither count.
    /// </summary>
    int mErrorCount;
    int mWarningCount;
    /// <summary>
    /// Readers fetch columns by position, so the CREATE TABLE order must stay IndexID(0),
    /// FileName(1), FileTimeStamp(2), ErrorID(3), ExceptionMessage(4).
    /// </summary>
    string mTableName = "FileErrorTable";
    string mIndexIDColumn = "IndexID";
    string mFileNameColumn = "FileName";
    string mFileTimeStampColumn = "FileTimeStamp";
    string mExceptionMessageColumn = "ExceptionMessage";
    string mErrorIDColumn = "ErrorID";

    /// <summary>
    /// Rows with this ErrorID are the ones DoRemove(string) matches by path prefix when no row has
    /// the exact name.
    /// </summary>
    int RulePathMissing = 11; 
    /// <summary>
    /// Add evicts one row before inserting when errors plus warnings reach this limit. Rows without
    /// a definition aren't counted, so the table itself can hold more rows than this.
    /// </summary>
    int MaxRecords = 1000;

    public SQLiteFileError(string dbPath)
    {
      mDbPath = dbPath;
      mConnectionString = String.Format("Data Source={0};Version=3;Synchronous=Full", mDbPath);

      // Existence is checked before connecting, because opening the connection creates the file. A
      // missing file gets New=True and the schema, while an existing file has its counts rebuilt
      // from its rows.
      bool needToCreateDatabase = !File.Exists(dbPath);

			Console.WriteLine("SQLiteError DB file: " + dbPath);
			// Open the error database, creating it if needed
      using (SQLiteConnection newConnection = Connect(mConnectionString, needToCreateDatabase))
      {
        if (needToCreateDatabase)
        {
          CreateTables(newConnection);
          this.mErrorCount = 0;
          this.mWarningCount = 0;
        }
        else
        {
          DoGetCounts(newConnection);
        }
      }

			// Setting the System attribute is best effort: a failure is only logged and
			// construction still succeeds.
			try
			{
				FileInfo fi = new FileInfo(dbPath);
				fi.Attributes |= FileAttributes.System;
			}
			catch (Exception anE)
			{
				DBG.VERBOSE("Unable to set System file attribute on SQLiteFileError database.");
			}
		}

		/// <summary>
		/// Sets up static schema objects (tables, indexes, etc.) for this db instance
		/// </summary>
		private void CreateTables(SQLiteConnection conn)
		{
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        //Set locking mode just in case
        cmd.CommandText = "PRAGMA locking_mode = EXCLUSIVE";
        cmd.ExecuteNonQuery();

        // SQLite only honours auto_vacuum if it is set before the first table is created, so this
        // must run before CREATE TABLE.
        cmd.CommandText = "PRAGMA auto_vacuum = 1";
        cmd.ExecuteNonQuery();

        // FileName is unique, so each file has at most one row. IndexID, as an integer primary
        // key, is the rowid that SQLite assigns on insert.
        cmd.CommandText = "CREATE TABLE [" + mTableName + "] ( [" + mIndexIDColumn + "] integer primary key, [" + mFileNameColumn + "] text not null unique, ["	+ mFileTimeStampColumn + "] long, [" + mErrorIDColumn + "] long, [" + mExceptionMessageColumn + "] text)";
        cmd.ExecuteNonQuery();
      }
    }

		private SQLiteConnection Connect(string connString, bool clean)
		{
			SQLiteConnection conn = new SQLiteConnection();
          // With clean set, New=True is appended to ask the driver for a new database.
          if (clean)
            {
              connString += ";New=True";
            }
			conn.ConnectionString = connString;
			try
			{
				// If Open throws, the connection is closed and the exception rethrown. If it
				// returns but the state isn't Open, a DataException names the connection string.
				conn.Open();
			}
			catch (Exception e)
			{
        DBG.ERROR("Connect Error: " + e.ToString());
        conn.Close();
        throw;
			}
			if (conn.State != System.Data.ConnectionState.Open)
			{
				throw new System.Data.DataException(String.Format("failed to connect to '{0}'", connString));
			}
			return conn;
		}

		private void DropTables(SQLiteConnection conn)
		{
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        cmd.CommandText = String.Format("DROP TABLE [{0}]", mTableName);
        cmd.ExecuteNonQuery();
      }
		}
                 
		/// <summary>
		/// Check if the item exists in the table, if not add it
		/// if it exists update the db entry
		/// </summary>
		/// <param name="item"></param>
		public void Add(AutoBackupErrorItem item)
		{
      lock(this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          // Find takes the same lock on its own connection; the monitor is reentrant, so this
          // thread doesn't block. The name is lower-cased there as well.
          AutoBackupErrorItem checkItem = Find(item.FileName);
          if (checkItem != null)
          {
            // The update matches by name and keeps the row's IndexID. The counts move only if the
            // old and new ErrorID have different levels.
            DoUpdate(conn, item, item.FileName);
            UpdateErrorCount(checkItem, item);
          }
          else
          {
            // Example: with 700 errors and 300 warnings, totalCount is 1000, so the row with the
            // earliest FileTimeStamp is deleted before inserting and the counted total stays at
            // 1000.
            int totalCount = GetErrorCount() + GetWarningCount();
            if (totalCount >= this.MaxRecords)
            {
              RemoveOldestRecord();
            }
            DoAdd(conn, item);
          }
        }
      }
		}

		/// <summary>
		/// Add a new row to the table
		/// </summary>
		private void DoAdd(SQLiteConnection conn, AutoBackupErrorItem item)
		{
      // Any failure, including a clash on the unique name, is logged and swallowed, so the counts
      // stay unchanged when the insert fails.
      try
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText="INSERT INTO " + mTableName + 
            " (" + mFileNameColumn + ", " + mFileTimeStampColumn + ", " + mErrorIDColumn + ", " + mExceptionMessageColumn+ ")" + 
            " values (@" + mFileNameColumn + ", @" + mFileTimeStampColumn + ", @" + mErrorIDColumn + ", @" + mExceptionMessageColumn + ")";

          // The name is stored lower-cased, and every lookup, update and delete by name
          // lower-cases its argument too, so matching ignores the caller's case.
          cmd.Parameters.Add("@" + mFileNameColumn, item.FileName.ToString().ToLower());
          // Stored as a Windows file time; readers convert it back with DateTime.FromFileTime.
          cmd.Parameters.Add("@" + mFileTimeStampColumn, item.FileTimeStamp.ToFileTime());
          cmd.Parameters.Add("@" + mErrorIDColumn, item.ErrorID);
          cmd.Parameters.Add("@" + mExceptionMessageColumn, item.OriginalExceptionMessage);
          int rowsAdded = cmd.ExecuteNonQuery();
          // Counted only after the insert ran without throwing.
          AddErrorCount(item);
        }
      }
      catch (Exception ex)
      {
        DBG.ERROR("Error in SQLiteFileError::DoAdd - " + ex.ToString());
      }
		}

		/// <summary>
		/// Remove the oldest record for error report
		/// </summary>
    public int RemoveOldestRecord()
    {
      int removedRecord = 0;
      // Ascending order on FileTimeStamp puts the earliest timestamp first. An empty table yields
      // null and a result of 0.
      AutoBackupErrorItem oldestItem = this.Peek(mFileTimeStampColumn);
      if (oldestItem != null)
      {
        removedRecord = Remove(oldestItem.IndexID);
      }
      return removedRecord;
    }

		/// <summary>
		/// Removes a file based on indexID
		/// </summary>
		public int Remove(long indexID)
		{
			int rowsDeleted = 0;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          rowsDeleted = DoRemove(conn, indexID);
        }
      }

			return rowsDeleted;
		}

    /// <summary>
    /// Remove the row with the given index ID
    /// </summary>
    private int DoRemove(SQLiteConnection conn, long indexID)
    {
      int rowsDeleted = 0;
      // The row is looked up first so its ErrorID is known for adjusting the counts. If no row has
      // this IndexID, nothing is deleted and 0 is returned.
      AutoBackupErrorItem checkItem = Find(indexID);
      if (checkItem != null)
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = String.Format("DELETE from {0} where {1}=\"{2}\" ", mTableName, mIndexIDColumn, indexID );
          rowsDeleted = cmd.ExecuteNonQuery();
          // DecreaseErrorCount looks up the level before changing a count. If the error ID has no
          // definition, no count changes.
          DecreaseErrorCount(checkItem);
       }
      }
      return rowsDeleted;
    }
    
		/// <summary>
		/// Removes a file based on the relative file name.
		/// If no record has this name, remove the path-missing
		/// records whose path the file name starts with.
		/// </summary>
		public int Remove(string relPath)
		{
			int rowsDeleted = 0;

      lock(this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          rowsDeleted = DoRemove(conn, relPath);
        }
      }

			return rowsDeleted;
		}

    /// <summary>
    /// Remove the row with the given file name
    /// </summary>
    private int DoRemove(SQLiteConnection conn, string fileName)
    {
      int rowsDeleted = 0;
      // Lower-cased to match the stored form.
      fileName = fileName.ToLower();
      AutoBackupErrorItem checkItem = Find(fileName);
      if (checkItem != null)
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = String.Format("DELETE from {0} where {1}=@fileName ", mTableName,	mFileNameColumn);
          cmd.Parameters.Add("@fileName", fileName);
          rowsDeleted = cmd.ExecuteNonQuery();
          DecreaseErrorCount(checkItem);
        }
      }
      else
      {
        // Fallback for a name with no row of its own. Path-missing rows whose stored path is a
        // prefix of the name are collected; for example, c:\data\a\b.txt selects a path-missing
        // row for c:\data\a.
        ArrayList removeIndexes = new ArrayList();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          //Might be a folder. May have all the files underneath to delete
          cmd.CommandText = String.Format("SELECT * FROM {0} WHERE {1} = {2}", mTableName, mErrorIDColumn, RulePathMissing);
          IDataReader reader = cmd.ExecuteReader();
          while (reader.Read())
          {
            // Position 0 is IndexID and position 1 is FileName.
            long indexID = reader.GetInt64(0);
            string filePath = reader.GetString(1);
            if (fileName.StartsWith(filePath))
            {
              removeIndexes.Add(indexID);
            }
          }
        }
        // Deletions run after the reader's command is disposed, each through Remove(long) so the
        // counts drop per row. They aren't added to rowsDeleted, so this branch returns 0.
        foreach(long indexID in removeIndexes)
        {
          Remove(indexID);
        }
      }

      return rowsDeleted;
    }
    

		/// <summary>
		/// Updates a DB entry's time stamp, error ID and
		/// exception message
		/// </summary>
    public int Update(AutoBackupErrorItem item, string fileName)
		{
			// Unlike Add, this leaves the error and warning counts untouched. It returns the rows
			// matched by the lower-cased name, which is 0 if none.
			int rowsUpdated=0;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          rowsUpdated = DoUpdate(conn, item, fileName);
        }
      }

			return rowsUpdated;
		}

    private int DoUpdate(SQLiteConnection conn, AutoBackupErrorItem item, string fileName)
    {
      int rowsUpdated = 0;
      // Lower-cased so the WHERE clause matches the stored name.
      fileName = fileName.ToLower();
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        cmd.CommandText = String.Format("UPDATE {0} SET FileTimeStamp=@b_FileTimeStamp, ErrorID=@b_ErrorID, ExceptionMessage=@b_ExceptionMessage where FileName=@b_FileName", mTableName);
        cmd.Parameters.Add("@b_FileTimeStamp", item.FileTimeStamp.ToFileTime());

        cmd.Parameters.Add("@b_ErrorID", item.ErrorID);
        cmd.Parameters.Add("@b_ExceptionMessage", item.OriginalExceptionMessage);
        cmd.Parameters.Add("@b_FileName", fileName);
        rowsUpdated = cmd.ExecuteNonQuery();
      }
      return rowsUpdated;
    }

		public AutoBackupErrorItem Find(long indexID)
		{
      // Null when no row has this IndexID.
      AutoBackupErrorItem item = null;

      lock(this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          item = DoFind(conn, indexID);
        }
      }

			return item;
		}


    private AutoBackupErrorItem DoFind(SQLiteConnection conn, long indexID)
    {
      AutoBackupErrorItem error = null;
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        cmd.CommandText = String.Format("SELECT * FROM {0} WHERE {1}=\"{2}\"", mTableName, mIndexIDColumn, indexID); 
        IDataReader reader = cmd.ExecuteReader();
        // IndexID is the key, so at most one row is read.
        while (reader.Read())
        {
          error = new AutoBackupErrorItem();
          error.IndexID = reader.GetInt64(0);
          error.FileName = reader.GetString(1);
          error.FileTimeStamp = DateTime.FromFileTime(reader.GetInt64(2));
          error.ErrorID = reader.GetInt64(3);
          // ExceptionMessage is the only column read with a null check, since it is the only one
          // the schema leaves nullable without a default use.
          error.OriginalExceptionMessage = reader.IsDBNull(4) ? null : reader.GetString(4);
        }
      }

      return error;
    }
    
    public AutoBackupErrorItem Find(string relPath)
		{
			AutoBackupErrorItem item = null;

      lock(this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          item = DoFind(conn, relPath);
        }
      }

			return item;
		}


    private AutoBackupErrorItem DoFind(SQLiteConnection conn, string fileName)
    {
      AutoBackupErrorItem error = null;
      // Same lower-casing as on insert, so the caller's case doesn't matter. FileName is unique,
      // so at most one row matches.
      fileName = fileName.ToLower();
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        cmd.CommandText = String.Format("SELECT * FROM {0} WHERE {1}=@fileName", mTableName, mFileNameColumn); 
        cmd.Parameters.Add("@fileName", fileName);
        IDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
          error = new AutoBackupErrorItem();
          error.IndexID = reader.GetInt64(0);
          error.FileName = reader.GetString(1);
          error.FileTimeStamp = DateTime.FromFileTime(reader.GetInt64(2));
          error.ErrorID = reader.GetInt64(3);
          error.OriginalExceptionMessage = reader.IsDBNull(4) ? null : reader.GetString(4);
        }
      }

      return error;
    }

		/// <summary>
		/// Removes all entries in table.
		/// </summary>
		public void Purge()
    {
      // Rows are deleted but the cached counts aren't reset. The next GetErrorCount or
      // GetWarningCount sees the row count differ from their sum and rebuilds them.
      lock (this)
      {
        using (SQLiteConnection conn = this.Connect(mConnectionString, false))
        {
          this.DoClear(conn);
        }
      }
    }

    private void DoClear(SQLiteConnection conn)
    {
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        cmd.CommandText = String.Format("DELETE FROM [{0}]", mTableName);
        cmd.ExecuteNonQuery();
      }
    }

    public void Cleanup()
    {
      lock (this)
      {
        using (SQLiteConnection conn = this.Connect(mConnectionString, false))
        {
          this.DoCleanup(conn);
        }
      }
    }
    
    private void DoCleanup(SQLiteConnection conn)
    {
      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        // VACUUM rebuilds the database file, reclaiming space left by deleted rows.
        cmd.CommandText = "VACUUM";
        cmd.ExecuteNonQuery();
      }
    }
    
    public ArrayList GetAll()
    {
      // The result is a new list, empty when the table is empty.
      ArrayList errorList = null;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          errorList = DoGetAll(conn);
        }
      }
      return errorList;
    }

    private ArrayList DoGetAll(SQLiteConnection conn)
    {
      ArrayList errorList = new ArrayList();
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
        cmd.CommandText = String.Format("SELECT * FROM {0}", mTableName);
        IDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
          AutoBackupErrorItem anItem = new AutoBackupErrorItem();
          anItem.IndexID = reader.GetInt64(0);
          anItem.FileName = reader.GetString(1);
          anItem.FileTimeStamp = DateTime.FromFileTime(reader.GetInt64(2));
          anItem.ErrorID = reader.GetInt64(3);
          anItem.OriginalExceptionMessage = reader.IsDBNull(4) ? null : reader.GetString(4);
          errorList.Add(anItem);
        }
      }

      return errorList;
    }

    private long DoGetCount(SQLiteConnection conn)
    {
      // Stays -1 if the scalar is null or DBNull. The cast expects the driver to return COUNT(*)
      // as a long.
      long count = -1;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
        cmd.CommandText = String.Format("SELECT COUNT(*) FROM {0} ", mTableName);
        object countObj = cmd.ExecuteScalar();

        if (countObj != null && countObj != System.DBNull.Value)
          count = (long)countObj;

      }
      return count;
    }

    public int GetErrorCount()
    {
      long dbCount = 0;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          dbCount = DoGetCount(conn);
          // The counts are rebuilt when the row count differs from their sum. Example: after Purge
          // of 5 rows counted 3 and 2, COUNT is 0, which isn't 5, so both counts are recomputed to
          // 0. While any row lacks a definition the two never agree, so every call rebuilds.
          if (dbCount != (this.mErrorCount + this.mWarningCount))
          {
            DoGetCounts(conn);
          }
        }
      }
      return this.mErrorCount;
    }

    public int GetWarningCount()
    {
      long dbCount = 0;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          dbCount = DoGetCount(conn);
          if (dbCount != (this.mErrorCount + this.mWarningCount))
          {
            DoGetCounts(conn);
          }
        }
      }
      return this.mWarningCount;

    }

    private void DoGetCounts(SQLiteConnection conn)
    {
      // Both counts are reset, then every row is counted again, so the result follows the current
      // ErrorDefinitions.
      this.mErrorCount = 0;
      this.mWarningCount = 0;

      ArrayList errorList = DoGetAll(conn);
      foreach (AutoBackupErrorItem errorItem in errorList)
      {
        AddErrorCount(errorItem);
      }
    }

    private void AddErrorCount(AutoBackupErrorItem item)
    {   
      // Column 1 of the definition row holds the level: ERROR increments mErrorCount and any other
      // level increments mWarningCount. A missing definition or a failed lookup changes nothing; a
      // failure is logged.
      DataRow def = null;
      try
      {
        def = ErrorDefinitions.Instance.Select(item.ErrorID.ToString());

        if(def != null)
        {
          int level = (int)def[1];
          if (level == (int)ErrorDefinitions.ErrorLevel.ERROR)
          {
            this.mErrorCount ++;
          }
          else
          {
            this.mWarningCount ++;
          }
        }
      }
      catch(Exception ex)
      {
        DBG.ERROR("AddErrorCount: " + ex.ToString());
      }
    }

    private void DecreaseErrorCount(AutoBackupErrorItem item)
    {   
      // Only the lookup is inside the try. A failure while reading or casting the level leaves
      // this method as an exception.
      DataRow def = null;
      try
      {
        def = ErrorDefinitions.Instance.Select(item.ErrorID.ToString());
      }
      catch(Exception ex)
      {
        DBG.ERROR("DecreaseErrorCount: " + ex.ToString());
      }

      // Items without a definition were never counted by AddErrorCount.
      if (def == null)
        return;

      int level = (int)def[1];
      if (level == (int)ErrorDefinitions.ErrorLevel.ERROR)
      {
        this.mErrorCount --;
      }
      else {
        this.mWarningCount --;
      }
    }

    private void UpdateErrorCount(AutoBackupErrorItem oldItem, AutoBackupErrorItem newItem)
    {
      if (oldItem != null && newItem != null)
      {
        // If either ErrorID has no definition, indexing the null row throws. The exception is
        // logged and both counts stay unchanged.
        DataRow def = null;
        try
        {
          //Find the level of the old item
          def = ErrorDefinitions.Instance.Select(oldItem.ErrorID.ToString());
          int oldLevel = (int)def[1];

          //Find the level of the new item
          def = ErrorDefinitions.Instance.Select(newItem.ErrorID.ToString());
          int newLevel = (int)def[1];

          // There are only two buckets, so a level change moves one item across. Example: an old
          // ERROR and a new warning level give errors -1 and warnings +1.
          if (oldLevel != newLevel)
          {
            //Error level is changed. Update error/warning count
            if (oldLevel == (int)ErrorDefinitions.ErrorLevel.ERROR)
            {
              this.mErrorCount--;
              this.mWarningCount++;
            }
            else
            {
              this.mWarningCount--;
              this.mErrorCount++;
            }
          }
        }
        catch (Exception ex)
        {
          DBG.ERROR("UpdateErrorCount: " + ex.ToString());
        }
      }
    }

    public AutoBackupErrorItem Peek()
    {
      // The default order is by FileName, giving the alphabetically first row, or null if the
      // table is empty.
      AutoBackupErrorItem peekedItem = null;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          peekedItem = DoPeek(conn, mFileNameColumn);
        }
      }
      return peekedItem;
    }

    public AutoBackupErrorItem Peek(string columnName)
    {
      AutoBackupErrorItem peekedItem = null;
      lock (this)
      {
        using (SQLiteConnection conn = Connect(mConnectionString, false))
        {
          peekedItem = DoPeek(conn, columnName);
        }
      }
      return peekedItem;
    }

    private AutoBackupErrorItem DoPeek(SQLiteConnection conn, string columnName)
    {
      AutoBackupErrorItem peekedItem = null;

      // The column name is formatted into the SQL text, so only the five known columns are
      // accepted; null, empty or any other name falls back to FileName.
      if (columnName == null || columnName == string.Empty)
        columnName = mFileNameColumn;

      if (columnName != mIndexIDColumn && columnName != mFileNameColumn && columnName != mFileTimeStampColumn
        && columnName != mErrorIDColumn && columnName != mExceptionMessageColumn)
        columnName = mFileNameColumn;

      using (SQLiteCommand cmd = conn.CreateCommand())
      {
        // Ascending ORDER BY with LIMIT 1 returns the row with the smallest value in that column.
        cmd.CommandText = String.Format("SELECT * FROM {0} ORDER BY {1} LIMIT 1", mTableName, columnName); 
        IDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
          peekedItem = new AutoBackupErrorItem();
          peekedItem.IndexID = reader.GetInt64(0);
          peekedItem.FileName = reader.GetString(1);
          peekedItem.FileTimeStamp = DateTime.FromFileTime(reader.GetInt64(2));
          peekedItem.ErrorID = reader.GetInt64(3);
          peekedItem.OriginalExceptionMessage = reader.IsDBNull(4) ? null : reader.GetString(4);
        }
      }

      return peekedItem;
    }    
	}
}
