using System;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Storage.Azure
{
    /// <summary>
    /// The access tier of a blob (the service's tiers, in the same order).
    /// </summary>
    public enum DocStandardBlobTier
    {
        Hot,
        Cool,
        Cold,
        Archive
    }

    /// <summary>
    /// The kind of token a JWT connection string carries.
    /// </summary>
    internal enum DocJwtAccessTokenType
    {
        None,
        Bearer
    }
}

namespace Cyledex.AX.Storage.Azure.Exceptions
{
    public class AzureStorageSASUriNotAllowedException : Exception
    {
        public AzureStorageSASUriNotAllowedException(Exception innerException = null)
            : base(Messages.AzureStorageSASUriNotAllowed, innerException)
        {
        }
    }

    public class SasExpirationExceedsAccountExpirationException : Exception
    {
        public SasExpirationExceedsAccountExpirationException(TimeSpan requestedExpiration)
            : base(Messages.AzureStorageSASUriRequestedExpirationTimeTooLong)
        {
            RequestedExpiration = requestedExpiration;
        }

        public TimeSpan RequestedExpiration { get; }
    }

    public class AzureStorageInternalConnectionStringReadException : Exception
    {
        public AzureStorageInternalConnectionStringReadException(Exception innerException)
            : base(Messages.AzureStorageReadInternalConnectionStringFailed, innerException)
        {
        }
    }

    public class AzureStorageInvalidConnectionStringException : FormatException
    {
        public AzureStorageInvalidConnectionStringException(string message)
            : base(message)
        {
        }
    }
}
