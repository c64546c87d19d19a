/*
 * Typed IComparer<ActivityItem> form of the same rule: Timestamp ascending, then FileName
 * ascending when the timestamps tie.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByDateAscendingFileNameAscendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = x.Timestamp.CompareTo(y.Timestamp);
      if (ret == 0)
      {
        ret = x.FileName.CompareTo(y.FileName);
      }

      return ret;
    }
  }
}
