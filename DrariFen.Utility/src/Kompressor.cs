using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace DrariFen.Utility
{
    /// <summary>
    /// BZip2 compression of whole files. Each call writes a new temp file and returns its path;
    /// the input is left in place.
    /// </summary>
    public sealed class Kompressor
    {
        private Kompressor()
        {
        }

        public static string CompressFile(string path)
        {
            string outPath = FileUtilities.GetTempFile();
            using (FileStream input = File.OpenRead(path))
            using (FileStream output = File.Create(outPath))
            {
                BZip2.Compress(input, output, true, 9);
            }
            return outPath;
        }

        public static string DecompressFile(string path)
        {
            string outPath = FileUtilities.GetTempFile();
            using (FileStream input = File.OpenRead(path))
            using (FileStream output = File.Create(outPath))
            {
                BZip2.Decompress(input, output, true);
            }
            return outPath;
        }
    }
}
