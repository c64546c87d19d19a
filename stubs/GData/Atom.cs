// Stands in for the Atom object model of the GData .NET client library (Google.GData.Client):
// entries, feeds, links, categories, their XML form (SaveToXml) and the entry parser
// (AtomFeedParser) that reads the saved entries back with their extension elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Google.GData.AccessControl;
using Google.GData.Documents;
using Google.GData.Extensions;

namespace Google.GData.Client
{
    /// <summary>XML names shared by the library and the store's wire format.</summary>
    internal static class Ns
    {
        internal static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        internal static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        internal static readonly XNamespace Docs = "http://schemas.google.com/docs/2007";
        internal static readonly XNamespace Acl = "http://schemas.google.com/acl/2007";
        internal static readonly XNamespace OpenSearch = "http://a9.com/-/spec/opensearch/1.1/";
        // The client's own bookkeeping elements (local paths, folder level) live here.
        internal static readonly XNamespace Local = "urn:docstore:local";
        internal const string KindScheme = "http://schemas.google.com/g/2005#kind";
        internal const string LabelScheme = "http://schemas.google.com/g/2005/labels";
        internal const string ParentRel = "http://schemas.google.com/docs/2007#parent";
        internal const string AclRel = "http://schemas.google.com/acl/2007#accessControlList";
        internal const string AccessRuleTerm = "http://schemas.google.com/acl/2007#accessRule";
        internal const string ContactTerm = "http://schemas.google.com/contact/2008#contact";
    }

    public abstract class AtomBase
    {
        private readonly ExtensionList extensions = new ExtensionList();

        public abstract string XmlName { get; }

        public ExtensionList ExtensionElements { get { return extensions; } }
    }

    public class ExtensionList : List<SimpleElement>
    {
    }

    public class AtomUri
    {
        private readonly string content;

        public AtomUri(string uri) { content = uri; }

        public string Content { get { return content; } }

        public override string ToString() { return content; }
    }

    public class AtomId : AtomUri
    {
        internal AtomId(string uri) : base(uri) { }
    }

    public enum AtomTextConstructElementType
    {
        Plain
    }

    public class AtomTextConstruct
    {
        /// <summary>
        /// The type argument is ignored and no Type is kept in this stub, unlike the library's
        /// AtomTextConstruct, which records the element type it is given.
        /// </summary>
        public AtomTextConstruct(AtomTextConstructElementType type, string text) { Text = text; }

        public string Text { get; internal set; }
    }

    public class AtomContent
    {
        public AtomUri Src { get; internal set; }

        internal string Type;
    }

    public class AtomCategory
    {
        /// <summary>
        /// Scheme, Term and Label are internal fields and the constructor is internal in this stub,
        /// so code outside this assembly can neither build a category nor read its parts, unlike
        /// the library's AtomCategory, which has public constructors and public Term, Scheme and
        /// Label properties.
        /// </summary>
        internal readonly string Scheme, Term, Label;

        internal AtomCategory(string scheme, string term, string label) { Scheme = scheme; Term = term; Label = label; }
    }

    public class AtomCategoryCollection : List<AtomCategory>
    {
    }

    public class AtomLink
    {
        /// <summary>
        /// Rel, Type, Title and the link etag are internal fields in this stub, so code outside
        /// this assembly cannot read or set them, unlike the library's AtomLink, which exposes Rel,
        /// Type and Title as public properties.
        /// </summary>
        internal string Rel, Type, Title, Etag;

        public AtomLink(string href, string rel) { HRef = new AtomUri(href); Rel = rel; }

        public AtomUri HRef { get; set; }

        public string AbsoluteUri { get { return HRef == null ? null : HRef.Content; } }
    }

    public class AtomLinkCollection : List<AtomLink>
    {
        internal AtomLink Find(string rel) { return this.FirstOrDefault(l => l.Rel == rel); }
    }

    public class AtomEntryCollection : List<AtomEntry>
    {
    }

    public class AtomEntry : AtomBase
    {
        private readonly AtomCategoryCollection categories = new AtomCategoryCollection();
        private readonly AtomLinkCollection links = new AtomLinkCollection();

        internal string AuthorName, AuthorEmail;
        internal Service Service;

        public AtomEntry() { Content = new AtomContent(); }

        public override string XmlName { get { return AtomParserNameTable.XmlEntryElement; } }

        public AtomId Id { get; set; }

        public AtomTextConstruct Title { get; set; }

        public DateTime Updated { get; internal set; }

        public string Etag { get; set; }

        public AtomContent Content { get; internal set; }

        public AtomCategoryCollection Categories { get { return categories; } }

        public AtomLinkCollection Links { get { return links; } }

        public AtomUri SelfUri { get { return LinkUri("self"); } }

        public AtomUri AlternateUri { get { return LinkUri("alternate"); } }

        public AtomUri EditUri
        {
            get { return LinkUri("edit"); }
            set
            {
                links.RemoveAll(l => l.Rel == "edit");
                if (value != null) links.Add(new AtomLink(value.Content, "edit"));
            }
        }

