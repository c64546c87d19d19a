using System;
using System.IO;
using System.Diagnostics;

namespace ElneRel
{
    ///
    /// <summary>
    /// Extends the TextWriterTraceListener to write to a new log file for every day and to delete log files older than 14 days
    /// </summary>
    public class RollingTextWriterTraceListener : TextWriterTraceListener
    {
        string mBaseName;
        private DateTime mCurrentDate;
        private string mCurrentName;

        ///
        /// <summary>
        /// Accepts the name of the base log file e.g. c:\temp\test.log where the rolling files will be called test.log-2007-9-15.log
        /// </summary>
        /// <param name="filename">base file name</param>
        public RollingTextWriterTraceListener(string filename)
            : base(filename)
        {
            mBaseName = filename;
            RotateLog();
        }

        /// <summary>
        /// Closes the current writer and opens the file for today's date, so the name depends on
        /// the day only and never on the time.
        /// </summary>
        private void RotateLog()
        {
            // Runs before Close, so each deletion notice is written through the writer in use
            // before the switch.
            CleanLogs();

            this.Close();
            mCurrentDate = DateTime.Today;
            mCurrentName = CurrentLogFileName(mBaseName, mCurrentDate);

            //open a new file for writing
            try
            {
                // Opened in append mode, so reopening on the same day continues the existing file
                // instead of truncating it.
                this.Writer = new StreamWriter( mCurrentName, true );
                FileInfo fileInfo = new FileInfo( mCurrentName );

                // add System attribute for our file
                fileInfo.Attributes |= FileAttributes.System;
        
            }
            catch ( Exception  )
            {

            }

        }

        private void CleanLogs()
        {
            // Every *.log file in the base file's directory is checked, not just the dated ones
            // this listener creates.
            string logFileDir = Path.GetDirectoryName( mBaseName );
            string[] sLogFiles = Directory.GetFiles( logFileDir, "*.log" );
            DateTime fileDate, fileDateExpirationDate;
            foreach ( string sLogFile in sLogFiles )
            {
                fileDate = File.GetLastWriteTime( sLogFile );

                // Add 14 days to the log file date.  If it is older than 14 days ago, delte it.
                fileDateExpirationDate = fileDate.Add(TimeSpan.FromDays(14));

                // A file expires once its last write time plus 14 days is at or before now; for
                // example, a file last written on the 1st at 09:00 goes on the 15th at 09:00.
                if (fileDateExpirationDate.CompareTo(System.DateTime.Now) < 1 )
                {
                    try
                    {
                        File.Delete(sLogFile);

                        // log the audit.
                        WriteLine( System.DateTime.Now.ToString() + " - Log file deleted: " + sLogFile );
                    }
                    catch
                    {
                    }
                }
            }
        }

        ///
        /// <summary>
        /// Gets the name base-year-month-day.log for the given date
        /// </summary>
        /// <param name="baseName">base name of log files</param>
        /// <param name="date"></param>
        /// <returns>a filename like test.log-2006-10-28.log</returns>
        public static string CurrentLogFileName(string baseName, DateTime date)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Month and day are not zero padded, so c:\temp\test.log on 15 September 2007 gives
            // c:\temp\test.log-2007-9-15.log.
            sb.AppendFormat( "{0}-{1}-{2}-{3}.log", baseName, date.Year, date.Month, date.Day );
            return sb.ToString();
        }
    }
}
