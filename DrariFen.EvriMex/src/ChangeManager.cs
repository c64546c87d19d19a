/*
 * Abstract base for change watchers: derived classes implement Start and Stop, keep the watched
 * paths set through PathsToWatch or WatchThese, and call OnEvent to pass a ChangeManagerEventArgs
 * to every Notify subscriber. The constructor subscribes a private logging handler, so OnEvent has
 * at least that delegate to call while it stays subscribed. A subscriber that throws is logged and
 * unsubscribed, and the remaining subscribers still run. After Dispose, the properties,
 * WatchThese, OnEvent and InitializeLifetimeService throw ObjectDisposedException.
 */
using System;
using DrariFen.Utility;
using System.Runtime.CompilerServices; 

namespace DrariFen.EvriMex {
 	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust")]
    public abstract class ChangeManager : MarshalByRefObject, IDisposable
    {
    #region Variables

        /// <summary>
        /// Set by Dispose(bool) and never reset; each guarded member checks it before doing
        /// anything.
        /// </summary>
        private bool IsDisposed = false;

        protected PathSpec[] mPathsToWatch = null;
        /// <summary>
        /// Stored and returned as is; any value, including zero or a negative one, is accepted
        /// without a check.
        /// </summary>
        protected int mNotifyDelay = 330; // miliseconds 

    #endregion
    
    #region Properties

        public PathSpec[] PathsToWatch
        {
            get 
            {
                if(IsDisposed == true)
                    throw new ObjectDisposedException("Object Disposed");

                return mPathsToWatch;
            }    
            set 
            {
                if(IsDisposed == true)
                    throw new ObjectDisposedException("Object Disposed");

                // Goes through the virtual WatchThese, so a derived class that overrides it also
                // sees assignments made through the property.
                WatchThese(value);
            
            }
        }


        public int NotifyDelay
        {
            get
            {
                if (IsDisposed == true)
                    throw new ObjectDisposedException("Object Disposed");

                return this.mNotifyDelay;
            }

            set
            {
                if (IsDisposed == true)
                    throw new ObjectDisposedException("Object Disposed");

                this.mNotifyDelay = value;
            }
        }
    #endregion
    
    #region Event handler
        /// <summary>
        /// Backing field for the custom Notify accessors; Synchronized makes add and remove lock on
        /// the instance, so concurrent subscriptions do not lose updates.
        /// </summary>
        private ChangeManagerEventHandler mNotifyHandler;

        public event ChangeManagerEventHandler Notify
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                mNotifyHandler += value;
            }

            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                mNotifyHandler -= value;
            }
        }
    #endregion
    
    #region Public methods

        public ChangeManager( )
        {
        	// Subscribing here keeps mNotifyHandler non-null, so GetInvocationList in OnEvent has
        	// a delegate to work on.
        	mNotifyHandler += new ChangeManagerEventHandler(ChangeManager_Notify);
        }

        ~ChangeManager()
        {
            // The finalizer passes false; in this class Dispose(bool) only marks the object
            // disposed.
            Dispose(false);
        }

        public abstract void Start();

        public abstract void Stop();

        public virtual void WatchThese(PathSpec[] paths)
        {
            if(IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");

            mPathsToWatch = paths;
        }

        public virtual void EnableWatcher(PathSpec[] pathList, bool bEnable)
        {
            
        }

    #endregion
    
    #region Protected methods

        protected void OnEvent(ChangeManagerEventArgs a)
        {
            if(IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");

            // GetInvocationList returns a separate array, so removing a failing subscriber inside
            // the loop does not disturb the iteration.
            Delegate[] subscribers = mNotifyHandler.GetInvocationList();
            foreach(Delegate subscriber in subscribers)
            {
                ChangeManagerEventHandler su = null;
                try
                {
                    su = (ChangeManagerEventHandler)subscriber;
                    su(this, a);
                }
                catch(Exception e)
                {
                    DBG.WARNING("ChangeManager::OnEvent - Exception occured, will remove Delegate");
                    DBG.ERROR(e.ToString());
                    
                    DBG.ERROR(subscriber.ToString());
                    // Removal is by delegate equality, so a handler that throws is dropped from
                    // later OnEvent calls; a handler added twice appears twice in the list, and
                    // each entry that throws removes one copy.
                    mNotifyHandler -= (ChangeManagerEventHandler)subscriber;
                }
            }
        }

    #endregion
    
    #region MarshalByRefObject
        public override Object InitializeLifetimeService()
        {
            if(IsDisposed == true)
                throw new ObjectDisposedException("Object Disposed");
            // Returning null gives a remoted instance an infinite lease, so it is not collected
            // when a lease would otherwise expire.
            return null;
        }
    #endregion
    
    #region IDisposable Members

        public virtual void Dispose()
        {
            Dispose(true);
            // The finalizer has nothing left to do after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(IsDisposed == false)
            {
            }
                
            // Set on every call, so calling Dispose more than once has no further effect.
            IsDisposed = true;
        }

    #endregion
    
    #region Notify

        private void ChangeManager_Notify(object sender, ChangeManagerEventArgs e)
        {
            DBG.VERBOSE(String.Format("Change Manager: {0}", e));
            
            return;
        }

    #endregion
    
    }
}
