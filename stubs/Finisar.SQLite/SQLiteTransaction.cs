// Stands in for Finisar.SQLite.SQLiteTransaction, the transaction of the Finisar ADO.NET SQLite
// provider (not served by any registry). It hands on to Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
	/// <summary>
	/// A transaction begun by SQLiteConnection.BeginTransaction; disposing it without Commit rolls
	/// it back.
	/// </summary>
	public class SQLiteTransaction : DbTransaction
	{
		private readonly SQLiteConnection mConnection;
		private readonly SqliteTransaction mInner;

		internal SQLiteTransaction(SQLiteConnection connection, SqliteTransaction inner)
		{
			mConnection = connection;
			mInner = inner;
		}

		internal SqliteTransaction Inner
		{
			get { return mInner; }
		}

		protected override DbConnection DbConnection
		{
			get { return mConnection; }
		}

		public override IsolationLevel IsolationLevel
		{
			get { return mInner.IsolationLevel; }
		}

		public override void Commit()
		{
			SQLiteException.Run(() => { mInner.Commit(); return 0; });
		}

		public override void Rollback()
		{
			SQLiteException.Run(() => { mInner.Rollback(); return 0; });
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mInner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
