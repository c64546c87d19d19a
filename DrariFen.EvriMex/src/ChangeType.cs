/*
 * Declares a change-event handler signature and bit-flag change kinds, so Created|Changed is 5.
 */
using System;

namespace DrariFen.EvriMex
{
    public delegate void ChangeManagerEventHandler(object sender, ChangeManagerEventArgs e);

    [Serializable, Flags]
    public enum ChangeType
    {
        Created = 1,
        Deleted = 2,
        Changed = 4,
        Renamed = 8,
    }
}
