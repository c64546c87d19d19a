using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrariFen.Utility
{
    /// <summary>
    /// The user32 calls the screens make: dragging a borderless window by its body, re-arming the
    /// hover notice of a list, and flashing a window to get the user's attention.
    /// </summary>
    public sealed class Win32Util
    {
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        private const uint TME_HOVER = 0x00000001;
        private const uint HOVER_DEFAULT = 0xFFFFFFFF;
        private const uint FLASHW_STOP = 0;
        private const uint FLASHW_ALL = 3;
        private const uint FLASHW_TIMERNOFG = 12;

        [StructLayout(LayoutKind.Sequential)]
        private struct TRACKMOUSEEVENT
        {
            public int cbSize;
            public uint dwFlags;
            public IntPtr hwndTrack;
            public uint dwHoverTime;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        private Win32Util()
        {
        }

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern bool TrackMouseEvent(ref TRACKMOUSEEVENT lpEventTrack);

        [DllImport("user32.dll")]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// Asks for the next hover notice of the window, which Windows sends only once per entry.
        /// </summary>
        public static void ResetMouseHover(IntPtr handle)
        {
            TRACKMOUSEEVENT tme = new TRACKMOUSEEVENT();
            tme.cbSize = Marshal.SizeOf(typeof(TRACKMOUSEEVENT));
            tme.dwFlags = TME_HOVER;
            tme.hwndTrack = handle;
            tme.dwHoverTime = HOVER_DEFAULT;
            TrackMouseEvent(ref tme);
        }

        /// <summary>
        /// Flashes the window's caption and taskbar button until it comes to the foreground.
        /// </summary>
        public static void FlashWindow(Form form)
        {
            Flash(form, FLASHW_ALL | FLASHW_TIMERNOFG);
        }

        public static void UnFlashWindow(Form form)
        {
            Flash(form, FLASHW_STOP);
        }

        private static void Flash(Form form, uint flags)
        {
            FLASHWINFO fi = new FLASHWINFO();
            fi.cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
            fi.hwnd = form.Handle;
            fi.dwFlags = flags;
            fi.uCount = uint.MaxValue;
            fi.dwTimeout = 0;
            FlashWindowEx(ref fi);
        }
    }
}
