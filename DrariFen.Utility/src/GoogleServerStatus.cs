/*
 * Fetches a status XML document from the configured GoogleStatusUrl, passing the user, build
 * version, locale and seller id. It reads a numeric StatusCode and three message strings from the
 * GServerStatus element. Before CheckStatus runs, the messages are null and DisplayMessage is
 * false. Each call saves the resulting code under LastGoogleServerState in user preferences.
 */
using System;
using System.Configuration;
using System.Xml.XPath;

namespace DrariFen.Utility
{
	public class GoogleServerStatus
	{
		private string	googlestatusurl;

		private string	useremail;
		private string	messageUpload;
		private string  messageCreateFolder;
		private string  messageGeneral;

		private int	statuscode;

		public string MessageUpload { get {  return messageUpload; } }
		public string MessageCreateFolder { get {  return messageCreateFolder; } }
		public string MessageGeneral { get {  return messageGeneral; } }

		/// <summary>
		/// Only code 1 shows the messages; 0, 2 or any other value returns false.
		/// </summary>
		public bool DisplayMessage
		{
			get
			{
				return (statuscode == 1);
			}
		}

		public GoogleServerStatus()
		{
			useremail=null;
			messageUpload=null;
			messageCreateFolder=null;
			messageGeneral=null;
			statuscode=(int)0;
			googlestatusurl = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "AutoShareSettings", "GoogleStatusUrl", null);
		}

		public void CheckStatus(string userEmail)
		{
			useremail = userEmail;
			string url = googlestatusurl + "?User=" + userEmail;
			url+=GetVersion();
			url+=GetLocale();
			url+=GetESellerId();

			try
			{
				XPathDocument xpdoc = new XPathDocument(url);
				XPathNavigator xpnav = xpdoc.CreateNavigator();
				XPathNodeIterator xpnodeiter;

				xpnodeiter = xpnav.Select("GServerStatus/StatusCode");
				if (xpnodeiter.Count>0)
				{
					xpnodeiter.MoveNext();
					// Non-numeric text throws into the catch before the messages below are reset,
					// so they keep a previous call's values.
					statuscode = short.Parse(xpnodeiter.Current.Value);
				}
				xpnodeiter = xpnav.Select("GServerStatus/MessageUpload");
				// The field is reset first so that a missing element does not leave text from an
				// earlier call.
				messageUpload = string.Empty;
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					messageUpload = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select("GServerStatus/MessageCreateFolder");
				messageCreateFolder = string.Empty;
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					messageCreateFolder = xpnodeiter.Current.Value;
				}
				xpnodeiter = xpnav.Select("GServerStatus/MessageGeneral");
				messageGeneral = string.Empty;
				if (xpnodeiter.Count > 0)
				{
					xpnodeiter.MoveNext();
					messageGeneral = xpnodeiter.Current.Value;
				}
			}
			catch (Exception e)
			{
				statuscode=(int)ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.UserPrefsXML, "Setting", "LastGoogleServerState", 0);
                statuscode = (int) 0;
				DBG.ERROR("Error reaching licensing server, setting license state to: "+statuscode+". - "+e.Message);
			}
            // Whatever code ended up in statuscode is saved, including after a failed request.
            ConfigManager.Instance.SaveSettingInt(ConfigManager.ConfigFile.UserPrefsXML, "Setting", "LastGoogleServerState", statuscode);
        }

		private string GetLocale()
		{
            // Taken from the application's appSettings; a missing key yields null, which
            // concatenates as an empty value.
            return "&Locale=" +  ConfigurationManager.AppSettings["CurrentUICulture"];
		}

		private string GetESellerId()
		{
			return "&Eseller_id="+ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "eSellerate", "eSellerId", " ");
		}

		private string GetVersion()
		{
			return "&Vers="+VersionInfo.GetBuildVersion();
		}
	}
}
