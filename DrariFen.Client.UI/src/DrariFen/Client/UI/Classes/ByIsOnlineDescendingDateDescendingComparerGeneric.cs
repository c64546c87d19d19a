/*
 * Typed form that reverses both keys: IsOnline compared y against x first, then Timestamp compared
 * the same way when IsOnline ties.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByIsOnlineDescendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = y.IsOnline.CompareTo(x.IsOnline);
      if (ret == 0)
      {
        ret = y.Timestamp.CompareTo(x.Timestamp);
      }

      return ret;
    }
  }
}
