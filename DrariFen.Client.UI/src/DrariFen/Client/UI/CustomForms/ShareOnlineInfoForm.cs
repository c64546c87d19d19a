using System;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Tells that sharing goes on in the browser, on the document's page. OK goes ahead, Cancel
    /// stops; "Don't show this again" turns the notice off (USER_CONFIG ShowShareOnlineDialog).
    /// </summary>
    public class ShareOnlineInfoForm : InfoDialog
    {
        private CheckBox chkDontShow;

        public ShareOnlineInfoForm()
        {
            this.chkDontShow = new CheckBox();
            this.chkDontShow.Text = "Don't show this again";
            this.chkDontShow.AutoSize = true;
            this.chkDontShow.Location = new System.Drawing.Point(100, 140);
            this.Controls.Add(this.chkDontShow);

            this.Text = "Share Online";
            this.lblTitle.Text = "Share online";
            this.lblMessage.Text = "The document will open in your browser, where you can invite people and set what they may do with it.";
            AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.OK);
            this.FormClosed += new FormClosedEventHandler(ShareOnlineInfoForm_FormClosed);
        }

        private void ShareOnlineInfoForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK && chkDontShow.Checked)
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.USER_CONFIG, "Setting", "ShowShareOnlineDialog", bool.FalseString);
        }
    }
}
