/*
 * Names two text alignment modes: along a line or within a rectangle.
 */
namespace DrariFen.Client.UI.UserControls
{
    public enum TextAlignMode
    {
        Line,
        Rectangle
    };
}
