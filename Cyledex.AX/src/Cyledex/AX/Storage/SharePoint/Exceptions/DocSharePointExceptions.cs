using System;

namespace Cyledex.AX.Storage.SharePoint.Exceptions
{
    public class DocSharePointException : Exception
    {
        public DocSharePointException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public class DocSharePointNotFoundException : DocSharePointException
    {
        public DocSharePointNotFoundException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// SharePoint refused the credentials; without a message of its own it takes the server's.
    /// </summary>
    public class DocSharePointUnauthorizedAccessException : DocSharePointException
    {
        public DocSharePointUnauthorizedAccessException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        public DocSharePointUnauthorizedAccessException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }

    public class DocSharePointPartialFileUploadException : DocSharePointException
    {
        public DocSharePointPartialFileUploadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class DocSharePointMaximumRetryAttemptedException : DocSharePointException
    {
        public DocSharePointMaximumRetryAttemptedException(string message)
            : base(message)
        {
        }
    }

    public class DocSharePointAggregateColumnValidationException : AggregateException
    {
        public DocSharePointAggregateColumnValidationException(string message, Exception[] innerExceptions)
            : base(message, innerExceptions)
        {
        }
    }
}