        /// <summary>Takes over an extension element met while parsing (AtomFeedParser's event).</summary>
        public void Parse(ExtensionElementEventArgs e, AtomFeedParser parser)
        {
            ExtensionElements.Add(SimpleElement.FromXml(e.Element));
        }

        public void SaveToXml(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings { CloseOutput = false, Indent = true, Encoding = new System.Text.UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                ToXml().WriteTo(writer);
            }
        }

        internal AtomUri LinkUri(string rel)
        {
            AtomLink link = links.Find(rel);
            return link == null ? null : link.HRef;
        }

        internal AtomCategory FindCategory(string scheme)
        {
            return categories.FirstOrDefault(c => c.Scheme == scheme);
        }

        internal AtomCategory FindLabel(string label)
        {
            return categories.FirstOrDefault(c => c.Scheme == Ns.LabelScheme && c.Label == label);
        }

        internal void SetLabel(string label, bool on)
        {
            categories.RemoveAll(c => c.Scheme == Ns.LabelScheme && c.Label == label);
            if (on) categories.Add(new AtomCategory(Ns.LabelScheme, Ns.LabelScheme + "#" + label, label));
        }

        /// <summary>The last extension element of the given type, so a later Add wins.</summary>
        internal T Find<T>() where T : SimpleElement
        {
            return ExtensionElements.OfType<T>().LastOrDefault();
        }

        internal SimpleElement Find(XName name)
        {
            return ExtensionElements.LastOrDefault(x => x.Name == name);
        }

        internal void Replace<T>(T value) where T : SimpleElement
        {
            ExtensionElements.RemoveAll(x => x is T);
            if (value != null) ExtensionElements.Add(value);
        }

        internal XElement ToXml()
        {
            XElement x = new XElement(Ns.Atom + "entry",
                new XAttribute(XNamespace.Xmlns + "gd", Ns.Gd),
                new XAttribute(XNamespace.Xmlns + "docs", Ns.Docs),
                new XAttribute(XNamespace.Xmlns + "gAcl", Ns.Acl),
                new XAttribute(XNamespace.Xmlns + "local", Ns.Local));
            if (!string.IsNullOrEmpty(Etag)) x.SetAttributeValue(Ns.Gd + "etag", Etag);
            if (Id != null) x.Add(new XElement(Ns.Atom + "id", Id.Content));
            if (Updated != DateTime.MinValue) x.Add(new XElement(Ns.Atom + "updated", XmlConvert.ToString(Updated, XmlDateTimeSerializationMode.Utc)));
            foreach (AtomCategory c in categories)
                x.Add(new XElement(Ns.Atom + "category", new XAttribute("scheme", c.Scheme), new XAttribute("term", c.Term), c.Label == null ? null : new XAttribute("label", c.Label)));
            if (Title != null) x.Add(new XElement(Ns.Atom + "title", new XAttribute("type", "text"), Title.Text));
            if (Content.Src != null || Content.Type != null)
                x.Add(new XElement(Ns.Atom + "content", Content.Type == null ? null : new XAttribute("type", Content.Type), Content.Src == null ? null : new XAttribute("src", Content.Src.Content)));
            foreach (AtomLink l in links)
            {
                if (l.HRef == null) continue;
                x.Add(new XElement(Ns.Atom + "link", new XAttribute("rel", l.Rel ?? "alternate"), new XAttribute("href", l.HRef.Content),
                    l.Type == null ? null : new XAttribute("type", l.Type), l.Title == null ? null : new XAttribute("title", l.Title),
                    l.Etag == null ? null : new XAttribute(Ns.Gd + "etag", l.Etag)));
            }
            if (AuthorName != null || AuthorEmail != null)
                x.Add(new XElement(Ns.Atom + "author", new XElement(Ns.Atom + "name", AuthorName), new XElement(Ns.Atom + "email", AuthorEmail)));
            foreach (SimpleElement e in ExtensionElements) x.Add(e.ToXml());
            return x;
        }

        /// <summary>
        /// Reads the Atom elements into this entry; every other child element goes to
        /// <paramref name="extension"/> (the parser's event, or straight into ExtensionElements).
        /// </summary>
        internal void ReadXml(XElement x, Action<XElement> extension)
        {
            categories.Clear();
            links.Clear();
            ExtensionElements.Clear();
            Etag = (string)x.Attribute(Ns.Gd + "etag");
            foreach (XElement c in x.Elements())
            {
                if (c.Name.Namespace == Ns.Atom)
                {
                    switch (c.Name.LocalName)
                    {
                        case "id": Id = new AtomId(c.Value); continue;
                        case "updated": Updated = XmlConvert.ToDateTime(c.Value, XmlDateTimeSerializationMode.Local); continue;
                        case "title": Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, c.Value); continue;
                        case "content":
                            string src = (string)c.Attribute("src");
                            Content = new AtomContent { Src = src == null ? null : new AtomUri(src), Type = (string)c.Attribute("type") };
                            continue;
                        case "category":
                            categories.Add(new AtomCategory((string)c.Attribute("scheme"), (string)c.Attribute("term"), (string)c.Attribute("label")));
                            continue;
                        case "link":
                            links.Add(new AtomLink((string)c.Attribute("href"), (string)c.Attribute("rel"))
                            {
                                Type = (string)c.Attribute("type"), Title = (string)c.Attribute("title"), Etag = (string)c.Attribute(Ns.Gd + "etag")
                            });
                            continue;
                        case "author":
                            AuthorName = (string)c.Element(Ns.Atom + "name");
                            AuthorEmail = (string)c.Element(Ns.Atom + "email");
                            continue;
                    }
                }
                extension(c);
            }
        }

