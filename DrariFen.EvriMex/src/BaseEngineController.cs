using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The base engine controller where all engines inherits from
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust")]
    public abstract class BaseEngineController : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Lets us know whether we've been disposed of or not
        /// </summary>
        private bool IsDisposed = false;

        /// <summary>
        /// Status changed event handler
        /// </summary>
        private EngineControllerStatusChangedHandler mStatusChangedHandlers;

        /// <summary>
        /// Status changed event
        /// </summary>
        public event EngineControllerStatusChangedHandler OnStatusChanged
        {
            // Synchronized locks on this instance, so concurrent subscribers cannot lose each
            // other's handler while the combined delegate is rebuilt. The accessors of the two
            // sink events below do the same.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mStatusChangedHandlers += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mStatusChangedHandlers -= value;
            }
        }

        /// <summary>
        /// The message sink controller dictionary
        /// </summary>
        protected HybridDictionary mMessageSinkControllers = new HybridDictionary();

        /// <summary>
        /// Message Sink Added event handler
        /// </summary>
        private MessageSinksChangedHandler mMessageSinkAddedHandlers;

        /// <summary>
        /// Message Sink Added event
        /// </summary>
        public event MessageSinksChangedHandler OnMessageSinkAdded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mMessageSinkAddedHandlers += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mMessageSinkAddedHandlers -= value;
            }
        }

        /// <summary>
        /// Messages Sink Deleted event handler
        /// </summary>
        private MessageSinksChangedHandler mMessageSinkDeletedHandlers;

        /// <summary>
        /// Messages Sink Deleted event
        /// </summary>
        public event MessageSinksChangedHandler OnMessageSinkDeleted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mMessageSinkDeletedHandlers += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mMessageSinkDeletedHandlers -= value;
            }
        }

		/// <summary>
		/// Engine status
		/// </summary>
		protected StatusCode mStatus = (StatusCode) StatusCode.Stopped;


        

        /// <summary>
        /// Class Ctor
        /// </summary>
        public BaseEngineController()
        {
        }

        /// <summary>
        /// Class dtor
        /// </summary>
        ~BaseEngineController()
        {
            // The finalizer passes false so that the sink controllers, which may already have been
            // finalized, are not touched. Only the disposed flag is set.
            Dispose(false);
        }

        /// <summary>
        /// We override this method so that we can have an infinite
        /// lifetime instead of the default MarshalByRef Lease timeout
        /// which will cause issues with it being garbage collected
        /// </summary>
        /// <returns>object</returns>
        public override Object InitializeLifetimeService()
        {
            // A disposed controller refuses to hand out a lease, so the remoting layer gets
            // ObjectDisposedException instead of an endless lease.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            return null;
        }

        /// <summary>
        /// Notifies the observers of status change
        /// </summary>
        protected void DoNotifyStatusChanged()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            if (mStatusChangedHandlers != null)
            {
                // GetInvocationList returns a copy, so removing a handler in the catch does not
                // disturb this loop. Each handler runs in its own try, so a throwing observer
                // neither stops the others nor reaches the caller. That observer is unsubscribed
                // for good.
                foreach (Delegate d in mStatusChangedHandlers.GetInvocationList())
                {
                    EngineControllerStatusChangedHandler x = null;
                    try
                    {
                        x = (EngineControllerStatusChangedHandler)d;
                        // Every observer gets its own event args carrying the status at the time
                        // of the call.
                        x(this, new EngineControllerStatusChangedEventArgs((StatusCode)mStatus));
                    }
                    catch (Exception e)
                    {
                        DrariFen.Utility.DBG.ERROR("BackupController::DoNotifyStatusChanged - Exception occured, will remove Delegate");
                        DrariFen.Utility.DBG.ERROR(e.ToString());
                        DrariFen.Utility.DBG.ERROR(d.ToString());
                        mStatusChangedHandlers -= (EngineControllerStatusChangedHandler)d;
                    }
                }
            }
        }

        #region BaseEngineController Content

        /// <summary>
        /// Pauses the backup engine
        /// </summary>
        public virtual void Pause()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            // Status is set before the sinks are paused. If a sink throws, the remaining sinks are
            // not paused, observers are not notified and the exception reaches the caller, while
            // GetStatus already reports Suspended.
            mStatus = (StatusCode) StatusCode.Suspended;

            // tell all the message sink controllers to suspend also
            foreach (IMessageSinkController sinkController in mMessageSinkControllers.Values)
            {
                sinkController.Pause(-1, true);
            }
            // Observers hear of the change only after every sink has been told to pause.
            DoNotifyStatusChanged();
        }


        /// <summary>
        /// Resumes the backup engine
        /// </summary>
        public virtual void Resume()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            // This follows the same order as Pause: status first, then sinks, then observers.
            mStatus = (StatusCode) StatusCode.Running;

            // tell all the message sink controllers to resume also
            foreach (IMessageSinkController sinkController in mMessageSinkControllers.Values)
            {
                sinkController.Resume();
            }
            DoNotifyStatusChanged();
        }


        /// <summary>
        /// Gets the status of the backup engine
        /// </summary>
        /// <returns>StatusCode</returns>
        public virtual StatusCode GetStatus()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            return (StatusCode)mStatus;
        }

        /// <summary>
        /// Adds a messagesink controller to the backup engine
        /// </summary>
        /// <param name="sinkController">the message sink controller</param>
        public virtual void AddMessageSink(IMessageSinkController sinkController)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            // Sinks are keyed by their Guid id, and the boxed Guid compares by value. A second
            // controller with the same id is dropped without an event, and the first one stays
            // registered. A null controller throws NullReferenceException here.
            bool exists = mMessageSinkControllers.Contains(sinkController.GetMessageSinkId());
            if (exists)
            {
                // we'll just ignore the duplicate and return
                return;
            }
            mMessageSinkControllers[sinkController.GetMessageSinkId()] = sinkController;
            // The controller is stored before observers run, so a handler can already find it by
            // id.
            if (mMessageSinkAddedHandlers != null)
            {
                foreach (Delegate d in mMessageSinkAddedHandlers.GetInvocationList())
                {
                    MessageSinksChangedHandler x = null;
                    try
                    {
                        x = (MessageSinksChangedHandler)d;
                        x(this, new MessageSinksChangedEventArgs(sinkController.GetMessageSinkId()));
                    }
                    catch (Exception e)
                    {
                        DrariFen.Utility.DBG.ERROR("BackupController::AddMessageSink - Exception occured, will remove Delegate");
                        DrariFen.Utility.DBG.ERROR(e.ToString());
                        DrariFen.Utility.DBG.ERROR(d.ToString());
                        mMessageSinkAddedHandlers -= (MessageSinksChangedHandler)d;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a message sink controller from the backup engine
        /// </summary>
        /// <param name="messageSinkId">the message sink ID</param>
        public virtual void DeleteMessageSink(Guid messageSinkId)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            // The indexer yields null for an unknown id, so deleting an absent or already deleted
            // sink does nothing and raises no event.
            if (mMessageSinkControllers[messageSinkId] != null)
            {
                // Observers are told before the controller is paused, disposed and removed, so a
                // handler can still look it up by id.
                if (mMessageSinkDeletedHandlers != null)
                {
                    foreach (Delegate d in mMessageSinkDeletedHandlers.GetInvocationList())
                    {
                        MessageSinksChangedHandler x = null;
                        try
                        {
                            x = (MessageSinksChangedHandler)d;
                            x(this, new MessageSinksChangedEventArgs(messageSinkId));
                        }
                        catch (Exception e)
                        {
                            DrariFen.Utility.DBG.ERROR("BackupController::DeleteMessageSink - Exception occured, will remove Delegate");
                            DrariFen.Utility.DBG.ERROR(e.ToString());
                            DrariFen.Utility.DBG.ERROR(d.ToString());
                            mMessageSinkDeletedHandlers -= (MessageSinksChangedHandler)d;
                        }
                    }
                }
                IMessageSinkController controller = (IMessageSinkController)mMessageSinkControllers[messageSinkId];
                // The controller is paused with the same arguments Pause uses, before it is
                // disposed.
                controller.Pause(-1, true);
                if (controller is IDisposable)
                {
                    DrariFen.Utility.DBG.VERBOSE("Disposing controller " + controller.GetHashCode());
                    ((IDisposable)controller).Dispose();
                }
                // Removal comes last. If Pause or Dispose throws, the entry stays in the
                // dictionary.
                mMessageSinkControllers.Remove(messageSinkId);
            }
        }

        /// <summary>
        /// Returns a list of the message sink controllers registered
        /// </summary>
        /// <returns>a list of message sink controllers</returns>
        public virtual IMessageSinkController[] EnumMessageSinkControllers()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            // The copy is a snapshot: later additions or deletions do not change the returned
            // array, and an empty set gives a zero-length array.
            ArrayList tmp = new ArrayList(mMessageSinkControllers.Count);
            foreach (IMessageSinkController controller in mMessageSinkControllers.Values)
            {
                tmp.Add(controller);
            }
            return (IMessageSinkController[])tmp.ToArray(typeof(IMessageSinkController));
        }

        /// <summary>
        /// Finds a messagesink controller by its ID
        /// </summary>
        /// <param name="messageSinkId"></param>
        /// <returns>the messagesink controller</returns>
        public virtual IMessageSinkController GetMessageSinkControllerById(Guid messageSinkId)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            // This returns null when no sink with this id is registered.
            return (IMessageSinkController)mMessageSinkControllers[messageSinkId];
        }

        /// <summary>
        /// IDiposable interface - on purpose, non-virtual
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Take this object off the finalization queue and prevent finalization code for this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources held by the engine controller
        /// </summary>
        /// <param name="disposing">Whether to dispose of resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless. Sinks are disposed only once, and
            // only on the explicit path.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    foreach (object obj in mMessageSinkControllers.Values)
                    {
                        if (obj is IDisposable)
                        {
                            ((IDisposable)obj).Dispose();
                        }
                    }
                }
            }
            IsDisposed = true;
        }
        #endregion
    }
}
