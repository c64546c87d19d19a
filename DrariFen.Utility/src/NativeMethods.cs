/*
 * Declares delegate types for balloon-click notifications, remote event arrival carrying an
 * EventArgs message, and progress reports.
 */
using System;
using System.Windows.Forms;

namespace DrariFen.Utility
{
    public delegate void NotifyUserHandler(object sender, NotifyIconExOnClickBalloonArgs args);
    public delegate void RemoteEventArrivedHandler(System.EventArgs msg);

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);

}
