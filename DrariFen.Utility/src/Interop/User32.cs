using System.Runtime.InteropServices;

namespace DrariFen.Interop
{
    /// <summary>
    /// The user32 calls the programs use to find each other's windows and message them.
    /// </summary>
    public sealed class User32
    {
        private User32()
        {
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Returns the window handle, or 0 when no window has this class and title.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// dwFlag 1 (MSGFLT_ADD) lets the message through to this process from lower-integrity
        /// senders. Missing before Vista, so callers catch the failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ChangeWindowMessageFilter(uint message, int dwFlag);
    }
}
