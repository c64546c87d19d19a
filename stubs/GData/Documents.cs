// Stands in for the document list part of the GData .NET client library
// (Google.GData.Documents and Google.Documents): document entries and what the sync code reads
// from them, the list queries and their addresses, the documents service (uploads, resumable
// sessions, metadata) and the request facade that pages through the folders and documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;
using Google.Documents;

namespace Google.GData.Documents
{
    public enum GDocFileType
    {
        Unsupported = 0,
        Binary = 1,
        GDOC = 2,
        GoogleDocument = GDOC,
        NATIVE = GDOC,
        RegularDocument = GDOC,
        Spreadsheet = GDOC,
    }

    public class LastModifiedBy : SimpleElement
    {
        public LastModifiedBy() : base(Ns.Gd + "lastModifiedBy") { }

        public string Name { get { return Attribute("name"); } }
    }

    /// <summary>
    /// A document or folder. Its id, kind, labels, links and owner come from the store; the
    /// local paths and folder level are the client's own extension elements.
    /// </summary>
    public class DocumentEntry : AtomEntry
    {
        private static readonly string[] kinds = { "document", "spreadsheet", "presentation", "pdf", "folder", "drawing", "form", "file" };
        private static readonly Document.DocumentType[] types =
        {
            Document.DocumentType.Document, Document.DocumentType.Spreadsheet, Document.DocumentType.Presentation, Document.DocumentType.PDF,
            Document.DocumentType.Folder, Document.DocumentType.Drawing, Document.DocumentType.Form, Document.DocumentType.Other,
        };

        public static readonly AtomCategory DOCUMENT_CATEGORY = KindCategory("document");

        public DocumentEntry() { }

        internal static AtomCategory KindCategory(string kind)
        {
            return new AtomCategory(Ns.KindScheme, Ns.Docs.NamespaceName + "#" + kind, kind);
        }

        internal string Kind
        {
            get
            {
                AtomCategory c = FindCategory(Ns.KindScheme);
                return c == null ? null : c.Label;
            }
        }

        internal void SetType(Document.DocumentType type)
        {
            Categories.RemoveAll(c => c.Scheme == Ns.KindScheme);
            int i = Array.IndexOf(types, type);
            if (i >= 0) Categories.Add(KindCategory(kinds[i]));
        }

        public Document.DocumentType Type
        {
            get
            {
                int i = Array.IndexOf(kinds, Kind);
                return i < 0 ? Document.DocumentType.Unknown : types[i];
            }
        }

        /// <summary>The text after the last "%3A" of the entry's id (or self link).</summary>
        public string DocID
        {
            get
            {
                string s = Id != null ? Id.Content : SelfUri != null ? SelfUri.Content : string.Empty;
                int i = s.LastIndexOf("%3A", StringComparison.Ordinal);
                return i < 0 ? s.Substring(s.LastIndexOf(':') + 1) : s.Substring(i + 3);
            }
        }

        public string ResourceId
        {
            get
            {
                SimpleElement e = Find(Ns.Gd + "resourceId");
                return e == null ? null : e.Value;
            }
        }

        public bool IsFolder { get { return Type == Document.DocumentType.Folder; } }

        public bool IsPDF { get { return Type == Document.DocumentType.PDF; } }

        public bool IsPresentation { get { return Type == Document.DocumentType.Presentation; } }

        public bool IsSpreadsheet { get { return Type == Document.DocumentType.Spreadsheet; } }

        public bool IsStarred { get { return FindLabel("starred") != null; } set { SetLabel("starred", value); } }

        public bool IsHidden { get { return FindLabel("hidden") != null; } set { SetLabel("hidden", value); } }

        /// <summary>The trashed label, or null when the entry is not in the trash.</summary>
        public AtomCategory IsTrashed { get { return FindLabel("trashed"); } }

        public bool ReadOnly
        {
            get
            {
                SimpleElement role = Find(Ns.Acl + "role");
                return role != null && role.Attribute("value") == "reader";
            }
        }

        public bool WritersCanInvite
        {
            get
            {
                SimpleElement e = Find(Ns.Docs + "writersCanInvite");
                return e != null && e.Attribute("value") == "true";
            }
        }

        public Document.DownloadType DownloadType
        {
            get
            {
                switch (Type)
                {
                    case Document.DocumentType.Document: return Document.DownloadType.WORD;
                    case Document.DocumentType.Spreadsheet: return Document.DownloadType.xls;
                    case Document.DocumentType.Presentation: return Document.DownloadType.ppt;
                    case Document.DocumentType.PDF: return Document.DownloadType.pdf;
                    default: return Document.DownloadType.NONE;
                }
            }
        }

        public GDocFileType SupportedFileType
        {
            get
            {
                switch (Type)
                {
                    case Document.DocumentType.Document:
                    case Document.DocumentType.Spreadsheet:
                    case Document.DocumentType.Presentation:
                    case Document.DocumentType.Drawing:
                    case Document.DocumentType.Form:
                        return GDocFileType.GDOC;
                    case Document.DocumentType.PDF:
                    case Document.DocumentType.Other:
                        return GDocFileType.Binary;
                    default:
                        return GDocFileType.Unsupported;
                }
            }
        }

