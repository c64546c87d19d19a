/*
 * Enumerates rule tasks, numbered from zero at FIRSTRUN in declaration order.
 */
namespace DrariFen.EvriMex.Providers
{
    public enum RuleTask
    {
        FIRSTRUN = 0,
        NEWPROVIDER,
        REATTACH,
        REATTACH_AND_RESTORE,
        CHANGEWHAT,
        CHANGESETTINGS,
        Backup,
        EditOnsite,
        EditOffsite
    }
}
