using System;
using System.Collections.Generic;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The watch paths a set of rules gives: each path (folder plus file filter, e.g.
    /// "D:\Docs\*.doc") with whether its subfolders count. AllPaths is set when a rule covers
    /// every drive.
    /// </summary>
    public class PathTree
    {
        private bool mAllPaths;
        private Dictionary<string, bool> mPaths = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public bool AllPaths
        {
            get { return mAllPaths; }
            set { mAllPaths = value; }
        }

        /// <summary>
        /// Adds the path; adding it again only widens it to recursive.
        /// </summary>
        public void Add(string path, bool recursive)
        {
            bool known;
            mPaths[path] = (mPaths.TryGetValue(path, out known) && known) || recursive;
        }

        /// <summary>
        /// The paths added, each with its recursive flag.
        /// </summary>
        public IDictionary<string, bool> Paths
        {
            get { return mPaths; }
        }
    }
}
