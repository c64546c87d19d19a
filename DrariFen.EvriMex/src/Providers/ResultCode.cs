/*
 * Lists the outcomes a provider call such as ISyncProvider.HandleChangeEvent can report. Success
 * is zero, so a default ResultCode reads as Success, and the rest count upward in declaration
 * order.
 */
using DrariFen.EvriMex.DataAccess;

namespace DrariFen.EvriMex.Providers
{
    public enum ResultCode
    {
        Success = 0,
        OutOfSpaceError,
        AccountError,
        ConfigurationError,
        GeneralError,
        IOError,
        RejectedError,
        NothingToDo,
        FileNotFoundError,
        Incomplete,
        OutOfTempSpaceError,
        InvalidPasswordError,
        Info,
        RetryMe,
        IgnoredNonFatal,
        Timeout,
        NotSupported,
        AuthorizationFailure
    }
}
