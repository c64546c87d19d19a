/*
 * Fetches the signed-in user's Google Docs account metadata, an Atom entry, encrypts it into a
 * per-user cache file, and reads that file back into public fields for title, author, quotas,
 * import and export formats, features and per-kind upload limits. If the fetch fails it reuses the
 * cached file, and if there is none it writes a built-in default entry and parses that instead.
 * IsExcluded then combines those limits with extension lists taken from GoogleDocsServiceManager
 * to decide whether a file may be synced. All state lives in the shared Instance; LoadMetaData
 * must set the cache path before ParseXML can read anything, and ResetData clears both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Xml;
using System.IO;

using DrariFen.Utility;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// Holds the scheme, term and label attributes of the entry's category element as ParseXML
    /// finds them; Reset puts all three back to empty strings.
    /// </summary>
    public class Metadata_Category
    {
        public string Scheme { get; set; }
        public string Term { get; set; }
        public string Label { get; set; }

        public void Reset()
        {
            this.Scheme = this.Term = this.Label = String.Empty;
        }

        public Metadata_Category()
        {
        }
    }

    /// <summary>
    /// Holds the rel, type and href attributes of a link element; when the entry has several link
    /// elements ParseXML writes into this one object each time, so for every attribute the last
    /// link carrying it wins.
    /// </summary>
    public class Metadata_Link
    {
        public string Rel { get; set; }
        public string Type { get; set; }
        public string HRef { get; set; }

        public void Reset()
        {
            this.Rel = this.Type = this.HRef = String.Empty;
        }

        public Metadata_Link()
        {
        }
    }

    /// <summary>
    /// Keeps the parsed metadata of one account and the upload rules derived from it; the fields
    /// are public, are overwritten in place by ParseXML and are cleared by ResetData.
    /// </summary>
    public class GoogleDocsMetadataManager
    {
        /// <summary>
        /// Built when the class is first used; because the constructor asks
        /// GoogleDocsServiceManager.Instance for its extension lists, that manager must be able to
        /// answer at that moment.
        /// </summary>
        public static readonly GoogleDocsMetadataManager Instance = new GoogleDocsMetadataManager();

        /// <summary>
        /// Set only by LoadMetaData on its logged-in path: true once ParseXML returned without
        /// throwing. ParseXML logs and swallows errors raised while reading entries, so true means
        /// the parse returned, not that every field was filled.
        /// </summary>
        public bool  IsReady;
        public string Title = String.Empty;
        public string AuthorName = String.Empty;
        public string AuthorEmail = String.Empty;
        /// <summary>
        /// Keyed by the kind attribute of each maxUploadSize element with boxed long values;
        /// findSizeByCategory unboxes with a (long) cast, so storing any other numeric type here
        /// would throw InvalidCastException there.
        /// </summary>
        public Hashtable MaxUploadSize = new Hashtable(); // <type, size>
        /// <summary>
        /// ParseXML keys this by the target attribute and appends each source MIME type to a
        /// List&lt;string&gt;; with the default entry, "spreadsheet" collects five sources starting
        /// with application/vnd.ms-excel and text/csv, while "presentation" gets only
        /// application/vnd.ms-powerpoint.
        /// </summary>
        public Hashtable ImportFormat = new Hashtable(); // <sourceType, targetTypeList>
        /// <summary>
        /// Keyed by the source kind, each value a List&lt;string&gt; of target MIME types; the
        /// default entry gives "presentation" three targets: text/plain,
        /// application/vnd.ms-powerpoint and application/pdf.
        /// </summary>
        public Hashtable ExportFormat = new Hashtable(); // <sourceType, targetTypeList>
        /// <summary>
        /// Maps each featureName to its featureRate text, or to an empty string when the feature
        /// has no rate; in the default entry "translation" maps to "2.0" and "ocr" to "". The
        /// presence of "upload_any" is what makes IsPremiumUser true.
        /// </summary>
        public Hashtable Feature = new Hashtable(); // <featureName, featureRate>
        /// <summary>
        /// Read from the quota elements with Convert.ToInt64; ResetData sets all three back to 0.
        /// </summary>
        public long QuotaBytesTotal;
        public long QuotaBytesUsed;
        public long QuotaBytesUsedInTrash;
        public Metadata_Link Link = new Metadata_Link();
        public Metadata_Category Category = new Metadata_Category();
        public string DocID = String.Empty;
        /// <summary>
        /// Starts at the local current time; ParseXML overwrites it through DateTime.TryParse,
        /// which leaves DateTime.MinValue when the updated text can't be parsed.
        /// </summary>
        public DateTime LastUpdated = DateTime.Now;

        /// <summary>
        /// Recomputed only after a successful logged-in LoadMetaData; findSizeByCategory uses it to
        /// decide whether the "file" limit applies to non-PDF uploads that aren't Google Docs
        /// types.
        /// </summary>
        public bool IsPremiumUser;

        /// <summary>
        /// Joined with MetaDataUri by plain string concatenation to build the feed address passed
        /// to GetMetaData.
        /// </summary>
        private string MetaDataPrimaryServer = "https://docs.google.com";
        private string MetaDataUri = "/feeds/metadata/default";
        /// <summary>
        /// Empty until SetupMetadataXMLPath receives a non-empty email; while empty, LoadMetaData
        /// skips fetching, and ParseXML finds no file and leaves every field as it is.
        /// </summary>
        private string MetaDataXMLPath = String.Empty;

        /// <summary>
        /// Extensions with a leading dot, matched against the lowercased extension of the file;
        /// findSizeByCategory checks documents, then presentations, then spreadsheets, so an
        /// extension in more than one list gets the first list's limit.
        /// </summary>
        private List<string> allowedDocuments = new List<string>();
        private List<string> allowedPresentations = new List<string>();
        private List<string> allowedSpreadsheets = new List<string>();

        /// <summary>
        /// Passed to Encryptor both when the cache is written and when ParseXML decrypts it, so a
        /// cache file is readable only with the same key it was written with.
        /// </summary>
        private string xmlEncKey = "<metadata-encryption-key>";

        /// <summary>
        /// Takes the three extension lists from GoogleDocsServiceManager and adds .pptx and .odp to
        /// the presentation list when missing, so findSizeByCategory gives those files the
        /// presentation limit.
        /// </summary>
        public GoogleDocsMetadataManager()
        {
            allowedDocuments = GoogleDocsServiceManager.Instance.GetAllowedDocuments();
            allowedPresentations = GoogleDocsServiceManager.Instance.GetAllowedPresentations();
            // Need to add these types to the presentations list.
            //  - For some reason Google Docs returns neither in the Metadata API as supported types.
            if (!allowedPresentations.Contains(".pptx"))
            {
                allowedPresentations.Add(".pptx");
            }
            if (!allowedPresentations.Contains(".odp"))
            {
                allowedPresentations.Add(".odp");
            }
            allowedSpreadsheets = GoogleDocsServiceManager.Instance.GetAllowedSpreadsheets();
        }

        /// <summary>
        /// Returns every parsed field and the cache path to its starting value, so ParseXML reads
        /// nothing until LoadMetaData sets the path again; the extension lists built in the
        /// constructor are left as they are.
        /// </summary>
        public void ResetData()
        {
            this.Title = String.Empty;
            this.AuthorName = String.Empty;
            this.AuthorEmail = String.Empty;
            this.MaxUploadSize.Clear();
            this.ImportFormat.Clear();
            this.ExportFormat.Clear();
            this.Feature.Clear();
            
            this.QuotaBytesTotal = 0;
            this.QuotaBytesUsed = 0;
            this.QuotaBytesUsedInTrash = 0;
            this.Link.Reset();
            this.Category.Reset();
            this.DocID = String.Empty;
            this.LastUpdated = DateTime.Now;
            this.MetaDataXMLPath = String.Empty;

            this.IsPremiumUser = false;
        }

        // Create the Google Docs metadata file in the correct location, which corresponds to user email
        private void SetupMetadataXMLPath(string userEmail)
        {
            if (!String.IsNullOrEmpty(userEmail))
            {
                // The email is used verbatim as a folder name, giving
                // AppData\Gartelix\MiviTec\<email>\Data\MetaData.xml.
                String connectDir = System.IO.Path.Combine(DrariFen.Utility.SpecialPaths.GetAppDataFolder(), "Gartelix\\MiviTec");
                String userSpecificFolder = System.IO.Path.Combine(connectDir, userEmail);
                userSpecificFolder = System.IO.Path.Combine(userSpecificFolder, "Data");

                try
                {
                    if (!Directory.Exists(userSpecificFolder))
                    {
                        Directory.CreateDirectory(userSpecificFolder);
                    }
                }
                catch (Exception e)
                {
                    DBG.ERROR(e.ToString());
                }

                // Compose full path
                MetaDataXMLPath = System.IO.Path.Combine(userSpecificFolder, "MetaData.xml");
            }
        }

        /// <summary>
        /// Refreshes the cache and loads it into the fields. When logged in it fetches the feed,
        /// rewrites the cache and parses it, falling back to an existing cache or to a generated
        /// default entry, then derives premium status from the parsed features. When not logged in
        /// it only parses whatever cache exists for ConfigManager's primary email, leaving IsReady
        /// and IsPremiumUser untouched.
        /// </summary>
        public void LoadMetaData(string userEmail)
        {
            if (GoogleDocsServiceManager.Instance.LoggedIn)
            {
                string response = string.Empty;
                
                SetupMetadataXMLPath(userEmail);
                
                if (!String.IsNullOrEmpty(MetaDataXMLPath))
                {
                    // GetMetaData fills response through the ref argument; a false result sends
                    // control to the cached-file fallback below.
                    if (GoogleDocsServiceManager.Instance.GetMetaData(new Uri(MetaDataPrimaryServer + MetaDataUri), ref response))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            // With no resolver, loading the server's response won't fetch any
                            // external DTD or entity it names.
                            doc.XmlResolver = null;
                            doc.LoadXml(response);
                            // OuterXml of the root element omits the XML declaration, so only the
                            // entry element itself is encrypted and stored.
                            string xmlEntry = doc.DocumentElement.OuterXml;
                            String feedResponse = DrariFen.Utility.Encryptor.Encrypt(xmlEntry, true, xmlEncKey);
                            // Overwrites any earlier cache file. The layout written here, an XML
                            // declaration, a MetaData root and one CDATA section holding the
                            // ciphertext, is what ParseXML expects when it sees a MetaData root.
                            XmlTextWriter xr = new XmlTextWriter(MetaDataXMLPath, System.Text.Encoding.UTF8);
                            xr.Formatting = Formatting.Indented;
                            xr.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                            xr.WriteStartElement("MetaData");
                            xr.WriteCData(feedResponse);
                            // Closing also closes the open MetaData element and flushes the file,
                            // which must happen before ParseXML opens the same path.
                            xr.Close();

                            // now parse the file to fill in the entry fields
                            ParseXML();
                            IsReady = true;
                        }
                        catch (Exception e)
                        {
                            DBG.ERROR(e.ToString());
                            IsReady = false;
                        }
                    }
                    else
                    {
                        // unable to retrieve because of some network issue - use cached file
                        IsReady = false;
                    }

                    // Reached when the fetch failed or when writing or parsing the fresh response
                    // threw.
                    if (!IsReady)  // if we still have not loaded the user data, now parse from the local file, if it exists
                    {
                        // parse the document to fill in the entry fields

                        // parse the Metadata.xml if already exists
                        if (System.IO.File.Exists(MetaDataXMLPath))
                        {
                            try
                            {
                                ParseXML();
                                IsReady = true;
                            }
                            catch (Exception e)
                            {
                                DBG.ERROR(e.ToString());
                                IsReady = false;
                            }

                        }
                        else
                        {

                            // generate some dummy xml in memory
                            StringBuilder sb;
                            // With neither fresh data nor a cache, builds a default metadata entry
                            // in the same Atom form as the feed, taking the id, link, author name
                            // and email from ConfigManager; the email is URL-encoded only where it
                            // forms part of a URI.
                            sb = new StringBuilder();
                            sb.Append("<?xml version='1.0' encoding='UTF-8'?>\n");
                            sb.Append("<entry xmlns='http://www.w3.org/2005/Atom' " +
                                "xmlns:docs='http://schemas.google.com/docs/2007' " +
                                "xmlns:gd='http://schemas.google.com/g/2005' gd:etag='W/&quot;C0cDQHc-eSt7ImA9WxBbGUk.&quot;'>\n");
                            sb.Append(String.Format("<id>https://docs.google.com/feeds/metadata/{0}</id>\n", HttpUtility.UrlEncode(ConfigManager.Instance.PrimaryEmail)));
                            // Formats the current time in UTC as yyyy-MM-ddTHH:mm:ssZ, which
                            // ParseXML later reads back into LastUpdated.
                            sb.Append(string.Format("<updated>{0}</updated>\n", System.DateTime.Now.ToUniversalTime().ToString("yyyy'-'MM'-'ddTHH':'mm':'ss'Z'")));
                            sb.Append("<category scheme='http://schemas.google.com/g/2005#kind' term='http://schemas.google.com/docs/2007#metadata' label='metadata'/>\n");
                            sb.Append("<title>Document List User Metadata</title>\n");
                            sb.Append(String.Format("<link rel='self' type='application/atom+xml' href='https://docs.google.com/feeds/metadata/{0}'/>\n", HttpUtility.UrlEncode(ConfigManager.Instance.PrimaryEmail)));
                            sb.Append("<author>\n");
                            sb.Append(String.Format("<name>{0}</name>\n", ConfigManager.Instance.GDocsUserName));
                            sb.Append(String.Format("<email>{0}</email>\n", ConfigManager.Instance.PrimaryEmail));
                            sb.Append("</author>\n");
                            sb.Append("<gd:quotaBytesTotal>1073741824</gd:quotaBytesTotal>\n");
                            sb.Append("<gd:quotaBytesUsed>0</gd:quotaBytesUsed>\n");
                            sb.Append("<docs:quotaBytesUsedInTrash>0</docs:quotaBytesUsedInTrash>\n");

                            // Each importFormat becomes an ImportFormat entry keyed by its target,
                            // so these lines decide which MIME types count as importable into each
                            // document kind.
                            sb.Append("<docs:importFormat source='application/vnd.oasis.opendocument.text' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/vnd.sun.xml.writer' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/vnd.openxmlformats-officedocument.wordprocessingml.document' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/vnd.ms-powerpoint' target='presentation'/>\n");
                            sb.Append("<docs:importFormat source='image/jpeg' target='document'/>\n");
                            sb.Append("<docs:importFormat source='image/png' target='document'/>\n");
                            sb.Append("<docs:importFormat source='text/plain' target='document'/>\n");
                            sb.Append("<docs:importFormat source='image/bmp' target='document'/>\n");
                            sb.Append("<docs:importFormat source='image/gif' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/msword' target='document'/>\n");
                            sb.Append("<docs:importFormat source='text/html' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/rtf' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/pdf' target='document'/>\n");
                            sb.Append("<docs:importFormat source='application/vnd.ms-excel' target='spreadsheet'/>\n");
                            sb.Append("<docs:importFormat source='text/csv' target='spreadsheet'/>\n");
                            sb.Append("<docs:importFormat source='text/tab-separated-values' target='spreadsheet'/>\n");
                            sb.Append("<docs:importFormat source='application/vnd.openxmlformats-officedocument.spreadsheetml.sheet' target='spreadsheet'/>\n");
                            sb.Append("<docs:importFormat source='application/x-vnd.oasis.opendocument.spreadsheet' target='spreadsheet'/>\n");

                            sb.Append("<docs:exportFormat source='presentation' target='text/plain'/>\n");
                            sb.Append("<docs:exportFormat source='presentation' target='application/vnd.ms-powerpoint'/>\n");
                            sb.Append("<docs:exportFormat source='presentation' target='application/pdf'/>\n");
                            sb.Append("<docs:exportFormat source='spreadsheet' target='application/vnd.ms-excel'/>\n");
                            sb.Append("<docs:exportFormat source='spreadsheet' target='application/x-vnd.oasis.opendocument.spreadsheet'/>\n");
                            sb.Append("<docs:exportFormat source='spreadsheet' target='application/pdf'/>\n");
                            sb.Append("<docs:exportFormat source='document' target='application/vnd.oasis.opendocument.text'/>\n");
                            sb.Append("<docs:exportFormat source='document' target='text/plain'/>\n");
                            sb.Append("<docs:exportFormat source='document' target='text/rtf'/>\n");
                            sb.Append("<docs:exportFormat source='document' target='application/msword'/>\n");
                            sb.Append("<docs:exportFormat source='document' target='text/html'/>\n");
                            sb.Append("<docs:exportFormat source='document' target='application/pdf'/>\n");

                            // Because upload_any is listed here, a default entry parsed on the
                            // logged-in path sets IsPremiumUser to true, letting non-PDF files
                            // that aren't Google Docs types use the "file" limit.
                            sb.Append("<docs:feature>\n");
                            sb.Append("<docs:featureName>ocr</docs:featureName>\n");
                            sb.Append("</docs:feature>\n");
                            sb.Append("<docs:feature>\n");
                            sb.Append("<docs:featureName>translation</docs:featureName>\n");
                            sb.Append("<docs:featureRate>2.0</docs:featureRate>\n");
                            sb.Append("</docs:feature>\n");
                            sb.Append("<docs:feature>\n");
                            sb.Append("<docs:featureName>upload_any</docs:featureName>\n");
                            sb.Append("</docs:feature>\n");

                            // These five kinds are the keys findSizeByCategory looks up; with one
                            // missing, every file of that kind comes back as FILE_NOT_SUPPORTED.
                            sb.Append("<docs:maxUploadSize kind='document'>512000</docs:maxUploadSize>\n");
                            sb.Append("<docs:maxUploadSize kind='spreadsheet'>1048576</docs:maxUploadSize>\n");
                            sb.Append("<docs:maxUploadSize kind='presentation'>10485760</docs:maxUploadSize>\n");
                            sb.Append("<docs:maxUploadSize kind='pdf'>1073741824</docs:maxUploadSize>\n");
                            sb.Append("<docs:maxUploadSize kind='file'>1073741824</docs:maxUploadSize>\n");
                            sb.Append("</entry>\n");

                            // write cached data to disk
                            try
                            {
                                // Stores the default entry in the same encrypted layout as a
                                // fetched one, so later runs without network find a cache and
                                // parse it instead of building the default again.
                                XmlDocument doc = new XmlDocument();
                                doc.LoadXml(sb.ToString());
                                string xmlEntry = doc.DocumentElement.OuterXml;
                                String feedResponse = DrariFen.Utility.Encryptor.Encrypt(xmlEntry, true, xmlEncKey);
                                XmlTextWriter xr = new XmlTextWriter(MetaDataXMLPath, System.Text.Encoding.UTF8);
                                xr.Formatting = Formatting.Indented;
                                xr.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                                xr.WriteStartElement("MetaData");
                                xr.WriteCData(feedResponse);
                                xr.Close();

                                // now parse the file to fill in the entry fields
                                ParseXML();
                                IsReady = true;
                            }
                            catch (Exception e)
                            {
                                DBG.ERROR(e.ToString());
                                IsReady = false;
                            }


                        }
                    }
                }
                else
                {
                    // No usable email means no cache path, so nothing is fetched or parsed.
                    IsReady = false;
                }

                if (IsReady)
                {
                    // Premium exactly when a feature named upload_any was parsed; with any other
                    // feature set, including an empty one, IsPremiumUser becomes false.
                    if (Feature.Count > 0 && Feature.ContainsKey("upload_any"))
                        IsPremiumUser = true;
                    else
                        IsPremiumUser = false;
                }
            }
            else
            {
                // Logged out: parse the existing cache for the configured primary email; an
                // exception from loading that file is not caught in this branch and reaches the
                // caller.
                if (!String.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail))
                {
                    SetupMetadataXMLPath(ConfigManager.Instance.PrimaryEmail);
                    ParseXML();
                }
            }
        }

        /// <summary>
        /// A limit of 0 from findSizeByCategory means the type isn't supported; otherwise the file
        /// passes when its length is at most the limit. With the default document limit of 512000,
        /// a 512000-byte file whose extension is in the document list returns OK and a 512001-byte
        /// one FILE_TOO_LARGE.
        /// </summary>
        public FileTypeRuleStatus IsExcluded(FileInfo fInfo, bool isImportToGoogleDocs)
        {
            long nSize = findSizeByCategory(fInfo.Extension, isImportToGoogleDocs);
            if (nSize == 0)
            {
                return FileTypeRuleStatus.FILE_NOT_SUPPORTED;
            }
            // Google Docs allows size == limit
            else if (fInfo.Length <= nSize)
            {
                return FileTypeRuleStatus.OK;
            }
            return FileTypeRuleStatus.FILE_TOO_LARGE;
        }

        /// <summary>
        /// Picks the upload limit for an extension, returning 0 when none applies. For Google Docs
        /// imports the list holding the extension chooses the document, presentation or spreadsheet
        /// limit; otherwise .pdf uses the pdf limit and any other extension uses the file limit
        /// only for premium users. A missing MaxUploadSize key also yields 0, so limits exist only
        /// after metadata has been parsed.
        /// </summary>
        private long findSizeByCategory(string fileType, bool isImportToGoogleDocs)
        {
            long size = 0;
            if (fileType != null)
            {
                // need to lowercase the extension since it has been seen to be all combinations of uppercase and lowercase
                fileType = fileType.ToLower(); 
                // .tmp files get 0 in both modes, so IsExcluded reports them as not supported.
                if (fileType != ".tmp") 
                {
                    if (isImportToGoogleDocs)
                    {
                        if (allowedDocuments.IndexOf(fileType) != -1)
                        {
                            if (MaxUploadSize.ContainsKey("document") == true)
                            {
                                size = (long)MaxUploadSize["document"];
                            }
                        }
                        else if (allowedPresentations.IndexOf(fileType) != -1)
                        {
                            if(MaxUploadSize.ContainsKey("presentation") == true)
                            {
                                size = (long)MaxUploadSize["presentation"];
                            }
                        }
                        else if (allowedSpreadsheets.IndexOf(fileType) != -1)
                        {
                            if (MaxUploadSize.ContainsKey("spreadsheet") == true)
                            {
                                size = (long)MaxUploadSize["spreadsheet"];
                            }
                        }
                    }
                    else
                    {
                        // Non Google Docs file
                        if (fileType == ".pdf")
                        {
                            if (MaxUploadSize.ContainsKey("pdf") == true)
                            {
                                size = (long)MaxUploadSize["pdf"];
                            }
                        }
                        else
                        {
                            // Non Google Docs file other than PDFs
                            if (IsPremiumUser)
                            {
                                if (MaxUploadSize.ContainsKey("file") == true)
                                {
                                    size = (long)MaxUploadSize["file"];
                                }
                            }
                            else
                            {
                                // Free user - not allowed to sync non Google Docs file
                            }
                        }
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// A root named MetaData means the encrypted layout: the first CDATA is decrypted and read
        /// as the entry; any other root is read straight from the file as a plain entry. A
        /// forward-only pass then matches every element by local name, so prefixes such as docs:
        /// and gd: don't matter and nesting isn't checked. Hashtables are not cleared first, so
        /// parsing twice without ResetData appends the same formats to each list again.
        /// </summary>
        private void ParseXML()
        {
            if (System.IO.File.Exists(MetaDataXMLPath))
            {
                XmlTextReader decryptedReader = null;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // Errors loading the file itself fall outside the try below and reach the caller.
                doc.Load(MetaDataXMLPath);
                if (doc.DocumentElement.LocalName != "MetaData")
                {
                    decryptedReader = new XmlTextReader(MetaDataXMLPath);
                }
                else
                {
                    string metadataDecryptedXML = string.Empty;
                    try
                    {
                        String metadataXml = doc.DocumentElement.InnerXml;
                        // Reads the inner XML as a fragment; if its first node isn't CDATA, or
                        // decryption throws, metadataDecryptedXML stays empty and no fields are
                        // set.
                        XmlTextReader reader = new XmlTextReader(metadataXml, XmlNodeType.Element, null);
                        reader.XmlResolver = null;
                        if ((reader.Read()) && (reader.NodeType == XmlNodeType.CDATA))
                        {
                            metadataDecryptedXML = DrariFen.Utility.Encryptor.Decrypt(reader.Value, true, xmlEncKey);
                        }
                        reader.Close();
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR(e.ToString());
                    }

                    if (!String.IsNullOrEmpty(metadataDecryptedXML))
                    {
                        decryptedReader = new XmlTextReader(metadataDecryptedXML, System.Xml.XmlNodeType.Element, null);
                    }
                }

                if (decryptedReader != null)
                {
                    decryptedReader.XmlResolver = null;
                }

                try
                {
                    // The first Read lands on the opening node, the entry element in the decrypted
                    // case; the loop then visits only later nodes, so attributes of that root
                    // element are never read.
                    if ((decryptedReader != null) && (decryptedReader.Read()))
                    {
                        string currentNodeName = String.Empty;
                        decryptedReader.MoveToElement();

                        while (decryptedReader.Read())
                        {
                            XmlNodeType xmlNodeType = decryptedReader.NodeType;

                            // Read element
                            if (xmlNodeType == XmlNodeType.Element)
                            {
                                currentNodeName = decryptedReader.LocalName;
                                switch (currentNodeName)
                                {
                                    case "id":
                                        DocID = decryptedReader.ReadString();
                                        break;
                                    case "updated":
                                        DateTime.TryParse(decryptedReader.ReadString(), out this.LastUpdated);
                                        break;
                                    case "category":
                                        if (decryptedReader.HasAttributes)
                                        {
                                            // Attributes are matched by qualified Name, so only
                                            // unprefixed scheme, term and label are stored;
                                            // MoveToElement then returns the reader to the element
                                            // so the next Read continues from it.
                                            while (decryptedReader.MoveToNextAttribute())
                                            {
                                                switch (decryptedReader.Name)
                                                {
                                                    case "scheme":
                                                        Category.Scheme = decryptedReader.Value;
                                                        break;
                                                    case "term":
                                                        Category.Term = decryptedReader.Value;
                                                        break;
                                                    case "label":
                                                        Category.Label = decryptedReader.Value;
                                                        break;
                                                }
                                            }
                                            decryptedReader.MoveToElement();
                                        }
                                        break;
                                    case "link":
                                        if (decryptedReader.HasAttributes)
                                        {
                                            while (decryptedReader.MoveToNextAttribute())
                                            {
                                                switch (decryptedReader.Name)
                                                {
                                                    case "rel":
                                                        Link.Rel = decryptedReader.Value;
                                                        break;
                                                    case "type":
                                                        Link.Type = decryptedReader.Value;
                                                        break;
                                                    case "href":
                                                        Link.HRef = decryptedReader.Value;
                                                        break;
                                                }
                                            }
                                            decryptedReader.MoveToElement();
                                        }
                                        break;
                                    case "title":
                                        Title = decryptedReader.ReadString();
                                        break;
                                    case "author":
                                        // Nothing is read here; the name and email children are
                                        // picked up as ordinary elements by the following
                                        // iterations, so any name or email element in the entry
                                        // sets AuthorName or AuthorEmail.
                                        decryptedReader.MoveToElement();
                                        break;
                                    case "name":
                                        AuthorName = decryptedReader.ReadString();
                                        break;
                                    case "email":
                                        AuthorEmail = decryptedReader.ReadString();
                                        break;
                                    case "quotaBytesTotal":
                                        // Convert.ToInt64 throws FormatException on empty or
                                        // non-numeric text; the catch below then ends the whole
                                        // parse, keeping only fields set before that element.
                                        QuotaBytesTotal = System.Convert.ToInt64(decryptedReader.ReadString());
                                        break;
                                    case "quotaBytesUsed":
                                        QuotaBytesUsed = System.Convert.ToInt64(decryptedReader.ReadString());
                                        break;
                                    case "quotaBytesUsedInTrash":
                                        QuotaBytesUsedInTrash = System.Convert.ToInt64(decryptedReader.ReadString());
                                        break;
                                    case "importFormat":
                                        if (decryptedReader.HasAttributes)
                                        {
                                            String source = String.Empty;
                                            String target = String.Empty;
                                            while (decryptedReader.MoveToNextAttribute())
                                            {
                                                switch (decryptedReader.Name)
                                                {
                                                    case "source":
                                                        source = decryptedReader.Value;
                                                        break;
                                                    case "target":
                                                        target = decryptedReader.Value;
                                                        break;
                                                }
                                            }
                                            // An importFormat missing either attribute is skipped;
                                            // otherwise its source joins the list under its
                                            // target, so target "document" gathers every source
                                            // that converts to a document.
                                            if (!String.IsNullOrEmpty(source) && !String.IsNullOrEmpty(target))
                                            {
                                                if (ImportFormat.ContainsKey(target) == false)
                                                    ImportFormat[target] = new List<string>();

                                                ((List<string>)ImportFormat[target]).Add(source);
                                            }
                                            decryptedReader.MoveToElement();
                                        }
                                        break;
                                    case "exportFormat":
                                        if (decryptedReader.HasAttributes)
                                        {
                                            String source = String.Empty;
                                            String target = String.Empty;
                                            while (decryptedReader.MoveToNextAttribute())
                                            {
                                                switch (decryptedReader.Name)
                                                {
                                                    case "source":
                                                        source = decryptedReader.Value;
                                                        break;
                                                    case "target":
                                                        target = decryptedReader.Value;
                                                        break;
                                                }
                                            }
                                            // Grouped the other way round from imports: under the
                                            // source kind, collecting each target MIME type.
                                            if (!String.IsNullOrEmpty(source) && !String.IsNullOrEmpty(target))
                                            {
                                                if (ExportFormat.ContainsKey(source) == false)
                                                    ExportFormat[source] = new List<string>();

                                                ((List<string>)ExportFormat[source]).Add(target);
                                            }
                                            decryptedReader.MoveToElement();
                                        }
                                        break;
                                    case "feature":
                                        // Reads only this feature's children, so names and rates
                                        // of different features aren't mixed; a feature without
                                        // featureRate stores an empty string, and a repeated
                                        // featureName overwrites the earlier rate.
                                        XmlReader xRT = decryptedReader.ReadSubtree();
                                        string featureName = String.Empty;
                                        string featureRate = String.Empty;
                                        while (xRT.Read())
                                        {
                                            if (xRT.NodeType == XmlNodeType.Element)
                                            {
                                                string elem = xRT.LocalName;

                                                switch (elem)
                                                {
                                                    case "featureName":
                                                        featureName = xRT.ReadString();
                                                        break;
                                                    case "featureRate":
                                                        featureRate = xRT.ReadString();
                                                        break;
                                                }
                                            }
                                        }

                                        if (!String.IsNullOrEmpty(featureName))
                                        {
                                            Feature[featureName] = featureRate;
                                        }
                                        break;
                                    case "maxUploadSize":
                                        // Only the first attribute is inspected and it must be
                                        // named kind. The text is converted before kind is
                                        // checked, so a non-numeric value throws even when it
                                        // would be dropped, and a numeric value without kind is
                                        // discarded.
                                        String k = String.Empty;
                                        if (decryptedReader.HasAttributes)
                                        {
                                            if (decryptedReader.MoveToNextAttribute())
                                            {
                                                if (decryptedReader.Name == "kind")
                                                {
                                                    k = decryptedReader.Value;
                                                }
                                            }
                                        }

                                        long v = System.Convert.ToInt64(decryptedReader.ReadString());
                                        if (!String.IsNullOrEmpty(k))
                                        {
                                            // Stored as a boxed long, the type the casts in
                                            // findSizeByCategory expect.
                                            MaxUploadSize[k] = v;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Logs and stops reading; fields already set keep their new values and the
                    // rest keep their old ones.
                    DBG.ERROR(e.ToString());
                }
                finally
                {
                    if (decryptedReader != null)
                    {
                        decryptedReader.Close();
                    }
                }
            }
        }
    }
}
