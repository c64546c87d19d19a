/*
 * A command that, when run through the AsyncCommand base, reports one progress event of type Sync
 * at 100 and marks itself done. It can carry a provider instance and processing rules given at
 * construction. The parameterless constructor leaves both null, so Rules then returns null.
 * MessageTypes supplies the numeric progress types that other commands use too.
 */
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using System.Windows.Forms;
using System.Threading;
using System.Security.Policy;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;

namespace DrariFen.BMU.BusinessLogic
{
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust"),
    PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public class SyncCommand : AsyncCommand
    {
        /// <summary>
        /// Values start at 1 and count up: Processing 1, Sync 2, Skipped 3, Error 4, Done 5,
        /// Cancelled 6. They travel as int in progress events, so reordering them changes what
        /// receivers see.
        /// </summary>
        public enum MessageTypes
        {
            Processing = 1,
            Sync,
            Skipped,
            Error,
            Done,
            Cancelled
        };

        ProcessingRules mRules = null;
        private ProviderInstance mpi;
        private Guid mProviderId;

        public Guid ProviderId
        {
            get { return mProviderId; }
            set { mProviderId = value; }
        }

        public ProcessingRules Rules
        {
            get
            {
                return mRules;
            }
        }     

        public SyncCommand()
        {
            Priority = ThreadPriority.Normal;
        }

        public SyncCommand(ProviderInstance pi, ProcessingRules backupRules)
        {
            mpi = pi;
            mRules = backupRules;

            Priority = ThreadPriority.Normal;
        }

        // Using resouce to report progressbar with user language
        ResourceManager resourcesReportProgress = new ResourceManager("DrariFen.BMU.FormStrings", Assembly.GetExecutingAssembly());
                    

        protected override void DoCommand()
        {
            try
            {
                ProgressEventArgs args = new ProgressEventArgs("", 100, (int)MessageTypes.Sync);               
                ReportProgress(args);
                // mDone is set only after ReportProgress returns. If the report throws
                // ObjectDisposedException, the exception is logged and swallowed, and the command
                // stays not done.
                mDone = true;
            }
            catch (ObjectDisposedException ode)
            {
                DBG.ERROR(ode.ToString());
            }
        }
    }
}
