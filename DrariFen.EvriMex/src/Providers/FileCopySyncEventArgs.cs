/*
 * Event arguments that add a sync type, an event type, and either a progress percentage or an
 * attached object to the file, result and message carried by ProviderEventArgs; each constructor
 * fills a different subset.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// Code that derives from or links to this class must hold full trust.
    /// </summary>
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust"),
    PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    [Serializable]
	public class FileCopySyncEventArgs : ProviderEventArgs
	{
		private FileCopySyncInfo.FCS_SyncTypes mSyncType;
		private FileCopySyncInfo.FCS_EventTypes mEventType;
		protected int mPercentComplete;
		private object mObject;

		public object GetAttachObject()
		{
			return mObject;
		}

		/// <summary>
		/// Caps the stored value at 100, so 150 reads as 100, while values below 0 pass through
		/// unchanged. Only the constructor that takes percentComplete sets it; the others leave 0.
		/// </summary>
		public int PercentComplete
		{
			get
			{
				if (mPercentComplete <= 100)
					return mPercentComplete;
				else
					return 100;
			}
		}

		public FileCopySyncInfo.FCS_SyncTypes SyncType
		{
			get
			{
				return mSyncType;
			}
		}

		public FileCopySyncInfo.FCS_EventTypes EventType
		{
			get
			{
				return mEventType;
			}
		}

		public FileCopySyncEventArgs(FileCopySyncInfo.FCS_SyncTypes syncType, FileCopySyncInfo.FCS_EventTypes eventType, ResultCode result):base("", result, "") 
		{
			mSyncType = syncType;
			mEventType = eventType;
		}

		public FileCopySyncEventArgs(FileCopySyncInfo.FCS_SyncTypes syncType, FileCopySyncInfo.FCS_EventTypes eventType, string file, ResultCode result, int percentComplete):base(file, result, "") 
		{
			mSyncType = syncType;
			mEventType = eventType;
			mPercentComplete = percentComplete;
		}

		public FileCopySyncEventArgs(FileCopySyncInfo.FCS_SyncTypes syncType, FileCopySyncInfo.FCS_EventTypes eventType, string file, ResultCode result, string message):base(file, result, message) 
		{
			mSyncType = syncType;
			mEventType = eventType;
		}

		/// <summary>
		/// Passes an empty file and message to the base; the object comes back only through
		/// GetAttachObject.
		/// </summary>
		public FileCopySyncEventArgs(FileCopySyncInfo.FCS_SyncTypes syncType, FileCopySyncInfo.FCS_EventTypes eventType, ResultCode result, object obj):base("", result, "") 
		{
			mSyncType = syncType;
			mEventType = eventType;
			mObject = obj;
		}

		/// <summary>
		/// Gives two lines, the sync type and then the event type, separated by a newline; file and
		/// message are left out.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder _sb = new System.Text.StringBuilder();
			_sb.AppendFormat("SyncType: {0}\nEventType: {1}", mSyncType.ToString(), mEventType.ToString());
			return _sb.ToString();
		}
	}
}
