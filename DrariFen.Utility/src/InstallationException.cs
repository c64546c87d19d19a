using System;
using System.Runtime.Serialization;

namespace DrariFen.Utility
{
    /// <summary>
    /// Something the installer should have set up is missing: names the setting and the value
    /// found for it.
    /// </summary>
    [Serializable]
    public class InstallationException : Exception
    {
        public InstallationException(string setting, string value)
            : base(string.Format("Installation problem: {0} = {1}", setting, value))
        {
        }

        protected InstallationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
