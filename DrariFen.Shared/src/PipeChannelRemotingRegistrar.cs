/*
 * Keeps one process-wide IPC remoting channel and publishes objects over it. RegisterChannel must
 * run first: it builds a named-pipe IpcChannel that only the current Windows account may open,
 * with binary formatters on both sides, and registers it with ChannelServices. Later calls do
 * nothing while a channel is held. RegisterObject and UnregisterObject then publish objects under
 * a URI name and disconnect them again through their ObjRef. UnregisterChannel, and Dispose
 * through it, release the channel so that another can be registered.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using DrariFen.Utility;

namespace DrariFen.Shared
{
    /// <summary>
    /// A class which provides services by which objects may be registered with
    /// the CLR remoting framework.
    /// </summary>
    public class PipeChannelRemotingRegistrar : IDisposable
    {
        #region Class variables
        /// <summary>
        /// The only instance; the constructor is private, so every caller shares this instance's
        /// channel state.
        /// </summary>
        public static readonly PipeChannelRemotingRegistrar Instance = new PipeChannelRemotingRegistrar();
        #endregion

        #region Instance variables

        private bool IsDisposed = false;
        /// <summary>
        /// Null while no channel is registered; RegisterChannel and UnregisterChannel both test it,
        /// so a second register is ignored and a second unregister does nothing.
        /// </summary>
        private IChannel mChannel;
        /// <summary>
        /// Kept only for the failure message in RegisterChannel.
        /// </summary>
        private string mChannelName;

        #endregion
        private PipeChannelRemotingRegistrar() { }

        public void RegisterChannel(string channelName)
        {
            // The name checks come after this return, so once a channel is held even a null or
            // empty name is accepted and ignored.
            if (mChannel != null)
            {
                return;
            }

            if (channelName == null) throw new ArgumentNullException("channelName");
            if (channelName.Length == 0) throw new ArgumentException("channelName may not be empty");

            mChannelName = channelName;

            // TypeFilterLevel.Low keeps the server side's deserialization to the restricted set of
            // types that remoting allows at its low filter level.
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
            BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

            IDictionary properties = new Hashtable();

            properties["name"] = channelName;
            properties["portName"] = channelName;

            // Only the current user may connect.
            string ipcUserName = WindowsIdentity.GetCurrent().Name;
            properties["authorizedGroup"] = ipcUserName;

            // false - allow more than a single process to access the IPC channel
            properties["exclusiveAddressUse"] = false;

            DBG.INFO("PipeChannelRemotingRegistrar::RegisterChannel() - Remoting channel/port name = " + properties["name"].ToString() 
                + ", Account name = " + ipcUserName);

            for (int i = 0; i < 5; i++)
            {
                try
                {
                    mChannel = new IpcChannel(properties, clientProvider, serverProvider);
                }
                catch (SecurityException e)
                {
                    // A SecurityException is logged and rethrown; any other exception from the
                    // constructor passes straight out of the method unlogged.
                    DBG.ERROR(e.ToString());
                    // we are not allowed to access this port
                    throw;
                }
                break;
            }

            if (mChannel == null)
            {
                DBG.ERROR("Failed to open channel.");
                throw new ApplicationException("Failed to open remoting channel: " + mChannelName);
            }

            // The false argument turns off remoting's own channel security (ensureSecurity);
            // access to the pipe stays limited by authorizedGroup above.
            ChannelServices.RegisterChannel(mChannel, false);
        } // RegisterChannel()

        public void UnregisterChannel()
        {
            if (mChannel != null)
            {
                ChannelServices.UnregisterChannel(mChannel);
                mChannel = null;
            }
        }

        public ObjRef RegisterObject(MarshalByRefObject obj, string name)
        {
            // Marshal publishes obj under the URI name on the registered channels; callers keep
            // the returned ObjRef to pass to UnregisterObject later.
            ObjRef objRef = RemotingServices.Marshal(obj, name);
            DBG.VERBOSE("Marshalled object at: " + objRef.URI);

            // The returned URI must end with the requested name, or the assertion fails.
            Trace.Assert(objRef.URI.EndsWith(name));
            return objRef;
        }

        public void UnregisterObject(ObjRef objRef)
        {
            // Unmarshal turns the ObjRef back into an object reference so that Disconnect can stop
            // it being served remotely.
            RemotingServices.Disconnect((MarshalByRefObject)RemotingServices.Unmarshal(objRef));
        }

        ~PipeChannelRemotingRegistrar()
        {
            // From the finalizer only the flag is set; the channel is unregistered only through
            // Dispose().
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        // dispose of managed resources
                        UnregisterChannel();
                    }
                }
                finally
                {
                    // Set in finally, so that if UnregisterChannel throws, later Dispose calls
                    // still do nothing.
                    IsDisposed = true;
                }
            }
        }
    }
}
