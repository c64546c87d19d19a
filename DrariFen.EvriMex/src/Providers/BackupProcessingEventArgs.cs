/*
 * Defines two provider-side types: an exception signalling that the user must act, tagged with a
 * ResultCode, and event arguments that report backup progress for one file. Both are serializable
 * and demand full trust from callers and subclasses. The progress arguments always report success
 * and render themselves through a localized format string.
 */
using System;
using System.Text;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// Summary description for UserInterventionRequiredException.
    /// </summary>
    [Serializable(), System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust"),
         System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    public class UserInterventionRequiredException : ProviderException
    {
        /// <summary>
        /// Constructors that take no ResultCode leave this at GeneralError.
        /// </summary>
        public ResultCode Result = ResultCode.GeneralError;

        public UserInterventionRequiredException() : base() { }

        public UserInterventionRequiredException(ResultCode result, string message, string logEntry) : base(message, logEntry)
        {
            Result = result;
        }

        public UserInterventionRequiredException(string message, string logEntry) : base(message, logEntry) { }

        /// <summary>
        /// Only a log entry is given, so the user-facing message passed to the base is empty.
        /// </summary>
        public UserInterventionRequiredException(string logEntry) : base("", logEntry) { }

        public UserInterventionRequiredException(ResultCode result, string message, Exception inner) : base(message, inner)
        {
            Result = result;
        }

        public UserInterventionRequiredException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Summary description for BackupProcessingEventArgs.
    /// </summary>
    [Serializable(), System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust"),
         System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    public class BackupProcessingEventArgs : ProviderEventArgs
    {
        protected int mPercentComplete;
        /// <summary>
        /// Clamped only from above when read: a stored 130 reports 100, while a negative value
        /// passes through unchanged.
        /// </summary>
        public int PercentComplete { get { return Math.Min(mPercentComplete, 100); } }

        /// <summary>
        /// Every constructor passes ResultCode.Success to the base, so progress events never carry
        /// a failure code.
        /// </summary>
        public BackupProcessingEventArgs(string file, int percentComplete) : base(file, ResultCode.Success, "")
        {
            mPercentComplete = percentComplete;
        }

        public BackupProcessingEventArgs(string file, int percentComplete, string message) : base(file, ResultCode.Success, message)
        {
            mPercentComplete = percentComplete;
        }

        public BackupProcessingEventArgs(string file, int percentComplete, string message, MessageQueue.Message msg)
            : base(file, ResultCode.Success, message, msg)
        {
            mPercentComplete = percentComplete;
        }

        public override string ToString()
        {
            // A new resource manager is built on each call and reads the format from the
            // FormStrings resources of the executing assembly.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("DrariFen.EvriMex.FormStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            StringBuilder sb = new StringBuilder();
            // The format receives the file, the clamped percent and the message as arguments 0, 1
            // and 2.
            sb.AppendFormat(rm.GetString("ProcessingProgress.Text"), mFile, PercentComplete, mMessage);
            return sb.ToString();
        }
    }
}
