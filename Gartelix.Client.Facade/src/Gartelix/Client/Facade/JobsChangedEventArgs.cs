/*
 * Event data for the facade's job added and deleted events, carrying the affected JobInfo, whose
 * reference cannot be replaced after construction.
 */
using System;
using System.Security.Permissions;

namespace Gartelix.Client.Facade
{
    [Serializable()]
    [PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
    public class JobsChangedEventArgs : EventArgs
    {
        private JobInfo mJobInfo;

        public JobInfo Job
        {
            get
            {
                return mJobInfo;
            }
        }

        public JobsChangedEventArgs(JobInfo jobInfo)
        {
            mJobInfo = jobInfo;
        }

        public override string ToString()
        {
            // Produces the name followed by the id in parentheses; a null job makes this throw
            // NullReferenceException.
            return string.Format("{0} ({1})", mJobInfo.Name, mJobInfo.Id);
        }
    }
}
