/*
 * Registers a Greeter on a named IPC channel and calls it through a remoting proxy. It then
 * unregisters the object and expects the next call to throw RemotingException. The channel is
 * unregistered in finally, so later tests can register it again.
 */
using System;
using System.Runtime.Remoting;
using DrariFen.Shared;
using Xunit;

namespace Utility.Tests
{
    /// <summary>
    /// As a MarshalByRefObject, clients get a proxy and calls run in the registered instance.
    /// </summary>
    public class Greeter : MarshalByRefObject
    {
        public string Hello(string name)
        {
            return "Hello, " + name;
        }
    }

    [Collection("Utility")]
    public class SharedTests
    {
        [Fact]
        public void RegisteredObjectAnswersOverTheIpcChannel()
        {
            PipeChannelRemotingRegistrar.Instance.RegisterChannel("Tests");
            try
            {
                ObjRef objRef = PipeChannelRemotingRegistrar.Instance.RegisterObject(new Greeter(), "Greeter");

                Greeter remote = (Greeter)Activator.GetObject(typeof(Greeter), "ipc://Tests/Greeter");
                Assert.Equal("Hello, world", remote.Hello("world"));

                PipeChannelRemotingRegistrar.Instance.UnregisterObject(objRef);
                Assert.Throws<RemotingException>(() => remote.Hello("world"));
            }
            finally
            {
                PipeChannelRemotingRegistrar.Instance.UnregisterChannel();
            }
        }
    }
}
