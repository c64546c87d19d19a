using System;
using DrariFen.Utility;

namespace DrariFen.EvriMex.FileStore
{
    /// <summary>
    /// Held by the client while a user is signed in, from PerformApplicationInitialize until it is
    /// replaced. It stood for a file-store sync proxy published to other processes; nothing in
    /// this product connects to such a proxy (the engine runs in the client's own process and is
    /// reached through BMUService's channel), so it publishes nothing.
    /// </summary>
    public class FSStoreSyncProxyRegistrar : IDisposable
    {
        public FSStoreSyncProxyRegistrar()
        {
            DBG.VERBOSE("FSStoreSyncProxyRegistrar created");
        }

        public void Dispose()
        {
        }
    }
}
