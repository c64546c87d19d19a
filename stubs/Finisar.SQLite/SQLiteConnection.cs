// Stands in for Finisar.SQLite.SQLiteConnection, the connection of the Finisar ADO.NET SQLite
// provider (not served by any registry). It hands on to Mono.Data.Sqlite over libsqlite3.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
	/// <summary>
	/// A connection to one SQLite file, set up by a connection string such as
	/// "Data Source=file.db3;Version=3;New=True;Compress=True;Synchronous=Off".
	/// New=True starts a new, empty database file in place of any file at that path; Compress is
	/// accepted and has no effect. The other keys are handed on unchanged.
	/// </summary>
	public class SQLiteConnection : DbConnection
	{
		private string mConnectionString = string.Empty;
		private readonly SqliteConnection mInner = new SqliteConnection();

		public SQLiteConnection()
		{
		}

		internal SqliteConnection Inner
		{
			get { return mInner; }
		}

		public override string ConnectionString
		{
			get { return mConnectionString; }
			set { mConnectionString = value ?? string.Empty; }
		}

		public override string Database
		{
			get { return mInner.Database; }
		}

		public override string DataSource
		{
			get { return mInner.DataSource; }
		}

		public override string ServerVersion
		{
			get { return mInner.ServerVersion; }
		}

		public override ConnectionState State
		{
			get { return mInner.State; }
		}

		public override void Open()
		{
			DbConnectionStringBuilder keys = new DbConnectionStringBuilder();
			keys.ConnectionString = mConnectionString;
			bool createNew = TakeFlag(keys, "New");
			TakeFlag(keys, "Compress");

			object dataSource;
			if (keys.TryGetValue("Data Source", out dataSource))
			{
				// libsqlite3 opens the path itself, so Windows separators are turned into this
				// system's here.
				string path = ((string)dataSource).Replace('\\', Path.DirectorySeparatorChar);
				keys["Data Source"] = path;
				if (createNew && File.Exists(path))
				{
					File.Delete(path);
				}
			}

			mInner.ConnectionString = keys.ConnectionString;
			SQLiteException.Run(() => { mInner.Open(); return 0; });
		}

		private static bool TakeFlag(DbConnectionStringBuilder keys, string name)
		{
			object value;
			if (!keys.TryGetValue(name, out value))
			{
				return false;
			}
			keys.Remove(name);
			return string.Equals(Convert.ToString(value).Trim(), "True", StringComparison.OrdinalIgnoreCase);
		}

		public override void Close()
		{
			mInner.Close();
		}

		public override void ChangeDatabase(string databaseName)
		{
			mInner.ChangeDatabase(databaseName);
		}

		public new SQLiteCommand CreateCommand()
		{
			return new SQLiteCommand(this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		public new SQLiteTransaction BeginTransaction()
		{
			return new SQLiteTransaction(this, SQLiteException.Run(() => mInner.BeginTransaction()));
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SQLiteTransaction(this, SQLiteException.Run(() => mInner.BeginTransaction(isolationLevel)));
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
