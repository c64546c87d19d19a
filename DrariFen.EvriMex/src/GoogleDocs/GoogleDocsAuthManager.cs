#region using...


using Google.GData.Client;

using DrariFen.Utility;

#endregion using...

namespace DrariFen.EvriMex.GoogleDocs
{
    public class GoogleDocsAuthManager
    {
        #region static_fields...

        /// <summary>
        /// Created when the type is first used, so ConfigManager.Instance must already be loaded by
        /// then. The constructor stays public, so other instances with their own tokens can still
        /// exist.
        /// </summary>
        public static readonly GoogleDocsAuthManager Instance = new GoogleDocsAuthManager();

        #endregion

        #region fields...

        /// <summary>
        /// This is the application name used by GoogleDocs for detailed logging and diagnostics
        /// </summary>
        public string ApplicationName = "Gartelix-MiviTec-v1";

        /// <summary>
        /// Consumer key which is registered with Google
        /// </summary>
        private string mConsumerKey = "YOUR_CONSUMER_KEY";

        /// <summary>
        /// Consumer secret which get registered with Goole
        /// </summary>
        private string mConsumerSecret = "YOUR_CONSUMER_SECRET";

        /// <summary>
        /// This attribute is sent to the user after a successful authentication has taken place
        /// using the OAuth module
        /// </summary>
        public string CallbackParam = "oob";

        /// <summary>
        /// This attribute is displayed to the user in the approval screen
        /// </summary>
        public string DisplayNameParam = "Gartelix%20Connect";

        public string RequestTokenUrl = "https://www.google.com/accounts/OAuthGetRequestToken";

        public string AuthorizeRequestTokenUrl = "https://www.google.com/accounts/OAuthAuthorizeToken";

        public string AccessTokenUrl = "https://www.google.com/accounts/OAuthGetAccessToken";

        public string ScopeUrls = "https://docs.google.com/feeds/ https://www.google.com/m8/feeds/";

        public string UserEmail = string.Empty;

        public string Password = string.Empty;

        private string mAccessToken = string.Empty;

        private string mAccessTokenSecret = string.Empty;

        #endregion fields...

        /// <summary>
        /// Every field starts empty, so each check below always loads its value from ConfigManager.
        /// The checks only skip the load if a field initializer is changed to a non-empty value.
        /// </summary>
        public GoogleDocsAuthManager()
        {
            // Need to pick up the primary email address
            if (string.IsNullOrEmpty(this.UserEmail))
            {
                this.UserEmail = ConfigManager.Instance.PrimaryEmail;
            }

            // Retrieve the password for this sesion
            if (string.IsNullOrEmpty(this.Password))
            {
                this.Password = ConfigManager.Instance.Password;
            }

            // Retrieve the OAuth access token for this request
            {
                // Pick up the access tokens if already stored
                if (string.IsNullOrEmpty(this.mAccessToken))
                {
                    this.mAccessToken = ConfigManager.Instance.AccessToken;
                }
                if (string.IsNullOrEmpty(this.mAccessTokenSecret))
                {
                    this.mAccessTokenSecret = ConfigManager.Instance.AccessTokenSecret;
                }
            }

            DBG.INFO("Login: User: " + this.UserEmail);
            // Only the length is logged, masked with asterisks. Password must not be null here, or
            // reading Length throws.
            DBG.INFO("Login: Pass: " + "".PadRight(this.Password.Length, '*'));
            // The same rule applies to the access token secret: ConfigManager must not return null
            // for it.
            DBG.INFO("Login: Secret: " + "".PadRight(this.mAccessTokenSecret.Length, '*'));
        }

        #region methods...

        /// <summary>
        /// This method returns a GDataCredentials object
        /// </summary>
        /// <returns></returns>
        public GDataCredentials GetGDataCredentials()
        {
            return new GDataCredentials(this.UserEmail, this.Password);
        }
        /// <summary>
        /// This method returns a GDataRequestSettings object based on the user specified and whether
        /// to retrieve the maximum number of results or stop when a result count is reached
        /// </summary>
        /// <param name="retrieveCount"></param>
        /// <param name="isMaxCount"></param>
        /// <returns></returns>
        public RequestSettings GetRequestSettings(int retrieveCount, bool isMaxCount)
        {
            RequestSettings settings = null;

            // Only OAUTH2_LEGGED signs requests with the consumer key and the stored tokens. Every
            // other AuthType falls back to the email and password.
            if (ConfigManager.Instance.AuthType == ConfigManager.AuthTypes.OAUTH2_LEGGED)
            {
                // Can have some wierd chars in the tokens so make sure to do a UrlEncode for the access token and secret
                // in the RequesSettings
                settings = new RequestSettings(this.ApplicationName, this.mConsumerKey, this.mConsumerSecret,
                           OAuthUtil.UrlEncodeString(this.mAccessToken), OAuthUtil.UrlEncodeString(this.mAccessTokenSecret),
                           string.Empty, string.Empty);
            }
            else
            {
                settings = new RequestSettings(this.ApplicationName, this.UserEmail, this.Password);
            }

            settings.UseSSL = true;
            // With AutoPaging on, enumerating a feed keeps requesting further pages of PageSize
            // entries.
            settings.AutoPaging = true;

            if (retrieveCount > 0)
            {
                settings.PageSize = retrieveCount;
            }
            else
            {
                settings.PageSize = 100;
            }

            // Maximum takes retrieveCount as given, not the PageSize fallback. For example, (0,
            // true) gives PageSize 100 and Maximum 0, while (50, false) gives PageSize 50 and no
            // Maximum.
            if (isMaxCount)
            {
                settings.Maximum = retrieveCount;
            }

            return settings;
        }

