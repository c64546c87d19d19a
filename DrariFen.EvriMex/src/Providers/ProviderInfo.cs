using System;

namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// What the engine tells a provider about itself, from its RegisteredProviders.xml entry:
    /// Type is "Backup", "Photo Share", "Sync", "AutoShare" or "Connect"; TypeId is its GUID.
    /// </summary>
    [Serializable]
    public class ProviderInfo
    {
        public string Name;
        public string Type;
        public string Assembly;
        public string TypeId;

        public override string ToString()
        {
            return Name + " (" + Type + ", " + TypeId + ")";
        }
    }
}
