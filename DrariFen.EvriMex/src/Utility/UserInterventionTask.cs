/*
 * Base for tasks that need the user to act on a failure: it keeps the exception and context that
 * raised the task and a Guid identity, and subclasses supply Run.
 */
using System;
using System.Windows.Forms;

namespace DrariFen.EvriMex.Utility
{
    [Serializable]
    public abstract class UserInterventionTask : IUserInterventionTask
    {
        protected Guid mId;
        private object mContext;
        private Exception mOriginalException;

        public abstract bool Run(Form parentForm, object context);       

        public Exception OriginalException
        {
            get { return mOriginalException; }
        }

        public object Context
        {
            get { return mContext; }
        }

        public Guid TaskId
        {
            get { return mId; }
        }

        public UserInterventionTask()
        {
            mId = Guid.NewGuid();
        }

        public UserInterventionTask(Exception originalException, object context)
        {
            mOriginalException = originalException;
            mContext = context;
            mId = Guid.NewGuid();
        }

        /// <summary>
        /// Equality and hashing use only the Guid, so two tasks built from the same exception and
        /// context are still distinct, because each constructor draws a new Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            UserInterventionTask that = obj as UserInterventionTask;
            if (that == null)
            {
                return false;
            }
            return that.TaskId == TaskId;
        }

        public override int GetHashCode()
        {
            return mId.GetHashCode();
        }
    }
}
