/*
 * Exception types for lost connectivity, authorization failure, service errors and timeouts; the
 * wrapping types keep the caught exception as InnerException.
 */
using System;

namespace FenlaRo.SDK.Clients
{
    public class InternetNotAvailableException : Exception
    {
        public InternetNotAvailableException()
        {

        }
    }

    public class NotAuthorizedException : Exception
    {
        /// <summary>
        /// Stores the service's error code and message in properties that only this class can set;
        /// the base Message keeps its default text.
        /// </summary>
        public NotAuthorizedException(int errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
    }

    public class ServiceException : Exception
    {
        /// <summary>
        /// Prefixes the inner message, so an inner message "Bad gateway" becomes "The FenlaRo
        /// Service failed: Bad gateway".
        /// </summary>
        public ServiceException(Exception ex)
            : base(string.Format("The FenlaRo Service failed: {0}", ex.Message), ex)
        {

        }
    }

    public class ServiceOutputException : ServiceException
    {
        public ServiceOutputException(Exception ex)
            : base(ex)
        {

        }
    }

    public class TimeOutException : Exception
    {
        /// <summary>
        /// Uses a fixed message and does not include the inner exception's text.
        /// </summary>
        public TimeOutException(Exception ex)
            : base("The FenlaRo Service timed out", ex)
        {

        }
    }
}
