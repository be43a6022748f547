using System;
using System.Runtime.Serialization;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

/// <summary>
///     Exception thrown when signature creation or validation fails.
/// </summary>
[Serializable]
internal sealed class Pkcs7SignatureException : Exception
{
        /// <summary>
        ///     Gets the error code.
        /// </summary>
        public Pkcs7SignatureErrorCode ErrorCode { get; }

        /// <summary>
        ///     Gets the argument name involved in the error (if applicable).
        /// </summary>
        public string Argument { get; }

        /// <summary>
        ///     Gets the provider-specific cause message (if applicable).
        /// </summary>
        public string CauseMessage { get; }

        /// <summary>
        ///     Creates a new <see cref="Pkcs7SignatureException" />.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="argument">The argument name involved in the error (if applicable).</param>
        /// <param name="causeMessage">The provider-specific cause message (if applicable).</param>
        public Pkcs7SignatureException(Pkcs7SignatureErrorCode errorCode, string argument, string causeMessage)
            : base(causeMessage)
        {
            // CauseMessage is also passed as the base Message, so the two hold the same text.
            ErrorCode = errorCode;
            Argument = argument;
            CauseMessage = causeMessage;
        }

        /// <summary>
        /// This deserialization constructor is required for the exception to cross a domain or
        /// serialization boundary. Without it, rebuilding the exception on the other side fails.
        /// </summary>
        private Pkcs7SignatureException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
            // The code is read back as an int because GetObjectData stores it as an int. Both
            // sides must use the same type and the same key names.
            ErrorCode = (Pkcs7SignatureErrorCode)info.GetInt32(nameof(ErrorCode));
            Argument = info.GetString(nameof(Argument));
            CauseMessage = info.GetString(nameof(CauseMessage));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base state is written first so that Message and the stack trace travel along
            // with the custom fields.
            base.GetObjectData(info, context);
            // The enum is stored as its underlying int value. Renumbering Pkcs7SignatureErrorCode
            // therefore changes the meaning of codes that were serialized earlier.
            info.AddValue(nameof(ErrorCode), (int)ErrorCode);
            info.AddValue(nameof(Argument), Argument);
            info.AddValue(nameof(CauseMessage), CauseMessage);
        }
}
