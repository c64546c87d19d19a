/*
 * Lists internal int codes; the first, 16777215, is 0xFFFFFF, so ANDing any value with it keeps
 * just the low 24 bits.
 */
using System.Security;
using System.ServiceProcess;

namespace DrariFen.EvriMex
{
	#region HResult Go Here
	internal enum ExceptionHResults : int {
        kHResultMask = 16777215,
        kHRFileCorrupt = 0x70570,
        kHRDirCorrupt = 0x70571,
        kHRFileLocked = 0x70021,
        kHRDestDiskSpace = 0x70070,
        kHRNetworkConnectionLost = 0x704D4,
        kHRGeneralIOError = 0x131620
	};

	#endregion
}
