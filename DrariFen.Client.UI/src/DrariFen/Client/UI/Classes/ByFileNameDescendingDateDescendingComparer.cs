/*
 * Reverses both keys by comparing y against x: FileName descending first, then Timestamp
 * descending for items whose names compare equal.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileNameDescendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (y as ActivityItem).FileName.CompareTo((x as ActivityItem).FileName);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
