/*
 * Declares the Win32 DestroyIcon function from User32.dll so managed code can release native icon
 * handles; a nonzero return means success.
 */
#region

using System;
using System.Runtime.InteropServices;

#endregion

namespace DrariFen.Client.UI.Classes
{
  public class User32Ex
  {
    [DllImport("User32.dll")]
    public static extern Int32 DestroyIcon(IntPtr hIcon);
  }
}
