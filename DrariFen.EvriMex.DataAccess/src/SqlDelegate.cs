/*
 * Abstract contract for a database provider: connecting, building and dropping the schema, table
 * checks, parameter binding and deleting the database file.
 */
using System;
using System.Data;

namespace DrariFen.EvriMex.DataAccess
{
    public abstract class SqlDelegate
    {
        public abstract String GetConnectionString();
        /// <summary>
        /// In SQLiteDelegate, clean starts a new database with the full schema instead of upgrading
        /// an existing one.
        /// </summary>
        public abstract IDbConnection Connect(String connString, Boolean clean);
        public abstract void Cleanup(IDbConnection conn);
        public abstract void DropTables(IDbConnection conn);
        public abstract void CreateTables(IDbConnection conn);
        public abstract void CreateTable(IDbConnection conn, String tableName);
        public abstract bool DoesTableExist(IDbConnection conn, String tableName);
        public abstract void AddParameter(IDataParameterCollection cmdParams, String name, Object val);
        public abstract void Delete(string dbName);
    }
}
