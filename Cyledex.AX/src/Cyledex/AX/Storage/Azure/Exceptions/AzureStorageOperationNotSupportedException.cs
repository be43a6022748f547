/*
 * Raised when an operation is refused for a given connection string type; it keeps the operation
 * name and type for callers and builds its message from localized resources.
 */
using Cyledex.AX.ResourceFiles.Localization;
using System;

namespace Cyledex.AX.Storage.Azure.Exceptions
{
	public class AzureStorageOperationNotSupportedException : Exception
	{
        public AzureStorageOperationNotSupportedException(string operationName, DocStorageAccountConnectionStringType connectionStringType) : base(GetMessage(operationName, connectionStringType))
        {
			Operation = operationName;
			ConnectionStringType = connectionStringType;
        }

        /// <summary>
        /// A call with only two arguments binds to the constructor above, since C# prefers the
        /// overload that needs no optional parameter; this one is chosen when an inner exception is
        /// passed.
        /// </summary>
        public AzureStorageOperationNotSupportedException(string operationName, DocStorageAccountConnectionStringType connectionStringType, Exception innerException = null) : base(GetMessage(operationName, connectionStringType), innerException)
        {
			Operation = operationName;
			ConnectionStringType = connectionStringType;
		}

		public string Operation
		{
			get; private set;
		}

		public DocStorageAccountConnectionStringType ConnectionStringType
		{
			get; private set;
		}

        private static string GetMessage(string operation, DocStorageAccountConnectionStringType type)
		{
			// The resource text receives the operation name as argument 0 and the type's localized
			// name as argument 1.
			return string.Format(Messages.AzureStorageFileShareOperationNotAllowed, operation, type.ToLocalizedString());
		}
    }
}
