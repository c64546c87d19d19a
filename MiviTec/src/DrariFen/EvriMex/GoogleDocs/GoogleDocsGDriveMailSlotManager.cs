using System;
using DrariFen.Utility;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// Tells the "GDrive" view of the Windows shell (an Explorer namespace extension reached
    /// through a Win32 mailslot) to refresh or show transfer progress. That extension and its
    /// mailslot are not part of this product's code and do not exist on this host, so the
    /// commands are only written to the log.
    /// </summary>
    public sealed class GoogleDocsGDriveMailSlotManager
    {
        private GoogleDocsGDriveMailSlotManager()
        {
        }

        public static void Namespace_SendMessage(Namespace_Commands command, string argument)
        {
            DBG.VERBOSE(string.Format("GoogleDocsGDriveMailSlotManager::Namespace_SendMessage() - {0} {1} (no GDrive view on this host)", command, argument));
        }
    }
}
