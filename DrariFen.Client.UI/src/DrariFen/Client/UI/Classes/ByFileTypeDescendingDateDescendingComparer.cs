/*
 * Sorts ActivityItem objects by SortingExtension descending, then by Timestamp descending. Both
 * orders are reversed by calling CompareTo on y with x as the argument.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFileTypeDescendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (y as ActivityItem).SortingExtension.CompareTo((x as ActivityItem).SortingExtension);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
