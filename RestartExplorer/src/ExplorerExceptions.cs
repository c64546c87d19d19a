/*
 * Three exception types, one for each phase of handling explorer: enumerating, shutting down and
 * starting. Each replaces the message with a fixed text for its phase and keeps the caught
 * exception as InnerException.
 */
using System;

namespace RestartExplorer
{
    public class ExplorerEnumerationException : Exception
    {
        private const string InitialMessage = "An error occured enumerating explorer processes; try running with higher privileges.";

        /// <summary>
        /// The original exception is passed on as InnerException, and PrintErrorMessage in Program
        /// prints it beneath this fixed message.
        /// </summary>
        public ExplorerEnumerationException(Exception exception) : base(InitialMessage, exception)
        { }
    }

    public class ExplorerShutdownException : Exception
    {
        private const string InitialMessage = "An error occured shutting down explorer processes, try running with higher privileges.";

        public ExplorerShutdownException(Exception exception) : base(InitialMessage, exception)
        { }
    }

    public class ExplorerStartupException : Exception
    {
        private const string InitialMessage = "An error occured starting the explorer process, try running with higher privileges.";

        public ExplorerStartupException(Exception exception) : base(InitialMessage, exception)
        { }
    }
}
