// Stands in for Finisar.SQLite.SQLiteParameterCollection, the parameter list of a command in the
// Finisar ADO.NET SQLite provider (not served by any registry). It hands on to Mono.Data.Sqlite.
using System;
using System.Collections;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
	/// <summary>
	/// The parameters of one SQLiteCommand. Add(name, value) binds value to the placeholder of
	/// that name, e.g. Add("@path", path) for "... where path=@path"; a null value binds NULL.
	/// </summary>
	public class SQLiteParameterCollection : DbParameterCollection
	{
		private readonly SqliteParameterCollection mInner;

		internal SQLiteParameterCollection(SqliteParameterCollection inner)
		{
			mInner = inner;
		}

		public DbParameter Add(string parameterName, object value)
		{
			return mInner.AddWithValue(parameterName, value);
		}

		public override int Count { get { return mInner.Count; } }
		public override object SyncRoot { get { return mInner.SyncRoot; } }
		public override int Add(object value) { return mInner.Add(value); }
		public override void AddRange(Array values) { mInner.AddRange(values); }
		public override void Clear() { mInner.Clear(); }
		public override bool Contains(object value) { return mInner.Contains(value); }
		public override bool Contains(string value) { return mInner.Contains(value); }
		public override void CopyTo(Array array, int index) { mInner.CopyTo(array, index); }
		public override IEnumerator GetEnumerator() { return mInner.GetEnumerator(); }
		protected override DbParameter GetParameter(int index) { return mInner[index]; }
		protected override DbParameter GetParameter(string parameterName) { return mInner[parameterName]; }
		public override int IndexOf(object value) { return mInner.IndexOf(value); }
		public override int IndexOf(string parameterName) { return mInner.IndexOf(parameterName); }
		public override void Insert(int index, object value) { mInner.Insert(index, value); }
		public override void Remove(object value) { mInner.Remove(value); }
		public override void RemoveAt(int index) { mInner.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { mInner.RemoveAt(parameterName); }
		protected override void SetParameter(int index, DbParameter value) { mInner[index] = (SqliteParameter)value; }
		protected override void SetParameter(string parameterName, DbParameter value) { mInner[parameterName] = (SqliteParameter)value; }
	}
}
