// Stands in for the service and request layer of the GData .NET client library
// (Google.GData.Client): request factories, sign-in (ClientLogin and OAuth), queries, inserts,
// updates, deletes and the asynchronous transfers with progress and cancel. Every request goes to
// the local document store (stubs/DocumentStore), whose address comes from the DOCSTORE_URL
// environment value or the DocumentStoreUrl app setting.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Google.GData.Client
{
    /// <summary>
    /// Where the store runs, and the redirection of the store's public host names to it, so the
    /// program's own web requests to those hosts reach the store as well.
    /// </summary>
    internal static class StoreHost
    {
        private static readonly HashSet<string> registered = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal static readonly Uri Base = ReadBase();

        private static Uri ReadBase()
        {
            string url = Environment.GetEnvironmentVariable("DOCSTORE_URL");
            if (string.IsNullOrEmpty(url))
            {
                try { url = ConfigurationManager.AppSettings["DocumentStoreUrl"]; }
                catch (ConfigurationException) { }
            }
            if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8089/";
            return new Uri(url.EndsWith("/") ? url : url + "/");
        }

        internal static void Register()
        {
            // The store answers for several hosts on one connection point, so a response one
            // caller leaves open must not hold up the others.
            ServicePointManager.FindServicePoint(Base).ConnectionLimit = 16;
            Add("docs.google.com");
            Add("spreadsheets.google.com");
            Add("www.google.com");
        }

        internal static void Add(string host)
        {
            lock (registered)
            {
                if (string.IsNullOrEmpty(host) || string.Equals(host, Base.Host, StringComparison.OrdinalIgnoreCase) || !registered.Add(host)) return;
                WebRequest.RegisterPrefix("http://" + host, Creator.Instance);
                WebRequest.RegisterPrefix("https://" + host, Creator.Instance);
            }
        }

        /// <summary>The same path and query on the store, keeping the caller's escaping.</summary>
        internal static Uri Map(Uri uri)
        {
            string s = uri.OriginalString;
            int i = s.IndexOf("://", StringComparison.Ordinal);
            string rest = i < 0 ? s.TrimStart('/') : s.Substring(i + 3);
            if (i >= 0)
            {
                int slash = rest.IndexOfAny(new[] { '/', '?' });
                rest = slash < 0 ? string.Empty : rest.Substring(slash).TrimStart('/');
            }
            int hash = rest.IndexOf('#');
            if (hash >= 0) rest = rest.Substring(0, hash);
            return new Uri(Base.AbsoluteUri + rest);
        }

        private class Creator : IWebRequestCreate
        {
            internal static readonly Creator Instance = new Creator();

            public WebRequest Create(Uri uri) { return WebRequest.CreateDefault(Map(uri)); }
        }
    }

    public static class ServiceNames
    {
        public static string Documents { get { return "documents"; } }

        public static string SpreadSheets { get { return "spreadsheets"; } }
    }

    public class GDataCredentials
    {
        internal readonly string Username, Password;

        public GDataCredentials(string username, string password) { Username = username; Password = password; }
    }

    public interface IGDataRequestFactory
    {
    }

    /// <summary>Builds the requests: custom header lines ("Name: value") and gzip.</summary>
    public class GDataRequestFactory : IGDataRequestFactory
    {
        private readonly List<string> customHeaders = new List<string>();
        internal readonly string UserAgent;

        static GDataRequestFactory() { StoreHost.Register(); }

        public GDataRequestFactory(string userAgent) { UserAgent = userAgent; }

        public List<string> CustomHeaders { get { return customHeaders; } }

        public bool UseGZip { get; set; }

        internal HttpWebRequest Create(string method, Uri uri, IEnumerable<string> headers)
        {
            HttpWebRequest r = (HttpWebRequest)WebRequest.CreateDefault(StoreHost.Map(uri));
            r.Method = method;
            r.AllowAutoRedirect = false;
            r.UserAgent = UserAgent;
            r.Timeout = r.ReadWriteTimeout = 300000;
            if (UseGZip) r.AutomaticDecompression = DecompressionMethods.GZip;
            foreach (string h in headers)
            {
                int colon = h.IndexOf(':');
                if (colon > 0) r.Headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
            }
            Authorize(r);
            return r;
        }

        internal virtual void Authorize(HttpWebRequest r) { }
    }

    /// <summary>Signs requests with a ClientLogin token, signing in first when it has none.</summary>
    public class GDataGAuthRequestFactory : GDataRequestFactory
    {
        internal readonly string Service;
        internal GDataCredentials Credentials;
        internal string Token;

        public GDataGAuthRequestFactory(string service, string applicationName) : base(applicationName) { Service = service; }

        public string AccountType { get; set; }

        public string CaptchaToken { get; set; }

        public string CaptchaAnswer { get; set; }

        internal override void Authorize(HttpWebRequest r)
        {
            if (Token == null && Credentials != null) Token = Auth.CachedLogin(this);
            if (Token != null) r.Headers["Authorization"] = "GoogleLogin auth=" + Token;
        }
    }

    /// <summary>Signs requests with an OAuth access token (PLAINTEXT signature).</summary>
    public class GOAuthRequestFactory : GDataRequestFactory
    {
        public GOAuthRequestFactory(string service, string applicationName) : base(applicationName) { }

        public string AccountType { get; set; }

        public string CaptchaToken { get; set; }

        public string CaptchaAnswer { get; set; }

        public string ConsumerKey { get; set; }

        public string ConsumerSecret { get; set; }

        public string Token { get; set; }

        public string TokenSecret { get; set; }

        internal override void Authorize(HttpWebRequest r)
        {
            r.Headers["Authorization"] = Auth.OAuthHeader(ConsumerKey, ConsumerSecret, Token, TokenSecret, null);
        }
    }

    public abstract class Authenticator
    {
        internal abstract void Authorize(HttpWebRequest r);
    }

    public class ClientLoginAuthenticator : Authenticator
    {
        private readonly GDataGAuthRequestFactory factory;

        public ClientLoginAuthenticator(string applicationName, string serviceName, GDataCredentials credentials)
        {
            factory = new GDataGAuthRequestFactory(serviceName, applicationName) { Credentials = credentials };
        }

        internal override void Authorize(HttpWebRequest r) { factory.Authorize(r); }
    }

    public class OAuth2LeggedAuthenticator : Authenticator
    {
        private readonly string consumerKey, consumerSecret, user;

        public OAuth2LeggedAuthenticator(string applicationName, string consumerKey, string consumerSecret, string user, string domain)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.user = user;
        }

        /// <summary>Names the user the request acts for (xoauth_requestor_id).</summary>
        public Uri ApplyAuthenticationToUri(Uri source)
        {
            string s = source.OriginalString;
            // Only the user name goes into xoauth_requestor_id, and the domain given to the
            // constructor is not used; the library sends the user and domain together as
            // user@domain.
            return new Uri(s + (s.Contains("?") ? "&" : "?") + "xoauth_requestor_id=" + OAuthUtil.UrlEncodeString(user));
        }

        internal override void Authorize(HttpWebRequest r)
        {
            r.Headers["Authorization"] = Auth.OAuthHeader(consumerKey, consumerSecret, null, null, null);
        }
    }

    /// <summary>Builds the requests of the three OAuth steps (request token, authorize, access token).</summary>
    public class OAuth3LeggedAuthenticator : Authenticator
    {
        private readonly string consumerKey, consumerSecret, token, tokenSecret;

        static OAuth3LeggedAuthenticator() { StoreHost.Register(); }

        public OAuth3LeggedAuthenticator(string applicationName, string consumerKey, string consumerSecret, string token, string tokenSecret)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.token = token;
            this.tokenSecret = tokenSecret;
        }

        public string OAuthCallBack { get; set; }

        public string OAuthDisplayName { get; set; }

        public string OAuthVerifier { get; set; }

        /// <summary>A signed request that does not follow redirects, so the caller sees the 302.</summary>
        public HttpWebRequest CreateHttpWebRequest(string method, Uri target)
        {
            HttpWebRequest r = (HttpWebRequest)WebRequest.CreateDefault(StoreHost.Map(target));
            r.Method = method;
            r.AllowAutoRedirect = false;
            Authorize(r);
            return r;
        }

        internal override void Authorize(HttpWebRequest r)
        {
            Dictionary<string, string> extra = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(OAuthCallBack)) extra["oauth_callback"] = OAuthCallBack;
            if (!string.IsNullOrEmpty(OAuthDisplayName)) extra["xoauth_displayname"] = OAuthDisplayName;
            if (!string.IsNullOrEmpty(OAuthVerifier)) extra["oauth_verifier"] = OAuthVerifier;
            r.Headers["Authorization"] = Auth.OAuthHeader(consumerKey, consumerSecret, token, tokenSecret, extra);
        }
    }

    public static class OAuthUtil
    {
        /// <summary>Percent-encodes everything but the unreserved characters (RFC 3986).</summary>
        public static string UrlEncodeString(string value)
        {
            if (value == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~') sb.Append(c);
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>Sign-in exchanges with the store.</summary>
    internal static class Auth
    {
        private static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        internal static string OAuthHeader(string consumerKey, string consumerSecret, string token, string tokenSecret, Dictionary<string, string> extra)
        {
            // Token and secrets reach here already encoded by the caller, as the OAuth header wants them.
            StringBuilder sb = new StringBuilder("OAuth oauth_version=\"1.0\", oauth_signature_method=\"PLAINTEXT\"");
            sb.AppendFormat(", oauth_consumer_key=\"{0}\"", OAuthUtil.UrlEncodeString(consumerKey));
            if (!string.IsNullOrEmpty(token)) sb.AppendFormat(", oauth_token=\"{0}\"", token);
            sb.AppendFormat(", oauth_timestamp=\"{0}\", oauth_nonce=\"{1}\"", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds, Guid.NewGuid().ToString("N"));
            if (extra != null) foreach (KeyValuePair<string, string> p in extra) sb.AppendFormat(", {0}=\"{1}\"", p.Key, p.Value);
            // The signature is the encoded consumer secret and the token secret joined by "&"
            // (PLAINTEXT); the library's OAuth factories compute an HMAC-SHA1 signature over the
            // method, address and parameters instead.
            sb.AppendFormat(", oauth_signature=\"{0}\"", OAuthUtil.UrlEncodeString(OAuthUtil.UrlEncodeString(consumerSecret) + "&" + (tokenSecret ?? string.Empty)));
            return sb.ToString();
        }

        /// <summary>A token for the factory's account, shared by every request made for it.</summary>
        internal static string CachedLogin(GDataGAuthRequestFactory f)
        {
            // Tokens are kept for the whole process by service, user name and password, so every
            // factory for that account reuses the first sign-in; the library keeps the token on
            // the factory that signed in.
            string key = f.Service + "\n" + f.Credentials.Username + "\n" + f.Credentials.Password;
            lock (tokens)
            {
                string token;
                if (tokens.TryGetValue(key, out token)) return token;
            }
            return ClientLogin(f);
        }

        /// <summary>
        /// Posts the account to the store's ClientLogin and returns its Auth token. A refusal
        /// ("Error=BadAuthentication", ...) becomes the matching exception.
        /// </summary>
        internal static string ClientLogin(GDataGAuthRequestFactory f)
        {
            GDataCredentials c = f.Credentials ?? new GDataCredentials(string.Empty, string.Empty);
            string form = string.Join("&", new[]
            {
                "accountType=" + OAuthUtil.UrlEncodeString(f.AccountType ?? "HOSTED_OR_GOOGLE"),
                "Email=" + OAuthUtil.UrlEncodeString(c.Username), "Passwd=" + OAuthUtil.UrlEncodeString(c.Password),
                "service=" + OAuthUtil.UrlEncodeString(f.Service), "source=" + OAuthUtil.UrlEncodeString(f.UserAgent),
                "logintoken=" + OAuthUtil.UrlEncodeString(f.CaptchaToken), "logincaptcha=" + OAuthUtil.UrlEncodeString(f.CaptchaAnswer),
            });
            HttpWebRequest r = (HttpWebRequest)WebRequest.CreateDefault(new Uri(StoreHost.Base, "accounts/ClientLogin"));
            r.Method = "POST";
            r.ContentType = "application/x-www-form-urlencoded";
            byte[] body = Encoding.UTF8.GetBytes(form);
            string answer;
            bool ok = true;
            try
            {
                using (Stream s = r.GetRequestStream()) s.Write(body, 0, body.Length);
                answer = Http.ReadString(r.GetResponse());
            }
            catch (WebException e)
            {
                if (!(e.Response is HttpWebResponse) || ((HttpWebResponse)e.Response).StatusCode != HttpStatusCode.Forbidden)
                    throw GDataRequestException.From(e);
                answer = Http.ReadString(e.Response);
                ok = false;
            }
            Dictionary<string, string> values = answer.Split('\n').Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .GroupBy(p => p[0].Trim()).ToDictionary(g => g.Key, g => g.First()[1].Trim());
            string token;
            if (ok && values.TryGetValue("Auth", out token))
            {
                lock (tokens) tokens[f.Service + "\n" + c.Username + "\n" + c.Password] = token;
                return token;
            }
            string error;
            values.TryGetValue("Error", out error);
            switch (error)
            {
                case "BadAuthentication": throw new InvalidCredentialsException("Invalid credentials");
                case "NotVerified": throw new NotVerifiedException("The account email address has not been verified");
                case "TermsNotAgreed": throw new TermsNotAgreedException("The user has not agreed to the terms of service");
                case "AccountDeleted": throw new AccountDeletedException("The user account has been deleted");
                case "AccountDisabled": throw new AccountDisabledException("The user account has been disabled");
                case "ServiceUnavailable": throw new ServiceUnavailableException("The service is not available; try again later");
                case "CaptchaRequired":
                    string url, captcha;
                    values.TryGetValue("CaptchaUrl", out url);
                    values.TryGetValue("CaptchaToken", out captcha);
                    throw new CaptchaRequiredException("A CAPTCHA is required", url, captcha);
                default: throw new AuthenticationException("The store refused the sign-in: " + error);
            }
        }
    }

    /// <summary>Request helpers shared by the services.</summary>
    internal static class Http
    {
        internal static string ReadString(WebResponse response)
        {
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>The response, or the exception matching the store's refusal.</summary>
        internal static HttpWebResponse Send(HttpWebRequest r, byte[] body)
        {
            try
            {
                if (body != null || r.Method == "POST" || r.Method == "PUT")
                {
                    body = body ?? new byte[0];
                    r.ContentLength = body.Length;
                    using (Stream s = r.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse response = (HttpWebResponse)r.GetResponse();
                int status = (int)response.StatusCode;
                // 308 is a resumable session's "resume incomplete"; other answers below 200 or
                // from 300 on are failures (not modified, redirects).
                if (status >= 300 && status != 308)
                    throw new WebException("The remote server returned: (" + status + ") " + response.StatusDescription, null, WebExceptionStatus.ProtocolError, response);
                return response;
            }
            catch (WebException e)
            {
                throw GDataRequestException.From(e);
            }
        }

        internal static byte[] Xml(AtomEntry entry)
        {
            return Encoding.UTF8.GetBytes(entry.ToXml().ToString(SaveOptions.DisableFormatting));
        }
    }

    public enum GDataRequestType
    {
        Insert,
        Update
    }

    public delegate void AsyncOperationCompletedEventHandler(object sender, AsyncOperationCompletedEventArgs e);

    public delegate void AsyncOperationProgressEventHandler(object sender, AsyncOperationProgressEventArgs e);

    public class AsyncOperationCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal AsyncOperationCompletedEventArgs(Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { }

        public AtomEntry Entry { get; internal set; }

        public AtomFeed Feed { get; internal set; }

        public Stream ResponseStream { get; internal set; }
    }

    public class AsyncOperationProgressEventArgs : ProgressChangedEventArgs
    {
        internal AsyncOperationProgressEventArgs(long completeSize, long position, int percentage, object userState) : base(percentage, userState)
        {
            CompleteSize = completeSize;
            Position = position;
        }

        public long CompleteSize { get; private set; }

        public long Position { get; private set; }
    }

    public class MediaFileSource
    {
        internal readonly string FileName, ContentType;

        public MediaFileSource(string fileName, string contentType) { FileName = fileName; ContentType = contentType; }
    }

    public class FeedQuery
    {
        public FeedQuery() { }

        public FeedQuery(string uri) { Uri = new Uri(uri); }

        public Uri Uri { get; set; }

        internal virtual AtomFeed CreateFeed() { return new AtomFeed(); }
    }

    /// <summary>
    /// A service of the store: sign-in, queries, changes, and the asynchronous transfers whose
    /// progress and completion are raised on a worker thread.
    /// </summary>
    public class Service
    {
        private readonly string serviceName, applicationName;
        private readonly Dictionary<object, Transfer> transfers = new Dictionary<object, Transfer>();
        private GDataCredentials credentials;

        static Service() { StoreHost.Register(); }

        public Service(string serviceName, string applicationName)
        {
            this.serviceName = serviceName;
            this.applicationName = applicationName;
            RequestFactory = new GDataGAuthRequestFactory(serviceName, applicationName);
        }

        public event AsyncOperationCompletedEventHandler AsyncOperationCompleted;

        public event AsyncOperationProgressEventHandler AsyncOperationProgress;

        public IGDataRequestFactory RequestFactory { get; set; }

        private GDataRequestFactory Factory
        {
            get { return RequestFactory as GDataRequestFactory ?? new GDataRequestFactory(applicationName); }
        }

        public void setUserCredentials(string username, string password)
        {
            credentials = new GDataCredentials(username, password);
            GDataGAuthRequestFactory f = RequestFactory as GDataGAuthRequestFactory;
            if (f != null)
            {
                f.Credentials = credentials;
                f.Token = null;
            }
        }

        /// <summary>Signs in with the credentials given (ClientLogin) and returns the token.</summary>
        public string QueryAuthenticationToken()
        {
            GDataGAuthRequestFactory f = RequestFactory as GDataGAuthRequestFactory ?? new GDataGAuthRequestFactory(serviceName, applicationName);
            if (f.Credentials == null) f.Credentials = credentials;
            return Auth.ClientLogin(f);
        }

        public void SetAuthenticationToken(string token)
        {
            GDataGAuthRequestFactory f = RequestFactory as GDataGAuthRequestFactory;
            if (f != null) f.Token = token;
        }

        internal HttpWebRequest CreateRequest(string method, Uri uri, IEnumerable<string> headers)
        {
            return Factory.Create(method, uri, headers ?? Factory.CustomHeaders.ToArray());
        }

        /// <summary>The content at the address (a download or export).</summary>
        public Stream Query(Uri queryUri)
        {
            using (HttpWebResponse response = Http.Send(CreateRequest("GET", queryUri, null), null))
            {
                // The whole reply is copied into memory and the response is closed before
                // returning, so the caller gets a seekable stream; the library's Query hands back
                // the response stream itself.
                MemoryStream ms = new MemoryStream();
                response.GetResponseStream().CopyTo(ms);
                ms.Position = 0;
                return ms;
            }
        }

        internal AtomFeed QueryFeed(Uri uri, AtomFeed feed)
        {
            using (HttpWebResponse response = Http.Send(CreateRequest("GET", uri, null), null))
            using (Stream s = response.GetResponseStream())
                return feed.Load(XElement.Load(s), this);
        }

        internal virtual AtomFeed CreateFeed() { return new AtomFeed(); }

        public AtomEntry Insert(Uri feedUri, AtomEntry entry)
        {
            HttpWebRequest r = CreateRequest("POST", feedUri, null);
            r.ContentType = "application/atom+xml";
            return ReadEntry(Http.Send(r, Http.Xml(entry)));
        }

        /// <summary>Sends the entry to its edit link; the store keeps what the entry leaves out.</summary>
        public AtomEntry Update(AtomEntry entry)
        {
            HttpWebRequest r = CreateRequest("PUT", new Uri(entry.EditUri.Content), WithIfMatch(entry));
            r.ContentType = "application/atom+xml";
            return ReadEntry(Http.Send(r, Http.Xml(entry)));
        }

        public void Delete(Uri uri)
        {
            Http.Send(CreateRequest("DELETE", uri, null), null).Close();
        }

        public void Delete(AtomEntry entry)
        {
            Http.Send(CreateRequest("DELETE", new Uri(entry.EditUri.Content), WithIfMatch(entry)), null).Close();
        }

        private IEnumerable<string> WithIfMatch(AtomEntry entry)
        {
            List<string> headers = Factory.CustomHeaders.ToList();
            if (!string.IsNullOrEmpty(entry.Etag) && !headers.Any(h => h.StartsWith("If-Match", StringComparison.OrdinalIgnoreCase)))
                headers.Add("If-Match: " + entry.Etag);
            return headers;
        }

        internal AtomEntry ReadEntry(HttpWebResponse response)
        {
            using (response)
            using (Stream s = response.GetResponseStream())
            {
                string xml = new StreamReader(s, Encoding.UTF8).ReadToEnd();
                return xml.TrimStart().StartsWith("<") ? AtomEntry.Create(XElement.Parse(xml), this) : null;
            }
        }

        /// <summary>Downloads the address on a worker thread; completion carries the content.</summary>
        public void QueryStreamAync(Uri queryUri, DateTime ifModifiedSince, object userData)
        {
            string[] headers = Factory.CustomHeaders.ToArray();
            Run(userData, t =>
            {
                t.Request = CreateRequest("GET", queryUri, headers);
                if (ifModifiedSince > DateTime.MinValue) t.Request.IfModifiedSince = ifModifiedSince;
                using (HttpWebResponse response = Http.Send(t.Request, null))
                {
                    MemoryStream ms = new MemoryStream();
                    Copy(t, response.GetResponseStream(), ms, response.ContentLength);
                    ms.Position = 0;
                    return new AsyncOperationCompletedEventArgs(null, false, userData) { ResponseStream = ms };
                }
            });
        }

        /// <summary>Reads a feed on a worker thread; completion carries the feed.</summary>
        public void QueryFeedAsync(Uri feedUri, DateTime ifModifiedSince, object userData)
        {
            string[] headers = Factory.CustomHeaders.ToArray();
            Run(userData, t =>
            {
                // ifModifiedSince is not applied here, so the feed is always read in full; the
                // library sends it as If-Modified-Since, as QueryStreamAync does above.
                t.Request = CreateRequest("GET", feedUri, headers);
                using (HttpWebResponse response = Http.Send(t.Request, null))
                {
                    MemoryStream ms = new MemoryStream();
                    Copy(t, response.GetResponseStream(), ms, response.ContentLength);
                    ms.Position = 0;
                    return new AsyncOperationCompletedEventArgs(null, false, userData) { Feed = CreateFeed().Load(XElement.Load(ms), this) };
                }
            });
        }

        /// <summary>
        /// Sends the rest of the stream (from its position) as the body on a worker thread: POST for
        /// Insert, PUT for Update. Completion carries the entry the store answers with.
        /// </summary>
        public void StreamSendFeedAsync(Uri targetUri, Stream inputStream, GDataRequestType type, string contentType, string slugHeader, object userData, int chunkSize)
        {
            string[] headers = Factory.CustomHeaders.ToArray();
            Run(userData, t =>
            {
                t.Request = CreateRequest(type == GDataRequestType.Insert ? "POST" : "PUT", targetUri, headers);
                t.Request.ContentType = contentType;
                if (!string.IsNullOrEmpty(slugHeader)) t.Request.Headers["Slug"] = Uri.EscapeDataString(slugHeader);
                long length = inputStream.Length - inputStream.Position;
                t.Request.ContentLength = length;
                t.Request.AllowWriteStreamBuffering = false;
                try
                {
                    using (Stream s = t.Request.GetRequestStream()) Copy(t, inputStream, s, length);
                    HttpWebResponse response = (HttpWebResponse)t.Request.GetResponse();
                    MemoryStream ms = new MemoryStream();
                    using (response) response.GetResponseStream().CopyTo(ms);
                    ms.Position = 0;
                    string xml = Encoding.UTF8.GetString(ms.ToArray());
                    AtomEntry entry = xml.TrimStart().StartsWith("<entry") ? AtomEntry.Create(XElement.Parse(xml), this) : null;
                    ms.Position = 0;
                    return new AsyncOperationCompletedEventArgs(null, false, userData) { Entry = entry, ResponseStream = ms };
                }
                catch (WebException e)
                {
                    if (t.Cancelled) throw;
                    throw GDataRequestException.From(e);
                }
            });
        }

        /// <summary>Stops the transfer started with this user data; it completes as cancelled.</summary>
        public void CancelAsync(object userData)
        {
            Transfer t;
            lock (transfers) transfers.TryGetValue(userData, out t);
            if (t == null) return;
            t.Cancelled = true;
            HttpWebRequest r = t.Request;
            if (r != null) r.Abort();
        }

        private class Transfer
        {
            internal object UserData;
            internal volatile bool Cancelled;
            internal volatile HttpWebRequest Request;
        }

        private void Run(object userData, Func<Transfer, AsyncOperationCompletedEventArgs> work)
        {
            Transfer t = new Transfer { UserData = userData };
            lock (transfers) transfers[userData] = t;
            Thread thread = new Thread(() =>
            {
                AsyncOperationCompletedEventArgs result;
                try
                {
                    result = work(t);
                    if (t.Cancelled) result = new AsyncOperationCompletedEventArgs(null, true, userData);
                }
                catch (Exception e)
                {
                    result = new AsyncOperationCompletedEventArgs(t.Cancelled ? null : e, t.Cancelled, userData);
                }
                lock (transfers) transfers.Remove(userData);
                AsyncOperationCompletedEventHandler done = AsyncOperationCompleted;
                // Completion, like progress in Copy, is raised on this worker thread; the library
                // posts both through the synchronization context captured when the call started,
                // so handlers run on the caller's thread when it has one, such as a WinForms UI
                // thread.
                if (done != null) done(this, result);
            });
            thread.IsBackground = true;
            thread.Name = "GData transfer";
            thread.Start();
        }

        private void Copy(Transfer t, Stream from, Stream to, long total)
        {
            byte[] buffer = new byte[64 * 1024];
            long position = 0;
            int n;
            while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (t.Cancelled) throw new OperationCanceledException();
                to.Write(buffer, 0, n);
                position += n;
                AsyncOperationProgressEventHandler progress = AsyncOperationProgress;
                if (progress != null)
                    progress(this, new AsyncOperationProgressEventArgs(total, position, total > 0 ? (int)(position * 100 / total) : 0, t.UserData));
            }
        }
    }

    /// <summary>What the request classes (DocumentsRequest, ContactsRequest) need: account and paging.</summary>
    public class RequestSettings
    {
        internal readonly string Application;
        private readonly GDataCredentials credentials;
        private readonly string consumerKey, consumerSecret, token, tokenSecret;

        public RequestSettings(string applicationName, string userName, string passWord)
        {
            Application = applicationName;
            credentials = new GDataCredentials(userName, passWord);
        }

        public RequestSettings(string applicationName, string consumerKey, string consumerSecret, string token, string tokenSecret, string user, string domain)
        {
            Application = applicationName;
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.token = token;
            this.tokenSecret = tokenSecret;
        }

        public bool AutoPaging { get; set; }

        public int Maximum { get; set; }

        public int PageSize { get; set; }

        public bool UseSSL { get; set; }

        internal T Apply<T>(T service) where T : Service
        {
            if (credentials != null) service.setUserCredentials(credentials.Username, credentials.Password);
            else service.RequestFactory = new GOAuthRequestFactory(null, Application) { ConsumerKey = consumerKey, ConsumerSecret = consumerSecret, Token = token, TokenSecret = tokenSecret };
            return service;
        }

        /// <summary>The feed address asking for one page of PageSize entries.</summary>
        internal Uri Paged(string uri)
        {
            return new Uri(PageSize > 0 ? uri + (uri.Contains("?") ? "&" : "?") + "max-results=" + PageSize : uri);
        }
    }

    /// <summary>A feed read page by page as it is enumerated (AutoPaging), up to Maximum entries.</summary>
    public class Feed<T> where T : class
    {
        private readonly AtomFeed first;
        private readonly Service service;
        private readonly Func<AtomEntry, T> wrap;
        private readonly RequestSettings settings;

        internal Feed(Service service, Uri uri, RequestSettings settings, Func<AtomEntry, T> wrap)
        {
            this.service = service;
            this.settings = settings;
            this.wrap = wrap;
            first = service.QueryFeed(uri, service.CreateFeed());
        }

        public int TotalResults { get { return first.TotalResults; } }

        public IEnumerable<T> Entries
        {
            get
            {
                int count = 0;
                for (AtomFeed page = first; page != null; page = settings.AutoPaging && page.NextUri != null ? service.QueryFeed(page.NextUri, service.CreateFeed()) : null)
                {
                    foreach (AtomEntry e in page.Entries)
                    {
                        if (settings.Maximum > 0 && count++ >= settings.Maximum) yield break;
                        yield return wrap(e);
                    }
                }
            }
        }
    }
}

namespace Google.GData.Client.ResumableUpload
{
    /// <summary>Opens resumable upload sessions on the store.</summary>
    public class ResumableUploader
    {
        static ResumableUploader() { StoreHost.Register(); }

        public ResumableUploader() { }

        public static string CreateMediaRelation { get { return "http://schemas.google.com/g/2005#resumable-create-media"; } }

        public static string EditMediaRelation { get { return "http://schemas.google.com/g/2005#resumable-edit-media"; } }

        /// <summary>
        /// Neither event is raised in this stub, since it only opens sessions; the library raises
        /// them for the asynchronous uploads and updates a ResumableUploader runs.
        /// </summary>
        public event AsyncOperationCompletedEventHandler AsyncOperationCompleted;

        public event AsyncOperationProgressEventHandler AsyncOperationProgress;

        /// <summary>Posts the entry (title, media type and length) and returns the session address.</summary>
        public Uri InitiateUpload(Uri resumableUploadUri, Authenticator authentication, AtomEntry entry)
        {
            HttpWebRequest r = (HttpWebRequest)WebRequest.CreateDefault(StoreHost.Map(resumableUploadUri));
            r.Method = "POST";
            r.AllowAutoRedirect = false;
            r.ContentType = "application/atom+xml";
            Google.GData.Documents.DocumentEntry doc = entry as Google.GData.Documents.DocumentEntry;
            MediaFileSource media = doc == null ? null : doc.MediaSource;
            if (media != null)
            {
                r.Headers["X-Upload-Content-Type"] = media.ContentType;
                r.Headers["X-Upload-Content-Length"] = new FileInfo(media.FileName).Length.ToString();
            }
            authentication.Authorize(r);
            using (HttpWebResponse response = Http.Send(r, Http.Xml(entry)))
                return new Uri(response.Headers["Location"]);
        }
    }
}
