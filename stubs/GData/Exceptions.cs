// Stands in for the exception types of the GData .NET client library (Google.GData.Client):
// sign-in refusals (as ClientLogin reports them) and failed requests with the server's answer.
using System;
using System.Net;

namespace Google.GData.Client
{
    public class AuthenticationException : Exception
    {
        internal AuthenticationException(string message) : base(message) { }
    }

    public class InvalidCredentialsException : AuthenticationException
    {
        internal InvalidCredentialsException(string message) : base(message) { }
    }

    public class AccountDeletedException : AuthenticationException
    {
        internal AccountDeletedException(string message) : base(message) { }
    }

    public class AccountDisabledException : AuthenticationException
    {
        internal AccountDisabledException(string message) : base(message) { }
    }

    public class NotVerifiedException : AuthenticationException
    {
        internal NotVerifiedException(string message) : base(message) { }
    }

    public class TermsNotAgreedException : AuthenticationException
    {
        internal TermsNotAgreedException(string message) : base(message) { }
    }

    public class ServiceUnavailableException : AuthenticationException
    {
        public ServiceUnavailableException(string message) : base(message) { }
    }

    public class CaptchaRequiredException : AuthenticationException
    {
        internal CaptchaRequiredException(string message, string url, string token) : base(message) { Url = url; Token = token; }

        public string Url { get; private set; }

        public string Token { get; private set; }
    }

    /// <summary>The base of the library's request and feed errors.</summary>
    public class LoggedException : Exception
    {
        internal LoggedException(string message) : base(message) { }

        internal LoggedException(string message, Exception inner) : base(message, inner) { }
    }

    public class ClientQueryException : LoggedException
    {
        internal ClientQueryException(string message) : base(message) { }
    }

    public class ClientFeedException : LoggedException
    {
        internal ClientFeedException(string message) : base(message) { }
    }

    /// <summary>A request the store refused or could not answer; ResponseString is its reply.</summary>
    public class GDataRequestException : LoggedException
    {
        internal GDataRequestException(string message, WebException inner, string response) : base(message, inner) { ResponseString = response; }

        public string ResponseString { get; private set; }

        /// <summary>Turns a failed exchange into the exception matching its status.</summary>
        internal static GDataRequestException From(WebException e)
        {
            HttpWebResponse r = e.Response as HttpWebResponse;
            // The message carries the status line, or the transport error when there is no reply;
            // the library's message reads "Execution of request failed:" followed by the request
            // address.
            string message = "The store did not carry out the request: " + (r == null ? e.Message : (int)r.StatusCode + " " + r.StatusDescription);
            int status = r == null ? 0 : (int)r.StatusCode;
            string response = e.Response == null ? string.Empty : Http.ReadString(e.Response);
            switch (status)
            {
                case 304: return new GDataNotModifiedException(message, e, response);
                case 301: case 302: case 303: case 307: return new GDataRedirectException(message, e, response);
                case 403: return new GDataForbiddenException(message, e, response);
                case 409: case 412: return new GDataVersionConflictException(message, e, response);
                default: return new GDataRequestException(message, e, response);
            }
        }
    }

    public class GDataNotModifiedException : GDataRequestException
    {
        internal GDataNotModifiedException(string message, WebException inner, string response) : base(message, inner, response) { }
    }

    public class GDataRedirectException : GDataRequestException
    {
        internal GDataRedirectException(string message, WebException inner, string response) : base(message, inner, response) { }
    }

    public class GDataForbiddenException : GDataRequestException
    {
        internal GDataForbiddenException(string message, WebException inner, string response) : base(message, inner, response) { }
    }

    public class GDataVersionConflictException : GDataRequestException
    {
        internal GDataVersionConflictException(string message, WebException inner, string response) : base(message, inner, response) { }
    }

    public class GDataBatchRequestException : GDataRequestException
    {
        internal GDataBatchRequestException(string message, WebException inner, string response) : base(message, inner, response) { }
    }
}
