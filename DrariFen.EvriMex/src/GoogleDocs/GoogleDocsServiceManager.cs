using Google.Contacts;
using Google.Documents;
using Google.GData.AccessControl;
using Google.GData.Client;
using Google.GData.Client.ResumableUpload;
using Google.GData.Contacts;
using Google.GData.Documents;
using Google.GData.Extensions;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Message = DrariFen.EvriMex.MessageQueue.Message;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// Holds all session state in fields that callers read and write directly (the InProgress,
    /// Cancel and Terminate flags), and that the async event handlers also change. Methods marked
    /// Synchronized lock on this instance, so they run one at a time; a transfer method that polls
    /// inside such a method keeps the lock for the whole wait, so any other Synchronized call waits
    /// until that transfer ends. The event handlers are not Synchronized, so they can still run and
    /// clear the flags the loop waits on.
    /// </summary>
    public class GoogleDocsServiceManager
    {
        private const int MAX_RETRY_COUNT = 2;
        /// <summary>
        /// Set to true only as the last step of a login try block, and set to false by any login
        /// failure and by Logout. While it is true, Login and OAuth3LeggedLogin skip building the
        /// services again and only reload metadata.
        /// </summary>
        public bool LoggedIn;      

        #region GDataAPICallType

        /// <summary>
        /// Tags which operation failed inside a GDataCustomException, so OnGDocServerException
        /// subscribers can tell a failed upload from a failed ACL edit. Values run from 0 in
        /// declaration order, as the numbered comments show, so adding a member in the middle
        /// renumbers everything after it.
        /// </summary>
        public enum GDataAPICallType
        {
            Unknown = 0,
            IsOnline,           //1
            UserLogin,          //2
            UploadFile,
            DownloadFile,
            DownloadPDF,
            DeleteFile,         //6
            RenameFile,
            UpdateFile,
            StarUnStarFile,
            GetFileInfo,        //10
            UpdateDocInfo,
            RetrieveRevisions,
            CreateDirectory,
            RenameDirectory,    //14
            DeleteDirectory,    //15
            MoveFileToDirectory,//16
            MoveDirectoryInToDirectory, //17
            AddAclEntry,        //18
            RetrieveAclEntry,   //19
            RemoveAclEntry,     //20
            RetrieveContacts,   //21
            DownloadFeed,       //22
            RestoreFromTrash,   //23
            RestoreFromRevision, //24
            RetrieveSearchResult,//25
            NoFilesFound,       //26
            // The names the client uses for the same calls.
            Echo = IsOnline,
            /// <summary>
            /// These aliases share the integer value of the member they name (Echo is 1, Search is
            /// 25, MoveToFolder is 16), so a switch cannot list both names as separate cases, and
            /// Enum.ToString on such a value may print either name.
            /// </summary>
            Search = RetrieveSearchResult,
            MoveToFolder = MoveFileToDirectory,
        }
        #endregion

        /// <summary>
        /// Created when the type is first touched, so the constructor's reads of
        /// AutoShareSettingsManager run at that moment; a malformed ServerUrl makes new Uri throw
        /// there, which surfaces as a TypeInitializationException. Several methods call back
        /// through Instance instead of this, so code that makes a second instance still routes
        /// those calls to this one.
        /// </summary>
        public static readonly GoogleDocsServiceManager Instance = new GoogleDocsServiceManager();
        /// <summary>
        /// Null until Login or OAuth3LeggedLogin creates it, and set back to null by Logout; the
        /// next login then builds a fresh service and subscribes its event handlers again. Its
        /// RequestFactory carries the CustomHeaders that many methods here add and remove.
        /// </summary>
        private DocumentsService mDocumentsService = null;
        /// <summary>
        /// Used for spreadsheet exports in DownloadFile and DownloadFileAsync, where it replaces
        /// mDocumentsService as the querying service; it shares the same completion and progress
        /// handlers.
        /// </summary>
        private Service mSpreadsheetsService = null;
        /// <summary>
        /// Built only in the ClientLogin path from the stored email and password and passed into
        /// mClientLoginAuthenticator, which the resumable-upload methods use when the configured
        /// auth type is not three-legged OAuth.
        /// </summary>
        private GDataCredentials mGDataCredentials = null;

        /// <summary>
        /// Last errors per operation kind, written by the poll loops on timeout, cancel or
        /// terminate, and by the completion handler when the library reports an error. Upload and
        /// search clear theirs when they start; callers read them after a method reports failure.
        /// </summary>
        private Exception _lastUploadException = null;
        private Exception _lastDownloadException = null;
        private Exception _lastSearchException = null;

        /// <summary>
        /// Backing delegates for the events declared below: h feeds OnDocumentUploadProgress, i
        /// OnDocumentDownloadProgress, j OnSearchFeedDownloadProgress, k OnNewFolderCreated, n
        /// OnFolderDeleted, p OnNewAclEntryCreated, t OnAclEntryDeleted and u
        /// OnGDocServerException. Methods raise them by calling the field directly after a null
        /// check.
        /// </summary>
        private DocumentProgressHandler h;
        private DocumentProgressHandler i;
        private DocumentProgressHandler j;
        private NewFolderNotifyHandler k;
        private DeleteFolderNotifyHandler n;
        private NewAclEntryNotifyHandler p;
        private DeleteAclEntryNotifyHandler t;
        /// <summary>
        /// u is the error channel used throughout: nearly every catch block wraps the exception
        /// with the document id and a GDataAPICallType and invokes it when it has subscribers.
        /// </summary>
        private GDocServerExceptionHandler u;

        /// <summary>
        /// UploadInProgress and DownloadInProgress are set true just before an async call starts
        /// and cleared by the completion handler, by an error path, or by CancelAllRequests; the
        /// poll loops spin while they stay true. The AsyncError flags are reset before each
        /// transfer and set by timeout, cancel or a reported error, and decide whether the transfer
        /// returns a result.
        /// </summary>
        public bool UploadInProgress = false;
        public bool DownloadInProgress = false;
        public bool UploadAsyncError = false;
        public bool DownloadAsyncError = false;
        /// <summary>
        /// Set by CancelAllRequests. While set, the poll loops abort on their next tick and the
        /// progress handler stops raising progress events, and the final Synced or error event of a
        /// transfer is skipped too.
        /// </summary>
        public bool TerminateUploadAsyncProcess = false;
        public bool TerminateDownloadAsyncProcess = false;
        /// <summary>
        /// Set by CancelUploadFile or CancelAllRequests and read by the upload poll loop;
        /// UploadUnConvertibleDocumentAsync clears it both before it starts and after the loop
        /// ends, so a cancel aimed at one upload does not carry into the next.
        /// </summary>
        public bool CancelUploadAsyncProcess = false;

        /// <summary>
        /// SearchInProgress is cleared by the completion handler when a search feed arrives;
        /// CancelSearchInProgress makes the search loop cancel the async query on its next tick.
        /// </summary>
        public bool SearchInProgress = false;
        public bool CancelSearchInProgress = false;

        /// <summary>
        /// Latest progress percentage seen by the progress handler; only used in log lines.
        /// </summary>
        private long CurrentUploadPercentage = 0;
        private long CurrentDownloadPercentage = 0;

        /// <summary>
        /// Count of one-second poll iterations since the last progress event, because the progress
        /// handler sets them back to 0. A timeout therefore measures a stall, not total time: with
        /// a 60-second upload limit, a ten-minute upload that reports progress every few seconds
        /// keeps going, while one that reports nothing for 60 ticks is cancelled.
        /// </summary>
        public long UploadTimeoutTick = 0;
        public long DownloadTimeoutTick = 0;

        /// <summary>
        /// Set up by the constructor from the configured server address and ping timeout; the ping
        /// payload and options are prepared once and kept for the instance's lifetime.
        /// </summary>
        private Ping pingSender;
        private PingOptions pingOptions;
        private byte[] pingBuffer;
        private string pingHost;
        private int pingTimeout;

        /// <summary>
        /// Recreated on every successful login with the same progress and completion handlers as
        /// the services, so its events flow through the same flag and progress logic. It performs
        /// the InitiateUpload calls of the resumable-upload overloads that take a document type.
        /// </summary>
        public ResumableUploader mResumableUploader;
        /// <summary>
        /// Only one of these is set per login path: Login sets mClientLoginAuthenticator and
        /// OAuth3LeggedLogin sets mOAuth3LeggedAuthenticator. The resumable-upload methods pick one
        /// by ConfigManager's AuthType, so the login path used must match that setting.
        /// </summary>
        private ClientLoginAuthenticator mClientLoginAuthenticator;
        private OAuth3LeggedAuthenticator mOAuth3LeggedAuthenticator;
        /// <summary>
        /// Filled by the completion handler from the upload's response entry and returned by
        /// UploadUnConvertibleDocumentAsync; reset to null at the start of each upload so a failed
        /// upload cannot return the previous one's entry.
        /// </summary>
        private DocumentEntry LastUploadedDocumentEntry;
        /// <summary>
        /// Filled by the completion handler when a search feed arrives; GetFullTextSearchFeed
        /// clears it before each new query and reads the resource ids from it afterwards.
        /// </summary>
        private DocumentsFeed LastSearchedFeedResult;

        /// <summary>
        /// Each accessor below is Synchronized, which locks on this instance, so concurrent
        /// subscribes and unsubscribes cannot lose a handler while the delegate is recombined. This
        /// event carries upload progress from the upload method and the progress handler.
        /// </summary>
        public event DocumentProgressHandler OnDocumentUploadProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                h += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                h -= value;
            }
        }
        /// <summary>
        /// Raised with Downloading, Synced, DownloadError or Queued states by the download methods,
        /// the progress handler, UpdateDocumentQueuedStatus and SendDownloadFileProgressDone.
        /// </summary>
        public event DocumentProgressHandler OnDocumentDownloadProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                i += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                i -= value;
            }
        }
        /// <summary>
        /// Raised once when a search starts and then for each progress event whose user state is
        /// marked as a search; it is not muted by the upload or download terminate flags inside the
        /// progress handler.
        /// </summary>
        public event DocumentProgressHandler OnSearchFeedDownloadProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                j += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                j -= value;
            }
        }

        public event NewFolderNotifyHandler OnNewFolderCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                k += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                k -= value;
            }
        }

        /// <summary>
        /// Raised by DeleteDirectory with the folder name and id, only after the server delete call
        /// has returned.
        /// </summary>
        public event DeleteFolderNotifyHandler OnFolderDeleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                n += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                n -= value;
            }
        }

        /// <summary>
        /// Raised by AddAclEntry once the re-read ACL feed shows the new scope, and by
        /// AddOrUpdateAclEntries for updated and newly inserted entries; subscribers receive the
        /// caller's entry, not the server's copy.
        /// </summary>
        public event NewAclEntryNotifyHandler OnNewAclEntryCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                p += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                p -= value;
            }
        }

        /// <summary>
        /// Raised by the remove methods for each deleted entry, and by AddOrUpdateAclEntries just
        /// before an add event when a role changes, so a role change appears to subscribers as a
        /// remove followed by an add.
        /// </summary>
        public event DeleteAclEntryNotifyHandler OnAclEntryDeleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                t += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                t -= value;
            }
        }

        /// <summary>
        /// The shared failure channel; each raise wraps the cause in a GDataCustomException
        /// carrying the document id or file name and the operation type.
        /// </summary>
        public event GDocServerExceptionHandler OnGDocServerException
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                u += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                u -= value;
            }
        }

        /// <summary>
        /// Prefix glued straight onto host names when feed URLs are built, for example HttpProtocol
        /// plus "docs.google.com/feeds/...", so a new value must keep the trailing "://".
        /// </summary>
        public string HttpProtocol
        {
            get { return mHttpProtocol; }
            set { mHttpProtocol = value; }            
        }

        public Exception LastUploadException
        {
            get { return _lastUploadException; }
            set { _lastUploadException = value; }
        }

        public Exception LastDownloadException
        {
            get { return _lastDownloadException; }
            set { _lastDownloadException = value; }
        }

        public Exception LastSearchException
        {
            get { return _lastSearchException; }
            set { _lastSearchException = value; }
        }

        /// <summary>
        /// Defaults that the constructor overwrites from settings. They are compared against the
        /// per-second tick counters, so each unit is one poll iteration of about one second; the
        /// search loop also uses the download limit.
        /// </summary>
        private int kDownloadTimeoutInSec = 30;
        private int kUploadTimeoutInSec = 60;

        private string mHttpProtocol = "https://";
        /// <summary>
        /// Returned by RetrieveAllContacts; cleared and refilled only when that method is asked to
        /// go to the server, so it is empty until the first forced fetch.
        /// </summary>
        private List<Contact> UserContactList = new List<Contact>();
        /// <summary>
        /// Holds the path being uploaded from the start of an upload until its poll loop ends;
        /// empty otherwise.
        /// </summary>
        public string CurrentUploadFilePath = String.Empty;

        /// <summary>
        /// Only stores the values in the auth manager; they take effect on the next Login, which
        /// reads them, and do nothing to a session that is already logged in, since Login skips its
        /// setup while LoggedIn is true.
        /// </summary>
        public void SetUserCredentials(string userEmail, string password)
        {
            GoogleDocsAuthManager.Instance.UserEmail = userEmail;
            GoogleDocsAuthManager.Instance.Password = password;
        }

        /// <summary>
        /// Reads server address, ping timeout and transfer timeouts from AutoShareSettingsManager,
        /// so those settings must be loaded before Instance is first used.
        /// </summary>
        public GoogleDocsServiceManager()
        {
            Uri serverUri = new Uri(AutoShareSettingsManager.Instance.ServerUrl);
            pingSender = new Ping();
            pingOptions = new PingOptions();
            // Only the host part of the configured server URL is kept, as a ping needs a host and
            // not a full URL.
            pingHost = serverUri.Host;

            pingTimeout = AutoShareSettingsManager.Instance.PingTimeout;
            kDownloadTimeoutInSec = AutoShareSettingsManager.Instance.DownloadTimeout;
            kUploadTimeoutInSec = AutoShareSettingsManager.Instance.UploadTimeout;

            // A fixed 32-byte ASCII payload prepared once for pings.
            pingBuffer = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            pingOptions.DontFragment = true;
        }
        
        /// <summary>
        /// ClientLogin sign-in. The first block runs only when not yet logged in: it fetches
        /// credentials, builds both services once, installs request factories carrying any captcha
        /// token and answer, asks the server for auth tokens, and prepares the resumable uploader
        /// and its authenticator. Each known auth failure falls back to cached metadata, reports a
        /// UserLogin error and rethrows. The second block runs whenever LoggedIn is true, including
        /// repeat calls that skipped the first, and loads metadata, records the user type and
        /// starts an avatar download thread.
        /// </summary>
        public void Login(string captchaToken, string captchAnswer)
        {
            if (!LoggedIn)
            {
   
                try
                {
                    GoogleDocsAuthManager.Instance.GetGDataCredentials();

                    // Creating the services and attaching handlers only when the field is null
                    // keeps the same handler from being attached twice on a repeat login, which
                    // would make every completion and progress event run twice.
                    if (mDocumentsService == null)
                    {
                        mDocumentsService = new DocumentsService(GoogleDocsAuthManager.Instance.ApplicationName);
                        mDocumentsService.AsyncOperationCompleted +=
                            new AsyncOperationCompletedEventHandler(GoogleDocsService_AsyncOperationCompleted);
                        mDocumentsService.AsyncOperationProgress +=
                            new AsyncOperationProgressEventHandler(GoogleDocsService_AsyncOperationProgress);
                    }
                    if (mSpreadsheetsService == null)
                    {
                        mSpreadsheetsService = new Service(ServiceNames.SpreadSheets, GoogleDocsAuthManager.Instance.ApplicationName);
                        mSpreadsheetsService.AsyncOperationCompleted +=
                            new AsyncOperationCompletedEventHandler(GoogleDocsService_AsyncOperationCompleted);
                        mSpreadsheetsService.AsyncOperationProgress +=        
                            new AsyncOperationProgressEventHandler(GoogleDocsService_AsyncOperationProgress);
                    }

                    // Request factories are replaced on every attempt, so a retry after
                    // CaptchaRequiredException can pass the captcha token and the user's answer in
                    // the new factory.
                    mDocumentsService.RequestFactory = GoogleDocsAuthManager.Instance.GetDocumentsRequestFactory(captchaToken, captchAnswer);
                    mDocumentsService.setUserCredentials(GoogleDocsAuthManager.Instance.UserEmail, GoogleDocsAuthManager.Instance.Password);
                    
                    mSpreadsheetsService.RequestFactory = GoogleDocsAuthManager.Instance.GetSpreadSheetsRequestFactory(captchaToken, captchAnswer);
                    mSpreadsheetsService.setUserCredentials(GoogleDocsAuthManager.Instance.UserEmail, GoogleDocsAuthManager.Instance.Password);

                    string docAuthToken = string.Empty;
                    // This is the network step of ClientLogin; authentication failures thrown here
                    // drop into the matching catch blocks below.
                    docAuthToken = mDocumentsService.QueryAuthenticationToken();
                    mDocumentsService.SetAuthenticationToken(docAuthToken);

                    // A null token is turned into ServiceUnavailableException, which the catch
                    // below handles like any other login failure.
                    if (docAuthToken == null)
                    {
                        throw new ServiceUnavailableException("Google service not available");
                    }
                    
                    string sAuthToken = string.Empty;
                    sAuthToken = mSpreadsheetsService.QueryAuthenticationToken();
                    mSpreadsheetsService.SetAuthenticationToken(sAuthToken);

                    // The same email and password are packaged again for the ClientLogin
                    // authenticator used by the resumable-upload calls.
                    mGDataCredentials = new GDataCredentials(GoogleDocsAuthManager.Instance.UserEmail, GoogleDocsAuthManager.Instance.Password);
                    mResumableUploader = new ResumableUploader();
                    mResumableUploader.AsyncOperationProgress += new AsyncOperationProgressEventHandler(GoogleDocsService_AsyncOperationProgress);
                    mResumableUploader.AsyncOperationCompleted += new AsyncOperationCompletedEventHandler(GoogleDocsService_AsyncOperationCompleted);
                    mClientLoginAuthenticator = new ClientLoginAuthenticator(
                            GoogleDocsAuthManager.Instance.ApplicationName, ServiceNames.Documents, mGDataCredentials);

                    // Reached only after every step above has passed, so a throw anywhere leaves
                    // LoggedIn false.
                    LoggedIn = true;
                }
                catch (InvalidCredentialsException ex)
                {
                    // Every specific auth failure follows the same pattern: load the cached
                    // metadata so the UI can still show the last known state, mark not logged in,
                    // report it as a UserLogin error on u, and rethrow to the caller.
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    LoggedIn = false;
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (AccountDeletedException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (AccountDisabledException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (NotVerifiedException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (TermsNotAgreedException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (ServiceUnavailableException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (CaptchaRequiredException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (AuthenticationException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (Exception ex)
                {
                    // checking web exception before throw the exception up
                    CheckWebException(ex);
                    // Unlike the specific catches, an unexpected exception is not reported on u;
                    // CheckWebException only flags the server as disconnected when the cause is a
                    // network-level failure.
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    LoggedIn = false;
                    throw ex;
                }
            }
            // Runs after a fresh login and also on any repeat call while already logged in, so
            // each call reloads metadata and restarts the avatar download.
            if (LoggedIn)
            {
                try
                {
                    //Metadata loading will do here to avoid tie to set two accountlist
                    GoogleDocsMetadataManager.Instance.LoadMetaData(GoogleDocsAuthManager.Instance.UserEmail);

                    //Update usertype for old accounts
                    if (GoogleDocsMetadataManager.Instance.IsPremiumUser)
                    {
                        // The user type is stored as the string "1" or "0" depending on the
                        // premium flag from the loaded metadata.
                        ConfigManager.Instance.SetUserType(GoogleDocsAuthManager.Instance.UserEmail, String.Format("{0}", 1));
                    }
                    else
                    {
                        ConfigManager.Instance.SetUserType(GoogleDocsAuthManager.Instance.UserEmail, String.Format("{0}", 0));
                    }

                    //Download Team's avatar
                    ThreadStart tsStart = delegate
                    {
                        DownloadAvatarThumbnails();
                    };

                    // Avatar downloads run on their own thread so login returns without waiting on
                    // the contacts feed; the thread is not marked as background, so it keeps the
                    // process alive until it finishes.
                    Thread tThread = new Thread(tsStart);
                    tThread.Name = "DownloadAvatarThumbnails";
                    tThread.Start();
                }
                catch (Exception ex)
                {
                    // Failures after sign-in are only logged; the session stays logged in.
                    DBG.ERROR(ex.ToString());
                }
            }
        }
        
        /// <summary>
        /// Runs a single documents-list query with a local service and a two-legged OAuth
        /// authenticator that signs the query URI; the result is only counted and none of the
        /// session fields or LoggedIn change. Errors are logged only.
        /// </summary>
        public void OAuth2LeggedLogin(string captchaToken, string captchAnswer)
        {
            string nonce = string.Empty;
            
            DocumentsService documentsDataService = new DocumentsService(GoogleDocsAuthManager.Instance.ApplicationName);
            OAuth2LeggedAuthenticator authenticator = GoogleDocsAuthManager.Instance.GetOAuth2LeggedAuthenticator(nonce);

            try
            {
                documentsDataService.RequestFactory = GoogleDocsAuthManager.Instance.GetDocumentsRequestFactory(captchaToken, captchAnswer);
                DocumentsListQuery query = new DocumentsListQuery();
                // The authenticator adds its signature to the URI itself, so the query is sent
                // with the signed URI instead of a signed header.
                query.Uri = authenticator.ApplyAuthenticationToUri(new Uri(DocumentsListQuery.documentsBaseUri));
                DocumentsFeed docFeed = documentsDataService.Query(query);

                if (docFeed != null)
                {
                    int count = docFeed.Entries.Count;
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }
        
        /// <summary>
        /// Runs the whole three-legged OAuth exchange in one method: request token, authorization
        /// redirect, then access token, each step signed by a fresh authenticator from the auth
        /// manager. None of the tokens it gets are kept in fields and LoggedIn is unchanged; any
        /// exception is logged and ends the run.
        /// </summary>
        public void OAuth3LeggedLoginTest(string captchaToken, string captchAnswer)
        {            
            string strAccessTokenReturned = "oauth_token=";
            string tokenKeyReturned = string.Empty;
            string tokenSecretReturned = string.Empty;
            string strRequestTokenReturned = string.Empty;
            string strRequestTokenSecretReturned = string.Empty;
            string authorizeUrl = string.Empty;

            OAuth3LeggedAuthenticator authenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(false);
            
            try
            {
                string parameters1 = "scope=" + OAuthUtil.UrlEncodeString(GoogleDocsAuthManager.Instance.ScopeUrls);
                string escapedCallBack = OAuthUtil.UrlEncodeString(GoogleDocsAuthManager.Instance.CallbackParam);

                authenticator.OAuthCallBack = escapedCallBack;
                authenticator.OAuthDisplayName = GoogleDocsAuthManager.Instance.DisplayNameParam;

                HttpWebRequest reqRequest = authenticator.CreateHttpWebRequest(
                    "GET",
                    new Uri(GoogleDocsAuthManager.Instance.RequestTokenUrl + "?" + parameters1));
                reqRequest.ContentType = "application/atom+xml";

                HttpWebResponse reqResponse = reqRequest.GetResponse() as HttpWebResponse;

                if (reqResponse != null)
                {
                    if (HttpStatusCode.OK == reqResponse.StatusCode)
                    {
                        string tokenReturned = string.Empty;
                        Stream stream = reqResponse.GetResponseStream();
                        if (stream != null)
                        {
                            StreamReader sr = new StreamReader(stream);
                            tokenReturned = sr.ReadToEnd();
                            sr.Close();
                        }

                        if (!string.IsNullOrEmpty(tokenReturned))
                        {
                            NameValueCollection parameters = HttpUtility.ParseQueryString(tokenReturned);
                            tokenKeyReturned = OAuthUtil.UrlEncodeString(parameters["access_token"]);
                            tokenSecretReturned = OAuthUtil.UrlEncodeString(parameters["access_token_secret"]);
                        }
                    }
                }

                // The stored tokens are replaced before the authenticator is rebuilt with true, so
                // the next request is signed with the token pair just parsed.
                GoogleDocsAuthManager.Instance.UpdateAccessTokens(tokenKeyReturned, tokenSecretReturned);
                authenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(true);

                HttpWebRequest reqRequest2 = authenticator.CreateHttpWebRequest(
                    "GET",
                    new Uri(GoogleDocsAuthManager.Instance.AuthorizeRequestTokenUrl + "?" + strAccessTokenReturned + tokenKeyReturned + "&hd=gartelix.example"));
                reqRequest2.ContentType = "application/atom+xml";
                HttpWebResponse reqResponse2 = reqRequest2.GetResponse() as HttpWebResponse;

                if ((reqResponse2 != null && reqResponse2.StatusCode == HttpStatusCode.Found) ||
                    reqResponse2.StatusCode == HttpStatusCode.TemporaryRedirect)
                {
                    authorizeUrl = reqResponse2.Headers["Location"];
                }

                if (!string.IsNullOrEmpty(authorizeUrl))
                {
                    // The authorization URL comes from the redirect's Location header and is
                    // handed to the landing page so the user can approve access.
                    Landing.DoRedirectLanding(authorizeUrl);
                }               

                string strVerifierToken = string.Empty;

                authenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(true);
                authenticator.OAuthVerifier = strVerifierToken;

                HttpWebRequest reqRequest3 = authenticator.CreateHttpWebRequest(
                    "GET",
                    new Uri(GoogleDocsAuthManager.Instance.AccessTokenUrl));
                reqRequest3.ContentType = "application/atom+xml";
                HttpWebResponse reqResponse3 = reqRequest3.GetResponse() as HttpWebResponse;

                if (reqResponse3 != null)
                {
                    if (HttpStatusCode.OK == reqResponse3.StatusCode)
                    {
                        string tokenReturned = string.Empty;
                        Stream stream = reqResponse3.GetResponseStream();
                        if (stream != null)
                        {
                            StreamReader sr = new StreamReader(stream);
                            tokenReturned = sr.ReadToEnd();
                            sr.Close();
                        }

                        if (!string.IsNullOrEmpty(tokenReturned))
                        {
                            NameValueCollection parameters = HttpUtility.ParseQueryString(tokenReturned);
                            string accessToken = OAuthUtil.UrlEncodeString(parameters["access_token"]);
                            string accessTokenSecret = OAuthUtil.UrlEncodeString(parameters["access_token_secret"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Three-legged OAuth sign-in using tokens already stored in the auth manager, normally by
        /// GenerateOAuthAccessToken. Unlike Login, this method sends no token query of its own; it
        /// swaps in OAuth request factories, recreates the uploader and takes the OAuth
        /// authenticator, so LoggedIn becomes true without a server round trip here. Failure
        /// handling and the metadata step match Login, but no avatar thread is started.
        /// </summary>
        public void OAuth3LeggedLogin(string captchaToken, string captchAnswer)
        {
            if (!LoggedIn)
            {

                try
                {
                    // Both factories are fetched before anything is created, so an exception here
                    // leaves the existing service objects untouched.
                    GOAuthRequestFactory docRequestFactory = GoogleDocsAuthManager.Instance.GetGOAuthDocumentsRequestFactory(captchaToken, captchAnswer);
                    GOAuthRequestFactory ssRequestFactory = GoogleDocsAuthManager.Instance.GetGOAuthSpreadSheetsRequestFactory(captchaToken, captchAnswer);
                    
                    if (mDocumentsService == null)
                    {
                        mDocumentsService = new DocumentsService(GoogleDocsAuthManager.Instance.ApplicationName);
                        mDocumentsService.AsyncOperationCompleted +=
                            new AsyncOperationCompletedEventHandler(GoogleDocsService_AsyncOperationCompleted);
                        mDocumentsService.AsyncOperationProgress +=
                            new AsyncOperationProgressEventHandler(GoogleDocsService_AsyncOperationProgress);
                    }
                    if (mSpreadsheetsService == null)
                    {
                        mSpreadsheetsService = new Service(ServiceNames.SpreadSheets, GoogleDocsAuthManager.Instance.ApplicationName);
                        mSpreadsheetsService.AsyncOperationCompleted +=
                            new AsyncOperationCompletedEventHandler(GoogleDocsService_AsyncOperationCompleted);
                        mSpreadsheetsService.AsyncOperationProgress +=
                            new AsyncOperationProgressEventHandler(GoogleDocsService_AsyncOperationProgress);
                    }

                    // Unlike Login, no credentials or auth tokens are set on the services; the
                    // OAuth factories sign each request.
                    mDocumentsService.RequestFactory = docRequestFactory;
                    mSpreadsheetsService.RequestFactory = ssRequestFactory;
                    mResumableUploader = new ResumableUploader();
                    mResumableUploader.AsyncOperationProgress += new AsyncOperationProgressEventHandler(GoogleDocsService_AsyncOperationProgress);
                    mResumableUploader.AsyncOperationCompleted += new AsyncOperationCompletedEventHandler(GoogleDocsService_AsyncOperationCompleted);

                    // Passing true asks for an authenticator built on the stored access tokens;
                    // the resumable-upload methods use it when the configured auth type is
                    // three-legged OAuth.
                    mOAuth3LeggedAuthenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(true);

                    LoggedIn = true;
                }
                catch (InvalidCredentialsException ex)
                {
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    LoggedIn = false;
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (AccountDeletedException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (AccountDisabledException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (NotVerifiedException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (TermsNotAgreedException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (ServiceUnavailableException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (CaptchaRequiredException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (AuthenticationException ex)
                {
                    LoggedIn = false;
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.UserLogin, ex));
                    throw ex;
                }
                catch (Exception ex)
                {
                    // checking web exception before we throw the exception up
                    CheckWebException(ex);
                    this.LoadOfflineMetadata(GoogleDocsAuthManager.Instance.UserEmail);
                    LoggedIn = false;
                    throw ex;
                }
            }
            // Runs after a fresh OAuth login and on repeat calls while logged in; errors here are
            // only logged.
            if (LoggedIn)
            {
                try
                {
                    //Metadata loading will do here to avoid tie to set two accountlist
                    GoogleDocsMetadataManager.Instance.LoadMetaData(GoogleDocsAuthManager.Instance.UserEmail);

                    //Update usertype for old accounts
                    if (GoogleDocsMetadataManager.Instance.IsPremiumUser)
                    {
                        ConfigManager.Instance.SetUserType(GoogleDocsAuthManager.Instance.UserEmail, String.Format("{0}", 1));
                    }
                    else
                    {
                        ConfigManager.Instance.SetUserType(GoogleDocsAuthManager.Instance.UserEmail, String.Format("{0}", 0));
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.ToString());
                }
            }
        }

        /// <summary>
        /// First OAuth step. Sends a signed request to the request-token URL with the scope list
        /// and callback, parses the form-encoded reply and returns the token and secret. Returns
        /// true only when no exception occurred and both values are non-empty; on false both out
        /// values may be empty.
        /// </summary>
        public bool GenerateOAuthRequestToken(out string requestToken, out string requestTokenSecret)
        {
            bool requestOK = true;
            requestToken = string.Empty;
            requestTokenSecret = string.Empty;

            OAuth3LeggedAuthenticator authenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(false);
            // Scope and callback are percent-encoded before use, because they go into a query
            // string and into the signature.
            string parameters1 = "scope=" + OAuthUtil.UrlEncodeString(GoogleDocsAuthManager.Instance.ScopeUrls);
            string escapedCallBack = OAuthUtil.UrlEncodeString(GoogleDocsAuthManager.Instance.CallbackParam);

            authenticator.OAuthCallBack = escapedCallBack;
            authenticator.OAuthDisplayName = GoogleDocsAuthManager.Instance.DisplayNameParam;

            try
            {
                HttpWebRequest reqRequest = authenticator.CreateHttpWebRequest(
                    "GET",
                    new Uri(GoogleDocsAuthManager.Instance.RequestTokenUrl + "?" + parameters1));
                reqRequest.ContentType = "application/atom+xml";

                HttpWebResponse reqResponse = reqRequest.GetResponse() as HttpWebResponse;

                // Any non-OK status or missing response leaves the outputs empty, which the final
                // check turns into false.
                if (reqResponse != null && reqResponse.StatusCode == HttpStatusCode.OK)
                {
                    string tokenReturned = string.Empty;
                    Stream stream = reqResponse.GetResponseStream();
                    if (stream != null)
                    {
                        StreamReader sr = new StreamReader(stream);
                        tokenReturned = sr.ReadToEnd();
                        sr.Close();
                    }

                    if (!string.IsNullOrEmpty(tokenReturned))
                    {
                        NameValueCollection parameters = HttpUtility.ParseQueryString(tokenReturned);
                        // ParseQueryString decodes the values and UrlEncodeString encodes them
                        // again, so the caller gets the encoded form; a token containing a space,
                        // for example, comes back with it as %20.
                        requestToken = OAuthUtil.UrlEncodeString(parameters["oauth_token"]);
                        requestTokenSecret = OAuthUtil.UrlEncodeString(parameters["oauth_token_secret"]);
                    }
                }

            }
            catch (Exception ex)
            {
                requestOK = false;
                DBG.ERROR(ex.ToString());
            }

            // Covers the case where the server answered OK but the body was empty or lacked either
            // key.
            if (string.IsNullOrEmpty(requestToken) || string.IsNullOrEmpty(requestTokenSecret))
            {
                requestOK = false;
            }

            return requestOK;
        }

        /// <summary>
        /// Second OAuth step. Stores the request token pair so the authenticator signs with it,
        /// then calls the authorize URL without following redirects and returns the Location of a
        /// 302 or 307 reply as the page the user must open. Returns false on any exception or when
        /// no Location was found.
        /// </summary>
        public bool AuthorizeOAuthRequestToken(string emailDomain, string requestToken, string requestTokenSecret, out string authorizeUrl)
        {
            bool requestOK = true;
            authorizeUrl = string.Empty;
            string strOAuthTokenParam = "oauth_token=";
            string strEmailDomainParam = "hd=";

            // Must come before GetOAuth3LeggedAuthenticator(true), which builds its signer from
            // the tokens stored here.
            GoogleDocsAuthManager.Instance.UpdateAccessTokens(requestToken, requestTokenSecret);
            OAuth3LeggedAuthenticator authenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(true);

            try
            {
                // For token "abc" the query is "?oauth_token=abc", and "&hd=" plus the domain is
                // added only when a domain is given, which limits sign-in to accounts of that
                // domain.
                string requestParam = "?" + strOAuthTokenParam + requestToken;
                if (!string.IsNullOrEmpty(emailDomain))
                {
                    requestParam += "&" + strEmailDomainParam + emailDomain;
                }

                HttpWebRequest reqRequest2 = authenticator.CreateHttpWebRequest(
                    "GET",
                    new Uri(GoogleDocsAuthManager.Instance.AuthorizeRequestTokenUrl + requestParam));
                reqRequest2.ContentType = "application/atom+xml";
                HttpWebResponse reqResponse2 = reqRequest2.GetResponse() as HttpWebResponse;

                // Only a redirect counts as success; a 200 page leaves authorizeUrl empty and the
                // method returns false.
                if ((reqResponse2 != null && reqResponse2.StatusCode == HttpStatusCode.Found) ||
                    reqResponse2.StatusCode == HttpStatusCode.TemporaryRedirect)
                {
                    authorizeUrl = reqResponse2.Headers["Location"];
                }
            }
            catch (Exception ex)
            {
                requestOK = false;
                DBG.ERROR(ex.ToString());
            }

            if (string.IsNullOrEmpty(authorizeUrl))
            {
                requestOK = false;
            }

            return requestOK;
        }

        /// <summary>
        /// Third OAuth step. Signs an access-token request with the stored request token plus the
        /// verifier from the authorization page, and on a 200 reply stores the returned pair in the
        /// auth manager as the session tokens. Returns false only when an exception is thrown, so a
        /// non-OK or empty reply still returns true with empty outputs; callers check that
        /// accessToken is non-empty.
        /// </summary>
        public bool GenerateOAuthAccessToken(string emailDomain, string oAuthToken, string oAuthTokenSecret, string oAuthVerifierToken, out string accessToken, out string accessTokenSecret)
        {
            bool requestOK = true;
            accessToken = string.Empty;
            accessTokenSecret = string.Empty;

            OAuth3LeggedAuthenticator authenticator = GoogleDocsAuthManager.Instance.GetOAuth3LeggedAuthenticator(true);
            // The verifier is what ties this request to the user's approval; it must be the value
            // returned to the callback after the authorize step.
            authenticator.OAuthVerifier = oAuthVerifierToken;
            
            try
            {
                HttpWebRequest reqRequest3 = authenticator.CreateHttpWebRequest(
                    "GET",
                    new Uri(GoogleDocsAuthManager.Instance.AccessTokenUrl));

                reqRequest3.ContentType = "application/atom+xml";
                HttpWebResponse reqResponse3 = reqRequest3.GetResponse() as HttpWebResponse;

                if (reqResponse3 != null && reqResponse3.StatusCode == HttpStatusCode.OK)
                {
                    string tokenReturned = string.Empty;
                    Stream stream = reqResponse3.GetResponseStream();
                    if (stream != null)
                    {
                        StreamReader sr = new StreamReader(stream);
                        tokenReturned = sr.ReadToEnd();
                        sr.Close();
                    }

                    if (!string.IsNullOrEmpty(tokenReturned))
                    {
                        NameValueCollection parameters = HttpUtility.ParseQueryString(tokenReturned);
                        // Unlike the request-token step, these values are kept as ParseQueryString
                        // decoded them, without encoding them again.
                        accessToken = parameters["oauth_token"];
                        accessTokenSecret = parameters["oauth_token_secret"];
                        // The session's requests are signed with these from now on (OAuth3LeggedLogin).
                        GoogleDocsAuthManager.Instance.UpdateAccessTokens(accessToken, accessTokenSecret);
                    }
                }
            }
            catch (Exception ex)
            {
                requestOK = false;
                DBG.ERROR(ex.ToString());
            }

            return requestOK;
        }
        
        //Load XML format meta data from local cache file
        private void LoadOfflineMetadata(string userEmail)
        {
            // Called from every login catch block, and repeats the post-login steps without a
            // server: metadata comes from the local cache and the user type is written as "1" or
            // "0".
            GoogleDocsMetadataManager.Instance.LoadMetaData(userEmail);

            //Update usertype for old accounts
            if (GoogleDocsMetadataManager.Instance.IsPremiumUser)
            {
                ConfigManager.Instance.SetUserType(userEmail, String.Format("{0}", 1));
            }
            else
            {
                ConfigManager.Instance.SetUserType(userEmail, String.Format("{0}", 0));
            }
        }

        /// <summary>
        /// Forces a fresh contacts fetch with avatar saving; run on the thread started at the end
        /// of Login.
        /// </summary>
        private void DownloadAvatarThumbnails()
        {
            GoogleDocsServiceManager.Instance.RetrieveAllContacts(true, true);
        }

        /// <summary>
        /// Lets other classes report a failure through the same OnGDocServerException event, with
        /// the same document id, operation type and cause shape used here.
        /// </summary>
        public void NotifyServerError(string gDocID, GDataAPICallType type, Exception e)
        {
            if (u != null) u(this, new GDataCustomException(gDocID, type, e));
        }

        /// <summary>
        /// Only LoggedIn and the documents service are reset; the spreadsheets service, uploader
        /// and authenticators stay until the next login replaces or reuses them.
        /// </summary>
        public void Logout()
        {
            LoggedIn = false;
            mDocumentsService = null;
        }

        /// <summary>
        /// Raises every stop flag so each running poll loop ends on its next one-second tick, and
        /// also clears the InProgress flags the loops test. The Terminate flags also mute progress
        /// and final status events.
        /// </summary>
        public void CancelAllRequests()
        {
            SearchInProgress = false;
            UploadInProgress = false;
            DownloadInProgress = false;
            CancelSearchInProgress = true;
            CancelUploadAsyncProcess = true;
            TerminateUploadAsyncProcess = true;
            TerminateDownloadAsyncProcess = true;
            // Blocks the caller for two seconds so polling loops on other threads get at least one
            // tick to see the flags before this returns.
            Thread.Sleep(2000);//Waiting it done!
        }

        /// <summary>
        /// Retrieves Acl for given gdoc id.
        /// </summary>
        /// <param name="gDocId">Resource Id of the document as specified by Google</param>
        /// <returns>List of acl entries</returns>
        public List<FileAccessEntry> RetrieveAcl(string gDocId)
        {
            //Id of Documents: ID looks like document%3A{gDocId}
            //Uri looks like: https://docs.google.com/feeds/default/private/full/document%3A<gdocId>/acl
            string aclUri = HttpProtocol + "docs.google.com/feeds/default/private/full/document%3A" + gDocId + "/acl";
            // The cache folder comes from a special-path template filled with the primary account
            // email and the document id, so each document's ACL files live in their own folder.
            string savePath = String.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataFiles_Acl]"), ConfigManager.Instance.PrimaryEmail, gDocId);
            // Goes through Instance, so the lock taken by the Synchronized overload is on the
            // shared instance.
            return Instance.RetrieveAcl(gDocId, aclUri, savePath);
        }

        /// <summary>
        /// Retrieves Acl information for gven aclEntryUri
        /// </summary>
        /// <param name="gDocId">gDocId for the document as spcified by Google</param>
        /// <param name="aclEntryUri">documentEntry's editUri where access entries for shared documents can be found</param>
        /// <returns>List of acl entries.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<FileAccessEntry> RetrieveAcl(string gDocId, string aclEntryUri, string savePath)
        {
            // Reads the document's ACL feed and keeps a per-entry XML cache file in savePath in
            // step with it. Entries that pass IsValid go into the returned list; every entry whose
            // file path stays inside savePath is also written to disk. Cache files whose scope no
            // longer appears on the server are deleted afterwards, but only when the feed had at
            // least one entry, so an empty feed leaves the cache as it was. Errors are reported on
            // u and the entries gathered so far are returned.
            List<FileAccessEntry> accessEntries = new List<FileAccessEntry>();
            if (!Directory.Exists(savePath))
                Directory.CreateDirectory(savePath);
            // Snapshot of the cache files as full paths; GetFileSystemEntries prefixes them with
            // savePath in the same form Path.Combine builds below, so a processed entry can be
            // removed from the set by exact path.
            HashSet<string> emails = new HashSet<string>(Directory.GetFileSystemEntries(savePath, "*.memeoacl"));
            try
            {
                if (!string.IsNullOrEmpty(aclEntryUri))
                {
                    AclQuery query = new AclQuery(aclEntryUri);
                    AclFeed resultFeed = mDocumentsService.Query(query) as AclFeed;
                    if (resultFeed != null && resultFeed.Entries.Count > 0)
                    {
                        foreach (AclEntry aclEntry in resultFeed.Entries)
                        {   
                            FileAccessEntry faEntry = new FileAccessEntry();
                            faEntry.Email = aclEntry.Scope.Value;
                            faEntry.Type = aclEntry.Scope.Type;
                            if (aclEntry.Role != null)
                            {
                                faEntry.Role = aclEntry.Role.Value;
                            }
                            faEntry.User = aclEntry.Scope.Value;
                            faEntry.DocId = gDocId;

                            // The returned list and the cache are independent: an entry that fails
                            // IsValid is still cached, and an entry added here is kept in the list
                            // even if its file path is rejected next.
                            if (faEntry.IsValid())
                            {
                                accessEntries.Add(faEntry);
                            }
                            
                            // The scope value becomes the file name, for example scope "viewer1"
                            // gives "viewer1.memeoacl" inside savePath.
                            string newEntryPath = Path.Combine(savePath, aclEntry.Scope.Value + ".memeoacl");
                            // A scope value holding ".." or path separators could resolve outside
                            // savePath, so such entries are logged and skipped for the cache.
                            if (!IsPathInsideFolder(savePath, newEntryPath))
                            {
                                DBG.ERROR("GoogleDocsServiceManager::RetrieveAcl() - skipped acl entry with invalid scope value: " + aclEntry.Scope.Value);
                                continue;
                            }
                            CreateOrUpdateAccessEntryXML(newEntryPath, gDocId, aclEntry);
                            emails.Remove(newEntryPath);
                        }
                        // remove other permissions that are left because the user has changed them in docs list
                        if (emails.Count > 0)
                        {
                            // Whatever remains in the set matched no current server entry, so
                            // those files are deleted to drop permissions removed on the server.
                            foreach (string email in emails)
                            {
                                File.Delete(email);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure midway returns a partial list and leaves the stale-file cleanup
                // undone.
                DBG.ERROR(ex.ToString());
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.RetrieveAclEntry, ex));
                CheckWebException(ex);
            }
            return accessEntries;
        }

        /// <summary>
        /// Reports whether path resolves inside folder. Both are made absolute with GetFullPath and
        /// the folder gets one trailing separator, so a folder ending in "X" does not match a
        /// sibling file under "XY". The comparison ignores case, an empty folder means the current
        /// directory, and any exception from GetFullPath, such as invalid characters, gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates an AccessEntry XML file
        /// </summary>
        /// <param name="dataFilePath">Path of the AccessEntry XML file</param>
        /// <param name="docID">gDocId for the document as spcified by Google</param>
        /// <param name="entry">AclEntryObject</param>
        private void CreateOrUpdateAccessEntryXML(string dataFilePath, string docID, AclEntry entry)
        {
            // Writes the entry to a new temp file first and only then copies it over, or moves it
            // into place as, the target, so the cache file is replaced only after the XML is fully
            // written. Errors are logged only.
            try
            {
                string strTempFilePath = System.IO.Path.GetTempFileName();
                FileStream xmlfile = new FileStream(strTempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

                entry.SaveToXml(xmlfile);
                xmlfile.Close();

                // Copy with overwrite replaces an existing file; when no target exists the temp
                // file is moved instead, and the delete below then finds nothing left.
                if (File.Exists(strTempFilePath))
                {
                    if (File.Exists(dataFilePath))
                    {
                        File.Copy(strTempFilePath, dataFilePath, true);
                    }
                    else
                    {
                        File.Move(strTempFilePath, dataFilePath);
                    }
                }

                if (File.Exists(strTempFilePath))
                {
                    File.Delete(strTempFilePath);
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
        }

        /// <summary>
        /// Adds an acl entry
        /// </summary>
        /// <param name="entry">Access control list to be added</param>
        /// <param name="gDocId">Resource id of the document as specified by Google</param>
        /// <returns>True if entry  is successfully added. False if not added.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool AddAclEntry(AclEntry entry, string gDocId)
        {
            // Status becomes true as soon as Insert returns without an exception, whether or not
            // the new scope shows up in the re-read feed below.
            bool status = false;
            //ID looks like document%3A{gDocId}
            //Uri looks like: https://docs.google.com/feeds/default/private/full/document%3A<gdocId>/acl
            string url = HttpProtocol + "docs.google.com/feeds/default/private/full/document%3A" + gDocId + "/acl";
            try
            {
                // The insert is followed by a fresh ACL query, so OnNewAclEntryCreated is raised
                // only when the server already lists the scope; the match here compares scope
                // values with case.
                mDocumentsService.Insert(new Uri(url), entry);
                status = true;
                AclQuery query = new AclQuery(url);
                AclFeed resultFeed = mDocumentsService.Query(query) as AclFeed;
                status = true;
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    foreach (AclEntry aclEntry in resultFeed.Entries)
                    {
                        if (entry.Scope.Value == aclEntry.Scope.Value)
                        {
                            if (p != null) p(this, gDocId, entry);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.AddAclEntry, ex));
                CheckWebException(ex);
            }
            return status;
        }

        /// <summary>
        /// Adds an Acl entry if email address is not already an Acl else modifies the role of existing Acl
        /// </summary>
        /// <param name="emailsToAdd">List of email addresses to beadded or modified</param>
        /// <param name="gDocId">resource id of the document as specified by Google</param>
        /// <returns>true if successfully added or modified else false</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool AddOrUpdateAclEntries(Dictionary<string, AclEntry> emailsToAdd, string gDocId)
        {
            // The dictionary keys must be lower-case emails, because remote scopes are lowered
            // before lookup. The caller's dictionary is changed: keys matched to existing server
            // entries are removed, so after return it holds only the emails that were inserted.
            // For example, with keys "x" as writer and "y" as reader and a server entry "X" as
            // reader, "X" is updated to writer and removed from the map, "y" is inserted, and the
            // final re-read raises the add event for "y".
            bool status = false;
            //ID looks like document%3A{gDocId}
            //Uri looks like: https://docs.google.com/feeds/default/private/full/document%3A<gdocId>/acl
            string url = HttpProtocol + "docs.google.com/feeds/default/private/full/document%3A" + gDocId + "/acl";
            try
            {
                AclQuery query = new AclQuery(url);
                AclFeed resultFeed = mDocumentsService.Query(query) as AclFeed;
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    foreach (AclEntry remoteEntry in resultFeed.Entries)
                    {
                        string strEmail = remoteEntry.Scope.Value.ToLower();
                        if (emailsToAdd.ContainsKey(strEmail))
                        {
                            AclEntry localEntry = emailsToAdd[strEmail];
                            // Only the role is copied onto the server's own entry, so that entry
                            // keeps its server-side identity and edit link.
                            remoteEntry.Role.Value = localEntry.Role.Value;
                            mDocumentsService.Update(remoteEntry);
                            // Removing the key inside the foreach is allowed because the loop runs
                            // over the feed's entries, not the dictionary.
                            emailsToAdd.Remove(strEmail);
                            
                            // Both events are raised only when both have subscribers; with only
                            // one subscribed, neither fires for a role change.
                            if (t != null && p != null)
                            {
                                t(this, gDocId, strEmail);
                                p(this, gDocId, localEntry);
                            }
                        }
                    }
                }

                // Whatever keys are left had no server entry and are inserted as new grants.
                foreach (string email in emailsToAdd.Keys)
                {
                    AclEntry entry = emailsToAdd[email];
                    mDocumentsService.Insert(new Uri(url), entry);
                }

                // Re-reading the feed confirms which inserts the server now lists, and only those
                // raise the add event; keys updated in the first pass were already removed and do
                // not fire again.
                query = new AclQuery(url);
                resultFeed = mDocumentsService.Query(query) as AclFeed;
                status = true;
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    foreach (AclEntry remoteEntry in resultFeed.Entries)
                    {
                        if (emailsToAdd.ContainsKey(remoteEntry.Scope.Value.ToLower()))
                        {
                            AclEntry localEntry = emailsToAdd[remoteEntry.Scope.Value.ToLower()];
                            if (p != null) p(this, gDocId, localEntry);
                        }
                    }
                }
                // True only when every query, update and insert ran without an exception.
                status = true;
            }
            catch (Exception exception)
            {
                DBG.ERROR(exception.ToString());
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.AddAclEntry, exception));
                CheckWebException(exception);
            }
            return status;
        }

        /// <summary>
        /// Removes a single AclEntry
        /// </summary>
        /// <param name="emailAddress">Email address in AclEntry that is to be removed.</param>
        /// <param name="gDocId">Resource id of the document as specified by Google</param>
        /// <returns>False if error occurs, else true.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool RemoveAclEntry(string emailAddress, string gDocId)
        {
            // Deletes only the first entry whose scope matches the email, ignoring case, and
            // returns true only when one was found and deleted; a missing email or an error gives
            // false.
            bool status = false;
            //ID looks like document%3A{gDocId}
            //Uri looks like: https://docs.google.com/feeds/default/private/full/document%3A<gdocId>/acl
            string url = HttpProtocol + "docs.google.com/feeds/default/private/full/document%3A" + gDocId + "/acl";
            try
            {
                AclQuery query = new AclQuery(url);
                AclFeed resultFeed = mDocumentsService.Query(query) as AclFeed;
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    // The lowered email is also what the delete event carries, not the server's
                    // original spelling.
                    emailAddress = emailAddress.ToLower();
                    foreach (AclEntry resultEntry in resultFeed.Entries)
                    {
                        if (emailAddress == resultEntry.Scope.Value.ToLower())
                        {
                            resultEntry.Delete();
                            if (t != null) t(this, gDocId, emailAddress);
                            status = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                DBG.ERROR(exception.ToString());
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.RemoveAclEntry, exception));
                CheckWebException(exception);
            }
            return status;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool RemoveAclEntries(List<string> emailsToRemove, string gDocId)
        {
            // Deletes every server entry whose lowered scope is in the list, so the list must hold
            // lower-case emails. Returns true whenever the query and deletes throw nothing, even
            // if nothing matched.
            bool status = false;
            string url = HttpProtocol + "docs.google.com/feeds/default/private/full/document%3A" + gDocId + "/acl";
            try
            {
                AclQuery query = new AclQuery(url);
                AclFeed resultFeed = mDocumentsService.Query(query) as AclFeed;
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    foreach (AclEntry resultEntry in resultFeed.Entries)
                    {
                        // The event reports the scope as the server spells it, which may differ in
                        // case from the list value that matched.
                        if (emailsToRemove.Contains(resultEntry.Scope.Value.ToLower()))
                        {
                            resultEntry.Delete();
                            if (t != null) t(this, gDocId, resultEntry.Scope.Value);
                        }
                    }
                }
                status = true;
            }
            catch (Exception exception)
            {
                DBG.ERROR(exception.ToString());
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.RemoveAclEntry, exception));
                CheckWebException(exception);
            }
            return status;
        }
        /// <summary>
        /// Builds a per-user avatar folder under the application data folder and creates it when
        /// missing. Returns an empty string when no user email is set; a failure to create the
        /// folder is logged and the path is still returned.
        /// </summary>
        public string GetUserAvatarPath()
        {
            string userAvatarPath = string.Empty;

            if (!string.IsNullOrEmpty(GoogleDocsAuthManager.Instance.UserEmail))
            {
                String localAppRoot = Path.Combine(SpecialPaths.GetAppDataFolder(), "Gartelix\\MiviTec");
                string userDataPath = Path.Combine(localAppRoot, GoogleDocsAuthManager.Instance.UserEmail);
                userAvatarPath = Path.Combine(userDataPath, "Avatar");

                try
                {
                    if (!Directory.Exists(userAvatarPath))
                    {
                        Directory.CreateDirectory(userAvatarPath);
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.ToString());
                }
            }

            return userAvatarPath;
        }

        /// <summary>
        /// When forceFromServer is false the cached list is returned as is. Otherwise the cache is
        /// rebuilt from the contacts feed, and when updateAvatar is set each contact with a photo
        /// and an email gets its photo saved once as "&lt;first email&gt;.png" in the avatar
        /// folder. Existing avatar files are never refreshed. Errors abort the loop, are reported
        /// on u and leave a partial list.
        /// </summary>
        public List<Contact> RetrieveAllContacts(bool forceFromServer, bool updateAvatar)
        {
            if (forceFromServer)
            {
                UserContactList.Clear();

                string userAvatarPath = GetUserAvatarPath();

                try
                {
                    ContactsRequest cRequest = new ContactsRequest(GoogleDocsAuthManager.Instance.GetRequestSettings(100, false));
                    Feed<Contact> cFeed = cRequest.GetContacts();

                    if (cFeed != null && cFeed.TotalResults > 0)
                    {
                        foreach (Contact cEntry in cFeed.Entries)
                        {
                            UserContactList.Add(cEntry);

                            // Only contacts the feed marks as having a photo are fetched, and the
                            // first email address names the file.
                            if (updateAvatar && cEntry.PhotoEtag != null)
                            {
                                string entryEmailAddress = string.Empty;
                                if (cEntry.Emails.Count > 0)
                                {
                                    entryEmailAddress = cEntry.Emails[0].Address;
                                }

                                if (!string.IsNullOrEmpty(entryEmailAddress))
                                {
                                    string userAvatarFileName = Path.Combine(userAvatarPath, string.Format("{0}.png", entryEmailAddress));
                                    // Skips names that would leave the avatar folder and files
                                    // already saved, so each avatar is downloaded at most once.
                                    if (IsPathInsideFolder(userAvatarPath, userAvatarFileName) && !File.Exists(userAvatarFileName))
                                    {
                                        try
                                        {
                                            cEntry.PhotoEtag = "abcd1234";
                                            Stream stream = cRequest.GetPhoto(cEntry);
                                            if (stream != null)
                                            {
                                                if (!File.Exists(userAvatarFileName))
                                                {
                                                    Image image = Image.FromStream(stream);
                                                    image.Save(userAvatarFileName);
                                                }

                                                stream.Close();
                                            }
                                        }
                                        catch (GDataNotModifiedException gnme)
                                        {
                                            // Per-contact photo failures are caught here so one
                                            // bad or unchanged photo does not stop the rest of the
                                            // list; ExternalException covers image decoding and
                                            // saving errors.
                                            DBG.ERROR(gnme.ToString());
                                        }
                                        catch (ExternalException ee)
                                        {
                                            DBG.ERROR(ee.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any other exception stops the whole fetch; contacts added before it stay in
                    // the cache.
                    DBG.ERROR(e.ToString());
                    if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.RetrieveContacts, e));

                    CheckWebException(e);
                }
            }
            return UserContactList;
        }

        // Document Star (unstared)
        public DocumentEntry SetStarred(string gDocId, string resourceId, string selfUri, bool bStarred)
        {
            // Reads the current entry and sends an update built from a minimal entry: the current
            // etag, the new starred flag, the existing hidden flag and the edit link, then reads
            // the entry back so the caller gets the server's new state. Returns null when the
            // query finds nothing. Unlike most methods here, errors are logged and rethrown, not
            // reported on u.
            DocumentEntry results = null;

            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();
            try
            {
                DocumentsListQuery query = new DocumentsListQuery(selfUri);
                DocumentsFeed resultFeed = mDocumentsService.Query(query);
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    DocumentEntry originEntry = resultFeed.Entries[0] as DocumentEntry;
                    if (originEntry != null)   
                    {
                        DocumentEntry currentEntry = new DocumentEntry();
                        // Carrying the etag just read ties the update to that version of the
                        // entry.
                        currentEntry.Etag = originEntry.Etag;
                        currentEntry.IsStarred = bStarred;     // star or unstar
                        currentEntry.IsHidden = originEntry.IsHidden;   // don't unhidden while starred (google docs viewer constraint)
                        currentEntry.EditUri = originEntry.EditUri;

                        mDocumentsService.Update(currentEntry);

                        // The entry is read again by its self link because the update's response
                        // is not used.
                        results = RetrieveDocumentEntry(originEntry.DocID, new Uri(originEntry.SelfUri.Content));
                    }
                }
            }
            catch (Exception e)
            {
                DBG.VERBOSE(e.ToString());
                throw (e);
            }

            return results;
        }

        // Hidden 
        public DocumentEntry SetHidden(string gDocId, string resourceId, string selfUri, bool bHidden)
        {
            // Same flow as SetStarred with the roles of the flags swapped: the starred flag is
            // copied and the hidden flag is set from bHidden; errors are rethrown.
            DocumentEntry results = null;

            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();
            try
            {
                DocumentsListQuery query = new DocumentsListQuery(selfUri);
                DocumentsFeed resultFeed = mDocumentsService.Query(query);
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    DocumentEntry originEntry = resultFeed.Entries[0] as DocumentEntry;
                    if (originEntry != null)
                    {
                        DocumentEntry currentEntry = new DocumentEntry();
                        currentEntry.Etag = originEntry.Etag;
                        currentEntry.IsStarred = originEntry.IsStarred;
                        currentEntry.IsHidden = bHidden;
                        currentEntry.EditUri = originEntry.EditUri;

                        mDocumentsService.Update(currentEntry);

                        results = RetrieveDocumentEntry(originEntry.DocID, new Uri(originEntry.SelfUri.Content));
                    }
                }
            }
            catch (Exception e)
            {
                DBG.VERBOSE(e.ToString());
                throw (e);
            }

            return results;

        }



        /// <summary>
        /// Gets GDoc ID from edit Uri content
        /// </summary>
        /// <param name="editUri"></param>
        /// <returns></returns>
        private string GetDocIdFromEditUri(string editUri)
        {
            // Returns the text after the last "%3A" marker; for a link ending in "folder%3Aabc123"
            // the result is "abc123". Empty is returned when the marker is missing, sits at the
            // very start, or ends the string.
            string gDocID = string.Empty;

            int index = editUri.LastIndexOf("%3A");
            if (index>0)
            {
                index += "%3A".Length;
                if (index<editUri.Length)
                {
                    gDocID = editUri.Substring(index);
                }
            }

            return gDocID;
        }

        /// <summary>
        /// Creates a null folder under a folder.
        /// </summary>
        /// <param name="folderPath">Path of the folder to be created locally.</param>
        /// <param name="gDocsFolderId">Folder ID where the new folder is to be created.
        /// Pass in null or empty string to be created in a top-level folder.</param>
        /// <returns>Document entry object of the newly created folder, null if the process failed.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DocumentEntry CreateDirectory(string folderPath, string gDocsFolderId)
        {
            // Only the last segment of folderPath is used, as the new folder's title; for a path
            // ending in "Reports" the folder is named "Reports". Nothing on the local disk is read
            // or created.
            DirectoryInfo di = new DirectoryInfo(folderPath);

            DocumentEntry newEntry = null;

            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();
            
            Document docAdd = new Document();
            docAdd.Type = Document.DocumentType.Folder;
            docAdd.Title = di.Name;

            Document document = new Document();

            try
            {
                // A missing parent id posts to the root documents feed; otherwise the folder is
                // posted into the parent folder's contents feed.
                if (string.IsNullOrEmpty(gDocsFolderId))
                {
                    document.AtomEntry = mDocumentsService.Insert(
                        new Uri(DocumentsListQuery.documentsBaseUri),
                        docAdd.AtomEntry);
                    // The insert response is followed by a fetch through the self link so the
                    // caller gets the full entry.
                    newEntry = RetrieveDocumentEntry(new Uri(document.DocumentEntry.SelfUri.Content));
                }
                else
                {
                    Uri create = new Uri(string.Format(DocumentsListQuery.folderContentBaseUri_Format, gDocsFolderId));
                    document.AtomEntry = mDocumentsService.Insert(create, docAdd.AtomEntry);
                    newEntry = RetrieveDocumentEntry(new Uri(document.DocumentEntry.SelfUri.Content));
                }
            }
            catch (Exception e)
            {
                document = null;
                DBG.ERROR(e.ToString());
                // On failure the error is reported on u and null is returned; the cause is not
                // passed through CheckWebException.
                if (u != null) u(this, new GDataCustomException(string.Empty, GDataAPICallType.CreateDirectory, e));
            }

            return newEntry;
        }
        



        [MethodImpl(MethodImplOptions.Synchronized)]
        public DocumentEntry MovingAResourceOutOfAFolder(bool isFolder, string gDocId, string gDocsFolderId, AtomId atomId, Document.DocumentType docType, string selfUri, string folderName, string fileName)
        {
            // Removes a resource from one folder by sending DELETE to that folder's contents link
            // for the resource, which drops the folder link and leaves the resource in place, then
            // reads the entry back. Nothing is sent when atomId is null or the folder id is empty,
            // and null is returned.
            DocumentEntry updatedDocEntry = null;

            try
            {
                /*------------------------------------------------
                 * Move doc resource from folder into top level 
                 *----------------------------------------------*/
                if (atomId != null && !string.IsNullOrEmpty(gDocsFolderId))
                {
                    // If-Match: * makes the delete unconditional, so no etag for the folder link
                    // is needed; the header is removed right after the call.
                    Uri deleteUri = new Uri(string.Format(DocumentsListQuery.folderContentBaseUri_MoveToRootFormat, gDocsFolderId, gDocId));
                    (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");
                    mDocumentsService.Delete(deleteUri);
                    (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Remove("If-Match: *");

                    updatedDocEntry = RetrieveDocumentEntry(gDocId, new Uri(selfUri));
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
                if (u != null) u(
                    this,
                    new GDataCustomException(
                        gDocId,
                        isFolder ? GDataAPICallType.MoveDirectoryInToDirectory : GDataAPICallType.MoveFileToDirectory,
                        e,
                        folderName,
                        fileName));
                CheckWebException(e);
            }
            return updatedDocEntry;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public DocumentEntry MovingAResourceIntoAnotherFolder(bool isFolder, string gDocId, string gDocsFolderId, AtomId atomId, Document.DocumentType docType, string selfUri, string folderName, string fileName)
        {
            // Reads the entry, removes it from every folder it is currently in, then posts an
            // entry holding only its atom id into the target folder's contents, so it ends up with
            // the target as its only parent. For example, a file in folders A and B gets two
            // DELETE calls and one insert. Returns the insert's response as a DocumentEntry, or
            // null when atomId or the folder id is missing or any step fails.
            DocumentEntry updatedDocEntry = null;

            try
            {
                if (atomId != null && !string.IsNullOrEmpty(gDocsFolderId))
                {
                    Uri deleteUri = null;
                    
                    updatedDocEntry = RetrieveDocumentEntry(gDocId, new Uri(selfUri));
                    List<AtomLink> atomLinks = updatedDocEntry.ParentFolders;
                    AtomLink atomLink = null;
                    string prevFolderId = string.Empty;
                    // Each parent link's href carries the folder id after its last "%3A", which
                    // GetDocIdFromEditUri extracts to build that folder's remove link.
                    foreach (AtomLink link in atomLinks)
                    {
                        atomLink = link;
                        prevFolderId = atomLink.HRef.ToString();
                        prevFolderId = GetDocIdFromEditUri(prevFolderId);
                        deleteUri = new Uri(string.Format(DocumentsListQuery.folderContentBaseUri_MoveToRootFormat, prevFolderId, gDocId));
                        (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");
                        mDocumentsService.Delete(deleteUri);
                        (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Remove("If-Match: *");
                    }

                    // The same variable now holds the target folder's contents URL used for the
                    // insert.
                    deleteUri = new Uri(string.Format(DocumentsListQuery.folderContentBaseUri_Format, gDocsFolderId));
                     
                    AtomEntry entry = new AtomEntry();
                    entry.Id = atomId;
                    // Posting an entry with just the atom id adds the existing resource to the
                    // folder; no new document is created.
                    updatedDocEntry = mDocumentsService.Insert(deleteUri, entry) as DocumentEntry;
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
                if (u != null) u(
                    this,
                    new GDataCustomException(
                        gDocId,
                        isFolder ? GDataAPICallType.MoveDirectoryInToDirectory : GDataAPICallType.MoveFileToDirectory,
                        e,
                        folderName,
                        fileName));
                CheckWebException(e);
            }
            return updatedDocEntry;
        }

        /// <summary>
        /// Deletes a directory under GoogleDocs.
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="gDocsFolderId">Folder ID in GoogleDocs.
        /// Pass in null or empty string if you want to delete a top-level folder.</param>
        /// <returns>true if deleted, or false if did not get deleted.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool DeleteDirectory(string folderName, string gDocsFolderId)
        {
            // This method has no catch, so a failed delete reaches the caller as an exception and
            // no event is raised.
            bool status = false;

            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();
            // An empty id returns false without contacting the server.
            if (!string.IsNullOrEmpty(gDocsFolderId))
            {
                Uri uri = new Uri(DocumentsListQuery.documentsBaseUri + "/" + gDocsFolderId);
                (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");
                mDocumentsService.Delete(uri);
                (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Remove("If-Match: *");
                status = true;
            }

            // The folder-deleted event is raised only after the server call returned.
            if (status && n != null)
            {
                n(this, folderName, gDocsFolderId);
            }

            return status;
        }

        /// <summary>
        /// Renames a folder.
        /// </summary>
        /// <param name="newFolderName">New name</param>
        /// <param name="gDocsFolderId">Resource ID for the folder to be renamed</param>
        /// <returns>true for success, false otherwise</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool RenameDirectory(string newFolderName, string gDocsFolderId)
        {
            // Fetches the folder list and renames the first folder whose id matches through an
            // entry update. Returns false when no folder matches or an error occurs; errors are
            // only logged, not reported on u.
            bool status = false;

            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();

            try
            {
                DocumentsRequest doRequest = new DocumentsRequest(GoogleDocsAuthManager.Instance.GetRequestSettings(100, false));

                if (!string.IsNullOrEmpty(gDocsFolderId))
                {
                    DocumentsListQuery query = new DocumentsListQuery();
                    // The folder lookup scans the whole folder list with a linear search, so its
                    // cost grows with the number of folders.
                    Feed<Document> resultFeed = doRequest.GetFolders();

                    foreach (Document singleEntry in resultFeed.Entries)
                    {
                        if (singleEntry.DocumentId == gDocsFolderId)
                        {
                            singleEntry.Title = newFolderName;

                            mDocumentsService.Update(singleEntry.DocumentEntry);
                            status = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            return status;
        }

        /// <summary>
        /// Returns the allowed-types value for the extension, upper-cased first, so "doc" and "DOC"
        /// look up the same key; callers pass the extension without its dot.
        /// </summary>
        public string GetAllowedTypes(string extension)
        {
            return (string)DocumentsService.GDocumentsAllowedTypes[extension.ToUpper()];
        }
        
        public List<string> GetAllowedDocuments()
        {
            return DocumentsService.GetAllowedDocuments();
        }

        public List<string> GetAllowedSpreadsheets()
        {
            return DocumentsService.GetAllowedSpreadsheets();
        }

        public List<string> GetAllowedPresentations()
        {
            return DocumentsService.GetAllowedPresentations();
        }

        /// <summary>
        /// Asks the documents service for a resumable upload session URL for a new file. The
        /// content type comes from the file's extension without its dot, upper-cased, for example
        /// "Report.PDF" gives "PDF". Returns an empty string when anything fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetResumableUploadUri(string fileName, string gDocFolderID, long contentLength, bool convert)
        {
            string strResult = string.Empty;
            
            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();

            try
            {
                FileInfo fileInfo = new FileInfo(fileName);
                string extension = !string.IsNullOrEmpty(fileInfo.Extension) ? fileInfo.Extension.ToUpper().Substring(1) : string.Empty;
                string contentType = GetContentTypeString(extension);

                string requestPostStr = DocumentsListQuery.ResumableUploadPost;
                // A folder id sends the upload into that folder's contents; for folder "f1" the
                // path gains "/folder%3Af1/contents".
                if (!string.IsNullOrEmpty(gDocFolderID))
                {
                    requestPostStr += "/" + "folder%3A" + gDocFolderID + "/contents";
                }

                AtomEntry entry = new AtomEntry();
                entry.Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, fileInfo.Name);
                // When convert is false "?convert=false" is appended so the server keeps the
                // original file format.
                strResult = mDocumentsService.GetResumableUploadUri(new Uri(requestPostStr + (convert ? "" : "?convert=false")), entry, contentType, contentLength);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// Same as the upload variant but the session targets an existing file for overwrite.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetResumableUpdateUri(string fileName, string gDocFolderID, string GDocId, long contentLength, bool convert)
        {
            string strResult = string.Empty;
            // The override header makes the server treat the POST as a PUT on the existing file,
            // and If-Match: * lets it overwrite whatever version is current. Both headers stay on
            // the shared factory after return until a later method clears them.
            string overRideHttpMethod = "X-HTTP-Method-Override: PUT";

            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();
            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add(overRideHttpMethod);
            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");

            try
            {
                FileInfo fileInfo = new FileInfo(fileName);
                string extension = !string.IsNullOrEmpty(fileInfo.Extension) ? fileInfo.Extension.ToUpper().Substring(1) : string.Empty;
                string contentType = GetContentTypeString(extension);

                string requestPostStr = DocumentsListQuery.ResumableUploadPost + "/" + "file%3A" + GDocId;
                if (!string.IsNullOrEmpty(gDocFolderID))
                {
                    // With a folder the target is the file inside that folder's contents, in the
                    // form base plus "/folder%3A<folder>/contents/file%3A<id>".
                    requestPostStr = string.Format("{0}/folder%3A{1}/contents/file%3A{2}", DocumentsListQuery.ResumableUploadPost, gDocFolderID, GDocId);
                }

                AtomEntry entry = new AtomEntry();
                entry.Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, fileInfo.Name);
                strResult = mDocumentsService.GetResumableUploadUri(new Uri(requestPostStr + (convert ? "" : "?convert=false")), entry, contentType, contentLength);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// Starts a resumable session through mResumableUploader instead of the documents service:
        /// a DocumentEntry with a create-media link, the document category and the local file as
        /// media source is sent to the upload endpoint with "?convert=false". Returns the session
        /// URL, or empty on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetResumableUploadUri(string fileName, string gDocFolderID, bool convert, Document.DocumentType manualdocType)
        {
            string strResult = string.Empty;

            try
            {
                DocumentEntry entry = new DocumentEntry();
                entry.Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, Path.GetFileName(fileName));
                AtomLink mediaLink = new AtomLink(DocumentsListQuery.ResumableUploadPost + "?convert=false", ResumableUploader.CreateMediaRelation);
                mediaLink.HRef = new AtomUri(DocumentsListQuery.ResumableUploadPost + "?convert=false");
                entry.Links.Add(mediaLink);

                entry.Categories.Add(DocumentEntry.DOCUMENT_CATEGORY);

                string contentType = GetContentType(fileName, manualdocType);

                entry.MediaSource = new MediaFileSource(fileName, contentType);
                Uri uri = null;
                // The authenticator follows ConfigManager's AuthType; each one is set only by its
                // own login method, so a mismatch between the configured type and the login used
                // leaves the chosen one null.
                if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAuth3Legged)
                {
                    uri = mResumableUploader.InitiateUpload(new Uri(DocumentsListQuery.ResumableUploadPost + "?convert=false"), mOAuth3LeggedAuthenticator, entry);
                }
                else
                {
                    uri = mResumableUploader.InitiateUpload(new Uri(DocumentsListQuery.ResumableUploadPost + "?convert=false"), mClientLoginAuthenticator, entry);
                }
                
                // A null uri throws here and lands in the catch, giving an empty result.
                strResult = uri.OriginalString;
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// Update counterpart: the entry carries an edit-media link to the existing file and the
        /// session is started on that file's link, so the upload replaces its content.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetResumableUpdateUri(string fileName, string gDocFolderID, string GDocId, bool convert, Document.DocumentType manualdocType)
        {
            string strResult = string.Empty;

            try
            {
                DocumentEntry entry = new DocumentEntry();
                entry.Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, Path.GetFileName(fileName));
                AtomLink mediaLink = new AtomLink(DocumentsListQuery.ResumableUploadPost + "/file%3A" + GDocId, ResumableUploader.EditMediaRelation);
                mediaLink.HRef = new AtomUri(DocumentsListQuery.ResumableUploadPost + "/file%3A" + GDocId);
                entry.Links.Add(mediaLink);

                entry.Categories.Add(DocumentEntry.DOCUMENT_CATEGORY);

                string contentType = GetContentType(fileName, manualdocType);

                entry.MediaSource = new MediaFileSource(fileName, contentType);
                Uri uri = null;
                if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAuth3Legged)
                {
                    uri = mResumableUploader.InitiateUpload(new Uri(DocumentsListQuery.ResumableUploadPost + "/file%3A" + GDocId), mOAuth3LeggedAuthenticator, entry);
                }
                else
                {
                    uri = mResumableUploader.InitiateUpload(new Uri(DocumentsListQuery.ResumableUploadPost + "/file%3A" + GDocId), mClientLoginAuthenticator, entry);
                }

                strResult = uri.OriginalString;
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// Returns the content type for the file's extension. When the file has no extension and a
        /// document type is given, a matching legacy extension is used instead: Document gives
        /// "DOC", Spreadsheet "XLS" and Presentation "PPT". For example "notes" marked Spreadsheet
        /// is looked up as "XLS"; any other case leaves the extension empty, which yields
        /// "application/octet-stream".
        /// </summary>
        public string GetContentType(string fileName, Document.DocumentType manualDocType)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            /* Determines file content's type */
            string extension = !string.IsNullOrEmpty(fileInfo.Extension) ? fileInfo.Extension.ToUpper().Substring(1) : string.Empty;

            if (string.IsNullOrEmpty(extension) && manualDocType != Document.DocumentType.Unknown)
            {
                if (manualDocType == Document.DocumentType.Document)
                {
                    extension = "DOC";
                }
                else if (manualDocType == Document.DocumentType.Spreadsheet)
                {
                    extension = "XLS";
                }
                else if (manualDocType == Document.DocumentType.Presentation)
                {
                    extension = "PPT";
                }
            }

            string contentType = GetContentTypeString(extension);
            return contentType;
        }

        /// <summary>
        /// Only raises the cancel flag while an upload is running, and the upload loop reads it
        /// within about one second.
        /// </summary>
        public void CancelUploadFile()
        {
            if (UploadInProgress)
            {
                CancelUploadAsyncProcess = true;
            }
        }

        /// <summary>
        /// Upload file to Google Document Server through asynchronous default upload (20MB filesize limit)
        /// or simple upload (10MB filesize limit)
        /// </summary>
        /// <param name="fileName">Path of the localfile to be uploaded</param>
        /// <returns>Full path of destination gdoc entry. Returns null when the upload failed</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DocumentEntry UploadUnConvertibleDocumentAsync(
                DocumentEntry existingDocEntry, 
                FileInstance fileInstance, 
                string fileName, 
                Message msg,
                string importFilename,
                string gDocFolderID, 
                bool bIsResume, 
                string partiallyUploadedUri, 
                bool isReadOnlyFolder)
        {
            // The shown name and content type come from msg.Path while the bytes are read from
            // fileName, so fileName can be a copy of the file while msg.Path keeps its real name.
            CurrentUploadFilePath = fileName;

            string requestRange = string.Empty;
            string requestPostStr = partiallyUploadedUri;
            long startRange = 0;

            // A new file is posted as an insert; an existing one becomes an update, unless the
            // resume branch below changes that.
            GDataRequestType requestType = existingDocEntry == null ? GDataRequestType.Insert : GDataRequestType.Update;
            string overRideHttpMethod = "X-HTTP-Method-Override: PUT";

            FileInfo fileInfo = new FileInfo(msg.Path);
            string extension = !string.IsNullOrEmpty(fileInfo.Extension) ? fileInfo.Extension.ToUpper().Substring(1) : string.Empty;
            
            if (string.IsNullOrEmpty(extension) && msg.ManualDocType != Document.DocumentType.Unknown)
            {
                if (msg.ManualDocType == Document.DocumentType.Document)
                {
                    extension = "DOC";
                }
                else if (msg.ManualDocType == Document.DocumentType.Spreadsheet)
                {
                    extension = "XLS";
                }
                else if (msg.ManualDocType == Document.DocumentType.Presentation)
                {
                    extension = "PPT";
                }
            }

            string contentType = GetContentTypeString(extension);

            // The name shown in progress events and sent with the upload is chosen here: an import
            // with an import file name uses that name, and a create command uses msg.Name.
            string localFileName = msg.Path;
            if (msg.Type == Message.MessageTypes.Import && importFilename != null)
            {
                localFileName = importFilename;
            }

            if (msg.Type == Message.MessageTypes.Created)
            {
                if (!string.IsNullOrEmpty(msg.Command) && msg.Command == "CreateFile")
                {
                    localFileName = msg.Name;
                    if (!string.IsNullOrEmpty(msg.MetaData))
                    {
                        // A create command whose metadata equals "1" turns the caller's message
                        // into an import, which later selects the create URL without
                        // "?convert=false".
                        if (msg.MetaData == "1")
                        {
                            msg.Type = Message.MessageTypes.Import;
                        }
                    }
                }
            }

            // Resume path: asks the session URL how many bytes the server already holds. If that
            // query throws, the session URL is dropped and the code falls through to a fresh
            // upload.
            if (bIsResume)
            {
                bIsResume = false;
                // Query current resumed session's status
                try
                {
                    (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();

                    string strInputRange = string.Format("Content-Range: bytes */{0}", fileInfo.Length);
                    (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add(strInputRange);
                    if (existingDocEntry != null)
                    {
                        // update
                        (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add(overRideHttpMethod);
                    }

                    // The reply is a range such as "0-2047"; an empty reply becomes "0-0" below so
                    // the parse cannot fail.
                    requestRange = mDocumentsService.GetResumableUploadRange(new Uri(requestPostStr));

                    (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();

                    if (string.IsNullOrEmpty(requestRange))
                    {
                        requestRange = "0-0";
                    }

                    // The number after the dash is taken as the last byte received; for "0-2047"
                    // startRange is 2047, and for "0-0" it is 0, which restarts from the
                    // beginning.
                    startRange = Convert.ToInt64(requestRange.Split(new char[] { '-' })[1]);
                    (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");
                    if (existingDocEntry != null)
                    {
                        // update
                        (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add(overRideHttpMethod);
                        // A resumed update is sent as an insert with the PUT override header added
                        // above.
                        requestType = GDataRequestType.Insert;
                    }
                }
                catch (Exception e)
                {
                    requestPostStr = string.Empty;
                    DBG.ERROR(e.ToString());
                }

                // Only a surviving session URL keeps the resume path; otherwise the fresh-upload
                // branch below builds a new URL.
                if (!string.IsNullOrEmpty(requestPostStr))
                    bIsResume = true;
            }

            if (!bIsResume)
            {
                // Creates and imports post to the upload feed, into a folder's contents when a
                // folder id is given; an existing entry is updated at its own link under the
                // update feed. Imports leave out "?convert=false" so the server converts them.
                if (existingDocEntry == null || msg.Type == Message.MessageTypes.Import)
                {
                    // Create resource
                    if (!string.IsNullOrEmpty(gDocFolderID))
                    {
                        // For folder "f1" and a non-import the URL is the upload feed plus
                        // "/folder%3Af1/contents?convert=false".
                        requestPostStr = string.Format("{0}/folder%3A{1}/contents{2}",
                            DocumentsListQuery.NormalUploadPost,
                            gDocFolderID,
                            (msg.Type == Message.MessageTypes.Import) ? "" : "?convert=false");
                    }
                    else
                    {
                        requestPostStr = DocumentsListQuery.NormalUploadPost + ((msg.Type == Message.MessageTypes.Import) ? "" : "?convert=false");
                    }
                }
                else
                {
                    // The update path adds If-Match: * so the new content replaces whatever
                    // version is on the server.
                    requestPostStr = DocumentsListQuery.NormalUpdatePost +
                                     "/" + existingDocEntry.ResourceId +
                                     ((msg.Type == Message.MessageTypes.Import) ? "" : "?convert=false");
                    (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");
                }
            }

            // Session state is reset before the async call starts, because the completion handler
            // can clear UploadInProgress at any moment after that call; setting the flag
            // afterwards could re-raise it and leave the loop waiting until timeout.
            UploadInProgress = true;
            CancelUploadAsyncProcess = false;
            CurrentUploadPercentage = 0;

            _lastUploadException = null;
            LastUploadedDocumentEntry = null;
            UploadTimeoutTick = 0;

            // A 0% Uploading event is raised first so the dashboard shows the item before any
            // bytes move.
            if (h != null && !TerminateUploadAsyncProcess)
            {
                h(this, null, new AsyncProgressInfo(DashBoardItemStatus.Uploading, string.Empty, Path.GetFileName(localFileName), Path.GetFileName(msg.Path), 0, 0, 0));
            }

            UserAsyncData asyncResultData;
            
            // New files and imports are labelled with the local name, updates with the existing
            // entry's title; the start offset and total length travel with the user state for
            // progress reporting.
            if (existingDocEntry == null || msg.Type == Message.MessageTypes.Import)
            {
                asyncResultData = new UserAsyncData(
                            String.Empty,
                            Path.GetFileName(localFileName),
                            string.Empty,
                            Path.GetFileName(msg.Path),
                            UserAsyncData.FileActionTypes.Upload,
                            startRange,
                            fileInfo.Length);
            }
            else
            {
                asyncResultData = new UserAsyncData(
                            String.Empty,
                            existingDocEntry.Title.Text,
                            string.Empty,
                            Path.GetFileName(msg.Path),
                            UserAsyncData.FileActionTypes.Upload,
                            startRange,
                            fileInfo.Length);
            }

            UploadAsyncError = false;
          
            // The source stream stays open for the whole poll loop and is closed right after it.
            FileStream sourceStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            // Continuing an interrupted upload sends only the missing bytes: with startRange 2047
            // and a 5000-byte file the header reads "bytes 2048-4999/5000" and the stream starts
            // at byte 2048.
            if (startRange > 0)
            {
                (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add(string.Format("Content-Range: bytes {0}-{1}/{2}", startRange + 1, fileInfo.Length - 1, fileInfo.Length));
                sourceStream.Position = startRange + 1;
            }

            mDocumentsService.StreamSendFeedAsync(
                                new Uri(requestPostStr),
                                sourceStream,
                                requestType,
                                contentType,
                                Path.GetFileName(localFileName),
                                asyncResultData,
                                -1);

            // Waits on the calling thread for the completion handler to clear UploadInProgress,
            // checking once a second and logging every tenth tick.
            int sleepCopy = 0;
            while (UploadInProgress)
            {
                // DoEvents pumps the thread's message queue so the UI and any callbacks posted to
                // this thread keep running while the loop waits.
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(1000);

                if (++sleepCopy >= 10)
                {
                    DBG.INFO(string.Format("GoogleDocsServiceManager::UploadUnConvertibleDocumentAsync() - wait for async call done ({0}%) - UploadTimeoutTick ({1})", CurrentUploadPercentage, UploadTimeoutTick));
                    sleepCopy = 0;
                }

                // The progress handler sets this counter back to 0 on each progress event, so the
                // limit counts seconds without progress.
                UploadTimeoutTick++;
                // Timeout, terminate and cancel all stop the wait; the inner check skips
                // cancelling when the transfer finished during the same tick.
                if (UploadTimeoutTick >= kUploadTimeoutInSec || TerminateUploadAsyncProcess || CancelUploadAsyncProcess)
                {
                    if (UploadInProgress)
                    {
                        try
                        {
                            this.mDocumentsService.CancelAsync(asyncResultData);
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR(ex.StackTrace);
                        }

                        UploadAsyncError = true;
                        // When several causes hold at once, timeout wins over terminate, and
                        // terminate over cancel, for the recorded exception.
                        if (UploadTimeoutTick >= kUploadTimeoutInSec)
                        {
                            LastUploadException = new TimeoutException("Requested upload operation timed out.");
                        }
                        else if (TerminateUploadAsyncProcess)
                        {
                            LastUploadException = new Exception("Requested upload operation terminated");
                        }
                        else if (CancelUploadAsyncProcess)
                        {
                            LastUploadException = new Exception("Requested upload operation cancelled");
                        }

                        DBG.WARNING(string.Format("GoogleDocsServiceManager::UploadUnConvertibleDocumentAsync() - Requested upload operation timed out at {0}%", CurrentUploadPercentage));
                        // Only a timeout is reported on u; user cancels and terminations are
                        // expected and stay quiet.
                        if (!CancelUploadAsyncProcess && u != null && !TerminateUploadAsyncProcess)
                        {
                            u(this, new GDataCustomException(string.Empty, GDataAPICallType.UploadFile, LastUploadException));
                        }
                        break;
                    }
                }
            }

            sourceStream.Close();

            CurrentUploadFilePath = string.Empty;

            DBG.VERBOSE("Closing File...........................................");

            // Clearing the cancel flag here keeps a cancel of this upload from stopping the next
            // one.
            if (CancelUploadAsyncProcess)
            {
                CancelUploadAsyncProcess = false;
            }
            (mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Clear();

            // The final dashboard event is Synced at 100%, or UploadError at 99% with the recorded
            // exception; both are skipped while the terminate flag is set.
            if (h != null && !TerminateUploadAsyncProcess)
            {
                if (!UploadAsyncError)
                {
                    h(this, null, new AsyncProgressInfo(DashBoardItemStatus.Synced, string.Empty, Path.GetFileName(localFileName), Path.GetFileName(msg.Path), 100, 0, 0));
                }
                else
                {
                    h(this, LastUploadException, new AsyncProgressInfo(DashBoardItemStatus.UploadError, string.Empty, Path.GetFileName(localFileName), Path.GetFileName(msg.Path), 99, 0, 0));
                }
            }

            // Failure returns null; success returns the entry the completion handler stored, which
            // can still be null when the response was not a DocumentEntry.
            if (UploadAsyncError)
            {
                DBG.ERROR("GoogleDocsServiceManager::UploadUnConvertibleDocumentAsync() - upload/insert error!");
                return null;
            }

            DBG.INFO("GoogleDocsServiceManager::UploadUnConvertibleDocumentAsync() - upload/insert done.");
            return LastUploadedDocumentEntry;
        }

        public string GetContentTypeString(string ext)
        {
            // Top-level media types accepted from the registry; a registry value not starting with
            // one of these is ignored.
            string[] contentTypes = new string[]
            {
                "application",
                "audio",
                "example",
                "image",
                "message",
                "model",
                "multipart",
                "text",
                "video"
            };

            string cType = "application/octet-stream";
            string cTypeFromDictionary = string.Empty;

            // The extension is looked up without a dot and with case kept, so callers pass it
            // upper-cased. A hit in the allowed-types table wins; otherwise the registry's
            // "Content Type" value for that extension is tried; anything else yields
            // "application/octet-stream".
            if (!string.IsNullOrEmpty(ext))
            {
                cTypeFromDictionary = (string)DocumentsService.GDocumentsAllowedTypes[ext];
                if (string.IsNullOrEmpty(cTypeFromDictionary))
                {
                    try
                    {
                        // A missing registry key makes key null, and the following call throws
                        // into the catch, which falls back to the default type.
                        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("." + ext.ToLower()))
                        {
                            cTypeFromDictionary = key.GetValue("Content Type") as string;
                        }

                        foreach (string type in contentTypes)
                        {
                            // Compares only the first type.Length characters, with case, so a
                            // registry value starting with "application" is returned while an
                            // unknown value falls through to the default.
                            if (string.Compare(cTypeFromDictionary, 0, type, 0, type.Length) == 0)
                            {
                                return cTypeFromDictionary;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        cTypeFromDictionary = string.Empty;
                        DBG.INFO("GoogleDocsServiceManager::UploadUnConvertibleDocumentAsync - Could not find content type for: " + ext + ". Setting to application/octet-stream");
                    }
                }
                else
                {
                    cType = cTypeFromDictionary;
                }
            }

            return cType;
        }

        public Stream DownloadFile(Uri queryUri)
        {
            // Synchronous fetch of any feed or file URL; the caller owns and must close the
            // returned stream.
            return mDocumentsService.Query(queryUri);
        }

        public Stream DownloadFile(
            string documentId,
            Document.DocumentType documentType,
            Document.DownloadType downloadType)
        {
            // Synchronous export download. Drawings and folders are rejected with an
            // ArgumentException reported on u; the URL is then built per document type and queried
            // through the matching service, returning the raw response stream.
            string host = null;

            if (documentType == Document.DocumentType.Drawing)
            {
                ArgumentException argEx = new ArgumentException("Document has an unknown type");
                if (u != null) u(this, new GDataCustomException(documentId, GDataAPICallType.DownloadFile, argEx));
                throw argEx;
            }

            if (documentType == Document.DocumentType.Folder)
            {
                ArgumentException argEx = new ArgumentException("Document is a folder, can not be downloaded");
                if (u != null) u(this, new GDataCustomException(documentId, GDataAPICallType.DownloadFile, argEx));
                throw argEx;
            }

            string uriString = "";
            Service downloadService = this.mDocumentsService;

            switch (documentType)
            {
                case Document.DocumentType.Spreadsheet:
                    // host is always null when the switch runs, so each case takes its default
                    // host.
                    host = (host == null ? HttpProtocol + "spreadsheets.google.com/" : host);
                    uriString = host + "feeds/download/spreadsheets/Export?key=" + documentId + "&" + "fmcmd=";
                    downloadService = this.mSpreadsheetsService;

                    switch (downloadType)
                    {
                        case Document.DownloadType.xls:
                            uriString += "4";
                            break;
                        case Document.DownloadType.csv:
                            // Unsupported spreadsheet formats throw directly without being
                            // reported on u.
                            throw new ArgumentException("Currently does not support csv");
                        case Document.DownloadType.pdf:
                            uriString += "12";
                            break;
                        case Document.DownloadType.ods:
                            uriString += "13";
                            break;
                        case Document.DownloadType.tsv:
                            throw new ArgumentException("Currently does not support tsv");
                        case Document.DownloadType.html:
                            uriString += "102";
                            break;
                        default:
                            throw new ArgumentException("type is invalid for a spreadsheet");
                    }
                    break;

                case Document.DocumentType.Presentation:
                    host = (host == null ? HttpProtocol + "docs.google.com/" : host);
                    uriString = host + "feeds/download/presentations/Export?docID=" + documentId + "&exportFormat=";

                    switch (downloadType)
                    {
                        case Document.DownloadType.swf:
                            uriString += "swf";
                            break;
                        case Document.DownloadType.pdf:
                            uriString += "pdf";
                            break;
                        case Document.DownloadType.ppt:
                            uriString += "ppt";
                            break;
                        default:
                            throw new ArgumentException("type is invalid for a presentation");
                    }
                    break;

                case Document.DocumentType.PDF:
                default:
                    host = (host == null ? HttpProtocol + "docs.google.com/" : host);
                    // Documents and PDFs put the enum name of downloadType into the URL, so
                    // DownloadType.pdf gives "exportFormat=pdf".
                    uriString = host + "feeds/download/documents/Export?docID=" + documentId + "&" + "exportFormat=" + downloadType;
                    break;
            }

            Uri queryUri = new Uri(uriString);
            // Spreadsheet exports are queried through the spreadsheets service, everything else
            // through the documents service.
            return downloadService.Query(queryUri);
        }

        /// <summary>
        /// Downloads non-google docs file
        /// </summary>
        /// <param name="gDocId">Id of the document to be downloaded. If this is not provided, local file path is used as the gDocId</param>
        /// <param name="otherFileUri">Uri of the file to be downloaded</param>
        /// <param name="localDir">The local directory for downloaded file contents.</param>
        /// <param name="localFileName">File Name</param>
        /// <param name="tmpFileName">Temp file patch.</param>
        /// <returns>True if download action gets started successfully.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool DownloadOtherFileAsync(string gDocId, Uri otherFileUri, string localDir, string localFileName, string tmpFileName)
        {
            // Downloads any URL to tmpFileName without blocking on the transfer itself: the
            // completion handler writes the response into the temp file and clears
            // DownloadInProgress, while this method polls. On timeout or terminate it cancels,
            // records the error, saves a rule that stops automatic download of this document when
            // u has subscribers, reports on u and checks whether the server is reachable. Returns
            // true only when no error was recorded.
            DownloadInProgress = true;
            DownloadTimeoutTick = 0;

            bool success = true;

            try
            {
                // The initial 0% Downloading event is skipped while the download terminate flag is
                // set.
                if (i != null && !TerminateDownloadAsyncProcess)
                {
                    i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Downloading, gDocId, localFileName, string.Empty, 0, 0, 0));
                }

                Service downloadService = mDocumentsService;

                // The temp path travels in the user state; the completion handler writes the
                // response body to that path.
                UserAsyncData asyncResultData = new UserAsyncData(
                                gDocId,
                                localFileName,
                                string.Empty,
                                tmpFileName,
                                UserAsyncData.FileActionTypes.Download,
                                0,
                                0);

                DownloadAsyncError = false;

                DBG.INFO("GoogleDocsServiceManager::DownloadOtherFileAsync() - start Download " + localFileName + ", " + tmpFileName + ", " + otherFileUri.ToString());
                //Perform the download actions
                downloadService.QueryStreamAync(otherFileUri, DateTime.MinValue, asyncResultData);

                //If not downloaded within ...sec, error!
                int sleepCopy = 0;
                // Same one-second poll as the upload loop; progress events set the tick counter
                // back to 0, so only stalls time out.
                while (DownloadInProgress)
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();

                    if (++sleepCopy >= 10)
                    {
                        DBG.INFO("GoogleDocsServiceManager::DownloadOtherFileAsync() - wait for async call done");
                        sleepCopy = 0;
                    }

                    DownloadTimeoutTick++;

                    // The inner check below skips cancelling when the download finished during the
                    // same tick.
                    if (DownloadTimeoutTick >= kDownloadTimeoutInSec || TerminateDownloadAsyncProcess)
                    {
                        if (DownloadInProgress)
                        {
                            try
                            {
                                this.mDocumentsService.CancelAsync(asyncResultData);
                            }
                            catch (Exception ex)
                            {
                                DBG.ERROR(ex.StackTrace);
                            }

                            DownloadAsyncError = true;
                            DBG.WARNING("GoogleDocsServiceManager::DownloadOtherFileAsync() - Requested download operation timed out.");
                            if (DownloadTimeoutTick >= kDownloadTimeoutInSec)
                            {
                                LastDownloadException = new TimeoutException("Requested download operation timed out.");
                            }
                            else if (TerminateDownloadAsyncProcess)
                            {
                                LastDownloadException = new Exception("Requested download operation terminated.");
                            }

                            // The prevent-download rule is saved only when u has subscribers, so
                            // with no subscriber a timed-out file is not blocked from later
                            // automatic downloads.
                            if (u != null)
                            {
                                GoogleDocsDownloadRule rule = new GoogleDocsDownloadRule();
                                rule.GDocID = gDocId;
                                rule.GDocName = Path.GetFileName(localFileName);
                                rule.RuleType = GoogleDocsRuleTypes.PreventAutoDownload;
                                GoogleDocsRulesManager.Instance.SaveDownloadRule(rule);

                                u(this, new GDataCustomException(gDocId, GDataAPICallType.DownloadPDF, LastDownloadException));
                            }

                            // The server may be offline, check it
                            Instance.IsOnline();
                            // After reporting, the loop ends at once; IsOnline has just refreshed
                            // the server status.
                            break;
                        }
                    }
                }
                // Cleared here too so an exit through break does not leave the flag set.
                DownloadInProgress = false;

                if (DownloadAsyncError)
                {
                    success = false;
                    DBG.ERROR("GoogleDocsServiceManager::DownloadOtherFileAsync() - download error!");
                }
            }
            catch (ThreadAbortException ex)
            {
                // A ThreadAbortException is re-raised by the runtime at the end of this catch
                // block, so the final status event and return below do not run for it.
                success = false;
                LastDownloadException = ex;
                DownloadAsyncError = true;
                DBG.ERROR("GoogleDocsServiceManager::DownloadOtherFileAsync() - " + ex.ToString());
                CheckWebException(ex);
            }
            catch (Exception ex)
            {
                // Any other failure counts as an error: the rule is saved and u is raised when u
                // has subscribers, and the cause is checked for network loss.
                success = false;
                LastDownloadException = ex;
                DownloadAsyncError = true;

                if (u != null)
                {
                    GoogleDocsDownloadRule rule = new GoogleDocsDownloadRule();
                    rule.GDocID = gDocId;
                    rule.GDocName = Path.GetFileName(localFileName);
                    rule.RuleType = GoogleDocsRuleTypes.PreventAutoDownload;
                    GoogleDocsRulesManager.Instance.SaveDownloadRule(rule);

                    u(this, new GDataCustomException(gDocId, GDataAPICallType.DownloadPDF, ex));
                }

                DBG.ERROR("GoogleDocsServiceManager::DownloadOtherFileAsync() - " + ex.ToString());
                CheckWebException(ex);
            }

            // Final status event: Synced at 100% or DownloadError at 99% with the recorded
            // exception.
            if (i != null && !TerminateDownloadAsyncProcess)
            {
                if (!DownloadAsyncError)
                {
                    i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Synced, gDocId, localFileName, string.Empty, 100, 0, 0));
                }
                else
                {
                    i(this, LastDownloadException, new AsyncProgressInfo(DashBoardItemStatus.DownloadError, gDocId, localFileName, string.Empty, 99, 0, 0));
                }
            }

            if (success)
            {
                DBG.INFO("GoogleDocsServiceManager::DownloadOtherFileAsync() - download done.");
            }

            return success;
        }

        /// <summary>
        /// Initiates a downloadfile action on Google docs server
        /// </summary>
        /// <param name="documentId">Id of the document to be downloaded. If this is not provided, local file path is used as the gDocId</param>
        /// <param name="localDir">The local directory for downloaded file contents.</param>
        /// <param name="localFileName">file name to be created.</param>
        /// <param name="documentType">Type of the document. We support only spreadsheet and document types.</param>
        /// <param name="downloadType">Type format in which the document is to be downloaded</param>
        /// <returns>True if download action gets started successfully.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool DownloadFileAsync(string documentId, string localDir, string localFileName, string tmpFileName, Document.DocumentType documentType, Document.DownloadType downloadType)
        {
            // Exports a Google-format document to tmpFileName through an async query and polls
            // until it finishes, like DownloadOtherFileAsync. Drawings, folders and unsupported
            // formats throw before the try block, so those exceptions reach the caller. On timeout
            // the error is reported as DownloadFile and no reachability check is made.
            bool success = true;
            DownloadInProgress = true;
            DownloadTimeoutTick = 0;
            string host = null;

            // These argument checks run after DownloadInProgress is set to true above.
            if (documentType == Document.DocumentType.Drawing)
            {
                ArgumentException argEx = new ArgumentException("Document has an unknown type");
                if (u != null) u(this, new GDataCustomException(documentId, GDataAPICallType.DownloadFile, argEx));
                throw argEx;
            }

            if (documentType == Document.DocumentType.Folder)
            {
                ArgumentException argEx = new ArgumentException("Document is a folder, can not be downloaded");
                if (u != null) u(this, new GDataCustomException(documentId, GDataAPICallType.DownloadFile, argEx));
                throw argEx;
            }

            string uriString = "";
            Service downloadService = this.mDocumentsService;

            switch (documentType)
            {
                case Document.DocumentType.Spreadsheet:
                    host = (host == null ? HttpProtocol + "spreadsheets.google.com/" : host);
                    // Unlike the synchronous DownloadFile, spreadsheets here use named export
                    // formats, so csv and tsv are supported.
                    uriString = host + "feeds/download/spreadsheets/Export?key=" + documentId + "&" + "exportFormat=";
                    downloadService = this.mSpreadsheetsService;

                    switch (downloadType)
                    {
                        case Document.DownloadType.xls:
                            uriString += "xls";
                            break;
                        case Document.DownloadType.csv:
                            uriString += "csv";
                            break;
                        case Document.DownloadType.pdf:
                            uriString += "pdf";
                            break;
                        case Document.DownloadType.ods:
                            uriString += "ods";
                            break;
                        case Document.DownloadType.tsv:
                            uriString += "tsv";
                            break;
                        case Document.DownloadType.html:
                            uriString += "html";
                            break;
                        default:
                            throw new ArgumentException("type is invalid for a spreadsheet");
                    }
                    break;

                case Document.DocumentType.Presentation:
                    host = (host == null ? HttpProtocol + "docs.google.com/" : host);
                    uriString = host + "feeds/download/presentations/Export?docID=" + documentId + "&exportFormat=";

                    switch (downloadType)
                    {
                        case Document.DownloadType.swf:
                            uriString += "swf";
                            break;
                        case Document.DownloadType.pdf:
                            uriString += "pdf";
                            break;
                        case Document.DownloadType.ppt:
                            uriString += "ppt";
                            break;
                        default:
                            throw new ArgumentException("type is invalid for a presentation");
                    }
                    break;

                case Document.DocumentType.PDF:
                default:
                    host = (host == null ? HttpProtocol + "docs.google.com/" : host);
                    // For documents and PDFs the enum name goes into the URL, as in DownloadFile.
                    uriString = host + "feeds/download/documents/Export?docID=" + documentId + "&" + "exportFormat=" + downloadType;
                    break;
            }
            
            try
            {
                if (i != null && !TerminateDownloadAsyncProcess)
                {
                    i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Downloading, documentId, localFileName, string.Empty, 0, 0, 0));
                }

                Uri queryUri = new Uri(uriString);

                UserAsyncData asyncResultData = new UserAsyncData(
                                documentId,
                                localFileName,
                                string.Empty,
                                tmpFileName,
                                UserAsyncData.FileActionTypes.Download,
                                0,
                                0);

                DownloadAsyncError = false;

                DBG.INFO("GoogleDocsServiceManager::DownloadFileAsync() - start Download " + localFileName + ", " + tmpFileName + ", " + queryUri.ToString());
                // Spreadsheet exports run and are cancelled on the spreadsheets service, since
                // downloadService is the same object used below.
                downloadService.QueryStreamAync(queryUri, DateTime.MinValue, asyncResultData);

                //If not downloaded within ...sec, error!
                int sleepCopy = 0;
                while (DownloadInProgress)
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();

                    if (++sleepCopy >= 10)
                    {
                        DBG.INFO("GoogleDocsServiceManager::DownloadFileAsync() - wait for async call done");
                        sleepCopy = 0;
                    }

                    DownloadTimeoutTick++;

                    // Unlike DownloadOtherFileAsync, this branch cancels without first checking
                    // whether the download already finished in this tick.
                    if (DownloadTimeoutTick >= kDownloadTimeoutInSec || TerminateDownloadAsyncProcess)
                    {
                        try
                        {
                            downloadService.CancelAsync(asyncResultData);
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR(ex.StackTrace);
                        }

                        DownloadAsyncError = true;
                        DBG.WARNING("GoogleDocsServiceManager::DownloadFileAsync() - Requested download operation timed out.");
                        if (DownloadTimeoutTick >= kDownloadTimeoutInSec)
                        {
                            LastDownloadException = new TimeoutException("Requested download operation timed out.");
                        }
                        else if (TerminateDownloadAsyncProcess)
                        {
                            LastDownloadException = new Exception("Requested download operation terminated");
                        }

                        if (u != null)
                        {
                            GoogleDocsDownloadRule rule = new GoogleDocsDownloadRule();
                            rule.GDocID = documentId;
                            rule.GDocName = Path.GetFileName(localFileName);
                            rule.RuleType = GoogleDocsRuleTypes.PreventAutoDownload;
                            GoogleDocsRulesManager.Instance.SaveDownloadRule(rule);

                            u(this, new GDataCustomException(documentId, GDataAPICallType.DownloadFile, LastDownloadException));
                        }
                        break;
                    }
                }

                // Cleared here so a loop exit through break leaves no download marked as running.
                DownloadInProgress = false;

                if (DownloadAsyncError)
                {
                    success = false;
                    DBG.ERROR("GoogleDocsServiceManager::DownloadFileAsync() - download error!");
                }
            }
            catch (ThreadAbortException ex)
            {
                success = false;
                LastDownloadException = ex;
                DownloadAsyncError = true;
                DBG.ERROR("GoogleDocsServiceManager::DownloadFileAsync() - " + ex.ToString());
                CheckWebException(ex);
            }
            catch (Exception ex)
            {
                success = false;
                LastDownloadException = ex;
                DownloadAsyncError = true;

                if (u != null)
                {
                    GoogleDocsDownloadRule rule = new GoogleDocsDownloadRule();
                    rule.GDocID = documentId;
                    rule.GDocName = Path.GetFileName(localFileName);
                    rule.RuleType = GoogleDocsRuleTypes.PreventAutoDownload;
                    GoogleDocsRulesManager.Instance.SaveDownloadRule(rule);

                    u(this, new GDataCustomException(documentId, GDataAPICallType.DownloadFile, ex));
                }
                DBG.ERROR("GoogleDocsServiceManager::DownloadFileAsync() - " + ex.ToString());
                CheckWebException(ex);
            }

            if (i != null && !TerminateDownloadAsyncProcess)
            {
                if (!DownloadAsyncError)
                {
                    i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Synced, documentId, localFileName, string.Empty, 100, 0, 0));
                }
                else
                {
                    i(this, LastDownloadException, new AsyncProgressInfo(DashBoardItemStatus.DownloadError, documentId, localFileName, string.Empty, 99, 0, 0));
                }
            }

            if (success)
            {
                DBG.INFO("GoogleDocsServiceManager::DownloadFileAsync() - download done.");
            }

            return success;
        }

        /// <summary>
        /// Marks a document as synced on the dashboard for downloads completed outside the async
        /// methods; it is raised even while the download terminate flag is set.
        /// </summary>
        public void SendDownloadFileProgressDone(string documentId)
        {
            if (i != null)
            {
                i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Synced, documentId, string.Empty, string.Empty, 100, 0, 0));
            }
        }

        public DocumentEntry RetrieveDocumentEntry(Uri selfUri)
        {
            DocumentEntry entry = null;
            try
            {
                // Uses a separate request object from the auth manager's settings, with gzip
                // enabled, instead of mDocumentsService. Any failure gives null.
                RequestSettings settings = GoogleDocsAuthManager.Instance.GetRequestSettings(1, true);
                DocumentsRequest request = new DocumentsRequest(settings);
                (request.Service.RequestFactory as GDataRequestFactory).UseGZip = true;
                Document document = request.Retrieve<Document>(selfUri);
                if (document != null)
                {
                    entry = document.DocumentEntry;
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return entry;
        }

        public DocumentEntry RetrieveDocumentEntry(string gDocId, Uri selfUri)
        {
            // Returns the first entry of the feed at the self link through mDocumentsService, or
            // null when the feed is empty or the query fails; gDocId is not used in the lookup.
            DocumentEntry entry = null;
            try
            {
                string selfUriString = selfUri.ToString();
                DocumentsListQuery query = new DocumentsListQuery(selfUriString);
                DocumentsFeed resultFeed = mDocumentsService.Query(query);
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    entry = resultFeed.Entries[0] as DocumentEntry;
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return entry;
        }

        public List<DocumentEntry> RetrieveRevisions(string uriString)
        {
            // Returns every entry of the given revisions feed; on error or an empty feed the list
            // is empty, never null.
            List<DocumentEntry> entries = new List<DocumentEntry>();

            try
            {
                DocumentsListQuery revQuery = new DocumentsListQuery(uriString);
                DocumentsFeed revFeed = mDocumentsService.Query(revQuery);
                if (revFeed != null && revFeed.Entries.Count > 0)
                {
                    foreach (DocumentEntry entry in revFeed.Entries)
                    {
                        entries.Add(entry);
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            return entries;
        }

        public bool CheckResourceInTrash(string gDocID, string selfUri)
        {
            // Returns true when the entry is found and has a trashed marker. A failed lookup also
            // gives false, so a server that cannot be reached looks the same as a file not in the
            // trash.
            bool status = false;

            DocumentEntry entry = RetrieveDocumentEntry(gDocID, new Uri(selfUri));
            if (entry != null && entry.IsTrashed != null)
            {
                status = true;
            }

            return status;
        }
        
        public bool DeleteDocument(string gDocId, Uri queryUri, string eTag)
        {
            // Looks the document up first and deletes the first entry found, unconditionally with
            // If-Match: *; the eTag argument is only logged. Returns true whenever no exception is
            // thrown, including when the lookup found nothing to delete.
            bool status = false;

            DBG.INFO("GoogleDocsServiceManager::DeleteDocument(" + queryUri.ToString() + ", " + eTag + ")");
            
            try
            {
                string selfUriString = queryUri.ToString();
                DocumentsListQuery query = new DocumentsListQuery(selfUriString);
                
                DBG.INFO("GoogleDocsServiceManager::DeleteDocument - query file info");
                DocumentsFeed resultFeed = mDocumentsService.Query(query);
                DBG.INFO("GoogleDocsServiceManager::DeleteDocument - feed.Entries.Count=" + resultFeed.Entries.Count.ToString());
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Add("If-Match: *");

                    DBG.INFO("GoogleDocsServiceManager::DeleteDocument - delete file");
                    // Deleting through the entry just read uses that entry's own edit link.
                    mDocumentsService.Delete(resultFeed.Entries[0]);

                    (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Remove("If-Match: *");
                }

                // Errors are reported on u, checked for network loss, and the If-Match header is
                // removed in the catch as well.
                status = true;
            }
            catch (Exception e)
            {
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.DeleteFile, e));
                DBG.INFO("GoogleDocsServiceManager::DeleteDocument - " + e.ToString());
                CheckWebException(e);

                (this.mDocumentsService.RequestFactory as GDataRequestFactory).CustomHeaders.Remove("If-Match: *");
            }

            DBG.INFO("GoogleDocsServiceManager::DeleteDocument - done");
            return status;
        }
        
        /// <summary>
        /// Renames a document.
        /// </summary>
        /// <param name="gDocId"></param>
        /// <param name="queryUri">Resource ID under document: scheme</param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public DocumentEntry RenameDocument(
                            string gDocId,
                            string queryUri,
                            string newName)
        {
            // Renames in two steps that run one after the other whatever the first outcome: an
            // update carrying only the edit link, etag, new title and any set star or hidden flag,
            // then a fresh read so the caller gets the server's current entry. A failure in either
            // step is reported on u; a failed rename still returns the entry as it is now.
            DocumentEntry resultDoc = null;

            DBG.INFO("GoogleDocsServiceManager::RenameDocument(" + queryUri + ", " + newName + ")");
            
            //Check the existence of the document and rename it.
            try
            {
                DocumentsListQuery query = new DocumentsListQuery(queryUri);
                DBG.INFO("GoogleDocsServiceManager::RenameDocument - query file info before rename");
                DocumentsFeed resultFeed = this.mDocumentsService.Query(query);
                DBG.INFO("GoogleDocsServiceManager::RenameDocument - feed.Entries.Count=" + resultFeed.Entries.Count.ToString());
                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    DocumentEntry entry = resultFeed.Entries[0] as DocumentEntry;
                    // A fresh minimal entry means only the fields set here are sent; the star and
                    // hidden flags are copied only when true so the update keeps them.
                    DocumentEntry currentEntry = new DocumentEntry();
                    
                    currentEntry.EditUri = entry.EditUri;
                    currentEntry.Etag = entry.Etag;
                    if (entry.IsStarred)
                    {
                        currentEntry.IsStarred = true;
                    }
                    if (entry.IsHidden)
                    {
                        currentEntry.IsHidden = true;
                    }

                    currentEntry.Title = new AtomTextConstruct(AtomTextConstructElementType.Plain, newName);

                    DBG.INFO("GoogleDocsServiceManager::RenameDocument - Update()");
                    this.mDocumentsService.Update(currentEntry);
                }
            }
            catch (Exception e)
            {
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.RenameFile, e));
                DBG.INFO("GoogleDocsServiceManager::RenameDocument - " + e.ToString());
                CheckWebException(e);
            }

            try
            {
                // Read again after the update so the result reflects the server, whether or not
                // the rename went through.
                DocumentsListQuery query = new DocumentsListQuery(queryUri);
                
                DBG.INFO("GoogleDocsServiceManager::RenameDocument - query file info after rename");
                DocumentsFeed resultFeed = this.mDocumentsService.Query(query);
                DBG.INFO("GoogleDocsServiceManager::RenameDocument - feed.Entries.Count=" + resultFeed.Entries.Count.ToString());

                if (resultFeed != null && resultFeed.Entries.Count > 0)
                {
                    resultDoc = resultFeed.Entries[0] as DocumentEntry;
                }
            }
            catch (Exception e)
            {
                if (u != null) u(this, new GDataCustomException(gDocId, GDataAPICallType.RenameFile, e));
                DBG.INFO("GoogleDocsServiceManager::RenameDocument - " + e.ToString());
                CheckWebException(e);
            }

            DBG.INFO("GoogleDocsServiceManager::RenameDocument - done");
            return resultDoc;
        }

        #region internal-service
        
        /// <summary>
        /// Shared completion handler for the documents service, the spreadsheets service and the
        /// resumable uploader, which dispatches on the FileAction in the user state. On success it
        /// stores the upload's entry, writes a download's body to its temp file, or stores a search
        /// feed, and clears the matching InProgress flag. On error it records the exception per
        /// action and reports it on u; then raiseOperationError sets the error flag and clears
        /// InProgress so the waiting poll loop ends on its next tick.
        /// </summary>
        private void GoogleDocsService_AsyncOperationCompleted(object sender, AsyncOperationCompletedEventArgs e)
        {
            bool raiseOperationError = false;
            // The action is read before the try block so the catch blocks and the final switch
            // know which flags to set.
            UserAsyncData.FileActionTypes fileAction = ((UserAsyncData)e.UserState).FileAction;

            string fileName = string.Empty;
            try
            {
                if (e.Error == null)
                {
                    if (e.UserState is UserAsyncData)
                    {
                        UserAsyncData userAsync = e.UserState as UserAsyncData;
                        // Only the file name part of the user state's path is used as the
                        // identifier in error reports.
                        fileName = Path.GetFileName(userAsync.LocalFilePath);

                        if (userAsync.FileAction == UserAsyncData.FileActionTypes.Upload)
                        {
                            fileAction = UserAsyncData.FileActionTypes.Upload;
                            DBG.INFO(string.Format("File ({0}) Upload Completed", userAsync.LocalFilePath));

                            try
                            {
                                DBG.VERBOSE("Closing ResponseStream...");
                                // Closing the upload's response stream is best effort; any failure
                                // is ignored.
                                if (e.ResponseStream != null)
                                    e.ResponseStream.Close();
                            }
                            catch { }

                            // Stored before UploadInProgress is cleared, so the poll loop sees the
                            // entry as soon as it sees the flag drop.
                            LastUploadedDocumentEntry = e.Entry as DocumentEntry;
                            UploadInProgress = false;
                        }
                        else if (userAsync.FileAction == UserAsyncData.FileActionTypes.Download)
                        {
                            // A cancelled download writes nothing and counts as an error.
                            if (!e.Cancelled)
                            {
                                fileAction = UserAsyncData.FileActionTypes.Download;
                                DBG.INFO(string.Format("File ({0}) Download Completed", userAsync.LocalFilePath));
                                using (FileStream outStream = new FileStream(userAsync.TempFilePath, FileMode.Create, FileAccess.Write))
                                {
                                    // The body is copied in 8192-byte chunks into the temp path,
                                    // replacing any file already there.
                                    byte[] buffer = new byte[8 * 1024];
                                    int length;
                                    int contentLength = 0;
                                    while ((length = e.ResponseStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        contentLength += length;
                                        outStream.Write(buffer, 0, length);
                                    }
                                    outStream.Close();
                                }

                                try
                                {
                                    DBG.VERBOSE("Closing ResponseStream...");
                                    e.ResponseStream.Close();
                                }
                                catch { }

                                DownloadInProgress = false;
                            }
                            else
                            {
                                raiseOperationError = true;
                                // For a cancelled download an echo probe to the server decides
                                // whether to flag the server disconnected; the synthetic
                                // WebException carries a status that checkDisconnected treats as a
                                // lost connection.
                                if (!GetEcho())
                                {
                                    checkDisconnected(new WebException("Download cancelled", WebExceptionStatus.NameResolutionFailure));
                                }
                            }
                        }
                        else if (userAsync.FileAction == UserAsyncData.FileActionTypes.Search)
                        {
                            // A completed search stores the feed and returns at once, skipping the
                            // error logic below.
                            if (!e.Cancelled)
                            {
                                fileAction = UserAsyncData.FileActionTypes.Search;
                                LastSearchedFeedResult = e.Feed as DocumentsFeed;
                                SearchInProgress = false;
                                // No more action required
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // A reported error is stored per action so the waiting method can return it
                    // after the loop.
                    raiseOperationError = true;
                    if (fileAction == UserAsyncData.FileActionTypes.Upload)
                    {
                        _lastUploadException = e.Error;
                    }
                    else if (fileAction == UserAsyncData.FileActionTypes.Download)
                    {
                        _lastDownloadException = e.Error;
                    }
                    
                    // When the error came before fileName was set, the name is taken from the user
                    // state.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        fileName = Path.GetFileName((e.UserState as UserAsyncData).LocalFilePath);
                    }
                    
                    if (u != null)
                    {
                        if (fileAction == UserAsyncData.FileActionTypes.Upload)
                        {
                            u(this, new GDataCustomException(fileName, GDataAPICallType.UploadFile, e.Error));
                        }
                        else if (fileAction == UserAsyncData.FileActionTypes.Download)
                        {
                            u(this, new GDataCustomException(fileName, GDataAPICallType.DownloadFile, e.Error));
                        }
                        else if (fileAction == UserAsyncData.FileActionTypes.Search)
                        {
                            u(this, new GDataCustomException(fileName, GDataAPICallType.RetrieveSearchResult, e.Error));
                            LastSearchException = e.Error;
                        }
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                // ThreadAbortException only records the error; u is not raised for it.
                raiseOperationError = true;
                CheckWebException(ex);
                if (fileAction == UserAsyncData.FileActionTypes.Upload)
                {
                    _lastUploadException = ex;
                }
                else if (fileAction == UserAsyncData.FileActionTypes.Download)
                {
                    _lastDownloadException = ex;
                }
            }
            catch (Exception ex)
            {
                raiseOperationError = true;
                CheckWebException(ex);
                if (fileAction == UserAsyncData.FileActionTypes.Upload)
                {
                    _lastUploadException = ex;
                }
                else if (fileAction == UserAsyncData.FileActionTypes.Download)
                {
                    _lastDownloadException = ex;
                }

                if (u != null)
                {
                    if (fileAction == UserAsyncData.FileActionTypes.Upload)
                    {
                        u(this, new GDataCustomException(fileName, GDataAPICallType.UploadFile, ex));
                    }
                    else if (fileAction == UserAsyncData.FileActionTypes.Download)
                    {
                        u(this, new GDataCustomException(fileName, GDataAPICallType.DownloadFile, ex));
                    }
                    else if (fileAction == UserAsyncData.FileActionTypes.Search)
                    {
                        u(this, new GDataCustomException(fileName, GDataAPICallType.RetrieveSearchResult, ex));
                        LastSearchException = e.Error;
                    }
                }
            }

            // Setting the error flag before clearing InProgress matters: the poll loop checks the
            // error flag once it sees InProgress drop.
            if (raiseOperationError)
            {
                if (fileAction == UserAsyncData.FileActionTypes.Upload)
                {
                    UploadAsyncError = true;
                    UploadInProgress = false;
                }
                else if (fileAction == UserAsyncData.FileActionTypes.Download)
                {
                    DownloadAsyncError = true;
                    DownloadInProgress = false;
                }
                else if (fileAction == UserAsyncData.FileActionTypes.Search)
                {
                    SearchInProgress = false;
                }
                else
                {
                    DBG.ERROR("GoogleDocsServiceManager::GoogleDocsService_AsyncOperationCompleted() - currentFileActionType is unknown...");
                    DownloadAsyncError = true;
                    UploadInProgress = false;
                    DownloadInProgress = false;
                }
            }
        }

        /// <summary>
        /// Forwards library progress to the matching dashboard event and sets the upload or
        /// download tick counter back to 0, even when no one listens, so active transfers never hit
        /// the stall timeout. Upload and download events are muted by their terminate flags; search
        /// progress is always forwarded when someone listens.
        /// </summary>
        private void GoogleDocsService_AsyncOperationProgress(object sender, AsyncOperationProgressEventArgs e)
        {
            if (e.UserState is UserAsyncData)
            {
                UserAsyncData uData = e.UserState as UserAsyncData;
                if (uData.FileAction == UserAsyncData.FileActionTypes.Upload)
                {
                    // Reset first, outside the subscriber check, so the stall timer restarts
                    // whether or not the event is raised.
                    UploadTimeoutTick = 0;
                    if (h != null && !TerminateUploadAsyncProcess)
                    {
                        CurrentUploadPercentage = e.ProgressPercentage;
                        h(this, null, new AsyncProgressInfo(DashBoardItemStatus.Uploading, uData.GDocID, uData.LocalFilePath, uData.TempFilePath, e.ProgressPercentage, e.CompleteSize, e.Position));
                    }
                }
                else if (uData.FileAction == UserAsyncData.FileActionTypes.Download)
                {
                    DownloadTimeoutTick = 0;
                    if (i != null && !TerminateDownloadAsyncProcess)
                    {
                        CurrentDownloadPercentage = e.ProgressPercentage;
                        i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Downloading, uData.GDocID, uData.LocalFilePath, uData.TempFilePath, e.ProgressPercentage, e.CompleteSize, e.Position));
                    }
                }
                else if (uData.FileAction == UserAsyncData.FileActionTypes.Search)
                {
                    // Search progress does not touch any tick counter, so the search loop's limit
                    // counts total seconds.
                    if (j != null)
                    {
                        j(this, null, new AsyncProgressInfo(DashBoardItemStatus.SearchFeedDownloading, uData.GDocID, uData.LocalFilePath, uData.TempFilePath, e.ProgressPercentage, e.CompleteSize, e.Position));
                    }
                }
            }
            else
            {
                DBG.ERROR("GoogleDocsServiceManager::GoogleDocsService_AsyncOperationProgress() - e.UserState is not UserAsyncData, but " + e.UserState.ToString());
            }
        }

        /// <summary>
        /// Shows a document as queued at 0% on the download dashboard; skipped while the download
        /// terminate flag is set.
        /// </summary>
        public void UpdateDocumentQueuedStatus(string gDocId)
        {
            if (i != null && !TerminateDownloadAsyncProcess)
            {
                i(this, null, new AsyncProgressInfo(DashBoardItemStatus.Queued, gDocId, string.Empty, string.Empty, 0, 0, 0));
            }
        }

        /// <summary>
        /// Check web exception type. Return and fire error handler is server offline is likely.
        /// </summary>
        /// <param name="ex">Invalid exception</param>
        /// <returns></returns>
        public bool CheckWebException(Exception ex)
        {
            // Returns true when the exception looks like lost connectivity, and for the network
            // cases also sets the server status to Disconnected. Types are matched exactly, so a
            // subclass of GDataRequestException or WebException fails these tests and returns
            // false. A GDataRequestException counts only when its inner exception is exactly a
            // WebException.
            bool result = false;
            System.Type exType = ex.GetType();
            if (exType == typeof(GDataRequestException))
            {
                GDataRequestException gex = ex as GDataRequestException;
                Exception exInner = gex.InnerException;
                if (exInner != null)
                {
                    System.Type exInnerType = exInner.GetType();
                    if (exInnerType == typeof(WebException))
                    {
                        result = checkDisconnected((WebException)exInner);
                    }
                }
            }
            else if (exType == typeof(WebException))
            {
                WebException wex = ex as WebException;
                result = checkDisconnected(wex);
            }
            else if (exType == typeof(IOException))
            {
                // An IOException returns true without changing the server status.
                result = true;
            }

            return result;
        }

        private bool checkDisconnected(WebException webEx)
        {
            // Only name resolution, connect, pipeline and closed-connection failures mark the
            // server as disconnected; statuses such as a timeout or a protocol error leave it
            // unchanged and return false.
            bool result = false;
            if (webEx.Status == WebExceptionStatus.NameResolutionFailure ||
                webEx.Status == WebExceptionStatus.ConnectFailure ||
                webEx.Status == WebExceptionStatus.PipelineFailure ||
                webEx.Status == WebExceptionStatus.ConnectionClosed)
            {
                ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.Disconnected;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Ping Disabled for now
        /// </summary>
        /// <returns></returns>
        public bool IsOnline()
        {
            // The local connectivity check comes first; only when it passes is the HTTP echo probe
            // sent, and its outcome sets the server status to OK or Disconnected. A failed local
            // check returns false and leaves the status as it was.
            bool result = ConfigManager.Instance.IsOnline();

            if (result)
            {
                if (!GetEcho())
                {
                    result = false;
                    ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.Disconnected;
                }
                else
                {
                    result = true;
                    ConfigManager.Instance.App_Server_Status = ConfigManager.ServerStatus.OK;
                }
            }

            return result;
        }

        public bool GetEcho()
        {
            // Sends a plain GET to the docs host with a 30-second timeout and no redirect
            // following, and treats 200 or 302 as reachable. Any exception, which includes error
            // status codes raised by HttpWebRequest, gives false.
            string eTag = string.Empty;
            bool result = false;

            try
            {
                Uri uri = new Uri(HttpProtocol + "docs.google.com");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

                request.Method = "GET";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0b; Windows NT 6.0)";
                // With redirects off, the usual redirect from the host root arrives as a 302
                // response, which the check below accepts.
                request.AllowAutoRedirect = false;
                request.Timeout = 30000;
                request.ReadWriteTimeout = 30000;
                request.ContentType = "text/html";
                request.Accept = "*/*";

                NetworkCredential networkCredential = new NetworkCredential(GoogleDocsAuthManager.Instance.UserEmail, GoogleDocsAuthManager.Instance.Password);
                CredentialCache myCredentialCache = new CredentialCache();
                myCredentialCache.Add(uri, "Basic", networkCredential);

                request.Credentials = myCredentialCache;
                request.Headers.Set("Pragma", "no-cache");

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // Other non-error statuses, for example 301, are logged and give false.
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Found)
                {
                    response.Close();
                    response = null;
                    result = true;
                }
                else
                {
                    DBG.ERROR("GetEcho received status: " + response.StatusCode + ", " + response.StatusDescription);
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("GetEcho failed. " + e.Message);
            }

            DBG.INFO("GetEcho return: " + result);

            return result;
        }

        public bool GetMetaData(Uri uri, ref string metaDataXML)
        {
            // Returns true when the ref string is non-empty after the call. On exception the
            // string is left as passed in, so the result then reflects the caller's starting
            // value.
            try
            {
                metaDataXML = mDocumentsService.QueryMetadata(uri);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            if (!string.IsNullOrEmpty(metaDataXML))
            {
                return true;
            }

            return false;
        }
        
        public List<string> GetFullTextSearchFeed(string searchText)
        {
            // Runs a full-text search feed query asynchronously and polls until the completion
            // handler stores the feed, an error is recorded, the cancel flag is set, or the
            // download timeout passes. Returns the resource ids of the results, or null when there
            // are none, on timeout or on error.
            CancelSearchInProgress = false;
            SearchInProgress = true;
            LastSearchException = null;
            if (j != null && !TerminateDownloadAsyncProcess)
            {
                j(this, null, new AsyncProgressInfo(DashBoardItemStatus.SearchFeedDownloading, searchText, string.Empty, string.Empty, 0, 0, 0));
            }

            // Only spaces are turned into '+'; other characters go into the URL as typed, so "q3
            // budget" becomes "q3+budget".
            searchText = searchText.Replace(' ', '+');
            string url = HttpProtocol + "docs.google.com/feeds/default/private/full?q=" + searchText;

            List<string> resourceIds = null;
            DocumentsListQuery query = new DocumentsListQuery(url);
            // The search text is stored as the user state's file path, so error reports name the
            // search text; a fresh GUID serves as its id.
            UserAsyncData userAsyncData = new UserAsyncData();
            userAsyncData.FileAction = UserAsyncData.FileActionTypes.Search;
            userAsyncData.GDocID = Guid.NewGuid().ToString();
            userAsyncData.LocalFilePath = searchText;
            // Earlier results are cleared and dropped before the new query, so a timeout cannot
            // return the previous search's ids.
            if (LastSearchedFeedResult != null && LastSearchedFeedResult.Entries.Count > 0)
            {
                LastSearchedFeedResult.Entries.Clear();
            }
            LastSearchedFeedResult = null;
            // The fixed 1970 date is passed as the query's if-modified-since value.
            this.mDocumentsService.QueryFeedAsync(query.Uri, new DateTime(1970, 1, 1), userAsyncData);

            int sleepCopy = 0, iteration=0;
            // The loop also stops as soon as the completion handler records a search error.
            while ((SearchInProgress) && (LastSearchException == null))
            {
                DBG.INFO("Searching : " + searchText);
                Application.DoEvents();
                Thread.Sleep(1000);

                if (++sleepCopy >= 10)
                {
                    DBG.INFO(string.Format("GoogleDocsServiceManager::UploadUnConvertibleDocumentAsync() - wait for async call done ({0}%) - UploadTimeoutTick ({1})", CurrentUploadPercentage, UploadTimeoutTick));
                    sleepCopy = 0;
                }
                // Search progress does not reset this counter, so the limit is on total time: with
                // a limit of 30 the loop cancels on its 31st iteration, about 31 seconds in.
                iteration++;
                if (iteration>kDownloadTimeoutInSec || CancelSearchInProgress)
                {
                    try
                    {
                        this.mDocumentsService.CancelAsync(userAsyncData);
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR(ex.StackTrace);
                    }                    
                    break;
                }

            }            

            // Resource ids are read in feed order; an empty or missing feed leaves the result null
            // instead of an empty list.
            if (LastSearchedFeedResult != null && LastSearchedFeedResult.Entries.Count > 0)
            {
                resourceIds = new List<string>();
                foreach (DocumentEntry entry in LastSearchedFeedResult.Entries)
                {
                    resourceIds.Add(entry.ResourceId);
                }
            }
            // Cleared again here because a timeout or cancel leaves the loop without the
            // completion handler doing so.
            SearchInProgress = false;
            return resourceIds;
        }

        #endregion
    }
}
