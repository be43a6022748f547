#nullable enable

using System;
using System.Runtime.Serialization;
using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Storage.Azure
{
    /// <summary>
    /// Thrown by the Azure storage service with a structured error code +
    /// HTTP status + Azure service-error code so the caller can distinguish
    /// the failure kinds.
    /// </summary>
    [Serializable]
    internal sealed class AzureStorageOperationException : Exception
    {
        /// <summary>Machine-readable reason the operation failed.</summary>
        public AzureStorageErrorCode ErrorCode { get; }

        /// <summary>HTTP status code returned by Azure, or <c>-1</c> when none was given.</summary>
        public int HttpStatus { get; }

        /// <summary>Azure service error code (e.g. <c>ContainerNotFound</c>), or <c>null</c> when not delivered.</summary>
        public string? ServiceErrorCode { get; }

        /// <summary><c>true</c> when the failure happened at the transport level.</summary>
        public bool IsTransportFailure { get; }

        /// <summary>Requested expiration days, if any.</summary>
        public double? RequestedExpirationDays { get; }

        /// <summary>Cause exception message.</summary>
        public string? CauseMessage { get; }

        /// <summary>
        /// Number of attempts made before the failure, or <c>0</c> when not known.
        /// </summary>
        public int Attempts { get; }

        /// <summary>Constructs the exception with the full structured payload.</summary>
        public AzureStorageOperationException(
            AzureStorageErrorCode errorCode,
            int? httpStatus,
            string? serviceErrorCode,
            double? requestedExpirationDays,
            string? causeMessage,
            bool isTransportFailure = false,
            int attempts = 0)
            : base(causeMessage)
        {
            // The base message and CauseMessage both hold causeMessage, so they are equal when the
            // exception is built.
            ErrorCode = errorCode;
            // A null status is stored as -1, so callers test for -1 rather than null.
            HttpStatus = httpStatus ?? -1;
            ServiceErrorCode = serviceErrorCode;
            RequestedExpirationDays = requestedExpirationDays;
            CauseMessage = causeMessage;
            IsTransportFailure = isTransportFailure;
            // Defaults to 0, which marks the attempt count as not known.
            Attempts = attempts;
        }

    #pragma warning disable SYSLIB0051 // Exception serialization ctor is needed to cross AppDomains.
        /// <summary>
        /// Runs when the exception crosses an AppDomain boundary. Each key is taken from nameof, so
        /// renaming a property renames its key; both sides must then be built from the same code,
        /// or GetInt32 and GetString fail.
        /// </summary>
        private AzureStorageOperationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            ErrorCode = (AzureStorageErrorCode)info.GetInt32(nameof(ErrorCode));
            HttpStatus = info.GetInt32(nameof(HttpStatus));
            ServiceErrorCode = info.GetString(nameof(ServiceErrorCode));
            // The nullable double is read back with its declared type, so a missing value comes
            // back as null instead of 0.
            RequestedExpirationDays = (double?)info.GetValue(nameof(RequestedExpirationDays), typeof(double?));
            CauseMessage = info.GetString(nameof(CauseMessage));
            IsTransportFailure = info.GetBoolean(nameof(IsTransportFailure));
            Attempts = info.GetInt32(nameof(Attempts));
        }
    #pragma warning restore SYSLIB0051

        /// <summary>
        /// Serializes the structured payload so the exception crosses the AppDomain boundary intact.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The error code crosses as its int value, so renumbering the enum changes what the
            // receiving side decodes.
            info.AddValue(nameof(ErrorCode), (int)ErrorCode);
            info.AddValue(nameof(HttpStatus), HttpStatus);
            info.AddValue(nameof(ServiceErrorCode), ServiceErrorCode);
            // The type is given explicitly so that a null value can still be written and read back
            // with the same declared type.
            info.AddValue(nameof(RequestedExpirationDays), RequestedExpirationDays, typeof(double?));
            info.AddValue(nameof(CauseMessage), CauseMessage);
            info.AddValue(nameof(IsTransportFailure), IsTransportFailure);
            info.AddValue(nameof(Attempts), Attempts);
        }
    }
}
