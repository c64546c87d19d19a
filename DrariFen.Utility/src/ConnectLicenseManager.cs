/*
 * Queries a license server for the user's license state and keeps the result in one shared
 * instance. CheckLicense builds a GET URL from the email, an optional key, the build version,
 * locale, seller id, platform, an echo string and the marketing preference. It then reads
 * LicenseInformation fields from the returned XML into fields exposed by read-only properties. If
 * the request or parsing fails, the status falls back to the last state saved in user preferences,
 * and the final status is saved there after every call.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Xml.XPath;

namespace DrariFen.Utility
{
	public class ConnectLicenseManager
	{
		public enum Status
		{
			PREMIUM=0,
			TRIAL,
			EXPIRED,
			OUTOFDATE,
			InvalidKey,
			revokedUser,
			/// <summary>
			/// Aliases share values, so Licensed, LICENSED and Configured all equal 0 and
			/// Unlicensed equals EXPIRED; a switch cannot list both a name and its alias.
			/// </summary>
			Licensed = PREMIUM, LICENSED = PREMIUM, Configured = PREMIUM, Trial = TRIAL,
			Unlicensed = EXPIRED, NotLicensed = EXPIRED, expiredUserPeriodOver = EXPIRED,
			OutOfDate = OUTOFDATE, outOfDateVersion = OUTOFDATE,
		} //License Status
		static public readonly ConnectLicenseManager Instance = new ConnectLicenseManager();

		private string	licenseurl;
		private string	echostring;
		private string	useremail;
		private string	licenseExpiration = "Unknown";

		private		Status		statuscode;
		private bool	isbeta;
		//URL to buynow
		private	string	buynowurl;
		private string	message;
		private string	messageToolTip;
		private string	messageDialog;

		public string UserEmail { get {  return useremail; } }
		public Status StatusCode { get {  return statuscode; } }
		public bool IsBeta { get {  return isbeta; } }
		public string BuyNowURL { get {  return buynowurl; } }
		public string MessageToolTip { get {  return messageToolTip; } }
		public string MessageDialog { get {  return messageDialog; } }
        public string LicenseExpiration { get { return licenseExpiration; } }

        public ConnectLicenseManager()
		{
			useremail = null;
			statuscode = Status.PREMIUM;
			isbeta = false;
			buynowurl = "";
			message = null;
			// This overrides the field initializer, so LicenseExpiration is null rather than
			// "Unknown" until a check reaches the server.
			licenseExpiration = null;
			licenseurl = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "AutoShareSettings", "LicenseServerUrl", null);
			// The echo string is appended to the query verbatim, so a configured value must carry
			// its own leading '&'.
			echostring = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "AutoShareSettings", "EchoString", "");
		}

		public void CheckLicense(string userEmail)
		{
			string key = ConfigManager.Instance.ProductKey;
			CheckLicense(userEmail,key);
		}

		public void CheckLicense(string userEmail, string licenseKey)
		{
			useremail = userEmail;
			// Trim runs outside the try, so a null key throws to the caller instead of falling
			// back.
			licenseKey = licenseKey.Trim();

			string url = licenseurl + "?User=" + userEmail;
			if (licenseKey.Length > 0)
				url+="&LicenseKey="+licenseKey;
			url+=GetVersion();
			url+=GetLocale();
			url+=GetESellerId();
			url+=GetPlatform();
			if (echostring.Length > 0)
				url+=echostring;
			url+=GetMarketingOptout();

			try
			{
				XPathDocument xpdoc = new XPathDocument(url);
				XPathNavigator xpnav = xpdoc.CreateNavigator();
				XPathNodeIterator xpnodeiter;

				// Each element is optional: a missing User, StatusCode or IsBeta keeps its prior
				// value, while the URL and message fields below reset to empty and LicenseExp
				// resets to "Unknown".
				xpnodeiter = xpnav.Select ("LicenseInformation/User");
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					useremail = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/StatusCode");
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					// Any short is accepted, even one outside the enum's values; non-numeric text
					// throws into the catch after User has already been updated.
					statuscode = (Status)short.Parse(xpnodeiter.Current.Value);
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/IsBeta");
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					isbeta = bool.Parse(xpnodeiter.Current.Value);
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/BuyNowURL");
				buynowurl = "";
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					buynowurl = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/Message");
				message = "";
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					message = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/MessageToolTip");
				messageToolTip = "";
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					messageToolTip = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/MessageDialog");
				messageDialog = "";
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					messageDialog = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select ("LicenseInformation/LicenseExp");
                    licenseExpiration = "Unknown";
                    if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					licenseExpiration = xpnodeiter.Current.Value;
				}

				// Update that we made a successful license check
				UpdateLastLicenseCheck();
			}
			catch (Exception e)
			{
				// The status falls back to the last persisted state, or 0 (PREMIUM) when none was
				// saved; other fields keep whatever the partial read left.
				statuscode=(Status)ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.UserPrefsXML, "Setting", "LastLicenseState", 0);
				DBG.ERROR("Error reaching licensing server, sertting license state to: "+(int)statuscode+". - "+e.Message);
			}
			// This runs on both success and failure, so the next failed check reuses the same
			// value.
			ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.UserPrefsXML, "Setting", "LastLicenseState", (int)statuscode);
		}

		private void UpdateLastLicenseCheck()
		{
			DateTime now= DateTime.Now;
			// The value is stored as local-time ticks in text and written only after a fully
			// parsed response.
			ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.UserPrefsXML, "Setting" , "LastLicenseCheck", now.Ticks.ToString());
		}

		private string GetLocale()
		{
			return "&Locale="+System.Globalization.CultureInfo.CurrentCulture.Name;
		}

		private string GetESellerId()
		{
			return "&Eseller_id="+ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "eSellerate", "eSellerId", " ");
		}

		private string GetVersion()
		{
			return "&Vers="+VersionInfo.GetBuildVersion();
		}

		private string GetPlatform()
		{
			return "&Platform="+MachineInfo.GetPlatformString();
		}

		/// <summary>
		/// Sends 0 when the keep-informed setting is exactly "True", which is also the default when
		/// it is absent, and sends 1 otherwise, so a lower-case "true" sends 1.
		/// </summary>
		private string GetMarketingOptout()
		{
			// We have to invert the checkbox because they both asked if you wanted marketing
			// email and if you didn't want marketing email.	
			bool marketingOptOut = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.UserPrefsXML, "Setting" , "KeepMeInformedOfGartelixNewsAndProducs", Boolean.TrueString) == Boolean.TrueString;

			// We want to send the server a 1, if they DIDN'T want to get informed of our 
			// stuff, so invert it.
			return "&MarketingOptout="+(marketingOptOut ? "0" : "1");
		}
	}
}
