/*
 * Holds job set-up values as plain get/set properties with defaults. It starts with a Backup job
 * type, a Backup rule task and SyncTypeOperation.Both. OEM, locale and job name start empty, the
 * ids start as Guid.Empty, and the folders, selected provider and settings start as null.
 */
using System;
using System.Collections;

using DrariFen.EvriMex.Providers;
using DrariFen.Utility;

namespace DrariFen.BMU.Configuration
{
	/// <summary>
	/// Summary description for WizardConfigInfo.
	/// </summary>
	public class WizardConfigInfo
	{
		public WizardConfigInfo()
		{
		}
		
		/// <summary>
		/// Public field behind RuleTaskType, so it can be set directly as well as through the
		/// property.
		/// </summary>
		public DrariFen.EvriMex.Providers.RuleTask mRuleTaskType = DrariFen.EvriMex.Providers.RuleTask.Backup;
		private JobType mConfigType	= JobType.Backup;
		public JobType ConfigType
		{
			get { return mConfigType; }
			set { mConfigType = value; }
		}

		public DrariFen.EvriMex.Providers.RuleTask RuleTaskType
		{
			get { return mRuleTaskType; }
			set { mRuleTaskType = value; }
		}
		
		private string mOEM	= string.Empty;
		public string OEM
		{
			get { return mOEM; }
			set { mOEM = value; }
		}
		
		private string mLocale	= string.Empty;
		public string Locale
		{
			get { return mLocale; }
			set { mLocale = value; }
		}
		
		private string mJobName = string.Empty;
		public string JobName
		{
			get { return mJobName; }
			set { mJobName = value; }
		}
		
		private Guid mInstanceID;
		public Guid InstanceID
		{
			get { return mInstanceID; }
			set { mInstanceID = value; }
		}
		
	    private SyncTypeOperation mSyncOperation = SyncTypeOperation.Both;

		public SyncTypeOperation SyncOperation
		{
			get { return mSyncOperation; }
			set { mSyncOperation = value; }
		}
		
		private string mLeftFolder;
		public string LeftFolder
		{
			get { return mLeftFolder; }
			set { mLeftFolder = value; }
		}

		private string mRightFolder;
		public string RightFolder
		{
			get { return mRightFolder; }
			set { mRightFolder = value; }
		}
		
		/// <summary>
		/// ProvidersHash has no setter: callers fill this one table in place, and it stays the same
		/// instance for the object's life.
		/// </summary>
		private Hashtable mProvidersHash = new Hashtable();
		public Hashtable ProvidersHash
		{
			get { return mProvidersHash;}
		}
		
		private string mSelectedProvider;
		public string SelectedProvider
		{
			get { return mSelectedProvider; }
			set { mSelectedProvider = value; }
		}
		
		private Guid mJobID;
		public Guid JobID
		{
			get { return mJobID; }
			set { mJobID = value; }
		}

		private Settings mSettings;
		public Settings JobSetting
		{
			get {return mSettings;}
			set {mSettings = value;}
		}
	}
}
