/*
 * Searches an exception and its nested exceptions breadth-first for an
 * AzureStorageOperationException that carries a useful error code, meaning any code except
 * PreconditionFailed or BlobNotFound.
 */
using System;
using System.Collections.Generic;
using Cyledex.AX.Services.Contracts.Storage.Azure;

namespace Cyledex.AX.Framework.Storage.Microsoft.Azure
{
	internal static class AzureStorageExceptionExtensions
	{
		/// <summary>
		/// For an AggregateException every item of InnerExceptions is queued; any other exception
		/// queues its single InnerException. The first match in that order is returned, and null if
		/// none matches.
		/// </summary>
		internal static AzureStorageOperationException TryFindStorageException(Exception exception)
		{
			AzureStorageOperationException asoe = null;
			var exceptionQueue = new Queue<Exception>();

			exceptionQueue.Enqueue(exception);
			while (exceptionQueue.Count > 0)
			{
				var ex = exceptionQueue.Dequeue();

				asoe = ex as AzureStorageOperationException;
				// A storage exception with an excluded code is not returned, but the exceptions
				// nested inside it are still searched.
				if (asoe != null && IsInformationIndicatingException(asoe))
				{
					return asoe;
				}

				if (ex is AggregateException aggregateException)
				{
					foreach (var aggregateExceptionInnerException in aggregateException.InnerExceptions)
					{
						exceptionQueue.Enqueue(aggregateExceptionInnerException);
					}
				}
				else if (ex.InnerException != null)
				{
					exceptionQueue.Enqueue(ex.InnerException);
				}
			}

			return null;
		}

		private static bool IsInformationIndicatingException(AzureStorageOperationException e)
		{
			var errorCode = e.ErrorCode;
			// Returns false for exactly these two codes and true for every other code.
			return !(errorCode == AzureStorageErrorCode.PreconditionFailed || 
				   errorCode == AzureStorageErrorCode.BlobNotFound);
		}
	}
}
