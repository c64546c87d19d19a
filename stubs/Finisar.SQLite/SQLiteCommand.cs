// Stands in for Finisar.SQLite.SQLiteCommand, the command of the Finisar ADO.NET SQLite provider
// (not served by any registry). It hands on to Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
	/// <summary>
	/// One SQL text run on its connection, with named parameters such as "@path". Disposing the
	/// command also closes the reader it last returned, so the file is not held after the caller's
	/// using block.
	/// </summary>
	public class SQLiteCommand : DbCommand
	{
		private SQLiteConnection mConnection;
		private SQLiteTransaction mTransaction;
		private readonly SqliteCommand mInner;
		private readonly SQLiteParameterCollection mParameters;
		private SQLiteDataReader mReader;

		internal SQLiteCommand(SQLiteConnection connection)
		{
			mConnection = connection;
			mInner = connection.Inner.CreateCommand();
			mParameters = new SQLiteParameterCollection(mInner.Parameters);
		}

		public override string CommandText
		{
			get { return mInner.CommandText; }
			set { mInner.CommandText = value; }
		}

		public override int CommandTimeout
		{
			get { return mInner.CommandTimeout; }
			set { mInner.CommandTimeout = value; }
		}

		public override CommandType CommandType
		{
			get { return mInner.CommandType; }
			set { mInner.CommandType = value; }
		}

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource
		{
			get { return mInner.UpdatedRowSource; }
			set { mInner.UpdatedRowSource = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return mConnection; }
			set
			{
				mConnection = (SQLiteConnection)value;
				mInner.Connection = mConnection == null ? null : mConnection.Inner;
			}
		}

		public new SQLiteParameterCollection Parameters
		{
			get { return mParameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return mParameters; }
		}

		public new SQLiteTransaction Transaction
		{
			get { return mTransaction; }
			set
			{
				mTransaction = value;
				mInner.Transaction = value == null ? null : value.Inner;
			}
		}

		protected override DbTransaction DbTransaction
		{
			get { return Transaction; }
			set { Transaction = (SQLiteTransaction)value; }
		}

		public override void Cancel()
		{
			mInner.Cancel();
		}

		public override void Prepare()
		{
			SQLiteException.Run(() => { mInner.Prepare(); return 0; });
		}

		protected override DbParameter CreateDbParameter()
		{
			// This stub hands back Mono.Data.Sqlite's own SqliteParameter, not the
			// Finisar.SQLite.SQLiteParameter that the Finisar provider creates.
			return mInner.CreateParameter();
		}

		public override int ExecuteNonQuery()
		{
			return SQLiteException.Run(() => mInner.ExecuteNonQuery());
		}

		public override object ExecuteScalar()
		{
			return SQLiteException.Run(() => mInner.ExecuteScalar());
		}

		public new SQLiteDataReader ExecuteReader()
		{
			return (SQLiteDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			CloseReader();
			mReader = new SQLiteDataReader(SQLiteException.Run(() => mInner.ExecuteReader(behavior)));
			return mReader;
		}

		private void CloseReader()
		{
			if (mReader != null)
			{
				mReader.Close();
				mReader = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CloseReader();
				mInner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
