/*
 * Decides whether a path should be left out of processing. IsBlacklisted applies its tests in
 * order: an optional exclusive-open test, then fixed file-name and extension rules, then folder
 * prefix and substring rules against uppercased special folders, and last the user patterns given
 * to Set; the first test that matches makes the result true. The folder paths are resolved once
 * when the type is initialized, while the user temp folder and the localized restored-items name
 * are filled in on first use. Two helpers test the hidden, system and temporary attributes of a
 * path, or of the path and its ancestors, and LoadFromFile reads pattern lines for Set.
 */
using System;
using System.IO;
using System.Configuration;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Text.RegularExpressions;
using System.Resources;
using System.Reflection;

using DrariFen.Utility;

namespace DrariFen.EvriMex.Utility
{
    /// <summary>
    /// Utility class in charge of keeping track of blacklisted patterns and determinig if the given work item
    /// path contains a blacklisted pattern.
    /// </summary>
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust"), System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
    public class Blacklist : IBlacklist
    {
        #region Blacklist Members

        /// <summary>
        /// Holds compiled Regex objects, not strings; Set replaces the whole list and IsBlacklisted
        /// reads it last.
        /// </summary>
        private ArrayList mPatterns = new ArrayList();

        public void Set(string[] patterns)
        {
            // Clearing first makes each call replace the previous patterns; if a later pattern is
            // invalid, the Regex constructor throws and the list keeps only the patterns added
            // before it.
            mPatterns.Clear();

            Regex rx;
            foreach (string pattern in patterns)
            {
                // IgnoreCase matters because the patterns are tested against the original path,
                // not the uppercased copy.
                rx = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                mPatterns.Add(rx);
            }
        }


        public void Add(string path)
        {
        }

        // Hardcoded blacklist
        // !!! if '\' changes to '/' this breaks!!!
        static private string mDrariFenAppData = Path.Combine(SpecialPaths.GetAppDataFolder(), "Gartelix").ToUpper();
        /// <summary>
        /// These folders are uppercased once so they can be compared with the uppercased path in
        /// IsBlacklisted.
        /// </summary>
        static private string mSymantecAppDataAllUser = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Symantec").ToUpper();
		static private string mDrariFenCommonAppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Gartelix").ToUpper();
		/// <summary>
		/// Null means not computed yet; IsBlacklisted fills it on first use, and an empty string
		/// records a failed lookup and turns the temp-folder check off.
		/// </summary>
		static private string mUserTempFolder = null;
        static private string mTempInternetFolder = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToUpper();
        /// <summary>
        /// Null or empty makes every IsBlacklisted call try again to load the localized folder
        /// name.
        /// </summary>
        static public string mRestoredItemsFolder = null;
		/// <summary>
		/// Declared after the folder fields, so static initialization has already set them by the
		/// time the constructor logs them.
		/// </summary>
		public static readonly Blacklist Instance = new Blacklist();

        /// <summary>
        /// The constructor is private, so Instance is the only object of this class.
        /// </summary>
        private Blacklist ()
        {
            // Hardcoded blacklist
            DBG.INFO("AppData: " + mDrariFenAppData);
            DBG.INFO("CommonAppData: " + mDrariFenCommonAppData);
            DBG.INFO("TempInternetFolder: " + mTempInternetFolder);
            DBG.INFO("UserTempFolder: " + System.IO.Path.GetTempPath());
        }

