using System;
using System.Collections;
using System.IO;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;

namespace DrariFen.BMU.BusinessLogic
{
    /// <summary>
    /// Checks a plan's folders against its rules: each folder an enabled Include rule names is
    /// reported present (RulePathRestored) or missing (RulePathMissing), then every file in them
    /// that the engine ever queues (not what EngineController.IsNeverQueued leaves out: uploads,
    /// trash, revision folders and the engine's own records) and that the plan's rules take (Exclude
    /// rules, filters and the blacklist as MatchRules decides) is reported as a File event carrying
    /// its RuleMatch[] and the progress so far.
    /// </summary>
    public sealed class VerifyLogic
    {
        private VerifyLogic()
        {
        }

        public static void Verify(AsyncCommand cmd, Guid jobId)
        {
            ProcessingRules rules = ProcessingRulesHelper.FilterByProviderID(ProcessingRulesManager.Instance.Rules, jobId.ToString(), true);
            try
            {
                ArrayList files = new ArrayList();
                foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
                {
                    if (!rule.Enabled || rule.Action != "Include")
                        continue;
                    foreach (PathSpec spec in ProcessingRulesHelper.GetPathsForRule(rule))
                    {
                        string folder = spec.Path.TrimEnd('\\').Replace('\\', Path.DirectorySeparatorChar);
                        if (!Directory.Exists(folder))
                        {
                            cmd.ReportProgress(folder, 0, (int)ProgressEventArgs.ProgressType.RulePathMissing);
                            continue;
                        }
                        cmd.ReportProgress(folder, 0, (int)ProgressEventArgs.ProgressType.RulePathRestored);
                        foreach (string file in Directory.GetFiles(folder, "*", spec.SubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                        {
                            if (!EngineController.IsNeverQueued(file) && !files.Contains(file))
                                files.Add(file);
                        }
                    }
                }
                ReportFiles(cmd, files, rules);
            }
            finally
            {
                rules.Dispose();
            }
        }

        /// <summary>
        /// A File event for each file some rule takes, with the share of files done so far.
        /// </summary>
        internal static void ReportFiles(AsyncCommand cmd, IList files, ProcessingRules rules)
        {
            for (int i = 0; i < files.Count && !cmd.Cancelled; i++)
            {
                string file = (string)files[i];
                RuleMatch[] matches = Matches(rules, file);
                if (matches.Length == 0)
                    continue;
                ProgressEventArgs args = new ProgressEventArgs(file, (i + 1) * 100 / files.Count, (int)ProgressEventArgs.ProgressType.File);
                args.Context = matches;
                cmd.ReportProgress(args);
            }
        }

        /// <summary>
        /// The Include rules of each plan that take the file; none where a plan's rules exclude it.
        /// </summary>
        private static RuleMatch[] Matches(ProcessingRules rules, string file)
        {
            ArrayList matches = new ArrayList();
            foreach (ProcessingRules.ProcessingRuleRow row in ProcessingRulesHelper.MatchWithAllRules(rules, file, true))
                matches.Add(new RuleMatch(new Guid(row.ProviderID), new Guid(row.ID)));
            return (RuleMatch[])matches.ToArray(typeof(RuleMatch));
        }
    }
}
