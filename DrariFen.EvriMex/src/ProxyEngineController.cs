/*
 * Lets callers drive an engine controller that runs in another process, reaching it through a .NET
 * Remoting proxy built from a URL and keeping a local mirror of its message sinks. The constructor
 * builds the handler delegates, creates the proxy, tries a first initialization and starts a
 * one-second polling timer. Initialization subscribes to the remote add, delete and activity
 * events and reconciles the local ProxyMessageSinkController entries with the HUD list the service
 * reports. Most forwarding methods check disposal and the cached status, call the proxy, and turn
 * any remoting, socket or other failure into Stopped plus ServiceNotRespondingException. The
 * mStatus field and the mRemoteEngineInitialized flag are shared by callers, the timer thread and
 * the remote event handlers, and the timer's re-reading of the remote status is how a Stopped
 * controller recovers once the service answers again.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Threading;
using System.Timers;

using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
	/// <summary>
	/// Code-access security demands: every derived class and every direct caller that links to this
	/// class must hold the FullTrust permission set.
	/// </summary>
	[PermissionSet(SecurityAction.InheritanceDemand,Name="FullTrust")]
	[PermissionSet(SecurityAction.LinkDemand,Name="FullTrust")]
	[CLSCompliant(false)]
	public class ProxyEngineController : BaseEngineController, IEngineController, IDisposable
	{
		/// <summary>
		/// Private so an instance can only be built with a controller URL through the public
		/// constructor.
		/// </summary>
		private ProxyEngineController()
		{
		}
		/// <summary>
		/// Setup order matters here. The handler delegates are built before
		/// AttachToRemoteController and EnsureRemoteEngineInitialized, because initialization
		/// subscribes exactly these instances to the remote events and Dispose later removes the
		/// same instances. A service that is down does not make construction fail: the status just
		/// becomes Stopped and the timer keeps trying.
		/// </summary>
		public ProxyEngineController(String controllerURL)
		{
			// Only a null URL is rejected here; a non-null but unusable URL gets through, since
			// AttachToRemoteController only logs its errors.
			if (controllerURL == null)
			{
				throw new DrariFenException("No remote controller specified to ProxyEngineController");
			}

			mStatusChangedDelegate = new EngineControllerStatusChangedHandler(mRemoteEngineController_OnStatusChanged);
			mInstanceAddedDelegate = new MessageSinksChangedHandler(mRemoteEngineController_OnMessageSinkAdded);
			mInstanceDeletedDelegate = new MessageSinksChangedHandler(mRemoteEngineController_OnMessageSinkDeleted);
			mNotifyGDriveActivityDelegate = new NotifyGDriveActivityHandler(mRemoteEngineController_OnNotifyGDriveActivity);

			AttachToRemoteController(controllerURL);

			// The result is ignored. On failure the status is already Stopped, and the polling
			// timer started below retries.
			EnsureRemoteEngineInitialized();

			// With AutoReset false the timer fires once per Start. The Elapsed handler restarts it
			// in its finally block, so each poll begins about 1000 ms after the previous one
			// finished and polls never overlap.
			mUpdateTimer.AutoReset = false;
			mUpdateTimer.Interval = 1000;
			mUpdateTimer.Elapsed += new ElapsedEventHandler(this.mUpdateTimer_Elapsed);

			mUpdateTimer.Start();

		}
		#region IEngineController Interface
		// IEngineController members 
		#region Control Members
		public virtual void Pause( Guid messageSinkID, int waitTime)
		{
			// Most forwarding methods share this pattern: a disposal check, then the status gate,
			// then the remote call inside a try whose catches map every failure to Stopped.
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			// This check short-circuits. When the cached status is already Stopped,
			// EnsureRemoteEngineInitialized is not called, so the call fails fast without touching
			// the service until the timer or ChangeEngineStatus sets another status. Otherwise an
			// uninitialized connection is set up here first; a false result means the service
			// could not be reached or reported Stopped.
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}

			try
			{
				mRemoteEngineController.Pause( messageSinkID, waitTime);
			}
			catch (RemotingException remEx)
			{
				// Remoting and socket failures mean the channel to the service is gone, so the
				// initialized flag is cleared. The next call that passes the status gate then
				// resubscribes the events and resynchronizes the sinks.
				DBG.VERBOSE("ProxyEngineController::Pause(Guid, int) - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				mRemoteEngineInitialized = false;
				DBG.VERBOSE("MProxyEngineController::Pause(Guid, int) - emeo Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				// Any other exception leaves the flag as it is, and the assert expects it to be
				// false already on this path. The status still becomes Stopped, and the caller
				// always gets ServiceNotRespondingException with the original exception as the
				// inner exception.
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::Pause(Guidid, int) - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}

		}

		/// <summary>
		/// Uses the same gate and failure mapping as Pause(Guid, int), forwarding the parameterless
		/// call.
		/// </summary>
		public override void Pause()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}

			try
			{
				mRemoteEngineController.Pause();
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::Pause() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				mRemoteEngineInitialized = false;
				DBG.VERBOSE("ProxyEngineController::Pause() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::Pause() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}
		
		/// <summary>
		/// Uses the same gate and failure mapping as Pause(Guid, int) and forwards the sink id
		/// unchanged.
		/// </summary>
		public virtual void Resume(Guid messageSinkID)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}

			try
			{
				mRemoteEngineController.Resume(messageSinkID);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::Resume(Guid) - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				mRemoteEngineInitialized = false;
				DBG.VERBOSE("ProxyEngineController::Resume(Guid) - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::Resume(Guid) - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		/// <summary>
		/// Parameterless counterpart of Resume(Guid), with the same gate and failure mapping.
		/// </summary>
		public override void Resume()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}

			try
			{
				mRemoteEngineController.Resume();
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::Resume() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				mRemoteEngineInitialized = false;
				DBG.VERBOSE("ProxyEngineController::Resume() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::Resume() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}
		#endregion
		#region Initialization Members
		/// <summary>
		/// Returns whatever queue object the remote controller hands back. No value comes out of
		/// any failure path, since each catch rethrows.
		/// </summary>
		public IMessageQueue GetSourceQueue()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}

			try
			{
				return mRemoteEngineController.GetSourceQueue();
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::GetSourceQueue() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				mRemoteEngineInitialized = false;
				DBG.VERBOSE("ProxyEngineController::GetSourceQueue() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::GetSourceQueue() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		/// <summary>
		/// Removes the sink from the local mirror and then tells the service about the change.
		/// mRemoteEngineController_OnMessageSinkDeleted also routes remote deletions through this
		/// override.
		/// </summary>
		public override void DeleteMessageSink(Guid messageSinkId)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{				
				// An unknown id is a silent no-op: when the local lookup yields null, neither the
				// local removal nor the remote notification happens. Local removal comes first, so
				// if the remote call then fails, the local entry is already gone while the
				// exception is still raised.
				if ( mMessageSinkControllers[messageSinkId] != null )
				{
					base.DeleteMessageSink( messageSinkId );
 					mRemoteEngineController.ProviderInstanceChanged(messageSinkId, true);
				}
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::DeleteMessageSink() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::DeleteMessageSink() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::DeleteMessageSink() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		/// <summary>
		/// Asks the service to reload a sink by reporting ProviderInstanceChanged with true. The
		/// local mirror is left unchanged.
		/// </summary>
		public void ConfigMessageSink(Guid messageSinkId)
		{
			// This runs before the disposal check, so the message is produced even for a disposed
			// controller.
			DBG.INFO("ProxyEngineController::ConfigMessageSink called for plan " + messageSinkId.ToString());

			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			// Reads the status through GetStatus(), whereas the other gates read mStatus directly.
			if ((GetStatus() == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.ProviderInstanceChanged(messageSinkId, true);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::ConfigMessageSink() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::ConfigMessageSink() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::ConfigMessageSink() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}
		#endregion
		#region Verification Members
		/// <summary>
		/// Forwards the directory check with the same gate and failure mapping, passing path and
		/// subFolders as given.
		/// </summary>
		public void VerifyDirectory(string path, bool subFolders)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.VerifyDirectory(path, subFolders);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::VerifyDirectory() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::VerifyDirectory() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::VerifyDirectory() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		/// <summary>
		/// Uses the same gate and failure mapping and forwards bFullVerify unchanged.
		/// </summary>
		public void VerifyMessageSink(Guid providerInstanceId, bool bFullVerify)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.VerifyMessageSink(providerInstanceId, bFullVerify);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::VerifyMessageSink() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::VerifyMessageSink() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::VerifyMessageSink() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

        /// <summary>
        /// Unlike the gated methods, the import calls have no disposal check or status gate. Every
        /// exception is handled alike: the status becomes Stopped and ServiceNotRespondingException
        /// is thrown, but mRemoteEngineInitialized is left as it was.
        /// </summary>
        public void PerformFilesImport(System.Guid messageSinkId, System.Collections.Generic.List<string> files)
        {
            try
            {
                this.mRemoteEngineController.PerformFilesImport(messageSinkId, files);
            }
            catch (System.Exception ex)
            {
                DBG.VERBOSE(ex.ToString());
                ChangeStatus(StatusCode.Stopped);
                throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
            }
        }

        /// <summary>
        /// Single-file form of the import forwarding, with the same failure handling as the list
        /// overload.
        /// </summary>
        public void PerformFileImport(System.Guid messageSinkId, string filePath)
        {
            try
            {
                this.mRemoteEngineController.PerformFileImport(messageSinkId, filePath);
            }
            catch (System.Exception ex)
            {
                DBG.VERBOSE(ex.ToString());
                ChangeStatus(StatusCode.Stopped);
                throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
            }
        }

        /// <summary>
        /// Dictionary overload of the import forwarding, with the same failure handling as the list
        /// overload.
        /// </summary>
        public void PerformFilesImport(System.Guid messageSinkId, System.Collections.Generic.Dictionary<string, string> files)
        {
            try
            {
                this.mRemoteEngineController.PerformFilesImport(messageSinkId, files);
            }
            catch (System.Exception ex)
            {
                DBG.VERBOSE(ex.ToString());
                ChangeStatus(StatusCode.Stopped);
                throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
            }            
        }

		/// <summary>
		/// There is no disposal check or status gate, but failures are mapped as in the gated
		/// methods, including clearing the flag on remoting and socket errors.
		/// </summary>
		public void DiskReconcileRequest(Guid providerInstanceID)
		{
			try
			{
				mRemoteEngineController.DiskReconcileRequest(providerInstanceID);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::ResetRssPollEvent() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::ResetRssPollEvent() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::ResetRssPollEvent() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

        /// <summary>
        /// Causes the rss polling event to be run.
        /// </summary>
        public void RssPollingRequest(Guid messageSinkId)
        {
            // Like DiskReconcileRequest, this is an ungated call with the full failure mapping.
            try
            {
                mRemoteEngineController.RssPollingRequest(messageSinkId);
            }
            catch (RemotingException remEx)
            {
                DBG.VERBOSE("ProxyEngineController::ResetRssPollEvent() - Gartelix Service is not running (Remoting)");
                DBG.VERBOSE(remEx.ToString());
                mRemoteEngineInitialized = false;
                ChangeStatus(StatusCode.Stopped);
                throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
            }
            catch (SocketException e0)
            {
                DBG.VERBOSE("ProxyEngineController::ResetRssPollEvent() - Gartelix Service is not running (Socket)");
                DBG.VERBOSE(e0.ToString());
                mRemoteEngineInitialized = false;
                ChangeStatus(StatusCode.Stopped);
                throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
            }
            catch (Exception ex)
            {
                Trace.Assert(!mRemoteEngineInitialized);
                DBG.VERBOSE("ProxyEngineController::ResetRssPollEvent() - Gartelix Service is not running (Pipe)");
                DBG.VERBOSE(ex.ToString());
                ChangeStatus(StatusCode.Stopped);
                throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
            }
        }

        /// <summary>
        /// Stops or resumes the rss polling event
        /// </summary>
        public void RssPollingEnabled(Guid messageSinkId, bool enabled)
        {
            // Called with no gate and no catch, so any remoting or socket exception reaches the
            // caller unwrapped and the status stays unchanged.
            mRemoteEngineController.RssPollingEnabled(messageSinkId, enabled);
        }

		/// <summary>
		/// Takes no arguments and uses the same gate and failure mapping as the other verification
		/// forwards.
		/// </summary>
		public void VerifyAllMessageSinks()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.VerifyAllMessageSinks();
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::VerifyAllMessageSinks() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::VerifyAllMessageSinks() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::VerifyAllMessageSinks() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		/// <summary>
		/// Uses the same gate and failure mapping; the call carries no arguments.
		/// </summary>
		public void PostponeVerify() 
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.PostponeVerify();
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::PostponeVerify() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::PostponeVerify() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::PostponeVerify() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		/// <summary>
		/// Forwards the provider id with the same gate and failure mapping.
		/// </summary>
		public void CancelProviderVerify(Guid providerId)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.CancelProviderVerify(providerId);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::CancelProviderVerify() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::CancelProviderVerify() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::CancelProviderVerify() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}
		#endregion
		#region Offline Device Notification Members
		/// <summary>
		/// Uses the same gate and failure mapping; the device event arguments go to the service as
		/// they are.
		/// </summary>
		public void HandleDeviceEvent(Interop.DeviceEventArgs args)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.HandleDeviceEvent(args);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::HandleDeviceEvent() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::HandleDeviceEvent() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::HandleDeviceEvent() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}

		#endregion
		#region Provider_instance_changes
		/// <summary>
		/// Uses the same gate and mapping as the others, except that its general catch sets Stopped
		/// without asserting on the flag.
		/// </summary>
		public void EnableWatcher(Guid providerInstanceId, bool bEnable)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}
			
			if ((mStatus == StatusCode.Stopped) || !EnsureRemoteEngineInitialized()) {
				throw new ServiceNotRespondingException("Engine Controller is stopped");
			}
			
			try
			{
				mRemoteEngineController.EnableWatcher(providerInstanceId, bEnable);
			}
			catch (RemotingException remEx)
			{
				DBG.VERBOSE("ProxyEngineController::EnableWatcher() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", remEx);
			}
			catch (SocketException e0)
			{
				DBG.VERBOSE("ProxyEngineController::EnableWatcher() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				mRemoteEngineInitialized = false;
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", e0);
			}
			catch (Exception ex)
			{
				DBG.VERBOSE("ProxyEngineController::EnableWatcher() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
				throw new ServiceNotRespondingException("Engine Controller is stopped", ex);
			}
		}
		#endregion
		/// <summary>
		/// Activator.GetObject only builds a proxy for the URL and does not contact the service, so
		/// an unreachable service shows up later, on the first real call. If creating the proxy
		/// throws, the error is logged and mRemoteEngineController stays null; later calls on it
		/// then fail, and the general catch blocks turn that into Stopped.
		/// </summary>
		private void AttachToRemoteController(String controllerURL)
		{
			try
			{
				mRemoteEngineController = (EngineController) Activator.GetObject(typeof (EngineController), controllerURL);

				DBG.VERBOSE("Attached to Backup Controller at " + controllerURL);
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// Initialization runs under lock(this) so that two threads, such as a caller and the
		/// timer, cannot both subscribe and sync at once. The flag is read again after the lock:
		/// false means the service was unreachable or reported Stopped, so the status is forced to
		/// Stopped. The return value tells the gate whether the remote call may proceed.
		/// </summary>
		private bool EnsureRemoteEngineInitialized()
		{
			lock(this) 
			{
				if (!mRemoteEngineInitialized)
				{
					InitializeRemoteEngineController();
				}
			}

			if (!mRemoteEngineInitialized)
			{
				ChangeStatus(StatusCode.Stopped);
			}
			return mRemoteEngineInitialized;
			
		}
		/// <summary>
		/// For example, if GetStatus returns any status other than Stopped, the three event
		/// handlers are subscribed, SyncControllers rebuilds the local sinks, the flag is set and
		/// that status is published. If it returns Stopped, nothing is subscribed, the flag stays
		/// false and Stopped is published.
		/// </summary>
		private void InitializeRemoteEngineController()
		{
			try 
			{
				StatusCode newStatus = mRemoteEngineController.GetStatus();

				if (newStatus != StatusCode.Stopped) 
				{
					mRemoteEngineController.OnProviderInstanceAdded += mInstanceAddedDelegate;
					mRemoteEngineController.OnProviderInstanceDeleted += mInstanceDeletedDelegate;
					mRemoteEngineController.OnNotifyGDriveActivity += mNotifyGDriveActivityDelegate;

					SyncControllers();
					// The flag is set only after SyncControllers returns. If the sync throws, the
					// catch publishes Stopped and the next gated call retries the whole sequence.
					mRemoteEngineInitialized = true;
				}

				ChangeStatus(newStatus);
			}
			catch (RemotingException remEx)
			{
				// Every failure here ends in Stopped without rethrowing;
				// EnsureRemoteEngineInitialized reports it through its return value instead.
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::InitializeRemoteEngineController() - Gartelix Service is not running (Remoting)");
				DBG.VERBOSE(remEx.ToString());
				ChangeStatus(StatusCode.Stopped);
			}
			catch (SocketException e0)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::InitializeRemoteEngineController() - Gartelix Service is not running (Socket)");
				DBG.VERBOSE(e0.ToString());
				ChangeStatus(StatusCode.Stopped);
			}
			catch (Exception ex)
			{
				Trace.Assert(!mRemoteEngineInitialized);
				DBG.VERBOSE("ProxyEngineController::InitializeRemoteEngineController() - Gartelix Service is not running (Pipe)");
				DBG.VERBOSE(ex.ToString());
				ChangeStatus(StatusCode.Stopped);
			}
		}

		/// <summary>
		/// Public way to set the status. It goes through ChangeStatus, so passing the current value
		/// raises no notification.
		/// </summary>
		public void ChangeEngineStatus(StatusCode newStatus)
		{
			this.ChangeStatus(newStatus);
		}

		/// <summary>
		/// Re-raises remote activity notifications to this object's own OnNotifyGDriveActivity
		/// subscribers, keeping the original sender. The disposal check throws outside the try, but
		/// exceptions from local subscribers are only logged and never reach the remote caller.
		/// </summary>
		public void mRemoteEngineController_OnNotifyGDriveActivity(Object sender, GDriveActivities activity)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			try
			{
				if (OnNotifyGDriveActivity != null)
				{
					OnNotifyGDriveActivity(sender, activity);
				}
			}
			catch(Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}
		/// <summary>
		/// Applies the status carried in the event arguments through ChangeStatus, logging any
		/// error instead of throwing it.
		/// </summary>
		public void mRemoteEngineController_OnStatusChanged(object sender, EngineControllerStatusChangedEventArgs args)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			try 
			{
				ChangeStatus(args.Status);
			}
			catch(Exception ex) 
			{
				DBG.ERROR(ex.ToString());
			}

		}

		/// <summary>
		/// A remote add carries only the sink id, so the HUD is fetched back from the service by
		/// that id before a local proxy sink is created. A null HUD is logged and nothing is added.
		/// Other errors, including a failed fetch, are logged and swallowed.
		/// </summary>
		public void mRemoteEngineController_OnMessageSinkAdded(Object sender, MessageSinksChangedEventArgs args)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			try 
			{
				IProviderInstanceHUD hud = mRemoteEngineController.GetProviderInstanceHUD(args.MessageSinkId);
				if (hud == null)
				{
					DBG.ERROR("No HUD for new provider: " + args.MessageSinkId);
					return;
				}
				DoAddMessageSink(hud);
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// Goes through this class's DeleteMessageSink override, so the full gate applies and the
		/// service receives ProviderInstanceChanged for the deleted id. A gate failure ends as a
		/// logged error, and an unknown id is a no-op.
		/// </summary>
		public void mRemoteEngineController_OnMessageSinkDeleted(Object sender, MessageSinksChangedEventArgs args)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			try
			{
				DeleteMessageSink(args.MessageSinkId);
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread about once a second. Returning early when disposed skips
		/// the restart in the finally block, so polling ends.
		/// </summary>
		private void mUpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (IsDisposed)
			{
				return;
			}

			try
			{
				try 
				{
					// The status is read before EnsureRemoteEngineInitialized, so a dead service
					// throws here and takes a catch path. For example, when the service comes back
					// reporting status X, Ensure finds the flag false, initializes and publishes
					// X, and the following ChangeStatus(X) is then a no-op.
					StatusCode newStatus = mRemoteEngineController.GetStatus();
					
					EnsureRemoteEngineInitialized();
					
					ChangeStatus(newStatus);

				}
				catch (RemotingException remEx)
				{
					// Every failure in the poll clears the flag, unlike the general catch of the
					// forwarding methods, so the next poll or gated call reinitializes.
					mRemoteEngineInitialized = false;
					DBG.VERBOSE("ProxyEngineController::mUpdateTimer_Elapsed() - Gartelix Service is not running (Remoting)");
					DBG.VERBOSE(remEx.ToString());
					ChangeStatus(StatusCode.Stopped);
				}
				catch (SocketException e0)
				{
					mRemoteEngineInitialized = false;
					DBG.VERBOSE("ProxyEngineController::mUpdateTimer_Elapsed() - Gartelix Service is not running (Socket)");
					DBG.VERBOSE(e0.ToString());
					ChangeStatus(StatusCode.Stopped);
				}
				catch (Exception ex)
				{
					mRemoteEngineInitialized = false;
					DBG.VERBOSE("ProxyEngineController::mUpdateTimer_Elapsed() - Gartelix Service is not running (Pipe)");
					DBG.VERBOSE(ex.ToString());
					ChangeStatus(StatusCode.Stopped);
				}
			}
			finally 
			{
				try
				{
					// Restarting in finally keeps the poll going whatever happened above.
					// Exceptions from Start, for example after Dispose has disposed the timer, are
					// ignored.
					mUpdateTimer.Start();
				}
				catch
				{
				}
			}

		}

		/// <summary>
		/// Each mirrored sink is a ProxyMessageSinkController wrapping the service's HUD;
		/// SyncControllers relies on this when it casts existing entries.
		/// </summary>
		private void DoAddMessageSink(IProviderInstanceHUD hud)
		{
			ProxyMessageSinkController messageSinkController = new ProxyMessageSinkController(hud);
			AddMessageSink( messageSinkController );
		}
		/// <summary>
		/// Notifies only when the value differs, so repeated Stopped results from several failing
		/// calls produce a single notification.
		/// </summary>
		private void ChangeStatus(StatusCode newStatus)
		{
			if (mStatus != newStatus)
			{
				mStatus = newStatus;
				DoNotifyStatusChanged();
			}
		}
		/// <summary>
		/// Reconciles the local controllers with the service's HUD list. For example, with A and B
		/// held locally and B and C reported by the service, B gets the fresh HUD, C is added and A
		/// is removed locally.
		/// </summary>
		private void SyncControllers()
		{

			IEnumerable hudList = mRemoteEngineController.EnumProviderInstanceHUDs();

			HybridDictionary hudMapper = new HybridDictionary();
			foreach (IProviderInstanceHUD hud in hudList)
			{
				// hudMapper records the ids the service still has. The second pass compares local
				// sink ids against it, so provider instance ids and message sink ids must be the
				// same values.
				hudMapper[ hud.GetProviderInstanceID()] = hud;
				
				if ( mMessageSinkControllers.Contains(hud.GetProviderInstanceID()) )
				{
					// An existing entry keeps its controller object and only swaps in the new HUD,
					// so references to that controller held elsewhere still point to the same
					// object.
					ProxyMessageSinkController messageSinkController = (ProxyMessageSinkController)mMessageSinkControllers[hud.GetProviderInstanceID()];
					messageSinkController.HUD = hud;
				}
				else
				{
					DoAddMessageSink(hud);
				}
			}

			// Delete MessageSinksControllers that don't exist anymore
			{
				// Ids are collected first and deleted afterwards, because removing entries from
				// mMessageSinkControllers while enumerating its Values would invalidate the
				// enumerator.
				ArrayList deletedIdList = new ArrayList();
				foreach ( IMessageSinkController messageSinkController in mMessageSinkControllers.Values )
				{
					if ( hudMapper.Contains( messageSinkController.GetMessageSinkId()) == false)
					{
						deletedIdList.Add(messageSinkController.GetMessageSinkId());
					}
				}

				foreach ( Guid deletedMessageSinkId in deletedIdList )
				{
					// This calls the base method, which removes only the local controller. The
					// plan is already gone on the service.
					base.DeleteMessageSink(deletedMessageSinkId);
				}
			}
		}

		/// <summary>
		/// Obtains a lifetime service object to control this object's lifetime policy.
		/// </summary>
		/// <remarks>
		/// Overridden to always return <see langword="null"/>,
		/// which allows this object to live forever.
		/// </remarks>
		/// <returns>
		/// <see langword="null"/>.
		/// </returns>
		public override Object InitializeLifetimeService()
		{
			// A disposed controller throws here instead of returning the null lease.
			if (IsDisposed)
			{
				throw new ObjectDisposedException("ProxyEngineController Disposed");
			}

			return null; // live forever
		}

		/// <summary>
		/// Releases all of the unmanaged and managed resources used by this object.
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true"/> to indicate that the method is being called
		/// directly or indirectly by user code.
		/// </param>
		/// <remarks>
		/// When <paramref name="disposing"/> is <see langword="true"/>,
		/// all unmanaged and managed resources are released;
		/// otherwise, only unmanaged resources are released.
		/// <para>
		/// If an exception occurs when attempting to release resources,
		/// and <paramref name="disposing"/> is <see langword="false"/>,
		/// the exception is lost.  The caller of the finalizer will
		/// not know that resources are not being released, and no further
		/// exceptions will occur to clue the caller in to the problem.
		/// Thus, we need to be very conservative about throwing exceptions
		/// in this event.
		/// </para>
		/// </remarks>
		protected override void Dispose(bool disposing)
		{
			// Once IsDisposed is set, further calls do nothing.
			if (!IsDisposed)
			{
				try
				{
					if (disposing)
					{
						// The timer is stopped and disposed first so that no new poll starts. A
						// poll already running either returns on IsDisposed or fails to restart,
						// and that failure is ignored.
						mUpdateTimer.Stop();
						mUpdateTimer.Dispose();
				
						try
						{
							// Removes the same delegate instances that were subscribed. When the
							// service is unreachable this throws, and the error is logged so
							// disposal can continue.
							if (mRemoteEngineController != null) 
							{
								mRemoteEngineController.OnProviderInstanceAdded -= mInstanceAddedDelegate;
								mRemoteEngineController.OnProviderInstanceDeleted -= mInstanceDeletedDelegate;
								mRemoteEngineController.OnNotifyGDriveActivity -= mNotifyGDriveActivityDelegate;
							}
						}
						catch(Exception e)
						{
							DBG.VERBOSE("ProxyEngineController::Dispose() - " + e.ToString());
						}
					}
					// This is set inside the try, so if stopping the timer throws, the flag stays
					// false while base.Dispose in the finally block still runs.
					IsDisposed = true;
				}
				finally
				{
					try
					{
						base.Dispose(disposing);
					}
					catch(Exception e)
					{
						DBG.VERBOSE("ProxyEngineController::base.Dispose() - " + e.ToString());
					}
				}
			}
		}
		#endregion
		#region Class data
		/// <summary>
		/// Set only by Dispose; most public members check it first.
		/// </summary>
		private bool IsDisposed;
		/// <summary>
		/// Remoting proxy created in AttachToRemoteController; it stays null if that failed.
		/// </summary>
		private EngineController mRemoteEngineController = null;
		/// <summary>
		/// True once the events are subscribed and the sinks synced against a service that did not
		/// report Stopped. Remoting or socket failures clear it, and so does any failure in the
		/// timer poll.
		/// </summary>
		private bool mRemoteEngineInitialized = false;
		private EngineControllerStatusChangedHandler mStatusChangedDelegate;
		/// <summary>
		/// The handler delegates are kept in fields so that Dispose can remove exactly the
		/// instances InitializeRemoteEngineController subscribed.
		/// </summary>
		private MessageSinksChangedHandler mInstanceAddedDelegate;
		private MessageSinksChangedHandler mInstanceDeletedDelegate;
		private NotifyGDriveActivityHandler mNotifyGDriveActivityDelegate;
		/// <summary>
		/// One-shot poll timer, configured in the constructor and restarted by its own Elapsed
		/// handler.
		/// </summary>
		private System.Timers.Timer mUpdateTimer = new System.Timers.Timer();
		#endregion

		/// <summary>
		/// Declared with new, which hides an inherited event of the same name;
		/// mRemoteEngineController_OnNotifyGDriveActivity raises this one.
		/// </summary>
		public new event NotifyGDriveActivityHandler OnNotifyGDriveActivity; 

		public void DragAndDrop(Guid providerInstanceId, ArrayList messages)
		{
			// Direct forward with no disposal check, status gate or exception mapping; failures
			// reach the caller unchanged.
			mRemoteEngineController.DragAndDrop(providerInstanceId, messages);
		}

		///<summary>
		/// 
		/// UpdateIngoreList
		/// 
		///</summary> 
		public void UpdateIngoreList(bool bAdd, string file)
		{
			// Forwards to the remote UpdateIgnoreList with bAdd and file unchanged. Like
			// DragAndDrop, it has no gate and no exception mapping.
			mRemoteEngineController.UpdateIgnoreList(bAdd, file);
		}

		///<summary>
		/// 
		/// UpdateImportedFile
		/// 
		///</summary> 
		public void UpdateImportedFile(bool bAdd, string file, string  type)
		{
			// Forwards to the remote UpdateImportedFile in the same direct way, passing bAdd, file
			// and type through unchanged.
			mRemoteEngineController.UpdateImportedFile(bAdd, file, type);
		}


	}
}
