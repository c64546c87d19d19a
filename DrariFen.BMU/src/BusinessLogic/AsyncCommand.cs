using System;
using System.Reflection;
using System.Resources;
using System.Threading;
using DrariFen.Utility;

namespace DrariFen.BMU.BusinessLogic
{
    /// <summary>
    /// A piece of work run on its own thread at the command's Priority. The work (DoCommand)
    /// reports through Notify and sets mDone when it finished; Cancel asks it to stop, and a
    /// command that stopped on a cancel reports "Cancelled" as its last event.
    /// </summary>
    public abstract class AsyncCommand
    {
        protected bool mDone = false;
        private volatile bool mCancelled = false;
        private ThreadPriority mPriority = ThreadPriority.Normal;
        private Thread mThread = null;

        public event ProgressEventHandler Notify;

        public ThreadPriority Priority
        {
            get { return mPriority; }
            set { mPriority = value; }
        }

        public bool Done
        {
            get { return mDone; }
        }

        public bool Cancelled
        {
            get { return mCancelled; }
        }

        protected abstract void DoCommand();

        public void Run()
        {
            mThread = new Thread(new ThreadStart(Execute));
            mThread.Name = GetType().Name;
            mThread.Priority = mPriority;
            mThread.IsBackground = true;
            mThread.Start();
        }

        public void Cancel()
        {
            mCancelled = true;
        }

        private void Execute()
        {
            try
            {
                DoCommand();
            }
            catch (Exception e)
            {
                DBG.ERROR(GetType().Name + "::DoCommand() - " + e.ToString());
            }
            if (mCancelled && !mDone)
            {
                ResourceManager strings = new ResourceManager("DrariFen.BMU.ReportProgress", Assembly.GetExecutingAssembly());
                ReportProgress(strings.GetString("Cancelled.Text"), 100, (int)SyncCommand.MessageTypes.Cancelled);
            }
        }

        protected internal void ReportProgress(ProgressEventArgs args)
        {
            ProgressEventHandler handler = Notify;
            if (handler != null)
                handler(this, args);
        }

        protected internal void ReportProgress(string message, int progress, int type)
        {
            ReportProgress(new ProgressEventArgs(message, progress, type));
        }
    }
}
