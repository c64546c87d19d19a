/*
 * Typed form that sorts ActivityItems by FileName descending, then by Timestamp descending. Each
 * reversal comes from calling CompareTo on y with x.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileNameDescendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = y.FileName.CompareTo(x.FileName);
      if (ret == 0)
      {
        ret = y.Timestamp.CompareTo(x.Timestamp);
      }

      return ret;
    }
  }
}
