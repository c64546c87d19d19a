/*
 * Typed form: SortingExtension ascending decides first. The reversed y-to-x Timestamp comparison
 * decides only when the two values compare equal.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileTypeAscendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = x.SortingExtension.CompareTo(y.SortingExtension);
      if (ret == 0)
      {
        ret = y.Timestamp.CompareTo(x.Timestamp);
      }

      return ret;
    }
  }
}
