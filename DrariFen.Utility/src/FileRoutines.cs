using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Permissions;
using System.Security;

namespace DrariFen.Utility
{
	/// <summary>
	/// Provides a set of static (Shared in Visual Basic) methods for file system operations.
	/// </summary>
	public sealed class FileRoutines
	{
		/// <summary>
		/// Copies an existing file to a new file. Overwriting a file of the
		/// same name is allowed.
		/// </summary>
		/// <param name="source">The file to copy.</param>
		/// <param name="destination">The name of the destination file.</param>
		public static void CopyFile(FileInfo source, FileInfo destination)
		{
			// The options value None leaves out FailIfDestinationExists, so an existing
			// destination is overwritten.
			CopyFile(source, destination, CopyFileOptions.None);
		}

		/// <summary>
		/// Copies an existing file to a new file. Overwriting a file of the
		/// same name is allowed.
		/// </summary>
		/// <param name="source">The file to copy.</param>
		/// <param name="destination">The name of the destination file.</param>
		/// <param name="options">Options for the copy operation.</param>
		public static void CopyFile(FileInfo source, FileInfo destination, CopyFileOptions options)
		{
			CopyFile(source, destination, options, null);
		}

		/// <summary>
		/// Copies an existing file to a new file. Overwriting a file of the
		/// same name is allowed.
		/// </summary>
		/// <param name="source">The file to copy.</param>
		/// <param name="destination">The name of the destination file.</param>
		/// <param name="options">Options for the copy operation.</param>
		/// <param name="callback">A callback to handle progress updates.</param>
		public static void CopyFile(FileInfo source, FileInfo destination, CopyFileOptions options, CopyFileCallback callback)
		{
			CopyFile(source, destination, options, callback, null);
		}

		/// <summary>
		/// Copies an existing file to a new file. Overwriting a file of the
		/// same name is allowed.
		/// </summary>
		/// <param name="source">The file to copy.</param>
		/// <param name="destination">The name of the destination file.</param>
		/// <param name="options">Options for the copy operation.</param>
		/// <param name="callback">A callback to handle progress updates.</param>
		/// <param name="state">State data reciprocated on the callback.</param>
		public static void CopyFile(FileInfo source, FileInfo destination, CopyFileOptions options, CopyFileCallback callback, object state)
		{
			// Only FailIfDestinationExists, Restartable and AllowDecryptedDestination may be set.
			// Any other bit is rejected before the native call.
			if (source == null)
				throw new ArgumentNullException("source");
			else if (destination == null)
				throw new ArgumentNullException("destination");
			else if ((options & ~(CopyFileOptions.FailIfDestinationExists | CopyFileOptions.Restartable | CopyFileOptions.AllowDecryptedDestination)) != 0)
				throw new ArgumentOutOfRangeException("options");

			// These code-access demands take the place of the runtime check that
			// SuppressUnmanagedCodeSecurity skips on CopyFileEx.
			new FileIOPermission(FileIOPermissionAccess.Read, source.FullName).Demand();
			new FileIOPermission(FileIOPermissionAccess.Write, destination.FullName).Demand();

			// The delegate is held in a local variable for the length of the synchronous
			// CopyFileEx call. This keeps it from being collected while native code can still call
			// it.
			CopyProgressRoutine cpr = callback == null ? null : new CopyProgressRoutine(new CopyProgressData(source, destination, callback, state).CallbackHandler);
			// The native call receives a reference to this flag, but nothing here sets it, so
			// cancellation can only come through the callback result.
			bool cancel = false;

			// Win32Exception created with no arguments reads the last error that SetLastError
			// captured. It must be created before any other native call can overwrite that error.
			if (!CopyFileEx(source.FullName, destination.FullName, cpr, IntPtr.Zero, ref cancel, (int)options))
				throw new IOException(new Win32Exception().Message);
		}

