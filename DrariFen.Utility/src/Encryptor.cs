using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DrariFen.Utility
{
    /// <summary>
    /// String encryption for values kept in the registry (TripleDES, Base64 text) and file
    /// encryption (AES) with a key and IV derived from a password, or the built-in ("prebaked")
    /// ones.
    /// </summary>
    public class Encryptor
    {
        private const string PREBAKED_PHRASE = "DrariFen.Utility.Encryptor";
        private static readonly byte[] sDerivationSalt = Encoding.UTF8.GetBytes("DrariFen.Salt");

        /// <summary>
        /// With useHashing the MD5 hash of the key is used as the TripleDES key; otherwise the
        /// key's UTF-8 bytes must be a valid TripleDES key length (16 or 24 bytes).
        /// </summary>
        public static string Encrypt(string toEncrypt, bool useHashing, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(toEncrypt);
            using (TripleDESCryptoServiceProvider tdes = CreateTripleDes(useHashing, key))
            using (ICryptoTransform transform = tdes.CreateEncryptor())
            {
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string cipherString, bool useHashing, string key)
        {
            byte[] data = Convert.FromBase64String(cipherString);
            using (TripleDESCryptoServiceProvider tdes = CreateTripleDes(useHashing, key))
            using (ICryptoTransform transform = tdes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static TripleDESCryptoServiceProvider CreateTripleDes(bool useHashing, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            if (useHashing)
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    keyBytes = md5.ComputeHash(keyBytes);
                }
            }
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyBytes;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            return tdes;
        }

        /// <summary>
        /// A 32-byte AES key and a 16-byte IV derived from the password (PBKDF2).
        /// </summary>
        public static void GetEncryptionKeyAndSalt(string password, out byte[] key, out byte[] salt)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, sDerivationSalt, 1000))
            {
                key = derive.GetBytes(32);
                salt = derive.GetBytes(16);
            }
        }

        public static byte[] GetPrebakedKey()
        {
            byte[] key, salt;
            GetEncryptionKeyAndSalt(PREBAKED_PHRASE, out key, out salt);
            return key;
        }

        public static byte[] GetPrebakedSalt()
        {
            byte[] key, salt;
            GetEncryptionKeyAndSalt(PREBAKED_PHRASE, out key, out salt);
            return salt;
        }

        /// <summary>
        /// Upper-case hex SHA-1 of the string's UTF-8 bytes; callers use it as a stable id.
        /// </summary>
        public static string HashFromString(string text)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
            }
        }

        public void EncryptFile(string inFile, string outFile, byte[] key, byte[] iv)
        {
            using (Rijndael aes = Rijndael.Create())
            {
                Transform(inFile, outFile, aes.CreateEncryptor(key, iv));
            }
        }

        public void DecryptFile(string inFile, string outFile, byte[] key, byte[] iv)
        {
            using (Rijndael aes = Rijndael.Create())
            {
                Transform(inFile, outFile, aes.CreateDecryptor(key, iv));
            }
        }

        private static void Transform(string inFile, string outFile, ICryptoTransform transform)
        {
            using (transform)
            using (FileStream input = File.OpenRead(inFile))
            using (FileStream output = new FileStream(outFile, FileMode.Create, FileAccess.Write))
            using (CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write))
            {
                FileUtilities.CopyStream(input, crypto);
            }
        }
    }
}
