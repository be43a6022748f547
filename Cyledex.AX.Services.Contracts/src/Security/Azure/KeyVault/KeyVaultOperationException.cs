/*
 * Serializable exception that carries a KeyVaultErrorCode and an optional cause message, with
 * custom serialization so that both survive a round trip.
 */
using System;
using System.Runtime.Serialization;

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault
{
    [Serializable]
    internal sealed class KeyVaultOperationException : Exception
    {
        /// <summary>
        /// A machine-readable classification of the failure.
        /// </summary>
        public KeyVaultErrorCode ErrorCode { get; }

        /// <summary>
        /// The message of the underlying cause, or <see langword="null"/> if there is none.
        /// </summary>
        public string? CauseMessage { get; }

        /// <summary>
        /// The cause message also becomes the base Message.
        /// </summary>
        public KeyVaultOperationException(KeyVaultErrorCode errorCode, string? causeMessage)
            : base(causeMessage)
        {
            ErrorCode = errorCode;
            CauseMessage = causeMessage;
        }

        private KeyVaultOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back what GetObjectData wrote: the code is stored as an int under the
            // property's name and cast back to the enum here.
            ErrorCode = (KeyVaultErrorCode)info.GetInt32(nameof(ErrorCode));
            CauseMessage = info.GetString(nameof(CauseMessage));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The keys come from nameof, so renaming a property changes its key, and both methods
            // must stay in step.
            info.AddValue(nameof(ErrorCode), (int)ErrorCode);
            info.AddValue(nameof(CauseMessage), CauseMessage);
        }
    }
}
