/*
 * A key carrying a settable integer Degree, used by IParentUserControl to key its child controls.
 */
namespace Gartelix.Client.UI.CustomControls
{
    public interface IExtendedPanelKey
    {
        int Degree { get; set; } 
    }
}
