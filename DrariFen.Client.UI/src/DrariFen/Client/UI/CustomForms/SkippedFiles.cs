using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Lists the files and folders that were left out of an upload, each with its reason. With
    /// canContinue the user may go on with the rest (OK) or stop (Cancel); otherwise it is a
    /// notice with OK only.
    /// </summary>
    public class SkippedFiles : InfoDialog
    {
        private ListView listSkipped;

        public SkippedFiles(Dictionary<string, string> skippedList, bool canContinue)
        {
            this.listSkipped = new ListView();
            this.listSkipped.View = View.Details;
            this.listSkipped.FullRowSelect = true;
            this.listSkipped.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listSkipped.Columns.Add("File", 300);
            this.listSkipped.Columns.Add("Reason", 250);
            this.listSkipped.Location = new Point(20, 56);
            this.listSkipped.Size = new Size(560, 220);
            this.listSkipped.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            foreach (KeyValuePair<string, string> skipped in skippedList)
                this.listSkipped.Items.Add(new ListViewItem(new string[] { skipped.Key, skipped.Value }));
            this.Controls.Add(this.listSkipped);

            this.pictureIcon.Visible = false;
            this.lblMessage.Visible = false;
            this.lblTitle.Location = new Point(20, 20);
            this.lblTitle.Size = new Size(560, 24);
            this.ClientSize = new Size(600, 330);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Text = "Skipped Files";
            this.lblTitle.Text = skippedList.Count == 1 ? "1 item was skipped" : skippedList.Count + " items were skipped";
            if (canContinue)
                AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.OK);
        }

        public ListView.ListViewItemCollection Items
        {
            get { return listSkipped.Items; }
        }
    }
}
