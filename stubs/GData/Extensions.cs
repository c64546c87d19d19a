// Stands in for the extension elements of the GData .NET client library
// (Google.GData.Extensions): simple elements, the client's local-path bookkeeping elements that
// ride along in saved entries, last-modified-by and e-mail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Google.GData.AccessControl;
using Google.GData.Client;
using Google.GData.Documents;

namespace Google.GData.Extensions
{
    /// <summary>An extension element: a name, attributes and a text value.</summary>
    public class SimpleElement
    {
        private static readonly Dictionary<XName, Func<SimpleElement>> known = new Dictionary<XName, Func<SimpleElement>>
        {
            { Ns.Local + "localPath", () => new FileLocalPath() },
            { Ns.Local + "closetPath", () => new FileClosetPath() },
            { Ns.Local + "trashPath", () => new FileTrashPath() },
            { Ns.Local + "revisionPath", () => new FileRevisionPath() },
            { Ns.Local + "level", () => new Level() },
            { Ns.Gd + "lastModifiedBy", () => new LastModifiedBy() },
            { Ns.Acl + "role", () => new AclRole() },
            { Ns.Acl + "scope", () => new AclScope() },
        };

        internal readonly XName Name;
        internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        private string text;

        internal SimpleElement(XName name) { Name = name; }

        public virtual string Value { get { return text; } set { text = value; } }

        public ulong UnsignedIntegerValue
        {
            get { ulong v; return ulong.TryParse(text, out v) ? v : 0; }
        }

        internal string Attribute(string name)
        {
            string v;
            return Attributes.TryGetValue(name, out v) ? v : null;
        }

        internal XElement ToXml()
        {
            return new XElement(Name, Attributes.Select(a => new XAttribute(a.Key, a.Value)), text);
        }

        internal static SimpleElement FromXml(XElement x)
        {
            Func<SimpleElement> create;
            SimpleElement e = known.TryGetValue(x.Name, out create) ? create() : new SimpleElement(x.Name);
            foreach (XAttribute a in x.Attributes().Where(a => !a.IsNamespaceDeclaration)) e.Attributes[a.Name.LocalName] = a.Value;
            e.text = x.IsEmpty ? null : x.Value;
            return e;
        }
    }

    public class FileLocalPath : SimpleElement
    {
        public FileLocalPath() : base(Ns.Local + "localPath") { }
    }

    public class FileClosetPath : SimpleElement
    {
        public FileClosetPath() : base(Ns.Local + "closetPath") { }
    }

    public class FileTrashPath : SimpleElement
    {
        public FileTrashPath() : base(Ns.Local + "trashPath") { }
    }

    public class FileRevisionPath : SimpleElement
    {
        public FileRevisionPath() : base(Ns.Local + "revisionPath") { }
    }

    public class Level : SimpleElement
    {
        public Level() : base(Ns.Local + "level") { }
    }

    public class EMail
    {
        internal EMail(string address) { Address = address; }

        /// <summary>
        /// Only a read-only address here; the library's e-mail element also carries the primary
        /// flag and relation and lets the address be set.
        /// </summary>
        public string Address { get; private set; }
    }
}

namespace Google.GData.Extensions.MediaRss
{
    /// <summary>Media types the library knows by file extension (upper case, no dot).</summary>
    internal static class MediaTypes
    {
        internal static readonly Dictionary<string, string> ByExtension = new Dictionary<string, string>
        {
            { "DOC", "application/msword" }, { "DOCX", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "ODT", "application/vnd.oasis.opendocument.text" }, { "RTF", "application/rtf" }, { "TXT", "text/plain" },
            { "HTM", "text/html" }, { "HTML", "text/html" }, { "SXW", "application/vnd.sun.xml.writer" },
            { "JPG", "image/jpeg" }, { "JPEG", "image/jpeg" }, { "PNG", "image/png" }, { "GIF", "image/gif" }, { "BMP", "image/bmp" },
            { "XLS", "application/vnd.ms-excel" }, { "XLSX", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "ODS", "application/x-vnd.oasis.opendocument.spreadsheet" }, { "CSV", "text/csv" }, { "TSV", "text/tab-separated-values" },
            { "TAB", "text/tab-separated-values" },
            { "PPT", "application/vnd.ms-powerpoint" }, { "PPS", "application/vnd.ms-powerpoint" },
            { "PPTX", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "PDF", "application/pdf" },
        };
    }
}
