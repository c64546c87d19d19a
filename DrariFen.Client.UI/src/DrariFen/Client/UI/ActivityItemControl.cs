/*
 * Declares a selection callback that carries only the sender, with no data.
 */
using System;

namespace DrariFen.Client.UI
{
    public delegate void ActivityItemCtrlSelected(Object sender);
}
