namespace DrariFen.EvriMex
{
	using System;
	using System.ServiceProcess;
	using System.ComponentModel;
	
	using DrariFen.Utility;
			
	/// <summary>
	/// ChangeManagerService provides the execution context for the ChangeManager
	/// </summary>
	[System.CLSCompliant(false)]
	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust"), 
	System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
	public class ChangeManagerService : ServiceBase
	{
		bool IsDisposed;
		public ChangeManager Manager
		{
			get
			{
				return mChangeManager;
			}
		}

		private ChangeManager mChangeManager;						/// THe manager we will run
		#region Component Designer generated code
		private System.Timers.Timer mInitTimer=new System.Timers.Timer();
		private System.ComponentModel.Container components = null;
				
		public ChangeManagerService()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
						
				try
				{
					// If this constructor throws, the error is only logged and mChangeManager
					// stays null, so a later OnStart or OnStop logs a failure instead of starting
					// or stopping anything.
					mChangeManager = new FSWatcherChangeManager();
				}
				catch( Exception e )
				{
					DBG.ERROR( "In ctor: " + e.ToString() );
				}
		}
		/// <summary>
		/// The given manager is stored as is, with no null check.
		/// </summary>
		public ChangeManagerService( ChangeManager manager )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
						
			mChangeManager	= manager;
		}		

		/// <summary>
		/// This method has to be called by the service application thread.
		/// </summary>
		public void DoOnStart() 
		{
			// DoOnStart and DoOnStop give the service application thread a way to run the
			// protected OnStart and OnStop; both throw once the object is disposed.
			if (IsDisposed) {
				throw new ObjectDisposedException("Object Disposed");
			}
			this.OnStart( null ); 
		}
		/// <summary>
		/// This method has to be called by the service application thread.
		/// </summary>
		public void DoOnStop()
		{
			if (IsDisposed) {
				throw new ObjectDisposedException("Object Disposed");
			}			
			this.OnStop(); 
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ChangeManagerService
			// 
			this.CanShutdown = true;
			this.ServiceName = "GartelixChangeManagerService";
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Guards against disposing twice. IsDisposed is set before base.Dispose runs, and an
			// exception from base.Dispose is logged, not rethrown.
			if (!IsDisposed) 
			{
				try
				{
					if( disposing && components != null )
					{
						components.Dispose();
					}
					IsDisposed = true;
				} 
				finally //ensure we call base dispose
				{
					try
					{
						base.Dispose( disposing );
					} 
					catch( Exception e ) { DBG.ERROR( e.ToString() ); }
				}
			}
		}

		/// <summary>
		/// Start this service.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			if ( IsDisposed )
			{
				throw new ObjectDisposedException("Object Disposed");
			}

			DBG.INFO("Starting ChangeManagerService...");

			// A failure to start is logged and swallowed, so the service still counts as started.
			try 
			{
				mChangeManager.Start();
				DBG.INFO("ChangeManagerService Started");
			} catch ( Exception e ) { DBG.ERROR("ChangeManagerService Failed to Startt: "+e.ToString()); }
		}

		/// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
			if ( IsDisposed )
			{
				throw new ObjectDisposedException("Object Disposed");
			}
			DBG.INFO("Stopping ChangeManagerService...");
			// A failure to stop is logged and swallowed in the same way as in OnStart.
			try 
			{
				mChangeManager.Stop();
				DBG.INFO("ChangeManagerService Stopped");
			} catch ( Exception e ) { DBG.ERROR("ChangeManagerService Failed to Stop: "+e.ToString()); }
		}
				
	}


}
