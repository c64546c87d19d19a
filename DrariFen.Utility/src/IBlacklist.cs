/*
 * Contract for a yes-or-no check on whether a path is blacklisted.
 */
namespace DrariFen.Utility
{
    public interface IBlacklist
    {
        bool IsBlacklisted(string path);
    }
}
