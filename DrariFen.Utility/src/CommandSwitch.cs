/*
 * String constants naming command-line switches, so callers share one spelling. Their casing is
 * mixed, for example "silent" beside "Update".
 */
namespace DrariFen.Utility
{
    /// <summary>
    /// LinkDemand for FullTrust makes any caller that links to this class need full trust.
    /// </summary>
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    public class CommandSwitch
    {
        public const string Silent = "silent";
        public const string AutoLaunch = "autolaunch";
        public const string Job = "job";
        public const string Arguments = "Arguments";
        public const string Update = "Update";
        public const string Url = "Url";
        public const string Version = "Ver";
        public const string Description = "Desc";
        public const string Config = "config";
        public const string Inproservice = "inprocservice";
        public const string ConfigDrive = "configureDrive";
    }
}
