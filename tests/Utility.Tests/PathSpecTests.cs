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
            Assert.True(PathSpec.PathContainsPath("/home/user/Sync/", "/home/user/Sync/a.txt"));
        }
    }
}
