/*
 * Three-level sort with the folder key reversed: FolderName descending via y-to-x, then FileName
 * ascending via x-to-y.
 */
#region

using System.Collections;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class ByFolderNameDescendingFileNameAscendingDateDescendingComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var ret = (y as ActivityItem).FolderName.CompareTo((x as ActivityItem).FolderName);
      if (ret == 0)
      {
        ret = (x as ActivityItem).FileName.CompareTo((y as ActivityItem).FileName);
        if (ret == 0)
        {
          // Reached only when folder and file name both tie. The reversed arguments list the later
          // Timestamp first.
          ret = (y as ActivityItem).Timestamp.CompareTo((x as ActivityItem).Timestamp);
        }
      }

      return ret;
    }
  }
}
