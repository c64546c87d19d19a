/*
 * Sorts ActivityItem objects by the natural CompareTo order of Starred. Items with equal Starred
 * values are then listed newest Timestamp first, because y is compared against x.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByIsStarredAscendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (x as ActivityItem).Starred.CompareTo((y as ActivityItem).Starred);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
