/*
 * Polls the remote folder list and document list, compares each item with the entry recorded for
 * it on the previous poll, and builds a GoogleDocument record per item with flags for new,
 * renamed, modified, permission change and over-long paths. Folders come first: they are sorted,
 * laid out recursively by BuildFolders, then classified. Documents are then handled one at a time
 * in a callback raised by GoogleDocsFeedReader. Changed or new entries are written to per-item
 * .gartelix files and announced through the DoNotifyDocumentEntryReceived event. When the reader
 * is no longer busy, the whole folder and file lists are saved as two feed XML files while a
 * .locked marker file exists. The mExisting dictionaries carry state from one poll to the next,
 * while the mAllGoogle dictionaries are rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Google.Documents;
using System.IO;
using DrariFen.Utility;
using System.Xml;

namespace DrariFen.EvriMex.GoogleDocs
{
    public class GoogleDocsFeedPoll
    {
        #region Constants        
        /// <summary>
        /// File paths whose length is equal to or greater than this are flagged IsPathTooLong.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// Limit for folder paths; it is lower than MAX_PATH, and a folder path of 248 characters
        /// or more is flagged.
        /// </summary>
        private const int MAX_PATH_DIR = 248;
        #endregion

        #region Static Fields
        /// <summary>
        /// Shared instance; the constructor is still public, so other instances with their own
        /// separate state can exist.
        /// </summary>
        public static readonly GoogleDocsFeedPoll Instance = new GoogleDocsFeedPoll();
        #endregion

        #region Event
        /// <summary>
        /// Backing delegate for the event. It is raised directly from GetNewDocumentItems and
        /// NotifyDocumentEntry, each time after a null check.
        /// </summary>
        private EventHandler<Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>> DocumentEntryReceived;
        /// <summary>
        /// The add and remove accessors are Synchronized, so they lock on this instance; the
        /// raising code reads the field without that lock.
        /// </summary>
        public event EventHandler<Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>> DoNotifyDocumentEntryReceived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.DocumentEntryReceived += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.DocumentEntryReceived -= value;
            }
        }
        #endregion

        #region Private Collections
        /// <summary>
        /// Folder records from the latest poll, keyed by document ID. They are null until the first
        /// call to GetNewDocumentItems and are emptied at the start of each poll.
        /// </summary>
        private Dictionary<string, GoogleDocument> mAllGoogleFolders;
        /// <summary>
        /// File records from the latest poll, keyed by document ID. When an ID repeats within one
        /// poll, the first record added is the one kept.
        /// </summary>
        private Dictionary<string, GoogleDocument> mAllGoogleFiles;
        #endregion

        #region Local Data Read from existing GDocEntries
        /// <summary>
        /// File entries known before the current poll, keyed by document ID. Each document
        /// processed overwrites its key, so the next poll compares against this poll's entry. An
        /// empty dictionary makes every file count as new.
        /// </summary>
        public Dictionary<string, Google.GData.Documents.DocumentEntry> mExistingFileEntries = new Dictionary<string, Google.GData.Documents.DocumentEntry>();
        /// <summary>
        /// Folder entries from earlier polls; a matching key is what marks a folder as not new.
        /// </summary>
        public Dictionary<string, Google.GData.Documents.DocumentEntry> mExistingFolderEntries = new Dictionary<string, Google.GData.Documents.DocumentEntry>();
        /// <summary>
        /// Maps a folder ID to its lowercased path under the uploads folder, built from sanitized
        /// titles. It is cleared each poll, filled by BuildFolders, and read when the folder feed
        /// XML is written.
        /// </summary>
        public Dictionary<string, string> mAllFolderLocalMap = new Dictionary<string, string>();
        #endregion

        #region Constructors
        //default
        public GoogleDocsFeedPoll() { }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Clears the dictionaries in place rather than replacing them, so references handed out
        /// earlier by GetAllFolders or GetAllFiles are emptied too and then refilled by the new
        /// poll.
        /// </summary>
        private void InitializeCollections()
        {
            if (mAllGoogleFolders == null)
            {
                mAllGoogleFolders = new Dictionary<string, GoogleDocument>();
            }
            else
            {
               mAllGoogleFolders.Clear();
            }

            if (mAllGoogleFiles == null)
            {
                mAllGoogleFiles = new Dictionary<string, GoogleDocument>();
            }
            else
            {
                mAllGoogleFiles.Clear();
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. It is null if no poll has run yet.
        /// </summary>
        public Dictionary<string, GoogleDocument> GetAllFolders()
        {
            return mAllGoogleFolders;
        }

        public Dictionary<string, GoogleDocument> GetAllFiles()
        {
            return mAllGoogleFiles;
        }
        #endregion

        #region Polling of New Docs
        /// <summary>
        /// Sorts folders by how many parents they list, in ascending order, so root folders with
        /// zero parents come first. List.Sort is not stable, so folders with equal counts may come
        /// in any order.
        /// </summary>
        private static Comparison<Google.Documents.Document> ParentFolderCountComparison = delegate(Google.Documents.Document first, Google.Documents.Document second)
        {
            return first.ParentFolders.Count.CompareTo(second.ParentFolders.Count);
        };

        /// <summary>
        /// Creates an empty marker file when bLocked is true and deletes it when false; each step
        /// is skipped if the file is already in the wanted state. Errors are only logged, so the
        /// caller continues whether or not the marker changed.
        /// </summary>
        private void SetLocked(string lockedFilePath, bool bLocked)
        {
            try
            {
                if (bLocked)
                {
                    if (!File.Exists(lockedFilePath))
                    {
                        File.Create(lockedFilePath).Dispose();
                    }
                }
                else
                {
                    if (File.Exists(lockedFilePath))
                    {
                        File.Delete(lockedFilePath);
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// Returns 0 after a poll, 1 when the credentials needed for the configured auth type are
        /// empty, and 2 when retrieving folders or documents throws. Auth types other than the two
        /// checked skip the credential check. A 0 is returned even if creating directories or
        /// saving the XML failed, because those errors are only logged.
        /// </summary>
        public int GetNewDocumentItems(string instanceID, string downloadFolder)
        {
            if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.GartelixCloud)
            {
                if (string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) || string.IsNullOrEmpty(ConfigManager.Instance.Password))
                {
                    return 1;
                }
            }
            else if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OpenCloud)
            {
                if (string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail) || string.IsNullOrEmpty(ConfigManager.Instance.AccessToken) || string.IsNullOrEmpty(ConfigManager.Instance.AccessTokenSecret))
                {
                    return 1;
                }
            }

            // A new reader is made on every poll, so the document handler attached below never
            // builds up across calls.
            GoogleDocsFeedReader gdReader = new GoogleDocsFeedReader();

            // Must run before any folder or file record is added. It also means a failed poll
            // leaves the mAllGoogle dictionaries empty.
            InitializeCollections();

            #region Retrieve All Folders
            List<Google.Documents.Document> docs = null;
            #region Retrieve all Folders from Feed
            try
            {
                docs = gdReader.RetrieveAllFolders();
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
                docs = null;
                // Returning here leaves both feed XML files as they were on disk.
                return 2;
            }
            #endregion

            #region Build Folders Which Are Actually Static Folders
            // Each special path is a format template filled with the primary email, so every
            // account gets its own set of directories.
            string gartelixHomeDir = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_Data]"), ConfigManager.Instance.PrimaryEmail);

            string filesFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
            string foldersFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
            string uploadsFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
            // A failure to create any of these directories is logged and the poll goes on; later
            // writes into a missing directory will then fail on their own.
            try
            {
                if (!System.IO.Directory.Exists(gartelixHomeDir))
                    System.IO.Directory.CreateDirectory(gartelixHomeDir);

                if (!Directory.Exists(filesFolder))
                    Directory.CreateDirectory(filesFolder);

                if (!Directory.Exists(foldersFolder))
                    Directory.CreateDirectory(foldersFolder);

                if (!Directory.Exists(uploadsFolder))
                    Directory.CreateDirectory(uploadsFolder);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            #endregion

            #region Build Xml
            XmlDocument xmlFoldersDocument = new XmlDocument();
            XmlDeclaration declaration = xmlFoldersDocument.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            xmlFoldersDocument.AppendChild(declaration);

            XmlElement feedElement = xmlFoldersDocument.CreateElement("feed");
            xmlFoldersDocument.AppendChild(feedElement);

            // Folder ID mapped to its local path under foldersFolder; that path is built from
            // document IDs, not titles.
            Dictionary<string, string> allLocalFolders = new Dictionary<string, string>();
            Dictionary<string, Google.Documents.Document> allFolderDocuments = new Dictionary<string, Google.Documents.Document>();

            // Cleared here because BuildFolders only adds or overwrites keys, and folders deleted
            // remotely must not keep an old path.
            this.mAllFolderLocalMap.Clear();

            if (docs != null && docs.Count > 0)
            {
                DBG.INFO("Feed: " + docs.Count + " folders.");

                //IMPORTANT TO SORT so we can create the FilePath correctly
                docs.Sort(ParentFolderCountComparison);

                {
                    string outPath = String.Empty;
                    int level = 0;
                    // Starts at the root, with no parent and with foldersFolder and uploadsFolder
                    // as base paths. Example: root "A" (id a1) with child "B" (id b2) gives
                    // allLocalFolders[b2] = foldersFolder\a1\b2 and mAllFolderLocalMap[b2] =
                    // uploadsFolder\a\b. Folders whose chain of first parents does not reach a
                    // root in the list are not added, so the loop below never sees them.
                    BuildFolders(null, uploadsFolder, ref outPath, ref mAllFolderLocalMap, docs, foldersFolder, uploadsFolder, ref allLocalFolders, ref allFolderDocuments, mExistingFolderEntries, level);
                }

                string fullpath = string.Empty;
                // BuildFolders sets allLocalFolders and allFolderDocuments together for the same
                // ID, so the lookup on the next line finds each key.
                foreach (string id in allFolderDocuments.Keys)
                {
                    fullpath = allLocalFolders[id];

                    Google.Documents.Document doc = allFolderDocuments[id];

                    GoogleDocument gFolder = new GoogleDocument();
                    gFolder.IsFolder = true;
                    gFolder.DocID = id;
                    gFolder.FilePath = fullpath;
                    // Example: a folder path of 250 characters is 250 >= 248, so the folder is
                    // flagged.
                    if (fullpath.Length >= MAX_PATH_DIR)
                    {
                        gFolder.IsPathTooLong = true;
                    }

                    Google.GData.Documents.DocumentEntry localEntry = null;
                    // Only a folder already recorded gets IsNew cleared and its fields compared;
                    // for a folder not seen before, only the parent IDs and XML are filled in.
                    if (mExistingFolderEntries.Count > 0 && mExistingFolderEntries.ContainsKey(id))
                    {
                        gFolder.IsNew = false;

                        localEntry = mExistingFolderEntries[id];

                        #region Check if Folder Exists on Windows but not on Server
                        // A known folder whose local directory is gone is recreated here, so later
                        // file placement can rely on it existing.
                        var di = new DirectoryInfo(fullpath);
                        if (!di.Exists)
                            System.IO.Directory.CreateDirectory(fullpath);
                        #endregion

                        // The titles are compared case-insensitively, so a change only in letter
                        // case does not count as a rename.
                        if (localEntry.Title.Text.ToLower().CompareTo(doc.Title.ToLower()) != 0)
                        {
                            gFolder.IsRenamed = true;
                        }
                        if (doc.ReadOnly != localEntry.ReadOnly)
                        {
                            gFolder.IsReadOnly = doc.ReadOnly;
                            gFolder.IsPermissionChanged = true;
                        }
                        // Any ETag difference marks the folder modified; unlike files below,
                        // folders have no time window that turns this into a permission change.
                        if (doc.DocumentEntry.Etag != localEntry.Etag)
                        {
                            gFolder.IsModified = true;
                        }
                    }
                    // Each parent link is reduced to the text after its last "%3A"; a link without
                    // that marker adds an empty string.
                    if (doc.ParentFolders.Count > 0)
                    {
                        for (int j = 0; j < doc.ParentFolders.Count; j++)
                        {
                            string editUri = doc.ParentFolders[j];
                            string prntDocId = GetDocIdFromEditUri(editUri);
                            gFolder.ParentFolderIDs.Add(prntDocId);
                        }
                    }

                    // Folders get their uploads path from mAllFolderLocalMap as the localpath
                    // value of the XML node.
                    feedElement.AppendChild(CreateDocEntryXmlNode(xmlFoldersDocument, doc.DocumentEntry, mAllFolderLocalMap[doc.DocumentId]));

                    // The first record for an ID is kept and later duplicates in the same poll are
                    // ignored.
                    if (!mAllGoogleFolders.ContainsKey(id))
                    {
                        gFolder.FileObject = doc;
                        mAllGoogleFolders.Add(id, gFolder);
                    }

                    // A known folder is saved and announced as ItemChanged only when its ETag
                    // changed. A new folder is always saved and announced as ItemAdded, with the
                    // extra true argument.
                    if (localEntry != null)
                    {
                        if (localEntry.Etag.CompareTo(doc.DocumentEntry.Etag) != 0)
                        {
                            //Save the latest
                            CreateOrUpdateDocumentEntryXML(doc.DocumentEntry);
                            if (DocumentEntryReceived != null)
                                DocumentEntryReceived(this, new Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>(System.ComponentModel.ListChangedType.ItemChanged, doc.DocumentEntry));
                        }
                    }
                    else
                    {
                        //Save the latest
                        CreateOrUpdateDocumentEntryXML(doc.DocumentEntry);
                        if (DocumentEntryReceived != null)
                            DocumentEntryReceived(this, new Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>(System.ComponentModel.ListChangedType.ItemAdded, doc.DocumentEntry, true));
                    }

                    // Records the entry just seen, so the next poll compares against it.
                    mExistingFolderEntries[doc.DocumentEntry.DocID] = doc.DocumentEntry;
                }
            }
            #endregion

            XmlDocument xmlFilesDocument = new XmlDocument();
            XmlDeclaration filesDeclaration = xmlFilesDocument.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            xmlFilesDocument.AppendChild(filesDeclaration);

            XmlElement fileFeedElement = xmlFilesDocument.CreateElement("feed");

            xmlFilesDocument.AppendChild(fileFeedElement);
            #endregion

            //PROCESS FEEDS     
            try
            {
                string outFilePath = string.Empty;

                // Runs once for each document the reader reports. It is attached before
                // RetrieveAllDocuments so that no document is missed. The handler fills
                // fileFeedElement, mAllGoogleFiles and mExistingFileEntries.
                gdReader.DoNotifyDocumentReceived += delegate(Google.Documents.Document remoteDocument)
                {
                    // Invalid file name characters in the title are replaced with '_' before the
                    // title is used in any path or comparison below.
                    remoteDocument.Title = GetValidDocTitle(remoteDocument.Title);

                    #region Set CorrectDownloadType (mainly for Presentations)
                    Google.Documents.Document.DownloadType dlType = remoteDocument.DocumentEntry.DownloadType;
                    #endregion

                    GoogleDocument gFile = new GoogleDocument();
                    gFile.DocID = remoteDocument.DocumentId;

                    string parentPath = string.Empty;
                    parentPath = filesFolder;
                    // Each file gets its own folder named after its document ID, so two documents
                    // with the same title never clash. Example: id abc with title "Q1: plan" gives
                    // filesFolder\abc\Q1_ plan.
                    string docIdPath = Path.Combine(parentPath, remoteDocument.DocumentId);
                    outFilePath = Path.Combine(docIdPath, ConvertDocumentTitleToFilename(remoteDocument.Title, dlType));

                    gFile.FilePath = outFilePath;

                    //Tack the outFilePath onto the entry, for storage of the local path for files
                    Google.GData.Extensions.FileLocalPath localPath = new Google.GData.Extensions.FileLocalPath();
                    localPath.Value = outFilePath;
                    remoteDocument.AtomEntry.ExtensionElements.Add(localPath);
                    // Native GDOC items get a second path ending in a type suffix and ".pdf".
                    // Example: ...\abc\Report becomes ...\abc\Report_doc.pdf for a document; any
                    // other type gets no suffix and gives ...\abc\Report.pdf.
                    if (remoteDocument.DocumentEntry.SupportedFileType == Google.GData.Documents.GDocFileType.GDOC)
                    {
                        string fileExt = string.Empty;
                        if (remoteDocument.Type == Google.Documents.Document.DocumentType.Document) //DOC
                        {
                            fileExt = "_doc";
                        }
                        else if (remoteDocument.Type == Google.Documents.Document.DocumentType.Spreadsheet) //XLS
                        {
                            fileExt = "_xls";
                        }
                        else if (remoteDocument.Type == Google.Documents.Document.DocumentType.Presentation) //PPT
                        {
                            fileExt = "_ppt";
                        }

                        string closetPath = outFilePath + fileExt + ".pdf";

                        // The longer PDF path is checked on its own, since it can reach 260
                        // characters while outFilePath does not.
                        if (closetPath.Length >= MAX_PATH) // 260 - MAX_PATH
                        {
                            gFile.IsPathTooLong = true;
                        }

                        Google.GData.Extensions.FileClosetPath filePath = new Google.GData.Extensions.FileClosetPath();
                        filePath.Value = closetPath;
                        remoteDocument.AtomEntry.ExtensionElements.Add(filePath);
                    }

                    string editUri = string.Empty;
                    if (remoteDocument.ParentFolders.Count > 0)
                    {
                        for (int j = 0; j < remoteDocument.ParentFolders.Count; j++)
                        {
                            editUri = remoteDocument.ParentFolders[j];
                            string prntDocId = GetDocIdFromEditUri(editUri);
                            gFile.ParentFolderIDs.Add(prntDocId);
                        }
                    }
                    // Files pass an empty folder path because CreateDocEntryXmlNode uses that
                    // argument only for folders.
                    fileFeedElement.AppendChild(CreateDocEntryXmlNode(xmlFilesDocument, remoteDocument.DocumentEntry, string.Empty));
                    // Either this check or the PDF path check above can set the flag; neither one
                    // clears it.
                    if (outFilePath.Length >= MAX_PATH) // 260 - MAX_PATH
                    {
                        gFile.IsPathTooLong = true;
                    }

                    Google.GData.Documents.DocumentEntry localEntry = null; // I need this for a later use
                    if (mExistingFileEntries.Count > 0 && mExistingFileEntries.ContainsKey(remoteDocument.DocumentId))
                    {
                        gFile.IsNew = false;

                        localEntry = mExistingFileEntries[remoteDocument.DocumentId];
                        if (localEntry.Title.Text.ToLower().CompareTo(remoteDocument.Title.ToLower()) != 0)
                        {
                            gFile.IsRenamed = true;
                            // The previously stored local path is kept, so the old copy can still
                            // be found under its former name.
                            gFile.RenamedPath = localEntry.LocalPath;
                        }
                        if (remoteDocument.ReadOnly != localEntry.ReadOnly) // Compare true readonly vs old readonly flag
                        {
                            gFile.IsReadOnly = remoteDocument.ReadOnly;
                            gFile.IsPermissionChanged = true;
                        }
                        if (remoteDocument.DocumentEntry.Etag != localEntry.Etag)
                        {
                            // Duration makes the gap absolute, so the order of the two timestamps
                            // does not matter. Example: ETags differ and the Updated times are 1.5
                            // s apart, which sets IsPermissionChanged; 3 s apart sets IsModified.
                            if ((remoteDocument.DocumentEntry.Updated - localEntry.Updated).Duration() > TimeSpan.FromSeconds(2))
                            {
                                gFile.IsModified = true;
                            }
                            else
                            {
                                // A new ETag with the same time is a change of metadata, such as
                                // sharing: the document's sharing list is fetched again.
                                DBG.INFO("GetNewDocumentItems - ETag mismatch, within timespan: " + remoteDocument.Title);
                                gFile.IsPermissionChanged = true;
                            }
                        }
                    }

                    // Built for every document, new or known, whatever its flags.
                    gFile.Message = ConstructDownloadMessage(instanceID, remoteDocument);
                    if (!mAllGoogleFiles.ContainsKey(remoteDocument.DocumentId))
                    {
                        gFile.FileObject = remoteDocument;
                        mAllGoogleFiles.Add(remoteDocument.DocumentId, gFile);
                    }

                    // A known file is rewritten only when its ETag changed, but is announced as
                    // ItemChanged on every poll. A new file is always written and announced as
                    // ItemAdded.
                    if (localEntry != null)
                    {
                        if (localEntry.Etag.CompareTo(remoteDocument.DocumentEntry.Etag) != 0)
                        {
                            //Save the latest
                            CreateOrUpdateDocumentEntryXML(remoteDocument.DocumentEntry);
                        }

                        if (DocumentEntryReceived != null)
                            DocumentEntryReceived(this, new Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>(System.ComponentModel.ListChangedType.ItemChanged, remoteDocument.DocumentEntry));
                    }
                    else
                    {
                        //Save the latest - if it doesnt exist - limit the xml writes - one at a time
                        CreateOrUpdateDocumentEntryXML(remoteDocument.DocumentEntry);

                        if (DocumentEntryReceived != null)
                            DocumentEntryReceived(this, new Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>(System.ComponentModel.ListChangedType.ItemAdded, remoteDocument.DocumentEntry));
                    }

                    //we have to add it now, to cover NEW documents:
                    mExistingFileEntries[remoteDocument.DocumentId] = remoteDocument.DocumentEntry;
                };

                // Any exception thrown while starting the retrieval returns 2, and neither feed
                // XML is saved.
                gdReader.RetrieveAllDocuments(false);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
                return 2;
            }

            // The feed XML must not be saved while the reader is still busy. This loop blocks the
            // calling thread, checking once a second, with no timeout.
            while (gdReader.IsBusy)
            {
                System.Threading.Thread.Sleep(1000);
            }

            #region Writing Xml to Disk
            // The .locked marker sits in the same folder as the two feed files and exists only
            // while they are being saved.
            string deleteLockedFolder = String.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataGDrive]"), ConfigManager.Instance.PrimaryEmail);
            deleteLockedFolder = Path.Combine(deleteLockedFolder, ".locked");
            // The marker is removed below even when a save fails, because that exception is caught
            // and logged in between.
            this.SetLocked(deleteLockedFolder, true);
            Stopwatch stopWatch = Stopwatch.StartNew();
            try
            {
                string gDriveFolder = String.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataGDrive]"), ConfigManager.Instance.PrimaryEmail);

                string outfolderpath = Path.Combine(gDriveFolder, "GDocsFolderFeed.xml");
                // Both feed files are fully rebuilt and overwritten on every successful poll.
                xmlFoldersDocument.Save(outfolderpath);

                string outfilepath = Path.Combine(gDriveFolder, "GDocsFileFeed.xml");
                xmlFilesDocument.Save(outfilepath);
            }
            catch (System.Exception e)
            {
                DBG.ERROR("Error Writing Feed XML: " + e.ToString());
            }
            stopWatch.Stop();

            // Logs the save time in milliseconds and in seconds rounded to two decimals, the
            // seconds worked out from raw ticks.
            DBG.INFO($"Wring XML - Elapsed Time - Milliseconds {stopWatch.ElapsedMilliseconds} - Seconds {Math.Round((double)stopWatch.ElapsedTicks / Stopwatch.Frequency, 2)}");

            SetLocked(deleteLockedFolder, false);
            #endregion

            return 0;
        }

        /// <summary>
        /// Builds a detached &lt;entry&gt; element owned by xmlDocument; the caller appends it.
        /// Child order: gdocid, resourceid, name, displayname, doctype, owneremail, filepath,
        /// localpath, remotepath, update, filestatus, then an optional iconpath, any acl nodes,
        /// shared, and one or more parent nodes. Both GetNewDocumentItems and SaveDocumentEntry
        /// rely on this single layout.
        /// </summary>
        private XmlNode CreateDocEntryXmlNode(XmlDocument xmlDocument, Google.GData.Documents.DocumentEntry docEntry, string outFolderPath)
        {
            // Unlike the data paths, the icons path is used as is, with no email formatted into
            // it.
            string iconpath = SpecialPaths.GetSpecialPath("[DrariFen_Icons]");

            XmlNode node = xmlDocument.CreateNode(XmlNodeType.Element, "entry", "");

            XmlNode gdocid = xmlDocument.CreateNode(XmlNodeType.Element, "gdocid", "");
            gdocid.InnerText = docEntry.DocID;
            node.AppendChild(gdocid);

            XmlNode resourceid = xmlDocument.CreateNode(XmlNodeType.Element, "resourceid", "");
            resourceid.InnerText = docEntry.ResourceId;
            node.AppendChild(resourceid);

            XmlNode nameNode = xmlDocument.CreateNode(XmlNodeType.Element, "name", "");
            nameNode.InnerText = docEntry.Title.Text;
            node.AppendChild(nameNode);

            string displayname = docEntry.Title.Text;

            // Native document, spreadsheet and presentation items are shown with ".lnk" added.
            // Example: "Budget" becomes "Budget.lnk".
            if (docEntry.Type == Google.Documents.Document.DocumentType.Document || docEntry.Type == Google.Documents.Document.DocumentType.Spreadsheet || docEntry.Type == Google.Documents.Document.DocumentType.Presentation)
            {
                displayname = displayname + ".lnk";
            }

            XmlNode displayNode = xmlDocument.CreateNode(XmlNodeType.Element, "displayname", "");
            displayNode.InnerText = displayname;
            node.AppendChild(displayNode);

            XmlNode typeNode = xmlDocument.CreateNode(XmlNodeType.Element, "doctype", "");
            typeNode.InnerText = docEntry.Type.ToString();
            node.AppendChild(typeNode);

            XmlNode ownerNode = xmlDocument.CreateNode(XmlNodeType.Element, "owneremail", "");
            ownerNode.InnerText = docEntry.OwnerEmail;
            node.AppendChild(ownerNode);

            XmlNode filePathNode = xmlDocument.CreateNode(XmlNodeType.Element, "filepath", "");
            filePathNode.InnerText = docEntry.LocalPath;
            node.AppendChild(filePathNode);

            XmlNode localPathNode = xmlDocument.CreateNode(XmlNodeType.Element, "localpath", "");
            // Folders take the caller's uploads path here, while files repeat their own LocalPath,
            // the same value as the filepath node.
            if (docEntry.IsFolder)
            {
                localPathNode.InnerText = outFolderPath;
            }
            else
            {
                localPathNode.InnerText = docEntry.LocalPath;
            }
            node.AppendChild(localPathNode);

            XmlNode remotePathNode = xmlDocument.CreateNode(XmlNodeType.Element, "remotepath", "");
            remotePathNode.InnerText = docEntry.AlternateUri.Content;
            node.AppendChild(remotePathNode);

            XmlNode updateNode = xmlDocument.CreateNode(XmlNodeType.Element, "update", "");
            // Uses DateTime.ToString with the current culture, so the text format depends on the
            // machine's regional settings.
            updateNode.InnerText = docEntry.Updated.ToString();
            node.AppendChild(updateNode);

            XmlNode fileStatusNode = xmlDocument.CreateNode(XmlNodeType.Element, "filestatus", "");
            fileStatusNode.InnerText = string.Empty;
            node.AppendChild(fileStatusNode);

            #region Icon Path
            // Folders never get an iconpath node.
            if (!docEntry.IsFolder)
            {
                string iconpathValue = string.Empty;
                if (docEntry.Type == Google.Documents.Document.DocumentType.Document)
                {
                    iconpathValue = System.IO.Path.Combine(iconpath, "doc.ico");
                }
                else if (docEntry.Type == Google.Documents.Document.DocumentType.Presentation)
                {
                    iconpathValue = System.IO.Path.Combine(iconpath, "ppt.ico");
                }
                else if (docEntry.Type == Google.Documents.Document.DocumentType.Spreadsheet)
                {
                    iconpathValue = System.IO.Path.Combine(iconpath, "xls.ico");
                }
                else
                {
                    // For other files the icon name comes from the title's extension, lowercased,
                    // with legacy Office extensions moved to their newer forms. Example:
                    // "Notes.DOC" gives file.docx; a title with no extension adds no iconpath
                    // node.
                    string ext = System.IO.Path.GetExtension(docEntry.Title.Text);
                    if (!string.IsNullOrEmpty(ext))
                    {
                        ext = ext.ToLower().TrimStart('.');
                        if (ext == "doc") ext = "docx";
                        if (ext == "xls") ext = "xlsx";
                        if (ext == "ppt") ext = "pptx";
                        iconpathValue = System.IO.Path.Combine(iconpath, "file." + ext);
                    }
                }
                if (!string.IsNullOrEmpty(iconpathValue))
                {
                    XmlNode iconPathNode = xmlDocument.CreateNode(XmlNodeType.Element, "iconpath", "");
                    iconPathNode.InnerText = iconpathValue;
                    node.AppendChild(iconPathNode);
                }
            }
            #endregion

            #region Shared Status
            // "0" is not shared, "1" is shared by you, and "2" is shared with you; "2" wins over
            // "1".
            string sharedStatus = "0"; //default, not shared
            string aclFolderPath = string.Empty;
            if (docEntry.IsFolder)
            {
                aclFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders_Acl]"), ConfigManager.Instance.PrimaryEmail, docEntry.DocID);
            }
            else
            {
                aclFolderPath = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Acl]"), ConfigManager.Instance.PrimaryEmail, docEntry.DocID);
            }
            // The comparison ignores letter case. An empty owner email leaves the status at "0" at
            // this point.
            if (!string.IsNullOrEmpty(docEntry.OwnerEmail) && docEntry.OwnerEmail.ToLower() != ConfigManager.Instance.PrimaryEmail.ToLower())
            {
                sharedStatus = "2"; // shared with you
            }
            if (System.IO.Directory.Exists(aclFolderPath))
            {
                string[] aclFiles = System.IO.Directory.GetFiles(aclFolderPath, "*.memeoacl");
                // More than one ACL file is needed for "1". Example: one .memeoacl file keeps "0",
                // two give "1", unless the status is already "2".
                if (aclFiles != null && aclFiles.Length > 1 && sharedStatus != "2")
                {
                    sharedStatus = "1"; // shared by you
                }
                // Each ACL file name, without its extension, becomes its own acl node, whatever
                // the shared status.
                foreach (string aclFile in aclFiles)
                {
                    XmlNode aclNode = xmlDocument.CreateNode(XmlNodeType.Element, "acl", "");
                    aclNode.InnerText = System.IO.Path.GetFileNameWithoutExtension(aclFile);
                    node.AppendChild(aclNode);
                }
            }
            XmlNode sharedNode = xmlDocument.CreateNode(XmlNodeType.Element, "shared", "");
            sharedNode.InnerText = sharedStatus;
            node.AppendChild(sharedNode);
            #endregion

            #region Parent Folder Node
            // next to shared node
            if (docEntry.ParentFolderIDs.Count > 0)
            {
                foreach (string parentFolderID in docEntry.ParentFolderIDs)
                {
                    XmlNode parentNode = xmlDocument.CreateNode(XmlNodeType.Element, "parent", "");
                    parentNode.InnerText = parentFolderID;
                    node.AppendChild(parentNode);
                }
            }
            else
            {
                XmlNode parentNode = xmlDocument.CreateNode(XmlNodeType.Element, "parent", "");
                parentNode.InnerText = "rootNode";
                node.AppendChild(parentNode);
            }
            #endregion
            return node;
        }

        /// <summary>
        /// Passes an empty folder path, so a folder saved through this overload gets an empty
        /// localpath node.
        /// </summary>
        public void SaveDocumentEntry(Google.GData.Documents.DocumentEntry docEntry)
        {
            SaveDocumentEntry(docEntry, string.Empty);
        }

        /// <summary>
        /// Updates one entry inside the matching feed file. It picks the folder or file feed by
        /// entry type, replaces the entry with the same gdocid or appends a new one, then saves the
        /// whole file. Nothing happens if the feed file does not exist yet or has no /feed root.
        /// </summary>
        public void SaveDocumentEntry(Google.GData.Documents.DocumentEntry docEntry, string outFolderPath)
        {
            string gDriveFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataGDrive]"), ConfigManager.Instance.PrimaryEmail);
            if (docEntry.IsFolder)
            {
                gDriveFolder = Path.Combine(gDriveFolder, "GDocsFolderFeed.xml");
            }
            else
            {
                gDriveFolder = Path.Combine(gDriveFolder, "GDocsFileFeed.xml");
            }

            if (File.Exists(gDriveFolder))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(gDriveFolder);

                XmlNode newNode = CreateDocEntryXmlNode(xmlDocument, docEntry, outFolderPath);
                XmlNode feedElement = xmlDocument.SelectSingleNode("/feed");
                // The XPath matches on the gdocid child text, so only the first entry with that ID
                // is replaced.
                XmlNode existingNode = xmlDocument.SelectSingleNode("/feed/entry[gdocid='" + docEntry.DocID + "']");
                if (existingNode == null)
                {
                    if (feedElement != null)
                    {
                        feedElement.AppendChild(newNode);
                        xmlDocument.Save(gDriveFolder);
                    }
                }
                else
                {
                    if (feedElement != null)
                    {
                        feedElement.ReplaceChild(newNode, existingNode);
                        xmlDocument.Save(gDriveFolder);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a Changed message for downloading the item. If anything throws, for example when
        /// instanceID is not a valid Guid, the error is logged and the message is returned only
        /// partly filled.
        /// </summary>
        private EvriMex.MessageQueue.Message ConstructDownloadMessage(string instanceID, Google.Documents.Document docItem)
        {
            EvriMex.MessageQueue.Message message = new EvriMex.MessageQueue.Message();
            try
            {
                message.LocalPath = docItem.DocumentEntry.LocalPath;
                message.ClosetPath = docItem.DocumentEntry.ClosetPath;
                message.Provider = new Guid(instanceID);
                message.Rule = Guid.Empty;
                message.Path = docItem.AtomEntry.Content.Src.ToString();
                message.MessageID = Guid.NewGuid();
                message.Name = docItem.Title;
                message.Type = EvriMex.MessageQueue.Message.MessageTypes.Changed;
                message.LastUpdatedTime = docItem.Updated;
                message.MetaData = string.Empty;
                message.AdditionalInfo = string.Empty;
                // SelfUri is optional on the entry; without it, message.SelfUri is left unset.
                if (docItem.DocumentEntry.SelfUri != null)
                {
                    message.SelfUri = docItem.DocumentEntry.SelfUri.Content;
                }
                message.GDocID = docItem.DocumentId;
                message.Size = docItem.QuotaBytesUsed;
                message.DocType = docItem.Type;

                bool bIsManual = false;
                // Native document, presentation and spreadsheet types are always requested as PDF;
                // every other type keeps the entry's own download type.
                if (message.DocType == Google.Documents.Document.DocumentType.Document) // DOCUMENT
                {
                    bIsManual = true;
                }
                else if (message.DocType == Google.Documents.Document.DocumentType.Presentation) // PRESENTATION
                {
                    bIsManual = true;
                }
                else if (message.DocType == Google.Documents.Document.DocumentType.Spreadsheet) // SPREADSHEET
                {
                    bIsManual = true;
                }

                if (bIsManual)
                {
                    message.ManualDocType = Google.Documents.Document.DocumentType.PDF;
                    message.DownloadType = Google.Documents.Document.DownloadType.pdf;
                }
                else
                {
                    // Other marks a file fetched as it is (GoogleDocsProvider.DoDownloadFile).
                    message.ManualDocType = Google.Documents.Document.DocumentType.Other;
                    message.DownloadType = docItem.DocumentEntry.DownloadType;
                }
            }
            catch (System.Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            return message;
        }
        #endregion

        #region Gartelix XML Write Functions
        /// <summary>
        /// Writes the entry's metadata to &lt;DocID&gt;.gartelix in the folders or files directory.
        /// It writes to a temp file first, so a failed save does not leave a half-written .gartelix
        /// file. Errors are logged and not rethrown.
        /// </summary>
        public void CreateOrUpdateDocumentEntryXML(Google.GData.Documents.DocumentEntry entry)
        {
            try
            {
                string gartelixXmlFolder = string.Empty;
                string gartelixXmlPath = string.Empty;
                string gartelixXmlTempPath = string.Empty;

                // Set the correct folder path
                if (entry.IsFolder == true)
                {
                    gartelixXmlFolder = String.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFolders]"), ConfigManager.Instance.PrimaryEmail);
                }
                else
                {
                    gartelixXmlFolder = String.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles]"), ConfigManager.Instance.PrimaryEmail);
                }


                // Create the path with the docid as the .gartelix filename
                gartelixXmlPath = Path.Combine(gartelixXmlFolder, entry.DocID + ".gartelix");

                // GetTempFileName creates an empty file in the user's temp folder, which the
                // stream below opens and fills.
                gartelixXmlTempPath = Path.GetTempFileName();

                FileStream fs = new FileStream(gartelixXmlTempPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

                entry.SaveToXml(fs);
                fs.Close();

                // Rename it to the the correct gartelix filename here.
                if (File.Exists(gartelixXmlTempPath))
                {
                    // File.Move throws when the destination exists, so an existing .gartelix file
                    // is overwritten by copying instead.
                    if (File.Exists(gartelixXmlPath))
                    {
                        File.Copy(gartelixXmlTempPath, gartelixXmlPath, true);
                    }
                    else
                    {
                        File.Move(gartelixXmlTempPath, gartelixXmlPath);
                    }
                }

                // After a Move the temp file is gone; after a Copy it is still there and is
                // removed here.
                if (File.Exists(gartelixXmlTempPath))
                {
                    File.Delete(gartelixXmlTempPath);
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
        }
        #endregion

        #region Utility-ish
        /// <summary>
        /// Only replaces invalid file name characters with '_'; a null title throws.
        /// </summary>
        private string GetValidDocTitle(string docTitle)
        {
            return RemoveInvalidChars(docTitle);
        }

        //":resource_id/doc_id"
        //<link rel="http://schemas.google.com/acl/2007#parent" type="application/atom+xml" href="http://docs.google.com/feeds/folders/private/full/folder%3A73e2949b2b304070b17e58d8c4605d39">
        private string GetDocIdFromEditUri(string editUri)
        {
            // Returns the text after the last "%3A". Example: ".../folder%3Aabc123" gives
            // "abc123". It returns an empty string when the marker is missing, sits at index 0, or
            // ends the string.
            string docId = string.Empty;

            int startIndex = editUri.LastIndexOf("%3A"); // Gets the Resource Id starting at the Index
            if (startIndex > 0)
            {
                startIndex = startIndex + 3; // The string length is 3
                if (startIndex < editUri.Length) // Avoid going over the end of the string
                {
                    docId = editUri.Substring(startIndex);
                }
            }

            return docId;
        }

        /// <summary>
        /// Only invalid characters are replaced; the download type does not change the name, so no
        /// extension is added here.
        /// </summary>
        private string ConvertDocumentTitleToFilename(string documentTitle, Google.Documents.Document.DownloadType downloadtype)
        {
            string fileName = RemoveInvalidChars(documentTitle);

            return fileName;
        }
        #endregion

        #region Recursive Folder Processing
        /// <summary>
        /// Walks the folders depth first. Each call scans the whole list and takes folders that
        /// have no parents (top call) or whose first parent ID equals parentDir's ID. For each
        /// match it records an ID-based path under currentPath, a title-based lowercased uploads
        /// path, a FileLocalPath and a Level extension (root 0, child 1, and so on), then recurses
        /// into it. A folder with several parents is placed only under its first one.
        /// </summary>
        void BuildFolders(Google.Documents.Document parentDir, string uploadsFolder, ref string newPath, ref Dictionary<string, string> allFolderLocalMap, List<Google.Documents.Document> docs, string currentPath, string currentUploadsPath, ref Dictionary<string, string> _folderDict, ref Dictionary<string, Google.Documents.Document> _folderDocuments, Dictionary<string, Google.GData.Documents.DocumentEntry> localGdocFolderIDs, int level)
        {
            string prntDocId;

            foreach (Google.Documents.Document doc in docs)
            {
                if (doc.Type == Google.Documents.Document.DocumentType.Folder) // FOLDER
                {
                    // Runs on every scan of the list; this does no harm because '_' is itself a
                    // valid character, so sanitizing again changes nothing.
                    doc.Title = GetValidDocTitle(doc.Title);

                    if (parentDir == null)
                    {
                        if (doc.ParentFolders.Count == 0)
                        {
                            string folderPath = Path.Combine(currentPath, doc.DocumentId);
                            string newUploadsPath = Path.Combine(currentUploadsPath, doc.Title);
                            // The key may already exist from an earlier poll, since the map is
                            // only cleared in GetNewDocumentItems; either way the newest path is
                            // stored.
                            if (!allFolderLocalMap.ContainsKey(doc.DocumentId))
                            {
                                allFolderLocalMap.Add(doc.DocumentId, newUploadsPath.ToLower());
                            }
                            else
                            {
                                allFolderLocalMap[doc.DocumentId] = newUploadsPath.ToLower();
                            }
                            _folderDict[doc.DocumentId] = folderPath;
                            Google.GData.Extensions.FileLocalPath filePath = new Google.GData.Extensions.FileLocalPath();
                            filePath.Value = folderPath;
                            // The local folder path travels with the Atom entry as an extension
                            // element, alongside the depth stored in the next step.
                            doc.AtomEntry.ExtensionElements.Add(filePath);
                            Google.GData.Extensions.Level levelNum = new Google.GData.Extensions.Level();
                            levelNum.Value = level.ToString();
                            doc.AtomEntry.ExtensionElements.Add(levelNum);

                            _folderDocuments[doc.DocumentId] = doc;

                            BuildFolders(doc, uploadsFolder, ref newPath, ref allFolderLocalMap, docs, folderPath, newUploadsPath, ref _folderDict, ref _folderDocuments, localGdocFolderIDs, level + 1);
                        }
                    }
                    else
                    {
                        // Only the first parent link decides where a nested folder is placed.
                        int count = doc.ParentFolders.Count;
                        if (count > 0)
                        {
                            prntDocId = GetDocIdFromEditUri(doc.ParentFolders[0]);
                            if (prntDocId == parentDir.DocumentId)
                            {
                                // Same steps as the root case, with paths nested under the
                                // parent's folder and uploads paths.
                                string folderPath = Path.Combine(currentPath, doc.DocumentId);
                                string newUploadsPath = Path.Combine(currentUploadsPath, doc.Title);
                                if (!allFolderLocalMap.ContainsKey(doc.DocumentId))
                                {
                                    allFolderLocalMap.Add(doc.DocumentId, newUploadsPath.ToLower());
                                }
                                else
                                {
                                    allFolderLocalMap[doc.DocumentId] = newUploadsPath.ToLower();
                                }
                                _folderDict[doc.DocumentId] = folderPath;
                                Google.GData.Extensions.FileLocalPath filePath = new Google.GData.Extensions.FileLocalPath();
                                filePath.Value = folderPath;
                                doc.AtomEntry.ExtensionElements.Add(filePath);
                                Google.GData.Extensions.Level levelNum = new Google.GData.Extensions.Level();
                                levelNum.Value = level.ToString();
                                doc.AtomEntry.ExtensionElements.Add(levelNum);
                                _folderDocuments[doc.DocumentId] = doc;

                                BuildFolders(doc, uploadsFolder, ref newPath, ref allFolderLocalMap, docs, folderPath, newUploadsPath, ref _folderDict, ref _folderDocuments, localGdocFolderIDs, level + 1);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Utility Folder/Unicode Validation
        /// <summary>
        /// Swaps each character from Path.GetInvalidFileNameChars for '_'. Example: "a/b" becomes
        /// "a_b".
        /// </summary>
        private string RemoveInvalidChars(string s)
        {
            string ret = s;

            char[] chars = Path.GetInvalidFileNameChars();
            foreach (char c in chars)
            {
                ret = ret.Replace(c, '_');
            }
            return ret;
        }

        /// <summary>
        /// Lets other code raise the same event with any change type. It uses the two-argument
        /// event args, without the extra flag that new folders pass.
        /// </summary>
        public void NotifyDocumentEntry(System.ComponentModel.ListChangedType changedType, Google.GData.Documents.DocumentEntry docEntry)
        {
            if (DocumentEntryReceived != null)
                DocumentEntryReceived(this, new Utility.DictionaryChangedEventArgs<Google.GData.Documents.DocumentEntry>(changedType, docEntry));
        }
        #endregion

        #region Clean Up Resources
        /// <summary>
        /// After this, the next poll finds no earlier entries, so every folder and file is treated
        /// as new: each is written to disk again and announced as ItemAdded. mAllFolderLocalMap is
        /// left as it is.
        /// </summary>
        public void ResetExistingData()
        {
            if (mExistingFolderEntries.Count > 0)
                mExistingFolderEntries.Clear();
            if (mExistingFileEntries.Count > 0)
                mExistingFileEntries.Clear();
        }
        #endregion
    }
}
