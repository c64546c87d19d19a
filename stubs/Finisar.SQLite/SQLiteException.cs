// Stands in for Finisar.SQLite.SQLiteException, the error type of the Finisar ADO.NET SQLite
// provider (not served by any registry). Raised in place of Mono.Data.Sqlite's exception.
using System;
using System.Data.Common;

namespace Finisar.SQLite
{
	/// <summary>
	/// An error reported by the SQLite engine. Message is the engine's own text (for example
	/// "database disk image is malformed"), which callers compare against.
	/// </summary>
	public class SQLiteException : DbException
	{
		public SQLiteException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Runs one call into Mono.Data.Sqlite, turning its exception into this type. Mono puts a
		/// title line before the engine's text, so only the last line is kept.
		/// </summary>
		internal static T Run<T>(Func<T> call)
		{
			try
			{
				return call();
			}
			catch (Mono.Data.Sqlite.SqliteException e)
			{
				string message = e.Message ?? string.Empty;
				int newLine = message.LastIndexOf('\n');
				throw new SQLiteException(message.Substring(newLine + 1).Trim(), e);
			}
		}
	}
}
