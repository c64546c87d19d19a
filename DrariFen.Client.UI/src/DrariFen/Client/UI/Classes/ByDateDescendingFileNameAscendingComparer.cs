/*
 * Sorts ActivityItem objects newest Timestamp first by comparing y against x. Ties are then broken
 * by FileName ascending, in the normal x-to-y order.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByDateDescendingFileNameAscendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      if (ret == 0)
      {
        ret = (x as ActivityItem).FileName.CompareTo((y as ActivityItem).FileName);
      }

      return ret;
    }
  }
}
