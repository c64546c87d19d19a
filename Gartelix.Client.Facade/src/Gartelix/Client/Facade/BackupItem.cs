/*
 * An empty sealed class with only a parameterless constructor.
 */
namespace Gartelix.Client.Facade
{
	public sealed class BackupItem
	{
		public BackupItem()
		{
		}
	}
}
