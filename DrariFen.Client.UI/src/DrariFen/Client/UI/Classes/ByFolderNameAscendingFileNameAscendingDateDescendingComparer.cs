/*
 * Three-level sort for ActivityItem objects: FolderName ascending, then FileName ascending within
 * a folder, then Timestamp descending.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFolderNameAscendingFileNameAscendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (x as ActivityItem).FolderName.CompareTo((y as ActivityItem).FolderName);
      if (ret == 0)
      {
        ret = (x as ActivityItem).FileName.CompareTo((y as ActivityItem).FileName);
        if (ret == 0)
        {
          // Reached only when folder and file name both tie. Swapping y and x puts the later
          // timestamp first.
          ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
        }
      }

      return ret;
    }
  }
}
