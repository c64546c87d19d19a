/*
 * Base event arguments raised by providers. They hold a file path, a result code, a message, and
 * optionally a FileNotifyParam and a message-queue Message. Only the constructors set the fields,
 * which are then read-only; whichever of Fnp and Msg a constructor does not take stays null.
 */
using System;
using System.Security.Permissions;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.Utility;

namespace DrariFen.EvriMex.Providers
{
	// ProviderEventArgs class - exposed by providers
	// ------------------------------------------------------------------
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust"),
    PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
	[Serializable]
	public class ProviderEventArgs : EventArgs
	{
		protected ResultCode mResult;
		protected string mMessage;
		protected string mFile;
		protected FileNotifyParam mFnp;
		protected Message mMsg;

		public FileNotifyParam Fnp
		{
			get
			{
				return mFnp;
			}
		}

		public string Message
		{
			get
			{
				return mMessage;
			}
		}

		public string File
		{
			get
			{
				return mFile;
			}
		}

		public ResultCode Result
		{
			get
			{
				return mResult;
			}
		}

		public Message Msg
		{
			get
			{
				return mMsg;
			}
		}

		public ProviderEventArgs(string file, ResultCode result, string message)
		{
			mFile = file;
			mResult = result;
			mMessage = message;
		}

		public ProviderEventArgs(string file, ResultCode result, string message, FileNotifyParam fnp)
		{
			mFile = file;
			mResult = result;
			mMessage = message;
			mFnp = fnp;
		}

		public ProviderEventArgs(string file, ResultCode result, string message, FileNotifyParam fnp, Message msg)
		{
			mFile = file;
			mResult = result;
			mMessage = message;
			mFnp = fnp;
			mMsg = msg;
		}

		public ProviderEventArgs(string file, ResultCode result, string message, Message msg)
		{
			mFile = file;
			mResult = result;
			mMessage = message;
			mMsg = msg;
		}

		/// <summary>
		/// Returns only the message text, which is empty when built through the
		/// FileCopySyncEventArgs constructors that pass an empty string.
		/// </summary>
		public override string ToString()
		{
			return mMessage;
		}
	}
}
