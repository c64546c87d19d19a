/*
 * Pairs a queued Message with a string label in two public fields.
 */
using DrariFen.EvriMex.MessageQueue;

namespace DrariFen.EvriMex.MessageQueue
{
	public class MessageHolder
	{
		public Message Message;
		public string Label;

		public MessageHolder(Message m, string l)
		{
			this.Message = m;
			Label = l;
		}
	}
}
