using System;
using System.ServiceProcess;
using DrariFen.EvriMex;
using DrariFen.Utility;

namespace DrariFen.BMU
{
	using System.Security.Permissions;

	/// <summary>
	/// The engine host, run in the client's own process: the change manager that watches the
	/// plans' folders (ChangeManagerService) and the backup controller published over IPC
	/// (BackupControllerServiceWrapper) under the service's name, so that
	/// "Gartelix Service Url" is ipc://&lt;Gartelix.Server.RemotingChannel&gt;/&lt;name&gt;.
	/// DoOnStart and DoOnStop are called by the client's thread.
	/// </summary>
	[PermissionSetAttribute( SecurityAction.LinkDemand, Name = "FullTrust" )]
	[PermissionSetAttribute( SecurityAction.InheritanceDemand, Name = "FullTrust" )]
	public class BMUService : ServiceBase
	{
		private bool IsDisposed = false;
		private ChangeManagerService mChangeManagerService = null;
		private BackupControllerServiceWrapper mWrapper = null;

		public BMUService( string serviceName )
		{
			this.CanShutdown = true;
			this.ServiceName = string.IsNullOrEmpty( serviceName ) ? "GartelixService" : serviceName;
		}

		public BackupControllerServiceWrapper Wrapper
		{
			get { return mWrapper; }
		}

		public void DoOnStart()
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "Object Disposed" );
			this.OnStart( null );
		}

		public void DoOnStop()
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "Object Disposed" );
			this.OnStop();
		}

		/// <summary>
		/// The first start makes the change manager and the controller and joins them; every
		/// start then starts the watchers and the controller. Failures are logged.
		/// </summary>
		protected override void OnStart( string[] args )
		{
			DBG.INFO( "Starting " + this.ServiceName + "..." );
			try
			{
				if ( mWrapper == null )
				{
					mChangeManagerService = new ChangeManagerService();
					mWrapper = new BackupControllerServiceWrapper( 0, this.ServiceName );
					mWrapper.BackupController.ChangeManager = mChangeManagerService.Manager;
				}
				mChangeManagerService.DoOnStart();
				mWrapper.OnStart( args );
			}
			catch ( Exception e )
			{
				DBG.ERROR( "BMUService::OnStart() - " + e.ToString() );
			}
		}

		protected override void OnStop()
		{
			DBG.INFO( "Stopping " + this.ServiceName + "..." );
			try
			{
				if ( mWrapper != null )
					mWrapper.OnStop();
				if ( mChangeManagerService != null )
					mChangeManagerService.DoOnStop();
			}
			catch ( Exception e )
			{
				DBG.ERROR( "BMUService::OnStop() - " + e.ToString() );
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( !IsDisposed )
			{
				try
				{
					if ( disposing )
					{
						if ( mWrapper != null )
							mWrapper.Dispose();
						if ( mChangeManagerService != null )
							mChangeManagerService.Dispose();
					}
					IsDisposed = true;
				}
				finally
				{
					try
					{
						base.Dispose( disposing );
					}
					catch ( Exception e ) { DBG.ERROR( e.ToString() ); }
				}
			}
		}
	}
}
