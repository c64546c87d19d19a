/*
 * Event data that carries one StatusCode, set once in the constructor and read back through
 * Status.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Under code access security, these demands require full trust from any caller that links to
    /// this class and from any class that derives from it.
    /// </summary>
    [Serializable]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust"),
     PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class MessageSinkStatusChangedEventArgs : EventArgs
    {
        //******************************** Status ******************************
        public StatusCode Status
        {
            get { return mNewStatus; }
        }

        //******************************** Constructor ******************************
        public MessageSinkStatusChangedEventArgs(StatusCode newStatus)
        {
            mNewStatus = newStatus;
        }

        //******************************** ToString ******************************
        public override string ToString()
        {
            // Returns the enum value's own name or number as text.
            return mNewStatus.ToString();
        }

        #region Private Variables

        /// <summary>
        /// Only the constructor assigns this field, so the status never changes after construction.
        /// </summary>
        private StatusCode mNewStatus;

        #endregion
    }
}
