using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Programs.Tests;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// One client runs in this process for all the tests, in the order of their names.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("Client.Tests.ByName", "Client.Tests")]

namespace Client.Tests
{
    /// <summary>
    /// The client as the README starts it, from a copy of the install folder (bin/Debug stays as built):
    /// the install stand-in, the document store stand-in on a free port with a data folder of its own,
    /// the licence server stand-in on another with its own (the copy's BackMeUp.xml LicenseServerUrl
    /// names it), then MiviTec's Main, here in this process on an STA thread.
    /// </summary>
    public sealed class ClientFixture : IDisposable
    {
        public const string StoreDocument = "Minutes.txt";
        public static readonly string InstallDir = Path.Combine(Path.GetTempPath(), "install");
        public static readonly string LicenseData = Path.Combine(Path.GetTempPath(), "licensedata");

        private readonly Process mStore;
        private readonly Process mLicenseServer;
        private readonly Thread mClient;

        public ClientFixture()
        {
            foreach (string dir in Directory.GetDirectories(ProgramRunner.InstallDir, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(ProgramRunner.InstallDir, InstallDir));
            foreach (string file in Directory.GetFiles(ProgramRunner.InstallDir, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(ProgramRunner.InstallDir, InstallDir), true);
            Mono("InstallStandIn.exe").WaitForExit();

            int port = FreePort();
            string data = Path.Combine(Path.GetTempPath(), "docstore");
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("DOCSTORE_URL", "http://127.0.0.1:" + port + "/");
            mStore = Mono("DocumentStore.exe", "DOCSTORE_PORT=" + port, "DOCSTORE_DATA=" + data);
            Until(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; } });
            // The account's document in the store before the first sign-in (ClientTests.Job07).
            StoreClient store = new StoreClient("http://127.0.0.1:" + port + "/", "alex.doe@mail.example", "secret");
            store.Put(StoreDocument, StoreDocument + " from the store");
            ClientTests.SeedFilesJobs(store);

            int licensePort = FreePort();
            mLicenseServer = Mono("LicenseServer.exe", "LICENSESERVER_PORT=" + licensePort, "LICENSESERVER_DATA=" + LicenseData);
            string settings = Path.Combine(InstallDir, "config", "BackMeUp.xml");
            XDocument xml = XDocument.Load(settings);
            xml.Descendants("key").First(k => (string)k.Attribute("name") == "LicenseServerUrl").SetAttributeValue("value", "http://127.0.0.1:" + licensePort + "/license");
            xml.Save(settings);

            // xunit runs this in a second AppDomain, where Mono's System.Web, looking up its encoder from
            // the web configuration (HttpUtility, on the OAuth sign-in), puts that in place of this
            // domain's configuration and appSettings read empty; the default encoder needs no lookup.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            MethodInfo main = typeof(DrariFen.Client.AutoShareShell).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            mClient = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
            mClient.SetApartmentState(ApartmentState.STA);
            mClient.Start();
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public bool Ended(int milliseconds)
        {
            return mClient.Join(milliseconds);
        }

        /// <summary>Starts a program of the install folder's copy with this process's environment and the given values.</summary>
        public static Process Mono(string program, params string[] environment)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(InstallDir, program) + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = InstallDir;
            foreach (string pair in environment)
                info.EnvironmentVariables[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
            return Process.Start(info);
        }

        /// <summary>Waits until the condition holds (checked on the test thread); fails after the given seconds.</summary>
        public static void Until(Func<bool> condition, string what = "condition", int seconds = 60)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > seconds * 1000)
                    throw new TimeoutException(what);
                Thread.Sleep(200);
            }
        }

        /// <summary>The first visible open form of the type, or null.</summary>
        public static T Form<T>() where T : Form
        {
            return Application.OpenForms.Cast<Form>().ToList().OfType<T>().FirstOrDefault(f => f.Visible);
        }

        /// <summary>Runs the action on the form's thread and waits for it.</summary>
        public static void On(Control control, Action action)
        {
            control.Invoke((MethodInvoker)delegate { action(); });
        }

        /// <summary>Runs the action on the form's thread without waiting (it may open a modal dialog).</summary>
        public static void Post(Control control, Action action)
        {
            control.BeginInvoke((MethodInvoker)delegate { action(); });
        }

        public static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        public void Dispose()
        {
            if (!mClient.Join(0))
                mClient.Abort();
            foreach (Process server in new[] { mStore, mLicenseServer })
            {
                try { server.Kill(); } catch (InvalidOperationException) { }
                server.WaitForExit(5000);
                server.Dispose();
            }
        }
    }

    [CollectionDefinition("Client")]
    public class ClientCollection : ICollectionFixture<ClientFixture>
    {
    }

    /// <summary>Runs the tests in the order of their method names.</summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
