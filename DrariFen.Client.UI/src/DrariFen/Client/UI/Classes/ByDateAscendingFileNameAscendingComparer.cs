/*
 * Sorts ActivityItem objects through the non-generic IComparer by Timestamp ascending. FileName
 * ascending decides only when the timestamps compare equal.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByDateAscendingFileNameAscendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      // The `as` casts give null for a null or non-ActivityItem argument, so the property access
      // throws.
      var ret = (x as ActivityItem).Timestamp.CompareTo((y as ActivityItem).Timestamp);
      if (ret == 0)
      {
        ret = (x as ActivityItem).FileName.CompareTo((y as ActivityItem).FileName);
      }

      return ret;
    }
  }
}
