using System;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Class that stores the association between a backup job id and a matching rule id.
    /// </summary>
    [Serializable]
    public class RuleMatch
    {
        #region Member Fields

        private Guid mJobId;
        private Guid mRuleId;
        #endregion

        #region Member Properties

        /// <summary>
        /// Gets the id of the backup job.
        /// </summary>
        public Guid JobId
        {
            get
            {
                return mJobId;
            }
        }

        /// <summary>
        /// Gets the id of the matching rule.
        /// </summary>
        public Guid RuleId
        {
            get
            {
                return mRuleId;
            }
        }

        #endregion Member Properties

        #region Constructors

        /// <summary>
        /// Parameterless constructor. Both ids stay Guid.Empty.
        /// </summary>
        public RuleMatch()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleMatch"/> class.
        /// </summary>
        /// <param name="jobId">The id of the backup job.</param>
        /// <param name="ruleId">The id of the matching rule.</param>
        public RuleMatch(Guid jobId, Guid ruleId)
        {
            mJobId = jobId;
            mRuleId = ruleId;
        }
        #endregion Constructors
    }
}
