// Stands in for the product's licence server, which this machine cannot reach: a small HTTP server on
// 127.0.0.1 answering ConnectLicenseManager's (010) check, ?User=<e-mail>[&LicenseKey=<key>]&Vers=...,
// with <LicenseInformation> (User, StatusCode, IsBeta, BuyNowURL, Message, MessageToolTip,
// MessageDialog, LicenseExp). It grants no licence: a product key is refused (InvalidKey), and a user
// without one is on trial for LICENSESERVER_TRIAL_DAYS (default 30) days from the first check this
// server saw, expired after that.
// Settings (environment values): LICENSESERVER_PORT (default 8091), LICENSESERVER_TRIAL_DAYS.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;

namespace LicenseServer
{
    public static class Program
    {
        // ConnectLicenseManager.Status: TRIAL = 1, EXPIRED = 2, InvalidKey = 4.
        const int Trial = 1, Expired = 2, InvalidKey = 4;

        public static void Main()
        {
            string port = Setting("LICENSESERVER_PORT", "8091");
            int trialDays = int.Parse(Setting("LICENSESERVER_TRIAL_DAYS", "30"));
            Dictionary<string, DateTime> firstSeen = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Licence server at http://127.0.0.1:{0}/: trial of {1} days, no key accepted", port, trialDays);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                Console.WriteLine("{0} {1}", request.HttpMethod, request.RawUrl);
                using (HttpListenerResponse response = context.Response)
                {
                    string user = request.QueryString["User"] ?? string.Empty;
                    if (!firstSeen.ContainsKey(user))
                        firstSeen[user] = DateTime.Now;
                    DateTime trialEnd = firstSeen[user].AddDays(trialDays);
                    int status;
                    string message;
                    if (!string.IsNullOrEmpty(request.QueryString["LicenseKey"]))
                    {
                        status = InvalidKey;
                        message = "The product key was not accepted.";
                    }
                    else if (DateTime.Now < trialEnd)
                    {
                        status = Trial;
                        message = "Trial version: " + Math.Ceiling((trialEnd - DateTime.Now).TotalDays) + " days left";
                    }
                    else
                    {
                        status = Expired;
                        message = "Your trial period is over";
                    }
                    byte[] body = Answer(user, status, message, trialEnd.ToString("yyyy-MM-dd"));
                    response.ContentType = "text/xml; charset=utf-8";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        static byte[] Answer(string user, int status, string message, string expiration)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("LicenseInformation");
                writer.WriteElementString("User", user);
                writer.WriteElementString("StatusCode", status.ToString());
                writer.WriteElementString("IsBeta", "False");
                writer.WriteElementString("BuyNowURL", string.Empty);
                writer.WriteElementString("Message", message);
                writer.WriteElementString("MessageToolTip", message);
                writer.WriteElementString("MessageDialog", message);
                writer.WriteElementString("LicenseExp", expiration);
                writer.WriteEndElement();
            }
            return Encoding.UTF8.GetBytes(text.ToString().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\""));
        }

        static string Setting(string env, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(env);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }
}
