/*
 * Declares the facade through which the client reaches the engine: engine status and control, job
 * enumeration, creation and removal, per-job status and storage figures, logs, rules and settings,
 * plus events for status changes and job additions and deletions. It extends IDisposable, and
 * ClientShell disposes its instance once the main window's message loop ends.
 */
using System;
using System.Collections;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Interop;
using DrariFen.Utility;

namespace Gartelix.Client.Facade
{
	public interface IGartelixClientFacade : IDisposable
	{
        #region Client Facade Events
        event EngineControllerStatusChangedHandler OnStatusChanged;
        event JobsChangedHandler OnJobAdded;
        event JobsChangedHandler OnJobDeleted;
        #endregion

        IEngineController GetEngineController();

        void RemoveEngineController() ;

        StatusCode GetEngineStatus();

		SecurityLevel GetEngineSecurityLevel();

        void Verify();

        void Pause();

        void Resume();

		void HandleDeviceEvent(DeviceEventArgs args);

        void EnableWatcher(Guid providerInstanceId, bool bEnable);

        StatusCode GetJobStatus(Guid jobId);

		SecurityLevel GetJobSecurityLevel(Guid jobId);

		/// <summary>
		/// ProviderType is a flags enum whose Backup value is zero, so Backup cannot be detected
		/// with a bitwise AND; All equals Sync | Share.
		/// </summary>
		JobInfo[] EnumJobs(ProviderType providerType);

		bool ValidateJobName(string name);

        JobInfo AddJob(System.Collections.Hashtable config, ProcessingRules rules);

		JobInfo GetJobInfo(Guid jobId);

        void RemoveJob(Guid jobId);

        long GetAvailableSpace(Guid jobId);
        long GetUsedSpace(Guid jobId);

		int GetItemCount(Guid jobId);

        QueueElement[] EnumActivityLog(Guid jobId);

        QueueElement[] EnumErrorLog(Guid jobId);

      	ProcessingRules GetRulesForJob(Guid jobId);

      	void SetRulesForJob(Guid jobId, ProcessingRules rules);

      	DrariFen.Utility.Settings GetConfigSettingsForJob(Guid jobId);

      	void SetConfigSettingsForJob(Guid jobId, DrariFen.Utility.Settings settings);

      	void VerifyJob(Guid jobId, bool bFullVerify);

	}
}
