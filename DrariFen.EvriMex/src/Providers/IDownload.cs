using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.Providers
{
	/// <summary>
	/// Marked Serializable so the arguments can be copied across a remoting or AppDomain boundary;
	/// the provider and message types must then be serializable too.
	/// </summary>
	[Serializable()]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name="FullTrust"),
	PermissionSetAttribute(SecurityAction.LinkDemand, Name="FullTrust")]
	public class RestoreLocalFileEventArgs : ProviderEventArgs
	{
		private IProvider	_provider;
		private MessageQueue.Message _msg;

		/// <summary>
		/// Provider Instance
		/// </summary>
		public IProvider Provider
		{
			get {return _provider;}
			set {_provider = value;}
		}

		/// <summary>
		/// Restore message
		/// </summary>
		public MessageQueue.Message Msg
		{
			get {return _msg;}
			set {_msg = value;}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="provider">Instance of provider.</param>
		/// <param name="msg">Restore message.</param>
		public RestoreLocalFileEventArgs(IProvider provider, MessageQueue.Message msg):
				base(msg.Path, ResultCode.Success, "")
		{
			_provider = provider;
			_msg = msg;
		}

	}

	/// <summary>
	/// An immutable record of one download's outcome; each value is set only in the constructor.
	/// </summary>
	[Serializable()]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name="FullTrust"),
	PermissionSetAttribute(SecurityAction.LinkDemand, Name="FullTrust")]
	public class DownloadProviderEventArgs : EventArgs
	{
		protected ResultCode mResult;
		protected string mMessage;
		protected string mFile;
		protected DrariFen.Utility.FileNotifyParam mFnp;

		/// <summary>
		/// Full file notifier extended parameters.
		/// </summary>
		public DrariFen.Utility.FileNotifyParam Fnp
		{
			get { return mFnp; }
		}
		public string Message
		{
			get { return mMessage; }
		}
		public string File
		{
			get { return mFile; }
		}
		public ResultCode Result
		{
			get { return mResult; }
		}
		
		/// <summary>
		/// Simple constructor of event for downloaded file notifiers.
		/// </summary>
		/// <param name="file">File path.</param>
		/// <param name="result">Download Result.</param>
		/// <param name="message">Additional message</param>
		/// <param name="fnp">Notification extended parameter</param>
		public DownloadProviderEventArgs(string file, ResultCode result, string message, DrariFen.Utility.FileNotifyParam fnp)
		{
			mFile = file;
			mResult = result;
			mMessage = message;
			mFnp = fnp;
		}

		/// <summary>
		/// String representation of message object.
		/// </summary>
		/// <returns>String message that event carries.</returns>
		public override string ToString()
		{
			return mMessage;
		}

	}
}