        public string OwnerEmail { get { return AuthorEmail; } }

        public string OwnerName { get { return AuthorName; } }

        public LastModifiedBy LastModified { get { return Find<LastModifiedBy>(); } }

        public SimpleElement QuotaUsed { get { return Find(Ns.Gd + "quotaBytesUsed"); } }

        public AtomUri MediaUri { get { return LinkUri("edit-media"); } }

        public string RemotePath { get { return AlternateUri == null ? null : AlternateUri.Content; } }

        public List<AtomLink> ParentFolders { get { return Links.Where(l => l.Rel == Ns.ParentRel).ToList(); } }

        public List<string> ParentFolderIDs
        {
            get
            {
                return ParentFolders.Select(l => l.HRef.Content).Select(h => { int i = h.LastIndexOf("%3A", StringComparison.Ordinal); return i < 0 ? string.Empty : h.Substring(i + 3); })
                    .Where(id => id.Length > 0).ToList();
            }
        }

        public string LocalPath { get { return ValueOf(Find<FileLocalPath>()); } }

        public string ClosetPath { get { return ValueOf(Find<FileClosetPath>()); } }

        public string TrashPath { get { return ValueOf(Find<FileTrashPath>()); } }

        public int FolderLevel
        {
            get
            {
                int level;
                return int.TryParse(ValueOf(Find<Level>()), out level) ? level : 0;
            }
        }

        /// <summary>
        /// Only ResumableUploader.InitiateUpload reads this, for the media type and length headers;
        /// Service.Insert sends just Http.Xml(entry) and does not look at it, whereas the library
        /// sends the file along with the entry when a media source is set.
        /// </summary>
        public MediaFileSource MediaSource { get; set; }

        internal Uri AccessControlList
        {
            get
            {
                SimpleElement link = ExtensionElements.LastOrDefault(x => x.Name == Ns.Gd + "feedLink" && x.Attribute("rel") == Ns.AclRel);
                return link == null ? null : new Uri(link.Attribute("href"));
            }
        }

        private static string ValueOf(SimpleElement e) { return e == null ? null : e.Value; }
    }

    public class DocumentsFeed : AtomFeed
    {
        internal DocumentsFeed() { }
    }

    /// <summary>Addresses of the document list, its folders and its upload points.</summary>
    public class DocumentsListQuery : FeedQuery
    {
        private static string uploadHost = "docs.google.com";

        static DocumentsListQuery()
        {
            HttpProtocol = "https://";
            StoreHost.Register();
        }

        public DocumentsListQuery() : base(documentsBaseUri) { }

        public DocumentsListQuery(string queryUri) : base(queryUri) { }

        public static string HttpProtocol { get; set; }

        public static string documentsBaseUri { get { return HttpProtocol + "docs.google.com/feeds/default/private/full"; } }

        public static string folderContentBaseUri_Format { get { return documentsBaseUri + "/folder%3A{0}/contents"; } }

        public static string folderContentBaseUri_MoveToRootFormat { get { return documentsBaseUri + "/folder%3A{0}/contents/document%3A{1}"; } }

        public static string NormalUploadPost { get { return HttpProtocol + uploadHost + "/feeds/default/private/full"; } }

        public static string NormalUpdatePost { get { return HttpProtocol + uploadHost + "/feeds/default/media"; } }

        public static string ResumableUploadPost { get { return HttpProtocol + uploadHost + "/feeds/upload/create-session/default/private/full"; } }

        /// <summary>Uploads go to this host (the upload server's); requests to it reach the store.</summary>
        public static void UpdateUploadHostName(string hostName, string uploadServerUrl)
        {
            uploadHost = hostName;
            StoreHost.Add(hostName);
        }

        internal override AtomFeed CreateFeed() { return new DocumentsFeed(); }
    }

    public class DocumentsService : Service
    {
        private static readonly Hashtable allowedTypes = new Hashtable(MediaTypes.ByExtension);

        static DocumentsService() { StoreHost.Register(); }

        public DocumentsService(string applicationName) : base(ServiceNames.Documents, applicationName) { }

        /// <summary>Media types by upper-case extension without the dot.</summary>
        public static Hashtable GDocumentsAllowedTypes { get { return allowedTypes; } }

        public static List<string> GetAllowedDocuments() { return new List<string> { ".doc", ".docx", ".odt", ".rtf", ".txt", ".htm", ".html", ".sxw" }; }

        public static List<string> GetAllowedSpreadsheets() { return new List<string> { ".xls", ".xlsx", ".ods", ".csv", ".tsv", ".tab" }; }

        public static List<string> GetAllowedPresentations() { return new List<string> { ".ppt", ".pps" }; }

        internal override AtomFeed CreateFeed() { return new DocumentsFeed(); }

