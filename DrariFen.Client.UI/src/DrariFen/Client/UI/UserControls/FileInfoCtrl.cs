/*
 * Shows three text segments on one embossed label: an activity message, a file path and a status.
 * The designer fills LabelTextList with three entries, at left paddings 0, 5 and 10. Each property
 * reads or writes one fixed slot, 0, 1 or 2, so the properties depend on that order and count
 * staying as the designer built it.
 */
using System.Windows.Forms;

namespace DrariFen.Client.UI.UserControls
{
    public partial class FileInfoCtrl : UserControl
    {
        // Methods
        public FileInfoCtrl()
        {
            this.InitializeComponent();
        }

        // Properties
        public string Activity
        {
            get
            {
                return this.embosedLabel1.LabelTextList[0].LabelText;
            }
            set
            {
                // Invalidate queues a repaint so the new text shows; FilePath and Status follow
                // the same pattern for their own slots.
                this.embosedLabel1.LabelTextList[0].LabelText = value;
                this.embosedLabel1.Invalidate();
            }
        }

        public string FilePath
        {
            get
            {
                return this.embosedLabel1.LabelTextList[1].LabelText;
            }
            set
            {
                this.embosedLabel1.LabelTextList[1].LabelText = value;
                this.embosedLabel1.Invalidate();
            }
        }

        public string Status
        {
            get
            {
                return this.embosedLabel1.LabelTextList[2].LabelText;
            }
            set
            {
                this.embosedLabel1.LabelTextList[2].LabelText = value;
                this.embosedLabel1.Invalidate();
            }
        }
    }
}
