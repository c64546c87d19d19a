using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System.Security.Principal;
using DrariFen.Utility;
using System.Threading;
using System.Configuration;
using System;
using System.Security.Permissions;

namespace DrariFen.BMU
{
    [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust"),
    PermissionSet(SecurityAction.LinkDemand,         Name="FullTrust")]
    public class BackupControllerRegistrar
    {
        private BMUEngineController mController;
        private ObjRef mObjRef;
        private IChannel mChannel;
        private string mName;

        public BackupControllerRegistrar(BMUEngineController controller, int registryPort, string registryName)
        {
            mController = controller;
            mName = registryName;

            BinaryServerFormatterSinkProvider serverProv = 
                new BinaryServerFormatterSinkProvider();
            serverProv.TypeFilterLevel = TypeFilterLevel.Full;
            
            // build an "anonymous" client channel
            BinaryClientFormatterSinkProvider clientProv = 
                new BinaryClientFormatterSinkProvider();
            IDictionary chanProps = new Hashtable();
            string sRemotingChannel = ConfigurationManager.AppSettings.Get("Gartelix.Server.RemotingChannel");
            if (sRemotingChannel == null)
                sRemotingChannel = "Gartelix_Service";
            sRemotingChannel = sRemotingChannel.Replace("{user}", Environment.UserName);

            chanProps["name"] = sRemotingChannel;
            chanProps["portName"] = sRemotingChannel;
            // The client subscribes to the controller's events, so the channel takes delegates
            // (Full). Only the user the channel is named for may connect: the engine runs in
            // that user's client.
            string objUserName = WindowsIdentity.GetCurrent().Name;

            chanProps["authorizedGroup"] = objUserName;
            chanProps["exclusiveAddressUse"] = false;
            DBG.INFO("BackupControllerRegistar::BackupControllerRegistar() - Remoting channel/port name = " 
                + chanProps["name"].ToString() + ", Account name = " + objUserName);
            // A channel of this name already open in this process (an engine host started before,
            // as after a log off and on) is used again: a second one cannot take the same port.
            mChannel = ChannelServices.GetChannel(sRemotingChannel);
            // try opening channel a few times
            for (int count = 0; mChannel == null && count < 5; count++)
            {
                try
                {
                    // Try to open a channel using our authenticated Ipc provider.

                    System.Runtime.Remoting.Channels.Ipc.IpcChannel channel = new
                        System.Runtime.Remoting.Channels.Ipc.IpcChannel(
                                                                chanProps,
                                                                clientProv,
                                                                serverProv);

                    mChannel = channel;

                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.ToString());
                    // might be restarting, the port may be
                    // a little slow to become unlocked, so we sleep
                    // for a few seconds and then retry.
                    Thread.Sleep(2000);
                    continue;
                }
                break;
            }

            if (mChannel == null)
            {
                DBG.ERROR("Failed to open channel.");
                throw new DrariFenException("Failed to open channel.");
            }

            if (ChannelServices.GetChannel(mChannel.ChannelName) == null)
            {
                ChannelServices.RegisterChannel(mChannel, false);
            }
        }

        public void Register()
        {
            mObjRef       = RemotingServices.Marshal(mController, mName);

            DBG.VERBOSE("Marshalled object at: " + mObjRef.URI); Trace.Assert(mObjRef.URI.EndsWith(mName));
        }

        public void Unregister()
        {
            RemotingServices.Disconnect(mController);
        }
    }
}
