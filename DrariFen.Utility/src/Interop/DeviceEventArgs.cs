using System;

namespace DrariFen.Interop
{
    /// <summary>
    /// A drive came or went (the WM_DEVICECHANGE events DBT_DEVICEARRIVAL and
    /// DBT_DEVICEREMOVECOMPLETE, with their values).
    /// </summary>
    public enum DeviceEvent
    {
        DeviceArrival = 0x8000,
        DeviceRemoval = 0x8004,
        Arrival = DeviceArrival,
    }

    /// <summary>
    /// Sent from the client to the engine, so it is serializable.
    /// </summary>
    [Serializable]
    public class DeviceEventArgs : EventArgs
    {
        private DeviceEvent mEvent;
        private char mDriveLetter;

        public DeviceEventArgs(DeviceEvent deviceEvent, char driveLetter)
        {
            mEvent = deviceEvent;
            mDriveLetter = driveLetter;
        }

        public DeviceEvent Event
        {
            get { return mEvent; }
        }

        public char DriveLetter
        {
            get { return mDriveLetter; }
        }
    }
}
