/*
 * Declares callbacks for a double click on a status control and for a changed status message.
 */
using System;

namespace DrariFen.Client.UI.UserControls
{
    public delegate void StatusControlDoubleClickHandler(Object sender, Object data);

    public delegate void StatusChangedEventHandler(String statusMessage);
}
