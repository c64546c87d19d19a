using System;
using System.Collections;
using System.IO;
using System.Linq;
using DrariFen.EvriMex;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.EvriMex.Providers;
using DrariFen.Utility;
using Xunit;

namespace Sync.Tests
{
    /// <summary>
    /// The sync jobs of the default plan, with BMUService running the engine as the client starts
    /// it and the store stand-in holding the account's documents.
    /// </summary>
    [Collection("Sync")]
    public class SyncJobTests
    {
        private readonly SyncFixture mFixture;

        public SyncJobTests(SyncFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void AFilePutIntoTheLocalFolderReachesTheStore()
        {
            File.WriteAllText(Path.Combine(mFixture.FilesFolder, "report.txt"), "quarterly figures");

            SyncFixture.WaitFor(() => mFixture.Store.Find("report.txt") != null, "report.txt in the store");
            // Once sent, the file is kept in the document's own folder.
            string kept = Path.Combine(mFixture.FilesFolder, mFixture.Store.Find("report.txt").Id, "report.txt");
            SyncFixture.WaitFor(() => File.Exists(kept), kept);
        }

        [Fact]
        public void TheEngineRunsAgainWhenTheClientStartsItAfterALogOff()
        {
            // What log off and the next sign-in do (AutoSyncMonitorShell): stop and dispose the
            // host, then start a new one in the same process, on the same channel.
            mFixture.Service.DoOnStop();
            mFixture.Service.Dispose();
            mFixture.Service = new DrariFen.BMU.BMUService(System.Configuration.ConfigurationManager.AppSettings["Gartelix.Server.ServiceInternalName"]);
            mFixture.Service.DoOnStart();

            Assert.Single(mFixture.RemoteEngine.EnumProviderInstanceHUDs().Cast<IProviderInstanceHUD>());
            File.WriteAllText(Path.Combine(mFixture.FilesFolder, "agenda.txt"), "after the break");
            SyncFixture.WaitFor(() => mFixture.Store.Find("agenda.txt") != null, "agenda.txt in the store");
        }

        [Fact]
        public void ADocumentPutIntoTheStoreReachesTheFolder()
        {
            string id = mFixture.Store.Put("minutes.txt", "met on monday");

            // The client asks for a poll at once (AutoSyncMonitorShell); the plan also polls on its own.
            mFixture.Engine.RssPollingRequest(SyncFixture.PlanId);

            string local = Path.Combine(mFixture.FilesFolder, id, "minutes.txt");
            SyncFixture.WaitFor(() => File.Exists(local) && File.ReadAllText(local) == "met on monday", local);
        }

        [Fact]
        public void ARenamedAndADeletedFileAreRenamedAndTrashedInTheStore()
        {
            string renamedId = mFixture.Store.Put("draft.txt", "first draft");
            string deletedId = mFixture.Store.Put("old.txt", "out of date");
            mFixture.Engine.RssPollingRequest(SyncFixture.PlanId);
            string draft = Path.Combine(mFixture.FilesFolder, renamedId, "draft.txt");
            string old = Path.Combine(mFixture.FilesFolder, deletedId, "old.txt");
            SyncFixture.WaitFor(() => File.Exists(draft) && File.Exists(old), "the two documents in the folder");

            // What the dashboard's Rename and Delete do (MainFormEx).
            GoogleDocsMessageQueueManager.Instance.Generate_RenameFile_Message("final.txt", renamedId);
            GoogleDocsMessageQueueManager.Instance.Generate_DeleteFile_Message(deletedId, "old.txt", old);

            SyncFixture.WaitFor(() => mFixture.Store.Get(renamedId).Title == "final.txt", "draft.txt renamed in the store");
            SyncFixture.WaitFor(() => mFixture.Store.Get(deletedId).Trashed, "old.txt trashed in the store");
        }

        [Fact]
        public void AFileInAnExcludedFolderIsNotUploaded()
        {
            File.WriteAllText(Path.Combine(mFixture.PrivateFolder, "salaries.txt"), "confidential");
            File.WriteAllText(Path.Combine(mFixture.FilesFolder, "menu.txt"), "soup of the day");

            SyncFixture.WaitFor(() => mFixture.Store.Find("menu.txt") != null, "menu.txt in the store");
            Assert.Null(mFixture.Store.Find("salaries.txt"));
        }

        [Fact]
        public void VerifyOfThePlanReportsItsProgressAndResult()
        {
            string file = Path.Combine(mFixture.FilesFolder, "inventory.txt");
            File.WriteAllText(file, "12 chairs");
            ProgressListener listener = new ProgressListener();
            IProviderInstanceHUD hud = mFixture.RemoteEngine.EnumProviderInstanceHUDs().Cast<IProviderInstanceHUD>().Single();
            hud.OnProgress += listener.Progress;
            try
            {
                mFixture.Engine.VerifyMessageSink(SyncFixture.PlanId, true);

                SyncFixture.WaitFor(() => listener.Seen.Cast<ProgressEventArgs>().Any(a => a.Message == "...done!" && a.Progress == 100), "the verify's result");
            }
            finally
            {
                hud.OnProgress -= listener.Progress;
            }
            ProgressEventArgs[] seen = listener.Seen.Cast<ProgressEventArgs>().ToArray();
            Assert.Contains(seen, a => a.Type == (int)ProgressEventArgs.ProgressType.RulePathRestored && a.Message == mFixture.FilesFolder.Replace('\\', '/'));
            Assert.Contains(seen, a => a.Type == (int)ProgressEventArgs.ProgressType.File && a.Message.EndsWith("/inventory.txt") && a.Progress > 0);
            Assert.DoesNotContain(seen, a => a.Type == (int)ProgressEventArgs.ProgressType.File && a.Message.Contains("/Private/"));
            SyncFixture.WaitFor(() => mFixture.Store.Find("inventory.txt") != null, "inventory.txt in the store");
        }

        /// <summary>
        /// Takes the plan's progress events across the IPC channel.
        /// </summary>
        public class ProgressListener : MarshalByRefObject
        {
            public readonly ArrayList Seen = ArrayList.Synchronized(new ArrayList());

            public void Progress(EventArgs args)
            {
                Seen.Add(args);
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
