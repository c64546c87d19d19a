using System;
using System.IO;
using System.Security.Permissions;

namespace DrariFen.EvriMex.Utility
{
    /// <summary>
    /// Delegate FSWatcherEventHandler
    /// Defines what FileSystemMonitor uses to handle filesystem events
    /// </summary>
    public delegate void FSWatcherEventHandler(object sender, FileSystemEventArgs args);


    /// <summary>
    /// Delegate FSWatcherErrorHandler
    /// Defines the delegate that is called when an error occurs on the FileSystemMonitor
    /// </summary>
    public delegate void FSWatcherErrorHandler(object sender, FSWatcherErrorArgs args);
}
