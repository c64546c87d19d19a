// Stands in for the access control part of the GData .NET client library
// (Google.GData.AccessControl): a document's sharing list (scope and role per person).
using System;
using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.GData.AccessControl
{
    public class AclScope : SimpleElement
    {
        public AclScope() : base(Ns.Acl + "scope") { }

        public string Type { get { return Attribute("type"); } set { Attributes["type"] = value; } }

        public override string Value { get { return Attribute("value"); } set { Attributes["value"] = value; } }
    }

    public class AclRole : SimpleElement
    {
        public AclRole() : base(Ns.Acl + "role") { }

        public override string Value { get { return Attribute("value"); } set { Attributes["value"] = value; } }
    }

    public class AclEntry : AtomEntry
    {
        public AclEntry() { Categories.Add(new AtomCategory(Ns.KindScheme, Ns.AccessRuleTerm, null)); }

        public AclRole Role { get { return Find<AclRole>(); } set { Replace(value); } }

        public AclScope Scope { get { return Find<AclScope>(); } set { Replace(value); } }

        /// <summary>Removes this rule from the store (through the service that read it).</summary>
        public void Delete()
        {
            if (Service == null) throw new InvalidOperationException("The entry was not read from a service");
            Service.Delete(this);
        }
    }

    public class AclFeed : AtomFeed
    {
        internal AclFeed() { }
    }

    public class AclQuery : FeedQuery
    {
        public AclQuery(string uri) : base(uri) { }

        internal override AtomFeed CreateFeed() { return new AclFeed(); }
    }
}
