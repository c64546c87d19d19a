using System;
using System.IO;
using System.Data;


namespace DrariFen.Utility
{
	/// <summary>
	/// This class is to encapsulate more complicated rules for what types of files get
	/// uploaded, as we can't do this from the general File Filter sitaution.  Instead of
	/// generally being found in INI file filters (such as:  uploading is not a valid Outlook
	/// backup format), the rules for these files (as we don't want to stop Outlook PST files
	/// from getting uploaded, we just don't want to stick them in a zip or temp file.)
	/// 
	/// the class has memory (dataSet) persistance since they read/parse the same xml rules file.
	/// </summary>
	public class FileTypeRules
	{
        /// <summary>
        /// Result of isExcluded; OK is zero.
        /// </summary>
        public enum Status
        {
            OK = 0,
            FILE_TOO_LARGE,  /// > maxFileSizeZipped
            FILE_NOT_SUPPORTED, /// the extension has a MaxSize ZERO
        };

        const string FileTypeRulesXML="config\\FileTypeRules.xml";
		const string FT_TableName="FileTypeRule";
		const string FT_TypeColumn="file_type";
		const string FT_SizeColumn="max_size";
		const string FT_ConvertColumn="should_convert";
		//self explanatory (these are defined in the FileTypeRules.xml file)
		const string FT_DefaultType="___DEFAULT";
		const int FT_DefaultSize=750;

		static DataSet dataSet = null;
		static DataTable dataTable = null;
		
		public FileTypeRules()
		{
			// Rules are shared by all instances and loaded once. Both fields are set before
			// ReadXml, so a failed read is not retried and leaves the table empty.
			if( dataSet==null || dataTable==null ) {
				try {
					dataSet = new DataSet();

					//manually creating table structure as we are reading settings xml
					dataTable = new DataTable(FT_TableName);
					// Columns are declared before ReadXml so max_size and should_convert load as
					// Int32, which the casts in the lookups rely on.
					dataTable.Columns.Add(FT_TypeColumn, Type.GetType("System.String"));
					dataTable.Columns.Add(FT_SizeColumn, Type.GetType("System.Int32"));
					dataTable.Columns.Add(FT_ConvertColumn, Type.GetType("System.Int32"));
					dataSet.Tables.Add(dataTable);
					dataSet.ReadXml(ConfigManager.Instance.PathToConfig(FileTypeRulesXML));
					DBG.INFO("File type rules loaded");
				} catch( Exception e ) {
					DBG.ERROR("Error loading file type rules: "+e.Message );
				}
			}
		}

		/// <summary>
		/// applying any file size rules and exclusions and returns the status
		/// </summary>
		public FileTypeRules.Status isExcluded(FileInfo fInfo) //ExcludeStatus
		{
			// The extension is looked up without its dot; a file with no extension looks up an
			// empty type.
			int maxSize = getMaxSize(fInfo.Extension.TrimStart('.'));
			if( maxSize==(int)0) {
				return FileTypeRules.Status.FILE_NOT_SUPPORTED;
			} else if( fInfo.Length>(long)(((long)maxSize)*((long)1024))) {
				return FileTypeRules.Status.FILE_TOO_LARGE;
			}
			return FileTypeRules.Status.OK;
		}

		/// <summary>
		/// gets a value from fileType rules to somply indicate whether or not a certian file type should get zipped up,
		/// or just copied over to the temp directory.
		/// </summary>
		public bool shouldConvert(string fileType) 
		{
			bool shouldZip=false;
			
			try 
			{
				DataRow[] matchingRows;
				matchingRows = dataTable.Select("file_type = '"+EscapeFilterValue(fileType)+"'");
				// Only a single exact match counts; no match or duplicates fall back to the
				// ___DEFAULT row, and with neither the result stays false.
				if (matchingRows.Length == 1) {
					shouldZip = ((int)(matchingRows[0][FT_ConvertColumn])==1) ? true : false ; //should get zipped
				} else if ( dataTable.Select( "file_type = '"+FT_DefaultType+"'" ).Length == 1 ) { //doesn't exist, use default
					matchingRows = dataTable.Select("file_type = '"+FT_DefaultType+"'");
					shouldZip = ((int)(matchingRows[0][FT_ConvertColumn])==1) ? true : false; 
				}
			} 
			catch( Exception e ) 
			{
				DBG.ERROR("Error retrieving convert preference for file type: "+fileType+". "+e.Message);
			}
			return shouldZip;
		}

		/// <summary>
		/// Convenince function to easily get the max zip size for a given file type.
		/// </summary>
		private int getMaxSize(string fileType) 
		{
			// 750 is used when neither the type nor ___DEFAULT has a row, or when the lookup
			// throws.
			int maxZipSize=FT_DefaultSize;
			
			try 
			{
				DataRow[] matchingRows;
				matchingRows = dataTable.Select("file_type = '"+EscapeFilterValue(fileType)+"'");
				if (matchingRows.Length == 1) {
					maxZipSize = (int)(matchingRows[0][FT_SizeColumn]);
				} else if ( dataTable.Select( "file_type = '"+FT_DefaultType+"'" ).Length == 1 ) { //doesn't exist, use default
					matchingRows = dataTable.Select("file_type = '"+FT_DefaultType+"'");
					maxZipSize = (int)(matchingRows[0][FT_SizeColumn]);
				}
			} 
			catch( Exception e ) 
			{
				DBG.ERROR("Error retrieving max size for file type: "+fileType+". "+e.Message);
			}
			return maxZipSize;
		}

		private static string EscapeFilterValue(string value)
		{
			// Doubling single quotes keeps the value a literal inside the Select filter; null
			// becomes empty.
			return (value ?? string.Empty).Replace("'", "''");
		}
	}
}
