using System;

namespace Gartelix.Client.Facade {
    /// <summary>
    /// One entry of a job's activity or error log, as EnumActivityLog and EnumErrorLog hand it out.
    /// </summary>
    [Serializable]
    public class QueueElement {
    }
}
