/*
 * Loads localized error descriptions from config\ErrorDescriptions.xml into a DataSet once and
 * picks the table named by the CurrentUICulture app setting, falling back to en-US. Select then
 * looks up rows by ErrorID. The class also builds the path of a per-job error database file.
 */
using System;
using System.Data;
using System.IO;
using System.Configuration;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.EvriMex.Utility
{
	public sealed class ErrorDefinitions
	{
        public enum FileErrorResultCode
        {
            OutOfSpaceError = 4,
            ConfigurationError = 5,
            TransientError = 7,
            RejectedError = 8,
            UnknownError = 9
        };

        /// <summary>
        /// The level column of ErrorDescriptions.xml: errors, and warnings for the rest.
        /// </summary>
        public enum ErrorLevel
        {
            ERROR = 1,
            WARNING = 2
        };

		private const string FILENAME = "ErrorDescriptions.xml";

		/// <summary>
		/// Static, so constructing another instance replaces the data that every instance reads.
		/// </summary>
		private static DataSet ds;
		private static DataView dv;

		public static readonly ErrorDefinitions Instance = new ErrorDefinitions();

		public ErrorDefinitions()
		{
			// make sure the errors in all supported locale are loaded
			try 
			{
				ds = new DataSet();
				dv = new DataView();
				ds.Clear();

				string _file = ConfigManager.Instance.PathToConfig("config\\ErrorDescriptions.xml");
				string _uiCulture = ConfigurationManager.AppSettings["CurrentUICulture"];

				if (File.Exists(_file))
				{
					ds.ReadXml(_file, XmlReadMode.ReadSchema);

					// If neither the culture table nor en-US exists, the null table throws here
					// and the error is only logged.
					if (ds.Tables.Contains(_uiCulture))
						dv = ds.Tables[_uiCulture].DefaultView;
					else
						dv = ds.Tables["en-US"].DefaultView;
				}
				else
				{
					DBG.ERROR(_file + " doesn't exist.");
				}
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		/// <summary>
		/// Always the en-US table, whatever culture was chosen.
		/// </summary>
		public DataView DefaultView
		{
			get {return ds.Tables["en-US"].DefaultView;}
		}

		public DataRow Select(string errorID)
		{
			DataRow r = null;

			// A null ID returns null without touching the view.
			if (errorID != null)
			{
				// RowFilter changes the shared view, so the lock keeps concurrent lookups from
				// seeing each other's filter. The filter is cleared afterwards so GetDataView
				// callers see all rows. Quotes are doubled for the filter syntax, so a'b becomes
				// 'a''b'.
				lock (dv)
				{
					dv.RowFilter = "ErrorID='" + errorID.Replace("'", "''") + "'";

					if (dv.Count > 0)
					{
						dv.Sort = "ErrorID";
						r = dv[0].Row;
					}

					dv.RowFilter = "";
				}
			}

			return r;
		}

		public DataView GetDataView()
		{
			return dv;
		}

        /// <summary>
        /// Builds LocalApplicationData\&lt;subdir&gt;\FileCopySync\&lt;jobId&gt;\error.db3, so job
        /// 42 gives ...\FileCopySync\42\error.db3; the folder is created but not the file.
        /// </summary>
        public string GetErrorDBPath(string jobId)
        {
            string _path = string.Empty;

            string _localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string _dir1 = ConfigManager.Instance.GetAppDataSubDir();
            string _dir2 = "FileCopySync";

            _path = Path.Combine(_localAppData, _dir1);
            _path = Path.Combine(_path, _dir2);
            _path = Path.Combine(_path, jobId);
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            _path = Path.Combine(_path, "error.db3");

            return _path;
        }
    }
}
