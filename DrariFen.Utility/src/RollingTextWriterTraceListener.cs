/*
 * A TextWriterTraceListener that writes to a dated file. The base name gets "-year-month-day.log"
 * appended. The constructor runs RotateLog once. That call deletes any .log file in the base
 * name's folder last written 14 or more days ago, closes the writer the base constructor opened,
 * and opens the dated file for appending, marked with the System attribute.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace DrariFen.Utility {
    #region RollingTextWriterTraceListener Clas

    public class RollingTextWriterTraceListener : TextWriterTraceListener {
        private string mBaseName;
        private DateTime mCurrentDate;
        private string mCurrentName;

        public RollingTextWriterTraceListener(string filename)
            : base(filename) {
            mBaseName = filename;
            RotateLog();            
        }

        private void RotateLog() {
            CleanLogs();

            // Releases the writer the base constructor opened on the plain base name.
            this.Close();
            mCurrentDate = DateTime.Today;
            mCurrentName = CurrentLogFileName(mBaseName, mCurrentDate);
            // A failure to open or mark the dated file is ignored.
            try {
                // Append mode lets a restart on the same day continue that day's file.
                this.Writer = new StreamWriter(mCurrentName, true);
                FileInfo fInfo = new FileInfo(mCurrentName);
                fInfo.Attributes |= FileAttributes.System;
            }
            catch (Exception) {
            }
        }

        private void CleanLogs() {
            // Matches every .log file in the folder, not only this listener's.
            string[] list = Directory.GetFiles(Path.GetDirectoryName(mBaseName), "*.log");
            foreach (string file in list) {
                DateTime lastTime = File.GetLastWriteTime(file);
                DateTime expireTime = lastTime.Add(TimeSpan.FromDays(14));
                // A result below 1 means the expiry is at or before now.
                if (expireTime.CompareTo(DateTime.Now) < 1) {
                    try {
                        File.Delete(file);
                        this.WriteLine(DateTime.Now.ToString() + " - Log file deleted: " + file);
                    }
                    catch { }
                }
            }
        }

        public static string CurrentLogFileName(string baseName, DateTime date) {
            StringBuilder builder = new StringBuilder();
            // Month and day are not zero-padded: month 3, day 5 gives "...-3-5.log".
            builder.AppendFormat("{0}-{1}-{2}-{3}.log", baseName, date.Year, date.Month, date.Day);
            return builder.ToString();
        }
    }
    #endregion
}
