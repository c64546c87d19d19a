/*
 * Groups ActivityItem objects by SortingExtension ascending, the value used here as the file type
 * key. Within each group, later Timestamp values come first.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileTypeAscendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (x as ActivityItem).SortingExtension.CompareTo((y as ActivityItem).SortingExtension);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
