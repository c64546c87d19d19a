/*
 * Draws the columns of an activity-item row in a SourceGrid data grid: share state, star or
 * attention state, date, folder, file-type icon, a two-line name with status and links, and outbox
 * upload state. Most views turn the grid row into a data-source index with
 * Rows.IndexToDataSourceIndex, read the ActivityItem there, and then either set ElementText or
 * swap the image model in the cell's ModelContainer before calling the base method. The image
 * views remove any existing IImage model before adding a new one, so repeated paints never stack
 * images. The name cell keeps per-row state that PrepareView sets and that GetElements and
 * OnDrawArea read. All views share ActivityItemGenericCell.BackgroundColor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using Google.Documents;
using Google.GData.Documents;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;
using SourceGrid;
using SourceGrid.Cells.Models;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// Cell showing whether an activity item is shared.
    /// </summary>
    internal class ActivityItemSharedCell : SourceGrid.Cells.Views.Cell
    {
        public ActivityItemSharedCell()
        {
            Border = RectangleBorder.NoBorder;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Left empty so the cell draws only its icon and never the cell value as text.
        /// </summary>
        protected override void PrepareVisualElementText(CellContext context)
        {
        }

        protected override void PrepareVisualElementImage(CellContext context)
        {
            DataGrid grid = (DataGrid)context.Grid;
            // Grid row positions include fixed header rows and follow any sorting, so the position
            // is mapped to the data-source index before the list is read.
            int dataIndex = grid.Rows.IndexToDataSourceIndex(context.Position.Row);
            // Rows past the end of the data source keep their current image; the base method still
            // runs either way.
            if (grid.DataSource.Count > dataIndex)
            {
                ActivityItem item = grid.DataSource[dataIndex] as ActivityItem;
                ModelContainer models = context.Cell.Model;
                SourceGrid.Cells.Models.Image image = null;

                // A previous paint may have left an image model on this cell; removing it first
                // keeps at most one image per cell.
                IModel oldImage = models.FindModel(typeof(IImage));
                if (oldImage != null)
                {
                    models.RemoveModel(oldImage);
                }

                // Shared and read-only gives icon_share, shared and writable gives icon_share_w,
                // and not shared but with more than one access-list entry gives icon_share_bk.
                // Anything else, including a null item, leaves the cell without an icon.
                if (item != null && item.Shared)
                {
                    if (item.IsReadOnly)
                    {
                        image = new SourceGrid.Cells.Models.Image(Resource.icon_share);
                    }
                    else
                    {
                        image = new SourceGrid.Cells.Models.Image(Resource.icon_share_w);
                    }
                }
                else if (item != null && !item.Shared && item.AccessList != null && item.AccessList.Count > 1)
                {
                    image = new SourceGrid.Cells.Models.Image(Resource.icon_share_bk);
                }

                if (image != null)
                {
                    models.AddModel(image);
                }
            }
            base.PrepareVisualElementImage(context);
        }
    }

    /// <summary>
    /// Cell showing the star or attention state of an activity item.
    /// </summary>
    internal class ActivityItemStarCell : SourceGrid.Cells.Views.Cell
    {
        /// <summary>
        /// Static, so every star cell reuses the same four image models instead of building new
        /// ones on each paint.
        /// </summary>
        public static SourceGrid.Cells.Models.Image StarImage = new SourceGrid.Cells.Models.Image(Resource.star);
        public static SourceGrid.Cells.Models.Image UnstarImage = new SourceGrid.Cells.Models.Image(Resource.unstar);
        public static SourceGrid.Cells.Models.Image NeedsAttentionImage = new SourceGrid.Cells.Models.Image(Resource.icon_needsattention);
        public static SourceGrid.Cells.Models.Image ResolveImage = new SourceGrid.Cells.Models.Image(Resource.icon_resolve);

        public ActivityItemStarCell()
        {
            Border = RectangleBorder.NoBorder;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        protected override void PrepareVisualElementText(CellContext context)
        {
        }

        protected override void PrepareVisualElementImage(CellContext context)
        {
            DataGrid grid = (DataGrid)context.Grid;
            int dataIndex = grid.Rows.IndexToDataSourceIndex(context.Position.Row);
            if (grid.DataSource.Count > dataIndex)
            {
                ActivityItem item = grid.DataSource[dataIndex] as ActivityItem;
                ModelContainer models = context.Cell.Model;
                SourceGrid.Cells.Models.Image image = null;

                IModel oldImage = models.FindModel(typeof(IImage));
                if (oldImage != null)
                {
                    models.RemoveModel(oldImage);
                }

                // Action items always show the attention icon, or the resolve icon for
                // ManualResolve conflicts, whatever their Starred flag is. Only non-action items
                // show the star or unstar icon.
                if (item.IsActionItem)
                {
                    image = NeedsAttentionImage;
                    if (item.ConflictType == SyncConflictType.ManualResolve)
                    {
                        image = ResolveImage;
                    }
                }
                else if (item.Starred)
                {
                    image = StarImage;
                }
                else
                {
                    image = UnstarImage;
                }

                if (image != null)
                {
                    models.AddModel(image);
                }
            }
            base.PrepareVisualElementImage(context);
        }
    }

    /// <summary>
    /// Cell showing the date of an activity item.
    /// </summary>
    internal class ActivityItemDateCell : SourceGrid.Cells.Views.Cell
    {
        public ActivityItemDateCell(System.Drawing.Font parentFont)
        {
            Border = RectangleBorder.NoBorder;
            Font = parentFont;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// The cell value must be a DateTime; any other non-null type fails the cast.
        /// </summary>
        protected override void PrepareVisualElementText(CellContext context)
        {
            if (context.Value != null)
            {
                DateTime date = (DateTime)context.Value;
                base.PrepareVisualElementText(context);

                string text;
                // A date from today shows only the time, lowercased: 14:05 gives "2:05 pm". Month
                // names and the AM/PM marker come from the current culture.
                if (date.Date == DateTime.Today.Date)
                {
                    text = date.ToString("h:mm tt").ToLower();
                }
                else
                {
                    // An older date shows month and day. March 5 gives "MMM d" = "Mar 5", which is
                    // lowercased to "mar 5" and then gets its first letter uppercased back to "Mar
                    // 5".
                    string dayText = date.ToString("MMM d").ToLower();
                    text = string.Concat(char.ToUpper(dayText[0]), dayText.Substring(1));
                }
                ElementText.Value = text;
            }
        }
    }

    /// <summary>
    /// Cell showing the folder of an activity item.
    /// </summary>
    internal class ActivityItemFolderCell : SourceGrid.Cells.Views.Cell
    {
        public ActivityItemFolderCell(System.Drawing.Font parentFont)
        {
            Border = RectangleBorder.NoBorder;
            Font = parentFont;
            ForeColor = System.Drawing.Color.ForestGreen;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Shows the item's FolderName when it has one; otherwise the text keeps what the base
        /// method prepared from the cell value.
        /// </summary>
        protected override void PrepareVisualElementText(CellContext context)
        {
            DataGrid grid = (DataGrid)context.Grid;
            int dataIndex = grid.Rows.IndexToDataSourceIndex(context.Position.Row);
            if (grid.DataSource.Count > dataIndex)
            {
                ActivityItem item = grid.DataSource[dataIndex] as ActivityItem;
                base.PrepareVisualElementText(context);
                if (!string.IsNullOrEmpty(item.FolderName))
                {
                    ElementText.Value = item.FolderName;
                }
            }
        }

        /// <summary>
        /// Shows the name of the file's directory, or nothing when the file sits directly in
        /// parentFolder. With parentFolder "C:\Docs", "C:\Docs\Work\a.txt" shows "Work" and
        /// "C:\Docs\a.txt" shows an empty string. The comparison ignores case only, so a
        /// parentFolder with a trailing separator never matches Directory.FullName.
        /// </summary>
        public void UpdateFilePath(string parentFolder, string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            string folderName;
            if (parentFolder.ToLower() != file.Directory.FullName.ToLower())
            {
                folderName = file.Directory.Name;
            }
            else
            {
                folderName = string.Empty;
            }
            ElementText.Value = folderName;
        }
    }

    /// <summary>
    /// Cell showing the file type icon of an activity item.
    /// </summary>
    internal class ActivityItemFileTypeCell : SourceGrid.Cells.Views.Cell
    {
        /// <summary>
        /// Static cache keyed by icon path and shared by every file-type cell. Entries are never
        /// removed, so each distinct path is read from disk once per process.
        /// </summary>
        private static readonly Dictionary<string, System.Drawing.Image> iconCache = new Dictionary<string, System.Drawing.Image>();

        /// <summary>
        /// Image.FromFile keeps the file locked while the image is alive. Copying into a new Bitmap
        /// and disposing the loaded image releases the file, and the cache then keeps only the
        /// copy.
        /// </summary>
        private static System.Drawing.Image LoadIcon(string iconPath)
        {
            System.Drawing.Image icon;
            if (!iconCache.TryGetValue(iconPath, out icon))
            {
                using (System.Drawing.Image fileImage = System.Drawing.Image.FromFile(iconPath))
                {
                    icon = new System.Drawing.Bitmap(fileImage);
                }
                iconCache[iconPath] = icon;
            }
            return icon;
        }

        public ActivityItemFileTypeCell()
        {
            Border = RectangleBorder.NoBorder;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        protected override void PrepareVisualElementImage(CellContext context)
        {
            DataGrid grid = (DataGrid)context.Grid;
            int dataIndex = grid.Rows.IndexToDataSourceIndex(context.Position.Row);
            if (grid.DataSource.Count > dataIndex)
            {
                ActivityItem item = grid.DataSource[dataIndex] as ActivityItem;
                ModelContainer models = context.Cell.Model;
                SourceGrid.Cells.Models.Image image = null;
                string extension = item.SortingExtension;

                IModel oldImage = models.FindModel(typeof(IImage));
                if (oldImage != null)
                {
                    models.RemoveModel(oldImage);
                }

                // A PDF that exists on disk uses the "pdfx" icon, so local PDFs look different
                // from online-only ones.
                if (extension == "pdf" && File.Exists(item.FilePath))
                {
                    extension = "pdfx";
                }

                string appDataFolder = SpecialPaths.GetAppDataFolder();
                // Icons live under the app-data folder as "<extension>.png". The backslashes in
                // the format are replaced with the platform separator.
                string iconPath = Path.Combine(appDataFolder, string.Format("Gartelix\\MiviTec\\Icons\\{0}.png", extension)).Replace('\\', Path.DirectorySeparatorChar);
                string placeholderPath = Path.Combine(appDataFolder, string.Format("Gartelix\\MiviTec\\Icons\\file.{0}", extension));

                // An icon already saved for this extension is loaded through the cache. Otherwise
                // the shell icon is extracted and saved so that the next paint finds the PNG.
                if (File.Exists(iconPath))
                {
                    image = new SourceGrid.Cells.Models.Image(LoadIcon(iconPath));
                }
                else
                {
                    try
                    {
                        // Extracts the large shell icon for the item's file, renders it through a
                        // 32x32, 32-bit ImageList and saves it as a PNG at iconPath. Any failure
                        // is only logged, and the cell may then have no icon.
                        System.Drawing.Icon icon = IconReader.GetFileIcon(item.FilePath, IconReader.IconSize.Large, false);
                        System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
                        imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
                        imageList.ImageSize = new System.Drawing.Size(32, 32);
                        imageList.TransparentColor = System.Drawing.Color.White;
                        imageList.Images.Add(icon);
                        imageList.Images[0].Save(iconPath, System.Drawing.Imaging.ImageFormat.Png);
                        imageList.Images.Clear();
                        imageList.Dispose();
                        icon.Dispose();
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("ActivityItemCtrl: " + ex.Message);
                    }

                    try
                    {
                        // Creates a small "file.<extension>" file next to the icons if none exists
                        // yet; write errors are logged and ignored.
                        if (!File.Exists(placeholderPath))
                        {
                            StreamWriter writer = new StreamWriter(placeholderPath);
                            writer.WriteLine("fake");
                            writer.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("ActivityItemCtrl: " + ex.Message);
                    }

                    // Checks again so the icon saved just above is shown on this paint.
                    if (File.Exists(iconPath))
                    {
                        image = new SourceGrid.Cells.Models.Image(LoadIcon(iconPath));
                    }
                }

                if (item.IsActionItem)
                {
                    // Folder conflicts (local or remote folder deleted, folder name conflict)
                    // replace any file-type icon with the folder icon.
                    if (item.ConflictType == SyncConflictType.LocalFolderDeleted
                        || item.ConflictType == SyncConflictType.RemoteFolderDeleted
                        || item.ConflictType == SyncConflictType.FolderNameConflict)
                    {
                        image = new SourceGrid.Cells.Models.Image(Resource.folder32x32);
                    }
                }

                if (image != null)
                {
                    models.AddModel(image);
                }
            }
            base.PrepareVisualElementImage(context);
        }
    }

    /// <summary>
    /// Two line cell showing the name and status of an activity item.
    /// </summary>
    internal class ActivityItemNameCell : View2Line
    {
        /// <summary>
        /// These four fields hold state for the row being drawn. PrepareView sets them, and
        /// GetElements and OnDrawArea read whatever the last PrepareView call left.
        /// </summary>
        private bool knownFile;
        private bool knownFileType;
        private bool displayLinks;
        private ActivityItemCellClickEvent.ClickAreas clickAreas;

        /// <summary>
        /// Index of each second-line element in SecondLine; it must match the order of the
        /// AddSecondLine calls in the constructor.
        /// </summary>
        public enum SecondLinePos : int
        {
            StatusPos = 0,
            Dash1Pos = 1,
            PdfPos = 2,
            Dash2Pos = 3,
            TypePos = 4,
        }

        public ActivityItemNameCell(System.Drawing.Font parentFont)
        {
            Border = RectangleBorder.NoBorder;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
            // The name line uses a bold copy of the parent font; the second-line texts derive
            // regular or underlined fonts from it.
            Font = new System.Drawing.Font(parentFont.FontFamily, parentFont.Size, System.Drawing.FontStyle.Bold, parentFont.Unit, 0);

            Text statusText = new Text(string.Empty);
            statusText.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Regular);
            statusText.ForeColor = System.Drawing.Color.DimGray;

            Text pdfLink = new Text("PDF");
            pdfLink.Font = new System.Drawing.Font("Arial", Font.Size - 1.5f, System.Drawing.FontStyle.Underline);
            pdfLink.ForeColor = System.Drawing.Color.DimGray;

            // Built by copying statusText, then given its own font and the "-" value.
            Text dash = new Text(statusText);
            dash.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Regular);
            dash.Value = "-";

            // The order here defines SecondLinePos: status, dash, "PDF" link, dash, type link. The
            // same dash instance fills both dash positions. The last element copies the PDF link's
            // look, and PrepareView replaces its text with the type string.
            AddSecondLine(statusText);
            AddSecondLine(dash);
            AddSecondLine(pdfLink);
            AddSecondLine(dash);
            AddSecondLine(new Text(pdfLink));
        }

        protected override void PrepareView(CellContext context)
        {
            ActivityItemGrid grid = (ActivityItemGrid)context.Grid;
            int dataIndex = grid.Rows.IndexToDataSourceIndex(context.Position.Row);
            if (grid.DataSource.Count > dataIndex)
            {
                ActivityItem item = grid.DataSource[dataIndex] as ActivityItem;
                string status = string.Empty;
                // Reset for each row; GetStatus and FurtherFigureOutStatus may set it to true
                // through their out arguments.
                displayLinks = false;

                if (item.ItemTransferStatus == DashBoardItemStatus.None)
                {
                    // Items that are queued for upload or uploading show no status here, since
                    // their upload state has its own cell.
                    if (item.ConflictType == SyncConflictType.UploadQueued || item.ConflictType == SyncConflictType.Uploading)
                    {
                        status = string.Empty;
                    }
                    else
                    {
                        status = GetStatus(item);
                    }

                    // Without a status the name is centred vertically as a single line; with a
                    // status it moves to the top to make room for the second line.
                    if (string.IsNullOrEmpty(status))
                    {
                        context.Cell.View.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
                    }
                    else
                    {
                        context.Cell.View.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                    }
                }
                else
                {
                    context.Cell.View.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                    // A transfer in progress or finished takes its text from the transfer status.
                    // Statuses that give no text, such as DownloadCancelled, fall back to
                    // GetStatus.
                    status = FurtherFigureOutStatus(item);
                    if (string.IsNullOrEmpty(status))
                    {
                        status = GetStatus(item);
                    }
                }

                ((Text)SecondLine[(int)SecondLinePos.StatusPos]).Value = status;

                // Both flags start false for each row and are turned on only by the checks below.
                knownFile = false;
                knownFileType = false;
                // The grid keeps one click-area list per row. It is cleared here, and OnDrawArea
                // fills it again with the link rectangles while the row is drawn.
                clickAreas = grid.GetClickAreaForRow(context.Position.Row);
                if (clickAreas != null)
                {
                    clickAreas.Clear();
                }

                // The "PDF" link is offered only for known files that are not already PDFs.
                if (!item.IsUnknownFile && item.DocType != Document.DocumentType.PDF)
                {
                    knownFile = true;
                }

                string typeString = getTypeString(item);
                // The type link ("DOC", "XLS" or "PPT") is shown only to premium users and only
                // for the three Google document types.
                if (typeString != string.Empty && GoogleDocsMetadataManager.Instance.IsPremiumUser)
                {
                    knownFileType = true;
                    ((Text)SecondLine[(int)SecondLinePos.TypePos]).Value = typeString;
                }
            }
            base.PrepareView(context);
        }

        /// <summary>
        /// Yields the base elements, then filters the second line by position. The status is always
        /// yielded. The first dash and "PDF" are yielded only when knownFile and displayLinks are
        /// both true, and the second dash and type link only when knownFileType and displayLinks
        /// are both true.
        /// </summary>
        protected override IEnumerable<IVisualElement> GetElements()
        {
            foreach (IVisualElement element in GetBaseElements())
            {
                yield return element;
            }

            int position = 0;
            foreach (IVisualElement element in SecondLine)
            {
                switch ((SecondLinePos)position)
                {
                    case SecondLinePos.StatusPos:
                        yield return element;
                        break;
                    case SecondLinePos.Dash1Pos:
                    case SecondLinePos.PdfPos:
                        if (knownFile && displayLinks)
                        {
                            yield return element;
                        }
                        break;
                    case SecondLinePos.Dash2Pos:
                    case SecondLinePos.TypePos:
                        if (knownFileType && displayLinks)
                        {
                            yield return element;
                        }
                        break;
                }
                position++;
            }
        }

        /// <summary>
        /// Saves the drawn rectangle of the "PDF" link in slot 0 and of the type link in slot 1 of
        /// the row's click areas; all other elements are ignored.
        /// </summary>
        protected override void OnDrawArea(int index, System.Drawing.RectangleF drawArea)
        {
            if (index == (int)SecondLinePos.PdfPos)
            {
                clickAreas[0] = drawArea;
                return;
            }
            if (index == (int)SecondLinePos.TypePos)
            {
                clickAreas[1] = drawArea;
            }
        }

        private string GetStatus(ActivityItem item)
        {
            string status = string.Empty;
            // Google document types and PDFs go through getStatusType, which also sets
            // displayLinks. Only DocumentType.Other goes on to the checks below.
            if (item.DocType != Document.DocumentType.Other)
            {
                status = getStatusType(item, out displayLinks);
            }
            else if (item.IsDownloaded)
            {
                status = "Synced";
            }
            else if (File.Exists(item.FilePath))
            {
                status = "Synced";
            }
            else if (item.SupportedFileType == GDocFileType.Unsupported || item.DocType == Document.DocumentType.PDF)
            {
                if (item.IsDownloaded)
                {
                    status = "Synced";
                }
                else if (File.Exists(item.FilePath))
                {
                    status = "Synced";
                }
                else if (item.IsDeletedItem)
                {
                    status = "Trashed";
                }
                else
                {
                    status = string.Empty;
                }
            }
            else if (item.SupportedFileType == GDocFileType.GoogleDocument)
            {
                // Google-format items show "Conflicted" when they are action items, and otherwise
                // show "Available Online" with the links enabled.
                if (item.IsActionItem)
                {
                    status = "Conflicted";
                }
                else
                {
                    status = "Available Online";
                    displayLinks = true;
                }
            }
            else if (item.SupportedFileType == GDocFileType.Binary)
            {
                if (item.IsDeletedItem)
                {
                    status = "Trashed";
                }
                else if (item.IsDownloaded)
                {
                    status = "Synced";
                }
                else if (File.Exists(item.FilePath))
                {
                    status = "Synced";
                }
                else
                {
                    status = string.Empty;
                }
            }
            return status;
        }

        /// <summary>
        /// Always sets showLinks to false first. Document, Spreadsheet and Presentation get their
        /// Google type name with links turned on. A PDF gets "Synced" if it is downloaded or on
        /// disk, and an empty string otherwise. Any other type keeps "Unknown".
        /// </summary>
        private string getStatusType(ActivityItem item, out bool showLinks)
        {
            string status = "Unknown";
            showLinks = false;
            if (item.DocType != Document.DocumentType.Other)
            {
                switch (item.DocType)
                {
                    case Document.DocumentType.Document:
                        status = "Google Document";
                        showLinks = true;
                        break;
                    case Document.DocumentType.Spreadsheet:
                        status = "Google Spreadsheet";
                        showLinks = true;
                        break;
                    case Document.DocumentType.Presentation:
                        status = "Google Presentation";
                        showLinks = true;
                        break;
                    case Document.DocumentType.PDF:
                        if (item.IsDownloaded)
                        {
                            status = "Synced";
                        }
                        else if (File.Exists(item.FilePath))
                        {
                            status = "Synced";
                        }
                        else
                        {
                            status = string.Empty;
                        }
                        break;
                }
            }
            return status;
        }

        /// <summary>
        /// Turns the transfer status into status text. With PercentComplete 42, Downloading gives
        /// "Downloading... (42%)". Statuses not listed here, and DownloadCancelled, give an empty
        /// string, so PrepareView falls back to GetStatus.
        /// </summary>
        private string FurtherFigureOutStatus(ActivityItem item)
        {
            string status = string.Empty;
            switch (item.ItemTransferStatus)
            {
                case DashBoardItemStatus.AvailableOnline:
                    status = "Available Online";
                    break;
                case DashBoardItemStatus.DownloadError:
                    status = "Download Error";
                    break;
                case DashBoardItemStatus.Downloading:
                    status = string.Format("Downloading... ({0}%)", item.PercentComplete);
                    break;
                case DashBoardItemStatus.DownloadCancelled:
                    status = string.Empty;
                    break;
                case DashBoardItemStatus.QueuedForDownload:
                    status = "Queued for Download";
                    break;
                case DashBoardItemStatus.Downloaded:
                    // Downloaded plain files and PDFs show "Synced", while Google types show their
                    // type name and turn the links on.
                    if (item.DocType == Document.DocumentType.Other || item.DocType == Document.DocumentType.PDF)
                    {
                        status = "Synced";
                    }
                    else
                    {
                        status = getStatusType(item, out displayLinks);
                    }
                    break;
            }
            return status;
        }

        /// <summary>
        /// Returns an empty string for unknown files and for every type other than the three Google
        /// document types.
        /// </summary>
        private string getTypeString(ActivityItem item)
        {
            string typeString = string.Empty;
            if (!item.IsUnknownFile)
            {
                if (item.DocType == Document.DocumentType.Document)
                {
                    typeString = "DOC";
                }
                else if (item.DocType == Document.DocumentType.Spreadsheet)
                {
                    typeString = "XLS";
                }
                else if (item.DocType == Document.DocumentType.Presentation)
                {
                    typeString = "PPT";
                }
            }
            return typeString;
        }
    }

    /// <summary>
    /// Cell showing the upload state of an outbox item.
    /// </summary>
    internal class ActivityOutboxItemFolderCell : SourceGrid.Cells.Views.Cell
    {
        public ActivityOutboxItemFolderCell(System.Drawing.Font parentFont)
        {
            Border = RectangleBorder.NoBorder;
            BackColor = ActivityItemGenericCell.BackgroundColor;
            Font = parentFont;
        }

        /// <summary>
        /// Maps the upload state to a label; with PercentComplete 75, Uploading gives "Uploading...
        /// (75%)". Any other ConflictType sets the text to empty, which clears anything the base
        /// method prepared.
        /// </summary>
        protected override void PrepareVisualElementText(CellContext context)
        {
            DataGrid grid = (DataGrid)context.Grid;
            int dataIndex = grid.Rows.IndexToDataSourceIndex(context.Position.Row);
            ActivityItem item = grid.DataSource[dataIndex] as ActivityItem;
            base.PrepareVisualElementText(context);

            string status = string.Empty;
            switch (item.ConflictType)
            {
                case SyncConflictType.UploadQueued:
                    status = "Queued for Upload";
                    break;
                case SyncConflictType.UploadStarting:
                    status = "Upload Starting...";
                    break;
                case SyncConflictType.Uploading:
                    status = string.Format("Uploading... ({0}%)", item.PercentComplete);
                    break;
                case SyncConflictType.UploadCancelled:
                    status = "Upload Cancelled";
                    break;
                case SyncConflictType.UploadError:
                    status = "Upload Error";
                    break;
                case SyncConflictType.UploadSuccess:
                    status = "Upload Success";
                    break;
            }
            ElementText.Value = status;
        }
    }
}
