namespace DrariFen.Utility
{
    /// <summary>
    /// Specifies the behavior of a file copy process.
    /// </summary>
    [System.Flags]
    public enum CopyFileOptions {
        /// <summary>
        /// Each named flag has its own bit so they can be combined; None means no flags set.
        /// </summary>
        None  = 0,
        /// <summary>
        /// Fail the move if the destination file already exists.
        /// </summary>
        FailIfDestinationExists = 1,
        /// <summary>
        /// Set up the file copy as a resumable operation.
        /// If restarted, the file copy will resume at the point of the previous interruption.
        /// Requires NTFS.
        /// </summary>
        Restartable = 2,
        /// <summary>
        /// Allow for the destination file to be opened with encryption.
        /// This allows an encrypted file to be copied to a volume or
        /// to a network share which may or may not support encryption.
        /// Note: Enabling this flag may greatly reduce security.
        /// </summary>
        AllowDecryptedDestination = 8,
        /// <summary>
        /// Set all the flags.
        /// </summary>
        All = 11,
    }


    /// <summary>
    /// The action to take after a copy progress callback.
    /// </summary>
    public enum CopyFileCallbackAction {
        /// <summary>
        /// Continue is 0 and so is the default value of this enum.
        /// </summary>
        Continue,
        Cancel,
        Stop,
        Quiet,
    }


    /// <summary>
    /// Allow the user to specify a callback delegate which is called after every block of data is copied, giving an indication of progress.
    /// </summary>
    /// <param name="source">The source file.</param>
    /// <param name="destination">The destination file.</param>
    /// <param name="state">The state object passed into the copy operation.</param>
    /// <param name="totalFileSize">The total length in bytes of the file.</param>
    /// <param name="totalBytesTransferred">The total number of bytes copied so far.</param>
    public delegate CopyFileCallbackAction CopyFileCallback(System.IO.FileInfo source, System.IO.FileInfo destination, object state,
		long totalFileSize, long totalBytesTransferred);
}
