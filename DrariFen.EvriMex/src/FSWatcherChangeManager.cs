using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DrariFen.EvriMex.Utility;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The ChangeManager over FileSystemWatcher: one FSWatcher per watched folder ("*" or "[Any]"
    /// means every fixed drive; a folder inside another one watched with its subfolders gets no
    /// watcher of its own). Events on blacklisted paths are dropped. The rest wait NotifyDelay
    /// milliseconds, so that a burst on one path (a file created and then written) goes out as one
    /// change, in the order the paths were first seen; command files (.message) go out in the order
    /// they were written.
    /// </summary>
    [CLSCompliant(false)]
    public class FSWatcherChangeManager : ChangeManager
    {
        private const int BufferSize = 64 * 1024;
        /// <summary>
        /// Milliseconds within which a create and a delete in one folder count as a rename.
        /// </summary>
        private const int RenamePairWindow = 100;

        private readonly object mLock = new object();
        private Dictionary<string, FSWatcher> mWatchers = new Dictionary<string, FSWatcher>(StringComparer.OrdinalIgnoreCase);
        private List<string> mDisabled = new List<string>();
        private bool mRunning;

        private List<ChangeMessage> mPending = new List<ChangeMessage>();
        private Dictionary<ChangeMessage, DateTime> mLastSeen = new Dictionary<ChangeMessage, DateTime>();
        private Timer mFlushTimer;

        public FSWatcherChangeManager()
        {
            mFlushTimer = new Timer(new TimerCallback(Flush), null, Timeout.Infinite, Timeout.Infinite);
        }

        public override void Start()
        {
            lock (mLock)
            {
                mRunning = true;
                foreach (KeyValuePair<string, FSWatcher> pair in mWatchers)
                {
                    if (!mDisabled.Contains(pair.Key))
                        pair.Value.Start();
                }
            }
        }

        public override void Stop()
        {
            lock (mLock)
            {
                mRunning = false;
                foreach (FSWatcher watcher in mWatchers.Values)
                    watcher.Stop();
            }
        }

        /// <summary>
        /// Replaces the watched folders; null watches nothing. A folder that does not exist is
        /// logged and skipped.
        /// </summary>
        public override void WatchThese(PathSpec[] paths)
        {
            base.WatchThese(paths);

            lock (mLock)
            {
                foreach (FSWatcher watcher in mWatchers.Values)
                    watcher.Dispose();
                mWatchers.Clear();
                mDisabled.Clear();

                if (paths == null)
                    return;

                List<PathSpec> specs = new List<PathSpec>();
                List<string> folders = new List<string>();
                foreach (PathSpec spec in paths)
                {
                    foreach (string folder in FoldersOf(spec))
                    {
                        specs.Add(spec);
                        folders.Add(folder);
                    }
                }

                for (int i = 0; i < folders.Count; i++)
                {
                    if (mWatchers.ContainsKey(folders[i]) || IsCoveredByAnother(folders, specs, i))
                        continue;
                    try
                    {
                        PathSpec spec = specs[i];
                        FSWatcher watcher = new FSWatcher(folders[i], string.Empty, spec.SubFolders,
                            spec.CreateEvent, spec.ChangeEvent, spec.RenameEvent, spec.DeleteEvent,
                            NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size,
                            BufferSize);
                        watcher.Notify += new FSWatcherEventHandler(Watcher_Notify);
                        watcher.Error += new FSWatcherErrorHandler(Watcher_Error);
                        mWatchers[folders[i]] = watcher;
                        if (mRunning)
                            watcher.Start();
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR("FSWatcherChangeManager::WatchThese - cannot watch " + folders[i] + ": " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Switches off (or back on) the watchers of the given folders, e.g. of a drive removed.
        /// </summary>
        public override void EnableWatcher(PathSpec[] pathList, bool bEnable)
        {
            if (pathList == null)
                return;

            lock (mLock)
            {
                foreach (PathSpec spec in pathList)
                {
                    foreach (string folder in FoldersOf(spec))
                    {
                        FSWatcher watcher;
                        if (!mWatchers.TryGetValue(folder, out watcher))
                            continue;
                        if (bEnable)
                        {
                            mDisabled.Remove(folder);
                            if (mRunning)
                                watcher.Start();
                        }
                        else
                        {
                            if (!mDisabled.Contains(folder))
                                mDisabled.Add(folder);
                            watcher.Stop();
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (mLock)
                {
                    foreach (FSWatcher watcher in mWatchers.Values)
                        watcher.Dispose();
                    mWatchers.Clear();
                }
                mFlushTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string[] FoldersOf(PathSpec spec)
        {
            string path = spec.Path.TrimEnd('\\', '/');
            if (path == "*" || path == "[Any]")
            {
                List<string> drives = new List<string>();
                foreach (MDriveInfo drive in MDriveInfo.GetAllDrives())
                {
                    if (drive.DriveType == MDriveInfo.DeviceType.FixedDrive)
                        drives.Add(drive.Name);
                }
                return drives.ToArray();
            }
            if (path.Length == 0)
                path = spec.Path;
            return new string[] { path };
        }

        private static bool IsCoveredByAnother(List<string> folders, List<PathSpec> specs, int index)
        {
            string inner = Path.GetFullPath(folders[index]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            for (int i = 0; i < folders.Count; i++)
            {
                if (i == index || !specs[i].SubFolders)
                    continue;
                string outer = Path.GetFullPath(folders[i]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (inner.Length > outer.Length && inner.StartsWith(outer, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private void Watcher_Notify(object sender, FileSystemEventArgs args)
        {
            try
            {
                if (Blacklist.Instance.IsBlacklisted(args.FullPath))
                {
                    DBG.VERBOSE("FSWatcherChangeManager - blacklisted: " + args.FullPath);
                    return;
                }

                ChangeMessage change = new ChangeMessage();
                change.ChangeType = (ChangeType)args.ChangeType;
                change.Path = args.FullPath;
                change.Name = args.Name;
                RenamedEventArgs renamed = args as RenamedEventArgs;
                if (renamed != null)
                    change.AdditionalInfo = renamed.OldFullPath;

                Queue(change);
            }
            catch (Exception e)
            {
                DBG.ERROR("FSWatcherChangeManager::Watcher_Notify - " + e.ToString());
            }
        }

        private void Watcher_Error(object sender, FSWatcherErrorArgs args)
        {
            DBG.ERROR("FSWatcherChangeManager - watcher error on " + args.PathSpec.Path + ": " + args.Error.GetException().Message);
        }

        /// <summary>
        /// A change to a path already waiting replaces it, except that a created or renamed file
        /// stays so when it is then written to. Some watchers (Mono's) report a rename as the new
        /// name created and the old one deleted, back to back: such a pair in one folder becomes
        /// one rename.
        /// </summary>
        private void Queue(ChangeMessage change)
        {
            lock (mPending)
            {
                DateTime now = DateTime.Now;
                ChangeMessage waiting = mPending.Find(delegate(ChangeMessage m) { return string.Compare(m.Path, change.Path, true) == 0; });
                ChangeMessage partner = null;
                // The engine's command files (.message) come and go whole: never one half of a rename.
                if (waiting == null && (change.ChangeType == ChangeType.Created || change.ChangeType == ChangeType.Deleted) && Path.GetExtension(change.Path) != ".message")
                {
                    ChangeType other = change.ChangeType == ChangeType.Created ? ChangeType.Deleted : ChangeType.Created;
                    partner = mPending.Find(delegate(ChangeMessage m)
                    {
                        return m.ChangeType == other && (now - mLastSeen[m]).TotalMilliseconds <= RenamePairWindow && Path.GetExtension(m.Path) != ".message"
                            && string.Compare(Path.GetDirectoryName(m.Path), Path.GetDirectoryName(change.Path), true) == 0;
                    });
                }

                if (partner != null)
                {
                    ChangeMessage created = change.ChangeType == ChangeType.Created ? change : partner;
                    partner.AdditionalInfo = change.ChangeType == ChangeType.Deleted ? change.Path : partner.Path;
                    partner.ChangeType = ChangeType.Renamed;
                    partner.Path = created.Path;
                    partner.Name = created.Name;
                    mLastSeen[partner] = now;
                }
                else if (waiting == null)
                {
                    mPending.Add(change);
                    mLastSeen[change] = now;
                }
                else
                {
                    if (!((waiting.ChangeType == ChangeType.Created || waiting.ChangeType == ChangeType.Renamed) && change.ChangeType == ChangeType.Changed))
                    {
                        waiting.ChangeType = change.ChangeType;
                        waiting.Name = change.Name;
                        if (change.AdditionalInfo != null)
                            waiting.AdditionalInfo = change.AdditionalInfo;
                    }
                    mLastSeen[waiting] = now;
                }
                mFlushTimer.Change(mNotifyDelay, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Sends the changes whose path has been quiet for NotifyDelay; waits again for the rest.
        /// </summary>
        private void Flush(object state)
        {
            List<ChangeMessage> ready = new List<ChangeMessage>();
            lock (mPending)
            {
                DateTime due = DateTime.Now.AddMilliseconds(-mNotifyDelay);
                foreach (ChangeMessage m in mPending)
                {
                    if (mLastSeen[m] <= due)
                        ready.Add(m);
                }
                foreach (ChangeMessage m in ready)
                {
                    mPending.Remove(m);
                    mLastSeen.Remove(m);
                }
                if (mPending.Count > 0)
                    mFlushTimer.Change(mNotifyDelay, Timeout.Infinite);
            }

            // Mono's FileSystemWatcher raises each event from a thread-pool task of its own, so
            // command files written one after another (a folder, then its subfolder) can be heard
            // in another order; the engine must handle them as they were written.
            List<ChangeMessage> commands = ready.FindAll(delegate(ChangeMessage m) { return Path.GetExtension(m.Path) == ".message"; })
                .OrderBy(m => File.GetLastWriteTimeUtc(m.Path)).ToList();
            for (int i = 0, next = 0; i < ready.Count; i++)
            {
                if (Path.GetExtension(ready[i].Path) == ".message")
                    ready[i] = commands[next++];
            }

            foreach (ChangeMessage m in ready)
            {
                try
                {
                    OnEvent(new ChangeManagerEventArgs(m));
                }
                catch (Exception e)
                {
                    DBG.ERROR("FSWatcherChangeManager::Flush - " + e.ToString());
                }
            }
        }
    }
}
