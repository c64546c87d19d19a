// Stands in for the product's update server, which this machine cannot reach: a small HTTP server on
// 127.0.0.1 answering UpdateManager's (010) request with the update feed, <versioncurrent> holding
// number, description, url, lang and direct_download, and serving the installer file the feed names
// under /download/<file name>. It also stands in for the feedback server ([Feedback] ServerUrl of
// BackMeUp.xml, ErrorReport.Submit in 010): each report POSTed to /feedback is kept as a file in the
// feedback folder. Each connection is closed after its answer.
// Settings (environment value first, then app.config): UPDATESERVER_PORT / Port, UPDATESERVER_VERSION /
// Version, UPDATESERVER_DIRECT_DOWNLOAD / DirectDownload, UPDATESERVER_URL / Url (empty: the
// installer's address here), UPDATESERVER_INSTALLER / InstallerFile (relative to this program's folder),
// UPDATESERVER_FEEDBACK / FeedbackFolder (the same).
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace UpdateServer
{
    public static class Program
    {
        public static void Main()
        {
            string port = Setting("UPDATESERVER_PORT", "Port", "8090");
            string version = Setting("UPDATESERVER_VERSION", "Version", "1.1.0.0");
            string directDownload = Setting("UPDATESERVER_DIRECT_DOWNLOAD", "DirectDownload", "True");
            string installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Setting("UPDATESERVER_INSTALLER", "InstallerFile", "SetupStandIn.exe"));
            string baseUrl = "http://127.0.0.1:" + port + "/";
            string downloadPath = "/download/" + Path.GetFileName(installer);
            string url = Setting("UPDATESERVER_URL", "Url", baseUrl.TrimEnd('/') + downloadPath);
            string feedback = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Setting("UPDATESERVER_FEEDBACK", "FeedbackFolder", "feedback"));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Console.WriteLine("Update server at {0}: version {1}, {2}, direct download {3}", baseUrl, version, url, directDownload);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                Console.WriteLine("{0} {1}", request.HttpMethod, request.RawUrl);
                using (HttpListenerResponse response = context.Response)
                {
                    response.KeepAlive = false;
                    try
                    {
                        byte[] body;
                        if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/feedback")
                        {
                            Directory.CreateDirectory(feedback);
                            string file = Path.Combine(feedback, "report-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".txt");
                            using (Stream report = File.Create(file))
                            {
                                request.InputStream.CopyTo(report);
                            }
                            Console.WriteLine("Feedback kept in {0}", file);
                            body = new byte[0];
                        }
                        else if (request.Url.AbsolutePath == downloadPath)
                        {
                            body = File.ReadAllBytes(installer);
                            response.ContentType = "application/octet-stream";
                        }
                        else if (request.Url.AbsolutePath.StartsWith("/download/"))
                        {
                            response.StatusCode = 404;
                            body = new byte[0];
                        }
                        else
                        {
                            body = Feed(version, url, directDownload, request.QueryString["lang"]);
                            response.ContentType = "text/xml; charset=utf-8";
                        }
                        response.ContentLength64 = body.Length;
                        response.OutputStream.Write(body, 0, body.Length);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        response.StatusCode = 500;
                    }
                }
            }
        }

        static byte[] Feed(string version, string url, string directDownload, string lang)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("update");
                writer.WriteStartElement("versioncurrent");
                writer.WriteElementString("number", version);
                writer.WriteElementString("description", "Version " + version);
                writer.WriteElementString("url", url);
                writer.WriteElementString("lang", lang ?? "en-US");
                writer.WriteElementString("direct_download", directDownload);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return Encoding.UTF8.GetBytes(text.ToString().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\""));
        }

        static string Setting(string env, string key, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(env);
            if (string.IsNullOrEmpty(v)) v = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }
}
