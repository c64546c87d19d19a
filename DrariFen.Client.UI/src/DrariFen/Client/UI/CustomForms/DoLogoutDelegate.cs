/*
 * Declares callbacks for opening a landing page of a given PageType and for logging out.
 */
using static DrariFen.Utility.Landing;

namespace DrariFen.Client.UI.CustomForms
{
    public delegate void DoOpenLinkDelegate(PageType landingPageType);
    public delegate void DoLogoutDelegate();
}
