/*
 * Typed form of folder-descending sorting. FolderName is compared y against x, while FileName
 * stays ascending.
 */
#region

using System.Collections.Generic;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFolderNameDescendingFileNameAscendingDateDescendingComparerGeneric : IComparer<ActivityItem>
  {
    public int Compare(ActivityItem x, ActivityItem y)
    {
      var ret = y.FolderName.CompareTo(x.FolderName);
      if (ret == 0)
      {
        ret = x.FileName.CompareTo(y.FileName);
        if (ret == 0)
        {
          // Final tie-break, reached only for equal folder and file names; it places later
          // timestamps first.
          ret = y.Timestamp.CompareTo(x.Timestamp);
        }
      }

      return ret;
    }
  }
}
