/*
 * Sorts ActivityItem objects by IsOnline in reverse CompareTo order, then by Timestamp descending.
 * Both keys are reversed by comparing y against x.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByIsOnlineDescendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (y as ActivityItem).IsOnline.CompareTo((x as ActivityItem).IsOnline);
      if (ret == 0)
      {
        ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
      }

      return ret;
    }
  }
}
