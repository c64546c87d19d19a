/*
 * Runs a sync engine that tries to load one ProviderInstance per *.xml settings file under the
 * instance directory, tells the change manager which paths to watch, and funnels file changes into
 * a persistent SQLite source queue. Change notifications arrive through mChangeManager_Notify,
 * which filters them, runs some parsed .message commands at once and enqueues the rest. A single
 * worker thread in DoWork sleeps, applies plan changes recorded by ProviderInstanceChanged,
 * triggers maintenance and retries, then dequeues and filters one message per pass before handing
 * it to the ProcessMatches hook. Start, Stop, Pause and Resume move ControllerStatus between its
 * three states, and UpdateStatus mirrors that into an event and a registry value. Init (through
 * the path constructor) must run and ChangeManager must be set before Start, since Start and the
 * worker use both the queue and the change manager.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.DataAccess;
using DrariFen.EvriMex.GoogleDocs;
using DrariFen.EvriMex.Providers;

using DrariFen.Interop;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Full trust is demanded of callers that link to the class and of any subclass. The virtual
    /// members (Start, Stop, DoVerify, ProcessMatches, CancelProviderVerify and others) are the
    /// points a subclass overrides. Most public members throw ObjectDisposedException once Dispose
    /// has run.
    /// </summary>
    [CLSCompliant(false)]
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public class EngineController : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Controller state machine: Start acts only from STOPPED, Pause() only from RUNNING, and
        /// Resume() only from SUSPENDED. SUSPENDED takes the implicit value 2.
        /// </summary>
        protected enum ControllerStatus
        {
            RUNNING = 0,
            STOPPED = 1,
            SUSPENDED,
        };

        /// <summary>
        /// Raised by LoadProviderInstance after each instance has been added to the table. A
        /// handler that throws is removed from the event (see DoNotifyProviderInstanceAdded).
        /// </summary>
        public event MessageSinksChangedHandler OnProviderInstanceAdded;
        /// <summary>
        /// Raised by UnloadProviderInstance before the instance is stopped, disposed and removed,
        /// so handlers can still look the instance up while they run.
        /// </summary>
        public event MessageSinksChangedHandler OnProviderInstanceDeleted;
        /// <summary>
        /// Raised from UpdateStatus only when the composed StatusCode differs from the previous
        /// one, carrying the new value.
        /// </summary>
        public event EngineControllerStatusChangedHandler OnStatusChanged;
        /// <summary>
        /// Raised from ParseMessage for the OpenLocalFile and OpenRemoteFile commands, before the
        /// command file is deleted.
        /// </summary>
        public event NotifyGDriveActivityHandler OnNotifyGDriveActivity;

        /// <summary>
        /// Source queue shared with subclasses; it is null until Init has run, which only the path
        /// constructor does.
        /// </summary>
        protected internal IMessageQueue SourceQ
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException("Object Disposed");
                return this.mSourceQ;
            }
        }
        /// <summary>
        /// Table of loaded instances keyed by Guid instance id, with ProviderInstance values.
        /// LoadProviders replaces it on every Start, and DoMaintenance and DoRetry lock its
        /// SyncRoot while they iterate it.
        /// </summary>
        protected internal Hashtable ProviderInstances
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException("Object Disposed");
                return this.mProviderInstances;
            }
        }
        /// <summary>
        /// Setter only: it keeps the manager and subscribes mChangeManager_Notify, so every watched
        /// change flows into this class. Start, Stop, UpdateChangedProvider, HandleDeviceEvent and
        /// EnableWatcher all dereference mChangeManager, so it must be set before any of them runs.
        /// </summary>
        public ChangeManager ChangeManager
        {
            set
            {
                this.mChangeManager = value;
                this.mChangeManager.Notify += new ChangeManagerEventHandler(this.mChangeManager_Notify);
            }
        }
        private string mBasePath = null;
        /// <summary>
        /// Last composed status, the base state plus extended bits. UpdateStatus compares against
        /// it to decide whether anything changed and needs announcing.
        /// </summary>
        private StatusCode mStatus = StatusCode.Stopped;
        private string mPathToSettings = null;
        /// <summary>
        /// Built in Init from the install directory and the Paths/providers setting.
        /// </summary>
        private string mPathToProviders = null;
        private Settings mSettings = null;
        private Hashtable mProviderInstances = null;
        private IMessageQueue mSourceQ = null;
        private Thread mWorkerThread = null;
        /// <summary>
        /// Plan ids waiting to be reconfigured, each mapped to whether a verify is wanted.
        /// ProviderInstanceChanged writes it from any thread and the worker drains it; both sides
        /// hold its SyncRoot.
        /// </summary>
        private Hashtable mChangedProviders = new Hashtable();
        /// <summary>
        /// Milliseconds the worker sleeps at the start of each pass and also waits on an empty
        /// queue. Init reads it from BackupController/SleepInterval with 5000 as the default.
        /// </summary>
        private int mSleepInterval = 5000;
        protected ChangeManager mChangeManager;

        /// <summary>
        /// MinValue makes NeedsRetry true on the first worker pass; afterwards retries are flagged
        /// at most once per mRetryInterval, which is 2 minutes.
        /// </summary>
        protected DateTime mLastRetry = DateTime.MinValue;
        protected TimeSpan mRetryInterval = new TimeSpan(0, 2, 0);

        /// <summary>
        /// Starts at construction time, so with the 4-hour default the first maintenance comes no
        /// sooner than 4 hours after the controller is created.
        /// </summary>
        protected DateTime mLastMaintenance = DateTime.Now;
        /// <summary>
        /// Replaced by NeedsMaintenance whenever the Behavior/MaintenanceInterval setting parses
        /// into three non-negative parts.
        /// </summary>
        protected TimeSpan mMaintenanceInterval = new TimeSpan(4, 0, 0);

        protected ControllerStatus mControllerStatus = ControllerStatus.STOPPED;

        /// <summary>
        /// Set once by Dispose(bool); nearly every public member checks it first.
        /// </summary>
        private bool IsDisposed = false;

        /// <summary>
        /// Set by Init when the source queue database had to be recreated. Start then flags
        /// unscheduled instances for verification and clears it.
        /// </summary>
        private bool mNeedToVerify = false;

        /// <summary>
        /// Lower-cased paths whose change notifications are dropped, both in mChangeManager_Notify
        /// and again in DoWork. UpdateIgnoreList keeps it, fed by the HUDs' path-ignored events.
        /// </summary>
        private List<string> mIgnoreChangeActivityList = new List<string>();

        /// <summary>
        /// Maps a lower-cased path to "doc", "xls" or "ppt", telling mChangeManager_Notify which
        /// document type to force on the message it queues for that path.
        /// </summary>
        private Dictionary<string, string> mImportedFilesList = new Dictionary<string, string>();

        /// <summary>
        /// Leaves the controller uninitialised: no settings and no source queue. Only the path
        /// overload runs Init.
        /// </summary>
        public EngineController()
        { }

        /// <summary>
        /// Runs Init at once, so a source queue that fails to open for any reason other than a
        /// malformed database image makes construction throw.
        /// </summary>
        public EngineController(string pathToConfig)
        {
            this.Init(pathToConfig);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) only marks the object disposed and does not touch the
        /// managed instances.
        /// </summary>
        ~EngineController()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// A no-op unless the controller is STOPPED, so calling Start while SUSPENDED does not
        /// resume anything; Resume does that.
        /// </summary>
        public virtual void Start()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            DBG.VERBOSE("EngineController::Start()");

            if (mControllerStatus != ControllerStatus.STOPPED)
            {
                return;
            }

            // Rebuilds the instance table from disk on every call, so a restart picks up plans
            // added or removed while the controller was stopped.
            LoadProviders();

            if (mProviderInstances == null || mProviderInstances.Count == 0)
            {
                DBG.INFO("EngineController::Start() - No providers loaded.");
            }
            else
            {
                // start any providers whose schedules will not start them
                foreach (ProviderInstance instance in mProviderInstances.Values)
                {
                    try
                    {
                        if (instance.Initialized)
                        {
                            // Instances whose HUD reports paused are left stopped; Pause records
                            // that state on the HUD before stopping it.
                            if (!instance.HUD.IsPaused())
                            {
                                instance.HUD.Start();
                            }
                            // mNeedToVerify comes from Init recreating the source queue. A
                            // scheduled instance is not flagged here.
                            if (!instance.HUD.IsScheduled() && mNeedToVerify)
                            {
                                instance.NeedsVerification = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::Start() - " + ex.ToString());
                    }
                }
                // Cleared only when at least one instance was loaded, so a flag set while there
                // are no plans waits for a later Start.
                mNeedToVerify = false;
            }

            // start the worker thread
            try
            {
                // The lock pairs with Stop, which nulls the field under the same lock after
                // joining the thread. A new thread is created only when none is held.
                lock (this)
                {
                    if (this.mWorkerThread == null)
                    {
                        this.mWorkerThread = new Thread(new ThreadStart(this.DoWork));

                        if (mWorkerThread.Name == null)
                        {
                            try
                            {
                                // Setting Name on a thread that already has one throws, hence the
                                // null check and the swallowed error.
                                mWorkerThread.Name = "Engine Controller Worker";
                            }
                            catch
                            {
                            }
                        }

                        mWorkerThread.Priority = ThreadPriority.Normal;
                    }
                }
                // Started outside the lock. A failure here is only logged, and Start still goes on
                // to seed paths and report RUNNING.
                this.mWorkerThread.Start();
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::Start() - " + ex.ToString());
            }

            DBG.VERBOSE("EngineController::Start() - Initializing change manager paths");
            {
                // seed change manager with paths for each rule
                PathSpec[] paths = ProcessingRulesHelper.PathsForRules(ProcessingRulesManager.Instance.Rules, true);

                // remove any paths prohibited by system rules
                paths = ProcessingRulesHelper.RemovePathsExcludedByAllRules(paths, ProcessingRulesManager.Instance.Rules);

                // Handing the paths over is what starts file watching; Stop undoes it by setting
                // the list to null.
                mChangeManager.PathsToWatch = paths;

                // RUNNING is set after watching begins, so UpdateStatus reports Idle plus any
                // extended bits and notifies listeners.
                mControllerStatus = ControllerStatus.RUNNING;
                UpdateStatus();

                // Looks for plans whose destination is offline and that now match a removable or
                // network drive, and records them through ProviderInstanceChanged for the worker.
                CheckForOffLineJob();

                // Runs the Outlook data file backup on a separate thread, so Start returns without
                // waiting for a file copy.
                NeedsBackupOutlook();
            }
        }

        /// <summary>
        /// Maps only the controller state to a base StatusCode; it never includes the extended bits
        /// that UpdateStatus keeps in mStatus, and RUNNING reports Idle.
        /// </summary>
        public StatusCode GetStatus()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            StatusCode newStatus = StatusCode.Idle;

            try
            {
                if (mControllerStatus == ControllerStatus.SUSPENDED)
                {
                    newStatus = StatusCode.Suspended;
                }
                else if (mControllerStatus == ControllerStatus.STOPPED)
                {
                    newStatus = StatusCode.Stopped;
                }
                else
                {
                    newStatus = StatusCode.Idle;
                }

                return (newStatus);
            }
            catch (ObjectDisposedException e)
            {
                DBG.ERROR("GetStatus: " + e.Message);
                return (newStatus);
            }
        }

        /// <summary>
        /// Unlike Start, the disposal check comes after the log line. Returns early when the
        /// controller is already STOPPED.
        /// </summary>
        public virtual void Stop()
        {
            DBG.VERBOSE("EngineController::Stop()");

            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mControllerStatus == ControllerStatus.STOPPED)
            {
                return;
            }

            try
            {
                // stop the thread
                if (mWorkerThread != null)
                {
                    // Abort raises ThreadAbortException inside the worker, whose DoWork loop
                    // catches it and breaks. Join waits for that exit before the field is cleared.
                    mWorkerThread.Abort();
                    mWorkerThread.Join();
                    lock (this)
                    {
                        mWorkerThread = null;
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::Stop() - " + ex.ToString());
            }

            // stop and close all the message sinks
            if (mProviderInstances != null)
            {
                // Each instance is stopped and deinitialised in its own try, so one failure does
                // not leave the rest running.
                foreach (ProviderInstance instance in mProviderInstances.Values)
                {
                    try
                    {
                        // 2009606: stop HUD without waiting; HUD.FinishUp()
                        // will later call Data.CloseDatabase(), which waits
                        instance.HUD.Stop(-1);

                        // 2023100: clean up plan state (manually to preserve thread safety)
                        instance.Provider.DeInit();
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::Stop() - " + ex.ToString());
                    }
                }
            }

            // Clearing the watch list stops new notifications from reaching mChangeManager_Notify.
            mChangeManager.PathsToWatch = null;

            // STOPPED lets a later Start run again from scratch, including reloading all plans.
            mControllerStatus = ControllerStatus.STOPPED;
            UpdateStatus();
        }

        /// <summary>
        /// Pauses one instance: it is marked paused before being stopped with a wait of up to
        /// waitTime. The controller state does not change, so GetStatus still reports Idle. An
        /// unknown id is ignored; the table must exist, so Start must have run.
        /// </summary>
        public virtual void Pause(System.Guid messageSinkID, int waitTime)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mProviderInstances.ContainsKey(messageSinkID))
            {
                // SetPaused comes before Stop so the HUD is already marked paused while it stops.
                ProviderInstance p = (ProviderInstance)mProviderInstances[messageSinkID];
                p.HUD.SetPaused(true);
                p.HUD.Stop(waitTime);
                UpdateStatus();
            }
        }

        /// <summary>
        /// Stops every instance without waiting and records each as paused. Acts only from RUNNING,
        /// and each instance has its own try so one failure does not block the others.
        /// </summary>
        public virtual void Pause()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mControllerStatus == ControllerStatus.RUNNING)
            {
                if (mProviderInstances != null)
                {
                    foreach (ProviderInstance instance in mProviderInstances.Values)
                    {
                        try
                        {
                            instance.HUD.SetPaused(true);
                            instance.HUD.Stop(-1);
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR("EngineController::Pause() - " + ex.ToString());
                        }
                    }
                }

                mControllerStatus = ControllerStatus.SUSPENDED;
                UpdateStatus();
            }
        }

        /// <summary>
        /// Starts one instance and moves the whole controller to RUNNING, even from SUSPENDED with
        /// other instances still stopped. An unknown id is ignored.
        /// </summary>
        public virtual void Resume(System.Guid messageSinkID)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mProviderInstances.ContainsKey(messageSinkID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[messageSinkID];
                p.HUD.Start();
                mControllerStatus = ControllerStatus.RUNNING;
                UpdateStatus();
            }
        }

        /// <summary>
        /// Starts every instance again, paused or not, but only from SUSPENDED; it is Start, not
        /// Resume, that skips paused instances.
        /// </summary>
        public virtual void Resume()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mControllerStatus == ControllerStatus.SUSPENDED)
            {
                foreach (ProviderInstance instance in mProviderInstances.Values)
                {
                    try
                    {
                        instance.HUD.Start();
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::Resume() - " + ex.ToString());
                    }
                }

                mControllerStatus = ControllerStatus.RUNNING;
                UpdateStatus();
            }
        }

        /// <summary>
        /// Same as the SourceQ property, for callers outside the class hierarchy; null before Init.
        /// </summary>
        public IMessageQueue GetSourceQueue()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            return this.mSourceQ;
        }

        /// <summary>
        /// Only sets flags on the instance; no verify runs in this call. An unknown id is ignored,
        /// and FullVerify is overwritten on each call, so the last request decides full or quick.
        /// </summary>
        public virtual void VerifyMessageSink(System.Guid messageSinkID, bool bFullVerify)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mProviderInstances.ContainsKey(messageSinkID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[messageSinkID];
                p.NeedsVerification = true;
                p.FullVerify = bFullVerify;
            }
        }

        /// <summary>
        /// Passes the request straight to the instance; unknown ids are ignored.
        /// </summary>
        public virtual void DiskReconcileRequest(Guid providerInstanceID)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mProviderInstances.ContainsKey(providerInstanceID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[providerInstanceID];
                p.DoDiskReconcile();
            }
        }

        /// <summary>
        /// Forwards to the instance's sink; an id not in the table is ignored.
        /// </summary>
        public virtual void RssPollingRequest(System.Guid shareGuiID)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mProviderInstances.ContainsKey(shareGuiID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[shareGuiID];
                p.Sink.RssPollingRequest();
            }
        }

        /// <summary>
        /// Forwards the enabled flag to the instance's sink; an id not in the table is ignored.
        /// </summary>
        public virtual void RssPollingEnabled(System.Guid shareGuiID, bool enabled)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (mProviderInstances.ContainsKey(shareGuiID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[shareGuiID];
                p.Sink.RssPollingEnabled(enabled);
            }
        }

        /// <summary>
        /// Imports each path through the instance one at a time, in list order; an unknown id
        /// imports nothing.
        /// </summary>
        public virtual void PerformFilesImport(System.Guid shareGuiID, List<string> files)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (this.mProviderInstances.ContainsKey(shareGuiID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[shareGuiID];
                foreach (var file in files)
                {
                    p.PerformFileImport(file);
                }
            }
        }

        /// <summary>
        /// Single-file form of the import above; an unknown id does nothing.
        /// </summary>
        public virtual void PerformFileImport(System.Guid shareGuiID, string filePath) 
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (this.mProviderInstances.ContainsKey(shareGuiID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[shareGuiID];
                p.PerformFileImport(filePath);
            }
        }
        /// <summary>
        /// Hands the whole dictionary to the instance in one call rather than file by file.
        /// </summary>
        public virtual void PerformFilesImport(System.Guid shareGuiID, Dictionary<string, string> files)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (this.mProviderInstances.ContainsKey(shareGuiID))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[shareGuiID];
                p.PerformFilesImport(files);
            }
        }

        /// <summary>
        /// Flags every loaded instance for a quick, not full, verify, then removes RecommendVerify
        /// from the user's key under the base path and primary email. DeleteValue with false does
        /// not throw when the value is absent.
        /// </summary>
        public void VerifyAllMessageSinks()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            foreach (Guid instanceId in mProviderInstances.Keys)
            {
                VerifyMessageSink(instanceId, false);
            }

            // delete the registry flag
            using (RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], ConfigManager.Instance.PrimaryEmail), true))
            {
                if (hkcu != null)
                {
                    hkcu.DeleteValue("RecommendVerify", false);
                    hkcu.Close();
                }
            }
        }

        /// <summary>
        /// Disposal check plus the DoVerifyDirectory hook, which does nothing in this class.
        /// </summary>
        public void VerifyDirectory(string path, bool subFolders)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            DoVerifyDirectory(path, subFolders);
        }

        /// <summary>
        /// Does nothing beyond the disposal check.
        /// </summary>
        public void PostponeVerify()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
        }

        /// <summary>
        /// Only records the request; the worker applies it on its next pass through DoVerify and
        /// ProcessChangedProviders. A second call for the same id before then replaces the flag, so
        /// the last bVerifyRequired wins.
        /// </summary>
        public void ProviderInstanceChanged(Guid providerInstanceId, bool bVerifyRequired)
        {
            DBG.VERBOSE("EngineController::ProviderInstanceChanged() - " + providerInstanceId.ToString());

            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            lock (mChangedProviders.SyncRoot)
            {
                mChangedProviders[providerInstanceId] = bVerifyRequired;
            }
        }

        /// <summary>
        /// Returns a snapshot list of HUDs; later loads or unloads do not change it.
        /// </summary>
        public IEnumerable EnumProviderInstanceHUDs()
        {
            DBG.VERBOSE("In EngineController::EnumProviderInstanceHUDs()");

            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            ArrayList l = new ArrayList(mProviderInstances.Count);

            foreach (ProviderInstance instance in this.mProviderInstances.Values)
            {
                l.Add(instance.HUD);
            }

            return (l);
        }

        /// <summary>
        /// The Hashtable indexer returns null for an unknown key, so a missing id yields null
        /// rather than throwing.
        /// </summary>
        public IProviderInstanceHUD GetProviderInstanceHUD(System.Guid instanceId)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            ProviderInstance pi = (ProviderInstance)mProviderInstances[instanceId];
            if (pi != null)
            {
                return (pi.HUD);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Fire-and-forget: the thread is neither stored nor joined, so Stop does not wait for a
        /// running backup.
        /// </summary>
        private void NeedsBackupOutlook()
        {
            Thread th = new Thread(new ThreadStart(this.DoBackupOutlookThread));
            th.Name = "DoBackupOutlookThread";
            th.Start();
        }

        private void DoBackupOutlookThread()
        {
            DoBackupOutlook();
        }

        /// <summary>
        /// Acts only when the rules enable Outlook. The data file location comes from
        /// OutlookLocation under the base key's Outlook subkey; without that subkey nothing
        /// happens.
        /// </summary>
        private void DoBackupOutlook()
        {
            if (ProcessingRulesHelper.IsOutlookEnabled(ProcessingRulesManager.Instance.Rules))
            {
                // get outlook.pst path

                string outlookPath = null;
                string outlookKey = ConfigurationManager.AppSettings["Gartelix.RegistryBase"] + "\\Outlook";

                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(outlookKey))
                {
                    if (k != null)
                    {
                        // An absent value gives an empty string, which then fails File.Exists
                        // below.
                        outlookPath = (string)k.GetValue("OutlookLocation", string.Empty);
                        k.Close();
                    }
                    else
                    {
                        DBG.INFO(string.Format("Registry doesn't exist: {0}", outlookKey));
                        return;
                    }
                }

                DBG.INFO(string.Format("Get Outlook path from registery: {0}", outlookPath));
                if (outlookPath != null && File.Exists(outlookPath))
                {
                    // create local copy of outlook.pst

                    // first, see if the outlook.pst file is being used
                    if (!OLUtility.IsFileInUse(outlookPath))
                    {
                        try
                        {
                            DBG.INFO(string.Format("Making a backup copy of {0}", outlookPath));
                            // The file is copied only while no process holds it, and the
                            // original-to-copy mapping is written to the registry only when a copy
                            // path comes back.
                            string backupOutlookPath = OLUtility.MakeACopy(outlookPath);
                            if (backupOutlookPath != null)
                            {
                                FileInfo f = new FileInfo(backupOutlookPath);

                                DBG.INFO(string.Format("Update Outlook backup information in the registry {0}", outlookPath));
                                OLUtility.SetLocalCopyMapped(ConfigurationManager.AppSettings["Gartelix.RegistryBase"], outlookPath, backupOutlookPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR(ex.ToString());
                        }
                    }
                    else
                    {
                        // An in-use file is skipped; nothing here tries again until the next
                        // Start.
                        DBG.INFO("Outlook.pst file is in use.");
                        return;
                    }
                }
                else
                {
                    DBG.INFO(string.Format("Outlook file doesn't exist", outlookPath));
                }
            }
        }

        /// <summary>
        /// Runs once per Start: collects offline plans, then for each removable or network drive
        /// asks which of them match it, and records each match once.
        /// </summary>
        private void CheckForOffLineJob()
        {
            Hashtable offLineJobs = GetOffLineProvider();
            ArrayList matchingJobs = new ArrayList();
            bool bCheckDest = false;

            try
            {
                if (offLineJobs.Count > 0)
                {
                    // get device information
                    foreach (MDriveInfo drive in MDriveInfo.GetAllDrives())
                    {
                        // Only removable and network drives are tried; fixed disks never match.
                        if (drive.DriveType == MDriveInfo.DeviceType.Removable || drive.DriveType == MDriveInfo.DeviceType.Network)
                        {
                            // file system match up
                            ArrayList matchJobs = new ArrayList();

                            // For the "Sync" product a plan matches by having a watched path on
                            // the drive; if no offline plan matches, any plan with a path there is
                            // taken, and the worker is asked to verify.
                            if (ConfigManager.Instance.ProductType == "Sync")
                            {
                                matchJobs = FindOffLineMatchForAS(offLineJobs, drive.Name[0]);
                                if (matchJobs.Count == 0)
                                {
                                    matchJobs = FindMatchPathForAS(drive.Name[0]);
                                }

                                bCheckDest = true;
                            }
                            else
                            {
                                // Other products match by finding the plan's file on the drive,
                                // and the plan's dest is rewritten to that drive.
                                matchJobs = FindOffLineMatchForAB(offLineJobs, drive.Name[0]);
                            }

                            foreach (Guid guid in matchJobs)
                            {
                                // A job found on two drives is recorded once.
                                if (!matchingJobs.Contains(guid))
                                {
                                    matchingJobs.Add(guid);
                                }
                            }
                        }
                    }

                    // then try to wake up the off line jobs
                    {
                        foreach (Guid guid in matchingJobs)
                        {
                            // The worker later reconfigures each plan through
                            // UpdateChangedProvider, with bCheckDest as its verify flag.
                            ProviderInstanceChanged(guid, bCheckDest);                           
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::CheckForOffLineJob() - " + ex.ToString());
            }
        }

        /// <summary>
        /// Values of the offline table are Guid ids (the keys are their strings). A path matches
        /// when its first two characters are the drive letter and a colon; the letter comparison is
        /// case-sensitive, so 'e' does not match "E:\Data". A plan with two paths on the drive is
        /// added twice.
        /// </summary>
        private ArrayList FindOffLineMatchForAS(Hashtable list, char driveLetter)
        {
            ArrayList notifyList = new ArrayList();
            try
            {
                if (list.Count > 0)
                {
                    foreach (Guid id in list.Values)
                    {
                        ProviderInstance JobInfo = (ProviderInstance)this.mProviderInstances[id];
                        if (NeedToCheckThisProvider(JobInfo))
                        {
                            // Backup Set
                            
                            // get pathspec for rules
                            PathSpec[] paths = ProcessingRulesHelper.GetPathsForInstance(ProcessingRulesManager.Instance.Rules, id);

                            foreach (PathSpec path in paths)
                            {
                                // A path shorter than two characters throws here, ending the scan
                                // with the ids found so far.
                                if (path.Path[0] == driveLetter && path.Path[1] == ':')
                                {
                                    notifyList.Add(id);
                                }
                            }
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::FindMOffLineatchForAS() - " + ex.ToString());
            }

            return notifyList;
        }
        
        /// <summary>
        /// For each offline plan with both dest and usermachine settings, checks whether its plan
        /// file exists on the given drive. On a hit, both the live provider config and the saved
        /// settings get dest re-rooted on that drive letter.
        /// </summary>
        private ArrayList FindOffLineMatchForAB(Hashtable list, char driveLetter)
        {
            ArrayList notifyList = new ArrayList();

            try
            {
                if (list.Count > 0)
                {
                    foreach (Guid id in list.Values)
                    {
                        ProviderInstance JobInfo = (ProviderInstance)this.mProviderInstances[id];
                        if (NeedToCheckThisProvider(JobInfo))                            
                        {
                            // Vault
                            string dest = InstanceManager.Instance.GetSettingStr(id.ToString(), "ProviderSettings", "dest", string.Empty);
                            string plan = InstanceManager.Instance.GetSettingStr(id.ToString(), "ProviderSettings", "usermachine", string.Empty);

                            if (dest != null && dest != string.Empty && plan != null && plan != string.Empty)
                            {

                                // Substring(1) drops only the first character of dest, so dest
                                // must start with a drive letter. dest "E:\Backups", drive 'F' and
                                // plan "pc1" give "F:\Backups\Gartelix\pc1\<ID>.jim", with the id
                                // in upper case.
                                string realDest = string.Format(@"{0}{1}", driveLetter, dest.Substring(1));
                                realDest = Path.Combine(realDest, "Gartelix");
                                realDest = Path.Combine(realDest, plan);

                                // append plan_id.jim
                                realDest = Path.Combine(realDest, id.ToString().ToUpper() + ".jim");

                                if (File.Exists(realDest))
                                {
                                    DBG.INFO(string.Format("EngineController::FindOffLineMatchForAB() - Find a match for {0} plan, path: {1}", plan, realDest));
                                    
                                    // update providerconfig
                                    Hashtable config = JobInfo.Provider.GetConfig();
                                    // Same re-rooting as above without the appended folders:
                                    // "E:\Backups" on drive 'F' becomes "F:\Backups".
                                    string newDest = string.Format(@"{0}{1}", driveLetter, dest.Substring(1));
                                    if (config.ContainsKey("dest"))
                                    {
                                        DBG.INFO(string.Format("EngineController::FindOffLineMatchForAB() - Update new dest {0}", newDest));
                                        config["dest"] = newDest;
                                    }

                                    // update registry
                                    DBG.INFO(string.Format("EngineController::FindOffLineMatchForAB() - Save new dest {0}", newDest));
                                    // Saves through InstanceManager, alongside the in-memory
                                    // config change above.
                                    InstanceManager.Instance.SaveSettingStr(id.ToString(), "ProviderSettings", "dest", newDest);

                                    notifyList.Add(id);
                                }
                                else
                                {
                                    DBG.INFO(string.Format("EngineController::FindOffLineMatchForAB() - No match for {0}", realDest));
                                }
                            }                           
                        }
                    }
                }
                else
                {
                    DBG.INFO(string.Format("EngineController::FindOffLineMatchForAB() - Offline count: {0}", list.Count.ToString()));
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::FindOffLineMatchForAB() - " + ex.ToString());
            }

            return notifyList;
        }

        /// <summary>
        /// Unlike FindOffLineMatchForAS, checks every loaded plan, offline or not; it is the
        /// fallback used when no offline plan matched.
        /// </summary>
        private ArrayList FindMatchPathForAS(char driveLetter) 
        {
            ArrayList notifyList = new ArrayList();

            try
            {
                foreach (Guid guid in mProviderInstances.Keys)
                {
                    PathSpec[] paths = ProcessingRulesHelper.GetPathsForInstance(ProcessingRulesManager.Instance.Rules, guid);
                    
                    foreach (PathSpec path in paths) {
                        if (path.Path[0] == driveLetter && path.Path[1] == ':') {
                            DBG.VERBOSE("EngineController::FindMatchPathForAS() - Find match device arrival for Job " + guid.ToString());
                            notifyList.Add(guid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::FindMatchPathForAS() - " + ex.ToString());
            }

            return notifyList;
        }

        /// <summary>
        /// Looks up the provider's type id and defers to the string overload.
        /// </summary>
        private bool NeedToCheckThisProvider(ProviderInstance instance)
        {
            return NeedToCheckThisProvider(instance.Provider.GetInfo().TypeId);
        }

        private bool NeedToCheckThisProvider(string typeId)
        {
            bool needToCheck = false;

            try
            {
                needToCheck = false; 
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::NeedToCheckThisProvider() - " + ex.ToString());
            }

            return needToCheck;
        }

        /// <summary>
        /// Returns plans that pass NeedToCheckThisProvider and whose provider fails Connect, keyed
        /// by id string with the Guid as value; the callers enumerate the values.
        /// </summary>
        private Hashtable GetOffLineProvider()
        {
            Hashtable offLineProviders = new Hashtable();

            try
            {
                foreach (Guid guid in mProviderInstances.Keys)
                {
                    ProviderInstance JobInfo = (ProviderInstance)this.mProviderInstances[guid];
                    // Connect is only tried for plans that pass the check, because &&
                    // short-circuits.
                    if (NeedToCheckThisProvider(JobInfo) && !JobInfo.Provider.Connect())
                    {
                        DBG.INFO(string.Format("EngineController::GetOffLineProvider() - Offline Provider: {0}", JobInfo.Provider.GetInfo()));
                        offLineProviders.Add(guid.ToString(), guid);
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::GetOffLineProvider() - " + ex.ToString());
            }

            return offLineProviders;
        }

        /// <summary>
        /// Device arrival repeats the per-drive matching of CheckForOffLineJob for one letter.
        /// Removal turns off watching of every plan path on the removed drive rather than unloading
        /// any plan.
        /// </summary>
        public void HandleDeviceEvent(DeviceEventArgs args)
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("EngineController Disposed");
            }
            
            try
            {
                bool bCheckDest = false;

                if (args.Event == DrariFen.Interop.DeviceEvent.DeviceArrival)
                {
                    ArrayList matchingJobs = new ArrayList();
                    Hashtable offLineJobs = GetOffLineProvider();

                    if (ConfigManager.Instance.ProductType == "Sync")
                    {
                        matchingJobs = FindOffLineMatchForAS(offLineJobs, args.DriveLetter);
                        if (matchingJobs.Count == 0)
                        {
                            matchingJobs = FindMatchPathForAS(args.DriveLetter);
                        }

                        bCheckDest = true;
                    }
                    else
                    {
                        matchingJobs = FindOffLineMatchForAB(offLineJobs, args.DriveLetter);
                    }

                    // then try to wake up the off line jobs
                    foreach (Guid guid in matchingJobs)
                    {
                        // Unlike CheckForOffLineJob there is no dedup here, but recording the same
                        // id twice in mChangedProviders only overwrites the entry.
                        ProviderInstanceChanged(guid, bCheckDest);
                    }
                }
                else if (args.Event == DrariFen.Interop.DeviceEvent.DeviceRemoval)
                {
                    ArrayList matchingJobs = new ArrayList();

                    // On removal the list holds PathSpec objects, not ids, because the change
                    // manager's EnableWatcher takes paths.
                    foreach (Guid guid in mProviderInstances.Keys)
                    {
                        PathSpec[] paths = ProcessingRulesHelper.GetPathsForInstance(ProcessingRulesManager.Instance.Rules, guid);
                        foreach (PathSpec path in paths)
                        {
                            if (path.Path[0] == args.DriveLetter && path.Path[1] == ':')
                            {
                                DBG.VERBOSE("EngineController::HandleDeviceEvent() - Detected DeviceRemoval for Job " + guid.ToString());
                                matchingJobs.Add(path);                                            
                            }
                        }
                    }

                    // disable the drive watcher
                    mChangeManager.EnableWatcher((PathSpec[])matchingJobs.ToArray(typeof(PathSpec)), false);
                }

            }
            catch (Exception)
            {
                // Only the event name is logged; the exception detail is not.
                DBG.ERROR(String.Format("EngineController::HandleDeviceEvent() - Detected {0} for Job", args.Event.ToString()));
            }
        }

        /// <summary>
        /// Reloads rules first so the paths reflect the latest plan configuration, cancels any
        /// pending verify for the plan, then switches watching of that plan's paths on or off.
        /// Unknown ids are ignored and exceptions only logged.
        /// </summary>
        public void EnableWatcher(Guid providerInstanceId, bool bEnable)
        {
            try
            {
                // informs engine controller of a watcher enable or disable request
                ProcessingRulesManager.Instance.LoadRules();

                DBG.VERBOSE(string.Format("EnableWatcher: {0} for plan: {1}", bEnable.ToString(), providerInstanceId.ToString()));
                if (mProviderInstances.ContainsKey(providerInstanceId))
                {
                    CancelProviderVerify(providerInstanceId);

                    // get pathspec for rules
                    PathSpec[] paths = ProcessingRulesHelper.GetPathsForInstance(ProcessingRulesManager.Instance.Rules, providerInstanceId);

                    mChangeManager.EnableWatcher(paths, bEnable);
                }
            }
            catch (Exception)
            {
                DBG.ERROR(String.Format("EngineController::EnableWatcher() -  {0} for plan: {1}", bEnable.ToString(), providerInstanceId.ToString()));
            }
        }

        /// <summary>
        /// Queues each dropped message directly on the instance's upload pre-input queue, keyed by
        /// message name; this bypasses the source queue and the DoWork filters. Unknown ids are
        /// ignored, and there is no disposal check.
        /// </summary>
        public void DragAndDrop(Guid providerInstanceId, ArrayList messages)
        {
            if (mProviderInstances.ContainsKey(providerInstanceId))
            {
                ProviderInstance p = (ProviderInstance)mProviderInstances[providerInstanceId];
                foreach (Message msg in messages)
                {
                    DBG.VERBOSE("Enqueue - " + msg.Name);
                    
                    p.AddToPreInput_UploadQueue(msg, msg.Name);
                }
            }
        }

        /// <summary>
        /// Normalises the key before storing: on Windows "C:\Docs\A.TXT" keeps its backslashes and
        /// becomes "c:\docs\a.txt"; on a host using '/' it becomes "c:/docs/a.txt". Adding twice
        /// keeps one entry, and removing an absent path does nothing.
        /// </summary>
        public void UpdateIgnoreList(bool bAdd, string file)
        {
            DBG.DEBUG_INFO(String.Format("Engine_UpdateIgnoreList - {0} - {1}", bAdd ? "Add" : "Remove", file));
            // Kept in the host's form, as the change manager reports paths.
            file = file.Replace('\\', Path.DirectorySeparatorChar).ToLower();
            if (bAdd)
            {
                if (!this.mIgnoreChangeActivityList.Contains(file))
                {
                    this.mIgnoreChangeActivityList.Add(file);
                }
            }
            else
            {
                if (this.mIgnoreChangeActivityList.Contains(file))
                {
                    this.mIgnoreChangeActivityList.Remove(file);
                }
            }
        }

        /// <summary>
        /// Skips all filtering in the change handler and goes straight to the worker's queue, keyed
        /// by path; Init must have created the queue.
        /// </summary>
        public void AddImportedFile(Message msg)
        {
            // add to queue
            this.mSourceQ.Enqueue(msg, msg.Path);
        }

        // bAdd: true - add to list, false - remove from list
        // type - "doc" "xls" "ppt"
        public void UpdateImportedFile(bool bAdd, string file, string type)
        {
            // Paths are lower-cased so lookups in mChangeManager_Notify match regardless of case.
            // An existing entry keeps its first type, since adding again does not replace it.
            DBG.DEBUG_INFO(String.Format("Engine_UpdateImportedFile - {0} - {1} - {2}", bAdd ? "Add" : "Remove", type, file));
            file = file.ToLower();
            if (bAdd)
            {
                if (!this.mImportedFilesList.ContainsKey(file))
                {
                    this.mImportedFilesList.Add(file, type);
                }
            }
            else
            {
                if (this.mImportedFilesList.ContainsKey(file))
                {
                    this.mImportedFilesList.Remove(file);
                }
            }
        }

        /// <summary>
        /// Reads the install base path and controller settings, then opens the persistent source
        /// queue under the instance directory.
        /// </summary>
        private void Init(string pathToConfig)
        {
            mBasePath = ConfigManager.Instance.InstallDir;
            // Trace.Assert reports a null base path but does not stop execution.
            Trace.Assert(mBasePath != null);

            DBG.INFO("EngineController::Init() - Base path is: " + mBasePath);

            mPathToSettings = pathToConfig;
            // Controller settings come from the file passed to the constructor, under the
            // BackupController name.
            mSettings = new Settings("BackupController", pathToConfig);
            String providerFolder = mSettings.GetSettingStr("Paths", "providers", "providers");
            mPathToProviders = Path.Combine(mBasePath, providerFolder);
            // Section BackupController, key SleepInterval, in milliseconds.
            mSleepInterval = mSettings.GetSettingInt("BackupController", "SleepInterval", 5000);

            try
            {
                DBG.VERBOSE("EngineController::Init() - Creating sourceQ...");
                // The queue database lives in a subfolder named by the fixed instance id under the
                // instance directory, the same id the change handler and DoWork use for lookups.
                this.mSourceQ = new SQLiteMessageQueue(Path.Combine(ConfigManager.Instance.InstanceDir, "A332B613-3180-4933-A36F-0572C0AD8D6B\\uploadsourceq.db3"));
                DBG.INFO("EngineController::Init() - sourceQ created");
            }
            catch (Exception e)
            {
                DBG.ERROR("EngineController::Init() - " + e.ToString());

                // Only this exact SQLite error, compared ignoring case, triggers recovery: the
                // file is deleted and recreated empty, dropping queued changes, and a verify is
                // scheduled for the next Start. Any other error is rethrown out of the
                // constructor.
                if (e.Message != null && string.Compare(e.Message, "database disk image is malformed", true) == 0)
                {
                    DBG.ERROR("EngineController::Init() - uploadsourceq.db3 disk image malformed error. Deleting sourceq database...");
                    // delete the whole database
                    File.Delete(Path.Combine(ConfigManager.Instance.InstanceDir, "A332B613-3180-4933-A36F-0572C0AD8D6B\\uploadsourceq.db3"));
                    DBG.ERROR("EngineController::Init() - Invalid uploadsourceq.db3 deleted. Creating new one...");
                    this.mSourceQ = new SQLiteMessageQueue(Path.Combine(ConfigManager.Instance.InstanceDir, "A332B613-3180-4933-A36F-0572C0AD8D6B\\uploadsourceq.db3"));
                    DBG.ERROR("EngineController::Init() - New uploadsourceq.db3 created successfully.");

                    this.mNeedToVerify = true;
                }
                else
                {
                    throw;
                }
            }           
        }

        /// <summary>
        /// Applies one recorded plan change on the worker thread. A known plan with a settings file
        /// is reconfigured in place, a known plan without one is unloaded, and an unknown plan is
        /// loaded and started if the controller runs. Afterwards the watch paths are rebuilt from
        /// all rules and, when asked, a verify is flagged unless the plan is paused.
        /// </summary>
        private void UpdateChangedProvider(Guid providerInstanceId, bool bVerifyRequired)
        {
            try
            {
                DBG.INFO("EngineController::UpdateChangedProvider called for plan: " + providerInstanceId.ToString());
                
                // Rules are reloaded before anything reads them, so StoreProviderRules and the
                // path seeding see this plan's new rules.
                ProcessingRulesManager.Instance.LoadRules();

                // The plan's folder and file carry its id in upper case, as ConfigLogic makes them:
                // a case-sensitive file system finds them under no other name.
                string instanceFile = ConfigManager.Instance.PathToInstanceSettings(providerInstanceId.ToString());

                if (mProviderInstances.ContainsKey(providerInstanceId))
                {
                    // Any pending verify is cancelled before the configuration underneath it
                    // changes.
                    CancelProviderVerify(providerInstanceId);

                    if (File.Exists(instanceFile))
                    {
                        // reload provider with provider settings: e.g. username
                        DBG.INFO("EngineController::UpdateChangedProvider - reconfiguring existing plan.");
                        ProviderInstance instance = (ProviderInstance)mProviderInstances[providerInstanceId];
                        // 2024310: clear work before reconfiguring, to prevent events from evaluating against the wrong config
                        instance.ClearAllWork();
                        instance.ClearErrorDB();
                        Settings instanceConfigFile = new Settings(string.Empty, instanceFile);
                        // The instance takes the re-read settings, and the plan's own rules are
                        // then saved into its metadata.
                        instance.Config(instanceConfigFile);
                        StoreProviderRules(providerInstanceId);
                    }
                    else
                    {
                        // it has been deleted - unload it
                        DBG.INFO("EngineController::UpdateChangedProvider - plan config file does not exist. Unloading plan.");
                        // Unloading also deletes the plan's instance folder.
                        UnloadProviderInstance(providerInstanceId);
                        return;
                    }
                }
                else
                {
                    DBG.INFO("EngineController::UpdateChangedProvider - loading new provider...");
                    // If the load adds nothing (a NAS plan below the required product level, or a
                    // failed initialise), the table has no entry: StoreProviderRules ignores it,
                    // the cast below gives null, and the unload in the catch logs a missing
                    // provider.
                    LoadProviderInstance(instanceFile);
                    DBG.INFO("EngineController::UpdateChangedProvider - storing provider rules...");
                    StoreProviderRules(providerInstanceId);

                    // it's a new provider - start it if we're running
                    try
                    {
                        ProviderInstance instance = (ProviderInstance)mProviderInstances[providerInstanceId];
                        if (mControllerStatus == ControllerStatus.RUNNING)
                        {
                            DBG.INFO("EngineController::UpdateChangedProvider - engine controller status is RUNNING.");
                            // A scheduled plan is left to its schedule; an unscheduled one starts
                            // now unless it is paused.
                            if (!instance.HUD.IsScheduled())
                            {
                                DBG.INFO("EngineController::UpdateChangedProvider() - Starting new provider: " + providerInstanceId);
                                if (!instance.HUD.IsPaused())
                                {
                                    instance.HUD.Start();
                                }
                            }
                        }
                        else
                        {
                            DBG.INFO("EngineController::UpdateChangedProvider - engine controller status is not RUNNING.");
                            // When not running, the new plan is marked unpaused and flagged for
                            // verification.
                            instance.HUD.ProviderInstance.PauseProvider(false);
                            instance.NeedsVerification = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::UpdateChangedProvider() - Failed to start Provider: " + ex.ToString());

                        UnloadProviderInstance(providerInstanceId);
                    }
                }

                // Reloaded again so the path seeding below reads the rules as they stand after
                // this plan's update.
                ProcessingRulesManager.Instance.LoadRules();

                // seed change manager with paths for each rule
                PathSpec[] paths = ProcessingRulesHelper.PathsForRules(ProcessingRulesManager.Instance.Rules, true);

                // remove any paths prohibited by system rules
                paths = ProcessingRulesHelper.RemovePathsExcludedByAllRules(paths, ProcessingRulesManager.Instance.Rules);

                // Replaces the whole watched set, covering every plan, not just this one.
                mChangeManager.PathsToWatch = paths;

                // The ContainsKey check covers a failed load that the catch above unloaded.
                if (bVerifyRequired && mProviderInstances.ContainsKey(providerInstanceId))
                {
                    // only verify if it's not paused
                    ProviderInstance p = (ProviderInstance)mProviderInstances[providerInstanceId];
                    if (!p.HUD.IsPaused())
                    {
                        VerifyMessageSink(providerInstanceId, false);
                    }
                    else
                    {
                        DBG.INFO("EngineController::UpdateChangeProvider() - Backup is paused, not performing verify for " + providerInstanceId);
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::UpdateChangedProvider() - " + ex.ToString());
            }
        }

        /// <summary>
        /// Saves only this plan's rules, as XML without schema, into the plan's metadata under
        /// "EvriMex.ProcessingRules". An id that is not in the table is ignored.
        /// </summary>
        private void StoreProviderRules(Guid providerInstanceId)
        {
            ProviderInstance p = (ProviderInstance)mProviderInstances[providerInstanceId];
            if (p != null)
            {
                // The new rules are already in ProcessingRulesManager; Extract only the rules for this provider, and store them
                ProcessingRules rulesForProvider = ProcessingRulesHelper.FilterByProviderID(ProcessingRulesManager.Instance.Rules, providerInstanceId.ToString(), true);

                using (MemoryStream mStream = new MemoryStream())
                {
                    // IgnoreSchema writes the rows without an inline schema.
                    rulesForProvider.WriteXml(mStream, XmlWriteMode.IgnoreSchema);
                    // ToArray copies only the bytes of the XML written.
                    p.StoreMetaData("EvriMex.ProcessingRules", mStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Swaps the pending set out under the lock and processes the copy outside it, so
        /// ProviderInstanceChanged callers never wait on a slow reconfiguration, and changes
        /// arriving meanwhile go to the next pass.
        /// </summary>
        private void ProcessChangedProviders()
        {
            Hashtable changedProviders = null;

            lock (mChangedProviders.SyncRoot)
            {
                if (mChangedProviders.Count > 0)
                {
                    DBG.INFO("EngineController::ProcessChangedProviders - found " + mChangedProviders.Count + " changed providers.");

                    // copy the list of changed providers
                    changedProviders = (Hashtable)mChangedProviders.Clone();

                    // reset the list of changed providers
                    mChangedProviders.Clear();
                }
            }

            // call ChangedProvider for each change
            if (changedProviders != null)
            {
                foreach (Guid pi in changedProviders.Keys)
                {
                    // Each value is the bool stored by ProviderInstanceChanged.
                    UpdateChangedProvider(pi, (bool)changedProviders[pi]);
                }
            }
        }

        /// <summary>
        /// Collects every *.xml under the instance directory and tries each as a plan settings
        /// file. The table is sized to the file count and replaced outright.
        /// </summary>
        private void LoadProviders()
        {
            try
            {
                // AllDirectories: an *.xml at any depth counts, including ones inside plan
                // subfolders.
                String[] Files = Directory.GetFiles(ConfigManager.Instance.InstanceDir, "*.xml", SearchOption.AllDirectories);

                mProviderInstances = new Hashtable(Files.Length);
                if (Files.Length > 0)
                {
                    foreach (String instanceFile in Files)
                    {
                        LoadProviderInstance(instanceFile);
                    }
                }
                else
                {
                    DBG.INFO("EngineController::LoadProviders() - No provider instances found");

                    // No Plans and the registry value is not deleted. Delete it.
                    if (Files.Length == 0)
                    {
                        // With no plans the RecommendVerify value is removed here, as
                        // VerifyAllMessageSinks would otherwise do.
                        using (RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], ConfigManager.Instance.PrimaryEmail), true))
                        {
                            if (hkcu != null)
                            {
                                hkcu.DeleteValue("RecommendVerify", false);
                                hkcu.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If GetFiles throws, mProviderInstances is not reassigned, so it stays null on a
                // first Start; a failure inside the loop leaves the files loaded so far.
                DBG.ERROR("EngineController::LoadProviders() - " + ex.ToString());
            }
        }

        private void UnloadProviders()
        {
        }

        /// <summary>
        /// Loads one plan from its settings file: ensures a marker file named after the plan's user
        /// name beside it, skips NAS plans below the required product level, then creates and
        /// registers the instance and announces it.
        /// </summary>
        private void LoadProviderInstance(string instanceFile)
        {
            string ProductLevel = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.ProductInfo, "ProductInfo", "ProductLevel", "0");
            Settings settings = new Settings(string.Empty, instanceFile);

            // this is the name (not id) of the provider instance
            string instanceName = settings.GetSettingStr("Instance", "User Name", "<unknown>");

            DBG.INFO("EngineController::LoadProviderInstance() - Found Provider: " + instanceName);
            DBG.INFO("EngineController::LoadProviderInstance() - instanceFile = " + instanceFile);

            try
            {
                // Creates an empty file named after the User Name value in the settings file's
                // folder when it is absent; failures are only logged and do not stop the load.
                string filePath = Path.Combine(Path.GetDirectoryName(instanceFile), instanceName);
                if (!File.Exists(filePath) && !String.IsNullOrEmpty(instanceName))
                {
                    File.Create(filePath).Close();
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::LoadProviderInstance() - " + ex.ToString());
            }

            // Convert.ToBoolean accepts "True" or "False" in any case; any other text throws,
            // which is not caught here, so it reaches the caller (LoadProviders logs it and loads
            // no further files).
            bool bFromNAS = Convert.ToBoolean(settings.GetSettingStr("Instance", "BackupFromNAS", Boolean.FalseString));

            // NAS plans load only when ProductLevel equals the fixed id tested here; the default
            // "0" never does.
            if (bFromNAS && ProductLevel != "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                DBG.INFO("EngineController::LoadProviderInstance() - Backup " + instanceName + " is a backup from NAS, not running PRO version, not loading provider");
                return;
            }
            try
            {
                ProviderInstance instance = InitializeProvider(settings);
                // Subscribes before announcing, so ignore requests from the new instance reach
                // UpdateIgnoreList from the start.
                instance.HUD.OnNotifyPathIgnored += new IgnorePathNotifyHandler(HUD_OnNotifyPathIgnored);
                this.DoNotifyProviderInstanceAdded(instance.ID);
            }
            catch (Exception ex)
            {
                DBG.ERROR("EngineController::LoadProviderInstance() - Failed to initialize provider instance: " + ex.ToString());
            }
        }

        /// <summary>
        /// Accepts a single path, a List&lt;string&gt; or a string[]; any other data type is
        /// ignored.
        /// </summary>
        void HUD_OnNotifyPathIgnored(object sender, bool bAdd, object data)
        {
            // only files suppoted; folders?
            if (data != null)
            {
                if (data is string)
                {
                    UpdateIgnoreList(bAdd, (string)data);
                }
                else if (data is List<string>)
                {
                    List<string> ary = (List<string>)data;
                    foreach (string file in ary)
                    {
                        UpdateIgnoreList(bAdd, file);
                    }

                    // The sender's list is emptied after use.
                    ary.Clear();
                    ary = null;
                }
                else if (data is string[])
                {
                    string[] ary = (string[])data;
                    foreach (string file in ary)
                    {
                        UpdateIgnoreList(bAdd, file);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: listeners hear of the removal while the instance still exists, work is
        /// cleared before the HUD stops, and the instance is disposed before its entry and folder
        /// go.
        /// </summary>
        private void UnloadProviderInstance(Guid instanceId)
        {
            DBG.VERBOSE("EngineController::UnloadProviderInstance() - Unloading provider: " + instanceId);

            ProviderInstance instance = (ProviderInstance)mProviderInstances[instanceId];

            if (instance == null)
            {
                DBG.ERROR("EngineController::UnloadProviderInstance() - Tried to unload non-existent provider: " + instanceId);
                return;
            }

            this.DoNotifyProviderInstanceRemoved(instanceId);
            
            // 2024311: clean out all work for this plan before deleting it
            instance.ClearAllWork();

            // stop the instance and remove it from Instances
            // 2009606: stop HUD without waiting; HUD.FinishUp()
            // will later call Data.CloseDatabase(), which waits
            instance.HUD.Stop(-1);
            instance.Dispose();
            mProviderInstances.Remove(instanceId);

            // delete the actual instance folders
            String path = Path.Combine(ConfigManager.Instance.InstanceDir, instanceId.ToString());
            if (Directory.Exists(path))
            {
                // Recursive delete of everything under InstanceDir\<id>; an exception here
                // propagates to the caller.
                Directory.Delete(path, true);
                DBG.INFO("EngineController::UnloadProviderInstance() - Removed instance folder at " + path);
            }
        }

        /// <summary>
        /// Creates the instance from the provider name in Instance/Name and adds it under the Guid
        /// from Instance/ID. A missing ID gives Guid.Empty; a duplicate id makes Hashtable.Add
        /// throw, which LoadProviderInstance logs, leaving the first instance in the table.
        /// </summary>
        private ProviderInstance InitializeProvider(Settings settings)
        {
            // to guess InstanceID
            string instanceName = settings.GetSettingStr("Instance", "User Name", "<unknown>");

            DBG.INFO("EngineController::InitializeProvider() - Initializing Provider: " + instanceName);

            String instanceID = settings.GetSettingStr("Instance", "ID", null);
            String providerID = settings.GetSettingStr("Instance", "Name", null);

            ProviderInstance instance = ProviderInstance.CreateProviderInstance(providerID, settings);

            // new Guid throws FormatException on a malformed ID, after the instance has already
            // been created.
            this.mProviderInstances.Add(new Guid(settings.GetSettingStr("Instance", "ID", Guid.Empty.ToString())), instance);

            DBG.INFO("EngineController::InitializeProvider() - Initialization Complete: " + instanceName);

            return (instance);
        }


        private void DoUpgradePublisherSettings(ref Settings newSettings, String instanceName)
        {
            // This was an oversight in the 5130 build and we need to put it back in to ensure that the right dir is created
            // on upgrade.
            string folder = SpecialPaths.GetSpecialPath("[DrariFen]");
            folder = Path.Combine(folder, ConfigManager.Instance.PrimaryEmail); // PersonID
            folder = Path.Combine(folder, instanceName);

            newSettings.SaveSettingStr("ProviderSettings", "EnableCommunityAccess", (false).ToString());
            newSettings.SaveSettingStr("ProviderSettings", "ShareDescription", System.String.Empty);
            newSettings.SaveSettingStr("ProviderSettings", "ShareOwner", ConfigManager.Instance.PrimaryEmail);
            newSettings.SaveSettingStr("ProviderSettings", "EnableSubscribe", (true).ToString());
            newSettings.SaveSettingStr("ProviderSettings", "ShareName", instanceName);
            newSettings.SaveSettingStr("ProviderSettings", "DownloadFolder", folder);
            newSettings.SaveSettingStr("Instance", "Name", "Gartelix.GoogleDocsProvider");
            newSettings.SaveSettingStr("Instance", "ProviderTypeID", "4ED43320-C40A-4f17-B649-33A19E0BB53B");
        }

        private void DoUpgradeSubscriberSettings(ref Settings newSettings)
        {
            newSettings.SaveSettingStr("Instance", "Name", "Gartelix.GoogleDocsProvider");
            newSettings.SaveSettingStr("Instance", "ProviderTypeID", "4ED43320-C40A-4f17-B649-33A19E0BB53B");
        }

        /// <summary>
        /// Hook called by VerifyDirectory; empty in this class.
        /// </summary>
        protected virtual void DoVerifyDirectory(string path, bool subFolders)
        {
        }

        /// <summary>
        /// Worker loop, run on mWorkerThread until Stop aborts it. Each pass sleeps mSleepInterval,
        /// applies recorded plan changes, runs due maintenance and retries, then takes at most one
        /// message; with the default 5000 ms, consecutive messages are at least 5 seconds apart.
        /// Every continue jumps to the next pass, including its sleep.
        /// </summary>
        private void DoWork()
        {
            while (true)
            {
                int processedCount = 0;
                // Refreshes status each pass; it notifies only on an actual change.
                UpdateStatus();

                try
                {
                    // Sleep regardless
                    System.Threading.Thread.Sleep(mSleepInterval);

                    //--- Process Changed Providers ---------------------------------------
                    DoVerify();

                    //--- Process Maintenance ---------------------------------------------
                    if (NeedsMaintenance())
                    {
                        DoMaintenance();
                    }

                    //--- Process Retries -------------------------------------------------
                    if (NeedsRetry())
                    {
                        DoRetry();
                    }

                    int count = this.mSourceQ.GetCount();
                    DBG.VERBOSE("Upload SouceQ Count " + count.ToString());
                    if (count == 0)
                    {
                        // no messages - sit and spin
                        processedCount = 0;
                        // Waits up to mSleepInterval for the queue's handle to signal, so an idle
                        // queue spends up to two intervals per pass.
                        mSourceQ.GetWaitHandle().WaitOne(mSleepInterval, false);
                    }
                    else
                    {
                        // The message is taken off the queue before filtering, so a skipped
                        // message is dropped, not retried.
                        Message msg = this.mSourceQ.Dequeue();
                        DBG.INFO("mSourceQ:Dequeuing " + msg.Type + " file: " + msg.Path);

                        DBG.DEBUG_INFO(String.Format("Catch - Engine_UpdateIgnoreList - {0} ", msg.Path));
                        //Check for temp/desk/lock/swp files that we don't want to upload
                        //Directories are excluded from this list (no special processing for directories here)
                        if (!Directory.Exists(msg.Path))
                        {
                            string path = msg.Path;
                            FileInfo fileInfo = new FileInfo(path);
                            // The extension is lower-cased, so "A.TMP" counts as .tmp.
                            string fileExtension = !String.IsNullOrEmpty(fileInfo.Extension) ? fileInfo.Extension.ToLower() : String.Empty;

                            // Parsed .message items skip the name filters.
                            if (fileExtension != ".message")                                
                            {
                                // No extension, .tmp, or an extension ending in '#' (for example
                                // "report.doc#") is dropped.
                                if (String.IsNullOrEmpty(fileExtension) || fileExtension == ".tmp" || fileExtension.EndsWith("#"))
                                    continue;

                                // ~$somefilename/.~somefilename is a lock/temp file that confuses Google Docs download
                                if (fileInfo.Name.StartsWith("~$") || fileInfo.Name.StartsWith(".~"))
                                    continue;

                                // A rename continues only in two cases: from a .tmp name to a type
                                // in the first list, which becomes Changed; or to .xls/.xlsx from
                                // a name without extension, also Changed. Every other rename with
                                // a known previous path is dropped, and a rename with no previous
                                // path passes unchanged.
                                if (msg.Type == Message.MessageTypes.Renamed)
                                {
                                    if (!String.IsNullOrEmpty(msg.AdditionalInfo))
                                    {
                                        string previousPath = msg.AdditionalInfo;
                                        FileInfo previousFile = new FileInfo(previousPath);
                                        string previousFileExtension = !String.IsNullOrEmpty(previousFile.Extension) ? previousFile.Extension.ToLower() : String.Empty;

                                        // Example: "~WRD0001.tmp" renamed to "Report.docx" becomes
                                        // Changed; "Book.tmp" renamed to "Book.xlsx" is skipped.
                                        if (!String.IsNullOrEmpty(previousFileExtension) && previousFileExtension == ".tmp")
                                        {
                                            switch (fileExtension)
                                            {
                                                case ".doc":
                                                case ".docx":
                                                case ".rtf":
                                                case ".dot":
                                                case ".dotx":
                                                case ".dotm":
                                                case ".xml":
                                                case ".wps":
                                                case ".ppt":
                                                case ".pptx":
                                                    msg.Type = Message.MessageTypes.Changed;
                                                    break;
                                                case ".xls":
                                                case ".xlsx":
                                                    DBG.INFO("DoWork() - Skipping file: " + path);
                                                    continue;                                                 
                                                default:
                                                    DBG.INFO("DoWork() - Skipping file: " + path);
                                                    continue;
                                            }
                                        }
                                        else
                                        {
                                            switch (fileExtension)
                                            {
                                                case ".xls":
                                                case ".xlsx":
                                                    // Example: "A1B2C3" renamed to "Budget.xlsx" becomes
                                                    // Changed; "Budget.bak" renamed to "Budget.xlsx" is
                                                    // skipped.
                                                    if (String.IsNullOrEmpty(previousFileExtension))
                                                    {
                                                        msg.Type = Message.MessageTypes.Changed;
                                                    }
                                                    else
                                                    {
                                                        DBG.VERBOSE("Path Ignored : " + path);
                                                        continue;
                                                    }
                                                    break;
                                                default:
                                                    DBG.VERBOSE("Path Ignored : " + path);
                                                    continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            DBG.INFO("Note: Path Ignore rules are skipped!");
                        }

                        // Checked again here because a path may have joined the list after it was
                        // queued.
                        if (mIgnoreChangeActivityList.Contains(msg.Path.ToLower()))
                        {
                            DBG.INFO("EngineController::DoWork() - skipped: " + msg.Type.ToString() + ": " + msg.Path + " is in mIgnoreChangeActivityList");
                            continue;
                        }
                        DBG.INFO("EngineController::DoWork() - not skipped: " + msg.Type.ToString() + ": " + msg.Name);

                        // process the metadata message
                        RuleMatch[] matches = GetRuleMatches(msg);

                        bool bValid = false;

                        // An existing local directory is processed only for non-Changed messages
                        // and only when the fixed-id instance is loaded: Deleted always, other
                        // types only if that instance's folder documents do not already hold the
                        // path. Anything that is not an existing directory, including a URL path,
                        // is processed.
                        if (IsFilePath(msg.Path) && Directory.Exists(msg.Path))
                        {
                            // skip directory, process it later
                            if (msg.Type != Message.MessageTypes.Changed)
                            {
                                // Directory messages depend on the fixed-id instance; without it
                                // they are dropped.
                                ProviderInstance Instance = GetProviderInstance(new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B"));

                                if (Instance != null)
                                {
                                    if (msg.Type == Message.MessageTypes.Deleted)
                                    {
                                        bValid = true;
                                    }
                                    else
                                    {
                                        Hashtable folderList = Instance.GetFolderDocuments();
                                        // An empty or missing folder list counts as not holding
                                        // the path.
                                        if (folderList != null && folderList.Count > 0)
                                        {
                                            if (!folderList.ContainsValue(msg.Path))
                                            {
                                                bValid = true;
                                            }
                                            else
                                                DBG.INFO("Skipping1: " + msg.Type + " - " + msg.Path);
                                        }
                                        else
                                            bValid = true;
                                    }
                                }
                            }
                            else
                                DBG.INFO("Skipping5: " + msg.Type + " - " + msg.Path);
                        }
                        else if (!Directory.Exists(msg.Path)) // skip folders
                        {
                            bValid = true; 
                        }

                        // ProcessMatches receives the matches even when none were found; what to
                        // do with an empty set is up to the override.
                        if( bValid )
                            ProcessMatches(matches, msg);

                        processedCount++;
                    }
                }
                catch (ThreadAbortException)
                {
                    DBG.INFO("EngineController::DoWork() - Backup Controller interrupted.  Stopping.");
                    // Stop's Abort lands here and ends the loop.
                    break;
                }
                catch (Exception ex)
                {
                    DBG.ERROR("EngineController::DoWork() - Backup Controller interrupted: " + ex.ToString());
                    // Any other error drops the current message and starts the next pass.
                    continue;
                }
            }
        }

        private bool IsDirectoryPath(string path)
        {
            // is it in the rules?
            bool isDirectoryPath = false;

            if (this.mProviderInstances != null && this.mProviderInstances.Count > 0)
            {
                ProviderInstance Instance = GetProviderInstance(new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B"));

                if (Instance != null)
                {
                    Hashtable folderList = Instance.GetFolderDocuments();
                    if (folderList != null && folderList.Count > 0)
                    {
                        if (folderList.ContainsValue(path))
                        {
                            isDirectoryPath = true;
                        }
                    }
                }
            }

            return (isDirectoryPath);
        }

        /// <summary>
        /// Hashtable lookup returning null for an unknown id; the change handler and DoWork call it
        /// with the fixed id.
        /// </summary>
        private ProviderInstance GetProviderInstance(Guid sinkId)
        {
            ProviderInstance msgSink = null;

            // is it in the rules?
            if (mProviderInstances.ContainsKey(sinkId))
            {
                msgSink = ((ProviderInstance)mProviderInstances[sinkId]);
            }

            return (msgSink);
        }

        /// <summary>
        /// Matches are computed from the path alone, not from the message type.
        /// </summary>
        private RuleMatch[] GetRuleMatches(Message msg)
        {
            // see if the path matches any rule
            return (RuleMatcher.RulesMatching(msg.Path));
        }

        /// <summary>
        /// Receives every message DoWork accepts, with the rule matches for its path; this class
        /// does nothing with them.
        /// </summary>
        protected virtual void ProcessMatches(RuleMatch[] matches, Message msg)
        {
            // hook to override ProcessMatches behavior
        }

        protected virtual void RestoreMatches(RuleMatch[] matches, Message msg)
        {
        }

        /// <summary>
        /// For a Created directory, skips it when it lies under any plan's dest folder and
        /// otherwise verifies it including subfolders; other message types do nothing.
        /// </summary>
        protected virtual void ProcessDirectoryMessage(Message msg)
        {
            if (!Directory.Exists(msg.Path))
            {
                DBG.WARNING("EngineController::ProcessDirectoryMessage() - ProcessDirectoryMessage called on non-directory: " +
                    msg.Path);
            }
            else
            {
                if (msg.Type == Message.MessageTypes.Created)
                {
                    foreach (ProviderInstance instance in mProviderInstances.Values)
                    {
                        try
                        {
                            string path = InstanceManager.Instance.GetSettingStr(instance.ID.ToString(), "ProviderSettings", "dest", string.Empty);
                            // A plain prefix test: dest "D:\Out" also matches "D:\Outbox\New".
                            if (path != string.Empty && msg.Path.StartsWith(path))
                                return;
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR("EngineController::ProcessDirectory() - " + ex.ToString());
                        }
                    }

                    VerifyDirectory(msg.Path, true);
                }
            }
        }


        protected void HandleOutlookItems(ProviderInstance instance, RuleMatch match, Message msg)
        {
            // The comparison is against upper-case text, so the Guid's lower-case ToString is
            // upper-cased first.
            string ruleId = match.RuleId.ToString().ToUpper();
            if (ruleId == "79E5B59F-E2CB-4A70-919E-30BE4999A449")
            {
                Message outlookMsgEmail = (Message)msg.Clone();
                outlookMsgEmail.Provider = match.JobId;
                outlookMsgEmail.Rule = match.RuleId;
                UriBuilder ub = new UriBuilder();
                ub.Scheme = "Outlook";
                ub.Host = "gartelix";
                ub.Path = string.Format(@"{0}/Inbox", msg.Path);
                outlookMsgEmail.Path = ub.ToString();
                outlookMsgEmail.MessageID = Guid.NewGuid();
                outlookMsgEmail.Name = String.Format("Email in {0}", msg.Path);
                outlookMsgEmail.AdditionalInfo = "updated";
                outlookMsgEmail.Size = 0;
                // Queue key is "<new path>:<rule id>", so repeated changes for the same folder and
                // rule share one key.
                instance.AddToPreInput_UploadQueue(outlookMsgEmail, String.Format("{0}:{1}", outlookMsgEmail.Path, match.RuleId));
            }
            else if (ruleId == "73C40A35-1431-4A67-9A6A-177EE099444F")
            {
                // One UriBuilder is reused; only its Path changes between the four messages.
                UriBuilder ub = new UriBuilder();
                ub.Scheme = "Outlook";
                ub.Host = "gartelix";
                
                Message outlookMsgCal = (Message)msg.Clone();
                outlookMsgCal.MessageID = Guid.NewGuid();
                outlookMsgCal.Provider = match.JobId;
                outlookMsgCal.Rule = match.RuleId;
                ub.Path = string.Format(@"{0}/Calendar", msg.Path);
                outlookMsgCal.Path = ub.ToString();
                outlookMsgCal.Name = String.Format("Calendar in {0}", msg.Path);
                outlookMsgCal.AdditionalInfo = "updated";
                outlookMsgCal.Size = 0;
                instance.AddToPreInput_UploadQueue(outlookMsgCal, String.Format("{0}:{1}", outlookMsgCal.Path, match.RuleId));
                
                Message outlookMsgContacts = (Message)msg.Clone();
                outlookMsgContacts.MessageID = Guid.NewGuid();
                outlookMsgContacts.Provider = match.JobId;
                outlookMsgContacts.Rule = match.RuleId;
                ub.Path = string.Format(@"{0}/Contacts", msg.Path);
                outlookMsgContacts.Path = ub.ToString();
                outlookMsgContacts.Name = String.Format("Contacts in {0}", msg.Path);
                outlookMsgContacts.AdditionalInfo = "updated";
                outlookMsgContacts.Size = 0;
                instance.AddToPreInput_UploadQueue(outlookMsgContacts, String.Format("{0}:{1}", outlookMsgContacts.Path, match.RuleId));

                Message outlookMsgTasks = (Message)msg.Clone();
                outlookMsgTasks.MessageID = Guid.NewGuid();
                outlookMsgTasks.Provider = match.JobId;
                outlookMsgTasks.Rule = match.RuleId;
                ub.Path = string.Format(@"{0}/Tasks", msg.Path);
                outlookMsgTasks.Path = ub.ToString();
                outlookMsgTasks.Name = String.Format("Tasks in {0}", msg.Path);
                outlookMsgTasks.AdditionalInfo = "updated";
                outlookMsgTasks.Size = 0;
                instance.AddToPreInput_UploadQueue(outlookMsgTasks, String.Format("{0}:{1}", outlookMsgTasks.Path, match.RuleId));

                Message outlookMsgNotes = (Message)msg.Clone();
                outlookMsgNotes.MessageID = Guid.NewGuid();
                outlookMsgNotes.Provider = match.JobId;
                outlookMsgNotes.Rule = match.RuleId;
                ub.Path = string.Format(@"{0}/Notes", msg.Path);
                outlookMsgNotes.Path = ub.ToString();
                outlookMsgNotes.Name = String.Format("Notes in {0}", msg.Path);
                outlookMsgNotes.AdditionalInfo = "updated";
                outlookMsgNotes.Size = 0;
                instance.AddToPreInput_UploadQueue(outlookMsgNotes, String.Format("{0}:{1}", outlookMsgNotes.Path, match.RuleId));
            }
            else
            {
                HandleFile(instance, match, msg);
            }
        }

        /// <summary>
        /// The RSS rule produces one synthetic "RSS News" message on the download queue, not the
        /// upload queue; other rules fall back to HandleFile.
        /// </summary>
        protected void HandleRssItems(ProviderInstance instance, RuleMatch match, Message msg)
        {
            if (match.RuleId.ToString().ToUpper() == "82DFDF34-B909-46D9-A24F-2977D3F4D4A7")
            {
                Message rssMsg = (Message)msg.Clone();
                rssMsg.Provider = match.JobId;
                rssMsg.Rule = match.RuleId;
                UriBuilder ub = new UriBuilder();
                ub.Scheme = "RSS";
                ub.Host = "gartelix";
                ub.Path = string.Format(@"{0}/RSS News", msg.Path);
                rssMsg.Path = ub.ToString();
                rssMsg.Name = String.Format("RSS in {0}", msg.Path);
                rssMsg.Size = 0;
                instance.AddToPreInput_DownloadQueue(rssMsg, String.Format("{0}:{1}", rssMsg.Path, match.RuleId));
            }
            else
            {
                HandleFile(instance, match, msg);
            }
        }

        /// <summary>
        /// Turns a file message into an upload request for the matched plan, unless it lies under
        /// the passed plan's dest, sits in a revision or trash folder, or is unchanged since the
        /// known document's last update.
        /// </summary>
        protected void HandleFile(ProviderInstance instance, RuleMatch match, Message msg)
        {

            DBG.INFO("HandleFile: " + msg.Type + " - " + msg.Path);

            try
            {
                switch (msg.Type)
                {
                    case Message.MessageTypes.Created:
                        {
                            break;
                        }

                    case Message.MessageTypes.Deleted:
                        {
                            break;
                        }
                    case Message.MessageTypes.Created | Message.MessageTypes.Deleted:
                    case Message.MessageTypes.Changed:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("HandleFile Exception - " + ex.Message);
            }

            foreach (ProviderInstance instance2 in mProviderInstances.Values)
            {
                try
                {
                    // Drops the message when its path starts with the passed instance's dest
                    // setting; an empty dest never matches.
                    string path = InstanceManager.Instance.GetSettingStr(instance.ID.ToString(), "ProviderSettings", "dest", string.Empty);
                    if (path != string.Empty && msg.Path.StartsWith(path))
                    {
                        DBG.INFO("HandleFile - Skipping01 " + msg.Type + " - " + msg.Path);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR("EngineController::HandleFile() - " + ex.ToString());
                }
            }

            // skip changes in revision and trash folders
            FileInfo fileInfo = new FileInfo(msg.Path);
            // Only the immediate parent folder name is compared, case-sensitively:
            // "C:\x\trash\a.doc" is skipped, "C:\x\Trash\a.doc" is not.
            string dir = fileInfo.Directory.Name;
            if( dir == "revision" || dir == "trash" )
            {
                return;
            }

            // The lookup key is the parent folder's name, not the file path.
            var doc = instance.GetExistingDocumentEntry(dir);

            //New folder sync - To make sure that we dont have .lnk and other files - needs redesign
            bool ShareUploadIssue = false;
            // Any command other than the two downloads marks the message as a share upload, which
            // bypasses the unchanged-file skip and the document id copying below.
            if (!String.IsNullOrEmpty(msg.Command))
            {
                ShareUploadIssue = true;
                if (msg.Command == "DownloadFile" || msg.Command == "DownloadAsPDF")
                {
                    ShareUploadIssue = false;
                }
            }

            // Unchanged means the local file exists and its last write time equals doc.Updated
            // exactly.
            if (doc != null && ShareUploadIssue == false && (fileInfo.Exists && fileInfo.LastWriteTime == doc.Updated))
            {
                return;
            }

            // detect if the message needs processed
            Message filteredMessage = (Message)msg.Clone();

            filteredMessage.Provider = match.JobId;
            filteredMessage.Rule = match.RuleId;

            // A known file passes its document id in GDocID; a known folder passes it in
            // AdditionalInfo instead.
            if (doc != null && ShareUploadIssue == false && !doc.IsFolder)
            {
                filteredMessage.GDocID = doc.DocID;
            }
            if (doc != null && ShareUploadIssue == false && doc.IsFolder)
            {
                filteredMessage.AdditionalInfo = doc.DocID;
            }

            StringBuilder id = new StringBuilder();
            id.AppendFormat("{0}:{1}", filteredMessage.Path, match.RuleId);

            // Key "<path>:<rule id>", the same form the Outlook and RSS messages use.
            instance.AddToPreInput_UploadQueue(filteredMessage, id.ToString());
            //Delete the .message file if the message id of the .message file's filename is a duplicate
            if (!string.IsNullOrEmpty(filteredMessage.MetaData) && filteredMessage.MetaData.EndsWith(".message") && File.Exists(filteredMessage.MetaData))
            {
                // The .message file named in MetaData is deleted only after queuing; a failure is
                // logged and the upload request stands.
                try
                {
                    File.Delete(filteredMessage.MetaData);
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.ToString());
                }
            }
        }

        private bool IsFilePath(string path)
        {
            if (path.IndexOf("://") == -1)
            {
                return (true);
            }

            try
            {
                System.Uri uri = new Uri(path);

                return (uri.IsFile || uri.IsUnc);
            }
            catch
            {
                return (false);
            }
        }

        /// <summary>
        /// Runs each instance's maintenance under the table's SyncRoot, then restarts the interval
        /// from now, so the next run is measured from the end of this one.
        /// </summary>
        private void DoMaintenance()
        {
            lock (ProviderInstances.SyncRoot)
            {
                foreach (ProviderInstance instance in ProviderInstances.Values)
                {
                    instance.DoMaintenance();
                }
            }

            mLastMaintenance = DateTime.Now;
        }

        /// <summary>
        /// Only sets ProcessRetryQueue on each sink; no retry runs in this call. The timestamp
        /// restarts the 2-minute interval.
        /// </summary>
        private void DoRetry()
        {
            lock (ProviderInstances.SyncRoot)
            {
                foreach (ProviderInstance instance in ProviderInstances.Values)
                {
                    instance.Sink.ProcessRetryQueue = true;
                }
            }
            mLastRetry = DateTime.Now;
        }

        /// <summary>
        /// Composes the new status from the previous extended bits plus the base code for the
        /// controller state: from Stopped with an extended bit set, RUNNING yields that bit plus
        /// Idle. Only a real change notifies listeners and writes EngineStatus as an integer to the
        /// user's registry key; registry failures are only logged.
        /// </summary>
        private void UpdateStatus()
        {
            StatusCode newStatus = 0;

            if (mControllerStatus == ControllerStatus.SUSPENDED)
            {
                newStatus = mStatus & StatusCode.ExtendedStatus;
                newStatus |= StatusCode.Suspended;
            }
            else if (mControllerStatus == ControllerStatus.STOPPED)
            {
                newStatus = mStatus & StatusCode.ExtendedStatus;
                newStatus |= StatusCode.Stopped;
            }
            else
            {
                newStatus = mStatus & StatusCode.ExtendedStatus;
                newStatus |= StatusCode.Idle;
            }
            
            if (mStatus != newStatus)
            {
                DBG.VERBOSE("EngineController::UpdateStatus() - Backup Controller status changed to " + newStatus);

                mStatus = newStatus;
                DoNotifyStatusChanged();

                try
                {
                    using (RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\{1}", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], ConfigManager.Instance.PrimaryEmail), true))
                    {
                        if (hkcu != null)
                        {
                            hkcu.SetValue("EngineStatus", (int)this.mStatus);
                            hkcu.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR("EngineController::UpdateStatus() - " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Three cases: a message with no plan gets every plan/rule pair whose rules match its
        /// path; a message naming a plan but no target instance gets just that plan and rule; with
        /// a target instance, the path lookup is narrowed to the pair for the named plan, or null
        /// when none is for it.
        /// </summary>
        private EngineControllerHelper.ProviderRulePair[] GetMatchingProviderRulePairsForMessage(Message msg, ProviderInstance targetedProvider)
        {
            EngineControllerHelper.ProviderRulePair[] matches = null;

            if (targetedProvider != null || msg.Provider == Guid.Empty)
            {
                matches = EngineControllerHelper.Instance.GetProviderRulePairsForFile(msg.Path);
            }

            // pre-determined rule and provider
            if (msg.Provider == System.Guid.Empty)
            {
                // no provider/rule match specified
                return (matches);
            }
            else if (targetedProvider == null)
            {
                // add the provider specified
                matches = new EngineControllerHelper.ProviderRulePair[1];
                EngineControllerHelper.ProviderRulePair providerRuleMatch = new EngineControllerHelper.ProviderRulePair(msg.Provider, msg.Rule);
                matches[0] = providerRuleMatch;
                return (matches);
            }
            else
            {
                // match the provider specified
                foreach (EngineControllerHelper.ProviderRulePair match in matches)
                {
                    if (match.ProviderId.Equals(msg.Provider))
                    {
                        matches = new EngineControllerHelper.ProviderRulePair[1];
                        matches[0] = match;
                        return (matches);
                    }
                }

                // do not match any providers
                return (null);
            }
        }

        /// <summary>
        /// Same three cases as GetMatchingProviderRulePairsForMessage, returning plan ids only.
        /// </summary>
        protected System.Guid[] GetMatchingProvidersForMessage(Message msg, ProviderInstance targetedProvider)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            System.Guid[] matches = null;

            if (targetedProvider != null || msg.Provider == System.Guid.Empty)
            {
                matches = EngineControllerHelper.Instance.GetProviderIDsForFile(msg.Path);
            }

            // pre-determined rule and provider
            if (msg.Provider == System.Guid.Empty)
            {
                // no provider/rule match specified
                return (matches);
            }
            else if (targetedProvider == null)
            {
                // add the provider specified
                matches = new System.Guid[1];
                matches[0] = msg.Provider;
                return (matches);
            }
            else
            {
                // match the provider specified
                foreach (System.Guid match in matches)
                {
                    if (match.Equals(msg.Provider))
                    {
                        matches = new System.Guid[1];
                        matches[0] = match;
                        return (matches);
                    }
                }

                // do not match any providers
                return (null);
            }
        }

        /// <summary>
        /// Called by the worker each pass; in this class it only applies the changes recorded by
        /// ProviderInstanceChanged.
        /// </summary>
        protected virtual void DoVerify()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            ProcessChangedProviders();
        }

        /// <summary>
        /// Only the disposal check in this class. UpdateChangedProvider and EnableWatcher call it
        /// before changing a plan, so an override can cancel work there.
        /// </summary>
        public virtual void CancelProviderVerify(System.Guid providerId)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
        }

        /// <summary>
        /// Calls CancelProviderVerify for each plan that still needs verification.
        /// </summary>
        public virtual void CancelVerify()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            foreach (Guid providerId in ProviderInstances.Keys)
            {
                ProviderInstance instance = (ProviderInstance)ProviderInstances[providerId];
                if (instance.NeedsVerification)
                {
                    CancelProviderVerify(providerId);
                }
            }
        }

        /// <summary>
        /// Re-reads the settings every pass. MaintenanceInterval has the form days/hours/minutes,
        /// so "1/6/30" gives 1 day 6 h 30 min. A value without exactly three parts or with a
        /// negative part keeps the previous interval; a non-numeric part throws inside the try and
        /// is logged. Returns AutoDelete once more than the interval has passed since the last run.
        /// </summary>
        protected virtual bool NeedsMaintenance()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            bool enabled = false;
            string itvl = null;

            try
            {
                // AutoDelete is the result: maintenance runs only when it is true.
                enabled = Convert.ToBoolean(ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.UserPreference, "Behavior", "AutoDelete", Boolean.FalseString));
                itvl = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.UserPreference, "Behavior", "MaintenanceInterval", null);
                if (itvl != null)
                {
                    String[] time = itvl.Split(new char[] { '/' });
                    if (time.Length == 3)
                    {
                        // Convert.ToInt16 limits each part to -32768..32767; larger values throw
                        // and are logged.
                        int d = Convert.ToInt16(time[0]);
                        int h = Convert.ToInt16(time[1]);
                        int m = Convert.ToInt16(time[2]);
                        if (d >= 0 && h >= 0 && m >= 0)
                        {
                            mMaintenanceInterval = new TimeSpan(d, h, m, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("### EngineController::NeedsMaintenance() - " + ex.ToString());
            }

            DateTime now = DateTime.Now;
            TimeSpan diff = now - mLastMaintenance;
            // Strictly greater: exactly the interval is not yet due.
            if (diff > mMaintenanceInterval)
                return enabled;
            else
                return (false);
        }

        /// <summary>
        /// True on the first pass, since mLastRetry is MinValue, then once every 2 minutes after
        /// DoRetry stamps the time.
        /// </summary>
        protected virtual bool NeedsRetry()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            DateTime now = DateTime.Now;

            return (now - mLastRetry > mRetryInterval);
        }

        /// <summary>
        /// Calls each subscriber separately so one throwing handler neither stops the others nor
        /// reaches the caller; the thrower is unsubscribed for good.
        /// </summary>
        protected void DoNotifyProviderInstanceAdded(Guid providerInstanceId)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (OnProviderInstanceAdded != null)
            {
                foreach (MessageSinksChangedHandler callback in OnProviderInstanceAdded.GetInvocationList())
                {
                    MessageSinksChangedHandler handler = null;
                    try
                    {
                        handler = (MessageSinksChangedHandler)callback;
                        handler(this, new MessageSinksChangedEventArgs(providerInstanceId));
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::DoNotifyProviderInstanceAdded() - Exception occured, will remove Delegate");
                        DBG.ERROR(ex.ToString());
                        DBG.ERROR(callback.ToString());
                        OnProviderInstanceAdded -= (MessageSinksChangedHandler)callback;
                    }
                }
            }
        }

        /// <summary>
        /// Same per-handler delivery as DoNotifyProviderInstanceAdded; here the exception text goes
        /// to the verbose log.
        /// </summary>
        protected void DoNotifyProviderInstanceRemoved(Guid providerInstanceId)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (OnProviderInstanceDeleted != null)
            {
                // use the delegate array to send notifications one by one
                foreach (MessageSinksChangedHandler callback in OnProviderInstanceDeleted.GetInvocationList())
                {
                    MessageSinksChangedHandler handler = null;
                    try
                    {
                        handler = (MessageSinksChangedHandler)callback;
                        handler(this, new MessageSinksChangedEventArgs(providerInstanceId));
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::DoNotifyProviderInstanceRemoved() - Exception occured, will remove Delegate");
                        DBG.VERBOSE(ex.ToString());
                        DBG.ERROR(callback.ToString());
                        OnProviderInstanceDeleted -= (MessageSinksChangedHandler)callback;
                    }
                }
            }
        }

        /// <summary>
        /// Passes mStatus, which UpdateStatus has already set to the new value; handlers are called
        /// one by one and a thrower is unsubscribed.
        /// </summary>
        protected void DoNotifyStatusChanged()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            if (OnStatusChanged != null)
            {
                foreach (EngineControllerStatusChangedHandler callback in OnStatusChanged.GetInvocationList())
                {
                    EngineControllerStatusChangedHandler handler = null;
                    try
                    {
                        handler = (EngineControllerStatusChangedHandler)(callback);
                        handler(this, new EngineControllerStatusChangedEventArgs(mStatus));
                    }
                    catch (Exception ex)
                    {
                        DBG.ERROR("EngineController::DoNotifyStatusChanged() - Exception occured, will remove Delegate");
                        DBG.ERROR(ex.ToString());
                        DBG.ERROR(callback.ToString());
                        OnStatusChanged -= (EngineControllerStatusChangedHandler)callback;
                    }
                }
            }
        }


        private void mChangeManager_Notify2(object sender, ChangeManagerEventArgs e)
        {
            Message msg = new Message(e);

            string filePath = msg.Path.ToLower();

            if (!GoogleDocsMetadataManager.Instance.IsPremiumUser)
            {
                FileInfo info = new FileInfo(filePath);
                if (info.Extension == null || info.Extension.ToLower() != ".pdf")
                {
                    ProviderInstance pi = GetProviderInstance(new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B"));
                    if (pi == null || pi.OnlineNow())
                    {
                        return;
                    }
                }
            }

            DBG.INFO("mSourceQ:Enqueuing " + e.ChangeMessage.ChangeType + " file: " + e.ChangeMessage.Path);

            //Check to see if this file was imported;  if it was, then we will upload it to Google Docs, converting it in
            //the process.

            if (this.mImportedFilesList.ContainsKey(filePath))
            {
                string type = this.mImportedFilesList[filePath];
                if (type == "doc")
                {
                    msg.ManualDocType = Google.Documents.Document.DocumentType.Document;
                }
                else if (type == "xls")
                {
                    msg.ManualDocType = Google.Documents.Document.DocumentType.Spreadsheet;
                }
                else if (type == "ppt")
                {
                    msg.ManualDocType = Google.Documents.Document.DocumentType.Presentation;
                }
            }

            this.mSourceQ.Enqueue(msg, e.ChangeMessage.Path);
        }

        /// <summary>
        /// A file whose changes are never queued: the engine's own records and what lies in the
        /// uploads, trash and revision folders. The verify leaves out the same files.
        /// </summary>
        public static bool IsNeverQueued(string filePath)
        {
            FileInfo info = new FileInfo(filePath);
            // The extension comparison ignores case: "a.GARTELIX" is never queued.
            if (info.Extension != null)
            {
                if (info.Extension.ToLower() == ".gartelix" ||
                    info.Extension.ToLower() == ".memeoacl" || 
                    info.Extension.ToLower() == ".deleted")
                {
                    return true;
                }
            }

            // skip changes in uploads, trash and revision folders
            return info.Directory.Name == "uploads" || info.Directory.Name == "trash" || info.Directory.Name == "revision";
        }

        /// <summary>
        /// Handler for ChangeManager notifications. Created .message files are parsed and then
        /// either run at once or queued. Other created files (the change manager reports a new
        /// file written to as created), changed and renamed files are queued. Deletions are not
        /// queued here.
        /// </summary>
        private void mChangeManager_Notify(object sender, ChangeManagerEventArgs e)
        {
            string filePath = e.ChangeMessage.Path;

            // This extension test is case-sensitive: "x.MESSAGE" is treated as an ordinary file in
            // the branch below.
            if (e.ChangeMessage.ChangeType == ChangeType.Created && Path.GetExtension(filePath) == ".message")
            {
                // Handle *.message
                string fileExt = Path.GetExtension(filePath);
                if (!string.IsNullOrEmpty(fileExt) && fileExt == ".message")
                {
                    // A .message that does not parse, or that ParseMessage consumes itself (the
                    // open commands), yields null and is dropped.
                    Message msg = ParseMessage(filePath);

                    if (msg != null)
                    {
                        // These six types run immediately through the fixed-id instance's
                        // provider; every other parsed command goes to the source queue for
                        // DoWork. If that instance is not loaded, the message is neither run nor
                        // queued.
                        if (msg.Type == Message.MessageTypes.DownloadPDF ||
                            msg.Type == Message.MessageTypes.DownloadFile ||
                            msg.Type == Message.MessageTypes.Export ||
                            msg.Type == Message.MessageTypes.Deleted ||
                            msg.Type == Message.MessageTypes.MoveFile ||
                            msg.Type == Message.MessageTypes.MoveFolder)
                        {
                            ProviderInstance sinq = GetProviderInstance(new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B"));

                            if (sinq != null)
                            {
                                if (msg.Type == Message.MessageTypes.MoveFile)
                                {
                                    sinq.Provider.PerformFileMove(msg);
                                }
                                else if (msg.Type == Message.MessageTypes.MoveFolder)
                                {
                                    sinq.Provider.PerformFolderMove(msg);
                                }
                                else if (msg.Type == Message.MessageTypes.Deleted)
                                {
                                    sinq.Provider.MoveToTrashFolder(msg);
                                }
                                else if (msg.Type == Message.MessageTypes.DownloadFile)
                                {
                                    sinq.Provider.RequestManualFileDownload(msg.GDocID, msg.DocType, msg.LocalPath, false, msg.MessageID, msg.IsOpen == "1");
                                }
                                else if (msg.Type == Message.MessageTypes.Export)
                                {
                                    sinq.Provider.RequestManualFileDownload(msg.GDocID, msg.DocType, msg.LocalPath, true, msg.MessageID, msg.IsOpen == "1");
                                }
                                else
                                {
                                    // The remaining type in this branch is DownloadPDF, handled as
                                    // an export download.
                                    sinq.Provider.RequestManualFileDownload(msg.GDocID, msg.DocType, msg.LocalPath, true, msg.MessageID, msg.IsOpen == "1");
                                }
                                // Only a path ending in .gartelix is deleted; ParseMessage leaves
                                // Path as the .message file for most commands and makes it a URL
                                // for DownloadAsPDF.
                                if (msg.Path.EndsWith(".gartelix"))
                                {
                                    try
                                    {
                                        if (File.Exists(msg.Path))
                                        {
                                            File.Delete(msg.Path);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DBG.ERROR(ex.ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.mSourceQ.Enqueue(msg, msg.Path);
                            return;
                        }
                    }
                }
            }
            else if (e.ChangeMessage.ChangeType == ChangeType.Changed ||
                e.ChangeMessage.ChangeType == ChangeType.Renamed ||
                e.ChangeMessage.ChangeType == ChangeType.Created)
            {
                // Directories are ignored here; only file events are queued.
                if (!Directory.Exists(filePath))
                {
                    Message msg = new Message(e);

                    if (IsNeverQueued(filePath))
                    {
                        return;
                    }

                    // A file the sync is writing itself (a download) is no local change; the path
                    // leaves the ignore list soon after, long before DoWork takes the change.
                    if (mIgnoreChangeActivityList.Contains(filePath.ToLower()))
                    {
                        DBG.INFO("mChangeManager_Notify - skipped: " + filePath + " is in mIgnoreChangeActivityList");
                        return;
                    }

                    // For non-premium users, file changes are queued only while the fixed-id
                    // instance is loaded and OnlineNow returns false.
                    if (!GoogleDocsMetadataManager.Instance.IsPremiumUser)
                    {
                        ProviderInstance pi = GetProviderInstance(new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B"));
                        if (pi == null || pi.OnlineNow())
                        {
                            return;
                        }
                    }

                    DBG.INFO("mSourceQ:Enqueuing " + e.ChangeMessage.ChangeType + " file: " + e.ChangeMessage.Path);

                    //Check to see if this file was imported;  if it was, then we will upload it to Google Docs, converting it in
                    //the process.

                    if (this.mImportedFilesList.ContainsKey(filePath.ToLower()))
                    {
                        // Keys were lower-cased by UpdateImportedFile; a type other than the three
                        // leaves ManualDocType unset.
                        string type = this.mImportedFilesList[filePath.ToLower()];
                        if (type == "doc")
                        {
                            msg.ManualDocType = Google.Documents.Document.DocumentType.Document;
                        }
                        else if (type == "xls")
                        {
                            msg.ManualDocType = Google.Documents.Document.DocumentType.Spreadsheet;
                        }
                        else if (type == "ppt")
                        {
                            msg.ManualDocType = Google.Documents.Document.DocumentType.Presentation;
                        }
                    }

                    // Keyed by path; the message was built from the event before any of the checks
                    // above ran.
                    this.mSourceQ.Enqueue(msg, msg.Path);
                }
            }
        }

        /// <summary>
        /// Reads a .message XML file whose name must be a Guid, which becomes MessageID; any other
        /// name throws, is logged and yields null. Missing elements read as empty strings, and the
        /// command picks the message type; unknown commands return a message with no Type set here.
        /// The two open commands raise OnNotifyGDriveActivity, delete the file and return null.
        /// </summary>
        private Message ParseMessage(string path)
        {
            Message msg = null;
            try
            {
                if (File.Exists(path))
                {
                    Guid temMessageID = new Guid(Path.GetFileNameWithoutExtension(path));
                    StreamReader oReader = new StreamReader(path, Encoding.UTF8);
                    string xmlBuf = oReader.ReadToEnd();
                    oReader.Close();
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external entities and DTDs referenced by the XML are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlBuf);

                    string gsBucketRoot = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
                    string cmd = string.Empty;
                    string realname = string.Empty;
                    string srcname = string.Empty;
                    string localpath = string.Empty;
                    string gdocid = string.Empty;
                    string doctype = string.Empty;
                    string parentfolderid = string.Empty;
                    string isOpen = string.Empty;
                    string localdir = string.Empty;
                    string isroot = string.Empty;
                    string isconvert = string.Empty;
                   
                    XmlNode node = doc.SelectSingleNode("/message/command");
                    if (node != null) cmd = node.InnerText;
                    node = doc.SelectSingleNode("/message/realname");
                    if (node != null) realname = node.InnerText;
                    node = doc.SelectSingleNode("/message/srcname");
                    if (node != null) srcname = node.InnerText;
                    node = doc.SelectSingleNode("/message/localpath");
                    if (node != null) localpath = node.InnerText;
                    node = doc.SelectSingleNode("/message/gdocid");
                    if (node != null) gdocid = node.InnerText;
                    node = doc.SelectSingleNode("/message/doctype");
                    if (node != null) doctype = node.InnerText;
                    node = doc.SelectSingleNode("/message/parentfolderid");
                    if (node != null) parentfolderid = node.InnerText;
                    node = doc.SelectSingleNode("/message/isopen");
                    if (node != null) isOpen = node.InnerText;
                    node = doc.SelectSingleNode("/message/localdir");
                    if (node != null) localdir = node.InnerText;
                    node = doc.SelectSingleNode("/message/isroot");
                    if (node != null) isroot = node.InnerText;
                    node = doc.SelectSingleNode("/message/isconvert");
                    if (node != null) isconvert = node.InnerText;

                    msg = new Message();
                    msg.Name = realname;
                    // Path starts as the .message file itself; CreateFile and DownloadAsPDF
                    // replace it.
                    msg.Path = path;
                    msg.LocalPath = localpath;
                    msg.MessageID = temMessageID;
                    msg.LastUpdatedTime = DateTime.Now;
                    msg.Provider = Guid.Empty;
                    msg.Rule = Guid.Empty;
                    msg.GDocID = gdocid;
                    msg.GParentDocID = parentfolderid;
                    msg.Command = cmd;
                    msg.AdditionalInfo = localdir;
                    if (cmd == "CreateFolder")
                    {
                        msg.Type = Message.MessageTypes.Created;
                    }
                    else if (cmd == "RemoveFolder")
                    {
                        msg.Type = Message.MessageTypes.Deleted;
                    }
                    else if (cmd == "RenameFolder")
                    {
                        msg.Type = Message.MessageTypes.Renamed;
                    }
                    else if (cmd == "CreateFile")
                    {
                        // For CreateFile, Path becomes the source file and MetaData ends up
                        // holding the isconvert flag; "1" drops the extension from Name, so
                        // "Plan.docx" becomes "Plan".
                        msg.MetaData = msg.Path;
                        msg.Path = srcname;
                        msg.MetaData = isconvert;
                        if( isconvert == "1" )
                        {
                            msg.Name = Path.GetFileNameWithoutExtension(msg.Name);
                        }
                        msg.Type = Message.MessageTypes.Created;
                    }
                    else if (cmd == "RenameFile")
                    {
                        msg.Type = Message.MessageTypes.Renamed;
                    }
                    else if (cmd == "MoveFile")
                    {
                        msg.MetaData = isroot;
                        msg.Type = Message.MessageTypes.MoveFile;
                    }
                    else if (cmd == "MoveFolder")
                    {
                        msg.MetaData = isroot;
                        msg.Type = Message.MessageTypes.MoveFolder;
                    }
                    else if (cmd == "StarFile")
                    {
                        msg.Type = Message.MessageTypes.Changed;
                    }
                    else if (cmd == "HideFile")
                    {
                        msg.Type = Message.MessageTypes.Changed;
                    }
                    else if (cmd == "DeleteFile")
                    {
                        msg.Type = Message.MessageTypes.Deleted;
                    }
                    else if (cmd == "DownloadFile")
                    {
                        msg.IsOpen = isOpen;
                        msg.Type = Message.MessageTypes.DownloadFile;
                        // An unknown doctype leaves DocType unset instead of throwing.
                        if (Enum.IsDefined(typeof(Google.Documents.Document.DocumentType), doctype))
                        {
                            msg.DocType = (Google.Documents.Document.DocumentType)Enum.Parse(typeof(Google.Documents.Document.DocumentType), doctype, true);
                        }
                    }
                    else if (cmd == "DownloadAsPDF")
                    {
                        msg.IsOpen = isOpen;
                        // "Report.lnk" becomes "Report"; Path becomes the export URL built from
                        // gdocid, so the message no longer points at the .message file.
                        msg.Name = realname.Replace(".lnk", "");
                        msg.LocalPath = localpath;
                        msg.Path = string.Format(@"https://docs.google.com/feeds/download/documents/Export?docId={0}", gdocid);
                        msg.Type = Message.MessageTypes.DownloadPDF;
                        msg.DocType = Google.Documents.Document.DocumentType.PDF;
                    }
                    else if (cmd == "CreateAsNewDocument" || cmd == "CreateAsNewSpreadsheet" || cmd == "CreateAsNewPresentation")
                    {
                        msg.Name = realname.Replace(".lnk", "");
                        msg.LocalPath = localpath;
                        msg.Path = localpath;
                        // All three CreateAsNew commands become Export, with Path set to the local
                        // file.
                        msg.Type = Message.MessageTypes.Export;
                        if (Enum.IsDefined(typeof(Google.Documents.Document.DocumentType), doctype))
                        {
                            msg.DocType = (Google.Documents.Document.DocumentType)Enum.Parse(typeof(Google.Documents.Document.DocumentType), doctype, true);
                        }
                    }
                    else if (cmd == "OpenLocalFile")
                    {
                        if (OnNotifyGDriveActivity != null)
                        {
                            OnNotifyGDriveActivity(this, GDriveActivities.OpenLocalFile);
                        }
                        // msg.Path is still the .message file here, so the command file itself is
                        // removed.
                        if (File.Exists(msg.Path))
                        {
                            File.Delete(msg.Path);
                        }
                        msg = null;
                    }
                    else if (cmd == "OpenRemoteFile")
                    {
                        if (OnNotifyGDriveActivity != null)
                        {
                            OnNotifyGDriveActivity(this, GDriveActivities.OpenRemoteFile);
                        }
                        if (File.Exists(msg.Path))
                        {
                            File.Delete(msg.Path);
                        }
                        msg = null;
                    }
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }

            return msg;
        }
        #region IDisposable Members

        /// <summary>
        /// Returning null gives the remoting object an infinite lease, so it lives as long as its
        /// application domain.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");
            return null;
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.IsDisposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Only the managed path disposes instances; the worker thread is not touched
                    // here, Stop is what ends it.
                    if (mProviderInstances != null)
                    {
                        foreach (ProviderInstance instance in mProviderInstances.Values)
                        {
                            try
                            {
                                // Each instance is disposed in its own try so one failure does not
                                // skip the rest.
                                instance.Dispose();
                            }
                            catch (Exception ex)
                            {
                                DBG.ERROR("EngineController::Dispose() - " + ex.ToString());
                            }
                        }
                    }
                }

                // Note disposing has been done.
                this.IsDisposed = true;
            }
        }

        #endregion
    }
}
