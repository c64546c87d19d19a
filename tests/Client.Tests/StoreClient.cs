using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Client.Tests
{
    /// <summary>
    /// Another client of the document store: signs in and puts or looks up documents over the
    /// store's HTTP feeds.
    /// </summary>
    public class StoreClient
    {
        private static readonly XNamespace A = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        private readonly string mUrl;
        private readonly string mAuth;

        public class Item
        {
            public string Id;
            public string Title;
            public bool Trashed, Starred, Hidden;
            public string Kind;
            public List<string> Parents;
        }

        public StoreClient(string url, string email, string password)
        {
            mUrl = url;
            string form = "accountType=HOSTED_OR_GOOGLE&service=documents&Email=" + Uri.EscapeDataString(email) + "&Passwd=" + Uri.EscapeDataString(password);
            string reply = Send("POST", "accounts/ClientLogin", "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(form), null, false);
            mAuth = reply.Split('\n').First(l => l.StartsWith("Auth=")).Substring(5).Trim();
        }

        /// <summary>
        /// A file kept as it is (not converted); returns its id.
        /// </summary>
        public string Put(string title, string content)
        {
            string reply = Send("POST", "feeds/default/private/full?convert=false", "text/plain", Encoding.UTF8.GetBytes(content), title, true);
            return Parse(XElement.Parse(reply)).Id;
        }

        /// <summary>
        /// A file of the given type in the folder given (or at the top), converted to the store's own kind when asked; returns its id.
        /// </summary>
        public string Put(string title, string content, string contentType, bool convert, string folderId)
        {
            string reply = Send("POST", Contents(folderId) + (convert ? string.Empty : "?convert=false"), contentType, Encoding.UTF8.GetBytes(content), title, true);
            return Parse(XElement.Parse(reply)).Id;
        }

        /// <summary>
        /// A folder in the folder given (or at the top); returns its id.
        /// </summary>
        public string Folder(string title, string folderId)
        {
            XElement entry = new XElement(A + "entry", new XElement(A + "category", new XAttribute("scheme", Gd.NamespaceName + "#kind"), new XAttribute("label", "folder")), new XElement(A + "title", title));
            return Parse(XElement.Parse(Send("POST", Contents(folderId), "application/atom+xml", Encoding.UTF8.GetBytes(entry.ToString()), null, true))).Id;
        }

        public void Rename(string id, string title)
        {
            Send("PUT", "feeds/default/private/full/file%3A" + id, "application/atom+xml", Encoding.UTF8.GetBytes(new XElement(A + "entry", new XElement(A + "title", title)).ToString()), null, true);
        }

        /// <summary>
        /// New content for the document (a new revision).
        /// </summary>
        public void Change(string id, string content)
        {
            Send("PUT", "feeds/default/media/file%3A" + id, "text/plain", Encoding.UTF8.GetBytes(content), null, true);
        }

        /// <summary>
        /// Moves the document to the trash.
        /// </summary>
        public void Delete(string id)
        {
            Send("DELETE", "feeds/default/private/full/file%3A" + id, null, null, null, true);
        }

        /// <summary>
        /// Makes the store refuse new uploads, or take them again.
        /// </summary>
        public void RefuseUploads(bool refuse)
        {
            Send(refuse ? "PUT" : "DELETE", "refuse-uploads", "text/plain", refuse ? new byte[0] : null, null, false);
        }

        private static string Contents(string folderId)
        {
            return folderId == null ? "feeds/default/private/full" : "feeds/default/private/full/folder%3A" + folderId + "/contents";
        }

        /// <summary>
        /// The documents not in the trash.
        /// </summary>
        public List<Item> List()
        {
            XElement feed = XElement.Parse(Send("GET", "feeds/default/private/full", null, null, null, true));
            return feed.Elements(A + "entry").Select(Parse).ToList();
        }

        public Item Get(string id)
        {
            return Parse(XElement.Parse(Send("GET", "feeds/default/private/full/file%3A" + id, null, null, null, true)));
        }

        /// <summary>
        /// The document's current content.
        /// </summary>
        public string Content(string id)
        {
            return Send("GET", "feeds/download/file?id=" + id, null, null, null, true);
        }

        /// <summary>
        /// The document's sharing list: e-mail and role of each person, the owner included.
        /// </summary>
        public Dictionary<string, string> Roles(string id)
        {
            XNamespace acl = "http://schemas.google.com/acl/2007";
            XElement feed = XElement.Parse(Send("GET", "feeds/default/private/full/file%3A" + id + "/acl", null, null, null, true));
            return feed.Elements(A + "entry").ToDictionary(e => (string)e.Element(acl + "scope").Attribute("value"), e => (string)e.Element(acl + "role").Attribute("value"));
        }

        public Item Find(string title)
        {
            return List().FirstOrDefault(i => i.Title == title);
        }

        private static Item Parse(XElement entry)
        {
            string resourceId = Uri.UnescapeDataString((string)entry.Element(Gd + "resourceId"));
            return new Item
            {
                Id = resourceId.Substring(resourceId.IndexOf(':') + 1),
                Title = (string)entry.Element(A + "title"),
                Trashed = entry.Elements(A + "category").Any(c => (string)c.Attribute("label") == "trashed"),
                Starred = entry.Elements(A + "category").Any(c => (string)c.Attribute("label") == "starred"),
                Hidden = entry.Elements(A + "category").Any(c => (string)c.Attribute("label") == "hidden"),
                Kind = entry.Elements(A + "category").Select(c => (string)c.Attribute("label")).FirstOrDefault(),
                Parents = entry.Elements(A + "link").Where(l => (string)l.Attribute("rel") == "http://schemas.google.com/docs/2007#parent").Select(l => (string)l.Attribute("title")).ToList(),
            };
        }

        private string Send(string method, string path, string contentType, byte[] body, string slug, bool signedIn)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(mUrl + path);
            request.Method = method;
            if (signedIn)
                request.Headers["Authorization"] = "GoogleLogin auth=" + mAuth;
            if (slug != null)
                request.Headers["Slug"] = Uri.EscapeDataString(slug);
            if (body != null)
            {
                request.ContentType = contentType;
                using (Stream s = request.GetRequestStream())
                    s.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
