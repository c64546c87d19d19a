using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DrariFen.Interop
{
    /// <summary>
    /// Opening files and folders through the shell, and a few process-wide helpers.
    /// </summary>
    public sealed class Shell32
    {
        private Shell32()
        {
        }

        public enum ShowWindowCommands
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
        }

        public const int SW_SHOWNORMAL = (int)ShowWindowCommands.SW_SHOWNORMAL;

        /// <summary>
        /// Returns a value above 32 on success, 32 or less on failure.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Ansi)]
        public static extern int ShellExecuteA(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// Shows the shell's "Open with" choice for the file.
        /// </summary>
        public static void OpenFileAs(string file)
        {
            ShellExecuteA(0, "openas", file, null, null, SW_SHOWNORMAL);
        }

        /// <summary>
        /// Lets the runtime give back the memory it no longer uses.
        /// </summary>
        public static void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// The path with each part spelled as it is stored on disk (the watcher may report
        /// another letter case). Throws when the path does not exist.
        /// </summary>
        public static string GetCorrectPath(string path)
        {
            string fullPath = Path.GetFullPath(path);
            string parent = Path.GetDirectoryName(fullPath);
            if (parent == null)
                return fullPath.ToUpperInvariant();
            string[] entries = Directory.GetFileSystemEntries(parent, Path.GetFileName(fullPath));
            if (entries.Length == 0)
                throw new FileNotFoundException("No such file or folder", fullPath);
            return Path.Combine(GetCorrectPath(parent), Path.GetFileName(entries[0]));
        }
    }
}
