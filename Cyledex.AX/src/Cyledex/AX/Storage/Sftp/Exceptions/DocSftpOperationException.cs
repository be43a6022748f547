/*
 * Defines the exception raised when an SFTP operation fails. It carries a DocSftpOperationError
 * code beside the message so callers can branch on the code. An internal helper turns that code
 * into a localized reason suffix for messages.
 */
using Cyledex.AX.ResourceFiles.Localization;
using System;

namespace Cyledex.AX.Storage.Sftp.Exceptions
{
	public static class DocSftpOperationErrorExtensions
	{
		/// <summary>
		/// Builds a suffix made of a comma, the localized reason label, a colon and the reason
		/// text, ready to append to a message. Errors without a case return an empty string, so
		/// appending them adds nothing.
		/// </summary>
		internal static string ErrorAsString(this DocSftpOperationError error)
		{
			var errorReasonMessage = ", " + Messages.SftpReason + ": ";
			switch (error)
			{
				case DocSftpOperationError.InvalidProxy:
					return errorReasonMessage + Messages.SftpReason_InvalidProxy;
				case DocSftpOperationError.InvalidPrivateKeyOrPassphrase:
					return errorReasonMessage + Messages.SftpReason_InvalidPrivateKeyOrPassphrase;
				case DocSftpOperationError.AuthenticationFailed:
					return errorReasonMessage + Messages.SftpReason_AuthenticationFailed;
				case DocSftpOperationError.PermissionDenied:
					return errorReasonMessage + Messages.SftpReason_PermissionDenied;
				case DocSftpOperationError.InvalidPath:
					return errorReasonMessage + Messages.SftpReason_InvalidPath;
				case DocSftpOperationError.DeleteRootDirectoryNotAllowed:
					return errorReasonMessage + Messages.SftpReason_DeleteRootDirectoryNotAllowed;
				case DocSftpOperationError.DirectoryNotEmpty:
					return errorReasonMessage + Messages.SftpReason_DirectoryNotEmpty;
				case DocSftpOperationError.DirectoryNotFound:
					return errorReasonMessage + Messages.SftpReason_DirectoryNotFound;
				case DocSftpOperationError.FileNotFound:
					return errorReasonMessage + Messages.SftpReason_FileNotFound;
				case DocSftpOperationError.FileAlreadyExists:
					return errorReasonMessage + Messages.SftpReason_FileAlreadyExists;
				default:
					return "";
			}
		}
	}

	public sealed class DocSftpOperationException : Exception
	{
		private readonly DocSftpOperationError _OperationError;

		/// <summary>
		/// innerException defaults to null for failures not caused by another exception.
		/// </summary>
		public DocSftpOperationException(DocSftpOperationError operationError, string message, Exception innerException = null) 
			: base(message, innerException)
		{
			_OperationError = operationError;
		}

		public DocSftpOperationError OperationError => _OperationError;
	}
}