        public DocumentsFeed Query(DocumentsListQuery feedQuery)
        {
            return (DocumentsFeed)QueryFeed(feedQuery.Uri, new DocumentsFeed());
        }

        public AtomFeed Query(FeedQuery feedQuery)
        {
            return QueryFeed(feedQuery.Uri, feedQuery.CreateFeed());
        }

        /// <summary>The account's metadata entry (quota, formats, features, upload limits) as XML.</summary>
        public string QueryMetadata(Uri uri)
        {
            return Http.ReadString(Http.Send(CreateRequest("GET", uri, null), null));
        }

        /// <summary>Opens a resumable upload session for the entry and returns its address.</summary>
        public string GetResumableUploadUri(Uri uri, AtomEntry entry, string contentType, long contentLength)
        {
            HttpWebRequest r = CreateRequest("POST", uri, null);
            r.ContentType = "application/atom+xml";
            r.Headers["X-Upload-Content-Type"] = contentType;
            r.Headers["X-Upload-Content-Length"] = contentLength.ToString();
            using (HttpWebResponse response = Http.Send(r, Http.Xml(entry)))
                return response.Headers["Location"];
        }

        /// <summary>"first-last" of the bytes the session holds, or "" when it holds none.</summary>
        public string GetResumableUploadRange(Uri uri)
        {
            HttpWebRequest r = CreateRequest("PUT", uri, null);
            using (HttpWebResponse response = Http.Send(r, null))
            {
                string range = response.Headers["Range"];
                return string.IsNullOrEmpty(range) ? string.Empty : range.Substring(range.IndexOf('=') + 1);
            }
        }
    }
}

namespace Google.Documents
{
    using Google.GData.Documents;

    /// <summary>A document of the list, as the request facade hands it out.</summary>
    public class Document
    {
        public enum DocumentType
        {
            Unknown = 0,
            NONE = Unknown,
            UNKNOWN = Unknown,
            Document = 1,
            Spreadsheet = 2,
            SPREADSHEET = Spreadsheet,
            SpreadSheet = Spreadsheet,
            Presentation = 3,
            PRESENTATION = Presentation,
            PDF = 4,
            Pdf = PDF,
            Folder = 5,
            Other = 6,
            Drawing = 7,
            Form = 8,
            Word = 9,
            Excel = 10,
            PowerPoint = 11,
            Txt = 12,
        }

        public enum DownloadType
        {
            NONE = 0,
            pdf = 1,
            PDF = pdf,
            csv = 2,
            html = 3,
            ods = 4,
            openoffice = 5,
            ppt = 6,
            POWERPOINT = ppt,
            swf = 7,
            tsv = 8,
            xls = 9,
            EXCEL = xls,
            WORD = 10,
        }

        private DocumentEntry entry;

        public Document() { entry = new DocumentEntry(); }

        public AtomEntry AtomEntry { get { return entry; } set { entry = value as DocumentEntry; } }

        public DocumentEntry DocumentEntry { get { return entry; } }

        public string DocumentId { get { return entry.DocID; } }

        public List<string> ParentFolders { get { return entry.ParentFolders.Select(l => l.HRef.Content).ToList(); } }

        public ulong QuotaBytesUsed { get { return entry.QuotaUsed == null ? 0 : entry.QuotaUsed.UnsignedIntegerValue; } }

        public bool ReadOnly { get { return entry.ReadOnly; } }

        public string Title
        {
            get { return entry.Title == null ? null : entry.Title.Text; }
            set { entry.Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, value); }
        }

        public DocumentType Type { get { return entry.Type; } set { entry.SetType(value); } }

        public DateTime Updated { get { return entry.Updated; } }

        public Uri AccessControlList { get { return entry.AccessControlList; } }
    }

    /// <summary>Reads the document list for the account of the settings, page by page.</summary>
    public class DocumentsRequest
    {
        private readonly RequestSettings settings;
        private readonly DocumentsService service;

        public DocumentsRequest(RequestSettings settings)
        {
            this.settings = settings;
            service = settings.Apply(new DocumentsService(settings.Application));
        }

        public Service Service { get { return service; } }

        public Feed<Document> GetEverything() { return Get(DocumentsListQuery.documentsBaseUri); }

        public Feed<Document> GetFolders() { return Get(DocumentsListQuery.documentsBaseUri + "/-/folder"); }

        public Feed<Document> GetEverythingExceptFolders() { return Get(DocumentsListQuery.documentsBaseUri + "/-/-folder"); }

        public T Retrieve<T>(Uri uri) where T : Document, new()
        {
            AtomFeed feed = service.QueryFeed(uri, new DocumentsFeed());
            if (feed.Entries.Count == 0) return null;
            T document = new T();
            document.AtomEntry = feed.Entries[0];
            return document;
        }

        private Feed<Document> Get(string uri)
        {
            return new Feed<Document>(service, settings.Paged(uri), settings, e => new Document { AtomEntry = e });
        }
    }
}
