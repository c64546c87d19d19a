/*
 * Shows AccountDetailsForm offline (constructor argument false), with its data taken from the
 * ConfigManager and GoogleDocsMetadataManager singletons, and checks the label texts and the quota
 * bar. Run returns the text of one run of an EmbosedLabel, where index 0 is the first run and 1
 * the second. UIFixture.WithDialog runs the checks against the shown dialog, and clicking OK
 * closes it.
 */
using System.Windows.Forms;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.Utility;
using Xunit;

namespace UI.Tests
{
    [Collection("UI")]
    public class AccountDetailsTests
    {
        private static string Run(Form form, string labelName, int run)
        {
            return UIFixture.Find<EmbosedLabel>(form, labelName).LabelTextList[run].LabelText;
        }

        [Fact]
        public void OfflineTheStoredAccountDataIsShownAndTheQuotaBarFollowsUsage()
        {
            ConfigManager.Instance.PrimaryEmail = "alex.doe@mail.example";
            GoogleDocsMetadataManager metadata = GoogleDocsMetadataManager.Instance;
            // Total is 15 GB and used is 1536 MB, or 1.5 GB. 1.5 / 15 gives the 10% expected in
            // the label and on the bar.
            metadata.QuotaBytesTotal = 15L * 1024 * 1024 * 1024;
            metadata.QuotaBytesUsed = 1536L * 1024 * 1024;
            metadata.IsPremiumUser = true;
            // pdf allows 10 MB, shown as "10 MB". No documents limit is set here, and
            // labelDocuments is expected to read "unsupported".
            metadata.MaxUploadSize["pdf"] = 10L * 1024 * 1024;

            using (AccountDetailsForm form = new AccountDetailsForm(false))
            {
                DialogResult result = UIFixture.WithDialog<AccountDetailsForm, DialogResult>(() => form.ShowDialog(), f =>
                {
                    Assert.Equal("alex.doe@mail.example", Run(f, "mEmailLabel", 0));
                    Assert.Equal("You are currently using 1.5 GB (10%) of your 15 GB", Run(f, "labelStorageUsage", 0));
                    Assert.Equal(10, UIFixture.Find<ProgressControl>(f, "progressControl1").PositionValue);
                    Assert.Equal("YES", Run(f, "lblUploadAnyFile", 1));
                    Assert.Equal("10 MB", Run(f, "labelPDF", 1));
                    Assert.Equal("unsupported", Run(f, "labelDocuments", 1));
                    Assert.True(UIFixture.Find<EmbosedLabel>(f, "statusLabel").Visible);

                    // A second refresh still finds the template; usage past the quota pins at 100%.
                    f.setStorageUsage(20L * 1024 * 1024 * 1024, metadata.QuotaBytesTotal);
                    // 20 GB of 15 GB is about 133%, but the label and the bar both stop at 100.
                    Assert.Equal("You are currently using 20 GB (100%) of your 15 GB", Run(f, "labelStorageUsage", 0));
                    Assert.Equal(100, UIFixture.Find<ProgressControl>(f, "progressControl1").PositionValue);
                    // The click ends ShowDialog with DialogResult.OK, which is checked after the
                    // dialog closes.
                    UIFixture.Find<Button>(f, "btnOK").PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
            }
        }
    }
}
