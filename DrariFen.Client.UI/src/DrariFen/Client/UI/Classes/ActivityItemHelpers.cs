using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrariFen.Client.UI.CustomForms;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Interop;
using DrariFen.Utility;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// What the grid's cells, keys and menus do with an item: the actions they raise go out
    /// through the one Instance (whose OnActionRaised the dashboard listens to), and opening an
    /// item locally, in the browser, or converting it is done here.
    /// </summary>
    internal class ActivityItemHelpers
    {
        public static readonly ActivityItemHelpers Instance = new ActivityItemHelpers();

        public event RaiseAction OnActionRaised;

        private ActivityItemHelpers()
        {
        }

        public void RaiseAction(object sender, ActionTypes action, object data)
        {
            RaiseAction handler = OnActionRaised;
            if (handler != null)
                handler(sender, action, data);
        }

        /// <summary>
        /// Opens the item's page in the browser (its web address, else its feed address). The
        /// page is also where it is shared, so share opens the same page; both count as an online
        /// action.
        /// </summary>
        public static void OpenFileInBrowser(ActivityItem item, bool share)
        {
            string url = !string.IsNullOrEmpty(item.WebUri) ? item.WebUri : item.UriString;
            if (string.IsNullOrEmpty(url))
            {
                DBG.ERROR("ActivityItemHelpers::OpenFileInBrowser - no address for " + item.FileName);
                return;
            }
            InternetBrowser.LaunchBrowser(url);
            Instance.RaiseAction(item, ActionTypes.IncreaseOnlineActionMetric, item);
        }

        /// <summary>
        /// Opens the item's local copy with its application (the "Open with" choice when none is
        /// registered), or asks for its PDF copy when asPdf. A copy not on disk is reported to
        /// the user when showMissingMessage.
        /// </summary>
        public static void OpenLocalFile(ActivityItemGrid grid, Form parentForm, ActivityItem item, bool showMissingMessage, bool asPdf)
        {
            if (asPdf)
            {
                Instance.RaiseAction(grid, ActionTypes.OpenLocalFileAsPDF, item);
                return;
            }

            if (!File.Exists(item.FilePath))
            {
                if (showMissingMessage)
                {
                    MessageBoxEx.ShowDialog(parentForm, "File not found", "The file is not on this computer.",
                        "It may not be downloaded yet, or it was moved or deleted.\r\n\r\n" + item.FilePath,
                        MessageBoxDefaultButton.Button1, MessageBoxButtons.OK, MessageBoxIcon.Information, new Size(450, 200));
                }
                return;
            }

            // ShellExecute returns 32 or less when it could not open the file.
            if (Shell32.ShellExecuteA(0, "open", item.FilePath, null, Path.GetDirectoryName(item.FilePath), Shell32.SW_SHOWNORMAL) <= 32)
                Shell32.OpenFileAs(item.FilePath);
            Instance.RaiseAction(grid, ActionTypes.NotifyFileOpen, item);
        }

        /// <summary>
        /// Asks to upload the item converted to the Google kind its extension converts to:
        /// document, spreadsheet or presentation. Other extensions are not converted.
        /// </summary>
        public static void ImportAsFileType(ActivityItemGrid grid, ActivityItem item)
        {
            string extension = Path.GetExtension(item.FilePath).ToLower();
            GoogleDocsServiceManager manager = GoogleDocsServiceManager.Instance;

            if (manager.GetAllowedDocuments().Contains(extension))
                Instance.RaiseAction(grid, ActionTypes.ImportDocument, item);
            else if (manager.GetAllowedSpreadsheets().Contains(extension))
                Instance.RaiseAction(grid, ActionTypes.ImportSpreadSheet, item);
            else if (manager.GetAllowedPresentations().Contains(extension))
                Instance.RaiseAction(grid, ActionTypes.ImportPresentation, item);
            else
                DBG.INFO("ActivityItemHelpers::ImportAsFileType - no conversion for " + item.FileName);
        }
    }
}
