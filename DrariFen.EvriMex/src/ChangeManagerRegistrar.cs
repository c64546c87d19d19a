using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Diagnostics;
using System.Threading;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// Manages the registration\unregistration of the ChangeManager into the Remoting table
    /// </summary>
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust"),
         System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class ChangeManagerRegistrar
    {
        private ChangeManager mChangeManager;
        private ObjRef mObjRef;
        private IChannel mChannel;
        private string mName;

        public ChangeManagerRegistrar(ChangeManager cm, string registryName)
        {
            mChangeManager = cm;
            mName = registryName;

            // create the  Server Channel Sink service provider
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            // create the client Channel Sink service provider
            BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
            // create a dictionary to pass channel attributes to the constructor
            IDictionary myDict = new Hashtable();
            myDict["name"] = "Gartelix_Service";
            myDict["portName"] = "Gartelix_Service";
            // Subscribers to Notify hand over delegates (Full), so only this user may connect.
            myDict["authorizedGroup"] = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            // try to open a server up to 5 times
            for (int out_attempts_server = 0; out_attempts_server < 5; out_attempts_server++)
            {
                try
                {
                    IpcChannel chan = new IpcChannel(myDict, clientProvider, serverProvider);
                    mChannel = chan;
                }
                catch (Exception ex)
                {
                    DBG.ERROR(ex.ToString());
                    Thread.Sleep(2000); // sleep for 2 seconds before retrying
                    continue;
                }
                break;  // we got here w/o an exception => we're done
            }
            // we tried enough times, time to give up
            if (mChannel == null)
            {
                DBG.ERROR("Failed to open channel.");
                throw new DrariFenException("Failed to open channel.");
            }
            // once we've got the channel, we must register it
            ChannelServices.RegisterChannel(mChannel, false);
        }

        public void Register()
        {

            // Instruct remoting to make our object remotable via the specified name
            mObjRef = RemotingServices.Marshal(mChangeManager, mName);
            DBG.VERBOSE("Marshalled object at: " + mObjRef.URI);
            // Ensure we have a valid URI
            System.Diagnostics.Trace.Assert(mObjRef.URI.EndsWith(mName));
        }

        public void Unregister()
        {
            RemotingServices.Disconnect(mChangeManager);
        }
    }
}
