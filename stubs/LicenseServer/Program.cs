// Stands in for the product's licence server, which this machine cannot reach: a small HTTP server on
// 127.0.0.1 answering ConnectLicenseManager's (010) check, ?User=<e-mail>[&LicenseKey=<key>]&Vers=...,
// with <LicenseInformation> (User, StatusCode, IsBeta, BuyNowURL, Message, MessageToolTip,
// MessageDialog, LicenseExp). It grants no licence: a user is on trial for 30 days from the first check
// this server saw, expired after that, key or not; during the trial a product key is refused (InvalidKey).
// The user is the first User value (the client puts the key into the URL as typed, so a key may carry
// another). Each user's first check is kept in <data folder>/FirstChecks.txt, a line
// `<e-mail, URI-escaped>;yyyy-MM-ddTHH:mm:ss`.
// Settings (environment values): LICENSESERVER_PORT (default 8091), LICENSESERVER_DATA (default
// LicenseServerData).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace LicenseServer
{
    public static class Program
    {
        // ConnectLicenseManager.Status: TRIAL = 1, EXPIRED = 2, InvalidKey = 4.
        const int Trial = 1, Expired = 2, InvalidKey = 4;
        const int TrialDays = 30;

        public static void Main()
        {
            string port = Setting("LICENSESERVER_PORT", "8091");
            string data = Setting("LICENSESERVER_DATA", "LicenseServerData");
            Directory.CreateDirectory(data);
            string firstChecks = Path.Combine(data, "FirstChecks.txt");

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Licence server at http://127.0.0.1:{0}/: trial of {1} days, no key accepted, first checks in {2}", port, TrialDays, firstChecks);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                Console.WriteLine("{0} {1}", request.HttpMethod, request.RawUrl);
                using (HttpListenerResponse response = context.Response)
                {
                    string[] users = request.QueryString.GetValues("User");
                    string user = users != null ? users[0] : string.Empty;
                    DateTime trialEnd = FirstCheck(firstChecks, user).AddDays(TrialDays);
                    int status;
                    string message;
                    if (DateTime.Now >= trialEnd)
                    {
                        status = Expired;
                        message = "Your trial period is over";
                    }
                    else if (!string.IsNullOrEmpty(request.QueryString["LicenseKey"]))
                    {
                        status = InvalidKey;
                        message = "The product key was not accepted.";
                    }
                    else
                    {
                        status = Trial;
                        message = "Trial version: " + Math.Ceiling((trialEnd - DateTime.Now).TotalDays) + " days left";
                    }
                    byte[] body = Answer(user, status, message, trialEnd.ToString("yyyy-MM-dd"));
                    response.ContentType = "text/xml; charset=utf-8";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        /// <summary>The user's first check from the file, read at each request; a new user's is now, added to it.</summary>
        static DateTime FirstCheck(string file, string user)
        {
            user = Uri.EscapeDataString(user);
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split(';');
                    if (fields.Length == 2 && string.Equals(fields[0], user, StringComparison.OrdinalIgnoreCase))
                        return DateTime.Parse(fields[1], CultureInfo.InvariantCulture);
                }
            DateTime now = DateTime.Now;
            File.AppendAllText(file, user + ";" + now.ToString("s", CultureInfo.InvariantCulture) + Environment.NewLine);
            return now;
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
