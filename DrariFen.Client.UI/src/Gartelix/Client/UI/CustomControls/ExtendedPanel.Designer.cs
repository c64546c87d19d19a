namespace Gartelix.Client.UI.CustomControls
{
}
