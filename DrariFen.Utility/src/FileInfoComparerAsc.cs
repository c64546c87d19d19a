/*
 * Orders file paths, passed as strings, by last write time with the oldest first, for non-generic
 * sorts such as ArrayList.Sort.
 */
using System;
using System.Collections;
using System.IO;

namespace DrariFen.Utility
{
    public class FileInfoComparerAsc : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            FileInfo file1 = new FileInfo((string)x);
            FileInfo file2 = new FileInfo((string)y);
            return DateTime.Compare(file1.LastWriteTime, file2.LastWriteTime);
        }

        #endregion
    }
}
