namespace DrariFen.Utility
{
    /// <summary>
    /// Members have implicit values 0 to 4, so reordering them changes any stored or compared
    /// numeric value.
    /// </summary>
    public enum AutoShareTask
    {
        PUBLISH,
        SUBSCRIBE,
        SEND,
        Backup,
        None
    }
}
