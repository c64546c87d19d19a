namespace DrariFen.BMU.Configuration
{
    /// <summary>
    /// The kind of job a wizard sets up.
    /// </summary>
    public enum JobType
    {
        Backup
    }

    /// <summary>
    /// Which way a sync job copies.
    /// </summary>
    public enum SyncTypeOperation
    {
        Both
    }
}
