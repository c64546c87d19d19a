/*
 * Runs the update check at start-up. It opens the log and, unless a special-handling flag turns
 * checks off, asks UpdateManager whether an update exists. For a direct download it fetches the
 * file from the update URL into a temp folder under the application data folder, reusing a copy
 * already there. It records the path and version in the public static fields and brings
 * UpdateClientMessageBox to the front as a modal dialog. Otherwise it records only the version and
 * shows the box built with the URL. Failures inside the update check are logged and Main returns.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net;
using System.Security.Permissions;
using DrariFen.Utility;
using System.IO;

namespace ElneRel
{
    /// <summary>
    /// Code that links to this class must have full trust.
    /// </summary>
    [PermissionSet( SecurityAction.LinkDemand, Name = "FullTrust" )]
    [PermissionSet( SecurityAction.InheritanceDemand, Name = "FullTrust" )]
    static class Program
    {
        // for setting the Gartelix Connect window to foreground
        [DllImport( "User32.Dll" )]
        private static extern int SetForegroundWindow( IntPtr hWnd );

        /// <summary>
        /// Set to the downloaded file's local path just before the confirmation dialog is shown; it
        /// stays empty when no file is downloaded.
        /// </summary>
        public static string UpdatePath = string.Empty;
        public static string UpdateVersion = String.Empty;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // A failure to open the log is ignored so the update check still runs.
                DBG.AddListener( "ElneRel.exe.log" );
                DBG.INFO("ElneRel has been launched.");
            }
            catch ( Exception )
            {
            }

            // Check for flag that indicate Check for Updates is disabled
            if (( ConfigManager.Instance.getSpecialHandling() & 2 ) == 2)
            {
                // Reached when bit value 2 of the special-handling flags is set, for example for 6
                // (binary 110) but not for 5 (binary 101).
                DBG.INFO("Check for Updates is Disabled.");
            }
            else
            {
                try
                {
                    UpdateManager um = new UpdateManager();
                    if (um.HasUpdates())
                    {
                        // DirectDownload is held as text and compared with "True", the string
                        // true.ToString() gives; the comparison is case-sensitive, so "true" or
                        // any other value takes the else branch.
                        if (um.UpdateVersion.DirectDownload == true.ToString())
                        {
                            try
                            {
                                int urlFileNameIndex = 0;
                                string urlFileName = String.Empty;
                                string localSaveFolder = String.Empty;
                                string localSavePath = String.Empty;
                                string tempFileName = String.Empty;
                                string updateFileVersion = string.Empty;

                                // The download is kept in a temp folder under the application's
                                // own subfolder of the application data folder, not in the system
                                // temp folder.
                                localSaveFolder = Path.Combine(Path.Combine(SpecialPaths.GetAppDataFolder(), ConfigManager.Instance.GetAppDataSubDir()), "temp");

                                // in case for building the whole directory.
                                try
                                {
                                    // if temp directory doesn't exists in Application folder, create it.
                                    if (Directory.Exists(localSaveFolder) == false)
                                    {
                                        Directory.CreateDirectory(localSaveFolder);
                                    }
                                }
                                catch (Exception e) 
                                {
                                    // A failure to create the folder is only logged; the copy into
                                    // it below then fails and is logged by the download's own
                                    // handler.
                                    DBG.ERROR(e.ToString());
                                }

                                // the file name of the local path
                                urlFileNameIndex = um.UpdateVersion.URL.LastIndexOf( "/" );
                                // Keeps everything after the last slash: for a URL ending in
                                // /dl/Setup.exe the name is Setup.exe, and with no slash the index
                                // is -1, so the whole URL is kept.
                                urlFileName = um.UpdateVersion.URL.Substring( urlFileNameIndex + 1, um.UpdateVersion.URL.Length - urlFileNameIndex - 1 );

                                // make the path string, kept inside the temp folder
                                localSavePath = Path.Combine( localSaveFolder, Path.GetFileName( urlFileName ) );

                                // If file is already downloaded, do not download agian.
                                if (File.Exists(localSavePath) == true)
                                {
                                    // A file with the same name already in the temp folder is
                                    // taken to be this update and is offered without a download.
                                    UpdatePath = localSavePath;
                                    updateFileVersion = String.Format("{0}.{1}.{2}", um.UpdateVersion.Version.Major,
                                        um.UpdateVersion.Version.Minor, um.UpdateVersion.Version.Build);
                                    UpdateVersion = updateFileVersion;

                                    // Dialog for confirmation to update
                                    Form mMsgBox = new UpdateClientMessageBox();
                                    // Reading Handle creates the window handle before the form is
                                    // shown, so it can be brought to the foreground; ShowDialog
                                    // then blocks until the user closes it.
                                    SetForegroundWindow(mMsgBox.Handle);
                                    mMsgBox.ShowDialog();
                                
                                }
                                else
                                {
                                    try
                                    {
                                        // get temp file for getting downloaded from URL.
                                        tempFileName = Path.GetTempFileName();

                                        // Get new updated file.
                                        WebClient webClient = new WebClient();
                                        DBG.INFO("downloading path update:  " + um.UpdateVersion.URL + " to : " + tempFileName);
                                        // The download goes to a fresh system temp file first, so
                                        // the target in the application folder is written by
                                        // File.Copy (overwrite on) only after the whole download
                                        // succeeded. A failed download therefore leaves no partial
                                        // file there for the existence check above to reuse.
                                        webClient.DownloadFile(um.UpdateVersion.URL, tempFileName);
                                        File.Copy(tempFileName, localSavePath, true);

                                        // delete all temp files
                                        if (File.Exists(tempFileName) == true)
                                        {
                                            // The temp file is removed only after a successful
                                            // copy.
                                            File.Delete(tempFileName);
                                        }

                                        DBG.INFO("The update was successfully downloaded.");

                                        UpdatePath = localSavePath;
                                        updateFileVersion = String.Format("{0}.{1}.{2}", um.UpdateVersion.Version.Major,
                                            um.UpdateVersion.Version.Minor, um.UpdateVersion.Version.Build);
                                        UpdateVersion = updateFileVersion;

                                        // Dialog for confirmation to update
                                        Form mMsgBox = new UpdateClientMessageBox();
                                        SetForegroundWindow(mMsgBox.Handle);
                                        mMsgBox.ShowDialog();
                                    }
                                    catch (Exception ex)
                                    {
                                        // Download and copy failures are logged by their message
                                        // only, and no dialog is shown.
                                        DBG.ERROR("Main:" + ex.Message);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DBG.ERROR("Main:" + ex.ToString());
                            }
                        }
                        else
                        {
                            // Not a direct download: UpdatePath is left unset and the box is built
                            // with false and the update URL.
                            UpdateVersion = String.Format("{0}.{1}.{2}", um.UpdateVersion.Version.Major,
                                um.UpdateVersion.Version.Minor, um.UpdateVersion.Version.Build);
                            Form mMsgBox = new UpdateClientMessageBox(false, um.UpdateVersion.URL);
                            SetForegroundWindow(mMsgBox.Handle);
                            mMsgBox.ShowDialog();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while checking for updates is logged, and Main then ends.
                    DBG.ERROR(ex.ToString());
                }
            }
        }
    }
}
