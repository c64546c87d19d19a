using System;
using System.Windows.Forms;

using DrariFen.Client.Facade;
using DrariFen.Client.UI;
using DrariFen.EvriMex;

namespace DrariFen.Client
{
	[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust")]
	public class AutoShareShell : ClientShell
	{
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetProcessDPIAware", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
		public static extern bool SetProcessDPIAware();

		/// <summary>
		/// Building this instance runs the DPI setup, so it happens before Run creates any window.
		/// </summary>
		public static readonly AutoShareShell Instance = new AutoShareShell();
		
		protected AutoShareShell() 
		{
			// SetProcessDPIAware exists only from major version 6. Calling it on earlier systems
			// would fail to resolve the entry point.
			if(Environment.OSVersion.Version.Major >= 6)
			{
				Utility.DBG.INFO("Enabling Application DPI aware");
				EnableDpiAware();
			}
		}

		[STAThread]
		static void Main(string[] args) 
		{			
			if(Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// True for version 5.1 and later, so 5.0 skips visual styles. A later 6.x also
				// matches the first clause, so the second clause only adds 6.0.
				if(((Environment.OSVersion.Version.Major >= 5) && (Environment.OSVersion.Version.Minor > 0 ))
					||  (Environment.OSVersion.Version.Major >= 6)) 
				{
					System.Windows.Forms.Application.EnableVisualStyles();
				}
			}

			// If shift+Control are down, show the settings dialog.
			//
			if (DrariFen.Interop.Keyboard.ShiftKey && DrariFen.Interop.Keyboard.ControlKey)
			{
				// The dialog is modal and closes before Run, so any settings changed in it are in
				// place when the shell starts.
				DrariFen.Utility.AutoShareSettings settingsDlg = new DrariFen.Utility.AutoShareSettings();
				settingsDlg.ShowDialog();
			}	
		
			Instance.Run(args);

			Application.ExitThread();
		}

		/// <summary>
		/// This calls the api routine telling windows we are aware of variant DPIs being set
		/// on this system.
		/// </summary>
		public static void EnableDpiAware()
		{
			// Any failure of the native call is swallowed so startup continues without DPI
			// awareness.
			try
			{
				bool result = AutoShareShell.SetProcessDPIAware();
				if (!result)
				{
					Utility.DBG.ERROR("SetProcessDPIAware() returned false");
				}
			}
			catch (Exception)
			{
				// In all actuality do nothing, app compat shim perhaps could make this function call fail
			}
		}

		protected override Form CreateMainWindow(string[] args)
		{
			return new AutoSyncMonitorShell(args);
		}
	}
}
