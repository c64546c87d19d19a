/*
 * Typed three-level sort: FolderName ascending, then FileName ascending, then newest Timestamp
 * first.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFolderNameAscendingFileNameAscendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = x.FolderName.CompareTo(y.FolderName);
      if (ret == 0)
      {
        ret = x.FileName.CompareTo(y.FileName);
        if (ret == 0)
        {
          // Runs only when both names tie, and the y-to-x order reverses the date key.
          ret = y.Timestamp.CompareTo(x.Timestamp);
        }
      }

      return ret;
    }
  }
}
