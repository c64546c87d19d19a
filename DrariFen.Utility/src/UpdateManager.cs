/*
 * Asks a web update service for the newest release and schedules when to ask again. The
 * constructor gathers the request inputs: the service URL, parameter name and build type from
 * configuration, the processor type from GetSystemInfo, the culture from app settings and the
 * installed version. HasUpdates calls DoGetVersion, which sends these inputs as query values,
 * saves the reply to a temporary file and passes it to ParseXMLfile and ParseVersionItem to fill
 * mUpdateVersion; HasUpdates then compares that result with the installed version.
 * NeedCheckUpdate, GetNextCheckForUpdate and SetNextCheckForUpdate keep the next due time as
 * registry ticks, one day apart.
 */
using System;
using System.Net;
using Microsoft.Win32;
using System.Configuration;
using System.Resources;
using System.Xml;
using System.Runtime.InteropServices;

namespace DrariFen.Utility
{
    /// <summary>
    /// Asks the configured update server for the latest release, compares it with the installed
    /// build and keeps the next check time in the registry under the base key named by
    /// "Gartelix.RegistryBase".
    /// </summary>
    public class UpdateManager
    {
        private Version mInstalledVersion;
        private UpdateVersionItem mUpdateVersion;
        /// <summary>
        /// The first three come from the "Update" section of the BackMeUpXML configuration, and
        /// mLang comes from app settings; DoGetVersion rewrites mURL by appending the query string.
        /// </summary>
        private string mURL, mParameter, mBuildType, mLang;
        /// <summary>
        /// Sent lower-cased as prod_level_type, so the request carries "standard".
        /// </summary>
        private string mProductLevelType = "STANDARD";
        private string mOSBitVersion = string.Empty;

        public static string NEXT_UPDATE_CHECK_KEY = "NextUpdateCheck";

        private TimeSpan mNextCheckUpdate = new TimeSpan(1, 0, 0, 0);


        /// <summary>
        /// Sequential layout follows the Win32 SYSTEM_INFO structure, so that GetSystemInfo can
        /// fill it in place through the ref parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            internal _PROCESSOR_INFO_UNION uProcessorInfo;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public IntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort dwProcessorLevel;
            public ushort dwProcessorRevision;
        }

