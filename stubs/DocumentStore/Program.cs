// Stands in for the online document store and its sign-in service: a small HTTP server on
// 127.0.0.1 speaking the Atom feeds, ClientLogin and OAuth exchanges that the GData stand-in
// (stubs/GData) and the program's own web requests use.
// Settings (environment value first, then app.config): DOCSTORE_PORT / Port,
// DOCSTORE_DATA / DataFolder, DOCSTORE_ACCOUNTS / AccountsFile.
// PUT /refuse-uploads makes the store refuse new uploads (503) until DELETE /refuse-uploads: the
// store offline for uploads, as a test needs it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace DocumentStore
{
    public static class Program
    {
        static readonly XNamespace A = "http://www.w3.org/2005/Atom", Gd = "http://schemas.google.com/g/2005",
            Docs = "http://schemas.google.com/docs/2007", GAcl = "http://schemas.google.com/acl/2007", Os = "http://a9.com/-/spec/opensearch/1.1/";
        const string KindScheme = "http://schemas.google.com/g/2005#kind", LabelScheme = "http://schemas.google.com/g/2005/labels";
        /// <summary>
        /// Every account gets this fixed quota of 1 GiB (1L &lt;&lt; 30 bytes). Metadata reports it
        /// both as quotaBytesTotal and as every maxUploadSize, whatever the account, where the real
        /// service reports each account's own limits.
        /// </summary>
        const long QuotaBytes = 1L << 30;

        // Formats the store converts into its own kinds on import (source media type, kind).
        static readonly string[,] importFormats =
        {
            { "application/msword", "document" }, { "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "document" },
            { "application/vnd.oasis.opendocument.text", "document" }, { "application/vnd.sun.xml.writer", "document" },
            { "application/rtf", "document" }, { "text/plain", "document" }, { "text/html", "document" },
            { "application/vnd.ms-excel", "spreadsheet" }, { "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "spreadsheet" },
            { "application/x-vnd.oasis.opendocument.spreadsheet", "spreadsheet" }, { "text/csv", "spreadsheet" }, { "text/tab-separated-values", "spreadsheet" },
            { "application/vnd.ms-powerpoint", "presentation" }, { "application/vnd.openxmlformats-officedocument.presentationml.presentation", "presentation" },
        };

        static Store store;
        static string baseUrl;
        static bool refuseUploads;

        public static void Main(string[] args)
        {
            string port = Setting("DOCSTORE_PORT", "Port", "8089");
            string data = Setting("DOCSTORE_DATA", "DataFolder", "DocumentStoreData");
            string accounts = Setting("DOCSTORE_ACCOUNTS", "AccountsFile", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DocumentStore.accounts.txt"));
            store = new Store(data, accounts);
            baseUrl = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Console.WriteLine("Document store at {0}, data in {1}, {2} account(s)", baseUrl, store.DataFolder, store.Accounts.Count);
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        static string Setting(string env, string key, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(env);
            if (string.IsNullOrEmpty(v)) v = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        class Call
        {
            public HttpListenerContext Context;
            public string Method, User;
            public string[] Path;
            public NameValueCollection Query;
            public string Header(string name) { return Context.Request.Headers[name]; }
        }

        static void Handle(HttpListenerContext context)
        {
            string raw = context.Request.RawUrl;
            try
            {
                int q = raw.IndexOf('?');
                Call c = new Call
                {
                    Context = context,
                    Method = context.Request.HttpMethod,
                    Path = (q < 0 ? raw : raw.Substring(0, q)).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray(),
                    Query = ParseForm(q < 0 ? string.Empty : raw.Substring(q + 1)),
                };
                lock (store) Route(c);
            }
            catch (StoreException e)
            {
                XNamespace ns = Gd;
                Reply(context, e.Status, "application/vnd.google.gdata.error+xml", new XElement(ns + "errors", new XElement(ns + "error",
                    new XElement(ns + "domain", "GData"), new XElement(ns + "code", e.Code), new XElement(ns + "internalReason", e.Message))).ToString());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} {1}: {2}: {3}", context.Request.HttpMethod, raw, e.GetType().Name, e.Message);
                try { Reply(context, 500, "text/plain", "Internal error: " + e.Message); } catch (Exception) { }
            }
        }

        static bool Is(Call c, params string[] path)
        {
            return c.Path.Length >= path.Length && path.Select((p, i) => string.Equals(p, c.Path[i], StringComparison.OrdinalIgnoreCase)).All(b => b);
        }

        static string[] Rest(Call c, int from) { return c.Path.Skip(from).ToArray(); }

        static string IdOf(string segment) { return segment.Substring(segment.LastIndexOf(':') + 1); }

        static void Route(Call c)
        {
            if (c.Path.Length == 0) { Reply(c.Context, 200, "text/html", "<html><body>Document store</body></html>"); return; }
            if (Is(c, "accounts")) { Accounts(c); return; }
            // This switch belongs to the stub and is not part of the imitated API. PUT turns
            // refusal on and any other method, GET included, turns it off; while it is on, Create
            // and OpenSession answer 503.
            if (Is(c, "refuse-uploads")) { refuseUploads = c.Method == "PUT"; Reply(c.Context, 200, "text/plain", refuseUploads.ToString()); return; }
            // The alternate link of an entry leads here, without sign-in. It gives only a plain
            // HTML summary of the item, with no editor and no content, unlike the real web page.
            if (Is(c, "doc") && c.Path.Length == 2) { WebPage(c, store.Get(c.Path[1])); return; }
            c.User = Authenticate(c);
            if (c.User == null) { Reply(c.Context, 401, "text/html", "<HTML><HEAD><TITLE>Token invalid</TITLE></HEAD><BODY><H1>Token invalid</H1></BODY></HTML>"); return; }
            if (Is(c, "feeds", "metadata", "default")) { Metadata(c); return; }
            if (Is(c, "m8", "feeds", "contacts")) { Contacts(c); return; }
            if (Is(c, "m8", "feeds", "photos", "media", "default") && c.Path.Length == 6) { Photo(c, c.Path[5]); return; }
            if (Is(c, "feeds", "download")) { Download(c); return; }
            if (Is(c, "feeds", "upload", "create-session", "default", "private", "full")) { OpenSession(c, Rest(c, 6)); return; }
            if (Is(c, "feeds", "upload", "session") && c.Path.Length == 4) { SessionChunk(c, store.GetSession(c.User, c.Path[3])); return; }
            if (Is(c, "feeds", "default", "media") && c.Path.Length == 4 && c.Method == "PUT")
            {
                Resource r = store.Writable(c.User, IdOf(c.Path[3]));
                store.CheckEtag(r, c.Header("If-Match"));
                string file = Body(c);
                try { store.AddRevision(r, c.User, c.Context.Request.ContentType, file); } finally { File.Delete(file); }
                ReplyXml(c, 200, Entry(r, c.User));
                return;
            }
            if (Is(c, "feeds", "default", "private", "full")) { Documents(c, Rest(c, 4)); return; }
            Reply(c.Context, 404, "text/html", "<html><body>Error 404 (Not Found)</body></html>");
        }

        // ---- sign-in ----

        static string Authenticate(Call c)
        {
            string auth = c.Header("Authorization") ?? string.Empty;
            if (auth.StartsWith("GoogleLogin ", StringComparison.OrdinalIgnoreCase))
                return store.UserOf(store.FindToken("auth", auth.Substring(auth.IndexOf("auth=", StringComparison.Ordinal) + 5).Trim()));
            if (auth.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, string> p = OAuthParams(auth);
                Token t = store.FindToken("access", Get(p, "oauth_token"));
                string signature = Get(p, "oauth_signature") ?? string.Empty;
                // Only the part of oauth_signature after the first '&' is compared with the access
                // token's secret. No HMAC signature, consumer key, timestamp or nonce is checked,
                // unlike the real OAuth 1.0 service.
                if (t == null || Uri.UnescapeDataString(signature.Substring(signature.IndexOf('&') + 1)) != t.Secret) return null;
                return store.UserOf(t);
            }
            return null;
        }

        static Dictionary<string, string> OAuthParams(string header)
        {
            return Regex.Matches(header, "([A-Za-z_]+)=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));
        }

        static string Get(Dictionary<string, string> d, string key)
        {
            string v;
            return d.TryGetValue(key, out v) ? v : null;
        }

        static void Accounts(Call c)
        {
            string step = c.Path.Length > 1 ? c.Path[1] : string.Empty;
            Dictionary<string, string> oauth = OAuthParams(c.Header("Authorization") ?? string.Empty);
            if (step == "ClientLogin" && c.Method == "POST")
            {
                NameValueCollection form = ReadForm(c);
                string refusal = store.Refusal(form["Email"], form["Passwd"]);
                if (refusal != null) { Reply(c.Context, 403, "text/plain", "Error=" + refusal + "\n"); return; }
                string token = store.Issue("auth", store.Accounts[form["Email"]].Email).Value;
                Reply(c.Context, 200, "text/plain", "SID=" + token + "\nLSID=" + token + "\nAuth=" + token + "\n");
            }
            else if (step == "OAuthGetRequestToken")
            {
                Token t = store.Issue("request", null);
                // Any oauth_callback sent is ignored even though it is confirmed here.
                // OAuthApprove never redirects to it and shows the verifier on a page instead,
                // which the real service does only for an out-of-band callback.
                Reply(c.Context, 200, "text/plain", "oauth_token=" + t.Value + "&oauth_token_secret=" + t.Secret + "&oauth_callback_confirmed=true");
            }
            else if (step == "OAuthAuthorizeToken")
            {
                if (store.FindToken("request", c.Query["oauth_token"]) == null) { Reply(c.Context, 400, "text/plain", "Invalid token"); return; }
                c.Context.Response.RedirectLocation = baseUrl + "accounts/OAuthApprove?oauth_token=" + Uri.EscapeDataString(c.Query["oauth_token"]);
                Reply(c.Context, 302, "text/html", "<html><body>Sign in to grant access</body></html>");
            }
            else if (step == "OAuthApprove")
            {
                Token t = store.FindToken("request", c.Query["oauth_token"]);
                if (t == null) { Reply(c.Context, 400, "text/plain", "Invalid token"); return; }
                string note = string.Empty;
                if (c.Method == "POST")
                {
                    NameValueCollection form = ReadForm(c);
                    if (store.Refusal(form["Email"], form["Passwd"]) == null)
                    {
                        t.Email = store.Accounts[form["Email"]].Email;
                        t.Verifier = Store.NewId().Substring(0, 10);
                        store.SaveTokens();
                        Reply(c.Context, 200, "text/html", "<html><body><p>Access granted.</p><p>Verification code: <b id=\"verifier\">" + t.Verifier + "</b></p></body></html>");
                        return;
                    }
                    note = "<p>Incorrect email address or password.</p>";
                }
                Reply(c.Context, 200, "text/html", "<html><body>" + note + "<form method=\"post\">Email <input name=\"Email\"/> Password <input name=\"Passwd\" type=\"password\"/> <input type=\"submit\" value=\"Grant access\"/></form></body></html>");
            }
            else if (step == "OAuthGetAccessToken")
            {
                Token t = store.FindToken("request", Get(oauth, "oauth_token"));
                if (t == null || t.Verifier.Length == 0 || t.Verifier != Get(oauth, "oauth_verifier")) { Reply(c.Context, 400, "text/plain", "Invalid token or verifier"); return; }
                store.Remove(t);
                Token access = store.Issue("access", t.Email);
                Reply(c.Context, 200, "text/plain", "oauth_token=" + access.Value + "&oauth_token_secret=" + access.Secret);
            }
            else Reply(c.Context, 404, "text/html", "<html><body>Error 404 (Not Found)</body></html>");
        }

        // ---- documents and folders ----

        static void Documents(Call c, string[] rest)
        {
            if (rest.Length == 0 && c.Method == "GET") { ReplyFeed(c, List(c, r => true)); return; }
            if (rest.Length == 0 && c.Method == "POST") { Create(c, null); return; }
            if (rest.Length == 2 && rest[0] == "-") { ReplyFeed(c, List(c, r => (r.Kind == "folder") == (rest[1] == "folder"))); return; }
            if (rest.Length >= 2 && rest[1] == "contents")
            {
                string folder = IdOf(rest[0]);
                if (rest.Length == 2 && c.Method == "GET") { store.Visible(c.User, folder); ReplyFeed(c, List(c, r => r.Parents.Contains(folder))); return; }
                if (rest.Length == 2 && c.Method == "POST") { Create(c, folder); return; }
                if (rest.Length == 3 && c.Method == "DELETE")
                {
                    Resource r = store.Writable(c.User, IdOf(rest[2]));
                    r.Parents.Remove(folder);
                    store.Save(r);
                    Reply(c.Context, 200, "text/plain", string.Empty);
                    return;
                }
            }
            Resource item = store.Visible(c.User, IdOf(rest[0]));
            if (rest.Length == 1)
            {
                if (c.Method == "GET") { ReplyXml(c, 200, Entry(item, c.User)); return; }
                store.Writable(c.User, item.Id);
                store.CheckEtag(item, c.Header("If-Match"));
                if (c.Method == "DELETE") { store.Trash(item); Reply(c.Context, 200, "text/plain", string.Empty); return; }
                if (c.Method == "PUT")
                {
                    // Only what the entry carries changes: the title when sent, and the labels.
                    XElement x = ReadXml(c);
                    string title = (string)x.Element(A + "title");
                    if (!string.IsNullOrEmpty(title)) item.Title = title;
                    item.Starred = HasLabel(x, "starred");
                    item.Hidden = HasLabel(x, "hidden");
                    store.Save(item);
                    ReplyXml(c, 200, Entry(item, c.User));
                    return;
                }
            }
            if (rest.Length >= 2 && rest[1] == "acl") { Sharing(c, item, rest); return; }
            if (rest.Length == 2 && rest[1] == "revisions" && c.Method == "GET")
            {
                XElement feed = Feed(SelfUrl(item) + "/revisions", "Revisions", item.Revisions.Count);
                feed.Add(item.Revisions.Select(v => new XElement(A + "entry",
                    new XElement(A + "id", SelfUrl(item) + "/revisions/" + v.Number), Updated(v.Updated),
                    new XElement(A + "title", "Revision " + v.Number),
                    new XElement(A + "content", new XAttribute("type", v.ContentType), new XAttribute("src", ContentUrl(item) + "&revision=" + v.Number)),
                    Author(v.ModifiedBy))));
                ReplyXml(c, 200, feed);
                return;
            }
            Reply(c.Context, 404, "text/html", "<html><body>Error 404 (Not Found)</body></html>");
        }

        static bool HasLabel(XElement x, string label)
        {
            return x.Elements(A + "category").Any(k => (string)k.Attribute("scheme") == LabelScheme && (string)k.Attribute("label") == label);
        }

        static List<Resource> List(Call c, Func<Resource, bool> filter)
        {
            IEnumerable<Resource> all = store.Resources.Values.Where(r => !r.Trashed && filter(r) && store.Role(c.User, r) != null);
            string q = c.Query["q"];
            // Each space-separated word must match somewhere. Quotes and minus signs are taken as
            // parts of words, not as phrase or exclusion operators as in the real q parameter.
            if (!string.IsNullOrEmpty(q)) all = all.Where(r => q.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).All(w => Matches(r, w)));
            return all.OrderByDescending(r => r.Updated).ToList();
        }

        /// <summary>Full-text match: the word in the title or in the current content.</summary>
        static bool Matches(Resource r, string word)
        {
            if (r.Title.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            Revision head = r.Head;
            // Content search reads the head revision's stored bytes as text and skips content over
            // 20 MB (20 << 20 bytes). Zipped or binary office files therefore seldom match on
            // their words, unlike the real service, which indexes the text inside documents.
            if (head == null || head.Size > 20 << 20) return false;
            return File.ReadAllText(store.ContentPath(r, head.Number)).IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static void Create(Call c, string parent)
        {
            string type = c.Context.Request.ContentType ?? string.Empty;
            Resource r;
            if (type.StartsWith("application/atom+xml", StringComparison.OrdinalIgnoreCase))
            {
                XElement x = ReadXml(c);
                string id = (string)x.Element(A + "id");
                if (id != null)
                {
                    // An entry naming an existing item adds that item to the folder.
                    if (parent == null) throw new StoreException(400, "InvalidEntryException", "Name a folder to add the item to");
                    store.Writable(c.User, parent);
                    r = store.Writable(c.User, IdOf(Uri.UnescapeDataString(id)));
                    if (!r.Parents.Contains(parent)) r.Parents.Add(parent);
                    store.Save(r);
                    ReplyXml(c, 201, Entry(r, c.User));
                    return;
                }
                string kind = x.Elements(A + "category").Where(k => (string)k.Attribute("scheme") == KindScheme).Select(k => (string)k.Attribute("label")).FirstOrDefault();
                if (!new[] { "folder", "document", "spreadsheet", "presentation" }.Contains(kind)) throw new StoreException(400, "InvalidEntryException", "Unknown kind: " + kind);
                r = store.Create(c.User, kind, (string)x.Element(A + "title") ?? "Untitled", parent);
            }
            else
            {
                if (refuseUploads) throw new StoreException(503, "ServiceUnavailableException", "Uploads are refused for now");
                string title = Uri.UnescapeDataString(c.Header("Slug") ?? "Untitled");
                string file = Body(c);
                try
                {
                    // Conversion here only chooses the kind; the uploaded bytes are stored
                    // unchanged as the first revision. The real service turns an imported file
                    // into its own document format.
                    r = store.Create(c.User, KindFor(type, title, c.Query["convert"] != "false"), title, parent);
                    store.AddRevision(r, c.User, type, file);
                }
                finally { File.Delete(file); }
            }
            ReplyXml(c, 201, Entry(r, c.User));
        }

        /// <summary>Imported office and text formats become the store's own kinds; the rest stays a file.</summary>
        static string KindFor(string contentType, string title, bool convert)
        {
            string type = (contentType ?? string.Empty).Split(';')[0].Trim().ToLowerInvariant();
            if (convert)
                for (int i = 0; i < importFormats.GetLength(0); i++)
                    if (importFormats[i, 0] == type) return importFormats[i, 1];
            return type == "application/pdf" || title.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? "pdf" : "file";
        }

        static void Download(Call c)
        {
            string id = c.Query.AllKeys.Where(k => k != null && new[] { "id", "docid", "key" }.Contains(k.ToLowerInvariant())).Select(k => c.Query[k]).FirstOrDefault();
            Resource r = store.Visible(c.User, IdOf(id ?? string.Empty));
            int number;
            Revision rev = int.TryParse(c.Query["revision"], out number) ? r.Revisions.FirstOrDefault(v => v.Number == number) : r.Head;
            if (rev == null) throw new StoreException(404, "ResourceNotFoundException", "The item has no content");
            byte[] content = File.ReadAllBytes(store.ContentPath(r, rev.Number));
            string type = rev.ContentType;
            string format = (c.Query["exportFormat"] ?? c.Query["format"] ?? string.Empty).ToLowerInvariant();
            if (r.Kind == "document" || r.Kind == "spreadsheet" || r.Kind == "presentation") content = Export(content, format, ref type);
            c.Context.Response.AddHeader("Content-Disposition", "attachment;filename=\"" + r.Title + "\"");
            Reply(c.Context, 200, type, content);
        }

        /// <summary>
        /// A document of the store's own kinds (kept as the text it was made from) in the export
        /// format asked for: pdf, txt, html, csv or tsv. Other formats get the stored bytes.
        /// </summary>
        static byte[] Export(byte[] content, string format, ref string type)
        {
            string text = Encoding.UTF8.GetString(content);
            switch (format)
            {
                case "pdf": type = "application/pdf"; return Pdf(text);
                // txt and csv return the stored bytes unchanged. An item imported from a binary
                // office file therefore comes back in that binary form under a text type, where
                // the real service converts it.
                case "txt": type = "text/plain"; return content;
                case "csv": type = "text/csv"; return content;
                // Every comma becomes a tab, including commas inside quoted fields, where the real
                // export works from the sheet's cells.
                case "tsv": type = "text/tab-separated-values"; return Encoding.UTF8.GetBytes(text.Replace(',', '\t'));
                case "html": type = "text/html"; return Encoding.UTF8.GetBytes("<html><body><pre>" + SecurityElement(text) + "</pre></body></html>");
                // Any other format asked for, or none, returns the stored bytes with the
                // revision's own content type. The real service would convert to the format asked
                // for.
                default: return content;
            }
        }

        /// <summary>A one-page PDF showing the text's lines in Helvetica.</summary>
        static byte[] Pdf(string text)
        {
            // Each text line becomes one line of 11-point Helvetica, 14 points apart, starting at
            // 740 on a single 612 by 792 page. There is no wrapping and no second page, so long
            // lines run off the right edge and lines past about the 52nd run off the bottom.
            // Characters outside ISO-8859-1 turn into '?'. The real export lays out the document
            // instead.
            StringBuilder page = new StringBuilder("BT /F1 11 Tf 72 740 Td 14 TL");
            foreach (string line in text.Replace("\r", string.Empty).Split('\n'))
                page.Append(" (" + line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*");
            page.Append(" ET");
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + latin1.GetByteCount(page.ToString()) + " >>\nstream\n" + page + "\nendstream",
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return latin1.GetBytes(pdf.ToString());
        }

        // ---- resumable uploads ----

        static void OpenSession(Call c, string[] rest)
        {
            if (refuseUploads) throw new StoreException(503, "ServiceUnavailableException", "Uploads are refused for now");
            // rest: [folder:F/contents][/file:ID]
            string parent = rest.Length >= 2 && rest[1] == "contents" ? IdOf(rest[0]) : null;
            string target = rest.Length == 1 ? IdOf(rest[0]) : rest.Length == 3 ? IdOf(rest[2]) : null;
            if (target != null) store.CheckEtag(store.Writable(c.User, target), c.Header("If-Match"));
            else if (parent != null) store.Writable(c.User, parent);
            XElement x = ReadXml(c);
            long length;
            Session s = new Session
            {
                Id = Store.NewId(), Owner = c.User, ParentId = parent, TargetId = target,
                Title = (string)x.Element(A + "title") ?? "Untitled",
                ContentType = c.Header("X-Upload-Content-Type") ?? "application/octet-stream",
                Length = long.TryParse(c.Header("X-Upload-Content-Length"), out length) ? length : 0,
                Convert = c.Query["convert"] != "false",
            };
            store.Save(s);
            c.Context.Response.AddHeader("Location", baseUrl + "feeds/upload/session/" + s.Id);
            Reply(c.Context, 200, "text/plain", string.Empty);
        }

        /// <summary>
        /// "Content-Range: bytes */N" asks what the session holds; "bytes A-B/N" (or no range) sends
        /// bytes from A (or 0). The session completes into the document once it holds N bytes.
        /// </summary>
        static void SessionChunk(Call c, Session s)
        {
            string range = c.Header("Content-Range") ?? string.Empty;
            string part = store.PartPath(s);
            string body = Body(c);
            try
            {
                if (!range.Contains("*/"))
                {
                    Match m = Regex.Match(range, @"bytes\s+(\d+)-");
                    long start = m.Success ? long.Parse(m.Groups[1].Value) : 0;
                    using (FileStream f = new FileStream(part, FileMode.OpenOrCreate))
                    {
                        if (start > f.Length) throw new StoreException(400, "InvalidRange", "The range starts after the bytes received");
                        f.SetLength(start);
                        f.Position = start;
                        using (FileStream b = File.OpenRead(body)) b.CopyTo(f);
                    }
                }
            }
            finally { File.Delete(body); }
            long held = File.Exists(part) ? new FileInfo(part).Length : 0;
            if (held < s.Length || s.Length == 0 && range.Contains("*/"))
            {
                if (held > 0) c.Context.Response.AddHeader("Range", "bytes=0-" + (held - 1));
                Reply(c.Context, 308, "text/plain", string.Empty);
                return;
            }
            Resource r = s.TargetId != null ? store.Writable(c.User, s.TargetId) : store.Create(c.User, KindFor(s.ContentType, s.Title, s.Convert), s.Title, s.ParentId);
            store.AddRevision(r, c.User, s.ContentType, part);
            store.Drop(s);
            ReplyXml(c, s.TargetId != null ? 200 : 201, Entry(r, c.User));
        }

        // ---- sharing ----

        static void Sharing(Call c, Resource r, string[] rest)
        {
            string aclUrl = SelfUrl(r) + "/acl";
            if (rest.Length == 2 && c.Method == "GET")
            {
                List<Permission> all = new[] { new Permission { Email = r.Owner, Role = "owner" } }.Concat(r.Acl).ToList();
                XElement feed = Feed(aclUrl, "Document permissions", all.Count);
                feed.Add(all.Select(p => Rule(r, p)));
                ReplyXml(c, 200, feed);
                return;
            }
            string role = store.Role(c.User, r);
            if (role != "owner" && !(role == "writer" && r.WritersCanInvite)) throw new StoreException(403, "ServiceForbiddenException", "You may not change who can see this item");
            if (rest.Length == 2 && c.Method == "POST")
            {
                XElement x = ReadXml(c);
                // The scope's type attribute is ignored and its value is taken as an email
                // address. Domain-wide or anyone-with-the-link scopes, as the real service has
                // them, are not told apart from a user.
                Permission p = new Permission { Email = (string)x.Element(GAcl + "scope").Attribute("value"), Role = (string)x.Element(GAcl + "role").Attribute("value") };
                if (string.Equals(p.Email, r.Owner, StringComparison.OrdinalIgnoreCase) || r.Acl.Any(a => string.Equals(a.Email, p.Email, StringComparison.OrdinalIgnoreCase)))
                    throw new StoreException(409, "DuplicateEntryException", "The user already has access to the item");
                CheckRole(p.Role);
                r.Acl.Add(p);
                store.Save(r);
                ReplyXml(c, 201, Rule(r, p));
                return;
            }
            string email = rest.Length == 3 ? IdOf(rest[2]) : null;
            Permission existing = r.Acl.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
            if (existing == null) throw new StoreException(404, "ResourceNotFoundException", "No such permission: " + email);
            if (c.Method == "PUT")
            {
                existing.Role = (string)ReadXml(c).Element(GAcl + "role").Attribute("value");
                CheckRole(existing.Role);
                store.Save(r);
                ReplyXml(c, 200, Rule(r, existing));
            }
            else if (c.Method == "DELETE")
            {
                r.Acl.Remove(existing);
                store.Save(r);
                Reply(c.Context, 200, "text/plain", string.Empty);
            }
            else ReplyXml(c, 200, Rule(r, existing));
        }

        static void CheckRole(string role)
        {
            if (role != "reader" && role != "writer") throw new StoreException(400, "InvalidEntryException", "The role must be reader or writer");
        }

        static XElement Rule(Resource r, Permission p)
        {
            string url = SelfUrl(r) + "/acl/user%3A" + Uri.EscapeDataString(p.Email);
            return new XElement(A + "entry", new XAttribute(Gd + "etag", r.Etag), new XElement(A + "id", url),
                new XElement(A + "category", new XAttribute("scheme", KindScheme), new XAttribute("term", "http://schemas.google.com/acl/2007#accessRule")),
                new XElement(A + "title", "Document Permission - " + p.Email),
                new XElement(A + "link", new XAttribute("rel", "self"), new XAttribute("href", url)),
                new XElement(A + "link", new XAttribute("rel", "edit"), new XAttribute("href", url)),
                new XElement(GAcl + "role", new XAttribute("value", p.Role)),
                new XElement(GAcl + "scope", new XAttribute("type", "user"), new XAttribute("value", p.Email)));
        }

        // ---- account metadata and contacts ----

        static void Metadata(Call c)
        {
            List<Resource> owned = store.Resources.Values.Where(r => string.Equals(r.Owner, c.User, StringComparison.OrdinalIgnoreCase)).ToList();
            Func<bool, long> used = trashed => owned.Where(r => r.Trashed == trashed && r.Head != null).Sum(r => r.Head.Size);
            Account a = store.Accounts[c.User];
            XElement x = new XElement(A + "entry", Namespaces(),
                new XElement(A + "id", baseUrl + "feeds/metadata/" + Uri.EscapeDataString(a.Email)), Updated(DateTime.UtcNow),
                new XElement(A + "category", new XAttribute("scheme", KindScheme), new XAttribute("term", Docs.NamespaceName + "#metadata"), new XAttribute("label", "metadata")),
                new XElement(A + "title", a.Email), Author(a.Email),
                new XElement(Gd + "quotaBytesTotal", QuotaBytes), new XElement(Gd + "quotaBytesUsed", used(false)), new XElement(Docs + "quotaBytesUsedInTrash", used(true)));
            for (int i = 0; i < importFormats.GetLength(0); i++)
                x.Add(new XElement(Docs + "importFormat", new XAttribute("source", importFormats[i, 0]), new XAttribute("target", importFormats[i, 1])));
            // Only PDF is announced as an export target, though Export also answers txt, html, csv
            // and tsv, and the real service lists many more.
            foreach (string kind in new[] { "document", "spreadsheet", "presentation" })
                x.Add(new XElement(Docs + "exportFormat", new XAttribute("source", kind), new XAttribute("target", "application/pdf")));
            x.Add(new XElement(Docs + "feature", new XElement(Docs + "featureName", "upload_any")));
            foreach (string kind in new[] { "document", "spreadsheet", "presentation", "pdf", "file" })
                x.Add(new XElement(Docs + "maxUploadSize", new XAttribute("kind", kind), QuotaBytes));
            ReplyXml(c, 200, x);
        }

        /// <summary>The other accounts of the store, with their photos from the data folder's photos folder.</summary>
        static void Contacts(Call c)
        {
            List<Account> others = store.Accounts.Values.Where(a => a.State == "ok" && !string.Equals(a.Email, c.User, StringComparison.OrdinalIgnoreCase)).ToList();
            XElement feed = Feed(baseUrl + "m8/feeds/contacts/" + Uri.EscapeDataString(c.User) + "/full", "Contacts", others.Count);
            foreach (Account a in others)
            {
                string photo = PhotoPath(a.Email);
                feed.Add(new XElement(A + "entry", new XElement(A + "id", baseUrl + "m8/feeds/contacts/default/base/" + Uri.EscapeDataString(a.Email)),
                    new XElement(A + "category", new XAttribute("scheme", KindScheme), new XAttribute("term", "http://schemas.google.com/contact/2008#contact")),
                    new XElement(A + "title", a.Name),
                    File.Exists(photo) ? new XElement(A + "link", new XAttribute("rel", "http://schemas.google.com/contacts/2008/rel#photo"), new XAttribute("type", "image/*"),
                        new XAttribute("href", baseUrl + "m8/feeds/photos/media/default/" + Uri.EscapeDataString(a.Email)), new XAttribute(Gd + "etag", PhotoEtag(photo))) : null,
                    new XElement(Gd + "email", new XAttribute("address", a.Email), new XAttribute("primary", "true"))));
            }
            ReplyXml(c, 200, feed);
        }

        static string PhotoPath(string email) { return Path.Combine(store.Folder("photos"), Path.GetFileName(email) + ".png"); }

        static string PhotoEtag(string file) { return "\"" + File.GetLastWriteTimeUtc(file).Ticks + "\""; }

        static void Photo(Call c, string email)
        {
            string file = PhotoPath(email);
            if (!store.Accounts.ContainsKey(email) || !File.Exists(file)) throw new StoreException(404, "ResourceNotFoundException", "No photo");
            if (c.Header("If-None-Match") == PhotoEtag(file)) { Reply(c.Context, 304, "image/png", new byte[0]); return; }
            Reply(c.Context, 200, "image/png", File.ReadAllBytes(file));
        }

        static void WebPage(Call c, Resource r)
        {
            Reply(c.Context, 200, "text/html", "<html><head><title>" + SecurityElement(r.Title) + "</title></head><body><h1>" + SecurityElement(r.Title) + "</h1><p>" + r.Kind +
                ", owned by " + SecurityElement(r.Owner) + ", updated " + r.Updated.ToString("u") + (r.Trashed ? ", in the trash" : string.Empty) + "</p></body></html>");
        }

        static string SecurityElement(string s) { return System.Security.SecurityElement.Escape(s); }

        // ---- XML of entries and feeds ----

        static object[] Namespaces()
        {
            return new object[] { new XAttribute(XNamespace.Xmlns + "gd", Gd), new XAttribute(XNamespace.Xmlns + "docs", Docs),
                new XAttribute(XNamespace.Xmlns + "gAcl", GAcl), new XAttribute(XNamespace.Xmlns + "openSearch", Os) };
        }

        static string ResourceId(Resource r) { return r.Kind + "%3A" + r.Id; }

        static string SelfUrl(Resource r) { return baseUrl + "feeds/default/private/full/" + ResourceId(r); }

        static string ContentUrl(Resource r)
        {
            return baseUrl + (r.Kind == "document" || r.Kind == "spreadsheet" || r.Kind == "presentation" ? "feeds/download/documents/export/Export?id=" : "feeds/download/file?id=") + r.Id;
        }

        static XElement Updated(DateTime t) { return new XElement(A + "updated", XmlConvert.ToString(t, XmlDateTimeSerializationMode.Utc)); }

        static XElement Author(string email)
        {
            Account a;
            return new XElement(A + "author", new XElement(A + "name", store.Accounts.TryGetValue(email ?? string.Empty, out a) ? a.Name : email), new XElement(A + "email", email));
        }

        static XElement Link(string rel, string href, string title = null)
        {
            return new XElement(A + "link", new XAttribute("rel", rel), new XAttribute("href", href), title == null ? null : new XAttribute("title", title));
        }

        static XElement Entry(Resource r, string user)
        {
            string self = SelfUrl(r);
            XElement x = new XElement(A + "entry", Namespaces(), new XAttribute(Gd + "etag", r.Etag),
                new XElement(A + "id", baseUrl + "feeds/id/" + ResourceId(r)), Updated(r.Updated),
                new XElement(A + "category", new XAttribute("scheme", KindScheme), new XAttribute("term", Docs.NamespaceName + "#" + r.Kind), new XAttribute("label", r.Kind)));
            foreach (string label in new[] { r.Starred ? "starred" : null, r.Hidden ? "hidden" : null, r.Trashed ? "trashed" : null }.Where(l => l != null))
                x.Add(new XElement(A + "category", new XAttribute("scheme", LabelScheme), new XAttribute("term", LabelScheme + "#" + label), new XAttribute("label", label)));
            x.Add(new XElement(A + "title", r.Title));
            x.Add(r.Kind == "folder"
                ? new XElement(A + "content", new XAttribute("type", "application/atom+xml"), new XAttribute("src", self + "/contents"))
                : new XElement(A + "content", new XAttribute("type", r.Head == null ? "application/octet-stream" : r.Head.ContentType), new XAttribute("src", ContentUrl(r))));
            x.Add(Link("alternate", baseUrl + "doc/" + r.Id), Link("self", self), Link("edit", self));
            if (r.Kind != "folder") x.Add(Link("edit-media", baseUrl + "feeds/default/media/" + ResourceId(r)));
            foreach (string parent in r.Parents)
            {
                Resource p;
                if (store.Resources.TryGetValue(parent, out p) && store.Role(user, p) != null)
                    x.Add(Link("http://schemas.google.com/docs/2007#parent", SelfUrl(p), p.Title));
            }
            x.Add(Author(r.Owner),
                new XElement(Gd + "resourceId", ResourceId(r)),
                new XElement(Gd + "lastModifiedBy", new XAttribute("name", r.ModifiedBy ?? r.Owner), new XAttribute("email", r.ModifiedBy ?? r.Owner)),
                new XElement(Gd + "quotaBytesUsed", r.Head == null ? 0 : r.Head.Size),
                new XElement(Docs + "writersCanInvite", new XAttribute("value", r.WritersCanInvite ? "true" : "false")),
                new XElement(GAcl + "role", new XAttribute("value", store.Role(user, r))),
                new XElement(Gd + "feedLink", new XAttribute("rel", "http://schemas.google.com/acl/2007#accessControlList"), new XAttribute("href", self + "/acl")),
                new XElement(Gd + "feedLink", new XAttribute("rel", "http://schemas.google.com/docs/2007/revisions"), new XAttribute("href", self + "/revisions")));
            return x;
        }

        static XElement Feed(string id, string title, int total)
        {
            return new XElement(A + "feed", Namespaces(), new XElement(A + "id", id), Updated(DateTime.UtcNow), new XElement(A + "title", title),
                new XElement(Os + "totalResults", total));
        }

        /// <summary>A page of entries (start-index, max-results), with a next link when more follow.</summary>
        static void ReplyFeed(Call c, List<Resource> items)
        {
            int start, max;
            if (!int.TryParse(c.Query["start-index"], out start) || start < 1) start = 1;
            if (!int.TryParse(c.Query["max-results"], out max) || max < 1) max = int.MaxValue;
            string path = "/" + string.Join("/", c.Path.Select(Uri.EscapeDataString));
            XElement feed = Feed(baseUrl + path.Substring(1), "Available Documents", items.Count);
            feed.Add(new XElement(Os + "startIndex", start));
            if ((long)start - 1 + max < items.Count)
            {
                NameValueCollection next = new NameValueCollection(c.Query);
                next["start-index"] = (start + max).ToString();
                feed.Add(Link("next", baseUrl + path.Substring(1) + "?" + string.Join("&", next.AllKeys.Select(k => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(next[k])))));
            }
            feed.Add(items.Skip(start - 1).Take(max).Select(r => Entry(r, c.User)));
            ReplyXml(c, 200, feed);
        }

        // ---- HTTP plumbing ----

        static NameValueCollection ParseForm(string s)
        {
            NameValueCollection result = new NameValueCollection();
            foreach (string pair in s.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                Func<string, string> decode = v => Uri.UnescapeDataString(v.Replace('+', ' '));
                result[decode(kv[0])] = kv.Length > 1 ? decode(kv[1]) : string.Empty;
            }
            return result;
        }

        static NameValueCollection ReadForm(Call c)
        {
            using (StreamReader r = new StreamReader(c.Context.Request.InputStream, Encoding.UTF8)) return ParseForm(r.ReadToEnd());
        }

        static XElement ReadXml(Call c)
        {
            try { return XElement.Load(c.Context.Request.InputStream); }
            catch (XmlException e) { throw new StoreException(400, "ParseException", "The entry is not well-formed XML: " + e.Message); }
        }

        /// <summary>The request body, saved to a temporary file.</summary>
        static string Body(Call c)
        {
            string file = Path.Combine(store.Folder("sessions"), Store.NewId() + ".body");
            using (FileStream f = File.Create(file)) c.Context.Request.InputStream.CopyTo(f);
            return file;
        }

        static void ReplyXml(Call c, int status, XElement x)
        {
            string accept = c.Header("Accept-Encoding") ?? string.Empty;
            byte[] body = Encoding.UTF8.GetBytes(x.ToString(SaveOptions.DisableFormatting));
            if (accept.Contains("gzip"))
            {
                MemoryStream ms = new MemoryStream();
                using (GZipStream z = new GZipStream(ms, CompressionMode.Compress)) z.Write(body, 0, body.Length);
                body = ms.ToArray();
                c.Context.Response.AddHeader("Content-Encoding", "gzip");
            }
            Reply(c.Context, status, "application/atom+xml; charset=UTF-8", body);
        }

        static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            Reply(context, status, contentType + (contentType.Contains("charset") ? string.Empty : "; charset=UTF-8"), Encoding.UTF8.GetBytes(text));
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            if (status == 308) response.StatusDescription = "Resume Incomplete";
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
