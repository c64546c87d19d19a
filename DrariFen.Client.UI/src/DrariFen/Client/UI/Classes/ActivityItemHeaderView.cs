/*
 * Styles a SourceGrid column header: both constructors give it a gray background with only a right
 * border line, white bold 12-pixel Arial text, a centered image and an ActivityItemSortIndicator.
 * A flag lets the sort image be hidden while a sort is set.
 */
using System.Resources;
using SourceGrid.Cells.Views;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using System.Drawing;

namespace DrariFen.Client.UI.Classes
{
    internal class ActivityItemHeaderView : SourceGrid.Cells.Views.ColumnHeader
    {
        private bool displaySortAndIcon = false;

        public ActivityItemHeaderView()
            : base()
        {
            initHelpers();
        }

        /// <summary>
        /// initHelpers runs after the base copy, so the copy's background, font, sort indicator and
        /// flag are reset rather than taken from p_source.
        /// </summary>
        public ActivityItemHeaderView(ActivityItemHeaderView p_source)
            : base(p_source)
        {
            initHelpers();
        }

        private void initHelpers()
        {
            DevAge.Drawing.VisualElements.ColumnHeader vs = new DevAge.Drawing.VisualElements.ColumnHeader();

            vs.BackColor = Color.Gray;
            vs.Border = new RectangleBorder(BorderLine.NoBorder, BorderLine.NoBorder, BorderLine.NoBorder, vs.Border.Right);
            Background = vs;

            base.ForeColor = Color.White;
            base.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            base.ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
            base.ElementSort = new ActivityItemSortIndicator();
            displaySortAndIcon = true;
        }

        public bool DisplaySortAndIcon
        {
            get { return displaySortAndIcon; }
            set { displaySortAndIcon = value; }
        }

        protected override void PrepareVisualElementSortIndicator(SourceGrid.CellContext context)
        {
            base.PrepareVisualElementSortIndicator(context);

            // The base prepares the indicator first; only then, with a sort style set and display
            // off, is the image cleared, so an unsorted header keeps its image.
            if (base.ElementSort.SortStyle != HeaderSortStyle.None && !displaySortAndIcon)
            {
                base.ElementImage.Value = null;
            }
        }
    }
}
