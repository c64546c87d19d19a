/*
 * Orders file paths, passed as strings, by last write time with the newest first; swapping the
 * DateTime.Compare arguments reverses the order.
 */
using System;
using System.Collections;
using System.IO;

namespace DrariFen.Utility
{
    public class FileInfoComparerDesc : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            FileInfo file1 = new FileInfo((string)x);
            FileInfo file2 = new FileInfo((string)y);
            return DateTime.Compare(file2.LastWriteTime, file1.LastWriteTime);
        }

        #endregion
    }
}
