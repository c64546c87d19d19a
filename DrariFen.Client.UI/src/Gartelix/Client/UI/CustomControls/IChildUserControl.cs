/*
 * A custom control that can be selected and hovered, and that also holds a settable reference to
 * its parent control.
 */
namespace Gartelix.Client.UI.CustomControls
{
    public interface IChildUserControl : ICustomUserControl
    {
        IParentUserControl ParentUserControl { get; set; } 
    }
}
