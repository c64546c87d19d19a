using System.Windows.Forms;

namespace DrariFen.Interop
{
    /// <summary>
    /// The state of the modifier keys at the time of the call.
    /// </summary>
    public sealed class Keyboard
    {
        private Keyboard()
        {
        }

        public static bool ShiftKey
        {
            get { return (Control.ModifierKeys & Keys.Shift) == Keys.Shift; }
        }

        public static bool ControlKey
        {
            get { return (Control.ModifierKeys & Keys.Control) == Keys.Control; }
        }
    }
}
