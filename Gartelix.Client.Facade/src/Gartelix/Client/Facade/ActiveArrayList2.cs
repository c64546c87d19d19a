using System;
using System.Collections;

namespace Gartelix.Client.Facade {
    /// <summary>
    /// The list of QueueElement entries a job's log is read as.
    /// </summary>
    [Serializable]
    public class ActiveArrayList2 : ArrayList {
    }
}
