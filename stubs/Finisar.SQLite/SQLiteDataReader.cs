// Stands in for Finisar.SQLite.SQLiteDataReader, the row reader of the Finisar ADO.NET SQLite
// provider (not served by any registry). It hands on to Mono.Data.Sqlite.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
	/// <summary>
	/// Reads the rows of one query. GetString of a NULL value gives null, since callers read
	/// optional text columns with GetString.
	/// </summary>
	public class SQLiteDataReader : DbDataReader
	{
		private readonly SqliteDataReader mInner;

		internal SQLiteDataReader(SqliteDataReader inner)
		{
			mInner = inner;
		}

		public override bool Read() { return SQLiteException.Run(() => mInner.Read()); }
		public override bool NextResult() { return SQLiteException.Run(() => mInner.NextResult()); }
		public override void Close() { mInner.Close(); }

		public override string GetString(int ordinal)
		{
			return mInner.IsDBNull(ordinal) ? null : mInner.GetString(ordinal);
		}

		public override object this[int ordinal] { get { return mInner[ordinal]; } }
		public override object this[string name] { get { return mInner[name]; } }
		public override int Depth { get { return mInner.Depth; } }
		public override int FieldCount { get { return mInner.FieldCount; } }
		public override bool HasRows { get { return mInner.HasRows; } }
		public override bool IsClosed { get { return mInner.IsClosed; } }
		public override int RecordsAffected { get { return mInner.RecordsAffected; } }
		public override bool GetBoolean(int ordinal) { return mInner.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return mInner.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return mInner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return mInner.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return mInner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return mInner.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return mInner.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return mInner.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return mInner.GetDouble(ordinal); }
		public override IEnumerator GetEnumerator() { return mInner.GetEnumerator(); }
		public override Type GetFieldType(int ordinal) { return mInner.GetFieldType(ordinal); }
		public override float GetFloat(int ordinal) { return mInner.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return mInner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return mInner.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return mInner.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return mInner.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return mInner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return mInner.GetOrdinal(name); }
		public override DataTable GetSchemaTable() { return mInner.GetSchemaTable(); }
		public override object GetValue(int ordinal) { return mInner.GetValue(ordinal); }
		public override int GetValues(object[] values) { return mInner.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return mInner.IsDBNull(ordinal); }
	}
}
