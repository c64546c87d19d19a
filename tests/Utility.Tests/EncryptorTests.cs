using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DrariFen.Utility;
using Xunit;

namespace Utility.Tests
{
    [Collection("Utility")]
    public class EncryptorTests
    {
        [Fact]
        public void RegistryTextComesBackOnlyWithTheSamePhrase()
        {
            string stored = Encryptor.Encrypt("s3cret pässword", true, "phrase");

            Assert.NotEqual("s3cret pässword", stored);
            Assert.Equal("s3cret pässword", Encryptor.Decrypt(stored, true, "phrase"));
            Assert.ThrowsAny<CryptographicException>(() => Encryptor.Decrypt(stored, true, "another phrase"));
        }

        [Fact]
        public void CompressedAndEncryptedFileComesBackWhole()
        {
            string text = string.Concat(System.Linq.Enumerable.Repeat("line of a log file\r\n", 2000));
            string clear = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            string sealedFile = clear + ".enc";
            File.WriteAllText(clear, text);

            Assert.True(FileUtilities.PrebakedCompressAndEncrypt(clear, sealedFile));
            Assert.False(File.Exists(clear));
            Assert.DoesNotContain("line of a log", Encoding.UTF8.GetString(File.ReadAllBytes(sealedFile)));

            string restored = FileUtilities.PrebakedDecryptAndDecompress(sealedFile, true);
            Assert.Equal(text, File.ReadAllText(restored));
        }
    }
}
