/*
 * Typed form: IsOnline in its natural CompareTo order decides first. Only equal values fall
 * through to the reversed Timestamp comparison.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByIsOnlineAscendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = x.IsOnline.CompareTo(y.IsOnline);
      if (ret == 0)
      {
        ret = y.Timestamp.CompareTo(x.Timestamp);
      }

      return ret;
    }
  }
}
