using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security;

namespace DrariFen.Utility
{
    /// <summary>
    /// Wrapper class for remote event handling
    /// This class is a "dictionary" of events and is seen by all event handlers in remote app domain
    /// After the loading of assembly into remote app domain, we must route events ourselves here
    /// </summary>
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public class RemoteEventWrapper : MarshalByRefObject
    {
        /// <summary>
        /// Combined delegate of all local subscribers; null until the first handler is added.
        /// </summary>
        RemoteEventArrivedHandler f;

        public event RemoteEventArrivedHandler EventArrivedLocally
        {
            // Synchronized makes add and remove lock on the instance, so concurrent subscriptions
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                f += new RemoteEventArrivedHandler(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                f -= new RemoteEventArrivedHandler(value);
            }
        }

        public void LocallyHandleEventArrived(EventArgs msg)
        {
            try
            {
                // With no subscribers f is null; the resulting exception is caught and only
                // logged, as is any handler failure.
                f(msg);
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Returning null gives the object an infinite lease.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // Force the remote object to live forever in the other appdomain,
            // so that the notification pipeline remains valid all the time
            return null;
        }
    }
}
