using System;

namespace DrariFen.EvriMex
{
	public class FileUtility
	{
		// Convert the file size to a formatted value for display.
		// 1023 Bytes are shown in bytes.
		// More than 1023 Bytes show in KBs, up to 2 decimals.
		// More than 1023 KBs show in MBs, up to 2 decimals.
		// More than 1023 MBs show in GBs, up to 2 decimals.
		public static string GetFileSize(ulong byteCount)
		{
			string size = "0 Byte";
			// Thresholds are powers of two: 1073741824 is 2^30, 1048576 is 2^20 and 1024 is 2^10.
			// The "##.##" format drops trailing zeros, so 1536 bytes gives "1.5 KB" and 1048576
			// gives "1 MB".
			if (byteCount >= 1073741824) //GBs
				size = String.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";
			else if (byteCount >= 1048576) //MBs
				size = String.Format("{0:##.##}", byteCount / 1048576.0) + " MB";
			else if (byteCount >= 1024) //KBs
				size = String.Format("{0:##.##}", byteCount / 1024.0) + " KB";
			else if (byteCount > 0 && byteCount < 1024) //Bytes
				size = byteCount.ToString() + " Bytes";

			// Zero bytes falls through every branch and keeps "0 Byte".
			return size;
		}
	}
}
