/*
 * A custom control that exposes its children in a CustomSortedList keyed by IExtendedPanelKey,
 * each child pointing back through ParentUserControl.
 */
namespace Gartelix.Client.UI.CustomControls
{
    public interface IParentUserControl : ICustomUserControl
    {
        CustomSortedList<IExtendedPanelKey, IChildUserControl> Items { get; }
    }
}
