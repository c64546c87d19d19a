/*
 * Checks PathSpec's static containment test, and how a PathSpec matches paths depending on its
 * subfolder flag and a name filter.
 */
using DrariFen.Utility;
using Xunit;

namespace Utility.Tests
{
    public class PathSpecTests
    {
        [Fact]
        public void APathContainsOnlyThePathsBelowIt()
        {
            Assert.True(PathSpec.PathContainsPath("/home/user/Sync", "/home/user/Sync/Docs/a.txt"));
            Assert.False(PathSpec.PathContainsPath("/home/user/Sync", "/home/user/Other/a.txt"));
            // A trailing separator on the containing path still matches its children.
            Assert.True(PathSpec.PathContainsPath("/home/user/Sync/", "/home/user/Sync/a.txt"));
        }

        [Fact]
        public void AFolderWithoutSubfoldersMatchesItsOwnFilesAndAFilterMatchesItsNameAsWritten()
        {
            // The second argument false leaves subfolders out, so only direct files match.
            PathSpec folder = new PathSpec("/home/user/Sync", false, true, true, true, true);
            Assert.True(folder.MatchesPath("/home/user/Sync/a.txt"));
            Assert.False(folder.MatchesPath("/home/user/Sync/Docs/a.txt"));

            // Parentheses and the plus sign in the filter must be matched as written, not as
            // pattern syntax.
            PathSpec named = new PathSpec("/home/user/Sync", true, true, true, true, true, string.Empty,
                new string[] { "Budget (2010)+.xls" }, new string[0]);
            Assert.True(named.MatchesPath("/home/user/Sync/Budget (2010)+.xls"));
            Assert.False(named.MatchesPath("/home/user/Sync/Budget 2010.xls"));
        }
    }
}
