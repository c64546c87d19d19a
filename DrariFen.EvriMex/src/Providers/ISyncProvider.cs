namespace DrariFen.EvriMex.Providers
{
    /// <summary>
    /// ISyncProvider
    /// </summary>
    public interface ISyncProvider : IProvider, System.IDisposable
    {
        /// <summary>
        /// HandleChangeEvent
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        ResultCode HandleChangeEvent(DrariFen.EvriMex.MessageQueue.Message msg);

        /// <summary>
        /// Sync
        /// </summary>
        /// <param name="bFullVerify"></param>
        void Sync(bool bFullVerify);

        /// <summary>
        /// IsFileJustSynced
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool IsFileJustSynced(DrariFen.EvriMex.MessageQueue.Message msg);

        /// <summary>
        /// GetBackedUpCount
        /// </summary>
        /// <returns></returns>
        int GetBackedUpCount();

        /// <summary>
        /// GetUsedSpace
        /// </summary>
        /// <returns></returns>
        ulong GetUsedSpace();
    }
}
