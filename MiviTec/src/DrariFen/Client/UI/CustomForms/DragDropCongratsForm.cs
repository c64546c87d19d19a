using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Shown after the first files were dropped on the window for upload. Once the user ticks
    /// "Don't show this again" (Settings [Setting] ShowDragDropCongrats), it is not shown again.
    /// </summary>
    public class DragDropCongratsForm : InfoDialog
    {
        private CheckBox mDontShowAgain;

        public static bool ShouldShowCongrats
        {
            get { return ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "ShowDragDropCongrats", bool.TrueString) == bool.TrueString; }
        }

        public DragDropCongratsForm()
        {
            this.Text = ConfigManager.Instance.ProductName;
            this.lblTitle.Text = "Congratulations!";
            this.lblMessage.Text = "Your files are on their way to your online documents. You can follow their upload on the dashboard.";
            mDontShowAgain = new CheckBox();
            mDontShowAgain.Text = "Don't show this again";
            mDontShowAgain.AutoSize = true;
            mDontShowAgain.Location = new System.Drawing.Point(100, 130);
            this.Controls.Add(mDontShowAgain);
            AddButton("OK", DialogResult.OK);
            this.FormClosed += delegate
            {
                if (mDontShowAgain.Checked)
                    ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Settings, "Setting", "ShowDragDropCongrats", bool.FalseString);
            };
        }
    }
}
