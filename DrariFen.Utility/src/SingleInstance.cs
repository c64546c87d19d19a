using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DrariFen.Interop;

namespace DrariFen.Utility
{
    /// <summary>
    /// Keeps one instance of an application per user: the first holds a named mutex for the
    /// application id (and a lock on a file of that name in the temp folder, which Mono needs,
    /// since its named mutexes do not span processes). Later instances raise the first one: through
    /// its main window where the system gives one, else by touching a signal file beside the lock,
    /// which the first instance watches (RaiseOwnWindow).
    /// </summary>
    public class SingleInstance : IDisposable
    {
        private Mutex mMutex;
        private FileStream mLockFile;
        private bool mOwnsMutex;
        private bool mIsSingleInstance;
        private string mSignalPath;
        private FileSystemWatcher mSignalWatcher;

        /// <summary>
        /// Throws ApplicationException when the mutex belongs to another session or user and
        /// cannot be opened here.
        /// </summary>
        public SingleInstance(string applicationId)
        {
            try
            {
                mMutex = new Mutex(true, applicationId, out mOwnsMutex);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new ApplicationException("The application is already running in another session: " + applicationId, e);
            }

            mIsSingleInstance = mOwnsMutex;
            if (mIsSingleInstance)
            {
                try
                {
                    string lockPath = mSignalPath = Path.Combine(Path.GetTempPath(), applicationId.Replace('\\', '_').Replace('/', '_') + ".lock");
                    mLockFile = new FileStream(lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    mLockFile.Lock(0, 1);
                    mSignalWatcher = new FileSystemWatcher(Path.GetDirectoryName(lockPath), Path.GetFileName(lockPath) + ".raise");
                    mSignalWatcher.Created += delegate { RaiseOwnWindow(); };
                    mSignalWatcher.Changed += delegate { RaiseOwnWindow(); };
                    mSignalWatcher.EnableRaisingEvents = true;
                }
                catch (IOException)
                {
                    mIsSingleInstance = false;
                }
            }
        }

        public bool IsSingleInstance
        {
            get { return mIsSingleInstance; }
        }

        /// <summary>
        /// Brings the main window of another process of this program to the front, restoring it
        /// when minimised. Does nothing when none has a window.
        /// </summary>
        public void RaiseOtherProcess()
        {
            if (mSignalPath != null)
                File.WriteAllText(mSignalPath + ".raise", DateTime.Now.Ticks.ToString());
            Process current = Process.GetCurrentProcess();
            foreach (Process other in Process.GetProcessesByName(current.ProcessName))
            {
                if (other.Id == current.Id || other.MainWindowHandle == IntPtr.Zero)
                    continue;
                if (IsIconic(other.MainWindowHandle))
                    ShowWindowAsync(other.MainWindowHandle, SW_RESTORE);
                SetForegroundWindow(other.MainWindowHandle);
                break;
            }
        }

        /// <summary>
        /// Hands this process's monitor window (the one titled by the appSetting MonitorShellWindow,
        /// which the launcher looks for) the program's registered "Open" message ("Open" and the
        /// appSetting ProductName), as a second start's message reaches it on Windows.
        /// </summary>
        private static void RaiseOwnWindow()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Text != ConfigurationManager.AppSettings["MonitorShellWindow"])
                    continue;
                int open = (int)User32.RegisterWindowMessage("Open" + ConfigurationManager.AppSettings["ProductName"]);
                form.BeginInvoke((MethodInvoker)delegate
                {
                    typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { Message.Create(form.Handle, open, IntPtr.Zero, IntPtr.Zero) });
                });
                break;
            }
        }

        public void Dispose()
        {
            if (mSignalWatcher != null)
            {
                mSignalWatcher.Dispose();
                mSignalWatcher = null;
            }
            if (mLockFile != null)
            {
                mLockFile.Close();
                mLockFile = null;
            }
            if (mMutex != null)
            {
                if (mOwnsMutex)
                    mMutex.ReleaseMutex();
                mMutex.Close();
                mMutex = null;
            }
        }

        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
    }
}
