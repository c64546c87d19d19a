/*
 * Keeps a single row of usage metrics in a SQLite file and lets callers create, migrate, read,
 * overwrite and increment it. When the file is missing, the constructor creates it with the full
 * metricinfo table. When the file exists, it adds any late columns. It then reads a rule XML that
 * can turn CanSendMetricData off and list fields to ignore. Each public method takes the static
 * lock, opens its own connection through Connect and passes it to a private overload that runs SQL
 * against the row with id 1. Get_MetricInfo checks for that row, inserts defaults on first use,
 * and otherwise reads the row back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Finisar.SQLite;
using System.Data.Common;
using System.Xml;

namespace DrariFen.Utility
{
public class MetricInfoDB
{
    /// <summary>
    /// Built once in the constructor as "Data Source=&lt;dbName&gt;;Version=3"; Connect appends
    /// ";New=True" only when it creates a new file.
    /// </summary>
    private string mConnectionString;

    /// <summary>
    /// Only exposed here, not consulted by any method in this class; the constructor sets it to
    /// false when the rule XML's first MetricInfo element has a Send attribute other than "1".
    /// </summary>
    public bool CanSendMetricData
    {
        get { return _canSendMetricData; }
        set { _canSendMetricData = value; }
    }
    /// <summary>
    /// Holds the Name attributes of IgnoredField elements. List.Contains compares case-sensitively,
    /// so an entry "NFD" does not block updates to "nfd".
    /// </summary>
    private List<string> mIgnoredFields = new List<string>();
    /// <summary>
    /// Starts true, so a missing rule file, a missing Send attribute or an XML load failure leaves
    /// sending enabled.
    /// </summary>
    private bool _canSendMetricData = true;

		// constructor
    public MetricInfoDB(string dbName, string ruleXML)
    {
        mConnectionString = string.Format("Data Source={0};Version=3", dbName);

        // A missing file takes the clean path: Connect creates the file and the complete table, so
        // no column migration is needed, and the using block closes the connection at once.
        if (!File.Exists(dbName))
        {
            using (SQLiteConnection conn = Connect(mConnectionString, true))
            {
                if (null == conn)
                {
                    throw new DataException(string.Format("failed to connect to '{0}'", mConnectionString));
                }
            } // using SQLiteConnection conn
        }
        else
        {
            // An existing file may lack the dmf, golf and gorf columns; UpdateTable adds whichever
            // are absent.
            using (SQLiteConnection conn = Connect(mConnectionString, false))
            {
                if (null != conn)
                {
                    UpdateTable(conn);
                }
            }
        }

        // Rules are read only after the database is ready. Any parsing exception is logged and
        // swallowed, so construction succeeds with whatever settings were read before the failure.
        if (File.Exists(ruleXML))
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ruleXML);

                // Only the first MetricInfo element is consulted; any later ones have no effect.
                XmlNodeList metricinfoNodeList = doc.GetElementsByTagName("MetricInfo");

                // Example: Send="0" or Send="yes" turns sending off; Send="1" or no Send attribute
                // leaves it on.
                if (metricinfoNodeList != null && metricinfoNodeList.Count > 0 && metricinfoNodeList[0].Attributes["Send"] != null && metricinfoNodeList[0].Attributes["Send"].Value != "1")
                {
                    CanSendMetricData = false;
                }

                XmlNodeList ignoredFieldNodeList = doc.GetElementsByTagName("IgnoredField");

                if (ignoredFieldNodeList != null && ignoredFieldNodeList.Count > 0)
                {
                    foreach (XmlNode node in ignoredFieldNodeList)
                    {
                        // An IgnoredField without a Name attribute throws here. The catch below
                        // logs it, so names added earlier are kept and the remaining elements are
                        // skipped.
                        mIgnoredFields.Add(node.Attributes["Name"].Value);
                    }
                }
            }
            catch (Exception e)
            { DBG.ERROR(e.ToString()); }
        }
    }   // constructor MetricInfoDB()


    private string GetConnectionString() { return mConnectionString; }

    /// <summary>
    /// Returns an open connection that the caller must dispose; every caller here wraps it in
    /// using. A connection that does not reach the Open state raises DataException instead of being
    /// returned.
    /// </summary>
    private SQLiteConnection Connect(string connString, bool clean)
    {
        SQLiteConnection conn = new SQLiteConnection();

        // Only if we [re]create an entirely new file is the New flag needed to create it.
        if (clean)
        {
            connString += ";New=True";
        }

        conn.ConnectionString = connString;

        conn.Open();

        if (conn.State != ConnectionState.Open)
        {
            throw new DataException(string.Format("failed to connect to '{0}'", connString));
        }

        // The table is created on the same connection that created the file, before any caller can
        // see the empty database.
        if (clean)
        {
            CreateTable(conn);
        }

        return conn;
    }

    /// <summary>
    /// VACUUM rebuilds the database file to give back free pages; it does not take mSyncRoot
    /// itself.
    /// </summary>
    private void Cleanup(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "VACUUM";
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Removes the metricinfo table with its row and schema; IsExist and every update would then
    /// fail until CreateTable runs again.
    /// </summary>
    private void DropTable(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "DROP TABLE metricinfo";
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Migrates older files to the current schema. Each column is added with default 0, so the
    /// existing row reads 0 for it. The three checks are independent, so their order does not
    /// matter.
    /// </summary>
    private void UpdateTable(SQLiteConnection conn)
    {
        if (!IsColumnExist(conn, "metricinfo", "dmf"))
        {
            AddFieldToTables(conn, "metricinfo", "dmf", "int default 0");
        }

        if (!IsColumnExist(conn, "metricinfo", "golf"))
        {
            AddFieldToTables(conn, "metricinfo", "golf", "int default 0");
        }

        if (!IsColumnExist(conn, "metricinfo", "gorf"))
        {
            AddFieldToTables(conn, "metricinfo", "gorf", "int default 0");
        }
    }

    /// <summary>
    /// Probes by selecting the column: any exception, including a missing table, counts as an
    /// absent column. The failure is logged as a warning and not rethrown.
    /// </summary>
    private bool IsColumnExist(SQLiteConnection conn, string tableName, string fieldName)
    {
        bool exist = true;

        try
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("select {0} from {1}", fieldName, tableName);
                cmd.ExecuteScalar();
            }
        }
        catch (Exception)
        { 
            exist = false;
            DBG.WARNING(string.Format("DOES NOT EXIST: \"{0}\" field to \"{1}\" table in {2}", fieldName, tableName, conn.ConnectionString));
        }

        return exist;
    }

    /// <summary>
    /// Returns true only when ALTER TABLE runs. Failures are logged and return false, so
    /// UpdateTable and the constructor continue with the column still missing.
    /// </summary>
    private bool AddFieldToTables(SQLiteConnection conn, string tableName, string fieldName, string fieldType)
    {
        bool success = false;

        try
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("ALTER TABLE {0} ADD {1} {2}", tableName, fieldName, fieldType);
                cmd.ExecuteNonQuery();
                success = true;
                DBG.INFO(string.Format("Add \"{0}\" field to \"{1}\" table in {2}", fieldName, tableName, conn.ConnectionString));
            }
        }
        catch (Exception e)
        {
            DBG.ERROR(string.Format("GoogleDocsDBManager::AddFieldToTables - Adding \"{0}\" field to \"{1}\" table in {2} Msg: {3}", fieldName, tableName, conn.Database, e.ToString()));// logs to event log
        }

        return success;
    }

    // only plain column names may be placed into the SQL text
    private static bool IsValidFieldName(string field)
    {
        if (string.IsNullOrEmpty(field)) return false;

        foreach (char ch in field)
        {
            // Example: "nfd" and "gorf_2" pass; "nfd=0" fails on '=' and "nf d" fails on the
            // space. char.IsLetterOrDigit also accepts non-ASCII letters.
            if (!(char.IsLetterOrDigit(ch) || ch == '_')) return false;
        }

        return true;
    }

    #region Update
    /// <summary>
    /// Stores DateTime.Ticks in lsd, the same encoding that Retrieve_MetricInfo turns back into a
    /// date with new DateTime(ticks).
    /// </summary>
    public void Update_LastSyncDate(DateTime date)
    {
        lock (MetricInfoDB.mSyncRoot)
        {
            using (SQLiteConnection conn = Connect(GetConnectionString(), false))
            {
                Update_LastSyncDate(conn, date);
            }
        }
    }

    private void Update_LastSyncDate(SQLiteConnection conn, DateTime date)
    {
        // Targets only row id 1; if that row was never created, the update changes zero rows and
        // nothing reports it.
        string sql = "UPDATE metricinfo SET lsd=@lsd WHERE id=1";
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql;
            comm.Parameters.Add("@lsd", date.Ticks);
            comm.ExecuteNonQuery();
        }
    }

    // additional integer value
    public void Update_FieldValue(string field, long value, bool bAdd)
    {
        // Ignored or malformed names return silently before any lock or connection is taken, so
        // callers get no signal that nothing was written.
        if (mIgnoredFields.Contains(field) || !IsValidFieldName(field)) return;

        lock (MetricInfoDB.mSyncRoot)
        {
            using (SQLiteConnection conn = Connect(GetConnectionString(), false))
            {
                Update_FieldValue(conn, field, value, bAdd);
            }
        }
    }

    private void Update_FieldValue(SQLiteConnection conn, string field, long value, bool bAdd)
    {
        // Example: field "nfd", value 5 and bAdd true build "UPDATE metricinfo SET nfd=nfd+5 WHERE
        // id=1"; bAdd false gives "nfd=nfd-5". The name goes straight into the SQL text, which is
        // why the public overload checks it first.
        string sql = string.Format("UPDATE metricinfo SET {0}={0}{1}{2} WHERE id=1", field, bAdd?"+":"-", value);
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql;
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Follows the same path as Update_FieldValue, with an int amount instead of a long.
    /// </summary>
    public void Update_FieldValueCount(string field, int count, bool bAdd)
    {
        if (mIgnoredFields.Contains(field) || !IsValidFieldName(field)) return;

        lock (MetricInfoDB.mSyncRoot)
        {
            using (SQLiteConnection conn = Connect(GetConnectionString(), false))
            {
                Update_FieldValueCount(conn, field, count, bAdd);
            }
        }
    }

    private void Update_FieldValueCount(SQLiteConnection conn, string field, int count, bool bAdd)
    {
        {
            // Example: field "af", count 2 and bAdd false build "UPDATE metricinfo SET af=af-2
            // WHERE id=1".
            string sql = string.Format("UPDATE metricinfo SET {0}={0}{1}{2} WHERE id=1", field, bAdd ? "+" : "-", count);
            using (SQLiteCommand comm = conn.CreateCommand())
            {
                comm.CommandText = sql;
                comm.ExecuteNonQuery();
            }
        }
    }
    #endregion

    #region create
    // see if the metricinfo row is initied
    private int IsExist()
    {
        // -1 means no row was found.
        int id = -1;

        lock (MetricInfoDB.mSyncRoot)
        {
            using (SQLiteConnection conn = Connect(GetConnectionString(), false))
            {
                id = IsExist(conn);
            }
        }

        return id;
    }

    // see if the metricinfo row is initied
    private int IsExist(SQLiteConnection conn)
    {
        int id = -1;
        // Returns the id of whichever row comes first, not specifically id 1. On an empty table
        // ExecuteScalar yields null and id stays -1.
        string sql = "SELECT id FROM metricinfo LIMIT 1";

        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql;

            Object count = comm.ExecuteScalar();

            if (count != null && count != DBNull.Value)
            {
                id = Convert.ToInt32(count);
            }
        }

        return id;
    }   // IsExist()

    /// <summary>
    /// Called only from Connect on the clean path, right after the file is created.
    /// </summary>
    private void CreateTable(SQLiteConnection conn)
    {
        // ll and lsd hold DateTime ticks, tsd and tsu are doubles, every counter defaults to 0 and
        // the text columns default to NULL.
        string sql = "CREATE TABLE metricinfo(id integer primary key, pk text default NULL,ma text default NULL,ei text default NULL,v text default NULL, lo text default NULL,bl text default NULL,nfd int default 0,nft int default 0, nfr int default 0,nf int default 0,af int default 0,fc int default 0,cr int default 0, tfd int default 0,tiu int default 0,doc int default 0,pdf int default 0,ppt int default 0, xls int default 0,gdoc int default 0,gppt int default 0,gxls int default 0, shi int default 0, sti int default 0,col int default 0,odb int default 0, rt int default 0,rr int default 0,src int default 0,tsd double default 0,tsu double default 0, ll long default 0,lsd long default 0, dmf int default 0, golf int default 0, gorf int default 0)";

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            // Exclusive locking mode applies only to this connection, which the constructor's
            // using block closes.
            cmd.CommandText = "PRAGMA LOCKING_MODE = EXCLUSIVE";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "PRAGMA AUTO_VACUUM = 1"; // to automatically reclaim unused space upon table drops. Also: incremental, which requires additional intervention but has better performance.
            cmd.ExecuteNonQuery();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
    }   // CreateTable()
    #endregion

    #region retrieve
    // retrieve the metricinfo from table
    //   or create one and insert it in the table
    // return it
    public MetricInfo Get_MetricInfo()
    {
        // On first use, this default-constructed object is both inserted and returned.
        MetricInfo mi = new MetricInfo();

        int pos = -1;

        pos = IsExist();    // Uses its own connection; best to call with none open

        // The existence check and the following insert or read each take the lock separately, so
        // another thread can act in between; Add_MetricInfo checks again inside its own lock for
        // that reason.
        if (pos == -1)
        { // first time to add
            Update_MetricInfo(mi);
        }
        else
        {
            mi = Retrieve_MetricInfo();  // this uses its own connection
        }

        return mi;
    }   // get MetricInfo()

    // if the metric object is not exist
    // create one
    // add it in the table
    public int Update_MetricInfo(MetricInfo metricinfo)
    {
        int id = -1;

        lock (MetricInfoDB.mSyncRoot)
        {
            using (SQLiteConnection conn = Connect(GetConnectionString(), false))
            {
                id = Add_MetricInfo(conn, metricinfo);
            }
        }

        return id;
    }   // Update_MetricInfo()

    private int Add_MetricInfo(SQLiteConnection conn, MetricInfo metricinfo)
    {
        int id = -1;
        // Checked again on the locked connection, so a row created since Get_MetricInfo's check is
        // overwritten instead of meeting a second insert with primary key 1.
        id = IsExist(conn);
        if (id != -1)
        {
            Update_MetricInfo(conn, metricinfo);
            return id;
        }

        string sql;
        // The id is fixed at 1, keeping the single row that every other statement addresses with
        // WHERE id=1. The column order differs from CREATE TABLE, which does no harm because the
        // columns are named.
        sql = "INSERT INTO metricinfo(id,pk,ma,ei,v,lo,bl,nfd,nft,nfr,nf,af,fc,cr,tfd,tiu,gdoc,doc,gxls,xls,gppt,ppt,pdf,shi,sti,col,odb,rt,rr,src,tsd,tsu,ll,lsd,dmf,golf,gorf)";
        sql += " values(1,@pk,@ma,@ei,@v,@lo,@bl,@nfd,@nft,@nfr,@nf,@af,@fc,@cr,@tfd,@tiu,@gdoc,@doc,@gxls,@xls,@gppt,@ppt,@pdf,@shi,@sti,@col,@odb,@rt,@rr,@src,@tsd,@tsu,@ll,@lsd,@dmf,@golf,@gorf)";

        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql;

            comm.Parameters.Add("@pk", metricinfo.mProductKey);
            comm.Parameters.Add("@ma", metricinfo.mMacAddress);
            comm.Parameters.Add("@ei", metricinfo.mESellerID);
            comm.Parameters.Add("@v", metricinfo.mVersion);
            comm.Parameters.Add("@lo", metricinfo.mLocal);
            comm.Parameters.Add("@bl", metricinfo.mUserAccount);
            comm.Parameters.Add("@nfd", metricinfo.mNumFilesDashboard);
            comm.Parameters.Add("@nft", metricinfo.mNumFilesTrash);
            comm.Parameters.Add("@nfr", metricinfo.mNumFilesRevisions);
            comm.Parameters.Add("@nf", metricinfo.mNumFilesFolders);
            comm.Parameters.Add("@af", metricinfo.mNumFilesAdded);
            comm.Parameters.Add("@fc", metricinfo.mNumFilesConflicts);
            comm.Parameters.Add("@cr", metricinfo.mNumFilesCrashes);
            comm.Parameters.Add("@tfd", metricinfo.mTotalItemsDownloaded);
            comm.Parameters.Add("@tiu", metricinfo.mTotalItemsUploaded);
            comm.Parameters.Add("@gdoc", metricinfo.mNumGoogleDOC);
            comm.Parameters.Add("@doc", metricinfo.mNumDOC);
            comm.Parameters.Add("@gxls", metricinfo.mNumGoogleXLS);
            comm.Parameters.Add("@xls", metricinfo.mNumFilesXLS);
            comm.Parameters.Add("@gppt", metricinfo.mNumGooglePPT);
            comm.Parameters.Add("@ppt", metricinfo.mNumFilesPPT);
            comm.Parameters.Add("@pdf", metricinfo.mNumFilesPDF);
            comm.Parameters.Add("@shi", metricinfo.mNumSharedItems);
            comm.Parameters.Add("@sti", metricinfo.mNumStareedItems);
            comm.Parameters.Add("@col", metricinfo.mMaxNumCollaborators);
            comm.Parameters.Add("@odb", metricinfo.mNumOpensThroughDashboard);
            comm.Parameters.Add("@rt", metricinfo.mNumRestoredItemsFromTrash);
            comm.Parameters.Add("@rr", metricinfo.mNumRestoredItemsFromRevision);
            comm.Parameters.Add("@src", metricinfo.mNumSearches);
            comm.Parameters.Add("@tsd", metricinfo.mTotalSizeDownloaded);
            comm.Parameters.Add("@tsu", metricinfo.mTotalSizeUploaded);
            // Dates are stored as ticks, matching Update_LastSyncDate and the reads in
            // Retrieve_MetricInfo.
            comm.Parameters.Add("@ll", metricinfo.mLastLoginDate.Ticks);
            comm.Parameters.Add("@lsd", metricinfo.mLastSyncDate.Ticks);
            comm.Parameters.Add("@dmf", metricinfo.mNumFilesDroppedMagicFolder);
            comm.Parameters.Add("@golf", metricinfo.mNumberOfLocalFilesOpenedFromGDrive);
            comm.Parameters.Add("@gorf", metricinfo.mNumberOfRemoteFilesOpenedFromGDrive);

            int rowaffected = comm.ExecuteNonQuery();
            if (rowaffected > 0)
            {
                id = 1;
            }
        }

        return id;
    }   // add_MetricInfo()

    private void Update_MetricInfo(SQLiteConnection conn, MetricInfo metricinfo)
    {
        // Overwrites every metric column of row 1 with the values in metricinfo, including
        // counters that Update_FieldValue may have changed since that object was read.
        string sql = "UPDATE metricinfo SET pk=@pk,ma=@ma,ei=@ei,v=@v,lo=@lo,bl=@bl,nfd=@nfd,nft=@nft,nfr=@nfr,nf=@nf,af=@af,fc=@fc,cr=@cr,tfd=@tfd,tiu=@tiu,gdoc=@gdoc,doc=@doc,gxls=@gxls,xls=@xls,gppt=@gppt,ppt=@ppt,pdf=@pdf,shi=@shi,sti=@sti,col=@col,odb=@odb,rt=@rt,rr=@rr,src=@src,tsd=@tsd,tsu=@tsu,ll=@ll,lsd=@lsd,dmf=@dmf,golf=@golf,gorf=@gorf WHERE id=1";
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql;

            comm.Parameters.Add("@pk", metricinfo.mProductKey);
            comm.Parameters.Add("@ma", metricinfo.mMacAddress);
            comm.Parameters.Add("@ei", metricinfo.mESellerID);
            comm.Parameters.Add("@v", metricinfo.mVersion);
            comm.Parameters.Add("@lo", metricinfo.mLocal);
            comm.Parameters.Add("@bl", metricinfo.mUserAccount);
            comm.Parameters.Add("@nfd", metricinfo.mNumFilesDashboard);
            comm.Parameters.Add("@nft", metricinfo.mNumFilesTrash);
            comm.Parameters.Add("@nfr", metricinfo.mNumFilesRevisions);
            comm.Parameters.Add("@nf", metricinfo.mNumFilesFolders);
            comm.Parameters.Add("@af", metricinfo.mNumFilesAdded);
            comm.Parameters.Add("@fc", metricinfo.mNumFilesConflicts);
            comm.Parameters.Add("@cr", metricinfo.mNumFilesCrashes);
            comm.Parameters.Add("@tfd", metricinfo.mTotalItemsDownloaded);
            comm.Parameters.Add("@tiu", metricinfo.mTotalItemsUploaded);
            comm.Parameters.Add("@gdoc", metricinfo.mNumGoogleDOC);
            comm.Parameters.Add("@doc", metricinfo.mNumDOC);
            comm.Parameters.Add("@gxls", metricinfo.mNumGoogleXLS);
            comm.Parameters.Add("@xls", metricinfo.mNumFilesXLS);
            comm.Parameters.Add("@gppt", metricinfo.mNumGooglePPT);
            comm.Parameters.Add("@ppt", metricinfo.mNumFilesPPT);
            comm.Parameters.Add("@pdf", metricinfo.mNumFilesPDF);
            comm.Parameters.Add("@shi", metricinfo.mNumSharedItems);
            comm.Parameters.Add("@sti", metricinfo.mNumStareedItems);
            comm.Parameters.Add("@col", metricinfo.mMaxNumCollaborators);
            comm.Parameters.Add("@odb", metricinfo.mNumOpensThroughDashboard);
            comm.Parameters.Add("@rt", metricinfo.mNumRestoredItemsFromTrash);
            comm.Parameters.Add("@rr", metricinfo.mNumRestoredItemsFromRevision);
            comm.Parameters.Add("@src", metricinfo.mNumSearches);
            comm.Parameters.Add("@tsd", metricinfo.mTotalSizeDownloaded);
            comm.Parameters.Add("@tsu", metricinfo.mTotalSizeUploaded);
            comm.Parameters.Add("@ll", metricinfo.mLastLoginDate.Ticks);
            comm.Parameters.Add("@lsd", metricinfo.mLastSyncDate.Ticks);
            comm.Parameters.Add("@dmf", metricinfo.mNumFilesDroppedMagicFolder);
            comm.Parameters.Add("@golf", metricinfo.mNumberOfLocalFilesOpenedFromGDrive);
            comm.Parameters.Add("@gorf", metricinfo.mNumberOfRemoteFilesOpenedFromGDrive);

            comm.ExecuteNonQuery();
        }
    }

    private MetricInfo Retrieve_MetricInfo()
    {
        MetricInfo metricinfo = null;

        lock (MetricInfoDB.mSyncRoot)
        {
            using (SQLiteConnection conn = Connect(GetConnectionString(), false))
            {
                metricinfo = Retrieve_MetricInfo(conn);
            }
        }

        return metricinfo;
    }   // Retrieve_MetricInfo()

    private MetricInfo Retrieve_MetricInfo(SQLiteConnection conn)
    {
        MetricInfo metricinfo = null;

        // Returns null when there is no row with id 1.
        string sql = "SELECT * FROM metricinfo WHERE id=1";
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql;
            IDataReader dr = comm.ExecuteReader();

            if (dr.Read())
            {
                metricinfo = new MetricInfo();

                // Text columns that are NULL keep the MetricInfo defaults instead of being cast.
                if (dr["pk"] != DBNull.Value)
                {
                    metricinfo.mProductKey = (string)dr["pk"];
                }

                if (dr["ma"] != DBNull.Value)
                {
                    metricinfo.mMacAddress = (string)dr["ma"];
                }

                if (dr["ei"] != DBNull.Value)
                {
                    metricinfo.mESellerID = (string)dr["ei"];
                }

                if (dr["v"] != DBNull.Value)
                {
                    metricinfo.mVersion = (string)dr["v"];
                }

                if (dr["lo"] != DBNull.Value)
                {
                    metricinfo.mLocal = (string)dr["lo"];
                }

                if (dr["bl"] != DBNull.Value)
                {
                    metricinfo.mUserAccount = (string)dr["bl"];
                }

                // Counters are converted without a DBNull check; the column defaults of 0 keep
                // them filled unless NULL is written explicitly.
                metricinfo.mNumFilesDashboard = Convert.ToInt32(dr["nfd"]);
                metricinfo.mNumFilesTrash = Convert.ToInt32(dr["nft"]);
                metricinfo.mNumFilesRevisions = Convert.ToInt32(dr["nfr"]);
                metricinfo.mNumFilesFolders = Convert.ToInt32(dr["nf"]);
                metricinfo.mNumFilesAdded = Convert.ToInt32(dr["af"]);
                metricinfo.mNumFilesConflicts = Convert.ToInt32(dr["fc"]);
                metricinfo.mNumFilesCrashes = Convert.ToInt32(dr["cr"]);
                metricinfo.mTotalItemsDownloaded = Convert.ToInt32(dr["tfd"]);
                metricinfo.mTotalItemsUploaded = Convert.ToInt32(dr["tiu"]);
                metricinfo.mNumGoogleDOC = Convert.ToInt32(dr["gdoc"]);
                metricinfo.mNumDOC = Convert.ToInt32(dr["doc"]);
                metricinfo.mNumGoogleXLS = Convert.ToInt32(dr["gxls"]);
                metricinfo.mNumFilesXLS = Convert.ToInt32(dr["xls"]);
                metricinfo.mNumGooglePPT = Convert.ToInt32(dr["gppt"]);
                metricinfo.mNumFilesPPT = Convert.ToInt32(dr["ppt"]);
                metricinfo.mNumFilesPDF = Convert.ToInt32(dr["pdf"]);
                metricinfo.mNumSharedItems = Convert.ToInt32(dr["shi"]);
                metricinfo.mNumStareedItems = Convert.ToInt32(dr["sti"]);
                metricinfo.mMaxNumCollaborators = Convert.ToInt32(dr["col"]);
                metricinfo.mNumOpensThroughDashboard = Convert.ToInt32(dr["odb"]);
                metricinfo.mNumRestoredItemsFromTrash = Convert.ToInt32(dr["rt"]);
                metricinfo.mNumRestoredItemsFromRevision = Convert.ToInt32(dr["rr"]);
                metricinfo.mNumSearches = Convert.ToInt32(dr["src"]);
                metricinfo.mTotalSizeDownloaded = Convert.ToDouble(dr["tsd"]);
                metricinfo.mTotalSizeUploaded = Convert.ToDouble(dr["tsu"]);
                // new DateTime(ticks) gives DateTimeKind.Unspecified, so whether the stored date
                // was UTC or local is not kept.
                metricinfo.mLastLoginDate = new DateTime(Convert.ToInt64(dr["ll"]));
                metricinfo.mLastSyncDate = new DateTime(Convert.ToInt64(dr["lsd"]));
                metricinfo.mNumFilesDroppedMagicFolder = Convert.ToInt32(dr["dmf"]);
                metricinfo.mNumberOfLocalFilesOpenedFromGDrive = Convert.ToInt32(dr["golf"]);
                metricinfo.mNumberOfRemoteFilesOpenedFromGDrive = Convert.ToInt32(dr["gorf"]);
            }
        }
        return metricinfo;
    }   // Retrieve_MetricInfo()
    #endregion

    /// <summary>
    /// Because it is static, it serializes database access across all MetricInfoDB instances, even
    /// those using different files. Each public method holds it for the whole connect, run and
    /// close sequence.
    /// </summary>
    private static object mSyncRoot = new Object();
}
}
