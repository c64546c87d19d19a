namespace DrariFen.Utility
{
    /// <summary>
    /// Formats sizes for display.
    /// </summary>
    public sealed class Formatter
    {
        public static readonly Formatter Instance = new Formatter();

        private Formatter()
        {
        }

        /// <summary>
        /// For example 512 gives "0.5 KB", 1572864 gives "1.5 MB".
        /// </summary>
        public string BytesToKBMBGB(ulong bytes)
        {
            if (bytes >= 1UL << 30)
                return string.Format("{0:0.##} GB", bytes / (double)(1UL << 30));
            if (bytes >= 1UL << 20)
                return string.Format("{0:0.##} MB", bytes / (double)(1UL << 20));
            return string.Format("{0:0.##} KB", bytes / 1024.0);
        }
    }
}
