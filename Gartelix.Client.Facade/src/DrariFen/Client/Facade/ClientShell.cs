/*
 * Provides the start-up and crash-handling frame for a Windows Forms client: a subclass supplies
 * the main window through CreateMainWindow and calls Run from its entry point. The constructor
 * sets up logging, DPI awareness, the UI culture and the floating-point control word. Run hooks
 * the global exception handlers, honours a silent start flag and lets only one instance go on to
 * DoMain. DoMain calls Initialize (IPC remoting channel, then the two settings files), creates the
 * facade and runs the message loop, disposing the facade when the loop ends. Both exception
 * handlers skip certain exception types, and for the rest raise NotifyAppCrashed and offer an
 * error report dialog.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.Reflection;
using System.Resources;
using System.Collections;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using DrariFen.Utility;
using DrariFen.EvriMex.DataAccess;
using System.Globalization;

namespace DrariFen.Client.Facade
{
    /// <summary>
    /// This class encapsulates the UI construction task for
    /// the client application.  Clients should subclass this
    /// to provide the appropriate main window (e.g. tray app, normal app).
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public abstract class ClientShell
    {
        #region Native define and P/Invokes

        // floating point hardware flag to avoid OverflowException in subtractions (mask events)
        [DllImport("msvcrt.dll")]
        static extern int _controlfp(int IN_New, int IN_Mask);

        const int _MCW_EW = 0x0008001F;
        const int _EM_INVALID = 0x10;


        /// <summary>
        /// This entry point exists only on Vista and later, so it is reached only behind the
        /// constructor's version check and inside EnableDpiAware's catch-all.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetProcessDPIAware();

        #endregion

        #region overrides

        /// <summary>
        /// Main window construction task. Clients should
        /// override this to provide an appropriate main window.
        /// </summary>
        /// <returns>A form suitable for use as the application main window.</returns>
        protected abstract Form CreateMainWindow(string[] args);

        #endregion

        #region Public Events
        /// <summary>
        /// Raised by both exception handlers just before the error report dialog, and only for
        /// exceptions they do not skip.
        /// </summary>
        public delegate void AppCrashNotifyHandler();
        public event AppCrashNotifyHandler NotifyAppCrashed;

        #endregion

        #region accessors

        /// <summary>
        /// Null until DoMain creates the facade, and disposed when the message loop ends, so it is
        /// usable only while CreateMainWindow and its window are running.
        /// </summary>
        public Gartelix.Client.Facade.IGartelixClientFacade Facade
        {
            get
            {
                return mFacade;
            }
        }
        /// <summary>
        /// Both settings properties stay null until Initialize has run LoadSettings inside DoMain.
        /// </summary>
        public DrariFen.Utility.Settings BackupSettings
        {
            get
            {
                return mBackupSettings;
            }
        }

        public DrariFen.Utility.Settings UserSettings
        {
            get
            {
                return mUserSettings;
            }
        }
        #endregion

        #region main application entrypoint helper
        /// <summary>
        /// Looked up in the assembly that contains ClientShell, not the subclass's assembly; used
        /// only for the corrupted-installation message.
        /// </summary>
        private ResourceManager resourcesFormStrings = new ResourceManager("Gartelix.Client.FormStrings", Assembly.GetExecutingAssembly());

        protected ClientShell()
        {

            // Logging is best effort: if the listener cannot be added, start-up continues without
            // it.
            try
            {
                DBG.AddListener("MiviTec.exe.log");
            }
            catch
            {
            }
            if (System.Environment.OSVersion.Version.Major >= 6) // Larger then or equal to Windows Vista
            {
                DBG.INFO("Enabling Application DPI aware");

                //We are setting our application as system-DPI-aware
                EnableDpiAware();
            }

            // If the CurrentUICulture setting is absent, the CultureInfo constructor receives null
            // and throws, so the shell cannot be constructed.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

            // Only the bits in the mask 0x10 change; since 0x0008001F & 0x10 = 0x10, the
            // invalid-operation bit is set, which masks that floating-point exception and leaves
            // every other bit as it was.
            _controlfp(_MCW_EW, _EM_INVALID);
        }

        protected void Run(string[] args)
        {


            // Handlers are attached first so failures in the instance check, initialization and
            // the message loop all reach them.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            // A thread's name can be set only once, so it is assigned only when still unnamed.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "Main";
            }


            string strAppId = System.Configuration.ConfigurationManager.AppSettings["ApplicationIdentifier"];

            string productName = ConfigurationManager.AppSettings["ProductName"];
            DBG.INFO(productName + " Main() - Application Identifier: " + strAppId);


            if (args.Length > 0)
            {
                ArgumentsParser arglist = new ArgumentsParser(args);
                string strSilent = arglist["silent"];
                // The value must be exactly the lowercase true, because CompareTo is
                // case-sensitive and True does not match; with automatic start off, Run returns
                // before the instance check and nothing is shown.
                if (strSilent != null && strSilent.Length > 0 && strSilent.CompareTo("true") == 0)
                {
                    if (ConfigManager.Instance.StartAutomatically == false)
                    {
                        return;
                    }
                }

            }

            // The SingleInstance object stays alive for the whole of DoMain and is disposed only
            // after the message loop returns; a second process calls RaiseOtherProcess instead and
            // builds no UI.
            using (SingleInstance si = new SingleInstance(strAppId))
            {
                if (si.IsSingleInstance)
                {
                    DoMain(args);
                }
                else
                {
                    si.RaiseOtherProcess();
                }
            }
        }

        protected virtual void DoMain(string[] args)
        {
            // Enable visual styles on Windows XP and later.
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT &&
                (System.Environment.OSVersion.Version.Major > 5 ||
                 (System.Environment.OSVersion.Version.Major == 5 &&
                  System.Environment.OSVersion.Version.Minor > 0)))
            {
                // The preceding test admits Windows NT 5.1 and later: 5.1 passes through Minor > 0
                // and 6.0 through Major > 5, while 5.0 is excluded.
                Application.EnableVisualStyles();
            }
            Application.DoEvents();

            try
            {
                ArgumentsParser.Parse(args);

                ArgumentsParser parser = new ArgumentsParser(args);

                // The remoting channel and settings must exist before the facade is built and
                // CreateMainWindow runs, so the window can read Facade, UserSettings and
                // BackupSettings.
                Initialize();

                mFacade = new Gartelix.Client.Facade.GartelixClientFacade();

                // Application.Run blocks until the main window closes; any exception other than
                // TypeInitializationException leaves DoMain after the finally block.
                Application.Run(CreateMainWindow(args));
            }
            catch (TypeInitializationException e)
            {
                DBG.ERROR(e.ToString());
                // The App Name setting fills the first placeholder of the resource text, and the
                // box is shown without an owner window.
                string strMessage = string.Format(resourcesFormStrings.GetString("mCorruptedInstallation.Text"), ConfigurationManager.AppSettings["App Name"]);
                MessageBox.Show(null, strMessage, resourcesFormStrings.GetString("mCorruptedInstallationCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The null check covers failures in Initialize or the facade constructor, which
                // happen before mFacade is assigned.
                if (mFacade != null)
                {
                    mFacade.Dispose();
                }
            }
        }
        #endregion

        #region initialization helper
        /// <summary>
        /// Every exception is swallowed, so a failure only leaves the process DPI-unaware; a false
        /// return is logged but not retried.
        /// </summary>
        public static void EnableDpiAware()
        {
            try
            {
                bool ok = SetProcessDPIAware();
                if ( !ok )
                {
                    DBG.ERROR("SetProcessDPIAware() returned false");
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Overrides should call this base method, or no remoting channel is registered and the
        /// settings stay null.
        /// </summary>
        protected virtual void Initialize()
        {
            DBG.INFO("Beginning initialization");

            DBG.INFO("Initializing remoting...");
            InitializeRemoting();

            DBG.INFO("Loading Settings");
            LoadSettings();
        }

        #region private methods
        /// <summary>
        /// One IPC channel acts as both client and server; the server formatter uses
        /// TypeFilterLevel.Full for incoming calls.
        /// </summary>
        private void InitializeRemoting()
        {
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

			IDictionary props = new Hashtable();            
            string strTempName = ConfigurationManager.AppSettings["Remoting Name"];
			// DoMain and Run do not catch ConfigurationErrorsException, so a missing or empty
			// Remoting Name ends start-up.
			if((strTempName == null)||(strTempName.Length == 0))
			{
				throw new ConfigurationErrorsException("Missing required setting in app.config: 'Remoting Name'");
			}
			props["name"] = strTempName;

            // The pipe name comes from the same Remoting Name setting as the channel name, so both
            // properties carry one value.
            string strPipeName = ConfigurationManager.AppSettings["Remoting Name"];
			if((strPipeName == null)||(strPipeName.Length == 0))
			{
				throw new ConfigurationErrorsException("Missing required setting in app.config: 'Remoting Name'");
			}
            props["pipe"] = strPipeName;

            // Setting authorizedGroup to the current Windows account name restricts connections to
            // processes running as that user.
            string account = WindowsIdentity.GetCurrent().Name;
            props["authorizedGroup"] = account;

            props["exclusiveAddressUse"] = false;

            DBG.INFO("ClientShell::InitializeRemoting() - Remoting channel/port name = " + props["name"].ToString() + ", Account name = " + account);

            IpcChannel channel = new IpcChannel(props, clientProvider, serverProvider);

            // Registering a second channel under the same name throws, so Initialize must run only
            // once per process.
            ChannelServices.RegisterChannel(channel, false);
        }
        private void LoadSettings()
        {
            // Backup settings come from the application's config folder and user settings from the
            // per-user data folder, both resolved through ConfigManager.
            mBackupSettings = new Settings(string.Empty, ConfigManager.Instance.PathToConfig(@"config\BackMeUp.xml"));

            mUserSettings = new Settings(string.Empty, ConfigManager.Instance.PathToUserData("UserPrefs.xml"));
        }
        #endregion
        #endregion

        #region exception handling
        /// <summary>
        /// Handles UI-thread exceptions: ExternalException and its subclasses, ArithmeticException
        /// and ObjectDisposedException are logged and the app keeps running; anything else is
        /// reported and then ends the application.
        /// </summary>
        protected void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            DBG.ERROR("ClientShell::Application_ThreadException() - " + e.Exception.ToString());

            if (e.Exception is System.Runtime.InteropServices.ExternalException)
            {
                DBG.INFO("ClientShell::Application_ThreadException() - Ignoring System.Runtime.InteropServices.ExternalException");
                return;
            }

            if (e.Exception is ArithmeticException)
            {
                DBG.INFO("ClientShell::Application_ThreadException() - Arithmetic exception: spyware installed?");
                return;
            }
            if (e.Exception is ObjectDisposedException)
            {
                DBG.INFO("ClientShell::Application_ThreadException() - ObjectDisposed exception: Trying to access a non-existent item");
                return;
            }
            // Failures while notifying, showing the dialog or submitting are only logged, so the
            // Exit below still runs.
            try
            {
                if (NotifyAppCrashed != null)
                {
                    NotifyAppCrashed();
                }

                ErrorReportForm dlgExceptionReport = new ErrorReportForm(e.Exception);
                DialogResult result = dlgExceptionReport.ShowDialog();

                if (result == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // Submitting happens only when the user confirms with OK, after Description is
                    // copied into UserDescription.
                    dlgExceptionReport.Report.UserDescription = dlgExceptionReport.Report.Description;
                    dlgExceptionReport.Report.Submit();

                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception)
            {
                DrariFen.Utility.DBG.ERROR("ClientShell::Application_ThreadException() - Unable to send error report");
            }

            // Ending the message loop lets DoMain's finally block dispose the facade.
            Application.Exit();
        }

        /// <summary>
        /// Unlike the UI-thread handler, this one never calls Application.Exit; it skips
        /// ThreadAbortException, ArithmeticException, IOException and WebException and offers the
        /// report dialog for the rest.
        /// </summary>
        protected void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            DBG.ERROR("ClientShell::CurrentDomain_UnhandledException() - " + e.ExceptionObject.ToString());

            if (e.ExceptionObject is ThreadAbortException)
            {
                DBG.INFO("ClientShell::CurrentDomain_UnhandledException() - A thread is aborting: " + e.ExceptionObject.ToString());
                return;
            }

            if (e.ExceptionObject is ArithmeticException)
            {
                DBG.INFO("ClientShell::CurrentDomain_UnhandledException() - Arithmetic exception: spyware installed?");
                return;
            }

            // Squelch I/O exceptions
            if (e.ExceptionObject is System.IO.IOException)
            {
                DBG.INFO("ClientShell::CurrentDomain_UnhandledException() - IO exception: " + e.ExceptionObject.ToString());
                return;
            }
            // Web exceptions are logged only at verbose level, under the same IO exception label.
            if (e.ExceptionObject is System.Net.WebException)
            {
                DBG.VERBOSE("ClientShell::CurrentDomain_UnhandledException() - IO exception: " + e.ExceptionObject.ToString());
                return;
            }

            try
            {
                if (NotifyAppCrashed != null)
                {
                    NotifyAppCrashed();
                }

                ErrorReportForm dlgExceptionReport = new ErrorReportForm((Exception)e.ExceptionObject);
                DialogResult result = dlgExceptionReport.ShowDialog();

                if (result == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    dlgExceptionReport.Report.UserDescription = dlgExceptionReport.Report.Description;
                    dlgExceptionReport.Report.Submit();

                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception)
            {
                DrariFen.Utility.DBG.ERROR("ClientShell::CurrentDomain_UnhandledException() - Unable to send error report");
            }
        }
        #endregion

        #region data
        /// <summary>
        /// Protected so subclasses can reach the facade directly; DoMain assigns it and disposes
        /// it.
        /// </summary>
        protected Gartelix.Client.Facade.IGartelixClientFacade mFacade;
        private DrariFen.Utility.Settings mBackupSettings;
        private DrariFen.Utility.Settings mUserSettings;
        #endregion
    }
}
