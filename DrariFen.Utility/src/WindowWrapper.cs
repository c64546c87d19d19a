using System;
using System.Windows.Forms;

namespace DrariFen.Utility
{
    /// <summary>
    /// A native window handle as an owner for dialogs.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        private IntPtr mHandle;

        public WindowWrapper(IntPtr handle)
        {
            mHandle = handle;
        }

        public IntPtr Handle
        {
            get { return mHandle; }
        }
    }
}
