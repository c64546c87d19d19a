using System;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Which plans' rules take a path: the matches of the loaded processing rules.
    /// </summary>
    public sealed class RuleMatcher
    {
        private RuleMatcher()
        {
        }

        public static RuleMatch[] RulesMatching(string path)
        {
            return ProcessingRulesManager.Instance.RulesForPath(path);
        }
    }
}
