using System;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Security.Permissions;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// Provides information about destination file event that is raised when PC Clad restores file.
    /// </summary>
    [Serializable]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class RestoreStartedEventArgs : ProviderEventArgs
    {
        /// <summary>
        /// <see cref="RestoreStartedEventArgs"/> Constrcutor
        /// </summary>
        /// <param name="file">Full file path where file would be restored.</param>
        public RestoreStartedEventArgs(string file)
            : base(file, ResultCode.Success, "")
        { }
        /// <summary>
        /// <see cref="RestoreStartedEventArgs"/> Constrcutor
        /// </summary>
        /// <param name="file">Full file path where file would be restored. </param>
        /// <param name="result">Result of the event. <see cref="ResultCode"/> </param>
        /// <param name="message">Message that can be displayed based on the event </param>
        public RestoreStartedEventArgs(string file, ResultCode result, string message)
            : base(file, result, message)
        { }

        /// <summary>
        /// Returns string representation of the item status.
        /// </summary>
        /// <returns>Item file name with a XML representation of its status</returns>
        public override string ToString()
        {
            // A new ResourceManager is built on every call, so the localized text follows the
            // current UI culture at the time the summary is made.
            ResourceManager resmgr = new ResourceManager("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly());
            StringBuilder sb = new StringBuilder();
            // The resource text is used as a composite format string: {0} gets the file path, {1}
            // the result code name and {2} the message. If the key is absent GetString returns
            // null and AppendFormat throws, and a placeholder above {2} also throws a
            // FormatException.
            sb.AppendFormat(resmgr.GetString("RestoreStartResult.Text"), mFile, mResult.ToString(), mMessage);
            return sb.ToString();
        }
    }
}
