/*
 * Wraps a BMUEngineController as a service that can be started and stopped, and exposes it through
 * a BackupControllerRegistrar on the given remoting port and name. The constructor builds the
 * controller from the BackMeUp.xml config path, then the registrar. OnStart registers once, starts
 * the controller, and checks a "ServiceRunning" registry value under the current user's per-email
 * key to detect an unclean previous stop. OnStop stops the controller, clears that value and
 * unregisters. OnStart, OnStop and both properties throw ObjectDisposedException after disposal.
 */
using System;
using System.Runtime.Remoting;
using DrariFen.Utility;

namespace DrariFen.BMU
{
	using System.Security.Permissions;
	[PermissionSetAttribute( SecurityAction.LinkDemand, Name = "FullTrust" )]
	[PermissionSetAttribute( SecurityAction.InheritanceDemand, Name = "FullTrust" )]
	public class BackupControllerServiceWrapper : IDisposable
	{
		private bool IsDisposed = false;
		/// <summary>
		/// Keeps Register from running twice across repeated OnStart calls; OnStop resets it so a
		/// later start registers again.
		/// </summary>
		private bool mRegistered = false;
		private BMUEngineController mController = null;
		private bool mInitialized = false;
		private BackupControllerRegistrar mRegistrar = null;

		private int mRemotingPort = 0;
		private string mRemotingName = string.Empty;
		/// <summary>
		/// Check for the existance of the "active" marker in the registry.
		/// This marker indicates that the service was running when it was
		/// previously stopped and can be used to detect "hard" stops.
		/// </summary>
		public bool MarkerExists
		{
			get
			{
				if ( IsDisposed )
				{
					throw new ObjectDisposedException( "Object Disposed" );
				}
				int marker = 0;
				try
				{
					// The key path is the configured base plus a backslash and the primary email.
					// A missing key leaves the marker at 0, and any exception, such as a non-int
					// value failing the cast, is logged and treated as no marker.
					using ( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( string.Format( "{0}\\{1}", System.Configuration.ConfigurationManager.AppSettings[ "Gartelix.RegistryBase" ], ConfigManager.Instance.PrimaryEmail ) ) )
					{
						if ( key != null )
						{
							marker = ( int )key.GetValue( "ServiceRunning", 0 );
							key.Close();
						}
					}
				}
				catch ( Exception exc )
				{
					DBG.ERROR( exc.ToString() );
				}
				// Only the exact value 1, which CreateMarker writes, counts as the marker.
				return marker == 1;
			}
		}
        public BMUEngineController BackupController
		{
			get
			{
				if ( IsDisposed )
				{
					throw new ObjectDisposedException( "Object Disposed" );
				}
				return mController;
			}
		}

		public BackupControllerServiceWrapper( int port, string name )
		{
			mRemotingPort = port;
			mRemotingName = name;

			DBG.INFO( "Backup Controller on Port " + mRemotingPort.ToString() );
			DBG.INFO( "Backup Controller on Name " + mRemotingName );

			// Init rethrows on failure, so the constructor fails before the registrar is built.
			// The registrar is handed the controller, so Init must run first.
			Init();

            mRegistrar = new BackupControllerRegistrar( mController, mRemotingPort, mRemotingName );
		}

		~BackupControllerServiceWrapper()
		{
			Dispose( false );
		}

