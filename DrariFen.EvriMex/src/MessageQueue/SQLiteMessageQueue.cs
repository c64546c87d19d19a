/*
 * Keeps a persistent message queue in one SQLite table, message_queue, whose autoincrement id sets
 * first-in-first-out order. Each public operation opens a new connection through Connect, runs one
 * or more Do* helpers, and disposes the connection, mostly while holding mSyncRoot. The row count
 * and summed size are cached in mCount and mTotalFileSize, where -1 means not yet read. They are
 * loaded from the database on first need and then adjusted in memory by each enqueue, update,
 * dequeue and purge rather than queried again. A message is identified by its type and path, so
 * enqueuing one that is already stored overwrites that row instead of adding another. A
 * ManualResetEvent is set when items are added and reset when the cached count reaches zero, so
 * consumers can wait on it.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Threading;
using DrariFen.Utility;
using Finisar.SQLite;
using Google.Documents;

namespace DrariFen.EvriMex.MessageQueue
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets callers in another application domain use this queue
	/// by reference instead of receiving a copy.
	/// </summary>
	public class SQLiteMessageQueue : MarshalByRefObject, IMessageQueue
	{
		/// <summary>
		/// Used to build the connection string and to name the file in log lines, including the
		/// vacuum messages.
		/// </summary>
		private string mDbPath;
		private string mConnectionString;
		/// <summary>
		/// Becomes true once UpdateTable finds or adds the metadata column. In a new instance it is
		/// still false when the constructor checks it, so an existing file is always checked.
		/// </summary>
		private bool bUpdateTable = false;
		/// <summary>
		/// Cached row count, where -1 means unknown. Locked callers fill it from DoGetCount on
		/// first use and then keep it in step with their own inserts and deletes.
		/// </summary>
		private int mCount = -1;
		/// <summary>
		/// Cached sum of the size column, where -1 means unknown. It is filled by
		/// CalculateTotalFileSize through the TotalFileSize getter or directly by Enqueue and
		/// Dequeue.
		/// </summary>
		private long mTotalFileSize = -1;
		/// <summary>
		/// The single lock taken by every cache-changing operation. Monitor locks are reentrant, so
		/// CalculateTotalFileSize can lock it again while Enqueue or Dequeue already hold it.
		/// </summary>
		private object mSyncRoot = new object();
		/// <summary>
		/// Starts unsignaled. Enqueue and AddMessagesFromQueue set it, and Dequeue and Purge reset
		/// it once the cached count is zero.
		/// </summary>
		private ManualResetEvent mQueueContainsItemsSignal = new ManualResetEvent(false); 

		public event EventArrivedHandler Notify;
		
		public int Count
		{
			get
			{
				SQLiteConnection sqlite;
				lock (mSyncRoot)
				{
					if (mCount == -1)
					{
						sqlite = Connect(mConnectionString, false);
						try
						{
							// If the COUNT query yields no value, DoGetCount returns -1, so the
							// cache stays unknown and the next access queries again.
							this.mCount = (int)DoGetCount(sqlite);
						}
						finally
						{
							sqlite.Dispose();
						}
					}
					return mCount;
				}
			}
		}
		
		
		/// <summary>
		/// The getter fills the cache on first read. Because `TotalFileSize += n` reads through the
		/// getter first, an unknown cache is loaded before the change is applied: with a table sum
		/// of 400, adding 100 stores 500.
		/// </summary>
		public long TotalFileSize
		{
			get
			{
				if (mTotalFileSize == -1)
				{
					mTotalFileSize = CalculateTotalFileSize();
				}

				return mTotalFileSize;
			}
			set
			{
				mTotalFileSize = value;
			}
		}
		
		public 	SQLiteMessageQueue(string dbPath)
		{
			mDbPath = dbPath;
			// Synchronous=Off stops SQLite from waiting for each write to reach the disk, which
			// trades durability on power loss for speed.
			mConnectionString = String.Format("Data Source={0};Version=3;Synchronous=Off", mDbPath);
			// This is computed before connecting, because opening the connection with New=True
			// creates the file.
			bool empty = !File.Exists(dbPath);

			DBG.VERBOSE("SQLiteMessageQueue - Connecting to: " + Path.GetFileName(dbPath));

            try
			{			
				// When empty is true, Connect appends New=True so that the provider creates a
				// fresh database.
				using (SQLiteConnection sqlite = this.Connect(mConnectionString, empty))
				{
					if (empty)
					{

						DBG.VERBOSE("SQLiteMessageQueue - creating tables for: " + Path.GetFileName(dbPath));
						CreateTables(sqlite);
						// The count is left unknown, so the first operation that needs it reads it
						// from the new table.
						mCount = -1;
						DBG.VERBOSE("SQLiteMessageQueue - tables created for: " + Path.GetFileName(dbPath));
					}
					else
					{
						// GetMessageFromReader, DoEnqueue and DoUpdate all use the metadata
						// column. On an existing file that lacks it, UpdateTable adds it as text
						// before any of those run.
						if (!bUpdateTable)
						{
							UpdateTable(sqlite, "message_queue", "metadata","text");

						}
						DBG.VERBOSE("SQLiteMessageQueue - creating indices for: " + Path.GetFileName(dbPath));
						// The index is attempted on every open of an existing file, and any
						// SQLiteException is ignored, not only the already-exists case.
						using (SQLiteCommand cmd = sqlite.CreateCommand())
						{
							try
							{
								cmd.CommandText = "CREATE INDEX ix_path ON [message_queue] ([path])";
								cmd.ExecuteNonQuery();
							}
							catch (SQLiteException)
							{
								// Do nothing, index already exists
							}
						}
						DBG.VERBOSE("SQLiteMessageQueue - indices created for: " + Path.GetFileName(dbPath));
					}
				}	

				// The System attribute is added after setup on every construction, keeping any
				// attributes the file already has.
				FileInfo fileInfo = new FileInfo(dbPath);
				fileInfo.Attributes |= FileAttributes.System;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Probes for the column by selecting it and issues ALTER TABLE ADD only when the probe
		/// fails. Errors are logged, not thrown, and in that case bUpdateTable keeps its previous
		/// value.
		/// </summary>
		public void UpdateTable(IDbConnection conn, string tableName, string fieldName,string fieldType)
		{
			try
			{
				if (!IsColumnExist(conn, tableName, fieldName))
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
				DBG.ERROR("SQLiteDelegate::UpdateTable: " + ex.ToString());
			}
		}

		/// <summary>
		/// Any exception from the probe counts as "does not exist", whether it comes from a missing
		/// column, a missing table or another failure. Table and column names go into the SQL text
		/// because identifiers cannot be bound as parameters.
		/// </summary>
		private bool IsColumnExist(IDbConnection conn, string tableName, string fieldName)
		{
			bool exists = true;
			try
			{
				SQLiteConnection connection = (SQLiteConnection)conn;
				using (SQLiteCommand cmd = connection.CreateCommand())
				{
					cmd.CommandText = string.Format("select {0} from {1}", fieldName, tableName);
					cmd.ExecuteScalar();
				}
			}
			catch (Exception)
			{
				exists = false;
				DBG.WARNING(String.Format("DOES NOT EXIST: \"{0}\" field to \"{1}\" table in {2}", fieldName, tableName, conn.ConnectionString));
			}

			return exists;
		}

		/// <summary>
		/// Returns true only when the ALTER TABLE statement ran without throwing; a failure is
		/// logged and returns false.
		/// </summary>
		private bool AddFieldToTables(IDbConnection conn, string tableName, string fieldName,string fieldType)
		{
			bool success = false;

			try
			{
				SQLiteConnection connection = (SQLiteConnection)conn;
				using (SQLiteCommand cmd = connection.CreateCommand())
				{
					cmd.CommandText = string.Format("ALTER TABLE {0} ADD {1} {2}", tableName,fieldName,fieldType);
					cmd.ExecuteNonQuery();
					success = true;
					
					DBG.INFO(String.Format("Add \"{0}\" field to \"{1}\" table in {2}", fieldName, tableName, conn.ConnectionString));
				}
			}
			catch (Exception exp)
			{
				DBG.ERROR(String.Format("SQLiteDelegate::AddFieldToTables - Adding \"{0}\" field to \"{1}\" table in {2} Msg: {3}", tableName, fieldName, conn.Database, exp.ToString()));
			}

			return success;
		}

		// IMessageQueue members
		public object GetSyncRoot()
		{
			return mSyncRoot;
		}


        public WaitHandle GetWaitHandle()
        {
            return mQueueContainsItemsSignal;
        }
		
		/// <summary>
		/// Inserts the message, or overwrites the row that has the same type and path. The caches
		/// are loaded first so that the in-memory adjustments apply to a known base.
		/// </summary>
		public void Enqueue(Message msg, string label)
		{
			lock (mSyncRoot)
			{
				bool queueSizeChanged = false;
				long queueSizeDelta = 0;
				SQLiteConnection sqlite = this.Connect(mConnectionString , false);
				try
				{
					if (mCount == -1)
					{
						mCount = (int)DoGetCount(sqlite);
					}

					if (mTotalFileSize == -1)
					{
						mTotalFileSize = CalculateTotalFileSize();
					}

					// Returns -1 when no row matches; if several rows match, it returns the last
					// id read.
					int rowId = DoFind(sqlite, msg);
					if (rowId != -1)
					{
						Message oldMsg = DoGetByRowId(sqlite, rowId);
						DoUpdate(sqlite, msg, rowId); 
						// Size is unsigned, so a smaller new size wraps around. Casting back to
						// long recovers the negative difference under unchecked arithmetic: 120 -
						// 300 gives -180.
						queueSizeDelta = (long)(msg.Size - oldMsg.Size);
						// An update replaces an existing row, so the count must not grow.
						queueSizeChanged = false;
					}
					else
					{
						// Makes up to six insert attempts (tryCount 0 through 5), calling
						// Thread.Sleep(0) between them to yield the time slice; the sixth failure
						// rethrows.
						for (int tryCount = 0; ; tryCount++)
						{
							try
							{
								DoEnqueue(sqlite, msg, label);
								queueSizeChanged = true;
								break;
							}
							catch (SQLiteException exp)
							{
								DBG.VERBOSE(exp.ToString());
								Thread.Sleep(0);
								
								if (tryCount >= 5)
								{
									throw exp;
								}
							}
						}
					}
				}
				finally
				{
					sqlite.Dispose();
				}

				// The caches are adjusted only after the database write succeeded, and still
				// inside the lock.
				if (queueSizeChanged)
				{
					++mCount;
					TotalFileSize += (long)msg.Size;
				}
				else
				{
					// updated
					TotalFileSize += queueSizeDelta;
				}
                
                // Set event
                mQueueContainsItemsSignal.Set();				
			}
		}
		
		/// <summary>
		/// Drains a Queue of MessageHolder items into the table inside one SQLite transaction,
		/// applying the same upsert and cache rules as Enqueue to each item. An item leaves q only
		/// after its row is written.
		/// </summary>
		public void AddMessagesFromQueue(Queue q)
		{
			lock (mSyncRoot)
			{
                SQLiteConnection sqlite = this.Connect(mConnectionString, false);
                try
                {
                    // Only the count is preloaded here; the size cache is loaded by the first
                    // `TotalFileSize +=` through the getter.
                    if (mCount == -1)
                    {
                        mCount = (int)DoGetCount(sqlite);
                    }
                    using (SQLiteCommand cmd = sqlite.CreateCommand())
                    {
                        DBG.VERBOSE("BEGIN TRANSACTION. Queue size = " + q.Count);
                        IDbCommand bc = sqlite.CreateCommand();
                        // One explicit transaction lets SQLite commit all the inserts and updates
                        // once, instead of once per statement.
                        bc.CommandText = "BEGIN TRANSACTION";
                        bc.ExecuteNonQuery();
                        while (q.Count > 0)
                        {
                            bool queueSizeChanged = false;
                            Int64 queueSizeDelta = 0;
                            // Peek is used instead of Dequeue so that an item whose write throws
                            // is still at the head of q.
                            MessageHolder mh = (MessageHolder)q.Peek();
                            DBG.INFO("mItemsForPreInQ_Upload:Dequeuing " + mh.Message.Type + " file: " + mh.Message.Path);
                            int rowId = this.DoFind(sqlite, mh.Message);
                            if (rowId != -1)
                            {
                                Message oldMsg = this.DoGetByRowId(sqlite, rowId);
                                this.DoUpdate(sqlite, mh.Message, rowId);
                                queueSizeDelta = (long)(mh.Message.Size - oldMsg.Size);
                                queueSizeChanged = false;
                            }
                            else
                            {
                                for (int tryCount = 0; ; tryCount++)
                                {
                                    try
                                    {
                                        DBG.INFO("preinq-upload:Enqueuing " + mh.Message.Type + " file: " + mh.Message.Path);
                                        this.DoEnqueue(sqlite, mh.Message, mh.Label);
                                        queueSizeChanged = true;
                                        break;
                                    }
                                    catch (SQLiteException exp)
                                    {
                                        DBG.VERBOSE(exp.ToString());
                                        Thread.Sleep(0);
                                        // Six attempts are made, the same as in Enqueue.
                                        if (tryCount >= 5)
                                        {
                                            // When an exception escapes here, the items processed
                                            // so far are committed first, matching the in-memory
                                            // count and size; the failing item stays in q.
                                            bc.CommandText = "COMMIT TRANSACTION";
                                            bc.ExecuteNonQuery();
                                            throw exp;
                                        }
                                    }
                                }
                            }
                            if (queueSizeChanged)
                            {
                                ++mCount;
                                this.TotalFileSize += (long)mh.Message.Size;
                            }
                            else
                            {
                                this.TotalFileSize += queueSizeDelta;
                            }
                            // The signal is set after each item, so a waiting consumer can wake
                            // during a long batch.
                            mQueueContainsItemsSignal.Set();
                            q.Dequeue();
                        }
                        DBG.VERBOSE("COMMIT TRANSACTION");
                        bc.CommandText = "COMMIT TRANSACTION";
                        bc.ExecuteNonQuery();
                    }
                }
                finally
                {
                    sqlite.Dispose();
                }
			}
		}
		
		/// <summary>
		/// Removes and returns the oldest message, the row with the lowest id, or null when the
		/// table is empty.
		/// </summary>
		public Message Dequeue()
		{
			Message msg = null;
			lock (mSyncRoot)
			{
				SQLiteConnection sqlite = this.Connect(mConnectionString, false);
				try
				{
					if (mCount == -1)
					{
						mCount = (int)DoGetCount(sqlite);
					}

					if (mTotalFileSize == -1)
					{
						mTotalFileSize = CalculateTotalFileSize();
					}

					msg = DoDequeue(sqlite);
				}
				finally
				{
					sqlite.Dispose();
				}

				// A null result leaves both caches as they were.
				if (msg != null)
				{
					--mCount;
					TotalFileSize -= (long)msg.Size;
				}

				// At zero items the size is forced to 0 whatever the subtraction left, and the
				// signal is reset so that waiters block again.
				if (mCount == 0)
				{
					TotalFileSize = 0;
					mQueueContainsItemsSignal.Reset();
				}
			}
			return msg;
		}

		/// <summary>
		/// Reads the oldest row without deleting it and without touching the caches.
		/// </summary>
		public Message Peek()
		{
			Message msg = null;
			lock (mSyncRoot)
			{
				SQLiteConnection sqlite = this.Connect(mConnectionString, false);
				try
				{
					msg = DoPeek(sqlite);
				}
				finally
				{
					sqlite.Dispose();
				}
			}
			return msg;
		}
		
		/// <summary>
		/// Has the same lazy behavior as the Count property.
		/// </summary>
		public int GetCount()
		{
			lock (mSyncRoot)
			{
				if (mCount == -1)
				{
					SQLiteConnection sqlite = this.Connect(mConnectionString, false);
					try
					{
						mCount = (int)DoGetCount(sqlite);
					}
					finally
					{
						sqlite.Dispose();
					}
				}
				return mCount;
			}
		}
		
		/// <summary>
		/// Reads through the TotalFileSize getter, so it can trigger a SUM query the first time.
		/// </summary>
		public ulong GetBytes()
		{
			return (ulong)TotalFileSize;
		}
		
		/// <summary>
		/// Opens its own connection and returns every stored message in queue order; an empty table
		/// gives an empty array.
		/// </summary>
		public Array Copy()
		{
			Message[] ret = null;
			using (SQLiteConnection sqlite = this.Connect(mConnectionString, false))
			{
				ret = (Message[])DoCopy(sqlite);
			}
			return ret;
		}
		
		/// <summary>
		/// Collects rows into an ArrayList, then converts it to a typed Message[] so the caller's
		/// cast succeeds.
		/// </summary>
		Array DoCopy(SQLiteConnection conn)
		{
			ArrayList msgList = new ArrayList();

			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM message_queue ORDER BY id";

				IDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					Message msg = MessageQueue.SQLiteMessageQueue.GetMessageFromReader(reader);
					msgList.Add(msg);
				}
			}

			return (Message[])msgList.ToArray(typeof(Message));
		}
		
		/// <summary>
		/// Maps columns by name and skips any that hold DBNull, so those Message fields keep their
		/// defaults. GUIDs are parsed from the text the writers store. last_updated holds a Windows
		/// file time written with ToFileTime, which FromFileTime turns back into local time.
		/// </summary>
		static Message GetMessageFromReader(IDataReader reader)
		{
			Message msg = new Message();
			if (reader["last_updated"] != System.DBNull.Value)
				msg.LastUpdatedTime = DateTime.FromFileTime(Convert.ToInt64(reader["last_updated"]));
			if (reader["msg_id"] != System.DBNull.Value)
				msg.MessageID = new Guid((string)reader["msg_id"]);
			if (reader["name"] != System.DBNull.Value)
				msg.Name = (string)reader["name"];
			if (reader["path"] != System.DBNull.Value)
				msg.Path = (string)reader["path"];
			if (reader["job_id"] != System.DBNull.Value)
				msg.Provider = new Guid((string)reader["job_id"]);
			if (reader["result"] != System.DBNull.Value)
				msg.Result = (MessageSinkResultCode)Convert.ToInt32(reader["result"]);
			if (reader["rule_id"] != System.DBNull.Value)
				msg.Rule = new Guid((string)reader["rule_id"]);
			if (reader["size"] != System.DBNull.Value)
				msg.Size = Convert.ToUInt64(reader["size"]);
			if (reader["type"] != System.DBNull.Value)
				msg.Type = (Message.MessageTypes)Convert.ToInt32(reader["type"]);
			if (reader["metadata"] != System.DBNull.Value)
				msg.MetaData = (string)reader["metadata"];
			if (reader["additional_info"] != System.DBNull.Value)
				msg.AdditionalInfo = (string)reader["additional_info"];
			if (reader["command"] != System.DBNull.Value)
				msg.Command = (string)reader["command"];
            if (reader["doc_type"] != System.DBNull.Value)
                msg.DocType = (Document.DocumentType)Convert.ToInt32(reader["doc_type"]);
            if (reader["manual_doc_type"] != System.DBNull.Value)
                msg.ManualDocType = (Document.DocumentType)Convert.ToInt32(reader["manual_doc_type"]);
            if (reader["download_type"] != System.DBNull.Value)
                msg.DownloadType = (Document.DownloadType)Convert.ToInt32(reader["download_type"]);
				
			if (reader["gdocid"] != System.DBNull.Value)
				msg.GDocID = (string)reader["gdocid"];
			if (reader["gparent_docid"] != System.DBNull.Value)
				msg.GParentDocID = (string)reader["gparent_docid"];
			if (reader["local_path"] != System.DBNull.Value)
				msg.LocalPath = (string)reader["local_path"];
			if (reader["closet_path"] != System.DBNull.Value)
				msg.ClosetPath = (string)reader["closet_path"];
			if (reader["selfuri"] != System.DBNull.Value)
				msg.SelfUri = (string)reader["selfuri"];
			if (reader["isopen"] != System.DBNull.Value)
				msg.IsOpen = (string)reader["isopen"];

			
			return msg;
		}
		
		/// <summary>
		/// Deletes every row, sets both caches to zero directly, and resets the signal so that
		/// waiters block.
		/// </summary>
		public void Purge()
		{
			lock (mSyncRoot)
			{
				SQLiteConnection sqlite = this.Connect(mConnectionString, false);
				try
				{
					DoClear(sqlite);
				}
				finally
				{
					sqlite.Dispose();
				}
				mCount = 0;
				TotalFileSize = 0;
				mQueueContainsItemsSignal.Reset();
			}
		}
		
		/// <summary>
		/// Fills the count under the lock if it is unknown; an unknown count that the query cannot
		/// resolve stays -1, which reports not empty.
		/// </summary>
		public bool IsEmpty()
		{
			lock (mSyncRoot)
			{
				if (mCount == -1)
				{
					SQLiteConnection sqlite = this.Connect(mConnectionString, false);
					try
					{
						mCount = (int)DoGetCount(sqlite);
					}
					finally
					{
						sqlite.Dispose();
					}
				}
			}
			return mCount == 0;
		}
		
		/// <summary>
		/// Runs VACUUM under the lock so that no queue operation writes while the file is rebuilt.
		/// </summary>
		public void Cleanup()
		{
			lock (mSyncRoot)
			{
				SQLiteConnection sqlite = this.Connect(mConnectionString, false);
				try
				{
					this.DoCleanup(sqlite);
				}
				finally
				{
					sqlite.Dispose();
				}
			}
		}
		
		public void DoNotify(MessageQueueEventArgs args)
		{
		}

		public IEnumerator GetEnumerator()
		{	
			return null;
		}

		// Private methods
		long CalculateTotalFileSize()
		{
			long ret = 0;
			SQLiteConnection sqlite;
			SQLiteCommand cmd;
			object retObj;
			lock (mSyncRoot)
			{
				sqlite = Connect(mConnectionString, false);
				try
				{
					cmd = sqlite.CreateCommand();
					try
					{
						cmd.CommandText = "SELECT sum(size) FROM message_queue";

						retObj = cmd.ExecuteScalar();
						// The provider returns SQLite integers as boxed Int64, so the unboxing
						// cast needs long.
						if (retObj != null && retObj != System.DBNull.Value)
							ret = (long)retObj;
						else
							DBG.VERBOSE("SQLiteMessageQueue::CalculateTotalFileSize() - Unable to retrieve total queue size.");
					}
					finally
					{
						cmd.Dispose();
					}
				}
				finally
				{
					sqlite.Dispose();
				}
			}
			return ret;
		}

		/// <summary>
		/// Counts rows with the given path, whatever their type; it returns 0 when the scalar is
		/// missing.
		/// </summary>
		public long GetCountForPath(string path)
		{
			long ret = 0;
			SQLiteConnection sqlite;
			SQLiteCommand cmd;
			object retObj;
			lock (mSyncRoot)
			{
				sqlite = Connect(mConnectionString, false);
				try
				{
					cmd = sqlite.CreateCommand();
					try
					{
						cmd.CommandText = "SELECT COUNT(id) FROM message_queue where path=@path";
						cmd.Parameters.Add("@path", path);
						retObj = cmd.ExecuteScalar();
						if (retObj != null && retObj != System.DBNull.Value)
							ret = (long)retObj;
						else
							DBG.VERBOSE("SQLiteMessageQueue::CalculateTotalFileSize() - Unable to retrieve total queue size.");
					}
					finally
					{
						cmd.Dispose();
					}
				}
				finally
				{
					sqlite.Dispose();
				}
			}
			return ret;
		}

		/// <summary>
		/// Reads the lowest-id row, then deletes it by id. On an empty table no row is read, ret
		/// stays null, and the delete uses id -1, which matches no autoincrement id.
		/// </summary>
		private Message DoDequeue(SQLiteConnection conn)
		{
			Message ret = null;
			int rowId = -1;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM message_queue ORDER BY id LIMIT 1";

				IDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					ret = new Message();
					ret = MessageQueue.SQLiteMessageQueue.GetMessageFromReader(reader);
					// Column 0 is id, because it is the first column in the CREATE TABLE
					// statement.
					rowId = reader.GetInt32(0);
				}
			}

			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "DELETE FROM message_queue where id = @id";
				cmd.Parameters.Add("@id", rowId);
				cmd.ExecuteNonQuery();
			}
			return ret;
		}

		/// <summary>
		/// Removes a message by path alone. The size cache is loaded through the getter when the
		/// subtraction first reads it.
		/// </summary>
		public Message Dequeue(string filePath)
		{
			Message msg = null;
			lock (mSyncRoot)
			{
				SQLiteConnection sqlite = this.Connect(mConnectionString, false);
				try
				{
					if (mCount == -1)
					{
						mCount = (int)DoGetCount(sqlite);
					}

					msg = DoDequeue(sqlite, filePath);
				}
				finally
				{
					sqlite.Dispose();
				}

				if (msg != null)
				{
					--mCount;
					TotalFileSize -= (long)msg.Size;
				}

				if (mCount == 0)
				{
					TotalFileSize = 0;
					mQueueContainsItemsSignal.Reset();
				}
			}
			return msg;
		}

		/// <summary>
		/// When several rows share the path, for example with different types, only the last row
		/// the reader returns is kept and deleted. Without ORDER BY, the order of those rows is not
		/// fixed.
		/// </summary>
		private Message DoDequeue(SQLiteConnection conn, string filePath)
		{
			Message ret = null;
			int rowId = -1;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM message_queue where path=@path";
				cmd.Parameters.Add("@path", filePath);

				IDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					ret = new Message();
					ret = MessageQueue.SQLiteMessageQueue.GetMessageFromReader(reader);
					rowId = reader.GetInt32(0);
				}
			}

			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "DELETE FROM message_queue where id = @id";
				cmd.Parameters.Add("@id", rowId);
				cmd.ExecuteNonQuery();
			}
			return ret;
		}
		
		/// <summary>
		/// Locked wrapper that returns the row id for the message's type and path, or -1.
		/// </summary>
		public int Find(Message msg)
		{
			int rowId = -1;
			lock (mSyncRoot)
			{
				SQLiteConnection sqlite = this.Connect(mConnectionString, false);
				try
				{
					rowId = DoFind(sqlite, msg);
				}
				finally
				{
					sqlite.Dispose();
				}
			}
			return rowId;
		}

		/// <summary>
		/// Type and path together form a message's identity for updates; the rest of the row is
		/// read but ignored.
		/// </summary>
		int DoFind(SQLiteConnection conn, Message msg)
		{
			int rowId = -1;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM message_queue WHERE type = @type AND path = @path";
				cmd.Parameters.Add("@type", (int)msg.Type);
				cmd.Parameters.Add("@path", msg.Path);

				IDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					rowId = reader.GetInt32(0);
				}
			}
			return rowId;
		}
		
		/// <summary>
		/// Returns null when no row has that id.
		/// </summary>
		Message DoGetByRowId(SQLiteConnection conn, int rowId)
		{
			Message ret = null;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM message_queue WHERE id=@id";
				cmd.Parameters.Add("@id", rowId);

				IDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					ret = new Message();
					ret = MessageQueue.SQLiteMessageQueue.GetMessageFromReader(reader);
				}
			}
			return ret;
		}

		/// <summary>
		/// Rewrites every column except id, so an updated message keeps its original place in queue
		/// order.
		/// </summary>
		void DoUpdate(SQLiteConnection conn, Message msg, int rowId)
		{
			using (SQLiteCommand cmd = conn.CreateCommand())
			{

				cmd.CommandText = "UPDATE message_queue SET msg_id=@msg_id, type=@type, path=@path, name=@name, size=@size, "
					+ "result=@result, job_id=@job_id, rule_id=@rule_id, last_updated=@last_updated, "
					+ "additional_info=@additional_info, command=@command, metadata=@metadata, doc_type = @doc_type, manual_doc_type = @manual_doc_type, download_type = @download_type, "
					+ "gdocid = @gdocid, gparent_docid = @gparent_docid, local_path = @local_path, closet_path = @closet_path, selfuri = @selfuri, isopen = @isopen where id = @id";


				cmd.Parameters.Add("@msg_id", msg.MessageID.ToString());
				cmd.Parameters.Add("@type", (int)msg.Type);
				cmd.Parameters.Add("@path", msg.Path);
				cmd.Parameters.Add("@name", msg.Name);
				cmd.Parameters.Add("@size", (long)msg.Size);
				cmd.Parameters.Add("@result", msg.Result); 
				cmd.Parameters.Add("@job_id", msg.Provider.ToString());
				cmd.Parameters.Add("@rule_id", msg.Rule.ToString());
				cmd.Parameters.Add("@last_updated", msg.LastUpdatedTime.ToFileTime());
				cmd.Parameters.Add("@additional_info", msg.AdditionalInfo);
				cmd.Parameters.Add("@command", msg.Command); 
				cmd.Parameters.Add("@metadata", msg.MetaData);
				cmd.Parameters.Add("@doc_type", (int)msg.DocType);
				cmd.Parameters.Add("@manual_doc_type", (int)msg.ManualDocType);
				cmd.Parameters.Add("@download_type", (int)msg.DownloadType);
				cmd.Parameters.Add("@gdocid", msg.GDocID);
				cmd.Parameters.Add("@gparent_docid", msg.GParentDocID);
				cmd.Parameters.Add("@local_path", msg.LocalPath);
				cmd.Parameters.Add("@closet_path", msg.ClosetPath);
				cmd.Parameters.Add("@selfuri", msg.SelfUri);
				cmd.Parameters.Add("@isopen", msg.IsOpen);
				cmd.Parameters.Add("@id", rowId);

				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The autoincrement id places each new row after all existing ones. GUIDs are stored as
		/// text and the timestamp as a file time, matching how GetMessageFromReader reads them
		/// back.
		/// </summary>
		void DoEnqueue(SQLiteConnection conn, Message msg, string label)
		{
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "INSERT INTO message_queue (msg_id, type, path, name, size, "
					+ "result, job_id, rule_id, last_updated, additional_info, command, metadata, doc_type, manual_doc_type, download_type, gdocid, gparent_docid, local_path, closet_path, selfuri, isopen) "
					+ "values (@msg_id, @type, @path, @name, @size, @result, @job_id, @rule_id, @last_updated, @additional_info, @command, @metadata, @doc_type, @manual_doc_type, @download_type, @gdocid, @gparent_docid, "
					+ "@local_path, @closet_path, @selfuri, @isopen)";
				
				cmd.Parameters.Add("@msg_id", msg.MessageID.ToString());
				cmd.Parameters.Add("@type", (int)msg.Type);
				cmd.Parameters.Add("@path", msg.Path);
				cmd.Parameters.Add("@name", msg.Name);
				cmd.Parameters.Add("@size", (long)msg.Size);
				cmd.Parameters.Add("@result", msg.Result);
				cmd.Parameters.Add("@job_id", msg.Provider.ToString());
				cmd.Parameters.Add("@rule_id", msg.Rule.ToString());
				cmd.Parameters.Add("@last_updated", msg.LastUpdatedTime.ToFileTime());
				cmd.Parameters.Add("@additional_info", msg.AdditionalInfo); 
				cmd.Parameters.Add("@command", msg.Command);
				cmd.Parameters.Add("@metadata", msg.MetaData);
				cmd.Parameters.Add("@doc_type", (int)msg.DocType);
				cmd.Parameters.Add("@manual_doc_type", (int)msg.ManualDocType);
				cmd.Parameters.Add("@download_type", (int)msg.DownloadType);
				cmd.Parameters.Add("@gdocid", msg.GDocID);
				cmd.Parameters.Add("@gparent_docid", msg.GParentDocID);
				cmd.Parameters.Add("@local_path", msg.LocalPath);
				cmd.Parameters.Add("@closet_path", msg.ClosetPath);
				cmd.Parameters.Add("@selfuri", msg.SelfUri);
				cmd.Parameters.Add("@isopen", msg.IsOpen);
				
				cmd.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// Uses the same query as DoDequeue, but without the delete.
		/// </summary>
		Message DoPeek(SQLiteConnection conn)
		{
			Message ret = null;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM message_queue ORDER BY id LIMIT 1";

				IDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					ret = new Message();
					ret = MessageQueue.SQLiteMessageQueue.GetMessageFromReader(reader);
				}
			}
			return ret;
		}
		
		/// <summary>
		/// DELETE does not reset an AUTOINCREMENT sequence in SQLite, so ids keep growing after a
		/// purge.
		/// </summary>
		void DoClear(SQLiteConnection conn)
		{
			SQLiteConnection sqlite = conn;
			using (SQLiteCommand cmd = sqlite.CreateCommand())
			{
				cmd.CommandText = "DELETE FROM [message_queue]";
				cmd.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// VACUUM rebuilds the database file to reclaim free pages. SQLite refuses to run it inside
		/// an open transaction.
		/// </summary>
		void DoCleanup(SQLiteConnection conn)
		{
			DBG.INFO("Starting db vacuum on: " + Path.GetFileName(mDbPath));
			
			SQLiteConnection sqlite = conn;
			using (SQLiteCommand cmd = sqlite.CreateCommand())
			{
				cmd.CommandText = "VACUUM";
				cmd.ExecuteNonQuery();
			}
			
			DBG.INFO("db vacuum finished on: " + Path.GetFileName(mDbPath));
		}
		
		/// <summary>
		/// Returns -1 when the query yields no value, which callers store as "unknown".
		/// </summary>
		long DoGetCount(SQLiteConnection conn)
		{
			long ret = -1;
			using (SQLiteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "SELECT COUNT(id) FROM message_queue";
				object o = cmd.ExecuteScalar();
				if (o != null && o != System.DBNull.Value)
					ret = (long)o;
			}
			return ret;
		}

		/// <summary>
		/// Every call returns a new open connection that the caller owns and must dispose. A failed
		/// open closes the connection and rethrows, and any state other than Open raises
		/// DataException.
		/// </summary>
		SQLiteConnection Connect(string connString, bool clean)
		{
			SQLiteConnection conn = new SQLiteConnection();
			if (clean)
				connString += ";New=True";
			conn.ConnectionString = connString;
			
			try
			{
				conn.Open();
			}
			catch
			{
				conn.Close();
				DBG.ERROR("### SQL:Connect failed 1");
				throw;
			}
			
			if (conn.State != ConnectionState.Open)
			{
				DBG.ERROR("### SQL:Connect failed 2");
				throw new System.Data.DataException(string.Format("failed to connect to '{0}'", connString)); 
			}
			
			return conn;
		}

		void DropTables(SQLiteConnection conn)
		{
			SQLiteConnection sqlite = conn;
			using (SQLiteCommand cmd = sqlite.CreateCommand())
			{
				cmd.CommandText = "DROP TABLE [message_queue]";
				cmd.ExecuteNonQuery();
			}
		}

		void CreateTables(SQLiteConnection conn)
		{
			SQLiteConnection sqlite = conn;
			using (SQLiteCommand cmd = sqlite.CreateCommand())
			{
				cmd.CommandText = "PRAGMA locking_mode = EXCLUSIVE";
				cmd.ExecuteNonQuery();
				
				cmd.CommandText = "PRAGMA auto_vacuum = 1";
				cmd.ExecuteNonQuery();

                // The autoincrement id gives queue order, and the not-null path column is what
                // lookups by path and DoFind filter on. The type-number columns default to 0.
                cmd.CommandText = "CREATE TABLE [message_queue] ( [id] integer primary key autoincrement not null unique, [msg_id] text not null, [type] integer not null, [path] text NOT NULL, [name] text, [size] integer, [result] integer, [job_id] text, [rule_id] text, [last_updated] long, [additional_info] text, [command] text,[metadata] text, [doc_type] integer default 0, [manual_doc_type] integer default 0, [download_type] integer default 0,[gdocid] text, [gparent_docid] text, [local_path] text, [closet_path] text, [selfuri] text, isopen text)";
				cmd.ExecuteNonQuery();

				// Indexes path for DoFind, DoDequeue by path and GetCountForPath; existing files
				// get the same index in the constructor.
				cmd.CommandText = "CREATE INDEX ix_path ON [message_queue] ([path])";
				cmd.ExecuteNonQuery();
			}

		}
	}
}
