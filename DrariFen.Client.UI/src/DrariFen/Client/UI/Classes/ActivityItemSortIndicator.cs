using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// The sort arrow of an activity grid header: the white up arrow when the column sorts
    /// ascending, the white down arrow when descending, nothing when unsorted.
    /// </summary>
    internal class ActivityItemSortIndicator : SortIndicator
    {
        /// <summary>
        /// The picture for the current direction; null when unsorted.
        /// </summary>
        public virtual Image GetImage()
        {
            switch (SortStyle)
            {
                case HeaderSortStyle.Ascending:
                    return Resource.arrow_up_white;
                case HeaderSortStyle.Descending:
                    return Resource.arrow_down_white;
                default:
                    return null;
            }
        }

        public override SizeF Measure(GraphicsCache graphics)
        {
            using (Image image = GetImage())
                return image == null ? SizeF.Empty : (SizeF)image.Size;
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            using (Image image = GetImage())
            {
                if (image != null)
                    graphics.Graphics.DrawImage(image, area.X + (area.Width - image.Width) / 2, area.Y + (area.Height - image.Height) / 2, image.Width, image.Height);
            }
        }
    }

    /// <summary>
    /// The sort mark of the star column, which shows it in place of the header's icon: the star
    /// when starred items come first (descending), the empty star when they come last.
    /// </summary>
    internal class ActivityItemStarSortIndicator : ActivityItemSortIndicator
    {
        public override Image GetImage()
        {
            switch (SortStyle)
            {
                case HeaderSortStyle.Ascending:
                    return Resource.unstar;
                case HeaderSortStyle.Descending:
                    return Resource.star;
                default:
                    return null;
            }
        }
    }
}
