/*
 * Tests three dialogs by opening each one modally through UIFixture.WithDialog. WithDialog runs
 * the assertions and clicks on the dialog's own message loop once the dialog is visible. After the
 * dialog closes, each test checks what ShowDialog returned and the values the dialog exposes.
 * Controls are looked up by name with UIFixture.Find, which searches nested children and takes the
 * first match, so renaming a control breaks these tests.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Client.UI;
using DrariFen.Client.UI.CustomForms;
using DrariFen.Client.UI.UserControls;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// Joining the "UI" collection gives the class the shared UIFixture, built once before any
    /// test. It writes the install folder and registry values that ConfigManager reads.
    /// </summary>
    [Collection("UI")]
    public class DialogTests
    {
        [Fact]
        public void PreferencesShowTheGivenSettingsAndReturnTheChangedOnes()
        {
            // The form is built outside WithDialog so its properties can still be read after
            // ShowDialog returns. The arguments are the starting values asserted below:
            // drag-and-drop zone on, keep-me-informed off, download choice 2, and a last value
            // nothing changes.
            using (PreferencesForm form = new PreferencesForm(true, false, 2, true))
            {
                DialogResult result = UIFixture.WithDialog<PreferencesForm, DialogResult>(() => form.ShowDialog(), f =>
                {
                    Assert.True(UIFixture.Find<CheckBox>(f, "showDragAndDropCheckBox").Checked);
                    Assert.False(UIFixture.Find<CheckBox>(f, "keepMeInformedCheckBox").Checked);
                    Assert.Equal(2, UIFixture.Find<ComboBox>(f, "downloadComboBox").SelectedIndex);
                    Assert.Equal("Enable GDrive in Windows Explorer", UIFixture.Find<Button>(f, "GDriveEnabler").Text);

                    // A click on the caption beside the checkbox toggles it.
                    EmbosedLabel caption = UIFixture.Find<EmbosedLabel>(f, "showDragAndDropZoneEmbosedLabel");
                    // OnMouseClick is protected, so it is invoked by reflection to simulate a left
                    // click at (2, 2) on the caption without real input. The caption's handler is
                    // expected to turn the checked box off, as the assert on ShowDragAndDropZone
                    // checks.
                    typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(caption, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
                    UIFixture.Find<CheckBox>(f, "keepMeInformedCheckBox").Checked = true;
                    UIFixture.Find<ComboBox>(f, "downloadComboBox").SelectedIndex = 3;
                    // Clicking OK closes the dialog with DialogResult.OK, which ends ShowDialog
                    // and lets WithDialog return that result.
                    UIFixture.Find<Button>(f, "mButtonOk").PerformClick();
                });

                Assert.Equal(DialogResult.OK, result);
                Assert.False(form.ShowDragAndDropZone);
                Assert.True(form.KeepMeInformed);
                // Nothing in the dialog touched this value, so the last constructor argument must
                // come back unchanged.
                Assert.True(form.SendStatsToServer);
                Assert.Equal(3, form.DownloadSelectionIndex);
            }
        }

        [Fact]
        public void MessageBoxShowsItsTextsAndPassesBackTheDontShowChoice()
        {
            // Passed by ref: it starts false and must come back true because the box is ticked
            // inside the dialog.
            bool dontShow = false;
            // Typed on Form because MessageBoxEx.ShowDialog builds its own form, so the first
            // visible open Form is the one acted on.
            DialogResult result = UIFixture.WithDialog<Form, DialogResult>(() => MessageBoxEx.ShowDialog(null, "Confirmation Message",
                    "Empty the trash?", "OK to Continue?", MessageBoxDefaultButton.Button1, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question, new Size(450, 200), true, "Don't remind me again", ref dontShow), f =>
                {
                    Assert.Equal("Confirmation Message", f.Text);
                    Assert.Equal("Empty the trash?", UIFixture.Find<EmbosedLabel>(f, "mMsgCaption").LabelText);
                    Assert.Equal("OK to Continue?", UIFixture.Find<EmbosedLabel>(f, "mMsgText").LabelText);
                    CheckBox check = UIFixture.Find<CheckBox>(f, "chkDontShow");
                    Assert.True(check.Visible);
                    check.Checked = true;
                    // The OK button is found by its control name and its text is checked, so a
                    // wrong name-to-button mapping fails here rather than clicking Cancel.
                    Button ok = UIFixture.Find<Button>(f, "Button2");
                    Assert.Equal("OK", ok.Text);
                    ok.PerformClick();
                });

            Assert.Equal(DialogResult.OK, result);
            Assert.True(dontShow);
        }

        [Fact]
        public void SkippedFilesListsEachFileWithItsReason()
        {
            Dictionary<string, string> skipped = new Dictionary<string, string>();
            skipped["/home/u/a.tmp"] = "Temporary file";
            skipped["/home/u/empty.txt"] = "Empty file";
            using (SkippedFiles form = new SkippedFiles(skipped, false))
            {
                DialogResult result = UIFixture.WithDialog<SkippedFiles, DialogResult>(() => form.ShowDialog(), f =>
                {
                    // The title counts the dictionary's entries: two skipped paths give "2 items
                    // were skipped".
                    Assert.Equal("2 items were skipped", f.Title);
                    f.AcceptButton.PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(2, form.Items.Count);
                // Items[1] is the second row and SubItems[1] its reason column, so this expects
                // rows in the order the entries were added.
                Assert.Equal("Empty file", form.Items[1].SubItems[1].Text);
            }
        }
    }
}
