/*
 * Names the four display states a special button can take.
 */
namespace Gartelix.Client.UI.CustomControls
{
    public enum SpecialButtonState
    {
        Normal,
        Hover,
        Selected,
        Disabled
    }
}
