using System;
using System.IO;
using DrariFen.Utility;

namespace Gartelix.Client.Facade {
    public class SyncUtilities {
        /// <summary>
        /// The folder that holds a job's databases (InstanceDir\&lt;instance id&gt;), where its
        /// "&lt;id&gt;-snapshot.db3" lies beside its queues.
        /// </summary>
        public static string GetSnapshotDBPath(string instanceID) {
            return Path.Combine(ConfigManager.Instance.InstanceDir, instanceID);
        }
    }
}
