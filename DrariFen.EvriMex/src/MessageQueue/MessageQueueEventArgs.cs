/*
 * Event data that pairs a queue message with the operation performed on it; both values are set
 * once in the constructor and are read-only afterwards, and ToString builds a localized
 * description from them.
 */
using System;
using System.Text;
using System.Resources;
using System.Reflection;

namespace DrariFen.EvriMex.MessageQueue
{
	[Serializable]
	[System.CLSCompliant(false), System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust"), System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
	public class MessageQueueEventArgs : System.EventArgs
	{
		#region Public Enums
		/// <summary>
		/// Values start at 1, so Dequeue is 2 and Update is 3; a default-initialized field holds 0,
		/// which matches no member.
		/// </summary>
		public enum OperationCode
		{
			Enqueue = 1,
			Dequeue,
			Update
		}
		#endregion

		#region Member Fields
		private MessageQueueEventArgs.OperationCode mOperation;
		private DrariFen.EvriMex.MessageQueue.Message mMessage;
		#endregion

		#region Member Properties
		public OperationCode Operation
		{
			get
			{
				return mOperation;
			}
		}

		public Message Message
		{
			get
			{
				return mMessage;
			}
		}
		#endregion

		#region Constructors
		public MessageQueueEventArgs(Message message, OperationCode operation)
		{
			mMessage = message;
			mOperation = operation;
		}
		#endregion

		#region Public Member Functions
		public override string ToString()
		{
			ResourceManager resources = new ResourceManager("DrariFen.EvriMex.FormStrings", Assembly.GetExecutingAssembly());
			StringBuilder builder = new StringBuilder();
			// The operation is formatted by its enum name (for example "Dequeue") as argument 0
			// and the message name as argument 1; a null message throws here.
			builder.AppendFormat(resources.GetString("MsgEvent.Text"), mOperation, mMessage.Name);
			return builder.ToString();
		}
		#endregion Public Member Functions
	}
}
