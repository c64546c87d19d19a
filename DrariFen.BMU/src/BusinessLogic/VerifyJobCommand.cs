/*
 * Verifies one job, identified by the GUID given at construction, by calling VerifyLogic with this
 * command and the job ID. It then reports a localized done message at 100.
 */
using System;
using DrariFen.Utility;
using System.Threading;
using DrariFen.EvriMex;
using DrariFen.EvriMex.Providers;
using System.Security.Permissions;
using System.Resources;
using System.Reflection;

namespace DrariFen.BMU.BusinessLogic
{
    [PermissionSet ( SecurityAction.InheritanceDemand, Name="FullTrust"),
    PermissionSet ( SecurityAction.LinkDemand,         Name="FullTrust")]    
    public class VerifyJobCommand : AsyncCommand
    {
        Guid mJobId;
        public Guid JobId
        {
            get { return mJobId; }
        }
        // Using resouce to report progressbar with user language
         ResourceManager resourcesReportProgress = new ResourceManager("DrariFen.BMU.ReportProgress", Assembly.GetExecutingAssembly());

        public VerifyJobCommand(Guid jobId)
        {
            mJobId = jobId;
            Priority = ThreadPriority.Normal;
        }

        protected override void DoCommand()
        {
            VerifyLogic.Verify(this, mJobId);
            // mDone is set before the final report. If Verify throws, neither the flag nor the
            // report happens. The final event carries the Skipped type, value 3.
            mDone = true;
            ReportProgress(resourcesReportProgress.GetString("Done.Text"), 100, (int)SyncCommand.MessageTypes.Skipped);
        }
    }
}
