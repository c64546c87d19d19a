using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;
using System.Collections;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Threading;
using System.Configuration;

namespace DrariFen.Utility
{
	/// <summary>
	/// Helpers for copying, encrypting, compressing and decrypting files.
	/// 
	/// The stream versions of the Decrypt methods first copy the stream into a temp file
	/// and read that temp file. When we are done with it, we call ReleaseTempFile.
	/// </summary>	
	[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
	public sealed class FileUtilities
	{
		#region Win32 Native

		private const uint FILE_SHARE_READ = 0x00000001;
		private const uint FILE_SHARE_WRITE = 0x00000002;
		private const uint FILE_SHARE_DELETE = 0x00000004;
		private const uint OPEN_EXISTING = 3;
		private const uint GENERIC_READ = (0x80000000);
		private const uint GENERIC_WRITE = (0x40000000);
		private const uint FILE_FLAG_NO_BUFFERING = 0x20000000;
		private const uint FILE_READ_ATTRIBUTES = (0x0080);
		private const uint FILE_WRITE_ATTRIBUTES = 0x0100;
		private const uint ERROR_INSUFFICIENT_BUFFER = 122;


		[DllImport("kernel32.dll", SetLastError = true)]
		static extern IntPtr CreateFile(string lpFileName,
					  uint dwDesiredAccess, uint dwShareMode,
					  IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);



		[DllImport("kernel32.dll", SetLastError = true)]
		static extern int CloseHandle(IntPtr hObject);

		#endregion

		private FileUtilities()
		{
		}

		#region Cross-Platform Methods - File Copy

		/// <summary>
		/// With overwrite false, FileMode.CreateNew throws if destFile already exists. With
		/// overwrite true, an existing file is truncated. The destination is opened with
		/// FileShare.None, so other openers are blocked while the copy runs.
		/// </summary>
		public static void CopyFileByStream(string sourceFile, string destFile, bool overwrite)
		{
			using (FileStream srcStream = File.OpenRead(sourceFile))
			{
				using (FileStream destStream = new FileStream(destFile, overwrite ? FileMode.Create : FileMode.CreateNew,
																			 FileAccess.ReadWrite, FileShare.None))
				{
					CopyStream(srcStream, destStream);
				}
			}
		}

		/// <summary>
		/// Copies from the current position until Read returns 0, and returns the number of bytes
		/// copied. Neither stream is rewound or closed. An int total overflows past about 2 GB.
		/// </summary>
		public static int CopyStream(Stream inStream, Stream outStream)
		{
			// A 10 KB buffer. Example: a 25,000-byte stream takes three reads (10240, 10240, 4520)
			// and then a fourth read that returns 0.
			byte[] buffer = new byte[10240];
			int total = 0;
			while (true)
			{
				// read the next chunk of data
				int bytesreadthistime = inStream.Read(buffer, 0, 10240);

				// if we've read nothing, we're done
				if (bytesreadthistime == 0)
					break;

				// write what we just read
				outStream.Write(buffer, 0, bytesreadthistime);
				total += bytesreadthistime;
			}
			return total;
		}

		#endregion

		#region Cross-Platform Methods - File Decryption and Decompression
		/// <summary>
		/// The stream is first copied to a temp file, because the decryption works on file paths.
		/// The returned path is a new temp file that the caller must release.
		/// </summary>
		public static String PrebakedDecryptAndDecompressStream(Stream inStream, Boolean wasCompressed)
		{
			String out_file = null;
			String temp_tmp = null;

			out_file = FileUtilities.GetTempFile();
			FileInfo fi = new FileInfo(out_file);
			FileStream fos = fi.OpenWrite();

			try
			{
				FileUtilities.CopyStream(inStream, fos);
			}
			finally
			{
				fos.Close();
			}

			// The input temp file is released only after decryption has finished reading it. If
			// decryption throws, this line is not reached and the temp file stays.
			temp_tmp = PrebakedDecryptAndDecompress(out_file, wasCompressed);
			ReleaseTempFile(out_file);
			return temp_tmp;
		}

		/// <summary>
		/// Uses the pre-built encryption key.
		/// </summary>
		/// <param name="inFilePath"></param>
		/// <param name="wasCompressed"></param>
		/// <returns>Path to temporary file which should be deleted when finished.</returns>
		public static String PrebakedDecryptAndDecompress(String inFilePath, Boolean wasCompressed)
		{
			// decrypt first because we must have a clear image for decompression to happen.
			Encryptor encryptor = new Encryptor();

			// The decrypted output goes to its own temp file. When the data was not compressed,
			// this is the path returned.
			string outFilePath = GetTempFile();

			encryptor.DecryptFile(inFilePath, outFilePath, Encryptor.GetPrebakedKey(), Encryptor.GetPrebakedSalt());

			if (wasCompressed)
			{
				// Decompression writes to another path, so the intermediate decrypted file can be
				// released right after.
				FileInfo tmpFileInfo = new FileInfo(Kompressor.DecompressFile(outFilePath));
				ReleaseTempFile(outFilePath);
				return tmpFileInfo.FullName;
			}
			else
				return outFilePath;
		}

		public static void PrebakedDecrypt(Stream encryptedStream, string clearFile)
		{
			Decrypt(encryptedStream, clearFile, Encryptor.GetPrebakedKey(), Encryptor.GetPrebakedSalt());
		}

		public static void PrebakedDecrypt(string encryptedFile, string clearFile)
		{
			Decrypt(encryptedFile, clearFile, Encryptor.GetPrebakedKey(), Encryptor.GetPrebakedSalt());
		}

		public static void Decrypt(Stream encryptedStream, string clearFile, string password)
		{
			byte[] key, salt;
			Encryptor.GetEncryptionKeyAndSalt(password, out key, out salt);
			Decrypt(encryptedStream, clearFile, key, salt);
		}

		public static void Decrypt(String encryptedFile, string clearFile, string password)
		{
			byte[] key, salt;
			Encryptor.GetEncryptionKeyAndSalt(password, out key, out salt);
			Decrypt(encryptedFile, clearFile, key, salt);
		}

		/// <summary>
		/// Same temp-file staging as PrebakedDecryptAndDecompressStream. The temp file is released
		/// only if DecryptFile returns normally.
		/// </summary>
		public static void Decrypt(Stream encryptedStream, string clearFile, byte[] key, byte[] iv)
		{
			// write to temp file for encryptor
			string tmpFile = GetTempFile();
			FileInfo tmpFileInfo = new FileInfo(tmpFile);
			FileStream fos = tmpFileInfo.OpenWrite();

			try
			{
				FileUtilities.CopyStream(encryptedStream, fos);
			}
			finally
			{
				fos.Close();
			}

			// Decrypt the temp file into the clear file.
			Encryptor enc = new Encryptor();
			enc.DecryptFile(tmpFile, clearFile, key, iv);
			// release tmp file again
			ReleaseTempFile(tmpFile);
		}

		public static void Decrypt(String encryptedFile, string clearFile, byte[] key, byte[] iv)
		{
			Encryptor enc = new Encryptor();
			enc.DecryptFile(encryptedFile, clearFile, key, iv);
		}
		#endregion

		#region Cross-Platform Methods - File Compression and Encryption
		/// <summary>
		/// Uses the pre-built encryption key.
		/// </summary>
		/// <param name="inFilePath"></param>
		/// <param name="outFilePath"></param>
		/// <returns>True if compressed, False if not</returns>
		public static Boolean PrebakedCompressAndEncrypt(string inFilePath, string outFilePath)
		{
			FileInfo inFileInfo = new FileInfo(inFilePath);
			FileInfo compressedFileInfo = new FileInfo(Kompressor.CompressFile(inFilePath));
			String compFilePath = null;
			// Example: a 1000-byte input that compresses to 400 bytes gives a gain of 600, logged
			// as 60%. A gain of zero or less keeps the uncompressed path.
			long compressionGain = inFileInfo.Length - compressedFileInfo.Length;

			// is the file worth actually compressing?
			if (compressionGain > 0)
			{
				// inFileInfo.Length is greater than 0 here, because a positive gain requires a
				// positive input length, so the division cannot divide by zero.
				DBG.INFO("Compression Savings: " + compressionGain * 100 / inFileInfo.Length + "%");

				compFilePath = compressedFileInfo.FullName;
				// delete original image - we won't need it.
				ReleaseTempFile(inFileInfo.FullName);
			}
			else
			{
				// let's not compress after all.
				DBG.INFO("No Compression Savings");

				// In this branch the compressed output from CompressFile is not released.
				compFilePath = inFilePath;
			}

			// Encrypt this badboy
			Encryptor enc = new Encryptor();
			enc.EncryptFile(compFilePath, outFilePath, Encryptor.GetPrebakedKey(), Encryptor.GetPrebakedSalt());
			// Releases compFilePath after encryption. In the no-gain branch that path is
			// inFilePath, so the input file is deleted in both branches.
			ReleaseTempFile(compFilePath);
			// return true or false
			return compressionGain > 0;
		}

		public static void PrebakedEncrypt(string clearFile, string encryptedFile)
		{
			Encrypt(clearFile, encryptedFile, Encryptor.GetPrebakedKey(), Encryptor.GetPrebakedSalt());
		}

		public static Stream PrebakedEncrypt(string clearFile)
		{
			return Encrypt(clearFile, Encryptor.GetPrebakedKey(), Encryptor.GetPrebakedSalt());
		}

		public static void Encrypt(string clearFile, string encryptedFile, string password)
		{
			byte[] key, salt;
			Encryptor.GetEncryptionKeyAndSalt(password, out key, out salt);
			Encrypt(clearFile, encryptedFile, key, salt);
		}

		public static Stream Encrypt(string clearFile, string password)
		{
			byte[] key, salt;
			Encryptor.GetEncryptionKeyAndSalt(password, out key, out salt);
			return Encrypt(clearFile, key, salt);
		}

		/// <summary>
		/// Returns an open read stream over a temp file. The caller must dispose the stream, and
		/// the temp file is not deleted by this method.
		/// </summary>
		public static Stream Encrypt(string clearFile, byte[] key, byte[] iv)
		{
			Encryptor enc = new Encryptor();
			String tmpFile = GetTempFile();

			enc.EncryptFile(clearFile, tmpFile, key, iv);

			// now read the tmpfile into a stream
			FileInfo encryptedFileInfo = new FileInfo(tmpFile);

			return encryptedFileInfo.OpenRead();
		}

		public static void Encrypt(string clearFile, string encryptedFile, byte[] key, byte[] iv)
		{
			Encryptor enc = new Encryptor();
			enc.EncryptFile(clearFile, encryptedFile, key, iv);
		}
		#endregion

		#region Temporary file management

		public static String GetTempFile()
		{
			String tempfilename = null;

			try
			{
				// Path.GetTempFileName creates an empty file on disk, so every path returned from
				// here is a real file that must be released.
				tempfilename = System.IO.Path.GetTempFileName();
			}
			catch (System.Exception e)
			{
				DBG.ERROR(e.ToString());
				throw;
			}

			return tempfilename;
		}

		/// <summary>
		/// Releases a temporary file.
		/// </summary>
		/// <param name="tempFile"></param>
		public static void ReleaseTempFile(string tempFile)
		{
			// Null or empty input is ignored. Failures are logged and swallowed, so callers never
			// see an exception from this method.
			if (tempFile == null || tempFile.Length == 0)
				return;

			try
			{
				if (File.Exists(tempFile))
				{
					// Clears attributes such as read-only, which would otherwise make File.Delete
					// fail.
					File.SetAttributes(tempFile, FileAttributes.Normal);
					File.Delete(tempFile);
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}
		#endregion

		#region Startup Methods
		public static void DumpTempFiles()
		{
		}

		public static void Check_BMU_Directory(String baseDir)
		{
			new ResourceManager("DrariFen.Utility.FormStrings", Assembly.GetExecutingAssembly());

			try
			{
				string bmu_dir = Path.Combine(baseDir, "$BMU$");

				// Check for $BMU$ directory
				Directory.Exists(bmu_dir);
			}
			catch (Exception e)
			{
				DBG.ERROR("Check for \"$BMU$\" directory. " + e.ToString());
			}
		}

		/// <summary>
		/// Attempts to get the string type of a Backup&Sync Item path
		/// </summary>
		/// <param name="path">A path to a Backup&Sync Item</param>
		/// <returns>Scheme of the item path, file scheme if it cannot be parsed</returns>
		public static String GetItemTypeFromPath(String path)
		{
			// file path?
			if (path.IndexOf("://") == -1)
				return Uri.UriSchemeFile;

			try
			{
				// uri?
				Uri BMUPath = new Uri(path);

				return BMUPath.Scheme;
			}
			catch
			{
				return Uri.UriSchemeFile;
			}
		}

		/// <summary>
		/// Checks if the specified target provider is registered on the system
		/// </summary>
		/// <param name="providerID">ProviderID used in RegisterProviders.xml</param>
		/// <returns>true if target provider is registered on the system</returns>
		public static bool IsProviderRegistered(string providerID)
		{
			bool pRegistered = false;
			string path = ConfigManager.Instance.PathToConfig(@"providers\RegisteredProviders.xml");

			if (!File.Exists(path))
				throw new ConfigurationException("RegisteredProviders.xml is missing");

			// read list of providers from xml
			Settings regProviders = new Settings(string.Empty, path);
			// Each row is compared on its second column (index 1) against providerID, ignoring
			// case under the invariant culture. The first match ends the loop.
			string[,] kidps = regProviders.GetSettingAll(ConfigManager.Instance.ProductType);
			for (int i = 0; i < kidps.GetLength(0); i++)
			{
				if (string.Compare(kidps[i, 1], providerID, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					pRegistered = true;
					break;
				}
			}

			return pRegistered;
		}

		public static string[] SplitPath(string path)
		{
			ArrayList ret = new ArrayList();

			// A UNC prefix is kept as a single "\\" element, because splitting it would give two
			// empty leading entries. Example: "\\srv\share\a" gives ["\\", "srv", "share", "a"].
			if (path.StartsWith(@"\\"))
			{
				ret.Add(@"\\");
				ret.AddRange(path.Substring(2).Split(Path.DirectorySeparatorChar, '\\'));
			}
			else
			{
				// The stored paths use '\\'; where the host's separator differs, both count.
				ret.AddRange(path.Split(Path.DirectorySeparatorChar, '\\'));
			}

			return (string[])ret.ToArray(typeof(string));
		}

		public static bool IsFileLocked(string path)
		{
			bool result = false;
			FileStream stream = null;

			try
			{
				// Any failure to open for read counts as locked, including a missing file or
				// denied access.
				stream = File.Open(path, FileMode.Open, FileAccess.Read);
			}

			catch (Exception x)
			{
				DBG.ERROR(path + ": " + x.ToString());
				result = true;
			}

			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}

			return result;
		}

		public static bool IsFileLocked2(string path)
		{
			bool result = false;
			IntPtr deleteFileHandle;

			// open the existing file for reading          
			deleteFileHandle = CreateFile(
			   path,                                     // file to open
			   GENERIC_READ,                          // open for reading 
			   0,                                     // no sharing 
			   IntPtr.Zero,                           // no security 
			   OPEN_EXISTING,                         // existing file only 
			   0,                  // normal file 
			   IntPtr.Zero);                          // no attr. template 


			// ToInt32 on a 64-bit handle value can overflow. The result is passed to CloseHandle
			// even when the open failed.
			if (deleteFileHandle.ToInt32() == -1)
			{
				//if the returned int32 is -1 error opening the file
				result = true;
			}
			//close the handle                  
			CloseHandle(deleteFileHandle);

			return result;
		}

		/// <summary>
		/// Retries until the copy succeeds or the total time reaches duration, in milliseconds,
		/// with period milliseconds between tries. A zero-length source is treated as not ready
		/// yet. The period must be greater than 0, or the loop never advances.
		/// </summary>
		public static Boolean CopyWait(String srcfile, String destfile, Boolean overwrite, int duration, int period)
		{
			Boolean isLocked = true;
			for (int i = 0; isLocked && i < duration; i += period)
			{
				try
				{
					FileInfo fi = new FileInfo(srcfile);
					if (fi.Length > 0)
					{
						File.Copy(srcfile, destfile, overwrite);
						isLocked = false;
					}
					else
						DBG.INFO("CopyWait - file length 0: " + srcfile + " Time: " + fi.LastWriteTime.Ticks);
				}
				catch (Exception)
				{
					DBG.INFO("CopyWait - " + i + " ms on file: " + srcfile);
				}
				if (isLocked)
				{
					Thread.Sleep(period);
				}
			}

			return !isLocked;
		}

		/// <summary>
		/// Checks if the given fileName is valid
		/// </summary>
		/// <param name="path">Path to check file to check</param>
		/// <returns>True if fileName is valid</returns>
		public static bool IsPathValid(string path)
		{
			// Uses the file-name character set, which includes path separators, so a full path
			// with directories is rejected.
			char[] invalidChars = Path.GetInvalidFileNameChars();
			foreach (char c in invalidChars)
				if (path.Contains(c.ToString()))
					return false;

			return true;
		}

		public static bool ChangeFilePath(ref string curPath, string oldPath, string newPath)
		{
			bool ok = true;
			// Matches oldPath as a prefix, ignoring case, then replaces it with newPath. Example:
			// "C:\Old\x.txt" with oldPath "C:\Old" and newPath "D:\New" gives "D:\New\x.txt".
			// The match must end at a separator, so "C:\Older" does not match.
			if (string.Compare(curPath, 0, oldPath, 0, oldPath.Length, true) == 0 &&
				(curPath.Length == oldPath.Length || oldPath.EndsWith("\\") || oldPath.EndsWith("/") ||
				 curPath[oldPath.Length] == '\\' || curPath[oldPath.Length] == '/'))
				curPath = newPath + curPath.Remove(0, oldPath.Length);
			else
				ok = false;
			return ok;
		}

		#endregion
	}
}
