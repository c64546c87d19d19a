/*
 * Persists a download work queue in a SQLite file, keeping file entries in the message_queue table
 * and folder entries in folder_queue, with an isFolder argument choosing the table in most
 * methods. Each public operation opens its own connection through Connect, runs private Do*
 * helpers on it and disposes it, mostly while holding mSyncRoot. Row counts and the summed file
 * size are cached in fields where -1 means not loaded. Readers fill them lazily with DoGetCount or
 * CalculateTotalFileSize, and Enqueue, AddMessagesFromQueue, Dequeue and Purge adjust them
 * alongside their writes. A ManualResetEvent lets consumers wait until items exist. The
 * constructor creates the schema for a new file, or adds the folder table, metadata column and
 * path index to an older one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;

using Finisar.SQLite;

using DataAccessDLL=DrariFen.EvriMex.DataAccess;
using System.IO;
using DrariFen.Utility;
using Google.GData.Client;

namespace DrariFen.EvriMex.MessageQueue {
	/// <summary>
	/// Derives from MarshalByRefObject, so callers in another application domain reach this
	/// instance by reference rather than through a copy.
	/// </summary>
	public class DownloadMessageQueue : MarshalByRefObject, IDownloadMessageQueue	{
		/// <summary>
		/// Holds the delegates added through the Notify event; the accessors change it under a
		/// method-level lock.
		/// </summary>
		private EventArrivedHandler bf;
		private string mDbPath;
		private string mConnectionString;
		/// <summary>
		/// A value of -1 means the count has not been read from the database yet. Whichever reader
		/// first sees -1 runs DoGetCount and caches the result, and writers adjust the cached value
		/// from then on.
		/// </summary>
		private int mFileCount = -1;
		private int mFolderCount = -1;
		/// <summary>
		/// Cached sum of the size column of message_queue, with -1 meaning it must be recomputed by
		/// CalculateTotalFileSize on the next read.
		/// </summary>
		private long mTotalFileSize = -1;

		/// <summary>
		/// Loads the message_queue row count on first use and then serves the cached value, all
		/// under mSyncRoot so a concurrent Enqueue cannot interleave with the load.
		/// </summary>
		public int FileCount {
			get {
				lock(mSyncRoot) {
					if(mFileCount == -1) {
						using(SQLiteConnection conn = Connect(mConnectionString, false)) {
							mFileCount = (int) DoGetCount(conn, false);
						}
					}
					return mFileCount;
				}
			}
		}

		/// <summary>
		/// Same lazy load as FileCount, but over folder_queue.
		/// </summary>
		public int FolderCount {
			get {
				lock(mSyncRoot) {
					if(mFolderCount == -1) {
						using(SQLiteConnection conn = Connect(mConnectionString, false)) {
							mFolderCount = (int) DoGetCount(conn, true);
						}
					}
					return mFolderCount;
				}
			}
		}
		/// <summary>
		/// The getter does not take mSyncRoot itself; CalculateTotalFileSize locks internally.
		/// Writing -1 through the setter forces a fresh sum on the next read.
		/// </summary>
		public long TotalFileSize {
			get {
				if(mTotalFileSize == -1) {
					mTotalFileSize = CalculateTotalFileSize();
				}
				return mTotalFileSize;
			}
			set {
				mTotalFileSize = value;
			}
		}

		/// <summary>
		/// Serializes every queue write and cache update. Locks in C# are reentrant, so methods
		/// holding it can still call CalculateTotalFileSize, which locks it again. GetSyncRoot
		/// hands it out so callers can hold it across several calls.
		/// </summary>
		private object mSyncRoot = new Object();
		/// <summary>
		/// Starts unsignaled. Enqueue and AddMessagesFromQueue set it after each item. Dequeue
		/// resets it when the file count reaches zero, and Purge resets it unconditionally. Threads
		/// waiting on GetWaitHandle therefore block while the file queue is empty.
		/// </summary>
		private ManualResetEvent mQueueContainsItemsSignal = new ManualResetEvent(false);
		/// <summary>
		/// Set by UpdateTable once the metadata column is known to exist or has been added.
		/// </summary>
		private bool bUpdateTable = false;

		public DownloadMessageQueue(string dbPath) {
			mDbPath = dbPath;
			// Synchronous=Off lets SQLite skip waiting for disk flushes, which speeds writes at
			// the cost of durability if power is lost.
			mConnectionString = String.Format("Data Source={0};Version=3;Synchronous=Off", mDbPath);
			// A missing file means a brand-new database. Connect then appends New=True so the
			// driver creates it, and the schema is built from scratch instead of upgraded.
			bool clean = !File.Exists(dbPath);

			//### SQLiteを使用したキュー実装 ###
			DBG.VERBOSE("SQLiteMessageQueue - Connecting to: " + Path.GetFileName(dbPath));
			// This connection is used only for schema work and is disposed before the file
			// attributes are changed below.
			using(SQLiteConnection conn = Connect(mConnectionString, clean)) {
				if(clean) {
					DBG.VERBOSE("SQLiteMessageQueue - creating tables for: " + Path.GetFileName(dbPath));
					CreateTables(conn);
					// Counts stay at -1 so the first read queries the freshly created tables
					// rather than trusting a value set during construction.
					mFileCount = -1;
					mFolderCount = -1;
					DBG.VERBOSE("SQLiteMessageQueue - tables created for: " + Path.GetFileName(dbPath));
				}
				else {
					// Note: This is done for backwards compatibility with the
					// added folder queue table.
					AddFolderTable(conn);
					// Note: This is done for backwards compatibility with the
					// addition of the "metadata" field.
					if(!bUpdateTable)
						this.UpdateTable(conn, "message_queue", "metadata", "text");

					// Note: This is done for backwards compatibility with the
					// addition of the indexes.
					DBG.VERBOSE("SQLiteMessageQueue - creating indices for: " + Path.GetFileName(dbPath));
					// The upgrade steps are in this order: folder table first, then the metadata
					// column, then the path index. Each step is skipped or ignored when it is
					// already present, so reopening an upgraded file changes nothing.
					SQLiteConnection myConn = conn;
					using(SQLiteCommand command = myConn.CreateCommand()) {
						// CREATE INDEX without IF NOT EXISTS throws once the index exists, so any
						// SQLiteException here is treated as "already done".
						try {
							command.CommandText = @"CREATE INDEX ix_path ON [message_queue] ([path])";
							command.ExecuteNonQuery();
						} catch(SQLiteException) {
							// Note: Ignoring exception from attempt to create a duplicate index.
						}
					}
					DBG.VERBOSE("SQLiteMessageQueue - indices created for: " + Path.GetFileName(dbPath));
				}
			}
			// Work around for ticket #819.
			// Setting the SYSTEM attribute causes the DIRTYDIR flag
			// to be set to the value of the SYSTEM attribute, and since
			// our clients are now considered SYSTEM level, and DIRTYDIR
			// can now only be set by SYSTEM, then we have to set DIRTYDIR 
			// on this database too.
			FileInfo info = new FileInfo(dbPath);
			// The OR keeps whatever attributes the file already had and only adds System.
			info.Attributes |= FileAttributes.System;
		}

		// Backward compatibility with old DB versions.
		public void UpdateTable(IDbConnection conn, string tableName, string fieldName, string fieldType) {
			// Adds the column only when the probe says it is missing. bUpdateTable ends true if
			// the column was already there or the ALTER succeeded. Any exception is logged and
			// swallowed, so the constructor continues even if the upgrade fails.
			try {
				if(!this.IsColumnExist(conn, tableName, fieldName)) {
					if(this.AddFieldToTables(conn, tableName, fieldName, fieldType)) {
                        bUpdateTable = true;
					}
				}
				else
					bUpdateTable = true;
			} catch(Exception e) {
				DBG.ERROR("SQLiteDelegate::UpdateTable: " + e.ToString());
			}
		}

		/// <summary>
		/// Probes for a column by selecting it. Any exception, not only a missing-column error, is
		/// read as "does not exist" and logged as a warning. Table and column names are formatted
		/// straight into the SQL, so they must be plain identifiers.
		/// </summary>
		private bool IsColumnExist(IDbConnection conn, string tableName, string fieldName) {
			// Defaults to true so a successful probe needs no extra assignment.
			bool isExist = true;
			try {
				SQLiteConnection myConn = (SQLiteConnection) conn;
				using(SQLiteCommand command = myConn.CreateCommand()) {
					command.CommandText = string.Format("select {0} from {1}",
														fieldName, tableName);
					command.ExecuteScalar();
				}
			} catch(Exception) {
				isExist = false;
				DBG.WARNING(string.Format("DOES NOT EXIST: \"{0}\""
											+ " field to \"{1}\""
											+ " table in {2}",
												fieldName, tableName,
												conn.ConnectionString));
			}
			return isExist;
		}

		/// <summary>
		/// Appends a column with ALTER TABLE. Returns true only when ExecuteNonQuery completed
		/// without throwing; failures are logged and reported as false.
		/// </summary>
		private bool AddFieldToTables(IDbConnection conn, string tableName, string fieldName, string fieldType) {
			bool done = false;
			try {
				SQLiteConnection myConn = (SQLiteConnection) conn;
				using(SQLiteCommand command = myConn.CreateCommand()) {
					command.CommandText = string.Format("ALTER TABLE {0} ADD {1} {2}",
										tableName,
										fieldName,
										fieldType);
					command.ExecuteNonQuery();
					done = true;
					DBG.INFO(string.Format("Add \"{0}\""
										+ " field to \"{1}\" table in {2}",
											fieldName, tableName,
											conn.ConnectionString));
				}
			} catch(Exception e) {
				DBG.ERROR(string.Format(
						"SQLiteDelegate::AddFieldToTables"
					+ " - Adding \"{0}\""
					+ " field to \"{1}\" table in {2} Msg: {3}",
						tableName, fieldName,
						conn.Database, e.ToString()));
			}
			return done;
		}

		/// <summary>
		/// Returns the same object the queue locks on, so a caller that holds it excludes every
		/// locked queue operation.
		/// </summary>
		public object GetSyncRoot() {
			return mSyncRoot;
		}

		/// <summary>
		/// Returned as a WaitHandle so callers can only wait on it; setting and resetting stay
		/// inside this class.
		/// </summary>
		public WaitHandle GetWaitHandle() {
			return mQueueContainsItemsSignal;
		}

		/// <summary>
		/// Overwrites the caller's CommandText with a raw BEGIN, so the command cannot be reused
		/// for its previous statement without resetting it.
		/// </summary>
		public int BeginTransaction(SQLiteCommand cmd) {
			cmd.CommandText = "BEGIN;";
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Counterpart of BeginTransaction; the same command must run it on the same connection
		/// that began the transaction.
		/// </summary>
		public int CommitTransaction(SQLiteCommand cmd) {
			cmd.CommandText = "COMMIT;";
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Applies inserts, then updates, then deletes in one transaction on one connection.
		/// Updates and deletes match rows by gdoc_id rather than by id. The cached counts and total
		/// are not changed here.
		/// </summary>
		public void BatchProcess(ArrayList msgArrayToInsert, ArrayList msgArrayToUpdate, ArrayList msgArrayToDelete, bool isFolder) {
					
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					using(SQLiteTransaction transaction = conn.BeginTransaction()) {
						using (SQLiteCommand command = conn.CreateCommand()) {
							// The same command is reused for every row, so it is bound to the
							// transaction once here.
							command.Transaction = transaction;
									
							foreach(DownloadMessage msg in msgArrayToInsert) {
								// Parameters must be cleared after each row because the helpers
								// add named parameters to the shared command. Otherwise the next
								// row would add the same names a second time.
								DoEnqueue(command, msg, isFolder);
								command.Parameters.Clear();
							}
							foreach(DownloadMessage msg in msgArrayToUpdate) {
								DoUpdate(command, msg, isFolder);
								command.Parameters.Clear();
							}
							foreach(DownloadMessage msg in msgArrayToDelete) {
								DoDelete(command, msg, isFolder);
								command.Parameters.Clear();
							}
						}
						// The helpers catch and log per-row SQL errors, so a failing row does not
						// stop the commit of the rows that succeeded.
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Replaces the whole content of one table with msgArray. The delete and the insert run
		/// under separate locks and connections, so another thread can see the table empty in
		/// between. Cached counts and the total are reset and reloaded on the next read.
		/// </summary>
		public void BatchEnqueue(ArrayList msgArray, bool isFolder) {
			// The memory-stat labels BE01 to BE03 bracket the delete phase and the insert phase so
			// their costs can be told apart in the log.
			GartelixProcess.LogMemStats("BE01", GartelixProcess.Stat.ALL);

			// Please Note: In order to prevent a growing sqlfile size after every inserted row
			// (1) Clear all the rows in the message_queue
			// (2) Do batch insert

			// Clear everything in your SQL file before batch insertion.
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					// isFolder picks the table: true targets folder_queue and false targets
					// message_queue.
					string tablename = (isFolder == true) ? "folder_queue" : "message_queue";
					using(SQLiteCommand command = conn.CreateCommand()) {
						command.CommandText = string.Format("DELETE FROM [{0}]", tablename);
						command.ExecuteNonQuery();
					}
				}
			}
			GartelixProcess.LogMemStats("BE02", GartelixProcess.Stat.ALL);

			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					using(SQLiteTransaction transaction = conn.BeginTransaction()) {
						using (SQLiteCommand command = conn.CreateCommand()) {
							command.Transaction = transaction;
							
							// Each insert reuses the one command, so its parameters are cleared
							// after every row for the same reason as in BatchProcess.
							foreach(DownloadMessage msg in msgArray) {
								DoEnqueue(command, msg, isFolder);
								command.Parameters.Clear();
							}
						}
						transaction.Commit();
					}
				}
				// Only the counter of the rewritten table is invalidated. The total follows
				// message_queue alone, because CalculateTotalFileSize sums only that table.
				if(isFolder) {
					mFolderCount = -1;
				}
				else {
					mFileCount = -1;
					mTotalFileSize = -1;
				}
			}

			GartelixProcess.LogMemStats("BE03", GartelixProcess.Stat.ALL);
		}

		/// <summary>
		/// Upserts one message. DoFind looks for an existing row with the same type and path in
		/// message_queue. If one is found, that row is overwritten and the total is moved by the
		/// size difference. Otherwise a new row is inserted and the count and total grow. The whole
		/// operation runs under mSyncRoot.
		/// </summary>
		public void Enqueue(DownloadMessage msg, string label, bool isFolder) {
			lock(mSyncRoot) {
				bool fileAdded = false; ;	// Don't add to memory copy if problem querying the database.
				long delta = 0;
				// The total must hold a real value before the += below. Otherwise adding to the -1
				// sentinel would leave a sum that is off by one and no longer marked for
				// recomputation.
				if(mTotalFileSize == -1) {
					mTotalFileSize = CalculateTotalFileSize();
				}

				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					// The counter is loaded for the same reason as the total: the increment below
					// has to start from the true row count, not from -1.
					if(isFolder) {
						if(mFolderCount == -1) {
							mFolderCount = (int) DoGetCount(conn, isFolder);
						}
					}
					else {
						if(mFileCount == -1) {
							mFileCount = (int) DoGetCount(conn, isFolder);
						}
					}
					int item_id = DoFind(conn, msg);
					if(item_id != -1) {
						DownloadMessage foundMsg = DoGetByRowId(conn, item_id);
						DoUpdate(conn, msg, item_id);
						// Example: a stored size of 100 and a new size of 250 give a delta of 150.
						// A new size of 40 makes the ulong subtraction wrap, and the unchecked
						// cast back to long yields -60.
						delta = (long) (msg.Size - foundMsg.Size);
						fileAdded = false;
					}
					else {
						// Each SQLiteException is logged and followed by a yield of the time slice
						// before the next try. The retry counter reaches 6 on the sixth failure,
						// which exceeds 5 and rethrows, so there are at most six attempts.
						int retry = 0;
						while(true) {
							try {
								DoEnqueue(conn, msg, label, isFolder);
								fileAdded = true;
								break;
							} catch(SQLiteException sqle) {
								DBG.VERBOSE(sqle.ToString());
								Thread.Sleep(0);
								retry++;
								if(retry > 5) {
									throw sqle;
								}								
							}
						}
					}
				} 
				if(fileAdded) {
					if(isFolder) {
						mFolderCount++;
					}
					else {
						mFileCount++;
					}
					// Goes through the property setter, which just stores the new sum; the value
					// was already loaded above.
					TotalFileSize += (long) msg.Size;
				}
				else {
					TotalFileSize += delta;
				}
				// Set after updates as well as inserts, so any change wakes waiting consumers.
				mQueueContainsItemsSignal.Set();
			}
		}

		/// <summary>
		/// Drains the given queue of DownloadMessageHolder items into one explicit BEGIN/COMMIT
		/// transaction, applying the same find-then-update-or-insert rule and cache adjustments as
		/// Enqueue to each item. The caller's queue is empty afterwards.
		/// </summary>
		public void AddMessagesFromQueue(Queue q, bool isFolder) {
			bool fileAdded;	
			long delta;

			// Unlike Enqueue, the total is not loaded up front here. The TotalFileSize getter
			// below recomputes it whenever it still reads -1.
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					if(isFolder) {
						if(mFolderCount == -1) {
							mFolderCount = (int) DoGetCount(conn, isFolder);
						}
					}
					else {
						if(mFileCount == -1) {
							mFileCount = (int) DoGetCount(conn, isFolder);
						}
					}
				
					using(SQLiteCommand command = conn.CreateCommand()) {
						DBG.VERBOSE("BEGIN TRANSACTION. Queue size = " + q.Count);
						// The explicit BEGIN and COMMIT run through this separate command on the
						// same connection, so every DoFind, DoUpdate and DoEnqueue call in between
						// joins the one transaction.
						IDbCommand cmd = conn.CreateCommand();
						cmd.CommandText = "BEGIN TRANSACTION";
						cmd.ExecuteNonQuery();
						
						while(q.Count > 0) {
							fileAdded = false;
							delta = 0;
							DownloadMessageHolder holder = (DownloadMessageHolder) q.Dequeue();

							int item_id = DoFind(conn, holder.Message);
							if(item_id != -1) {
								DownloadMessage foundMsg = DoGetByRowId(conn, item_id);
								DoUpdate(conn, holder.Message, item_id);
								delta = (long) (holder.Message.Size - foundMsg.Size);
								fileAdded = false;
							}
							else {
								// Same retry rule as in Enqueue: at most six insert attempts,
								// after which the last SQLiteException is rethrown.
								int retry = 0;
								while(true) {
									try {
										DoEnqueue(conn, holder.Message, holder.Label, isFolder);
										fileAdded = true;
										break;
									} catch(SQLiteException sqle) {
										DBG.VERBOSE(sqle.ToString());
										Thread.Sleep(0);
										retry++;
										if(retry > 5) {
											throw sqle;
										}								
									}
								}
							}
	
							if(fileAdded) {
								if(isFolder) {
									mFolderCount++;
								}
								else {
									mFileCount++;
								}
								TotalFileSize += (long) holder.Message.Size;
							}
							else {
								TotalFileSize += delta;
							}
							// The signal is set per item, so consumers can wake before the commit
							// below runs.
							mQueueContainsItemsSignal.Set();
						} 

						DBG.VERBOSE("COMMIT TRANSACTION");
						cmd.CommandText = "COMMIT TRANSACTION";
						cmd.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Removes and returns the oldest row of the chosen table, and isFolder also chooses which
		/// counter is decremented. Returns null when the table is empty.
		/// </summary>
		public DownloadMessage Dequeue(bool isFolder) {
			DownloadMessage msg = null;
			lock(mSyncRoot) {
				// Loaded before the subtraction below so it starts from the real sum rather than
				// from -1.
				if(mTotalFileSize == -1) {
					mTotalFileSize = CalculateTotalFileSize();
				}
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					if(isFolder) {
						if(mFolderCount == -1) {
							mFolderCount = (int) DoGetCount(conn, isFolder);
						}
					}
					else {
						if(mFileCount == -1) {
							mFileCount = (int) DoGetCount(conn, isFolder);
						}
					}
					// Folder rows are read with DoPeek and then removed by the lowest id, which is
					// the same row DoPeek returned. File rows go through DoDequeue, which reads
					// and deletes in one helper.
					if(isFolder) {
						msg = DoPeek(conn, true);
						using(SQLiteCommand command = conn.CreateCommand()) {
							command.CommandText = "DELETE FROM folder_queue WHERE id = (SELECT min(id) FROM folder_queue)";
							command.ExecuteNonQuery();
						}
					}
					else {
						msg = DoDequeue(conn);
					}
				} 
				if(msg != null) {
					if(isFolder) {
						mFolderCount--;
					}
					else {
						mFileCount--;
					}
					// Only file rows take their size out of the total, matching
					// CalculateTotalFileSize, which sums message_queue alone.
					if(!isFolder) {
						TotalFileSize -= (long) msg.Size;
					}
				}
				// Once the file queue is empty, the total is forced to 0 and the signal is reset,
				// so consumers block until the next Enqueue. Folder dequeues never reset the
				// signal.
				if(isFolder == false && mFileCount == 0) {
					// Reset it here just in case.
					TotalFileSize = 0;
					mQueueContainsItemsSignal.Reset();
				}
			}
			
			return msg;
		}
        /// <summary>
        /// Returns the oldest row of the chosen table without removing it, or null when the table
        /// is empty.
        /// </summary>
        public DownloadMessage Peek(bool isFolder)
		{
            DownloadMessage msg = null;
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
                    msg = DoPeek(conn, isFolder);
                }
            }
            return msg;
        }
        /// <summary>
        /// Looks up a row by gdoc_id in the chosen table. When several rows share the id, only the
        /// first one the reader returns is used, and null is returned when none match.
        /// </summary>
        public DownloadMessage Peek(string gDocId, bool isFolder) {
			DownloadMessage msg = null;
			lock(mSyncRoot) {
			 using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					msg = DoPeek(conn, gDocId, isFolder);
                }
            }
            return msg;
        }

		/// <summary>
		/// Fills the chosen cached count if needed and returns it. The return reads the field after
		/// the lock is released.
		/// </summary>
		public int GetCount(bool isFolder)
		{
			lock(mSyncRoot) {
				if(isFolder) {
					if(mFolderCount == -1) {
						using(SQLiteConnection conn = Connect(mConnectionString, false)) {
							mFolderCount = (int) DoGetCount(conn, isFolder);
						}
					}
				}
				else {
					if(mFileCount == -1) {
						using(SQLiteConnection conn = Connect(mConnectionString, false)) {
							mFileCount = (int) DoGetCount(conn, isFolder);
						}
					}
				}
			}
			
			if(isFolder) {
				return mFolderCount;
			}

			return mFileCount;
		}

		/// <summary>
		/// The getter replaces a -1 cache with the computed sum before the cast, so the cast works
		/// on that sum.
		/// </summary>
		public ulong GetBytes() {
			return (ulong) this.TotalFileSize;
		}

		/// <summary>
		/// Takes a snapshot of the whole chosen table ordered by id, including rows that a dequeue
		/// has not yet removed. Returns an empty array when the table is empty.
		/// </summary>
		public Array Copy(bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";
			DownloadMessage[] result = null;
			using(SQLiteConnection conn = Connect(mConnectionString, false)) {
				result = (DownloadMessage[])
							this.DoCopy(conn, tablename);
			}
			return result;
		}

		/// <summary>
		/// The reader indexes follow the column order in CreateTables: 0 id, 1 msg_id, 2 type, 3
		/// path, 4 name, 5 size, 6 result, 7 job_id, 8 rule_id, 9 last_updated, 10 additional_info,
		/// 11 metadata, 12 gfolder_id, 13 gdoc_id, 14 local_path, 15 is_downloaded, 16
		/// downloaded_bytes, 17 downloaded_timestamp.
		/// </summary>
		private Array DoCopy(SQLiteConnection conn, string tableName) {
			ArrayList msgArrayList = new ArrayList();
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = string.Format("SELECT * FROM {0} ORDER BY id", tableName);
				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					DownloadMessage m = new DownloadMessage();
					// last_updated holds a Windows file time, which is the same form the insert
					// and update helpers write with ToFileTime.
					m.LastUpdatedTime = DateTime.FromFileTime(reader.GetInt64(9	));
					m.MessageID = new Guid(reader.GetString(1));
					m.Name = reader.GetString(4);
					m.Path = reader.GetString(3);
					m.Provider = new Guid(reader.GetString(7));
					m.Result = (MessageSinkResultCode) reader.GetInt32(6);
					m.Rule = new	Guid(reader.GetString(8));
					m.Size = (ulong) reader.GetInt64(5);
					m.Type = (Message.MessageTypes) reader.GetInt32(2);
					m.AdditionalInfo = reader.GetString(10);
					m.MetaData = reader.GetString(11);
					m.GParentFolderId = reader.GetString(12);
					m.GDocId = reader.GetString(13);
					m.FileLocalPath = reader.GetString(14);
					m.IsDownloaded = Convert.ToBoolean(reader.GetInt32(15));
					m.DownloadedBytes = reader.GetInt64(16);
					m.DownloadedTimestamp = reader.GetInt64(17);
					msgArrayList.Add(m);
				}
			}
			
			return (DownloadMessage[]) msgArrayList.ToArray(typeof(DownloadMessage));
		}

		/// <summary>
		/// Maps each gdoc_id in message_queue to the AclEntryUri parsed from that row's
		/// additional_info, or to an empty string when the column is NULL or empty.
		/// </summary>
		public Dictionary<String, String> GetAllGDocIDs() {
			Dictionary<String, String> hash;
			using(SQLiteConnection conn = Connect(mConnectionString, false)) {
				hash = this.DoGetAllGDocIDs(conn);
			}
			return hash;
		}
        private Dictionary<String, String> DoGetAllGDocIDs(SQLiteConnection conn) {
			Dictionary<String, String> hash = new Dictionary<String, String>();
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "SELECT gdoc_id, additional_info FROM message_queue";
				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					string gdoc_id = (string)reader["gdoc_id"];
					string additional_info = String.Empty;
					string aclEntryUri = String.Empty;
					if(reader["additional_info"] != DBNull.Value)
						additional_info = (string)reader["additional_info"];
					if(!String.IsNullOrEmpty(additional_info)) {
						DataAccessDLL.FeedbackObject2 feedback = new DataAccessDLL.FeedbackObject2().DeserializeAdditionalInfo(additional_info);
						aclEntryUri = feedback.AclEntryUri;
					}
					// When several rows share a gdoc_id, the first row read wins and later ones
					// are ignored.
					if(!hash.ContainsKey(gdoc_id)) {
						hash[gdoc_id] = aclEntryUri;
					}
				}
			}
			return hash;
		}

		/// <summary>
		/// Same mapping as GetAllGDocIDs, built from folder_queue instead.
		/// </summary>
		public Dictionary<String, String> GetAllGDocFolderIDs() {
			Dictionary<String, String> hash;
			using(SQLiteConnection conn = Connect(mConnectionString, false)) {
				hash = this.DoGetAllGDocFolderIDs(conn);
			}
			return hash;
		}
        /// <summary>
        /// Same steps as DoGetAllGDocIDs, reading folder_queue; duplicate gdoc_ids again keep the
        /// first row read.
        /// </summary>
        private Dictionary<String, String> DoGetAllGDocFolderIDs(SQLiteConnection conn) {
			Dictionary<String, String> hash = new Dictionary<String, String>();
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "SELECT gdoc_id, additional_info FROM folder_queue";
				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					string gdoc_id = (string)reader["gdoc_id"];
					string additional_info = String.Empty;
					string aclEntryUri = String.Empty;
					if(reader["additional_info"] != DBNull.Value)
						additional_info = (string)reader["additional_info"];
					if(!String.IsNullOrEmpty(additional_info)) {
						DataAccessDLL.FeedbackObject2 feedback = new DataAccessDLL.FeedbackObject2().DeserializeAdditionalInfo(additional_info);
						aclEntryUri = feedback.AclEntryUri;
					}
					if(!hash.ContainsKey(gdoc_id)) {
						hash[gdoc_id] = aclEntryUri;
					}
				}
			}
			return hash;
		}

		/// <summary>
		/// Empties the chosen table and restarts its id sequence through DoClear. The counter is
		/// then set straight to 0 without a recount.
		/// </summary>
		public void Purge(bool isFolder) {
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					DoClear(conn, isFolder);
				}
				if(isFolder) {
					mFolderCount = 0;
				}
				else {
					mFileCount = 0;
				}
				// Resets the signal even when only the folder table was purged, so waiters block
				// until the next item is added to either table.
				this.mQueueContainsItemsSignal.Reset();
			}
		}

		/// <summary>
		/// Uses the cached count, loading it first if it is still -1. Returns true only when the
		/// count is exactly zero.
		/// </summary>
		public bool IsEmpty(bool isFolder) {			
			lock(mSyncRoot) {
				if(isFolder) {
					if(mFolderCount == -1) {
						using(SQLiteConnection conn = Connect(mConnectionString, false)) {
							mFolderCount = (int) DoGetCount(conn, isFolder);
						}
					}
				}
				else {
					if(mFileCount == -1) {
						using(SQLiteConnection conn = Connect(mConnectionString, false)) {
							mFileCount = (int) DoGetCount(conn, isFolder);
						}
					}
				}
			}

			if(isFolder) {
				return mFolderCount == 0;
			}

			return mFileCount == 0;
		}

		/// <summary>
		/// Runs VACUUM while holding mSyncRoot, so every locked queue operation waits until the
		/// file has been rebuilt.
		/// </summary>
		public void Cleanup() {
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					DoCleanup(conn);
				}
			}
		}

		public void DoNotify(MessageQueueEventArgs args) {
		}		

		/// <summary>
		/// MethodImplOptions.Synchronized makes each accessor lock on this instance while it
		/// changes bf.
		/// </summary>
		public event EventArrivedHandler Notify {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				bf += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				bf -= value;
			}
		}

		public System.Collections.IEnumerator GetEnumerator() {
			return null;
		}
		/// <summary>
		/// Sums the size column of message_queue. SUM over an empty table returns NULL, which is
		/// treated as 0 and logged. For example, rows sized 100 and 250 give 350.
		/// </summary>
		private long CalculateTotalFileSize() {
			long result = 0;
			
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					using(SQLiteCommand command = conn.CreateCommand()) {
						command.CommandText = "SELECT sum(size) FROM message_queue";
						object scalarResult = command.ExecuteScalar();
					
						if(scalarResult != null && scalarResult != DBNull.Value) {
							result = (long) scalarResult;
						}
						else {
							DBG.VERBOSE("SQLiteMessageQueue::CalculateTotalFileSize() - Unable to retrieve total queue size.");
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Counts message_queue rows whose path equals the argument exactly. ix_path serves this
		/// lookup.
		/// </summary>
		public long GetCountForPath(string path) {
			long result = 0;
			
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					using(SQLiteCommand command = conn.CreateCommand()) {
                        command.CommandText = "SELECT COUNT(id) FROM message_queue where path=@path";
						command.Parameters.Add("@path", path);
						object scalarResult = command.ExecuteScalar();
					
						if(scalarResult != null && scalarResult != DBNull.Value) {
							result = (long) scalarResult;
						}
						else {
							DBG.VERBOSE("SQLiteMessageQueue::CalculateTotalFileSize() - Unable to retrieve total queue size.");
						}
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Reads the lowest-id row of message_queue and then deletes it by the captured id. With an
		/// empty table, item_id stays -1; autoincrement ids are positive, so the delete matches
		/// nothing and null is returned.
		/// </summary>
		private DownloadMessage DoDequeue(SQLiteConnection conn) {
			DownloadMessage msg = null;
			int item_id = -1;

			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "SELECT * FROM message_queue ORDER BY id LIMIT 1";
				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					msg = new DownloadMessage();
					msg.LastUpdatedTime = DateTime.FromFileTime(reader.GetInt64(9));
					msg.MessageID = new Guid(reader.GetString(1));
					msg.Name = reader.GetString(4);
					msg.Path = reader.GetString(3);
					msg.Provider = new Guid(reader.GetString(7));
					msg.Result = (MessageSinkResultCode) reader.GetInt32(6);
					msg.Rule = new	Guid(reader.GetString(8));
					msg.Size = (ulong) reader.GetInt64(5);
					msg.Type = (Message.MessageTypes) reader.GetInt32(2);
					msg.AdditionalInfo = reader.GetString(10);
					msg.MetaData = reader.GetString(11);
					msg.GParentFolderId = reader.GetString(12);
					msg.GDocId = reader.GetString(13);
					msg.FileLocalPath = reader.GetString(14);
					msg.IsDownloaded = Convert.ToBoolean(reader.GetInt32(15));
					msg.DownloadedBytes = reader.GetInt64(16);
					msg.DownloadedTimestamp = reader.GetInt64(17);
					item_id = reader.GetInt32(0);
				}
			}

			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "DELETE FROM message_queue where id = @id";
				command.Parameters.Add("@id", item_id);
				command.ExecuteNonQuery();
			}
			
			return msg;
		}

		/// <summary>
		/// Returns the message_queue row id with the same type and path as msg, or -1 when there is
		/// none.
		/// </summary>
		public int Find(DownloadMessage msg) {
			int result = -1;
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					result = DoFind(conn, msg);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the id of a message_queue row with the given name whose gfolder_id is the empty
		/// string, or -1 when there is none.
		/// </summary>
		public int FindByNameInRootFolder(string fileName) {
			int result = -1;
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					result = DoFindByNameInRootFolder(conn, fileName);
				}
			}
			return result;
		}

		/// <summary>
		/// The loop keeps the id of the last row the reader returns, so with duplicates the result
		/// depends on the order SQLite yields. Without a match, the result stays -1.
		/// </summary>
		private int DoFind(SQLiteConnection conn, DownloadMessage msg) {
			int result = -1;
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "SELECT * FROM message_queue WHERE type = @type AND path = @path";
				
				command.Parameters.Add("@type", (int)msg.Type);
				command.Parameters.Add("@path", msg.Path);

				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					result = reader.GetInt32(0);
				}
			}
			return result;
		}

		private int DoFindByNameInRootFolder(SQLiteConnection conn, string fileName) {
			int result = -1;
			using(SQLiteCommand command = conn.CreateCommand()) {
				// Only an empty-string gfolder_id counts here; a NULL gfolder_id does not equal ''
				// in SQL and never matches.
				command.CommandText = "SELECT * FROM message_queue WHERE name = @name AND gfolder_id = ''";
				
				command.Parameters.Add("@name", fileName);

				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					result = reader.GetInt32(0);
				}
			}
			return result;
		}

		/// <summary>
		/// Loads one message_queue row by id, or returns null when the id does not exist.
		/// </summary>
		private DownloadMessage DoGetByRowId(SQLiteConnection conn, int rowId) {
			DownloadMessage msg = null;
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "SELECT * FROM message_queue WHERE id=@id";
				command.Parameters.Add("@id", rowId);
				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					msg = new DownloadMessage();
					msg.LastUpdatedTime = DateTime.FromFileTime(reader.GetInt64(9));
					msg.MessageID = new Guid(reader.GetString(1));
					msg.Name = reader.GetString(4);
					msg.Path = reader.GetString(3);
					msg.Provider = new Guid(reader.GetString(7));
					msg.Result = (MessageSinkResultCode) reader.GetInt32(6);
					msg.Rule = new	Guid(reader.GetString(8));
					msg.Size = (ulong) reader.GetInt64(5);
					msg.Type = (Message.MessageTypes) reader.GetInt32(2);
					msg.AdditionalInfo = reader.GetString(10);
					msg.MetaData = reader.GetString(11);
					msg.GParentFolderId = reader.GetString(12);
					msg.GDocId = reader.GetString(13);
					msg.FileLocalPath = reader.GetString(14);
					msg.IsDownloaded = Convert.ToBoolean(reader.GetInt32(15));
					msg.DownloadedBytes = reader.GetInt64(16);
					msg.DownloadedTimestamp = reader.GetInt64(17);
				}
			}
			
			return msg;
		}
		/// <summary>
		/// Overwrites every column except id on the message_queue row with the given id. Enqueue
		/// and AddMessagesFromQueue call it after DoFind has located that row.
		/// </summary>
		private void DoUpdate(SQLiteConnection conn, DownloadMessage msg, int rowId) {
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "UPDATE message_queue SET msg_id=@msg_id, type=@type, path=@path, name=@name, size=@size, result=@result, job_id=@job_id, rule_id=@rule_id, last_updated=@last_updated, additional_info=@additional_info, metadata=@metadata, gfolder_id=@gfolder_id, gdoc_id=@gdoc_id, local_path=@local_path, is_downloaded=@isdown, downloaded_bytes=@downsize, downloaded_timestamp=@downtime where id = @id";
				command.Parameters.Add("@msg_id", msg.MessageID.ToString());
				command.Parameters.Add("@type", (int) msg.Type);
				command.Parameters.Add("@path", msg.Path);
				command.Parameters.Add("@name", msg.Name);
				command.Parameters.Add("@size", (long)msg.Size);
				command.Parameters.Add("@result", msg.Result);
				command.Parameters.Add("@job_id", msg.Provider.ToString());
				command.Parameters.Add("@rule_id", msg.Rule.ToString());
				command.Parameters.Add("@last_updated", msg.LastUpdatedTime.ToFileTime());
				command.Parameters.Add("@additional_info", msg.AdditionalInfo);
				command.Parameters.Add("@metadata", msg.MetaData);
				command.Parameters.Add("@gfolder_id", msg.GParentFolderId);
				command.Parameters.Add("@gdoc_id", msg.GDocId);
				command.Parameters.Add("@local_path", msg.FileLocalPath);
				command.Parameters.Add("@isdown", Convert.ToInt32(msg.IsDownloaded));
				command.Parameters.Add("@downsize", msg.DownloadedBytes);
				command.Parameters.Add("@downtime", msg.DownloadedTimestamp);

				command.Parameters.Add("@id", rowId);
	
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Overwrites the rows of the chosen table whose gdoc_id matches, so every row sharing that
		/// gdoc_id is changed and none is changed when it is absent. Parameters are added to the
		/// caller's command, which must clear them afterwards. Errors are logged with their stack
		/// trace and not rethrown.
		/// </summary>
		private void DoUpdate(SQLiteCommand command, DownloadMessage msg, bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";

			try {
				command.CommandText = string.Format("UPDATE [{0}] SET msg_id=@msg_id, type=@type, path=@path, name=@name, size=@size, result=@result, job_id=@job_id, rule_id=@rule_id, last_updated=@last_updated, additional_info=@additional_info, metadata=@metadata, gfolder_id=@gfolder_id, local_path=@local_path, is_downloaded=@isdown, downloaded_bytes=@downsize, downloaded_timestamp=@downtime where gdoc_id = @gdoc_id", tablename);
				command.Parameters.Add("@msg_id", msg.MessageID.ToString());
				command.Parameters.Add("@type", (int) msg.Type);
				command.Parameters.Add("@path", msg.Path);
				command.Parameters.Add("@name", msg.Name);
				command.Parameters.Add("@size", (long)msg.Size);
				command.Parameters.Add("@result", msg.Result);
				command.Parameters.Add("@job_id", msg.Provider.ToString());
				command.Parameters.Add("@rule_id", msg.Rule.ToString());
				command.Parameters.Add("@last_updated", msg.LastUpdatedTime.ToFileTime());
				command.Parameters.Add("@additional_info", msg.AdditionalInfo);
				command.Parameters.Add("@metadata", msg.MetaData);
				command.Parameters.Add("@gfolder_id", msg.GParentFolderId);
				command.Parameters.Add("@local_path", msg.FileLocalPath);
				command.Parameters.Add("@isdown", Convert.ToInt32(msg.IsDownloaded));
				command.Parameters.Add("@downsize", msg.DownloadedBytes);
				command.Parameters.Add("@downtime", msg.DownloadedTimestamp);

				command.Parameters.Add("@gdoc_id", msg.GDocId);
	
				command.ExecuteNonQuery();
			}
			catch(Exception e) {
				DBG.ERROR("DoUpdate exception: " + e.StackTrace);
			}
		}

		/// <summary>
		/// Records download progress on every message_queue row with the given gdoc_id, leaving all
		/// other columns as they are.
		/// </summary>
		public void UpdateMessage(bool isDownloaded, long downloadedBytes, long downloadedTimeStamp, string gDocId) {
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					DoUpdate(conn, isDownloaded, downloadedBytes, downloadedTimeStamp, gDocId);
				}
			}
		}

		/// <summary>
		/// The bool is stored as 0 or 1 through Convert.ToInt32, matching the int column that
		/// DoCopy and the peek helpers read back with Convert.ToBoolean.
		/// </summary>
		private void DoUpdate(SQLiteConnection conn, bool isDownloaded, long downloadedBytes, long downloadedTimeStamp, string gDocId) {
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "UPDATE message_queue SET is_downloaded=@isdown, downloaded_bytes=@downsize, downloaded_timestamp=@downtime where gdoc_id=@gdoc_id";
				command.Parameters.Add("@isdown", Convert.ToInt32(isDownloaded));
				command.Parameters.Add("@downsize", downloadedBytes);
				command.Parameters.Add("@downtime", downloadedTimeStamp);
				command.Parameters.Add("@gdoc_id", gDocId);
	
				command.ExecuteNonQuery();
			}
		}
		/// <summary>
		/// Deletes the rows of the chosen table with msg's gdoc_id. The parameter is added to the
		/// caller's shared command, and errors are logged rather than thrown.
		/// </summary>
		private void DoDelete(SQLiteCommand command, DownloadMessage msg, bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";

			try {
				command.CommandText = string.Format("DELETE FROM {0} where gdoc_id = @gdoc_id", tablename);
				command.Parameters.Add("@gdoc_id", msg.GDocId);
			
				command.ExecuteNonQuery();
			}
			catch(Exception e) {
				DBG.ERROR("DoDelete - problem deleting from db. " + e.StackTrace);
			}
		}
		/// <summary>
		/// Batch insert helper for a caller-owned command. The caller must clear the parameters
		/// after each call, and a failed insert is logged and swallowed, so the caller cannot tell
		/// that it failed.
		/// </summary>
		private void DoEnqueue(SQLiteCommand command, DownloadMessage msg, bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";

			try {
				command.CommandText = string.Format("INSERT INTO [{0}] (msg_id, type, path, name, size, result, job_id, rule_id, last_updated, additional_info, metadata, gfolder_id, gdoc_id, local_path, is_downloaded, downloaded_bytes, downloaded_timestamp) values (@msg_id, @type, @path, @name, @size, @result, @job_id, @rule_id, @last_updated, @additional_info, @metadata, @gfolder_id, @gdoc_id, @local_path, @isdown, @downsize, @downtime)", tablename);

				command.Parameters.Add("@msg_id", msg.MessageID.ToString());
				command.Parameters.Add("@type", (int) msg.Type);
				command.Parameters.Add("@path", msg.Path);
				command.Parameters.Add("@name", msg.Name);
				command.Parameters.Add("@size", (long)msg.Size);
				command.Parameters.Add("@result", msg.Result);
				command.Parameters.Add("@job_id", msg.Provider.ToString());
				command.Parameters.Add("@rule_id", msg.Rule.ToString());
				command.Parameters.Add("@last_updated", msg.LastUpdatedTime.ToFileTime());
				command.Parameters.Add("@additional_info", msg.AdditionalInfo);
				command.Parameters.Add("@metadata", msg.MetaData);
				command.Parameters.Add("@gfolder_id", msg.GParentFolderId);
				command.Parameters.Add("@gdoc_id", msg.GDocId);
				command.Parameters.Add("@local_path", msg.FileLocalPath);
				command.Parameters.Add("@isdown", Convert.ToInt32(msg.IsDownloaded));
				command.Parameters.Add("@downsize", msg.DownloadedBytes);
				command.Parameters.Add("@downtime", msg.DownloadedTimestamp);
	
				command.ExecuteNonQuery();
			}
			catch(Exception e) {
				DBG.ERROR("DoEnqueue - problem inserting into db. " + e.StackTrace);
			}
		}

		/// <summary>
		/// Uses its own command and lets exceptions propagate. That is what lets the retry loops in
		/// Enqueue and AddMessagesFromQueue catch a SQLiteException and try again.
		/// </summary>
		private void DoEnqueue(SQLiteConnection conn, DownloadMessage msg, string label, bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";

			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = string.Format("INSERT INTO [{0}] (msg_id, type, path, name, size, result, job_id, rule_id, last_updated, additional_info, metadata, gfolder_id, gdoc_id, local_path, is_downloaded, downloaded_bytes, downloaded_timestamp) values (@msg_id, @type, @path, @name, @size, @result, @job_id, @rule_id, @last_updated, @additional_info, @metadata, @gfolder_id, @gdoc_id, @local_path, @isdown, @downsize, @downtime)", tablename);

				command.Parameters.Add("@msg_id", msg.MessageID.ToString());
				command.Parameters.Add("@type", (int) msg.Type);
				command.Parameters.Add("@path", msg.Path);
				command.Parameters.Add("@name", msg.Name);
				command.Parameters.Add("@size", (long)msg.Size);
				command.Parameters.Add("@result", msg.Result);
				command.Parameters.Add("@job_id", msg.Provider.ToString());
				command.Parameters.Add("@rule_id", msg.Rule.ToString());
				command.Parameters.Add("@last_updated", msg.LastUpdatedTime.ToFileTime());
				command.Parameters.Add("@additional_info", msg.AdditionalInfo);
				command.Parameters.Add("@metadata", msg.MetaData);
				command.Parameters.Add("@gfolder_id", msg.GParentFolderId);
				command.Parameters.Add("@gdoc_id", msg.GDocId);
				command.Parameters.Add("@local_path", msg.FileLocalPath);
				command.Parameters.Add("@isdown", Convert.ToInt32(msg.IsDownloaded));
				command.Parameters.Add("@downsize", msg.DownloadedBytes);
				command.Parameters.Add("@downtime", msg.DownloadedTimestamp);
	
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Reads the lowest-id row of the chosen table without deleting it, or returns null when
		/// the table is empty.
		/// </summary>
		private DownloadMessage DoPeek(SQLiteConnection conn, bool isFolder)
        {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";
			DownloadMessage msg = null;
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = string.Format("SELECT * FROM {0} ORDER BY id LIMIT 1", tablename);
				IDataReader reader = command.ExecuteReader();
				while (reader.Read()) {
					msg = new DownloadMessage();
					msg.LastUpdatedTime = DateTime.FromFileTime(reader.GetInt64(9));
					msg.MessageID = new Guid(reader.GetString(1));
					msg.Name = reader.GetString(4);
					msg.Path = reader.GetString(3);
					msg.Provider = new Guid(reader.GetString(7));
					msg.Result = (MessageSinkResultCode) reader.GetInt32(6);
					msg.Rule = new Guid(reader.GetString(8));
					msg.Size = (ulong) reader.GetInt64(5);
					msg.Type = (Message.MessageTypes) reader.GetInt32(2);
					msg.AdditionalInfo = reader.GetString(10);
					msg.MetaData = reader.GetString(11);
					msg.GParentFolderId = reader.GetString(12);
					msg.GDocId = reader.GetString(13);
					msg.FileLocalPath = reader.GetString(14);
					msg.IsDownloaded = Convert.ToBoolean(reader.GetInt32(15));
					msg.DownloadedBytes = reader.GetInt64(16);
					msg.DownloadedTimestamp = reader.GetInt64(17);
				}
			}
			return msg;
        }
		/// <summary>
		/// Uses if rather than while, so only the first matching row is read even when several
		/// share the gdoc_id.
		/// </summary>
		private DownloadMessage DoPeek(SQLiteConnection conn, string gDocId, bool isFolder) {
			DownloadMessage msg = null;
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";

			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = string.Format("SELECT * FROM {0} where gdoc_id = @gdoc_id", tablename);
				command.Parameters.Add("@gdoc_id", gDocId);
				
				IDataReader reader = command.ExecuteReader();
				if (reader.Read()) {
					msg = new DownloadMessage();
					msg.LastUpdatedTime = DateTime.FromFileTime(reader.GetInt64(9));
					msg.MessageID = new Guid(reader.GetString(1));
					msg.Name = reader.GetString(4);
					msg.Path = reader.GetString(3);
					msg.Provider = new Guid(reader.GetString(7));
					msg.Result = (MessageSinkResultCode) reader.GetInt32(6);
					msg.Rule = new Guid(reader.GetString(8));
					msg.Size = (ulong) reader.GetInt64(5);
					msg.Type = (Message.MessageTypes) reader.GetInt32(2);
					msg.AdditionalInfo = reader.GetString(10);
					msg.MetaData = reader.GetString(11);
					msg.GParentFolderId = reader.GetString(12);
					msg.GDocId = reader.GetString(13);
					msg.FileLocalPath = reader.GetString(14);
					msg.IsDownloaded = Convert.ToBoolean(reader.GetInt32(15));
					msg.DownloadedBytes = reader.GetInt64(16);
					msg.DownloadedTimestamp = reader.GetInt64(17);
				}
			}
			return msg;
		}

		/// <summary>
		/// Get all SourceQFile entities keyed by GDoc ID.
		/// </summary>
		public Hashtable EnumAllSourceQFilesByGDocID() {
			// Builds a SourceQFileInfo for every message_queue row, keyed by gdoc_id. The indexer
			// assignment lets a later row with the same gdoc_id replace an earlier one, unlike
			// GetAllGDocIDs, where the first row wins.
			Hashtable result = new Hashtable();
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					using(SQLiteCommand command = conn.CreateCommand()) {
						command.CommandText = "SELECT gfolder_id, gdoc_id, local_path, last_updated FROM message_queue";
						IDataReader reader = command.ExecuteReader();
						while(reader.Read()) {
							DataAccessDLL.SourceQFileInfo sQI
								= new DataAccessDLL.SourceQFileInfo(
														reader.GetString(0),	// parentGDocID
														reader.GetString(1),	// srcGDocID
														reader.GetString(2),	// localRelativePath
														DateTime.FromFileTime(reader.GetInt64(3))); // lastUpdated
							result[reader.GetString(1)] = sQI;
						}
					}
				}
            }
			return result;
		}

		/// <summary>
		/// Deletes every message_queue row carrying the given gdoc_id; nothing happens when none
		/// match.
		/// </summary>
		public void RemoveByGDocID(string gDocId) {
			lock(mSyncRoot) {
				using(SQLiteConnection conn = Connect(mConnectionString, false)) {
					using(SQLiteCommand command = conn.CreateCommand()) {
						command.CommandText = "DELETE FROM [message_queue] where [gdoc_id] = @gdocid";
						command.Parameters.Add("@gdocid", gDocId);
						command.ExecuteNonQuery();
					}
                }
            }
        }
		/// <summary>
		/// Deleting the table's entry in SQLITE_SEQUENCE makes AUTOINCREMENT start from 1 again, so
		/// ids after a purge begin afresh.
		/// </summary>
		private void DoClear(SQLiteConnection conn, bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";
			
			SQLiteConnection myConn = conn;
			using(SQLiteCommand command = myConn.CreateCommand()) {
				command.CommandText = string.Format("DELETE FROM [{0}]", tablename);
				command.ExecuteNonQuery();
				command.CommandText = string.Format("DELETE FROM SQLITE_SEQUENCE WHERE name='{0}'", tablename);
				command.ExecuteNonQuery();
			}
		}
		/// <summary>
		/// VACUUM rewrites the whole file to give back the space left by deleted rows, so its run
		/// time grows with the database size.
		/// </summary>
		private void DoCleanup(SQLiteConnection conn) {
			DBG.INFO("Starting db vacuum on: " + Path.GetFileName(mDbPath));
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = "VACUUM";
				command.ExecuteNonQuery();
			}
			DBG.INFO("db vacuum finished on: " + Path.GetFileName(mDbPath));
		}

		/// <summary>
		/// COUNT always returns one row, so the -1 default survives only if the scalar comes back
		/// null or DBNull.
		/// </summary>
		private long DoGetCount(SQLiteConnection conn, bool isFolder) {
			string tablename = (isFolder == true) ? "folder_queue" : "message_queue";
			
			long result = -1;
			using(SQLiteCommand command = conn.CreateCommand()) {
				command.CommandText = string.Format("SELECT COUNT(id) FROM {0}", tablename);
				object scalarResult = command.ExecuteScalar();
				if(scalarResult != null && scalarResult != DBNull.Value){
					result = (long) scalarResult;
				}
			}
			return result;
		}

		/// <summary>
		/// Opens a new connection that the caller owns and must dispose. When clean is true,
		/// New=True asks the driver to create the file. A failed Open closes the connection and
		/// rethrows, and a connection that opens but is not in the Open state raises a
		/// DataException.
		/// </summary>
		private SQLiteConnection Connect(string connString, bool clean) {
			SQLiteConnection conn = new SQLiteConnection();
			if(clean) {
				connString += ";New=True";
			}
			conn.ConnectionString = connString;
			try {
				conn.Open();
			}
			catch {
				conn.Close();
				DBG.ERROR("### SQL:Connect failed 1");
				throw;
			}
			if(conn.State != ConnectionState.Open) {
				DBG.ERROR("### SQL:Connect failed 2");
				throw new DataException(String.Format("failed to connect to '{0}'", connString));
			}
			return conn;
		}
		/// <summary>
		/// Drops only message_queue; folder_queue and the indexes on other tables are left in
		/// place.
		/// </summary>
		private void DropTables(SQLiteConnection conn) {
			SQLiteConnection myConn = conn;
			using(SQLiteCommand command = myConn.CreateCommand()) {
				command.CommandText = @"DROP TABLE [message_queue]";
				command.ExecuteNonQuery();
			}
		}
		private void CreateTables(SQLiteConnection conn) {
			SQLiteConnection myConn = conn;
			using(SQLiteCommand command = myConn.CreateCommand()) {
				command.CommandText = "PRAGMA locking_mode = EXCLUSIVE";
				command.ExecuteNonQuery();
				command.CommandText = "PRAGMA auto_vacuum = 1";
				command.ExecuteNonQuery();

				// The reader helpers use column positions, so adding, removing or reordering
				// columns here means updating every GetInt32, GetInt64 and GetString index that
				// reads these tables.
				command.CommandText = @"CREATE TABLE [message_queue] (
					[id] integer primary key autoincrement not null unique
					, [msg_id] text not null
					, [type] integer not null
					, [path] text NOT NULL
					, [name] text
					, [size] integer
					, [result] integer
					, [job_id] text
					, [rule_id] text
					, [last_updated] long
					, [additional_info] text
					, [metadata] text
					, [gfolder_id] text
					, [gdoc_id] text
					, [local_path] text
					, [is_downloaded] int default 0
					, [downloaded_bytes] long default 0
					, [downloaded_timestamp] long  default 0
				)";
				command.ExecuteNonQuery();

				command.CommandText = @"CREATE INDEX ix_path ON [message_queue] ([path])";
				command.ExecuteNonQuery();

			}
			this.AddFolderTable(conn);
		}

		/// <summary>
		/// Creates folder_queue and its path index only when the table is missing, so calling it on
		/// every open is harmless.
		/// </summary>
		private void AddFolderTable(SQLiteConnection conn) {
						
			SQLiteConnection myConn = conn;

			if(!this.DoesTableExist(myConn, "folder_queue")) {
				using(SQLiteCommand command = myConn.CreateCommand()) {
					command.CommandText = @"CREATE TABLE [folder_queue] (
					[id] integer primary key autoincrement not null unique
					, [msg_id] text not null
					, [type] integer not null
					, [path] text NOT NULL
					, [name] text
					, [size] integer
					, [result] integer
					, [job_id] text
					, [rule_id] text
					, [last_updated] long
					, [additional_info] text
					, [metadata] text
					, [gfolder_id] text
					, [gdoc_id] text
					, [local_path] text
					, [is_downloaded] int default 0
					, [downloaded_bytes] long default 0
					, [downloaded_timestamp] long  default 0
				)";
					command.ExecuteNonQuery();
					command.CommandText = @"CREATE INDEX ix_folderpath ON [folder_queue] ([path])";
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Checks sqlite_master for a table with the given name. The name is formatted into the
		/// SQL, so it must be a plain identifier.
		/// </summary>
		private bool DoesTableExist(SQLiteConnection conn, string tableName) {			
			bool exists = true;

			SQLiteConnection myConn = conn;
			using(SQLiteCommand command = myConn.CreateCommand()) {
				command.CommandText = string.Format("SELECT name FROM sqlite_master WHERE type='table' AND name='{0}' LIMIT 1", tableName);
				IDataReader reader = command.ExecuteReader();
				if(!reader.Read()) {
					exists = false;
				}
			}

			return exists;
		}
	}
}
