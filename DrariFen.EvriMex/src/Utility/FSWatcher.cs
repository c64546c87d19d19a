/*
 * Wraps a System.IO.FileSystemWatcher and forwards selected file events to its own Notify event
 * and watcher errors to its Error event. The constructor fixes the directory, filter, subdirectory
 * flag, buffer size and notify filter, and hooks only the event kinds whose flags are true; Start
 * and Stop then switch EnableRaisingEvents on and off. Created, changed, renamed and deleted
 * events all pass through DefaultEventHandler, which drops system, hidden, temporary and directory
 * entries and, for events other than creation, files that are missing or empty, before raising
 * Notify. Errors are logged and re-raised with a PathSpec rebuilt from the watcher's settings.
 */
using System;
using System.IO;
using DrariFen.Utility;

namespace DrariFen.EvriMex.Utility {
    /// <summary>
    /// Provide a common interface to 3rd party file watching libraries
    /// </summary>
    public class FSWatcher : IDisposable
    {
    #region Variables
        /// <summary>
        /// Set by Dispose(bool); afterwards Path, Files, Start, Stop and both handlers throw
        /// ObjectDisposedException.
        /// </summary>
        private bool IsDisposed = false;
        
        private FileSystemWatcher   mWatcher;
        /// <summary>
        /// The four flags are kept so Dispose unhooks exactly the handlers the constructor hooked,
        /// and so error events can report them.
        /// </summary>
        private bool mCreateEvent;
        private bool mChangeEvent;
        private bool mRenameEvent;
        private bool mDeleteEvent;
    #endregion
    
    #region Properties
        /// <summary>
        /// Unlike the other members this getter has no disposal check and returns the watcher
        /// object even after Dispose.
        /// </summary>
        public FileSystemWatcher Watcher
        {
            get { return this.mWatcher; }
        }
    #endregion
    
    #region Events
        private FSWatcherEventHandler mNotifyHandler;

