/*
 * Sends a SharePoint CSOM request and, when the server answers 429 or 503, waits and resends it
 * until it succeeds or the retry budget runs out. Any other failure propagates unchanged.
 */
using System;
using System.Net;
using Cyledex.AX.ResourceFiles.Localization;
using Microsoft.SharePoint.Client;

/// <summary>
/// Provides extensions for <see cref="ClientContext"/>.
/// </summary>
internal static class SharePointRetryExtensions
{
	/// <summary>
	/// Executes the pending request and retries it when the server throttles it.
	/// </summary>
	/// <param name="context">The <see cref="ClientContext"/> used to send request.</param>
	/// <param name="maxRetry">Total number of maximum tries.</param>
	/// <param name="delay">The initial delay before retrying, in seconds.</param>
	/// <exception cref="System.ArgumentException">
	///		Thrown when the <paramref name="maxRetry"/> does not fall into range 1 to 10, or when
	///		the <paramref name="delay"/> is greater than 10.
	///	</exception>
	internal static void ExecuteQueryWithRetry(this ClientContext context, int maxRetry, int delay)
	{
		// Doubles after each throttled reply and is used only when Retry-After is absent or not an
		// integer: with delay 2 the waits are 2, 4 and 8 seconds.
		var requestDelay = delay;
		int totalRetries = 0;
		bool rateLimited = false;
		ClientRequestWrapper wrapper = null;

		if (maxRetry < 1 || maxRetry > 10)
		{
			throw new ArgumentException(Messages.SharePointRetryCountOutOfRange);
		}

		if (delay > 10)
		{
			throw new ArgumentException(Messages.SharePointRetryDelayOutOfRange);
		}

		// The first ExecuteQuery does not count against maxRetry; only resends increment
		// totalRetries, so up to maxRetry + 1 requests go out before the limit exception.
		while (totalRetries < maxRetry)
		{
			try
			{
				if (!rateLimited)
				{
					context.ExecuteQuery();
					return;
				}
				else
				{
					totalRetries++;
					// If the throttling exception carried the request in its Data under
					// "ClientRequest", that request is replayed through RetryQuery; otherwise the
					// pending query is executed again.
					if (wrapper != null && wrapper.Value != null)
					{
						context.RetryQuery(wrapper.Value);
					}
					else
					{
						context.ExecuteQuery();
					}
					return;
				}
			}
			catch (WebException ex)
			{
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response != null &&
					(response.StatusCode == (HttpStatusCode)429 || 
					response.StatusCode == HttpStatusCode.ServiceUnavailable))
				{
					wrapper = (ClientRequestWrapper)ex.Data["ClientRequest"];
					rateLimited = true;
					string strRetry = response.GetResponseHeader("Retry-After");
					int retryAfter;

					if (!string.IsNullOrEmpty(strRetry))
					{
						if (!int.TryParse(strRetry, out retryAfter))
						{
							retryAfter = requestDelay;
						}
					}
					else
					{
						retryAfter = requestDelay;
					}

					// Retry-After is read as whole seconds, hence the conversion to milliseconds
					// for Sleep.
					System.Threading.Thread.Sleep(retryAfter * 1000);
					requestDelay *= 2;
				}
				else
				{
					throw;
				}
			}
		}

		throw new Cyledex.AX.Storage.SharePoint.Exceptions.DocSharePointMaximumRetryAttemptedException(
			string.Format(Messages.SharePointRetryPolicyExceeded, maxRetry));
	}
}
