using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrariFen.Interop
{
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs args);

    /// <summary>
    /// Watches the window it is assigned to for WM_DEVICECHANGE and raises Notify with the drive
    /// letter of each volume that arrives or is removed.
    /// </summary>
    public class DeviceEventWatcher : NativeWindow
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVTYP_VOLUME = 0x00000002;

        public event DeviceEventHandler Notify;

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
            public short dbcv_flags;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE && m.LParam != IntPtr.Zero)
            {
                int wParam = m.WParam.ToInt32();
                if (wParam == (int)DeviceEvent.DeviceArrival || wParam == (int)DeviceEvent.DeviceRemoval)
                {
                    DEV_BROADCAST_VOLUME volume = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_VOLUME));
                    if (volume.dbcv_devicetype == DBT_DEVTYP_VOLUME)
                    {
                        // One bit per drive: bit 0 is A:, bit 1 is B:, ...
                        for (int bit = 0; bit < 26; bit++)
                        {
                            if ((volume.dbcv_unitmask & (1 << bit)) != 0 && Notify != null)
                                Notify(this, new DeviceEventArgs((DeviceEvent)wParam, (char)('A' + bit)));
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }
    }
}
