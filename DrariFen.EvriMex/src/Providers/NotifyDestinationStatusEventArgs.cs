/*
 * Carries a destination's availability, Unavail or Avail, to event handlers. The value is fixed at
 * construction, and ToString returns the enum member's name.
 */
using System;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// Provide NotifyDestinationStatus info to caller
    /// </summary>
    [Serializable]

    #region Code Access Security

    [System.Security.Permissions.PermissionSetAttribute(
        System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    [System.Security.Permissions.PermissionSetAttribute(
        System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
    #endregion
    public class NotifyDestinationStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// The explicit values make Unavail, at 0, the default of an unset State.
        /// </summary>
        public enum State { Unavail = 0, Avail = 1 };

        private State mStatus;

        public State Status
        {
            get { return mStatus; }
        }

        public NotifyDestinationStatusEventArgs(State status)
        {
            mStatus = status;
        }

        public override string ToString()
        {
            return mStatus.ToString();
        }
    }
}
