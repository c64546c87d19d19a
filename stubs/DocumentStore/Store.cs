// Stands in for the online document store's data: accounts (from the store's accounts file),
// sign-in tokens, folders and documents with their content, revisions, labels and sharing lists,
// and resumable upload sessions, all kept on disk under the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace DocumentStore
{
    public class Account
    {
        public string Email, Password, Name, State;
    }

    public class Permission
    {
        [XmlAttribute] public string Email, Role;
    }

    public class Revision
    {
        [XmlAttribute] public int Number;
        [XmlAttribute] public DateTime Updated;
        [XmlAttribute] public string ModifiedBy, ContentType;
        [XmlAttribute] public long Size;
    }

    /// <summary>A folder or document: kind is folder, document, spreadsheet, presentation, pdf or file.</summary>
    public class Resource
    {
        public string Id, Kind, Title, Owner, ModifiedBy;
        public List<string> Parents = new List<string>();
        public bool Starred, Hidden, Trashed, WritersCanInvite = true;
        public long Stamp;
        public DateTime Updated;
        public List<Permission> Acl = new List<Permission>();
        public List<Revision> Revisions = new List<Revision>();

        public string Etag { get { return "\"" + Stamp + "\""; } }

        public Revision Head { get { return Revisions.LastOrDefault(); } }
    }

    public class Session
    {
        public string Id, Owner, Title, ContentType, ParentId, TargetId;
        public long Length;
        public bool Convert;
    }

    public class Token
    {
        public string Kind, Value, Secret, Email, Verifier;
    }

    public class StoreException : Exception
    {
        public readonly int Status;
        public readonly string Code;

        public StoreException(int status, string code, string reason) : base(reason) { Status = status; Code = code; }
    }

    public class Store
    {
        private static readonly XmlSerializer resourceXml = new XmlSerializer(typeof(Resource));
        private static readonly XmlSerializer sessionXml = new XmlSerializer(typeof(Session));

        public readonly string DataFolder;
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Resource> Resources = new Dictionary<string, Resource>();
        private readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();
        private long stamp;

        public Store(string dataFolder, string accountsFile)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Folder("docs"));
            Directory.CreateDirectory(Folder("sessions"));
            foreach (string line in File.ReadAllLines(accountsFile))
            {
                string[] f = line.Split(';').Select(s => s.Trim()).ToArray();
                if (line.TrimStart().StartsWith("#") || f.Length < 2 || f[0].Length == 0) continue;
                Accounts[f[0]] = new Account
                {
                    Email = f[0], Password = f[1],
                    Name = f.Length > 2 && f[2].Length > 0 ? f[2] : f[0].Split('@')[0],
                    State = f.Length > 3 && f[3].Length > 0 ? f[3].ToLowerInvariant() : "ok",
                };
            }
            foreach (string file in Directory.GetFiles(Folder("docs"), "*.xml"))
            {
                using (Stream s = File.OpenRead(file))
                {
                    Resource r = (Resource)resourceXml.Deserialize(s);
                    Resources[r.Id] = r;
                    stamp = Math.Max(stamp, r.Stamp);
                }
            }
            string tokenFile = Folder("tokens.txt");
            if (File.Exists(tokenFile))
            {
                foreach (string line in File.ReadAllLines(tokenFile))
                {
                    string[] f = line.Split('\t');
                    if (f.Length == 5) tokens[f[1]] = new Token { Kind = f[0], Value = f[1], Secret = f[2], Email = f[3], Verifier = f[4] };
                }
            }
        }

        public string Folder(string name) { return Path.Combine(DataFolder, name); }

        public static string NewId()
        {
            byte[] b = new byte[12];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
            return string.Concat(b.Select(x => x.ToString("x2")));
        }

        // ---- accounts and tokens ----

        /// <summary>The account's refusal code as ClientLogin gives it, or null when it may sign in.</summary>
        public string Refusal(string email, string password)
        {
            Account a;
            if (email == null || !Accounts.TryGetValue(email, out a) || a.Password != password) return "BadAuthentication";
            // Here sign-in can be refused only with BadAuthentication or one of the four account
            // states below; ClientLogin can also answer CaptchaRequired, ServiceDisabled or
            // ServiceUnavailable, which this stub never gives.
            switch (a.State)
            {
                case "deleted": return "AccountDeleted";
                case "disabled": return "AccountDisabled";
                case "notverified": return "NotVerified";
                case "termsnotagreed": return "TermsNotAgreed";
                default: return null;
            }
        }

        public Token Issue(string kind, string email)
        {
            Token t = new Token { Kind = kind, Value = NewId(), Secret = NewId(), Email = email ?? string.Empty, Verifier = string.Empty };
            tokens[t.Value] = t;
            SaveTokens();
            return t;
        }

        public Token FindToken(string kind, string value)
        {
            Token t;
            return value != null && tokens.TryGetValue(value, out t) && t.Kind == kind ? t : null;
        }

        public void Remove(Token t)
        {
            tokens.Remove(t.Value);
            SaveTokens();
        }

        public void SaveTokens()
        {
            File.WriteAllLines(Folder("tokens.txt"), tokens.Values.Select(t => string.Join("\t", t.Kind, t.Value, t.Secret, t.Email, t.Verifier)));
        }

        /// <summary>The e-mail of a signed-in account still allowed in, or null.</summary>
        public string UserOf(Token t)
        {
            Account a;
            return t != null && Accounts.TryGetValue(t.Email, out a) && a.State == "ok" ? a.Email : null;
        }

        // ---- resources ----

        public Resource Get(string id)
        {
            Resource r;
            if (id == null || !Resources.TryGetValue(id, out r)) throw new StoreException(404, "ResourceNotFoundException", "Invalid document id: " + id);
            return r;
        }

        /// <summary>owner, writer or reader, directly or through a folder above; null when not shared.</summary>
        public string Role(string user, Resource r, int depth = 0)
        {
            if (string.Equals(r.Owner, user, StringComparison.OrdinalIgnoreCase)) return "owner";
            Permission p = r.Acl.FirstOrDefault(a => string.Equals(a.Email, user, StringComparison.OrdinalIgnoreCase));
            if (p != null) return p.Role;
            if (depth > 32) return null;
            string best = null;
            foreach (string parent in r.Parents)
            {
                Resource f;
                string role = Resources.TryGetValue(parent, out f) ? Role(user, f, depth + 1) : null;
                if (role == "owner" || role == "writer") return "writer";
                best = best ?? role;
            }
            return best;
        }

        public Resource Visible(string user, string id)
        {
            Resource r = Get(id);
            if (Role(user, r) == null) throw new StoreException(404, "ResourceNotFoundException", "Invalid document id: " + id);
            return r;
        }

        public Resource Writable(string user, string id)
        {
            Resource r = Visible(user, id);
            string role = Role(user, r);
            if (role != "owner" && role != "writer") throw new StoreException(403, "ServiceForbiddenException", "You do not have permission to modify this item");
            return r;
        }

        public void CheckEtag(Resource r, string ifMatch)
        {
            if (!string.IsNullOrEmpty(ifMatch) && ifMatch.Trim() != "*" && ifMatch.Trim() != r.Etag)
                throw new StoreException(412, "etagsMismatch", "If-Match header or entry etag attribute value does not match the resource's etag");
        }

        public Resource Create(string user, string kind, string title, string parentId)
        {
            if (parentId != null && Writable(user, parentId).Kind != "folder") throw new StoreException(400, "InvalidEntryException", "Not a folder: " + parentId);
            Resource r = new Resource { Id = NewId(), Kind = kind, Title = title, Owner = user, ModifiedBy = user, Updated = DateTime.UtcNow };
            if (parentId != null) r.Parents.Add(parentId);
            Resources[r.Id] = r;
            Save(r);
            return r;
        }

        /// <summary>Stores a new revision of the content and saves the resource.</summary>
        public void AddRevision(Resource r, string user, string contentType, string sourceFile)
        {
            Revision rev = new Revision { Number = r.Revisions.Count + 1, Updated = DateTime.UtcNow, ModifiedBy = user, ContentType = contentType ?? "application/octet-stream" };
            string target = ContentPath(r, rev.Number);
            File.Copy(sourceFile, target, true);
            rev.Size = new FileInfo(target).Length;
            r.Revisions.Add(rev);
            r.Updated = rev.Updated;
            r.ModifiedBy = user;
            Save(r);
        }

        public string ContentPath(Resource r, int revision) { return Path.Combine(Folder("docs"), r.Id + "." + revision); }

        public void Trash(Resource r)
        {
            r.Trashed = true;
            Save(r);
            foreach (Resource child in Resources.Values.Where(c => c.Parents.Contains(r.Id) && !c.Trashed).ToList()) Trash(child);
        }

        public void Save(Resource r)
        {
            r.Stamp = ++stamp;
            string file = Path.Combine(Folder("docs"), r.Id + ".xml");
            using (Stream s = File.Create(file + ".tmp")) resourceXml.Serialize(s, r);
            if (File.Exists(file)) File.Delete(file);
            File.Move(file + ".tmp", file);
        }

        // ---- resumable upload sessions ----

        public void Save(Session s)
        {
            using (Stream f = File.Create(Path.Combine(Folder("sessions"), s.Id + ".xml"))) sessionXml.Serialize(f, s);
        }

        public Session GetSession(string user, string id)
        {
            string file = Path.Combine(Folder("sessions"), Path.GetFileName(id) + ".xml");
            if (!File.Exists(file)) throw new StoreException(404, "ResourceNotFoundException", "No such upload session");
            Session s;
            using (Stream f = File.OpenRead(file)) s = (Session)sessionXml.Deserialize(f);
            if (!string.Equals(s.Owner, user, StringComparison.OrdinalIgnoreCase)) throw new StoreException(404, "ResourceNotFoundException", "No such upload session");
            return s;
        }

        public string PartPath(Session s) { return Path.Combine(Folder("sessions"), s.Id + ".part"); }

        public void Drop(Session s)
        {
            File.Delete(Path.Combine(Folder("sessions"), s.Id + ".xml"));
            File.Delete(PartPath(s));
        }
    }
}
