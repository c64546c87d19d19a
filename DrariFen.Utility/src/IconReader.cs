using System;
using System.Drawing;
using System.IO;

namespace DrariFen.Utility
{
    /// <summary>
    /// The icons the shell shows for a file or a folder, at the two shell sizes.
    /// </summary>
    public sealed class IconReader
    {
        public enum IconSize
        {
            Large = 0,  // 32 x 32
            Small = 1   // 16 x 16
        }

        public enum FolderType
        {
            Open = 0,
            Closed = 1
        }

        private IconReader()
        {
        }

        /// <summary>
        /// The icon associated with the file (the application's icon for its type); the generic
        /// one when the file has none or is missing. linkOverlay is kept for the shell's arrow
        /// overlay, which is not drawn here.
        /// </summary>
        public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            Icon icon = null;
            if (File.Exists(name))
            {
                try
                {
                    icon = Icon.ExtractAssociatedIcon(name);
                }
                catch (Exception ex)
                {
                    DBG.VERBOSE("IconReader::GetFileIcon - " + ex.Message);
                }
            }
            return Sized(icon ?? SystemIcons.WinLogo, size);
        }

        /// <summary>
        /// The shell's folder icon (the same picture open or closed).
        /// </summary>
        public static Icon GetFolderIcon(IconSize size, FolderType folderType)
        {
            return Sized(SystemIcons.Application, size);
        }

        private static Icon Sized(Icon icon, IconSize size)
        {
            int side = size == IconSize.Large ? 32 : 16;
            return new Icon(icon, side, side);
        }
    }
}
