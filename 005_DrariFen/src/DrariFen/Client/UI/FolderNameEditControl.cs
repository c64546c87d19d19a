namespace DrariFen.Client.UI
{
}
