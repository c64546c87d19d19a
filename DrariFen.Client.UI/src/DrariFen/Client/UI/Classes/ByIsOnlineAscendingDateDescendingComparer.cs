/*
 * Sorts ActivityItem objects by the natural CompareTo order of IsOnline. Items with equal IsOnline
 * values are then listed newest Timestamp first, because y is compared against x.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByIsOnlineAscendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (x as ActivityItem).IsOnline.CompareTo((y as ActivityItem).IsOnline);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