		/// <summary>
		/// The CopyFileEx function is the extended version of the CopyFile function. The extended version uses the CopyProgressRoutine callback function
		/// so it can pass a progress message to the application. It also does not copy NTFS alternate data streams. The use of alternate data streams
		/// within an archived file is not recommended. 
		/// </summary>
		/// <param name="lpExistingFileName">Pointer to a null-terminated string that specifies an existing file.  If lpExistingFileName specifies a
		/// nonexistent file, CopyFileEx fails, and GetLastError returns ERROR_FILE_NOT_FOUND.</param>
		/// <param name="lpNewFileName">Pointer to a null-terminated string that specifies the new file.  If a file with the specified name already
		/// exists, the function fails.</param>
		/// <param name="lpProgressRoutine">Pointer to the callback function.  This parameter can be NULL if it is not needed.</param>
		/// <param name="lpData">Pointer that the callback function passes as a value.  This parameter can be NULL if it is not needed.</param>
		/// <param name="pbCancel">The operation will be canceled if this value is nonzero.</param>
		///<param name="dwCopyFlags">Flags that indicate how to copy the file.  This parameter can be a combination of zero or more of the following:
		///<list type="">
		///<item>
		///<term><b>COPY_FILE_ALLOW_DECRYPTED_DESTINATION</b></term>
		///<description>
		///Copies an encrypted file to a destination that does not support encryption.  See Working with EFS on MSDN for more information.
		///Windows Server 2003 and Windows XP:  This value is not supported until Windows Vista.
		///</description>
		///</item>
		///<item>
		///<term><b>COPY_FILE_FAIL_IF_EXISTS</b></term>
		///<description>
		///The copy operation fails immediately if the target file already exists.
		///</description>
		///</item>
		///<item>
		///<term><b>COPY_FILE_NO_BUFFERING</b></term>
		///<description>
		///The copy operation is performed using unbuffered I/O, bypassing system I/O cache resources.  Recommended for very large file transfers.
		///Windows Server 2003 and Windows XP:  This value is not supported until Windows Vista.
		///</description>
		///</item>
		///<item>
		///<term><b>COPY_FILE_OPEN_SOURCE_FOR_WRITE</b></term>
		///<description>
		///Open the source file in a way that still allows writes to continue after the copy has been started.
		///</description>
		///</item>
		/// <item>
		/// <term><b>COPY_FILE_RESTARTABLE</b></term>
		/// <description>
		/// Progress of the copy is tracked in the target file in case the copy fails. The failed copy can be restarted at a later time by specifying
		/// the same values for <i>lpExistingFileName</i> and <i>lpNewFileName</i>.</description>
		/// </item>
		///</list>
		///</param>
		/// <returns>Returns nonzero if the function succeeds, or zero if it fails.  To get extended error information, call GetLastError.</returns>
		[DllImport("Kernel32.dll", CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
		private static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName, CopyProgressRoutine lpProgressRoutine, IntPtr lpData, ref bool pbCancel, int dwCopyFlags);

		/// <summary>
		/// An application-defined callback function used with the CopyFileEx and MoveFileWithProgress functions.  It is called when a portion of a copy or
		/// move operation is completed.
		/// </summary>
		/// <param name="totalFileSize">The total file size, in bytes.</param>
		/// <param name="totalBytesTransferred">The total number of bytes
		/// transferred from the source file to the destination file since
		/// the copy operation began.</param>
		/// <param name="streamSize">The total size of the current file stream, in bytes.</param>
		/// <param name="streamBytesTransferred">The total number of bytes in the current stream that have been transferred from the source file 
		/// to the destination file since the copy operation began.</param>
		/// <param name="streamNumber">The current stream. This is <b>1</b> for the first call to this function.</param>
		/// <param name="callbackReason">The reason that the callback function was called.  This is one of the values from the <see cref="CopyProgressCallbackReason"/> enum.</param>
		/// <param name="sourceFile">A handle to the source file.</param>
		/// <param name="destinationFile">A handle to the destination file.</param>
		/// <param name="data">Argument passed in from CopyFileEx or MoveFileWithProgress.</param>
		/// <returns>The callback function should return <see cref="CopyProgressResult"/>.</returns>
		private delegate int CopyProgressRoutine(long totalFileSize, long TotalBytesTransferred, long streamSize, long streamBytesTransferred, int streamNumber, int callbackReason, IntPtr sourceFile, IntPtr destinationFile, IntPtr data);

		/// <summary>
		/// Holds the managed arguments, so the native progress callback, which gets only sizes and
		/// handles, can report them back to the caller.
		/// </summary>
		private class CopyProgressData
		{
			private FileInfo _source;
			private FileInfo _destination;
			private CopyFileCallback _callback;
			private object _state;

			public CopyProgressData(FileInfo source, FileInfo destination, CopyFileCallback callback, object state)
			{
				_source = source;
				_destination = destination;
				_callback = callback;
				_state = state;
			}

			/// <summary>
			/// Only the total size and the bytes transferred are passed on. The callback's result
			/// is cast to int and returned to CopyFileEx, where it can continue, cancel or stop the
			/// copy.
			/// </summary>
			public int CallbackHandler(long totalFileSize, long totalBytesTransferred, long streamSize, long streamBytesTransferred, int streamNumber, int callbackReason, IntPtr sourceFile, IntPtr destinationFile, IntPtr data)
			{
				return (int)_callback(_source, _destination, _state, totalFileSize, totalBytesTransferred);
			}
		}
	}

}
