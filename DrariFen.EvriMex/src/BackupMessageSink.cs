/*
 * Messages pass through the sink in one direction per worker: ProcessUploadQueues and
 * ProcessDownloadQueues both run Work, which picks that direction's staged, pre-input, input,
 * output and retry queues and loops while bRunning is set. Work calls Process for one message per
 * pass; Process calls the provider, maps its result through ToSinkResult and routes the message.
 * Process sets mCurrentUpload and mCurrentDownload while a call is under way, and GetWorking reads
 * them from other threads. RssPollingRequest stamps mLastPoll, which the download loop reads to
 * space its polls.
 */
using System;
using System.Collections;
using System.Threading;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.Providers;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Works a plan's queues, one worker per direction. Each pass moves what the plan staged into
    /// the pre-input queue, the pre-input queue into the input queue (and, when ProcessRetryQueue
    /// is raised, the retry queue back to the pre-input queue), then hands the oldest input
    /// message to the provider once it is ready. A message the provider took goes to the output
    /// queue; one it failed goes to the error log and, unless it can never succeed, to the retry
    /// queue. The download worker also asks the plan to poll the store while polling is enabled,
    /// every [AutoShareSettings] RssFeedPollingInterval seconds of BackMeUp.xml.
    /// </summary>
    [CLSCompliant(false)]
    public class BackupMessageSink : MessageSink
    {
        /// <summary>
        /// Used when the RssFeedPollingInterval setting cannot be read.
        /// </summary>
        private const int DefaultPollingIntervalSeconds = 60;

        private bool mRssPollingEnabled;
        /// <summary>
        /// MinValue makes the download worker poll on its first pass once polling is enabled.
        /// </summary>
        private DateTime mLastPoll = DateTime.MinValue;
        /// <summary>
        /// Each is written only by its own direction's worker in Process and is cleared in its
        /// finally block.
        /// </summary>
        private Message mCurrentUpload;
        private Message mCurrentDownload;

        public BackupMessageSink(ProviderInstance instance,
            IMessageQueue inQueue_Upload, IMessageQueue outQueue_Upload, IMessageQueue retryQueue_Upload, IMessageQueue preInQueue_Upload,
            IMessageQueue inQueue_Download, IMessageQueue outQueue_Download, IMessageQueue retryQueue_Download, IMessageQueue preInQueue_Download)
            : base(instance, inQueue_Upload, outQueue_Upload, retryQueue_Upload, preInQueue_Upload,
                   inQueue_Download, outQueue_Download, retryQueue_Download, preInQueue_Download)
        {
        }

        /// <summary>
        /// True on the download worker, so that the provider's events can be told apart by
        /// direction.
        /// </summary>
        public bool IsDownloadWorker
        {
            get { return mWorkerDownloadThread != null && Thread.CurrentThread == mWorkerDownloadThread; }
        }

        /// <summary>
        /// The messages being processed now.
        /// </summary>
        public ArrayList GetWorking()
        {
            ArrayList working = new ArrayList();
            // Each field is read once into a local, so a worker clearing it between the null check
            // and Add cannot put null into the list.
            Message up = mCurrentUpload, down = mCurrentDownload;
            if (up != null) working.Add(up);
            if (down != null) working.Add(down);
            return working;
        }

        public override void RssPollingRequest()
        {
            try
            {
                // The time is stamped before the call, so a poll that throws or finds the plan not
                // ready still waits a full interval before the next try. Exceptions other than
                // NotReadyException reach Work's handler, which logs and sleeps.
                mLastPoll = DateTime.Now;
                mProviderInstance.DoRSSPolling();
            }
            catch (NotReadyException)
            {
                DBG.INFO("BackupMessageSink::RssPollingRequest() - " + mProviderInstance.Name + " is not configured yet");
            }
        }

        public override void RssPollingEnabled(bool enabled)
        {
            mRssPollingEnabled = enabled;
        }

        protected override void ProcessUploadQueues()
        {
            Work(false);
        }

        protected override void ProcessDownloadQueues()
        {
            Work(true);
        }

        private void Work(bool download)
        {
            Queue staged = download ? mProviderInstance.ItemsForPreInQ_Download : mProviderInstance.ItemsForPreInQ_Upload;
            IMessageQueue preInQ = download ? mPreInQ_Download : mPreInQ_Upload;
            IMessageQueue inQ = download ? mInQ_Download : mInQ_Upload;
            IMessageQueue outQ = download ? mOutQ_Download : mOutQ_Upload;
            IMessageQueue retryQ = download ? mRetryQ_Download : mRetryQ_Upload;

            try
            {
                while (bRunning)
                {
                    try
                    {
                        // The count check and the move share one lock on SyncRoot, so the move
                        // sees the same queue contents that the check saw, as far as other code
                        // takes the same lock.
                        lock (staged.SyncRoot)
                        {
                            if (staged.Count > 0)
                                preInQ.AddMessagesFromQueue(staged);
                        }

                        // Only the upload worker acts on the flag, and it empties both directions'
                        // retry queues; download messages land in the download pre-input queue for
                        // the download worker's next pass. Clearing the flag first means a request
                        // raised during the move is kept for the next pass.
                        if (!download && ProcessRetryQueue)
                        {
                            ProcessRetryQueue = false;
                            MoveAll(mRetryQ_Upload, preInQ);
                            MoveAll(mRetryQ_Download, mPreInQ_Download);
                        }

                        MoveAll(preInQ, inQ);

                        // Example: with a 60 second interval and a last poll at 10:00:00, the next
                        // poll happens on the first pass after 10:01:00, which can be up to one
                        // mSleepInterval wait late.
                        if (download && mRssPollingEnabled && DateTime.Now - mLastPoll > PollingInterval())
                            RssPollingRequest();

                        SetStatus(CalculateStatus());

                        Message msg = null;
                        // If the provider is not ready, messages stay in the input queue and the
                        // worker waits instead.
                        if (inQ.GetCount() > 0 && ProviderIsReadyToProcess(true))
                            msg = inQ.Dequeue();

                        if (msg == null)
                        {
                            // Waiting on the pre-input queue's handle lets a newly added message
                            // wake the worker before mSleepInterval runs out.
                            preInQ.GetWaitHandle().WaitOne(mSleepInterval, false);
                            continue;
                        }

                        Process(msg, download, outQ, retryQ);
                    }
                    catch (ThreadAbortException)
                    {
                        // The abort must reach the outer handler so that the loop ends.
                        throw;
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR("BackupMessageSink::Work() - " + mProviderInstance.Name + ": " + e.ToString());
                        // Any other failure is logged and followed by a sleep, so an error that
                        // repeats on every pass does not spin the thread.
                        Thread.Sleep(mSleepInterval);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Cancelling the abort lets the thread end by returning from Work.
                Thread.ResetAbort();
            }
        }

        private void Process(Message msg, bool download, IMessageQueue outQ, IMessageQueue retryQ)
        {
            ResultCode result;
            Exception error = null;

            if (download)
            {
                mCurrentDownload = msg;
                // The counter goes up before the provider call and down in the finally block, so
                // it stays balanced after an exception or an abort.
                Interlocked.Increment(ref mDownloadProcessingCount);
            }
            else
            {
                mCurrentUpload = msg;
                Interlocked.Increment(ref mUploadProcessingCount);
            }
            try
            {
                // IBackupProvider is checked first, so a provider that implements both interfaces
                // is called through Backup.
                if (mProvider is IBackupProvider)
                    result = ((IBackupProvider)mProvider).Backup(msg);
                else if (mProvider is ISyncProvider)
                    result = ((ISyncProvider)mProvider).HandleChangeEvent(msg);
                else
                    result = ResultCode.NotSupported;
            }
            catch (ThreadAbortException)
            {
                // The message goes back, so that it is not lost when the plan stops mid-file.
                retryQ.Enqueue(msg, msg.Path);
                throw;
            }
            catch (Exception e)
            {
                DBG.ERROR("BackupMessageSink::Process() - " + msg.Path + ": " + e.Message);
                // GeneralError has no case in ToSinkResult, so it becomes UnknownError and the
                // message is retried.
                result = ResultCode.GeneralError;
                error = e;
            }
            finally
            {
                if (download)
                {
                    Interlocked.Decrement(ref mDownloadProcessingCount);
                    mCurrentDownload = null;
                }
                else
                {
                    Interlocked.Decrement(ref mUploadProcessingCount);
                    mCurrentUpload = null;
                }
            }

            // Example: NothingToDo maps to BackedUp, so the message goes to the output queue like
            // a success.
            msg.Result = ToSinkResult(result);
            if (msg.Result == MessageSinkResultCode.BackedUp)
            {
                outQ.Enqueue(msg, msg.Path);
                // A success removes any error row the file got on an earlier failed attempt.
                mProviderInstance.ErrorDBRemove(msg.Path);
                return;
            }

            DBG.WARNING("BackupMessageSink::Process() - " + msg.Path + " failed: " + result);
            // With no exception to log, a ProviderException is built from the result name and the
            // path.
            mProviderInstance.ErrorDBAdd(msg, error != null ? error : new ProviderException(result.ToString(), msg.Path));
            // FileNotFound and RejectedError are logged and reported but dropped; NotSupported,
            // for instance, maps to RejectedError. Configuration, out-of-space, transient and
            // unknown failures go back for retry.
            if (msg.Result != MessageSinkResultCode.FileNotFound && msg.Result != MessageSinkResultCode.RejectedError)
                retryQ.Enqueue(msg, msg.Path);
            mProviderInstance.HUD.DoNotifyError(new ProviderEventArgs(msg.Path, result, error != null ? error.Message : result.ToString(), msg));
        }

        /// <summary>
        /// What a provider's result means for the message: done, or which kind of failure.
        /// </summary>
        private static MessageSinkResultCode ToSinkResult(ResultCode result)
        {
            switch (result)
            {
                case ResultCode.Success:
                case ResultCode.NothingToDo:
                case ResultCode.IgnoredNonFatal:
                case ResultCode.Info:
                    return MessageSinkResultCode.BackedUp;
                case ResultCode.FileNotFoundError:
                    return MessageSinkResultCode.FileNotFound;
                case ResultCode.OutOfSpaceError:
                case ResultCode.OutOfTempSpaceError:
                    return MessageSinkResultCode.OutOfSpaceError;
                case ResultCode.ConfigurationError:
                case ResultCode.AccountError:
                case ResultCode.InvalidPasswordError:
                case ResultCode.AuthorizationFailure:
                    return MessageSinkResultCode.ConfigurationError;
                case ResultCode.RejectedError:
                case ResultCode.NotSupported:
                    return MessageSinkResultCode.RejectedError;
                case ResultCode.RetryMe:
                case ResultCode.Timeout:
                case ResultCode.IOError:
                case ResultCode.Incomplete:
                    return MessageSinkResultCode.TransientError;
                default:
                    return MessageSinkResultCode.UnknownError;
            }
        }

        private static void MoveAll(IMessageQueue from, IMessageQueue to)
        {
            Message msg;
            // The null check ends the loop if Dequeue returns nothing even though GetCount
            // reported messages.
            while (from.GetCount() > 0 && (msg = from.Dequeue()) != null)
                to.Enqueue(msg, msg.Path);
        }

        private static TimeSpan PollingInterval()
        {
            int seconds = DefaultPollingIntervalSeconds;
            try
            {
                // The setting is read on each call, that is on every download pass while polling
                // is enabled, so a changed value applies without a restart; if reading it fails,
                // 60 seconds is used.
                seconds = ConfigManager.Instance.GetSettingInt(ConfigManager.ConfigFile.BackMeUpXML, BackMeUpConfigInfo.AutoShareSettingsSection,
                    BackMeUpConfigInfo.RssFeedPollingInterval, DefaultPollingIntervalSeconds);
            }
            catch (Exception e)
            {
                DBG.ERROR("BackupMessageSink::PollingInterval() - " + e.Message);
            }
            return TimeSpan.FromSeconds(seconds);
        }
    }
}
