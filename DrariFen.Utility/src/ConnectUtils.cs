using System.Windows.Forms;

namespace DrariFen.Utility
{
    /// <summary>
    /// Facts about the machine the client's windows are laid out for.
    /// </summary>
    public sealed class ConnectUtils
    {
        /// <summary>
        /// Screens below this height get the compact layout.
        /// </summary>
        public const int LOW_RESOLUTION_HEIGHT = 768;

        private ConnectUtils()
        {
        }

        /// <summary>
        /// True when the primary screen's working area is shorter than LOW_RESOLUTION_HEIGHT.
        /// </summary>
        public static bool RunningOnLowResolution()
        {
            return Screen.PrimaryScreen.WorkingArea.Height < LOW_RESOLUTION_HEIGHT;
        }
    }
}
