/*
 * Decides whether an exception, or any exception nested inside it, is worth retrying.
 * ContainsRetriableException walks the exception tree and asks IsRetriableException of each node,
 * which in turn defers to the HTTP status check for storage operation exceptions.
 */
using Cyledex.AX.Services.Contracts.Storage.Azure;
using System;
using System.Collections.Generic;

namespace Cyledex.AX.Storage.Azure.Exceptions
{
	public static class ExceptionExtensions
	{
		public static bool ContainsRetriableException(this Exception exception)
		{
			// A queue gives breadth-first order, so shallower exceptions are checked before deeper
			// ones and the first match ends the search.
			Queue<Exception> exceptions = new Queue<Exception>();
			exceptions.Enqueue(exception);
			while (exceptions.Count > 0)
			{
				Exception innerException = exceptions.Dequeue();
				if (IsRetriableException(innerException))
				{
					return true;
				}

				if (innerException is AggregateException aggregateException)
				{
					foreach (Exception aggregatedException in aggregateException.InnerExceptions)
					{
						if (aggregatedException != null)
						{
							exceptions.Enqueue(aggregatedException);
						}
					}
					// AggregateException.InnerException is the first entry of InnerExceptions, so
					// skipping the plain inner-exception step avoids checking that child twice.
					continue;
				}

				if (innerException.InnerException != null)
				{
					exceptions.Enqueue(innerException.InnerException);
				}
			}
			return false;
		}

		private static bool IsRetriableException(Exception exception)
		{
			if (exception is System.IO.IOException)
			{
				return true;
			}

			if (exception is AzureStorageOperationException storageOperationException)
			{
				// A transport failure is retriable whatever its status, and otherwise the HTTP
				// status decides.
				return storageOperationException.IsTransportFailure || IsExceptionHttpStatusCodeRetriable(storageOperationException.HttpStatus);
			}

			return false;
		}

		/// <summary>
		/// Codes up to 408 are retriable only when 401 or 408, so 404 returns false. Above that,
		/// only 429, 500, 502, 503 and 504 pass, so 503 returns true and 501 returns false.
		/// </summary>
		private static bool IsExceptionHttpStatusCodeRetriable(int httpStatusCode)
		{
			// Refer to https://docs.microsoft.com/en-us/azure/architecture/best-practices/retry-service-specific#general-rest-and-retry-guidelines

			// https://learn.microsoft.com/en-us/dotnet/api/system.net.httpstatuscode?view=net-6.0

			if (httpStatusCode <= 408)
			{
				// 401 - Unauthorized
				// 408 - Request Timeout
				return (httpStatusCode == 401 || httpStatusCode == 408);
			}

			switch (httpStatusCode)
			{
				//429 - Too Many Requests
				case 429:
				// 500 - General Internal Server Error
				case 500:
				// 502 - Bad Gateway
				case 502:
				// 503 - Service Unavailable
				case 503:
				//504 - Gateway Timeout
				case 504:
					return true;
			}

			return false;
		}
	}
}
