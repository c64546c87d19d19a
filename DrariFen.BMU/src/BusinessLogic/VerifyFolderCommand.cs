using System;
using System.IO;
using System.Threading;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.BMU.BusinessLogic
{
    /// <summary>
    /// Verifies one folder and its subfolders against the rules of every plan: each file some
    /// plan's rules take is reported as a File event carrying its RuleMatch[].
    /// </summary>
    public class VerifyFolderCommand : AsyncCommand
    {
        private string mPath;

        public VerifyFolderCommand(string path)
        {
            mPath = path;
            Priority = ThreadPriority.Normal;
        }

        protected override void DoCommand()
        {
            ProcessingRules rules = ProcessingRulesHelper.CopyHack(ProcessingRulesManager.Instance.Rules);
            try
            {
                if (Directory.Exists(mPath))
                    VerifyLogic.ReportFiles(this, Directory.GetFiles(mPath, "*", SearchOption.AllDirectories), rules);
                mDone = true;
                ReportProgress(mPath, 100, (int)SyncCommand.MessageTypes.Done);
            }
            finally
            {
                rules.Dispose();
            }
        }
    }
}
