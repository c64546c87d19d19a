/*
 * Defines paired calls that set and remove the selection and hover states of a custom control.
 */
namespace Gartelix.Client.UI.CustomControls
{
    public interface ICustomUserControl
    {
        void SetSelection();
        void RemoveSelection();
        void SetHover();
        void RemoveHover();
    }
}
