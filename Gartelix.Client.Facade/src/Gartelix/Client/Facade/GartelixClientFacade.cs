using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Windows.Forms;
using DrariFen.BMU.Configuration;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.Utility;
using DrariFen.Interop;
using DrariFen.Utility;

namespace Gartelix.Client.Facade {
    /// <summary>
    /// IGartelixClientFacade implementation based on backing remote engine controller
    /// communicating through a ProxyEngineController
    /// </summary>
    public class GartelixClientFacade : IGartelixClientFacade, IDisposable {

        private string mEngineControllerUrl;

        /// <summary>
        /// IEngineController that's exposed through this facade.
        /// If accessed and null, attempts to connect to service and get factory if service is not down.
        /// </summary>
        public IEngineController EngineController {

            //
            // Late binding happens only when we need to talk to the engine controller
            //
            get {
                // The disposed check comes before the lock, so a disposed facade never reattaches.
                if (IsDisposed) {
                    throw new ObjectDisposedException("GartelixClientFacade Disposed");
                }
                // Serializes the lazy attach so concurrent callers cannot attach twice. The
                // Synchronized event accessors lock on this same instance, so subscribing to
                // events also waits for an attach in progress.
                lock (this) {
                    if (mEngineController == null) {
                        //
                        // note that its still possible for mEngineController.get to fail if the engine service
                        // hasn't started yet this session
                        //
                        AttachToRemoteController(mEngineControllerUrl);
                        // An attach that yields no controller throws here rather than handing
                        // callers a null controller.
                        if (mEngineController == null) {
                            throw new ServiceNotRespondingException("Unable to attach to engine controller");
                        }
                    }
                    return mEngineController;
                }
            }
        }

        //
        // Notes related to IEngineController design
        //
        // All IEngineController calls may be blocking and should not be issued
        // from the main UI thread.
        //
        // These calls result in a proxy call, marshal result or exception
        // from app domain to client process and finally marshal all notification
        // events to this process which are then re-issued from GartelixClientFacade
        
        public GartelixClientFacade() {
            //
            // Expected to be called on a background thread after shell has launched and is responsive
            //
            mEngineControllerUrl = System.Configuration.ConfigurationManager.AppSettings["Gartelix Service Url"];

            if (mEngineControllerUrl == null) {
                throw new ConfigurationErrorsException("Missing setting fpr GartelixServiceUrl");
            }

            // Each Windows user is routed to an endpoint carrying their own user name in place of
            // the {user} placeholder.
            mEngineControllerUrl = mEngineControllerUrl.Replace("{user}", Environment.UserName);

            //
            // Too early to create the engine so just get things going. When any of the methods
            // that use the EngineController are called, it will be created for us.
            //
            mJobs = new Hashtable();

            // These handlers are created once and kept in fields, so every reattach subscribes and
            // every detach unsubscribes the same delegates.
            mStatusChangedDelegate = new EngineControllerStatusChangedHandler(mEngineController_OnStatusChanged);
            mJobAddedDelegate = new MessageSinksChangedHandler(mEngineController_OnMessageSinkAdded);
            mJobDeletedDelegate = new MessageSinksChangedHandler(mEngineController_OnMessageSinkDeleted);
        }

        /// <summary>
        /// The given URL is used as it is. No {user} substitution is done here.
        /// </summary>
        public GartelixClientFacade(String serviceUrl) {
            //
            // Expected to be called on a background thread after shell has launched and is responsive
            //
            if (serviceUrl == null || serviceUrl.Length == 0) {
                throw new ArgumentException("argument can not be null or empty", "serviceUrl");
            }
            mEngineControllerUrl = serviceUrl;

            mJobs = new Hashtable();

            mStatusChangedDelegate = new EngineControllerStatusChangedHandler(mEngineController_OnStatusChanged);
            mJobAddedDelegate = new MessageSinksChangedHandler(mEngineController_OnMessageSinkAdded);
            mJobDeletedDelegate = new MessageSinksChangedHandler(mEngineController_OnMessageSinkDeleted);
        }

