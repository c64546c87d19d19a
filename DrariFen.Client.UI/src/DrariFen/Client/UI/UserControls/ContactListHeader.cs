namespace DrariFen.Client.UI.UserControls
{
}
