/*
 * Event args that carry a FileSystemWatcher ErrorEventArgs together with a PathSpec. Both are set
 * once in the constructor and exposed read-only, and neither is checked for null.
 */
using System;
using DrariFen.Utility;

namespace DrariFen.EvriMex.Utility
{
    /// <summary>
    /// A FileSystemWatcher error together with the watch it belongs to.
    /// </summary>
    public class FSWatcherErrorArgs : EventArgs
    {
        private System.IO.ErrorEventArgs mError;
        private PathSpec mPathSpec;

        public FSWatcherErrorArgs(System.IO.ErrorEventArgs error, PathSpec pathSpec)
        {
            mError = error;
            mPathSpec = pathSpec;
        }

        public System.IO.ErrorEventArgs Error
        {
            get { return mError; }
        }

        public PathSpec PathSpec
        {
            get { return mPathSpec; }
        }
    }
}
