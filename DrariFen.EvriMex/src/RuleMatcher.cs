using System;
using System.Collections;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Which plans' rules take a path: the Include matches of the loaded processing rules, less
    /// those of a plan whose rules exclude the path (as ProcessingRulesHelper.MatchRules decides).
    /// </summary>
    public sealed class RuleMatcher
    {
        private RuleMatcher()
        {
        }

        public static RuleMatch[] RulesMatching(string path)
        {
            ArrayList matches = new ArrayList();
            foreach (RuleMatch match in ProcessingRulesManager.Instance.RulesForPath(path))
            {
                if (ProcessingRulesManager.Instance.GetRule(match).Action != "Include")
                    continue;
                ProcessingRules.ProcessingRuleRow[] rows = ProcessingRulesHelper.MatchRules(
                    ProcessingRulesHelper.FilterByProviderID(ProcessingRulesManager.Instance.Rules, match.JobId.ToString(), false), path, true);
                if (rows.Length == 1 && rows[0].Action != "Include")
                    continue;
                matches.Add(match);
            }
            return (RuleMatch[])matches.ToArray(typeof(RuleMatch));
        }
    }
}
