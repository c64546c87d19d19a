using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;

namespace DrariFen.Utility
{
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    public sealed class FileChecksum
    {
        private FileChecksum() { }

        /// <summary>
        /// Returns the Base64 SHA1 checksum of the file, or an empty string if it cannot be opened
        /// or hashed; the error is only logged.
        /// </summary>
        public static string Calculate(string filePath) {
            try {
                using( Stream f = File.OpenRead(filePath) ) {
                    string checksum = Calculate(f);
                    f.Close();
                    return checksum;
                }
            } catch( Exception e ) {
                DBG.VERBOSE("Error in FileChecksum.Calculate - " + e.ToString());
            }
            return string.Empty;
        }

        public static string Calculate(Stream fileStream)
        {
            byte[] data = null;
            // the hash algorithm may be called by multiple threads,
            // but is NOT thread-safe
            System.Threading.Monitor.Enter(sHashAlgorithm);
            try {
                data = sHashAlgorithm.ComputeHash(fileStream);
            } catch( Exception e ) {
                DBG.ERROR( e.ToString() );
            } finally {
            System.Threading.Monitor.Exit(sHashAlgorithm);
            }
            System.Diagnostics.Trace.Assert(data != null);

            // SHA1 gives 20 bytes, which encode to 28 Base64 characters ending in exactly one '=',
            // so 27 characters are returned.
            string checksum = Convert.ToBase64String(data);
            // since the algorithm always has at least 1 padding characters,
            // chop those off.
            return checksum.Substring(0, checksum.Length - 1);
        }

        /// <summary>
        /// This converts back and forth between a checksum and the file name
        /// (since Base64 has a character that is not allowed in file names)
        /// </summary>
        public static string ChecksumToFileName(string checksum)
        {
            // Base64 output never contains '_', so ChecksumFromFileName reverses this swap
            // exactly.
            return checksum.Replace('/', '_');
        }

        public static string ChecksumFromFileName(string fileName)
        {
            return fileName.Replace('_', '/');
        }

        /// <summary>
        /// Given a checksum, returns a path where the file that corresponds with this checksum should live, using
        /// the provided number of breakup characters
        /// </summary>
        public static string ToPathString(string checksum, int pathBreakupCount)
        {
            string fileName = ChecksumToFileName(checksum);
            StringBuilder builder = new StringBuilder();
                        
            for (int i = 0; i < fileName.Length; ++i)
            {
                char c = fileName[i];
                // Lowercase letters get a '#' prefix so names differing only in case stay distinct
                // on case-insensitive file systems.
                if (char.IsLetter(c) && char.IsLower(c))
                {
                    builder.Append("#");
                    builder.Append(c);
                }
                else
                {
                    builder.Append(c);
                }

                // Break after every pathBreakupCount source characters but never after the last:
                // "aB3_" with 2 gives "#aB", separator, "3_". A count of zero throws here.
                if (i % pathBreakupCount == pathBreakupCount - 1 && i < fileName.Length - 1)
                {
                    builder.Append(Path.DirectorySeparatorChar);
                }
            }

            return builder.ToString();
        }
        
        public static string FromPathString(string path, string filesRoot)
        {
            // path must start with filesRoot, whose length is cut off unchecked.
            string rawPath = path.Substring(filesRoot.Length);
            StringBuilder builder = new StringBuilder();

            char c;
            for (int i = 0; i < rawPath.Length; ++i)
            {
                c = rawPath[i];
                // None of these characters occur in Base64, so dropping them removes only the '#'
                // markers and separators.
                if (c == '-' || c == '#' || c == Path.DirectorySeparatorChar)
                {
                    continue;
                }
                builder.Append(c);
            }

            string checksum = ChecksumFromFileName(builder.ToString());
            return checksum;
        }

        /// <summary>
        /// One instance shared by all callers, hence the Monitor lock in Calculate.
        /// </summary>
        static HashAlgorithm sHashAlgorithm = SHA1.Create();
    }
}