        /// <summary>
        /// Explicit offsets overlay the 32-bit dwOemId with the two 16-bit fields, so
        /// wProcessorArchitecture reads the first two of the same four bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct _PROCESSOR_INFO_UNION
        {
            [FieldOffset(0)]
            internal uint dwOemId;
            [FieldOffset(0)]
            internal ushort wProcessorArchitecture;
            [FieldOffset(2)]
            internal ushort wReserved;
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern void GetSystemInfo([MarshalAs(UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);



        public enum eOperatingSystem
        {
            X64,
            x86,
            Itanium,
            Unknown
        }

        public UpdateManager()
        {
            mURL = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Update", "UpdateURL");
            mParameter = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Update", "Parameter");
            mBuildType = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Update", "BuildType");

            // This default is kept if GetSystemInfo throws, because the empty catch below swallows
            // the failure.
            eOperatingSystem os = eOperatingSystem.x86;

            try
            {
                SYSTEM_INFO sysInfo = new SYSTEM_INFO();

                GetSystemInfo(ref sysInfo);

                ushort processor = sysInfo.uProcessorInfo.wProcessorArchitecture;

                // Codes 6 and 9 map to X64, while 0 and every other code map to x86, so proc_type
                // is sent as either "x64" or "x86".
                switch(processor)
                {
                    case 6://WinAPI.SYSTEM_INFO.PROCESSOR_ARCHITECTURE_IA64:
                        os = eOperatingSystem.X64;
                        break;
                    case 0://WinAPI.SYSTEM_INFO.PROCESSOR_ARCHITECTURE_INTEL:
                        os = eOperatingSystem.x86;
                        break;
                    default:
                        if (processor == 9) //WinAPI.SYSTEM_INFO.PROCESSOR_ARCHITECTURE_AMD64
                        {
                            os = eOperatingSystem.X64;
                        }
                        else
                        {
                            os = eOperatingSystem.x86;
                        }
                        break;
                }
            }catch{}

            mOSBitVersion = os.ToString();

            // When the CurrentCulture setting is missing, the lang query value defaults to
            // "en-US".
            mLang = ConfigurationManager.AppSettings["CurrentCulture"];
            if (mLang == null)
                mLang = "en-US";

            // Parsed with the Version constructor, so a build string that is not a valid version
            // makes this constructor throw.
            mInstalledVersion = new Version(VersionInfo.GetBuildVersion());
        }


        public UpdateVersionItem UpdateVersion
        {
            get { return mUpdateVersion; }
        }

        public Version InstalledVersion
        {
            get { return mInstalledVersion; }
        }

        public bool HasUpdates()
        {
            try
            {
                // A false result from a network, file or XML failure skips the comparison and
                // returns false. If the reply had no versioncurrent element, mUpdateVersion is
                // null, the logging line below throws, and the catch logs the error and returns
                // false.
                if (DoGetVersion())
                {
                    DBG.VERBOSE(string.Format("Installed version: {0} Available Version: {1}",
                        mInstalledVersion.ToString(), mUpdateVersion.Version.ToString()));
                    if (mInstalledVersion.Major > mUpdateVersion.Version.Major) return false;
                    if (mInstalledVersion.Major < mUpdateVersion.Version.Major) return true;

                    if (mInstalledVersion.Minor > mUpdateVersion.Version.Minor) return false;
                    if (mInstalledVersion.Minor < mUpdateVersion.Version.Minor) return true;

                    if (mInstalledVersion.Build > mUpdateVersion.Version.Build) return false;
                    if (mInstalledVersion.Build < mUpdateVersion.Version.Build) return true;

                    if (mInstalledVersion.Revision > mUpdateVersion.Version.Revision) return false;
                    if (mInstalledVersion.Revision < mUpdateVersion.Version.Revision) return true;

                    // Reached only when all four parts are equal; an offered 0.0.0 is also logged
                    // as a warning, and in either case no update is reported.
                    if (mUpdateVersion.Version == new Version("0.0.0"))
                    {
                        // There is no update available
                        DBG.WARNING("Invalid update parameter in url - " + mURL.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// When does the next checking of update happen?
        /// </summary>
        /// <returns></returns>
        public DateTime GetNextCheckForUpdate()
        {
            DateTime dt;

            try
            {
                Int64 lTicks = 0;
                // Opened read-only under HKEY_LOCAL_MACHINE; a missing key or value leaves lTicks
                // at 0.
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], false))
                {
                    if (rkey != null)
                    {
                        lTicks = Convert.ToInt64(rkey.GetValue(NEXT_UPDATE_CHECK_KEY, 0));
                        rkey.Close();
                    }
                }

                // Zero means no schedule exists yet: this call returns the present moment, while
                // the stored time, one day ahead, is what later calls read.
                if (lTicks == 0)
                {
                    DBG.VERBOSE("NextCheckForUpdate has not been set.");
                    dt = DateTime.Now;
                    SetNextCheckForUpdate(dt);
                }
                else
                {
                    dt = new DateTime(lTicks);
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("GetNextCheckForUpdate: " + ex.ToString());
                // Any registry or conversion failure is handled like an unset value, and the
                // schedule is rewritten from now.
                dt = DateTime.Now;
                SetNextCheckForUpdate(dt);
            }

            return dt;
        }

        /// <summary>
        /// Set the time for next checking of update
        /// </summary>
        /// <param name="dt">The last update check date time</param>
        public void SetNextCheckForUpdate(DateTime dt)
        {
            try
            {
                // For example, a dt of 10:00 today is stored as 10:00 tomorrow.
                dt = dt.Add(mNextCheckUpdate);
                // Opened writable under HKEY_LOCAL_MACHINE, which needs write access there; a
                // missing key means nothing is written and nothing is logged, while a thrown error
                // is logged below.
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], true))
                {
                    if (rkey != null)
                    {
                        DBG.INFO("Set new time for checking for update " + dt.ToString());
                        // SetValue stores a long as a QWORD value, which the Convert.ToInt64 read
                        // in GetNextCheckForUpdate turns back into ticks.
                        rkey.SetValue(NEXT_UPDATE_CHECK_KEY, dt.Ticks);
                        rkey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("SetNextCheckForUpdate: " + ex.ToString());
            }
        }

        /// <summary>
        /// Perform an additional checking if we check it passed the time
        /// for update checking.
        /// </summary>
        /// <returns>True, if we need to perform another checking for update</returns>
        public bool NeedCheckUpdate()
        {
            bool needCheck = false;

            DateTime checkNext = GetNextCheckForUpdate();
            DateTime now = DateTime.Now;
            TimeSpan difference = checkNext - now;
            DBG.INFO("Next check for update at " + checkNext.ToString());
            // Due only when the scheduled time is strictly earlier than now; a schedule of 09:00
            // tomorrow gives a positive difference and returns false.
            if (difference < new TimeSpan(0, 0, 0, 0))
            {
                DBG.INFO("Need to check for update..." + now.ToString());
                needCheck = true;
            }
            return needCheck;
        }

        private bool DoGetVersion()
        {
            bool retVal = false;

            System.IO.Stream objStream;
            System.IO.FileStream objFileStream;
            string tmpfile = null;

            try
            {
                if (!mURL.StartsWith("http://") && !mURL.StartsWith("https://"))
                {
                    mURL = "http://" + mURL;
                }

                mURL = string.Format("{0}?{1}={2}&build_type={3}&lang={4}&prod_level_type={5}&proc_type={6}",
                                    mURL, mParameter.ToLower(), mInstalledVersion.ToString(), mBuildType.ToLower(),
                                    mLang.ToString(), mProductLevelType.ToLower(), mOSBitVersion.ToLower());


                DBG.INFO("Update URL: " + mURL);
                HttpWebRequest req;
                try
                {
                    req = (HttpWebRequest)WebRequest.Create(mURL);

                    // Limits the wait in GetResponse to 5000 ms; a timeout arrives as a
                    // WebException below.
                    req.Timeout = 5000;
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.Message);
                    return retVal;
                }

                HttpWebResponse res = null;

                try
                {
                    res = (HttpWebResponse)req.GetResponse();
                }
                catch (WebException ex)
                {
                    DBG.ERROR(ex.Status + " - " + ex.Message);
                    // An HTTP error status still carries a response, so its body is downloaded and
                    // parsed like a success; only a failure with no response at all returns false.
                    res = (HttpWebResponse)ex.Response;
                    if (res == null)
                        return false;
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.Message);
                    return false;
                }


                Int32 byteReceived;
                Byte[] recByte = new Byte[1024];
                // The ticks in the name give each download its own temporary file, and the finally
                // block deletes it whatever the outcome.
                tmpfile = System.IO.Path.GetTempPath()
                            + "http_content" + DateTime.Now.Ticks.ToString() + ".tmp";

                objStream = res.GetResponseStream();
                objFileStream = new System.IO.FileStream(tmpfile, System.IO.FileMode.Create,
                                                         System.IO.FileAccess.Write);
                // Copies the body in 1024-byte chunks until Read returns 0; that final pass writes
                // zero bytes.
                do
                {
                    byteReceived = objStream.Read(recByte, 0, 1024);
                    objFileStream.Write(recByte, 0, byteReceived);
                } while (byteReceived > 0);
                objFileStream.Close();
                res.Close();
                objStream.Close();

                using(System.IO.StreamReader reader = new System.IO.StreamReader(tmpfile))
                {
                    DBG.INFO("Return Response: \n" + reader.ReadToEnd());
                    reader.Close();
                }

                retVal = ParseXMLfile(tmpfile);
            }
            catch (Exception ex)
            {
                DBG.ERROR("DoGetVersion: " + ex.ToString());
                retVal = false;
            }
            finally
            {
                if(tmpfile != null)
                    System.IO.File.Delete(tmpfile);
            }

            return retVal;
        }

        private bool ParseXMLfile(string file)
        {
            bool retVal = false;
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With a null resolver, XmlDocument fetches no external DTD or entity that the
                // reply refers to.
                doc.XmlResolver = null;
                doc.Load(file);

                System.Xml.XmlElement root = doc.DocumentElement;
                doc.Save(Console.Out);

                // Only direct element children of the root are examined: versioncurrent is parsed,
                // while news and any other name are skipped.
                foreach (System.Xml.XmlNode childNode in root.ChildNodes)
                {
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        switch (childNode.Name)
                        {
                            case "versioncurrent":
                                ParseVersionItem(childNode);
                                break;
                            case "news":
                                break;
                        }
                    }
                }
                // Any well-formed document counts as success, even one without a versioncurrent
                // element, in which case mUpdateVersion keeps its earlier value or stays null.
                retVal = true;
            }
            catch (System.Xml.XmlException ex)
            {
                DBG.ERROR("ParseXMLfile: " + ex.ToString());
                retVal = false;
            }
            catch (Exception ex)
            {
                DBG.ERROR("ParseXMLfile: " + ex.ToString());
                retVal = false;
            }
            return retVal;
        }

        private void ParseVersionItem(System.Xml.XmlNode parent)
        {
            try
            {
                // Created once and then reused, so a second versioncurrent element, or a later
                // call, overwrites only the fields that its children supply.
                if (mUpdateVersion == null)
                {
                    mUpdateVersion = new UpdateVersionItem();
                }
                for (int i = 0; i < parent.ChildNodes.Count; i++)
                {
                    Console.WriteLine("{0}:{1}", parent.ChildNodes[i].Name, parent.ChildNodes[i].InnerText);
                    switch (parent.ChildNodes[i].Name)
                    {
                        case "number":
                            // Text such as "1.x" makes the Version constructor throw; the catch
                            // then logs the element, and the children after it are not read, while
                            // fields already set keep their values.
                            mUpdateVersion.Version = new Version(parent.ChildNodes[i].InnerText);
                            break;
                        case "description":
                            mUpdateVersion.Description = parent.ChildNodes[i].InnerText;
                            break;
                        case "url":
                            mUpdateVersion.URL = parent.ChildNodes[i].InnerText;
                            break;
                        case "lang":
                            mUpdateVersion.Lang = parent.ChildNodes[i].InnerText;
                            break;
                        case "direct_download":
                            mUpdateVersion.DirectDownload = parent.ChildNodes[i].InnerText;
                            break;
                    }
                }
            }
            catch (Exception )
            {
                DBG.ERROR(string.Format("ParseVersionItem({0}) - InnerXml: {1} ",
                    parent.Name, parent.InnerXml));
            }
        }

        private void ParseNewsItem(System.Xml.XmlNode parent)
        {
            for (int i = 0; i < parent.ChildNodes.Count; i++)
            {
                switch (parent.ChildNodes[i].Name)
                {
                    case "title":
                        break;
                    case "description":
                        break;
                    case "url":
                        break;
                }
            }
        }
    }

}
