using System.Drawing;
using DevAge.Drawing;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// The plain text cell of the activity grid: the bound value in the grid's font on the
    /// grid's background, without borders. BackgroundColor is the background every activity
    /// cell view shares.
    /// </summary>
    internal class ActivityItemGenericCell : SourceGrid.Cells.Views.Cell
    {
        public static Color BackgroundColor = Color.White;

        public ActivityItemGenericCell(Font font)
        {
            Border = RectangleBorder.NoBorder;
            BackColor = BackgroundColor;
            Font = font;
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
        }
    }
}
