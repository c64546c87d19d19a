using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrariFen.Utility
{
	public static class MachineInfo
	{
		#region Constants

		//OSVersionInfoEx
		internal const UInt16 VER_NT_WORKSTATION = 1;
		/// <summary>
		/// The product type values compared against wProductType.
		/// </summary>
		internal const UInt16 VER_NT_DOMAIN_CONTROLLER = 2;
		internal const UInt16 VER_NT_SERVER = 3;

		//SystemInfo
		internal const UInt16 PROCESSOR_ARCHITECTURE_INTEL = 0;
		/// <summary>
		/// Only INTEL is compared in is64Bit. These values are listed for reference.
		/// </summary>
		internal const UInt16 PROCESSOR_ARCHITECTURE_IA64 = 6;
		internal const UInt16 PROCESSOR_ARCHITECTURE_AMD64 = 9;
		internal const UInt16 PROCESSOR_ARCHITECTURE_UNKNOWN = 0xffff;

		//Suite Mask
		internal const UInt16 VER_SUITE_SMALLBUSINESS = 0x00000001;
		/// <summary>
		/// These flag values are defined but no shown code tests them.
		/// </summary>
		internal const UInt16 VER_SUITE_ENTERPRISE = 0x00000002;
		internal const UInt16 VER_SUITE_BACKOFFICE = 0x00000004;
		internal const UInt16 VER_SUITE_COMMUNICATIONS = 0x00000008;
		internal const UInt16 VER_SUITE_TERMINAL = 0x00000010;
		internal const UInt16 VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020;
		internal const UInt16 VER_SUITE_EMBEDDEDNT = 0x00000040;
		internal const UInt16 VER_SUITE_DATACENTER = 0x00000080;
		internal const UInt16 VER_SUITE_SINGLEUSERTS = 0x00000100;
		internal const UInt16 VER_SUITE_PERSONAL = 0x00000200;
		internal const UInt16 VER_SUITE_BLADE = 0x00000400;
		internal const UInt16 VER_SUITE_EMBEDDED_RESTRICTED = 0x00000800;
		internal const UInt16 VER_SUITE_SECURITY_APPLIANCE = 0x00001000;
		internal const UInt16 VER_SUITE_STORAGE_SERVER = 0x00002000;
		internal const UInt16 VER_SUITE_COMPUTE_SERVER = 0x00004000;
		#endregion

		#region Native Methods

		/// <summary>
		/// GetNativeSystemInfo wraps GetNativeSystemInfo.  GetNativeSystemInfo
		/// provides information about the native system, including
		/// the system architecture and number of processors.
		/// For x64 systems, this call should be made before calling IsWow64Process,
		/// which simulates the x86 environment.
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/getnativesysteminfo.asp"/>
		/// </para>
		/// </summary>
		/// <param name="lpSystemInfo"></param>
		[DllImport("kernel32.dll")]
		internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

		/// <summary>
		/// GetSystemInfo wraps GetSystemInfo.  GetSystemInfo provides
		/// information about the architecture of the system, such as
		/// x86 or x64 (PROCESSOR_ARCHITECTURE_INTEL or PROCESSOR_ARCHITECTURE_AMD64)
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/getnativesysteminfo.asp"/>
		/// </para>
		/// </summary>
		/// <param name="lpSystemInfo"></param>
		[DllImport("kernel32.dll")]
		internal static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);

		/// <summary>
		/// GetVersionEx wraps GetVersionEx.  GetVersionEx provides
		/// information about the OS.
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/getversionex.asp"/>
		/// </para>
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		[DllImport("kernel32.Dll")]
		public static extern short GetVersionEx(ref OSVERSIONINFO o);

		/// <summary>
		/// GetVersionEx wraps GetVersionEx.  GetVersionEx provides
		/// extended information about the OS.
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/getversionex.asp"/>
		/// </para>
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		[DllImport("kernel32.Dll")]
		public static extern short GetVersionEx(ref OSVERSIONINFOEX o);

		#endregion

		#region Unmanaged structures

		/// <summary>
		/// SYSTEM_INFO contains information about the current
		/// computer system. This includes the architecture and type of the
		/// processor, the number of processors in the system, the page size,
		/// and other such information.
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/system_info_str.asp"/>
		/// </para>
		/// </summary>
		internal struct SYSTEM_INFO
		{
			/// <summary>
			/// The field order and widths follow the native SYSTEM_INFO layout. The two IntPtr
			/// fields and the UIntPtr field change size with process bitness, so do not replace
			/// them with fixed-size integers.
			/// </summary>
			public ushort wProcessorArchitecture;
			public ushort wReserved;
			public uint dwPageSize;
			public IntPtr lpMinimumApplicationAddress;
			public IntPtr lpMaximumApplicationAddress;
			public UIntPtr dwActiveProcessorMask;
			public uint dwNumberOfProcessors;
			public uint dwProcessorType;
			public uint dwAllocationGranularity;
			public ushort wProcessorLevel;
			public ushort wProcessorRevision;
		};

		/// <summary>
		/// OSVERSIONINFO contains OS version information.
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/osversioninfo_str.asp"/>
		/// </para>
		/// </summary>
		public struct OSVERSIONINFO
		{
			/// <summary>
			/// Must be set to the size of this struct before calling GetVersionEx.
			/// </summary>
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			/// <summary>
			/// A fixed 128-character inline buffer. Changing SizeConst moves every field after it.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
		};

		/// <summary>
		/// OSVERSIONINFOEX contains extended OS version information.
		/// <para>
		/// <see href="http://msdn.microsoft.com/library/en-us/sysinfo/base/osversioninfoex_str.asp"/>
		/// </para>
		/// </summary>
		public struct OSVERSIONINFOEX
		{
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
			/// <summary>
			/// These trailing fields exist only in the EX layout. Their widths must stay as they
			/// are, or wProductType is read from the wrong offset.
			/// </summary>
			public short wServicePackMajor;
			public short wServicePackMinor;
			public short wSuiteMask;
			public byte wProductType;
			public byte wReserved;
		}

		#endregion

		#region Enumerations

		/// <summary>
		/// Architecture categories. None of the methods shown here return them.
		/// </summary>
		public enum Platform
		{
			X86,
			X64,
			Unknown
		}

		#endregion

		#region Methods

		/// <summary>
		/// Detect whether platform is 64-bit
		/// </summary>
		/// <returns>True if architecture is x64, False if not</returns>
		public static Boolean is64Bit()
		{
			SYSTEM_INFO systemInfo = new SYSTEM_INFO();

			// GetNativeSystemInfo exists only from Windows XP (5.1) on, so older systems fall back
			// to GetSystemInfo. In a 32-bit process on 64-bit Windows, GetSystemInfo reports the
			// emulated x86 architecture, so the native call is the one that can detect x64.
			if ((System.Environment.OSVersion.Version.Major > 5)
				|| ((System.Environment.OSVersion.Version.Major == 5)
				&& (System.Environment.OSVersion.Version.Minor >= 1)))
			{
				GetNativeSystemInfo(ref systemInfo);
			}
			else
			{
				GetSystemInfo(ref systemInfo);
			}


			// Any value other than PROCESSOR_ARCHITECTURE_INTEL counts as 64-bit, including IA64
			// and PROCESSOR_ARCHITECTURE_UNKNOWN (0xffff). Example: 9 (AMD64) gives true, and 0
			// gives false.
			return (systemInfo.wProcessorArchitecture == PROCESSOR_ARCHITECTURE_INTEL ? false : true);
		}

		public static Boolean isWinXP()
		{
			OSVERSIONINFOEX os_info = new OSVERSIONINFOEX();

			// GetVersionEx checks the size field to tell which structure it was given. Without it
			// the call does not fill the extended fields, and wProductType stays 0.
			os_info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			// The return value is not checked. If the call fails, every field stays 0, and each
			// version test here then returns false.
			GetVersionEx(ref os_info);

			//Major 5 Minor 1, any type
			if (os_info.dwMajorVersion == 5 && os_info.dwMinorVersion == 1)
				return true;

			//Major 5 Minor 2, Type 1
			if (os_info.dwMajorVersion == 5 && os_info.dwMinorVersion == 2 && os_info.wProductType == VER_NT_WORKSTATION)
				return true;

			return false;
		}

		public static Boolean isWin2003()
		{
			OSVERSIONINFOEX os_info = new OSVERSIONINFOEX();

			os_info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref os_info);

			//Major 5 Minor 2, Type 3
			if (os_info.dwMajorVersion == 5 && os_info.dwMinorVersion == 2 && os_info.wProductType == VER_NT_SERVER)
				return true;

			return false;
		}

		public static Boolean isWinVista()
		{
			OSVERSIONINFOEX os_info = new OSVERSIONINFOEX();

			os_info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref os_info);

			//Major 6 Minor 0 Type 1
			if (os_info.dwMajorVersion == 6 && os_info.dwMinorVersion == 0 && os_info.wProductType == VER_NT_WORKSTATION)
				return true;

			return false;
		}

		public static Boolean isWin2008()
		{
			OSVERSIONINFOEX os_info = new OSVERSIONINFOEX();

			os_info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref os_info);

			//Major 6 Minor 0 Type 3
			if (os_info.dwMajorVersion == 6 && os_info.dwMinorVersion == 0 && os_info.wProductType == VER_NT_SERVER)
				return true;

			//Major 6 Minor 1 Type 3
			if (os_info.dwMajorVersion == 6 && os_info.dwMinorVersion == 1 && os_info.wProductType == VER_NT_SERVER)
				return true;

			return false;
		}

		public static Boolean isWin7()
		{
			OSVERSIONINFOEX os_info = new OSVERSIONINFOEX();

			os_info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref os_info);

			//Major 6 Minor 1 Type 1
			if (os_info.dwMajorVersion == 6 && os_info.dwMinorVersion == 1 && os_info.wProductType == VER_NT_WORKSTATION)
				return true;

			return false;
		}

		/// <summary>
		/// Builds a label of the form "&lt;OS&gt;-&lt;bits&gt;". Example: version 6.1, workstation
		/// product type, 64-bit gives "Win7-64". Any version not matched below, including a domain
		/// controller, gives only "Win64" or "Win32".
		/// </summary>
		public static String GetPlatformString()
		{
			// Computed first, because every return path appends it.
			string platform = is64Bit() ? "64" : "32";
			OSVERSIONINFOEX os_info = new OSVERSIONINFOEX();

			os_info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref os_info);

			//Major 5 Minor any Type any
			if (os_info.dwMajorVersion == 5)
			{
				//Minor 0
				if (os_info.dwMinorVersion == 0)
					return (string.Format("Win2000-" + platform));

				//Minor 1
				if (os_info.dwMinorVersion == 1)
					return (string.Format("WinXP-" + platform));

				//Minor 2 Type 1
				if (os_info.dwMinorVersion == 2)
				{
					// A 5.2 domain controller (product type 2) matches neither branch and falls
					// through to the generic result.
					if (os_info.wProductType == VER_NT_WORKSTATION)
						return (string.Format("WinXP-" + platform));

					//Minor 2 Type 3
					if (os_info.wProductType == VER_NT_SERVER)
						return (string.Format("Win2003-" + platform));
				}
			}

			//Major 6 Minor any Type any
			if (os_info.dwMajorVersion == 6)
			{
				//Minor 0 Type 1
				if (os_info.dwMinorVersion == 0)
				{
					if (os_info.wProductType == VER_NT_WORKSTATION)
						return (string.Format("WinVista-" + platform));

					//Minor 0 Type 3
					if (os_info.wProductType == VER_NT_SERVER)
						return (string.Format("Win2008-" + platform));
				}

				//Minor 1 Type 1
				if (os_info.dwMinorVersion == 1)
				{
					if (os_info.wProductType == VER_NT_WORKSTATION)
						return (string.Format("Win7-" + platform));

					//Minor 1 Type 3
					if (os_info.wProductType == VER_NT_SERVER)
						return (string.Format("Win2008-" + platform));
				}
			}

			// Reached for major versions above 6 and for minor versions not listed, for example
			// 6.2, which gives "Win64".
			return (string.Format("Win" + platform));
		}

		#endregion
	}
}
