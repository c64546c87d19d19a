using System;

namespace DrariFen.EvriMex
{
	/// <summary>
	/// Bit flags. BaseStatus (0x7f) covers the seven base states, and ExtendedStatus (0x380) covers
	/// Waiting, Warning and UserInterventionRequired, so one value can hold a base state plus any
	/// extended flags.
	/// </summary>
	[Flags]
	public enum StatusCode : int {
		Stopped = 0x0001,
		Idle = 0x0002,
		Pending = 0x0004,
		Running = 0x0008,
		Suspended = 0x0010,
		Rebuilding = 0x0020,
		Initializing = 0x0040,
		BaseStatus = 0x007f,
		Waiting = 0x0080,
		Warning = 0x0100,
		UserInterventionRequired = 0x0200,
		ExtendedStatus = 0x0380,
		Error = 0x0400,
		EngineStatusMask = 0x07ff,
		// The client's names: the engine is in service while Idle, paused while Suspended.
		InService = Idle,
		NotInService = Stopped,
		Paused = Suspended,
		// The security level a client folds into the bits above the engine status.
		SecurityLevelMask = 0x7000,
		SecurityLow = 0x1000,
		SecurityMedium = 0x2000,
		SecurityHigh = 0x3000,
		SecurityStopped = 0x4000,
		SecurityError = 0x5000,
	};
}
