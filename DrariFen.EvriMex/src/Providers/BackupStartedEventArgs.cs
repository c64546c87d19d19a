using System;
using System.Security.Permissions;
using System.Resources;
using System.Reflection;
using System.Text;
using DrariFen.EvriMex.MessageQueue;

namespace DrariFen.EvriMex.Providers
{
	/// <summary>
	/// <see cref="BackupStartedEventArgs" /> is an <see cref="EventArgs" /> class that holds data pertaining to a
	/// EvriMex backup job that is pending.
	/// </summary>
	[Serializable]
    [PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class BackupStartedEventArgs : ProviderEventArgs
	{
        /// <summary>
        /// Creates a new instance of the <see cref="BackupStartedEventArgs" /> class indicating a job has started.
        /// </summary>
        /// <param name="file">Name of the file being backed up.</param>
		public BackupStartedEventArgs (string file)
			: base (file, ResultCode.Success, "")
		{
		}
        
        /// <summary>
        /// Creates a new instance of the <see cref="BackupStartedEventArgs" /> class indicating a job has started.
        /// </summary>
		/// <param name="file">Name of the file being backed up.</param>
		/// <param name="result">Outcome of the backup start operation.</param>
		/// <param name="message">Message indicating what has happened with the backup start.</param>
		public BackupStartedEventArgs (string file, ResultCode result, string message)
			: base (file, result, message)
		{
		}
        
        /// <summary>
        /// Creates a new instance of the <see cref="BackupStartedEventArgs" /> class indicating a job has started.
        /// </summary>
		/// <param name="file">Name of the file being backed up.</param>
		/// <param name="result">Outcome of the backup start operation.</param>
		/// <param name="message">Message indicating what has happened with the backup start.</param>
		/// <param name="msg">The <see cref="Message" /> on the MessageQueue that was used to create the job.</param>
		public BackupStartedEventArgs (string file, ResultCode result, string message, Message msg)
			: base (file, result, message, msg)
		{
		}
        
        
		/// <summary>
		/// Returns a <see cref="String" /> representation of this <see cref="BackupStartedEventArgs" /> instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this event args object.
		/// </returns>
		public override string ToString ()
		{
			// The base name must match the embedded FormStrings resource in this assembly, or
			// GetString throws MissingManifestResourceException. A new manager is built on each
			// call, so the lookup uses the current UI culture at the time of the call.
			ResourceManager manager = new ResourceManager ("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly ());

			// A plain string.Format would give the same text, since only one append is made.
			StringBuilder output = new StringBuilder ();

			// The localized "BackupStartResult.Text" format receives the file as {0}, the result
			// code name as {1} and the message as {2}. If the key is absent GetString returns null
			// and AppendFormat throws ArgumentNullException. Placeholders beyond {2} in a
			// translation throw FormatException.
			output.AppendFormat (manager.GetString ("BackupStartResult.Text"), mFile, mResult.ToString (), mMessage);

			return (output.ToString ());
		}
    }
}
