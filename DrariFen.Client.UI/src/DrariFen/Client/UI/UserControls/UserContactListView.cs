/*
 * Declares a callback that reports a clicked contact by its email string.
 */
using System;

namespace DrariFen.Client.UI.UserControls
{
    public delegate void ContactInfoClickedHandler(Object sender, String email);
}
