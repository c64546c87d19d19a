/*
 * Names the moves a paged list navigator can make, and declares the callback raised with the
 * details of a page change.
 */
namespace DrariFen.Client.UI.UserControls
{
    public enum ListNavigatorAction
    {
        PageUp,
        PageDown,
        Home,
        End,
        Initialize,
        MoveToItem
    };

    public delegate void PageChangedEventHandler(ListNavigatorPageChangedEventArgs args);
}
