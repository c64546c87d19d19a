/*
 * Describes one logical drive by querying kernel32 when constructed with a root path. The
 * constructor asks GetDriveType for the kind of drive. Only if the root directory exists does it
 * also call GetVolumeInformation and GetDiskFreeSpaceEx for the label, serial number, file system
 * name, read-only flag, capacity and free bytes. Display text for drive kinds and the unknown
 * placeholder comes from the FormStrings resources and sits in a static table shared by all
 * instances. GetAllDrives builds one instance per logical drive, and ToString turns an instance
 * into a short display line.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Globalization;

namespace DrariFen.Utility
{
	
	//-------------------------------------------------		
	[CLSCompliant(false),PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")] 
	[PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")] 
    public class MDriveInfo : MarshalByRefObject
    {
        #region private vars
        /// <summary>
        /// Shared by every instance and indexed by DeviceType value, so it holds one entry for each
        /// value 0 to 5; its entries are null until the first constructor runs.
        /// </summary>
        protected static String[] sTypeNames = new String[6];
        private String mName;
        private String mLabel;
        private String mVolumeSerialNumber;
        private String mFSType;
        private ulong mFreeSpace;
        private ulong mSize;
        private DeviceType mDriveType;
        private bool mIsReadOnly;

        ResourceManager resourcesFormStrings = new ResourceManager("DrariFen.Utility.FormStrings", Assembly.GetExecutingAssembly());
        #endregion

        #region exposed vars
        //-------------------------------------------------		
        public bool ReadOnly
        {
            get { return mIsReadOnly; }
            set { mIsReadOnly = value; }
        }
        //-------------------------------------------------		
        public String Name
        {
            get { return mName; }
        }
        //-------------------------------------------------		
        public String Label
        {
            get { return mLabel; }
        }
        //-------------------------------------------------		
        public String VolumeSerialNumber
        {
            get { return mVolumeSerialNumber; }
        }
        //-------------------------------------------------		
        public ulong Capacity
        {
            get { return mSize; }
        }
        //-------------------------------------------------		
        public ulong FreeSpace
        {
            get { return mFreeSpace; }
        }
        //-------------------------------------------------		
        public DeviceType DriveType
        {
            get { return mDriveType; }
        }
        //-------------------------------------------------		
        public String FileSystemType
        {
            get { return mFSType; }
        }
        #endregion

        #region code
        //-------------------------------------------------		
        public enum DeviceType : int
        {
            DRIVE_UNKNOWN = 0,
            DRIVE_NO_ROOT = 1,
            DRIVE_REMOVABLE = 2,
            DRIVE_FIXED = 3,
            DRIVE_REMOTE = 4,
            DRIVE_CDROM = 5,
            Removable = DRIVE_REMOVABLE, FixedDrive = DRIVE_FIXED, Network = DRIVE_REMOTE,
        }
        //-------------------------------------------------		
        public String GetDriveTypeLabel(DeviceType type)
        {
            // Indexes the shared table directly, so only values 0 to 5 are accepted and anything
            // else throws IndexOutOfRangeException; before any instance is built the entry is
            // null.
            return sTypeNames[(int)type];
        }
        //-------------------------------------------------		
        public MDriveInfo(String rootDir)
        {
            // Init device names here

            sTypeNames[0] = resourcesFormStrings.GetString("DriveTypeNotDetermined.Text");
            // Every constructor call refills the shared table, so the instance created last
            // decides the text that all instances see.
            sTypeNames[1] = resourcesFormStrings.GetString("InvalidRootPath.Text");
            sTypeNames[2] = resourcesFormStrings.GetString("RemovableDisk.Text");
            sTypeNames[3] = resourcesFormStrings.GetString("LocalDisk.Text");
            sTypeNames[4] = resourcesFormStrings.GetString("NetworkDisk.Text");
            sTypeNames[5] = resourcesFormStrings.GetString("CDDVD.Text");

            // Placeholder kept when the root does not exist; ToString compares Label against this
            // same resource to decide whether to show the type name instead.
            mName = resourcesFormStrings.GetString("Unknown.Text");
            mLabel = resourcesFormStrings.GetString("Unknown.Text");
            mVolumeSerialNumber = resourcesFormStrings.GetString("Unknown.Text");
            mFSType = resourcesFormStrings.GetString("Unknown.Text");

            string szRootDir = rootDir;
            // The Win32 volume calls expect a root that ends in a separator, so on Windows "C:"
            // becomes "C:\" while "C:\" is left as it is.
            if (!szRootDir.EndsWith(@"\") && !szRootDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                szRootDir += Path.DirectorySeparatorChar;

            DirectoryInfo d = new DirectoryInfo(szRootDir);
            // When Exists is false, all volume queries are skipped, so label, serial and file
            // system keep the placeholder and capacity and free space stay zero.
            bool diskExist = d.Exists;
            StringBuilder sb = new StringBuilder(260);
            StringBuilder sbFSTName = new StringBuilder(260);

            mName = szRootDir;

            // entry point us GetDiskFreeSpaceEx.
            // GetDiskFreeSpace for NT systems, GetDiskFreeSoaceEx with VC++6 SDK doesn't give correct values for some reason.
            int serialNum, maxComLen, driveType, fileFlags;

            unsafe
            {
                // Queried even when the directory does not exist, so an invalid root still gets a
                // type, for example DRIVE_NO_ROOT.
                driveType = GetDriveType(szRootDir);
                mDriveType = (DeviceType)driveType;
                if (diskExist)
                {
                    long availFree, totalBytes, freeBytes;
                    bool bSuccess = GetVolumeInformation(szRootDir, sb, sb.Capacity, out serialNum,
                            out maxComLen, out fileFlags, sbFSTName, sbFSTName.Capacity);
                    if (!bSuccess)
                        Marshal.GetLastWin32Error();

                    // FreeSpace takes the third out value, the total free bytes on the volume,
                    // rather than availFree, which is the bytes available to the calling user.
                    bSuccess = GetDiskFreeSpaceEx(szRootDir, out availFree, out totalBytes, out freeBytes);
                    if (!bSuccess)
                        Marshal.GetLastWin32Error();

                    mLabel = sb.ToString();
                    // The serial is formatted as a signed int, so a serial with its top bit set
                    // shows as a negative number.
                    mVolumeSerialNumber = serialNum.ToString();
                    mSize = (ulong)totalBytes;
                    mFreeSpace = (ulong)freeBytes;
                    mFSType = sbFSTName.ToString();
                    // Only bit 0x00080000 of the file-system flags is tested; every other flag is
                    // ignored.
                    mIsReadOnly = ((fileFlags & FILE_READ_ONLY_VOLUME) != 0);
                }
            }
        }

        public int FILE_READ_ONLY_VOLUME = 0x00080000;

        [DllImport("kernel32")]
        private static extern bool GetDiskFreeSpaceEx(String path, out long lpFreeAvail, out long lpCapacity, out long lpFree);

        [DllImport("kernel32")]
        private static extern int GetDriveType(String path);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool GetVolumeInformation(
            string rootPathName, 
            [Out]StringBuilder volNameBuffer, 
            int volNameSize, 
            out int volSerialNumber,
            out int maxComponentLength, 
            out int fileSysFlags, 
            [Out]StringBuilder fileSystemName, 
            int fileSystemNameSize);
        

        /// Gets all available drives on the computer
        public static IEnumerable GetAllDrives()
        {
            // Roots come back in the form "C:\"; every root except A:, compared
            // case-insensitively, gets a full MDriveInfo query and its display line is written to
            // the console.
            string[] dives = Directory.GetLogicalDrives();
            ArrayList drivesList = new ArrayList();
            foreach (string drive in dives)
            {
                if(string.Compare(drive, "A:\\", true) != 0)
                {
                    MDriveInfo driveObj = new MDriveInfo(drive);
                    Console.WriteLine(driveObj.ToString());
                    // Network drives are left out, so the list holds every non-remote drive, in
                    // the order in which the roots were returned.
                    if(driveObj.DriveType != MDriveInfo.DeviceType.DRIVE_REMOTE)
                    {
                        drivesList.Add(driveObj);
                    }
                }
            }
            return drivesList;
        }

        /// <summary>
        /// Returns a string representation of basic drive info like:
        /// DriveName DriveLabel Available Space (if fixed drive)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder driveString = new StringBuilder();            
            // Builds "Name Label (free)". The label is swapped for the drive-type text when it is
            // empty or equals the unknown placeholder, and a type outside the table falls back to
            // entry 0. The free-space part is left empty when FreeSpace is zero. For example, an
            // unlabeled fixed drive shows its root, the LocalDisk text, then the formatted free
            // size and the Free text in parentheses.
            driveString.AppendFormat("{0} {1} {2}", 
                                        Name, 
                                        (String.Compare(Label, resourcesFormStrings.GetString("Unknown.Text"), true, CultureInfo.InvariantCulture) == 0 || String.Compare(Label, "", true) == 0) ? 
                                        (((int) DriveType >= 0 && (int) DriveType < sTypeNames.Length) ? sTypeNames[(int) DriveType] : sTypeNames[0]) : Label,
                                        (FreeSpace == 0) ? "" : "(" + Formatter.Instance.BytesToKBMBGB(FreeSpace) + " " + resourcesFormStrings.GetString("Free.Text") + ")");
            return driveString.ToString();
        }
        #endregion
        
    }
}