        public event EngineControllerStatusChangedHandler OnStatusChanged {
            // Synchronized takes the lock on this instance, the same lock used by the
            // EngineController getter.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                m_OnStatusChanged_ += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                m_OnStatusChanged_ -= value;
            }
        }

        public event JobsChangedHandler OnJobAdded {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                m_OnJobAdded_ += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                m_OnJobAdded_ -= value;
            }
        }

        public event JobsChangedHandler OnJobDeleted {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                m_OnJobDeleted_ += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                m_OnJobDeleted_ -= value;
            }
        }

        /// <summary>
        /// Get and cache engine controller
        /// </summary>
        /// <returns></returns>
        public IEngineController GetEngineController() {
            //
            // Access late bound property
            //
            return this.EngineController;
        }

        public void RemoveEngineController() {
            // The connection is dropped, and the next EngineController access attaches again.
            if (mEngineController != null) {
                DetachFromRemoteController();
            }
        }

        /// <summary>
        /// Get the engine status
        /// </summary>
        /// <returns></returns>
        public StatusCode GetEngineStatus() {

            // The getter itself throws ServiceNotRespondingException when no controller can be
            // attached.
            IEngineController tmpEngineController = this.EngineController;
            StatusCode status;

            if (tmpEngineController != null) {
                try {
                    status = tmpEngineController.GetStatus();
                } catch( Exception e ) {
                    // Any failed call drops the proxy, so the next call attaches afresh instead of
                    // reusing a broken connection.
                    DetachFromRemoteController();
                    throw new ServiceNotRespondingException("Failed to get status", e);
                }
            }
            else {
                throw new ServiceNotRespondingException("Failed to connect to Service");
            }

            return status;
        }

        /// <summary>
        /// Get SecurityLevel of the engine.
        /// </summary>
        /// <remarks>
        /// SecurityLevel is a combination of overall engine status (running, stopped, in error) and
        /// worst case security level among all backups. All sinks are reported in error, engine SecurityLevel
        /// is reported as error. All backups high, engine reports as high. Engine reports stopped, security is
        /// reported as stopped. Any backup medium, reports engine medium. Any backup low, engine reports low.
        /// There is no way to report these different types of engine wide status simultaneously.
        /// </remarks>
        /// <returns></returns>
        public SecurityLevel GetEngineSecurityLevel() {
            // Error is also the result when the engine call fails below.
            SecurityLevel securityLevel = SecurityLevel.Error;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }

            IEngineController tmpEngineController = this.EngineController;
            if (tmpEngineController != null) {
                try {
                    StatusCode status = tmpEngineController.GetStatus();

                    // Find worst backup is engine is up
                    if (status == StatusCode.InService) {
                        foreach (IMessageSinkController iMessageSinkController in tmpEngineController.EnumMessageSinkControllers()) {
                            try {
                                StatusCode sinkstatus = iMessageSinkController.GetStatus();

                                // Update the worse of the two shown in their respective fields.
                                if ((sinkstatus & StatusCode.SecurityLevelMask) > (status & StatusCode.SecurityLevelMask)) {
                                    status &= StatusCode.EngineStatusMask;
                                    status |= (sinkstatus & StatusCode.SecurityLevelMask);
                                }
                                if ((sinkstatus & StatusCode.EngineStatusMask) > (status & StatusCode.EngineStatusMask)) {
                                    status &= StatusCode.SecurityLevelMask;
                                    status |= (sinkstatus & StatusCode.EngineStatusMask);
                                }
                            } catch (Exception e) {
                                DBG.ERROR(e.ToString());
                            }
                        }
                    }
                    securityLevel = MapStatusCodeToSecurityLevel(status);
                } catch( Exception e ) {
                    DBG.ERROR(e.ToString());
                    DetachFromRemoteController();
                    securityLevel = SecurityLevel.Error;
                }
            }
            return securityLevel;
        }

        /// <summary>
        /// Verify all jobs
        /// </summary>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.ConnectionReset if connection to remote engine controller is lost
        /// </exception>
        public void Verify() {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            if (tmpEngineController != null) {
                try {
                    tmpEngineController.VerifyAllMessageSinks();
                } catch( Exception e ) {
                    DetachFromRemoteController();
                    throw new ServiceNotRespondingException("Failed to Verify", e);
                }
            }
            else {
                throw new ServiceNotRespondingException("Failed to connect to Service");
            }
        }

        /// <summary>
        /// Pause all jobs
        /// </summary>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.ConnectionReset if connection to remote engine controller is lost
        /// </exception>
        public void Pause() {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            if (tmpEngineController != null) {
                try {
                    tmpEngineController.Pause();
                } catch( Exception e ) {
                    DetachFromRemoteController();
                    throw new ServiceNotRespondingException("Failed to pause", e);
                }
            }
            else {
                throw new ServiceNotRespondingException("Failed to connect to Service");
            }
        }

        /// <summary>
        /// Resume all jobs
        /// </summary>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.ConnectionReset if connection to remote engine controller is lost
        /// </exception>
        public void Resume() {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController ec = this.EngineController;
            if (ec != null) {
                try {
                    ec.Resume();
                } catch( Exception e ) {
                    DetachFromRemoteController();
                    throw new ServiceNotRespondingException("Failed to resume", e);
                }
            }
            else {
                throw new ServiceNotRespondingException("Failed to connect to Service");
            }
        }

        /// <summary>
        /// Device events are best effort. Failures are only logged, with no detach and no rethrow.
        /// The getter can still throw if no controller can be attached.
        /// </summary>
        public void HandleDeviceEvent(DeviceEventArgs args) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            if (tmpEngineController != null) {
                try {
                    tmpEngineController.HandleDeviceEvent(args);
                } catch( Exception e ) {
                    DBG.ERROR("Failed to notify engine of device event: " + e.ToString());
                }
            }
        }

        /// <summary>
        ///  Enables or disables the jobs associated with this provider instance id
        /// </summary>
        /// <param name="providerInstanceId"></param>
        /// <param name="bEnable"></param>
        public void EnableWatcher(Guid providerInstanceId, bool bEnable) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            if (tmpEngineController != null) {
                try {
                    // Failures are logged and swallowed, leaving the connection attached.
                    tmpEngineController.EnableWatcher(providerInstanceId, bEnable);
                } catch( Exception e ) {
                    DBG.ERROR("Failed to notify engine of device event: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Get the status for the specified job
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public StatusCode GetJobStatus(Guid jobId) {
            StatusCode status = StatusCode.Error;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            // An unknown job, with a null controller, yields Error without detaching. Any
            // exception also yields Error, but drops the connection. Failing to attach still
            // throws from the getter above.
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    status = controller.GetStatus();
                }
            } catch( Exception e ) {
                DBG.ERROR(e.ToString());
                DetachFromRemoteController();
            }

            return status;
        }

        /// <summary>
        /// Get the security level for the specified job
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public SecurityLevel GetJobSecurityLevel(Guid jobId) {
            SecurityLevel securityLevel = SecurityLevel.Error;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            StatusCode status = this.GetJobStatus(jobId);

            securityLevel = MapStatusCodeToSecurityLevel(status);

            return securityLevel;
        }

        /// <summary>
        /// Enumerate all jobs of the specified type.
        /// </summary>
        /// <param name="providerType">type of job</param>
        /// <returns></returns>
        public JobInfo[] EnumJobs(ProviderType providerType) {
            ArrayList jobs = new ArrayList();

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            // Enumeration failures propagate as they are, without detaching.
            foreach (IMessageSinkController controller in tmpEngineController.EnumMessageSinkControllers()) {
                JobInfo job = new JobInfo(controller.GetMessageSinkId(), controller.GetName());
                job.Controller = controller;
                jobs.Add(job);
            }

            return (JobInfo[]) jobs.ToArray(typeof(JobInfo));
        }

        /// <summary>
        /// Get the Name and Id for the specified job id
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public JobInfo GetJobInfo(Guid jobId) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
            if (controller == null) {
                throw new ArgumentException("Invalid job id: " + jobId.ToString());
            }
            JobInfo job = new JobInfo(jobId, controller.GetName());
            job.Controller = controller;
            return job;
        }

        /// <summary>
        /// Add a job
        /// </summary>
        /// <param name="config">Hashtable containing the configuration options. Must contain provider_guid.</param>
        /// <param name="rules">ProcessingRules to use for this job. Required, but may be empty.</param>
        /// <returns></returns>
        public JobInfo AddJob(Hashtable config, ProcessingRules rules) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }

            //
            // Expected input is provider_guid, provider_path, provider_instance_name
            //

            Hashtable copy = new Hashtable(config.Count);
            // The provider works on a copy, so CreateInstance cannot alter the caller's table.
            // Every key must be a string, or the foreach throws InvalidCastException.
            foreach (string key in config.Keys) {
                copy[key] = config[key];
            }
            string providerInstanceId = ConfigLogic.CreateInstance(copy);

            // The caller's own hashtable receives the new instance id.
            config["provider_instance_id"] = providerInstanceId;

            ProcessingRules newRules = rules;
            {
                Guid oldId = Guid.Empty;
                // Rules built before the instance existed carry Guid.Empty as their provider id.
                // Here that id is rewritten to the new instance id. newRules and rules are the
                // same object, so the caller's rules are changed in place.
                ProcessingRulesHelper.ReplaceProviderID(newRules, oldId.ToString(), providerInstanceId);
                ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(rules);

                ProcessingRulesHelper.AddRules(ProcessingRulesManager.Instance.Rules, rules);
                // Rules are persisted before the engine is asked to configure the sink. They stay
                // saved if that call fails.
                ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath(@"Data\BackupRules.xml"));
            }

            IEngineController tmpEngineController = this.EngineController;
            try {
                // The Guid constructor throws FormatException if CreateInstance returned text that
                // is not a GUID. That is reported like a service failure and detaches.
                tmpEngineController.ConfigMessageSink(new Guid(providerInstanceId));
                JobInfo job = null;
                return job;
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to Configure job", e);
            }
        }

        public bool ValidateJobName(string name) {

            bool retVal = true;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            if (name == null || name.Length == 0) {
                return false;
            }
            // A name that could not appear in a file path is rejected before the engine is
            // queried.
            if (name.IndexOfAny(Path.InvalidPathChars) != -1) {
                return false;
            }
            // This asks the engine for every job. If the engine cannot be reached, the exception
            // propagates instead of returning false.
            JobInfo[] jobInfo = this.EnumJobs(ProviderType.All);
            foreach (JobInfo j in jobInfo) {
                // String.Compare without options is case-sensitive, so "Daily" and "daily" count
                // as different names and both are accepted.
                if (String.Compare(j.Name, name) == 0) {
                    //
                    // The name is already used
                    //
                    retVal = false;
                    break;
                }
            }
            return retVal;
        }

        public void RemoveJob(Guid jobId) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            try {
                //
                // Delete reference to the provider controlling this job
                //
                // This is done in the Client (Settings) side so that if the Service is not there
                // to do it then it will still get done. But if the Service is there then it will
                // be too (because....the only way the CAS can get a list of Jobs is by using this component
                // so theys must be in agreement!). (And...if this gets called more than once because the
                // Client side and Service side call it, then no problem!).
                //
                // Delete settings path
                //
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                // Local cleanup needs the controller, because the settings path comes from it. It
                // therefore runs before DeleteMessageSink, after which the lookup would no longer
                // find the job.
                if (controller != null) {
                    string settingPath = controller.PathToSettings();
                    if (File.Exists(settingPath)) {
                        File.Delete(settingPath);
                    }

                    DeleteSnapShotDB(jobId.ToString());
                    ProcessingRulesManager.Instance.DeleteRulesByInstanceId(jobId.ToString());
                    SharePlanRegistryInfo.Instance.DeletePlanRegistryInfo(jobId.ToString());
                }
                // Any failure in this block, including a locked settings or snapshot file,
                // detaches and is reported as ServiceNotRespondingException, not as an I/O error.
                // DeleteMessageSink is still called when the controller lookup returned null.
                tmpEngineController.DeleteMessageSink(jobId);
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to delete job", e);
            }
        }

        private void DeleteSnapShotDB(string instanceID) {
            string snapShotPath = SyncUtilities.GetSnapshotDBPath(instanceID);
            // For instance id X, this is "X-snapshot.db3" in the directory returned by
            // GetSnapshotDBPath.
            string snapshotFileName = Path.Combine(snapShotPath, instanceID + "-snapshot.db3");
            if (File.Exists(snapshotFileName)) {
                File.Delete(snapshotFileName);
            }
        }

        public int GetItemCount(Guid jobId) {
            // -1 means the engine does not know this job. Engine failures throw instead.
            int result = -1;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    result = controller.GetBackedUpCount();
                }
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to get status", e);
            }
            return result;
        }

        /// <summary>
        /// Gets the remaining storage space on the Destination, in bytes.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns>The free space, in bytes. Returns -1 if the amount could not be determined.</returns>
        public long GetAvailableSpace(Guid jobId) {
            long result = -1;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    // The engine value is widened to long. -1 is returned only when the job is
                    // unknown.
                    result = (long) controller.GetFreeSpace();
                }
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to get status", e);
            }
            return result;
        }

        /// <summary>
        /// Gets the amount of storage space used on the Destination, in bytes.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns>The amount of storage space used, in bytes. Returns -1 if the amount could not be determined.</returns>
        public long GetUsedSpace(Guid jobId) {
            long result = -1;

            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    result = (long) controller.GetUsedSpace();
                }
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to get status", e);
            }
            return result;
        }

        public QueueElement[] EnumActivityLog(Guid jobId) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            ArrayList ret = new ArrayList();
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    // A log of any other type makes this cast throw. That counts as a service
                    // failure and detaches. A null log is only logged, and the result is then an
                    // empty array.
                    ActiveArrayList2 list = (ActiveArrayList2) controller.GetLog();
                    if (list == null) {
                        DBG.ERROR("Failed to get log from job " + jobId.ToString() );
                    }
                    else {
                        ret.AddRange(list);
                    }
                }
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to get status", e);
            }
            return (QueueElement[]) ret.ToArray(typeof(QueueElement));
        }

        public QueueElement[] EnumErrorLog(Guid jobId) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            ArrayList ret = new ArrayList();
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    // Same handling as the activity log, including the log message text.
                    ActiveArrayList2 list = (ActiveArrayList2) controller.GetErrors();
                    if (list == null) {
                        DBG.ERROR("Failed to get log from job " + jobId.ToString() );
                    }
                    else {
                        ret.AddRange(list);
                    }
                }
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to get status", e);
            }
            return (QueueElement[]) ret.ToArray(typeof(QueueElement));
        }

        /// <summary>
        /// Get processing rules for job.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns>The rules or null. The array may have 0 entries.</returns>
        public ProcessingRules GetRulesForJob(Guid jobId) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            // The cache is cleared so the filter sees rules saved since the last call.
            ProcessingRulesHelper.ClearFilteredRuleCache();
            ProcessingRules rules = ProcessingRulesHelper.FilterByProviderID(ProcessingRulesManager.Instance.Rules, jobId.ToString(), true);
            return rules;
        }

        /// <summary>
        /// Set the processing rules (replaces any existing rules for the specified job)
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="rules">rules to use. May be an empty array.</param>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.Error if job does not exist or if settings XML could not be updated.
        /// </exception>
        public void SetRulesForJob(Guid jobId, ProcessingRules rules) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            // The old rules for this job are replaced and saved to disk before the engine is told.
            // A failing ConfigMessageSink does not restore them.
            ConfigLogic.DeleteRules(ProcessingRulesManager.Instance.Rules, jobId.ToString());
            ProcessingRulesHelper.AddRules(ProcessingRulesManager.Instance.Rules, rules);
            ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath(@"Data\BackupRules.xml"));

            IEngineController tmpEngineController = this.EngineController;
            try {
                tmpEngineController.ConfigMessageSink(jobId);
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to Configure job", e);
            }
        }

        /// <summary>
        /// Verify the specified job
        /// </summary>
        /// <param name="jobId"></param>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.ConnectionReset if connection to remote engine controller is lost
        /// </exception>
        public void VerifyJob(Guid jobId, bool bFullVerify) {
            if (IsDisposed) {
                throw new ObjectDisposedException("GartelixClientFacade Disposed");
            }
            IEngineController tmpEngineController = this.EngineController;
            try {
                tmpEngineController.VerifyMessageSink(jobId, bFullVerify);
            } catch( Exception e ) {
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to Verify", e);
            }
        }

        /// <summary>
        /// Get the modifiable configuration settings of the specified job.
        /// </summary>
        /// <param name="jobId">id of the job</param>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.ConnectionReset if connection to remote engine controller is lost
        /// </exception>
        /// <exception>
        /// <cref>ArgumentException</cref>
        /// if jobid is unknown to engine
        /// </exception>
        public Settings GetConfigSettingsForJob(Guid jobId) {
            // There is no explicit disposed check here. The EngineController getter throws
            // ObjectDisposedException before anything else runs.
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    string settingsPath = controller.PathToSettings();
                    // The caller gets Settings bound to a temporary copy, so edits do not touch
                    // the job's file until SetConfigSettingsForJob copies it back. This method
                    // never deletes the temporary file.
                    string tmpPath = Path.GetTempFileName();
                    File.Copy(settingsPath, tmpPath, true);
                    Settings s = new Settings("",tmpPath);
                    return s;
                }
                // This ArgumentException is raised inside the try, so it is caught below: the
                // connection is dropped and callers receive ServiceNotRespondingException, not
                // ArgumentException, for an unknown job id.
                throw new ArgumentException("Invalid job id: " + jobId.ToString());
            } catch( Exception e ) {
                DBG.ERROR(e.ToString());
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to Verify", e);
            }
        }

        /// <summary>
        /// Sets the configuration setting for the specified job.
        /// </summary>
        /// <param name="jobId">id of the job</param>
        /// <param name="config">config to assign. The immutable settings must already exist.</param>
        /// <exception>
        /// <cref>StatusCodeException</cref>
        /// StatusCode.ConnectionReset if connection to remote engine controller is lost
        /// </exception>
        /// <exception>
        /// <cref>ArgumentException</cref>
        /// if jobid is unknown to engine
        /// </exception>
        public void SetConfigSettingsForJob(Guid jobId, Settings config) {
            IEngineController tmpEngineController = this.EngineController;
            try {
                IMessageSinkController controller = tmpEngineController.GetMessageSinkControllerById(jobId);
                if (controller != null) {
                    string settingsPath = controller.PathToSettings();
                    // Overwrites the job's settings file in place, then asks the engine to reload
                    // the sink from it.
                    File.Copy(config.XMLFileName, settingsPath, true);
                    tmpEngineController.ConfigMessageSink(jobId);
                }
                else {
                    throw new ArgumentException("Invalid job id: " + jobId.ToString());
                }
            } catch( Exception e ) {
                DBG.ERROR(e.ToString());
                DetachFromRemoteController();
                throw new ServiceNotRespondingException("Failed to Verify", e);
            }
        }

        /// <summary>
        /// Converts the given engine or controller status code into
        /// one of three possible overall status levels.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private SecurityLevel MapStatusCodeToSecurityLevel(StatusCode status) {

            SecurityLevel retVal = SecurityLevel.Error;

            // Only the security-level bits are examined. NotInService maps to Medium,
            // SecurityStopped maps to Low, and SecurityError or any unmatched value stays Error.
            switch( status & StatusCode.SecurityLevelMask ) {
                case StatusCode.SecurityLow:
                    retVal = SecurityLevel.Low;
                    break;
                case StatusCode.SecurityHigh:
                    retVal = SecurityLevel.High;
                    break;
                case StatusCode.SecurityMedium:
                    retVal = SecurityLevel.Medium;
                    break;
                case StatusCode.NotInService:
                    retVal = SecurityLevel.Medium;
                    break;
                case StatusCode.SecurityStopped:
                    retVal = SecurityLevel.Low;
                    break;
                case StatusCode.SecurityError:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Attempt to connect with the specified controller
        /// </summary>
        /// <param name="controllerURL"></param>
        private void AttachToRemoteController(string controllerURL) {
            // The factory may return null. Handlers are hooked only on a real controller.
            mEngineController = ProxyEngineControllerFactory.Instance.GetEngineController(controllerURL);
            if (mEngineController != null) {
                mEngineController.OnMessageSinkAdded += mJobAddedDelegate;
                mEngineController.OnMessageSinkDeleted += mJobDeletedDelegate;
                mEngineController.OnStatusChanged += mStatusChangedDelegate;
            }
        }

        /// <summary>
        /// Detach from currently attached engine controller
        /// </summary>
        private void DetachFromRemoteController() {
            if (mEngineController != null) {
                // Handlers are unhooked before the proxy is disposed, so no engine events arrive
                // through a detached controller. Nulling the field makes the next EngineController
                // access attach again.
                mEngineController.OnStatusChanged -= mStatusChangedDelegate;
                mEngineController.OnMessageSinkAdded -= mJobAddedDelegate;
                mEngineController.OnMessageSinkDeleted -= mJobDeletedDelegate;

                IDisposable disposable = (IDisposable) mEngineController;
                if (disposable != null) {
                    disposable.Dispose();
                }
                mEngineController = null;
            }
        }

        //
        // private members
        //
        /// <summary>
        /// Engine controller of running engine process
        /// </summary>
        private IEngineController mEngineController;

        /// <summary>
        /// Hash of jobs indexed by job guid
        /// </summary>
        private Hashtable mJobs;

        private Boolean IsDisposed = false;

        ~GartelixClientFacade() {
            // Passes false, so the finalizer never touches the remote proxy, which may already
            // have been finalized.
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing) {
            // Repeated Dispose calls do nothing. The flag is set in finally, so the object counts
            // as disposed even if detaching throws.
            if (!IsDisposed) {
                try {
                    if (disposing) {
                        DetachFromRemoteController();
                    }
                }
                finally {
                    IsDisposed = true;
                }
            }
        }

        //
        // To avoid coercing GartelixClientFacade into public interface, these delegate
        // coersion wrappers allow us to hook up the main handlers yet still hide the interface
        // to use these events from providing those event handlers.
        //
        EngineControllerStatusChangedHandler mStatusChangedDelegate;
        MessageSinksChangedHandler mJobAddedDelegate;
        MessageSinksChangedHandler mJobDeletedDelegate;

        private EngineControllerStatusChangedHandler m_OnStatusChanged_;

        private JobsChangedHandler m_OnJobAdded_;

        private JobsChangedHandler m_OnJobDeleted_;

        /// <summary>
        /// Runs on whatever thread the engine event arrives on. Nothing here marshals to the UI
        /// thread, so subscribers must do that themselves.
        /// </summary>
        void mEngineController_OnMessageSinkAdded(Object sender, MessageSinksChangedEventArgs args) {
            DBG.INFO("Job added: " + args.MessageSinkId.ToString());
            if (m_OnJobAdded_ != null) {
                //
                // Just send them the job and let them pull status etc.
                //
                IMessageSinkController controller = mEngineController.GetMessageSinkControllerById(args.MessageSinkId);
                if (controller != null) {
                    JobInfo job = new JobInfo(args.MessageSinkId, controller.GetName());
                    job.Controller = controller;
                    m_OnJobAdded_(this, new JobsChangedEventArgs(job));

                }
                else {
                    // A job that cannot be looked up makes this throw back to the code raising the
                    // engine event. Subscribers are not notified.
                    throw new ApplicationException("Failed to look up name for job " + args.MessageSinkId.ToString());
                }
            }
        }

        void mEngineController_OnMessageSinkDeleted(Object sender, MessageSinksChangedEventArgs args) {
            DBG.INFO("Job deleted: " + args.MessageSinkId.ToString());
            if (m_OnJobDeleted_ != null) {
                // Only the id is passed on. The job name is left empty.
                m_OnJobDeleted_(this, new JobsChangedEventArgs(new JobInfo(args.MessageSinkId, String.Empty)));
            }
        }

        void mEngineController_OnStatusChanged(Object sender, EngineControllerStatusChangedEventArgs args) {
            DBG.INFO("Status changed: " + args.Status.ToString());
            if (m_OnStatusChanged_ != null) {
                m_OnStatusChanged_(this, args);
            }
        }
    }
}