		public void OnStart( string[] args )
		{
			DBG.INFO( "Starting BackupControllerService..." );
			if ( IsDisposed )
			{
				throw new ObjectDisposedException( "Object Disposed" );
			}
			if ( !mInitialized )
			{
				DBG.ERROR( "Failed to start because the service was not successfully Initialized" );
				return;
			}

			try
			{
				if ( !mRegistered )
				{
					// The flag is set only after Register returns, so a failed registration is
					// tried again on the next OnStart.
					mRegistrar.Register();
					mRegistered = true;
				}

				//Start the controller
				mController.Start();

				// Read before CreateMarker runs, because afterwards the marker would always be
				// found. A marker still present means the previous run never reached RemoveMarker
				// in OnStop.
				if ( MarkerExists )
				{
					DBG.INFO( "BackupControllerServiceWrapper::OnStart() - Crash detected.  Recommending verify" );
					try
					{
						using ( Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( string.Format( "{0}\\{1}", System.Configuration.ConfigurationManager.AppSettings[ "Gartelix.RegistryBase" ], ConfigManager.Instance.PrimaryEmail ), true ) )
						{
							if ( rkey != null )
							{
								rkey.SetValue( "RecommendVerify", ( int ) 1 );
								rkey.Close();
							}
						}
					}
					catch ( Exception exc )
					{
						DrariFen.Utility.DBG.ERROR( exc.ToString() );
					}
				}

				// CreateMarker and RemoveMarker open the key without creating it, so if the key is
				// missing no marker is kept and crashes go undetected.
				CreateMarker();
			}
			catch ( Exception exc )
			{
				// Errors are logged and swallowed, so the caller is not told that the start
				// failed, and mRegistered may already be true.
				DBG.ERROR( "Failed to start BackupController service: " + exc.Message + exc.StackTrace );
				return;
			}
			DBG.INFO( "BackupControllerService Started" );
		}

		public void OnStop()
		{
			DBG.INFO( "Stopping BackupControllerService..." );
			if ( IsDisposed )
			{
				throw new ObjectDisposedException( "Object Disposed" );
			}
			if ( !mInitialized )
			{
				DBG.ERROR( "Failed to stop because the service was not successfully Initialized" );
				return;
			}

			try
			{
				//Stop the controller
				mController.Stop();

				// Runs only after Stop succeeds; if Stop throws, the marker stays and the next
				// start recommends a verify.
				RemoveMarker();

				//Unregister remoting
				mRegistrar.Unregister();

				mRegistered = false;
			}
			catch ( Exception exc )
			{
				DBG.ERROR( "Failed to stop BackupController service: " + exc.Message + exc.StackTrace );
				return;
			}
			DBG.INFO( "BackupControllerService Stopped" );
		}

		/// <summary>
		/// Basic initialization to create the controller instance.  Remoting is registered in
		/// OnStart.
		/// </summary>
		private void Init()
		{
			try
			{
				string strPathToConfigFile = ConfigManager.Instance.PathToConfig("config\\BackMeUp.xml");
				mController = new BMUEngineController(strPathToConfigFile);

				mInitialized = true;
				DBG.INFO( "Backup Controller successfully initialized" );
			}
			catch ( Exception exc )
			{
				DBG.ERROR( "Failed to initialize Backup Controller Service: " + exc.Message );
				throw;
			}
		}

		private void CreateMarker()
		{
			try
			{
				using ( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( string.Format( "{0}\\{1}", System.Configuration.ConfigurationManager.AppSettings[ "Gartelix.RegistryBase" ], ConfigManager.Instance.PrimaryEmail ), true ) )
				{
					if ( key != null )
					{
						key.SetValue( "ServiceRunning", 1 );
						key.Close();
					}
				}
			}
			catch ( Exception exc )
			{
				DBG.ERROR( exc.ToString() );
			}
		}

		private void RemoveMarker()
		{
			try
			{
				using ( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( string.Format( "{0}\\{1}", System.Configuration.ConfigurationManager.AppSettings["Gartelix.RegistryBase"], ConfigManager.Instance.PrimaryEmail ), true ) )
				{
					if ( key != null )
					{
						// Passing false means an absent value raises no exception.
						key.DeleteValue( "ServiceRunning", false );
						key.Close();
					}
				}
			}
			catch ( Exception exc )
			{
				DBG.ERROR( exc.ToString() );
			}
		}

		/**
		 * Dispose the underlying controller
		 */
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		
		protected virtual void Dispose( bool disposing )
		{
			if ( !IsDisposed )
			{
				if ( disposing )
				{
					// Only the explicit Dispose path disposes the controller; the finalizer path
					// skips it.
					mController.Dispose();
				}
			}
			// Set outside the check, so repeated Dispose calls do nothing further.
			IsDisposed = true;
		}
	}
}
