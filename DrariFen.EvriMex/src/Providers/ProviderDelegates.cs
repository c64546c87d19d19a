/*
 * Declares delegate signatures for plan and provider events. Most take a sender plus loosely typed
 * data, while ProviderInstanceEventArrivedHandler carries only an EventArgs, which is the form
 * ProviderInstanceHUD uses to republish sink and processing events.
 */
using System;
using DrariFen.EvriMex.Utility;

namespace DrariFen.EvriMex.Providers
{
    public delegate void ProviderInstanceEventArrivedHandler(System.EventArgs msg);
    public delegate void ProviderEventHandler( object o, ProviderEventArgs a );
    public delegate void ServerInterruptionsNotifyHandler( object sender, bool bShow, string title, string message);
    public delegate void IgnorePathNotifyHandler( object sender, bool bAdd, object data );
    public delegate void NewDocumentsNotifyHandler(object sender, object data );
    public delegate void NotifyManualFileDownload(object sender, object data);
    public delegate void NewFolderMapNotifyHandler(object sender, object data);

    public delegate void RefreshGDriveNotifyHandler( object sender, object data );
    public delegate void NewDocumentsReconcileHandler(object sender, object data);
}
