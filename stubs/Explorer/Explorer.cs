// Stand-in for the Windows shell (explorer.exe), a host this machine lacks. RestartExplorer starts
// it from %windir%; like the shell, it just stays running until it is ended.
using System.Threading;

namespace ExplorerStandIn
{
    static class Program
    {
        static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
