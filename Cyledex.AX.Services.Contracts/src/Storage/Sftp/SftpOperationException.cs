using System;
using System.Runtime.Serialization;

namespace Cyledex.AX.Storage.Sftp
{
    /// <summary>
    /// Why an SFTP operation failed.
    /// </summary>
    public enum DocSftpOperationError
    {
        ConnectionFailed,
        InvalidProxy,
        InvalidPrivateKeyOrPassphrase,
        AuthenticationFailed,
        PermissionDenied,
        InvalidPath,
        DeleteRootDirectoryNotAllowed,
        DirectoryNotEmpty,
        DirectoryNotFound,
        FileNotFound,
        FileAlreadyExists
    }
}

namespace Cyledex.AX.Services.Contracts.Storage.Sftp
{
    using Cyledex.AX.Storage.Sftp;

    /// <summary>
    /// Thrown by <see cref="ISftpService"/> with the reason, whether it failed while connecting, and
    /// the socket error or the cause's message, so the caller can build its own message.
    /// </summary>
    [Serializable]
    internal sealed class SftpOperationException : Exception
    {
        public DocSftpOperationError ErrorCode { get; }

        public bool AtConnect { get; }

        public int? SocketErrorCode { get; }

        public string CauseMessage { get; }

        public SftpOperationException(DocSftpOperationError errorCode, bool atConnect, int? socketErrorCode, string causeMessage)
            : base(causeMessage)
        {
            ErrorCode = errorCode;
            AtConnect = atConnect;
            SocketErrorCode = socketErrorCode;
            CauseMessage = causeMessage;
        }

        private SftpOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ErrorCode = (DocSftpOperationError)info.GetInt32(nameof(ErrorCode));
            AtConnect = info.GetBoolean(nameof(AtConnect));
            SocketErrorCode = (int?)info.GetValue(nameof(SocketErrorCode), typeof(int?));
            CauseMessage = info.GetString(nameof(CauseMessage));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(ErrorCode), (int)ErrorCode);
            info.AddValue(nameof(AtConnect), AtConnect);
            info.AddValue(nameof(SocketErrorCode), SocketErrorCode, typeof(int?));
            info.AddValue(nameof(CauseMessage), CauseMessage);
        }
    }
}
