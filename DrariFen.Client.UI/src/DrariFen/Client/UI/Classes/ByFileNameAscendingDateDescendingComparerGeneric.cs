/*
 * Typed form: FileName ascending decides first. Only for equal names does a reversed Timestamp
 * comparison put later timestamps before earlier ones.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileNameAscendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = x.FileName.CompareTo(y.FileName);
      if (ret == 0)
      {
        ret = y.Timestamp.CompareTo(x.Timestamp);
      }

      return ret;
    }
  }
}
