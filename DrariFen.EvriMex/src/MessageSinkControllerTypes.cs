/*
 * Declares QueueStats, a serializable pair of a long count and a ulong byte total returned by
 * IMessageSinkController.GetPendingQueueStats, plus four sender-first delegates for queue change,
 * processing and restore events.
 */
using System;
using System.Security.Permissions;
using DrariFen.EvriMex.Providers;

namespace DrariFen.EvriMex
{
	[Serializable]
	[CLSCompliant(false)]
	[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
	[PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public struct QueueStats
	{
		public long count;
		public ulong bytes;
	};

	public delegate void QueueChangedEventHandler(object sender ,QueueChangedEventArgs args);

	public delegate void ProcessingEventHandler(object sender, ProcessingEventArgs args);

	public delegate void ProcessingProgressEventHandler(object sender, ProcessingProgressEventArgs args);

	public delegate void RestoreLocalFileEventHandler(object sender, RestoreLocalFileEventArgs args);
}