        /// <summary>
        /// Inspects the specified path to determine if it is blacklisted by the Blacklist.
        /// </summary>
        /// <param name="path">The path to evaluate.</param>
        /// <returns>TRUE if the specified path is blacklisted; otherwise FALSE.</returns>
        public bool IsBlacklisted(string path)
        {
            bool isBlacklisted = false;
            string pathToCompare = path.ToUpper();

            try
            {
                // Only the exact string "True" turns this test on. Opening with FileShare.None
                // fails when another process has the file open; that failure, a directory or
                // missing file, or an exception from the settings lookup itself is caught below
                // and blacklists the path.
                if (DrariFen.Utility.ConfigManager.Instance.GetSettingStr(DrariFen.Utility.ConfigManager.ConfigFile.Agent, "AutoShareSettings", "DropExclusive", bool.FalseString) == bool.TrueString)
                {
                    System.IO.FileStream File = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    File.Close();
                }
            }
            catch (Exception)
            {
                DBG.VERBOSE(path + " is blacklisted because the the file cannot be opened in exclusive mode.");
                return true;
            }

			//get the user temp in case they don't have permissions to the system temp.
			if (mUserTempFolder == null)
			{
				try
				{
					mUserTempFolder = System.IO.Path.GetTempPath().ToUpper();
					// Trimming the trailing backslash lets the prefix test match the temp folder
					// path itself as well as entries under it, for example "C:\TEMP\" becomes
					// "C:\TEMP".
					if (mUserTempFolder.EndsWith("\\"))
					{
						mUserTempFolder = mUserTempFolder.TrimEnd('\\');
					}
				}
				catch (Exception ex)
				{
					DBG.VERBOSE("Unable to retrieve user's temp path: " + ex.ToString());
					mUserTempFolder = String.Empty;
				}
			}

			if (mRestoredItemsFolder == null || mRestoredItemsFolder == String.Empty)
			{
				try
				{ 
					// Sets the calling thread's UI culture as a side effect, so the resource
					// lookup returns the name in the configured language; a missing
					// CurrentUICulture setting throws and leaves the name null, so the next call
					// tries again.
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(System.Configuration.ConfigurationManager.AppSettings["CurrentUICulture"]);
					ResourceManager reslibrary = new ResourceManager("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly());
					// A missing resource gives null here, which also leads to a retry on the next
					// call.
					mRestoredItemsFolder = reslibrary.GetString("RestoredItems.Text");
				}
				catch (Exception fourthException)
				{
					DBG.ERROR("Unable to load restored items resource: " + fourthException.ToString());
					mRestoredItemsFolder = null;
				}
			}

			string fileName = System.IO.Path.GetFileName(path);
			string fileExt = System.IO.Path.GetExtension(path);

			if (fileExt == null)
			{
				fileExt = String.Empty;
			}

            // Extension rules compare in lower case, so "A.TMP" is blacklisted the same as
            // "a.tmp".
            if (fileExt.Length > 0)
            {
				fileExt = fileExt.ToLower();
                if (fileExt == ".tmp")
                {
                    isBlacklisted = true;
                }

				if (!isBlacklisted && (fileExt == ".gartelix" || fileExt == ".memeoacl" || fileExt == ".deleted"))
				{
					isBlacklisted = true;
				}

				if (!isBlacklisted && fileExt == ".pdf")
				{
					// For example, "Report_doc.pdf" is blacklisted and "Report.pdf" is not.
					if (fileName.ToLower().EndsWith("_doc.pdf") || fileName.ToLower().EndsWith("_xls.pdf") || fileName.ToLower().EndsWith("_ppt.pdf"))
					{
						isBlacklisted = true;
					}
				}
			}

            // Names such as "~draft.txt" and ".~lock" are blacklisted by the two prefix checks
            // below.
            if (!isBlacklisted && fileName.StartsWith("~"))
            {
                isBlacklisted = true;
            }

            if (!isBlacklisted && fileName.StartsWith(".~"))
            {
                isBlacklisted = true;
            }

            // The branches below form one else-if chain, so at most one of them runs.
            if (!isBlacklisted)
            {
                // Everything under the Windows folder is excluded; if SystemRoot is not set,
                // GetEnvironmentVariable returns null and ToUpper throws out of this method.
                if (pathToCompare.StartsWith(Environment.GetEnvironmentVariable("SystemRoot").ToUpper()))
                {
                    isBlacklisted = true;
                }
                else if (mUserTempFolder != string.Empty && pathToCompare.StartsWith(mUserTempFolder))
                {
                    DBG.VERBOSE(path + " is blacklisted because the path contains the system temp folder.");
                    isBlacklisted = true;
                }                
                else if (mRestoredItemsFolder != null && pathToCompare.IndexOf(mRestoredItemsFolder.ToUpper()) != -1)
                {
                    DBG.VERBOSE(path + " contains " + mRestoredItemsFolder);
                    isBlacklisted = true;
                }
                // Where the system has no internet cache folder (Mono gives an empty path), every
                // path would start with it, so the check is skipped.
                else if (mTempInternetFolder.Length > 0 && pathToCompare.StartsWith(mTempInternetFolder))
                {
                    DBG.VERBOSE(path + " is blacklisted because it contains the temporary internet files folder.");
                    isBlacklisted = true;
                }                
                else if (System.IO.Path.GetFileName(path).StartsWith("evrimex"))
                {
                    // Any file name that starts with "evrimex" (case-sensitive) takes this branch
                    // and ends the chain even when it does not end in ".tmp", so the later checks
                    // in the chain are not applied to it.
                    if (path.EndsWith(".tmp"))
                    {
                        //This file was created by the application so it is blacklisted.
                        DBG.VERBOSE(path + " is blacklisted because the file is a evrimexXXXXXX.tmp file.");
                        isBlacklisted = true;
                    }
                }
                else if (pathToCompare.IndexOf(mSymantecAppDataAllUser) != -1)
                {
                    DBG.VERBOSE(path + " contains " + mSymantecAppDataAllUser);
                    isBlacklisted = true;
                }
                else if (pathToCompare.IndexOf(@"C:\$RECYCLE.BIN") != -1)
                {
                    DBG.VERBOSE(path + " contains C:\\$RECYCLE.BIN");
                    isBlacklisted = true;
                }
                else if (pathToCompare.IndexOf(mDrariFenCommonAppData) != -1)
                {
                    DBG.VERBOSE(path + " contains " + mDrariFenCommonAppData);
                    isBlacklisted = true;
                }
				else if (String.Compare(System.IO.Path.GetExtension(path), ".dct", true) == 0)
				{
                    // these are ditto messaging files that cause us to 53.  Ignore them.
                    DBG.VERBOSE(path + " is .dct. Ignoring...");
					isBlacklisted = true;
				}
				else if (path.EndsWith("-journal"))
				{
                    // since we're copying database transactions now
                    // we need to ignore these files that are outside of
                    // the transaction.
                    isBlacklisted = true;
                }
                else if (path.EndsWith(".part"))
                {
                    // Blacklist .part files to not conflict with the io exception retry
                    // this is specific to Google Earth
                    isBlacklisted = true;
                }
                else if (String.Compare(System.IO.Path.GetFileName(path), "Thumbs.db", true) == 0)
                {
                    // Blacklist the Thumbs.db
                    isBlacklisted = true;
                }
            }
            // User patterns run only when no fixed rule matched, on the path in its original case,
            // and the first match stops the loop; with no patterns set, the result of the fixed
            // rules stands.
            if (!isBlacklisted)
            {
                foreach (Regex rx in mPatterns)
                {
                    if (rx.IsMatch(path))
                    {
                        isBlacklisted = true;
                        break;
                    }
                }
            }
            return isBlacklisted;
        }

        /// <summary>
        /// Checks to see if the path is a dir/file or other special file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool PathIsSysHiddenTemp(string path)
        {
            // A file is tested first; only when no file exists at the path is it treated as a
            // directory, and a path that is neither returns false.
            FileInfo f = new FileInfo(path);
            if (f.Exists)
            {
                // It is a file
                if (((f.Attributes & FileAttributes.Hidden) != 0) ||
                    ((f.Attributes & FileAttributes.System) != 0) ||
                    ((f.Attributes & FileAttributes.Temporary) != 0))
                {
                    return true;
                }

            }
            else
            {
                DirectoryInfo d = new DirectoryInfo(path);
                if (d.Exists)
                {
                    // Can not remove the drive if it is set to 'Hidden'
                    if (String.Compare(d.FullName, d.Root.FullName, true) == 0)
                    {
                        // A drive root such as "C:\" counts as not hidden even when its attributes
                        // say otherwise.
                        return false;
                    }

                    if (((d.Attributes & FileAttributes.Hidden) != 0) ||
                        ((d.Attributes & FileAttributes.System) != 0) ||
                        ((d.Attributes & FileAttributes.Temporary) != 0))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks from the path toward the root and returns true as soon as the path itself or any
        /// ancestor directory has the hidden, system or temporary attribute; reaching a drive root
        /// returns false.
        /// </summary>
        private bool AnyPartOfPathIsSysHiddenTemp(string path)
        {
            FileInfo f = new FileInfo(path);
            DirectoryInfo d = new DirectoryInfo(path);

            if (f.Exists)
            {
                // It is a file
                if (((f.Attributes & FileAttributes.Hidden) != 0) ||
                    ((f.Attributes & FileAttributes.System) != 0) ||
                    ((f.Attributes & FileAttributes.Temporary) != 0))
                {
                    return true;
                }
                // For a file, the walk continues with its containing folder, so "C:\A\b.txt" goes
                // on to "C:\A".
                return AnyPartOfPathIsSysHiddenTemp(f.DirectoryName);
            }
            else if (d.Exists)
            {
                // Can not remove the drive if it is set to 'Hidden'
                if (String.Compare(d.FullName, d.Root.FullName, true) == 0)
                {
                    return false;
                }

                if (((d.Attributes & FileAttributes.Hidden) != 0) ||
                    ((d.Attributes & FileAttributes.System) != 0) ||
                    ((d.Attributes & FileAttributes.Temporary) != 0))
                {
                    return true;
                }

                DirectoryInfo parentDir = d.Parent;
                if (parentDir == null)
                {
                    return false;
                }
                return AnyPartOfPathIsSysHiddenTemp(parentDir.FullName);
            }
            else if (f.DirectoryName != null)
            {
                // A path that does not exist is skipped and its parent is tested, so
                // "C:\A\B\new.txt" with new.txt missing starts the attribute checks at "C:\A\B".
                return AnyPartOfPathIsSysHiddenTemp(f.DirectoryName);
            }

            return false;
        }

        /// <summary>
        /// Reads the file one pattern per line in file order, blank lines included; an empty
        /// pattern passed to Set matches every path.
        /// </summary>
        public static string[] LoadFromFile(string path)
        {
            ArrayList patterns = new ArrayList();

            using (StreamReader srd = File.OpenText(path))
            {
                string line = null;

                while ((line = srd.ReadLine()) != null)
                    patterns.Add(line);

                srd.Close();
            }

            return (string[])patterns.ToArray(typeof(string));
        }

        #endregion
    }

}
