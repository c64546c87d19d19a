/*
 * Typed form of the descending-date rule. Swapping x and y reverses the Timestamp order, while
 * equal timestamps fall back to FileName ascending.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByDateDescendingFileNameAscendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = y.Timestamp.CompareTo(x.Timestamp);
      if (ret == 0)
      {
        ret = x.FileName.CompareTo(y.FileName);
      }

      return ret;
    }
  }
}
