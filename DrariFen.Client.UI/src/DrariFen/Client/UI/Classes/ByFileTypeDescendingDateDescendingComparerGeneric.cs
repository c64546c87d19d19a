/*
 * Typed form: comparing SortingExtension of y against x gives descending type order. Ties fall
 * through to Timestamp descending, compared the same way.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileTypeDescendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = y.SortingExtension.CompareTo(x.SortingExtension);
      if (ret == 0)
      {
        ret = y.Timestamp.CompareTo(x.Timestamp);
      }

      return ret;
    }
  }
}
