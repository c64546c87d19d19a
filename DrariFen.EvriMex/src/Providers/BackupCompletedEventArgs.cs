using System;
using System.Text;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// Backup Completed Event's Argument Class
    /// </summary>
    [Serializable]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust")]
    public class BackupCompletedEventArgs : ProviderEventArgs
    {
        /// <summary>
        /// Class Ctor
        /// </summary>
        /// <param name="file">The completed file</param>
        /// <param name="result">The result</param>
        public BackupCompletedEventArgs(string file, ResultCode result)
            : base(file, result, "")
        {
        }

        /// <summary>
        /// Class Ctor
        /// </summary>
        /// <param name="file">The completed file</param>
        /// <param name="result">The result</param>
        /// <param name="message">The result message</param>
        public BackupCompletedEventArgs(string file, ResultCode result, string message)
            : base(file, result, message)
        {
        }

        /// <summary>
        /// Class Ctor
        /// </summary>
        /// <param name="file">The completed file</param>
        /// <param name="result">The result</param>
        /// <param name="message">The result message</param>
        /// <param name="fnp">The file notify param</param>
        public BackupCompletedEventArgs(string file, ResultCode result, string message, DrariFen.Utility.FileNotifyParam fnp)
            : base(file, result, message, fnp)
        {
        }

        /// <summary>
        /// Class Ctor
        /// </summary>
        /// <param name="file">The completed file</param>
        /// <param name="result">The result</param>
        /// <param name="message">The result message</param>
        /// <param name="fnp">The file notify param</param>
        /// <param name="msg">The Message</param>
        public BackupCompletedEventArgs(string file, ResultCode result, string message, DrariFen.Utility.FileNotifyParam fnp, DrariFen.EvriMex.MessageQueue.Message msg)
            : base(file, result, message, fnp, msg)
        {
        }

        /// <summary>
        /// String representation
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            // The resource lookup runs on every call and reads the text for the current UI culture
            // from the FormStrings resources embedded in this assembly.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("DrariFen.EvriMex.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());

            StringBuilder res = new StringBuilder();
            // The localized format gets the file as {0}, the enum name of the result as {1} and
            // the message as {2}. With the two-argument constructor the message is empty. If the
            // resource is missing, GetString returns null and AppendFormat throws.
            res.AppendFormat(rm.GetString("BackupResult.Text"), mFile, mResult.ToString(), mMessage);
            return res.ToString();
        }
    }

}
