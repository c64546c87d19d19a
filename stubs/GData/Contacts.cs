// Stands in for the contacts part of the GData .NET client library (Google.Contacts): the
// account's contacts and their photos, read from the document store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.Contacts
{
    public class Contact
    {
        internal readonly AtomEntry Entry;

        internal Contact(AtomEntry entry)
        {
            Entry = entry;
            AtomLink photo = entry.Links.Find(Google.GData.Contacts.ContactsFeed.PhotoRel);
            PhotoEtag = photo == null ? null : photo.Etag;
        }

        public List<EMail> Emails
        {
            // Builds a new list on each read, so adding or removing addresses in it leaves the
            // entry unchanged; the library's Emails is the entry's own collection, and changes to
            // it go out with the contact.
            get { return Entry.ExtensionElements.Where(x => x.Name == Ns.Gd + "email").Select(x => new EMail(x.Attribute("address"))).ToList(); }
        }

        public string PhotoEtag { get; set; }
    }

    public class ContactsRequest
    {
        private readonly RequestSettings settings;
        private readonly Service service;

        public ContactsRequest(RequestSettings settings)
        {
            this.settings = settings;
            service = settings.Apply(new Service("cp", settings.Application));
        }

        public Feed<Contact> GetContacts()
        {
            return new Feed<Contact>(service, settings.Paged(Google.GData.Contacts.ContactsFeed.Uri), settings, e => new Contact(e));
        }

        /// <summary>The photo, unless its etag still is PhotoEtag (then GDataNotModifiedException).</summary>
        public Stream GetPhoto(Contact contact)
        {
            AtomLink photo = contact.Entry.Links.Find(Google.GData.Contacts.ContactsFeed.PhotoRel);
            if (photo == null) return null;
            List<string> headers = new List<string>();
            if (!string.IsNullOrEmpty(contact.PhotoEtag)) headers.Add("If-None-Match: " + contact.PhotoEtag);
            using (System.Net.HttpWebResponse response = Http.Send(service.CreateRequest("GET", new Uri(photo.HRef.Content), headers), null))
            {
                MemoryStream ms = new MemoryStream();
                response.GetResponseStream().CopyTo(ms);
                ms.Position = 0;
                return ms;
            }
        }
    }
}

namespace Google.GData.Contacts
{
    /// <summary>Addresses of the contacts feed.</summary>
    internal static class ContactsFeed
    {
        internal const string Uri = "https://www.google.com/m8/feeds/contacts/default/full";
        internal const string PhotoRel = "http://schemas.google.com/contacts/2008/rel#photo";
    }
}
