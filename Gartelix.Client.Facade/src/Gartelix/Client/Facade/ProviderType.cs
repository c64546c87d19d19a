using System;

namespace Gartelix.Client.Facade
{
	/// <summary>
	/// Use the type of the provider to select the appropriate job(s)
	/// </summary>
	[Flags()]
	public enum ProviderType
	{
		Backup = 0x00,
		Sync = 0x01,
		Share = 0x02,
		/// <summary>
		/// Backup is zero, so All holds only the Sync and Share bits.
		/// </summary>
		All = 0x03
	};
}
