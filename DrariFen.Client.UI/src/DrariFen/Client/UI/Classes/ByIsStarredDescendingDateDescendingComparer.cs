/*
 * Sorts ActivityItem objects by Starred in reverse CompareTo order, then by Timestamp descending.
 * Both keys are reversed by comparing y against x.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByIsStarredDescendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (y as ActivityItem).Starred.CompareTo((x as ActivityItem).Starred);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