        public event FSWatcherEventHandler Notify
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mNotifyHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mNotifyHandler -= value;
            }
        }
        
        private FSWatcherErrorHandler mErrorHandler;

        public event FSWatcherErrorHandler Error
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mErrorHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mErrorHandler -= value;
            }
        }


        public string Path
        {
            get
            {
                if (IsDisposed == true)
                    throw new ObjectDisposedException("Object Disposed");

                return mWatcher.Path;
            }
        }

        public string Files
        {
            get
            {
                if (IsDisposed == true)
                    throw new ObjectDisposedException("Object Disposed");

                return mWatcher.Filter;
            }
        }
    #endregion

    #region Control

        public FSWatcher(string path, 
                         string files,
                         bool   includeSubdirs,
                         bool   createEvent,
                         bool   changeEvent, 
                         bool   renameEvent, 
                         bool   deleteEvent,
                         NotifyFilters notifyOn,
                         int bufferSize)
        {
            DBG.INFO("FSWatcher() - Directory is " + path);
            // The watcher takes the path in the host's form; the settings give it with '\\'.
            path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            // Only an exact empty string selects the one-argument constructor; any other value,
            // null included, goes to the two-argument form as the filter.
            if( files == string.Empty)
                // Second argument is "*.*" by default
                mWatcher = new FileSystemWatcher(path);
            else
            {
                DBG.INFO("FSWatcher() - File is " + files);
                mWatcher = new FileSystemWatcher (path, files);
            }
                
            // Don't miss anything - If the system load is enough to cause an overfill use FSEvents or File Checks instead
            mWatcher.InternalBufferSize = bufferSize; 
             
            
            mWatcher.IncludeSubdirectories = includeSubdirs;
            mCreateEvent = createEvent;
            mChangeEvent = changeEvent;
            mRenameEvent = renameEvent;
            mDeleteEvent = deleteEvent;
            // NotifyFilter decides which kinds of change raise Changed, while the four flags
            // decide which events are hooked at all.
            mWatcher.NotifyFilter = notifyOn;

            if(mCreateEvent == true)
                mWatcher.Created += new FileSystemEventHandler(mWatcher_Created);
            if(mChangeEvent == true)
                mWatcher.Changed += new FileSystemEventHandler(mWatcher_Changed);
            if(mRenameEvent == true)
                mWatcher.Renamed += new RenamedEventHandler(mWatcher_Renamed);
            if(mDeleteEvent == true)
                mWatcher.Deleted += new FileSystemEventHandler(mWatcher_Deleted);
            // Error is hooked whatever the flags are, so overflows and watcher failures always
            // reach ErrorEventHandler.
            mWatcher.Error   += new ErrorEventHandler (mWatcher_Error);
        }


        ~FSWatcher()
        {
            Dispose(false);
        }

        public virtual void Start()
        {
            if(IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");

            DBG.INFO("Starting to watch " + System.IO.Path.Combine(mWatcher.Path, mWatcher.Filter));
            // Nothing is raised between construction and the first Start.
            mWatcher.EnableRaisingEvents = true;
        }


        public virtual void Stop()
        {
            if(IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");

            DBG.INFO("Stopped watching " + System.IO.Path.Combine(mWatcher.Path, mWatcher.Filter));
            mWatcher.EnableRaisingEvents = false;
        }
        
        protected virtual void DefaultEventHandler(object sender, FileSystemEventArgs e)
        {
            if (IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");
                
            try { 
                // Filter for certain file types that come into our system, but we dont want notified
                if( e.ChangeType != WatcherChangeTypes.Deleted)
                {
                    FileInfo fi = new FileInfo(e.FullPath);

                    // Throw out invalid attributes
                    if((fi.Attributes & (FileAttributes.System | FileAttributes.Hidden | FileAttributes.Temporary )) != 0 /* not a valid value */ )
                        return;

                    // Omit directories (They still come through), and duplicate revisions
                    // from being acted upon. Don't do much in Windows to special case this in code, as the MacOS FW Stream does not need it. 
                    if((int)(fi.Attributes & FileAttributes.Directory) > 0)
                        return; 
                    
                    // Some OPs (i.e. MacOS) don't convert to Deletes in the case of a dir rename, so get the exception and omit anyway
                    if( e.ChangeType != WatcherChangeTypes.Created)
                        if( fi.Exists == false || fi.Length == 0) 
                            return;
                }
            } catch(Exception ex){
                // Any exception while reading the file's attributes, for instance when the entry
                // vanished before FileInfo read it, suppresses the event and is logged only at
                // INFO level.
                DBG.INFO("Filewatcher exception: " + ex.Message );
                return;
            }
            // No handler is subscribed by default, so the field can be null here.
            if( mNotifyHandler != null )
                mNotifyHandler(this, e);
        }


        protected virtual void ErrorEventHandler(object sender, FSWatcherErrorArgs e)
        {
            if (IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");

            if( mErrorHandler != null )
                mErrorHandler(this, e);
        }


        private void mWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            DefaultEventHandler(sender, e);
        }

        private void mWatcher_Created(object sender, FileSystemEventArgs e)
        {
            DefaultEventHandler(sender, e);
        }

        private void mWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            DefaultEventHandler(sender, e);
        }

        private void mWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // RenamedEventArgs derives from FileSystemEventArgs, so it is passed on unchanged;
            // FullPath is the new name and subscribers can cast it to reach the old one.
            DefaultEventHandler(sender, e);
        }

        private void mWatcher_Error(object sender, System.IO.ErrorEventArgs e)
        {
            // Logs the exception message and the watched path before passing the error on.
            DBG.ERROR("FSWatcher received FileSystemWatcher Error event: " 
                        + e.GetException().Message + " " 
                        + e.ToString() + " " + mWatcher.Path);
            // The PathSpec repeats the watcher's path, subdirectory setting and event flags, with
            // null as its last argument.
            ErrorEventHandler(sender, 
                new FSWatcherErrorArgs(e, 
                new  PathSpec(	mWatcher.Path, 
                                                mWatcher.IncludeSubdirectories, 
                                                mCreateEvent,
                                                mChangeEvent, 
                                                mRenameEvent, 
                                                mDeleteEvent, 
                                                        (string)null
                                                )));
        }
    #endregion

    #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(IsDisposed == false)
            {
                if(disposing)
                {
                    // Removing with a new delegate works because delegate equality compares target
                    // and method; the same flags make sure only hooked handlers are removed.
                    if(mCreateEvent == true)
                        mWatcher.Created -= new FileSystemEventHandler(mWatcher_Created);
                    if(mChangeEvent == true)
                        mWatcher.Changed -= new FileSystemEventHandler(mWatcher_Changed);
                    if(mRenameEvent == true)
                        mWatcher.Renamed -= new RenamedEventHandler(mWatcher_Renamed);
                    if(mDeleteEvent == true)
                        mWatcher.Deleted -= new FileSystemEventHandler(mWatcher_Deleted);
                    
                    // The watcher is disposed only on an explicit Dispose; the finalizer path
                    // leaves it to its own finalization.
                    mWatcher.Dispose();
                }
            }
            
            // Set on every call, so repeated Dispose calls do nothing further.
            IsDisposed = true;
        }
    #endregion
    }
}
