using System;
using System.Collections.Generic;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Which plans, and which of their rules, take a file: the loaded processing rules' matches.
    /// </summary>
    public sealed class EngineControllerHelper
    {
        public static readonly EngineControllerHelper Instance = new EngineControllerHelper();

        /// <summary>
        /// A plan (provider instance) with one of its rules.
        /// </summary>
        public class ProviderRulePair
        {
            private Guid mProviderId;
            private Guid mRuleId;

            public ProviderRulePair(Guid providerId, Guid ruleId)
            {
                mProviderId = providerId;
                mRuleId = ruleId;
            }

            public Guid ProviderId
            {
                get { return mProviderId; }
            }

            public Guid RuleId
            {
                get { return mRuleId; }
            }
        }

        private EngineControllerHelper()
        {
        }

        public ProviderRulePair[] GetProviderRulePairsForFile(string path)
        {
            List<ProviderRulePair> pairs = new List<ProviderRulePair>();
            foreach (RuleMatch match in RuleMatcher.RulesMatching(path))
                pairs.Add(new ProviderRulePair(match.JobId, match.RuleId));
            return pairs.ToArray();
        }

        /// <summary>
        /// Each plan once, in the order of its first matching rule.
        /// </summary>
        public Guid[] GetProviderIDsForFile(string path)
        {
            List<Guid> ids = new List<Guid>();
            foreach (RuleMatch match in RuleMatcher.RulesMatching(path))
            {
                if (!ids.Contains(match.JobId))
                    ids.Add(match.JobId);
            }
            return ids.ToArray();
        }
    }
}
