/*
 * Command-line entry point that maps the first argument, ignoring case, to restarting, stopping or
 * starting explorer. No argument means restart, and any other value does nothing. Any exception is
 * caught and printed rather than propagated.
 */
using System;

namespace RestartExplorer
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                if (args.Length == 0 || args[0].ToLower() == "restart")
                {
                    ExplorerHelper.RestartExplorer();
                }
                else if (args[0].ToLower() == "stop")
                {
                    ExplorerHelper.StopExplorer();
                }
                else if (args[0].ToLower() == "start")
                {
                    ExplorerHelper.StartExplorer();
                }
            }
            catch (Exception e)
            {
                PrintErrorMessage(e);
            }
        }

        static void PrintErrorMessage(Exception ex)
        {
            Console.WriteLine("{0}:{1}{2}", ex.GetType().ToString(), Environment.NewLine, ex.Message);
            // Only one level of inner exception is printed; for the helper's wrapped exceptions,
            // that level holds the underlying cause.
            if (ex.InnerException != null)
            {
                Console.WriteLine("Inner Exception: {0}:{1}{2}", ex.InnerException.GetType().ToString(), Environment.NewLine, ex.InnerException.Message);
            }
        }
    }
}
