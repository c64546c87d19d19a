using System;
using System.IO;
using System.Net;
using System.Text;

namespace DrariFen.Utility
{
    /// <summary>
    /// A crash or feedback report: what the user wrote, the exception if there was one, and the
    /// program and system it came from. Submit posts it as text to the feedback server, the
    /// [Feedback] ServerUrl of BackMeUp.xml.
    /// </summary>
    public class ErrorReport
    {
        private Exception mException;
        private string mDescription = string.Empty;
        private string mUserDescription = string.Empty;

        public ErrorReport(Exception exception)
        {
            mException = exception;
        }

        /// <summary>
        /// The text the report's form holds.
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// The user's own words, as sent.
        /// </summary>
        public string UserDescription
        {
            get { return mUserDescription; }
            set { mUserDescription = value == null ? string.Empty : value; }
        }

        public void Submit()
        {
            string url = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.BackMeUpXML, "Feedback", "ServerUrl", string.Empty);
            if (url.Length == 0)
            {
                throw new InvalidOperationException("No feedback server is set ([Feedback] ServerUrl in BackMeUp.xml).");
            }
            byte[] body = Encoding.UTF8.GetBytes(ToString());
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/plain; charset=utf-8";
            request.ContentLength = body.Length;
            using (Stream s = request.GetRequestStream())
            {
                s.Write(body, 0, body.Length);
            }
            request.GetResponse().Close();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Product: " + ConfigManager.Instance.ProductName + " " + VersionInfo.GetBuildVersion());
            sb.AppendLine("Date: " + DateTime.Now.ToString("u"));
            sb.AppendLine("OS: " + Environment.OSVersion + ", CLR " + Environment.Version);
            sb.AppendLine("User: " + ConfigManager.Instance.PrimaryEmail);
            sb.AppendLine();
            sb.AppendLine(mUserDescription);
            if (mException != null)
            {
                sb.AppendLine();
                sb.AppendLine(mException.ToString());
            }
            return sb.ToString();
        }
    }
}