        /// <summary>Creates the entry type the XML describes: access rules, contacts, or documents.</summary>
        internal static AtomEntry Create(XElement x, Service service)
        {
            string kind = x.Elements(Ns.Atom + "category").Where(c => (string)c.Attribute("scheme") == Ns.KindScheme)
                .Select(c => (string)c.Attribute("term")).FirstOrDefault();
            AtomEntry entry = kind == Ns.AccessRuleTerm ? new AclEntry() : kind == Ns.ContactTerm ? new AtomEntry() : new DocumentEntry();
            entry.ReadXml(x, c => entry.ExtensionElements.Add(SimpleElement.FromXml(c)));
            entry.Service = service;
            return entry;
        }
    }

    public class AtomFeed : AtomBase
    {
        private readonly AtomEntryCollection entries = new AtomEntryCollection();

        internal int TotalResults;
        internal Uri NextUri;

        internal AtomFeed() { }

        public override string XmlName { get { return "feed"; } }

        public AtomEntryCollection Entries { get { return entries; } }

        /// <summary>Reads a feed document; an entry document becomes a feed of that one entry.</summary>
        internal AtomFeed Load(XElement root, Service service)
        {
            if (root.Name == Ns.Atom + "entry")
            {
                entries.Add(AtomEntry.Create(root, service));
                TotalResults = 1;
                return this;
            }
            foreach (XElement e in root.Elements(Ns.Atom + "entry")) entries.Add(AtomEntry.Create(e, service));
            string total = (string)root.Element(Ns.OpenSearch + "totalResults");
            TotalResults = total == null ? entries.Count : int.Parse(total);
            string next = root.Elements(Ns.Atom + "link").Where(l => (string)l.Attribute("rel") == "next").Select(l => (string)l.Attribute("href")).FirstOrDefault();
            NextUri = next == null ? null : new Uri(next);
            return this;
        }
    }

    public static class AtomParserNameTable
    {
        public static string XmlEntryElement { get { return "entry"; } }
    }

    public delegate void FeedParserEventHandler(object sender, FeedParserEventArgs e);

    public delegate void ExtensionElementEventHandler(object sender, ExtensionElementEventArgs e);

    public class FeedParserEventArgs : EventArgs
    {
        internal FeedParserEventArgs(bool creating, AtomEntry entry) { CreatingEntry = creating; Entry = entry; }

        public bool CreatingEntry { get; private set; }

        public bool DiscardEntry { get; set; }

        public AtomEntry Entry { get; set; }
    }

    public class ExtensionElementEventArgs : EventArgs
    {
        internal readonly XElement Element;

        internal ExtensionElementEventArgs(AtomBase b, XElement element) { Base = b; Element = element; }

        public AtomBase Base { get; private set; }
    }

    /// <summary>
    /// Reads one saved entry. NewAtomEntry is raised first with CreatingEntry set (the handler may
    /// supply the entry object), then once more with the filled entry. Each non-Atom child element
    /// is offered through NewExtensionElement; without a handler it is kept on the entry. The
    /// parser holds no state between calls, so one instance may serve several threads.
    /// </summary>
    public class AtomFeedParser
    {
        public event FeedParserEventHandler NewAtomEntry;

        public event ExtensionElementEventHandler NewExtensionElement;

        public void ParseEntry(XmlReader reader)
        {
            reader.MoveToContent();
            XElement x = (XElement)XNode.ReadFrom(reader);
            FeedParserEventArgs creating = new FeedParserEventArgs(true, null);
            FeedParserEventHandler created = NewAtomEntry;
            if (created != null) created(this, creating);
            AtomEntry entry = creating.Entry ?? new AtomEntry();
            entry.ReadXml(x, c =>
            {
                ExtensionElementEventArgs e = new ExtensionElementEventArgs(entry, c);
                ExtensionElementEventHandler handler = NewExtensionElement;
                if (handler != null) handler(this, e); else entry.Parse(e, this);
            });
            // DiscardEntry set by a handler is never read in this stub; in the library a handler
            // that sets it keeps the parsed entry out of the feed being filled.
            if (created != null) created(this, new FeedParserEventArgs(false, entry));
        }
    }
}
