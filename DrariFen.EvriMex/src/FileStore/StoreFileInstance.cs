using System;
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.EvriMex.FileStore
{
    /// <summary>
    /// A file instance as a file store holds it: the data layer's FileInstance.
    /// </summary>
    [Serializable]
    public class StoreFileInstance : FileInstance
    {
    }
}