        /// <summary>
        /// This method returns a GDataGAuthRequestFactory for the Google Docs service
        /// </summary>
        /// <returns></returns>
        public GDataGAuthRequestFactory GetDocumentsRequestFactory(string captchaToken, string captchAnswer)
        {
            GDataGAuthRequestFactory authRequest = new GDataGAuthRequestFactory(ServiceNames.Documents, this.ApplicationName);

            // Accepts both hosted-domain accounts and regular Google accounts.
            authRequest.AccountType = "HOSTED_OR_GOOGLE";

            // A captcha is applied only when both the token and the answer are non-empty. If only
            // one is supplied, it is dropped.
            if (string.IsNullOrEmpty(captchaToken) == false && string.IsNullOrEmpty(captchAnswer) == false)
            {
                authRequest.CaptchaToken = captchaToken;
                authRequest.CaptchaAnswer = captchAnswer;
            }

            return authRequest;
        }

        /// <summary>
        /// This method returns a GDataGAuthRequestFactory for the SpreadSheets service
        /// </summary>
        /// <returns></returns>
        public GDataGAuthRequestFactory GetSpreadSheetsRequestFactory(string captchaToken, string captchAnswer)
        {
            GDataGAuthRequestFactory authRequest = new GDataGAuthRequestFactory(ServiceNames.SpreadSheets, this.ApplicationName);

            authRequest.AccountType = "HOSTED_OR_GOOGLE";

            if (string.IsNullOrEmpty(captchaToken) == false && string.IsNullOrEmpty(captchAnswer) == false)
            {
                authRequest.CaptchaToken = captchaToken;
                authRequest.CaptchaAnswer = captchAnswer;
            }

            return authRequest;
        }

        /// <summary>
        /// This method returns a OAuth2LeggedAuthenticator
        /// </summary>
        /// <returns></returns>
        public OAuth2LeggedAuthenticator GetOAuth2LeggedAuthenticator(string userName)
        {
            // userName is the only per-call value. The consumer key is passed both as the key and
            // as the final argument.
            return new OAuth2LeggedAuthenticator(this.ApplicationName, 
                                                this.mConsumerKey, 
                                                this.mConsumerSecret, 
                                                userName, 
                                                this.mConsumerKey);
        }

        /// <summary>
        /// This method returns a OAuth3LeggedAuthenticator
        /// </summary>
        /// <param name="fullAuth">Tells whether to specify the token, tokens secret or use default</param>
        /// <returns></returns>
        public OAuth3LeggedAuthenticator GetOAuth3LeggedAuthenticator(bool fullAuth)
        {
            if (fullAuth)
            {
                return new OAuth3LeggedAuthenticator(this.ApplicationName,
                                    this.mConsumerKey,
                                    this.mConsumerSecret,
                                    OAuthUtil.UrlEncodeString(this.mAccessToken),
                                    OAuthUtil.UrlEncodeString(this.mAccessTokenSecret));
            }
            
            // With fullAuth false, null is passed in place of the token and secret, so the stored
            // access tokens are not used.
            return new OAuth3LeggedAuthenticator(this.ApplicationName,
                                                    this.mConsumerKey,
                                                    this.mConsumerSecret,
                                                    null,
                                                    null);
        }

        /// <summary>
        /// The values are stored raw and URL-encoded only when settings or factories are built.
        /// They are not written back to ConfigManager, so they last only for this instance. Because
        /// of the shared Instance, they affect every later caller of it.
        /// </summary>
        public void UpdateAccessTokens(string accessToken, string accessTokenSecret)
        {
            this.mAccessToken = accessToken;
            this.mAccessTokenSecret = accessTokenSecret;
        }

        public GOAuthRequestFactory GetGOAuthDocumentsRequestFactory(string captchaToken, string captchAnswer)
        {
            GOAuthRequestFactory authRequest = new GOAuthRequestFactory(ServiceNames.Documents, this.ApplicationName);

            authRequest.AccountType = "HOSTED_OR_GOOGLE";

            authRequest.ConsumerKey = this.mConsumerKey;
            authRequest.ConsumerSecret = this.mConsumerSecret;
            // The token and secret are encoded on every build, so they must not be stored
            // pre-encoded, or they would be encoded twice.
            authRequest.Token = OAuthUtil.UrlEncodeString(this.mAccessToken);
            authRequest.TokenSecret = OAuthUtil.UrlEncodeString(this.mAccessTokenSecret);
            
            if (string.IsNullOrEmpty(captchaToken) == false && string.IsNullOrEmpty(captchAnswer) == false)
            {
                authRequest.CaptchaToken = captchaToken;
                authRequest.CaptchaAnswer = captchAnswer;
            }

            return authRequest;
        }

        public GOAuthRequestFactory GetGOAuthSpreadSheetsRequestFactory(string captchaToken, string captchAnswer)
        {
            GOAuthRequestFactory authRequest = new GOAuthRequestFactory(ServiceNames.SpreadSheets, this.ApplicationName);

            authRequest.AccountType = "HOSTED_OR_GOOGLE";

            authRequest.ConsumerKey = this.mConsumerKey;
            authRequest.ConsumerSecret = this.mConsumerSecret;
            authRequest.Token = OAuthUtil.UrlEncodeString(this.mAccessToken);
            authRequest.TokenSecret = OAuthUtil.UrlEncodeString(this.mAccessTokenSecret);

            if (string.IsNullOrEmpty(captchaToken) == false && string.IsNullOrEmpty(captchAnswer) == false)
            {
                authRequest.CaptchaToken = captchaToken;
                authRequest.CaptchaAnswer = captchAnswer;
            }

            return authRequest;
        }
        #endregion methods...
    }
}
