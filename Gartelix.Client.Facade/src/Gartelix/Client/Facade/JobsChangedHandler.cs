/*
 * Delegate type for the facade's OnJobAdded and OnJobDeleted events.
 */
using System.Security.Permissions;

namespace Gartelix.Client.Facade
{
    public delegate void JobsChangedHandler(object sender, JobsChangedEventArgs args);
}
