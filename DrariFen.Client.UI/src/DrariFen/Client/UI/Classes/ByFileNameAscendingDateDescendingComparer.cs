/*
 * Sorts ActivityItem objects by FileName ascending. Items with equal names are then placed newest
 * first, because the Timestamp comparison runs y against x.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileNameAscendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (x as ActivityItem).FileName.CompareTo((y as ActivityItem).FileName);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
