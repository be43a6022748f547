/*
 * Runs a SharePoint client query and retries it when the server throttles with HTTP 429 or 503,
 * until a retry budget is spent. The first pass calls ExecuteQuery. After a throttled response the
 * loop switches to retry mode and resends the request captured from the exception when there is
 * one. Each wait comes from the Retry-After header in whole seconds, or otherwise from a delay
 * that doubles after each throttle. Any other failure is rethrown at once.
 */
using System;
using System.Net;
using System.Threading;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Microsoft.SharePoint.Client;

internal static class ClientContextExtensions
{
    internal static void ExecuteQueryWithWaitLogic(this ClientContext context, int retryCount, int delay)
    {
        // retryCount must be 1 to 10, while delay has only an upper bound of 10 seconds.
        if (retryCount <= 0 || retryCount > 10)
            throw new ArgumentException(Messages.SharePointRetryCountOutOfRange);

        if (delay > 10)
            throw new ArgumentException(Messages.SharePointRetryDelayOutOfRange);

        int counter = 0;
        var newDelay = delay;
        bool isRetryAfter = false;
        ClientRequestWrapper request = null;

        do
        {
            try
            {
                if (!isRetryAfter)
                {
                    context.ExecuteQuery();
                    return;
                }
                else
                {
                    // counter counts retries only, so a retryCount of 3 allows up to four
                    // requests: the first one plus three retries.
                    counter++;
                    if (request != null && request.Value != null)
                        context.RetryQuery(request.Value);
                    else
                        context.ExecuteQuery();
                    return;
                }
            }
            catch (WebException wex)
            {
                var response = wex.Response as HttpWebResponse;
                
                if (response != null &&
                    (response.StatusCode == (HttpStatusCode)429 ||
                     response.StatusCode == HttpStatusCode.ServiceUnavailable))
                {            
                    // The failed request is read from the exception data so RetryQuery can resend
                    // it; if it is absent, the query is simply executed again.
                    request = (ClientRequestWrapper)wex.Data["ClientRequest"];
                    isRetryAfter = true;

                    string retryAfterValue = response.GetResponseHeader("Retry-After");
                    int waitTime;

                    if (!string.IsNullOrEmpty(retryAfterValue))
                    {
                        // A non-numeric header value, such as an HTTP date, falls back to the
                        // computed delay.
                        if (!int.TryParse(retryAfterValue, out waitTime))
                            waitTime = newDelay;
                    }
                    else
                        waitTime = newDelay;

                    Thread.Sleep(waitTime * 1000);
                    // Example with delay 2, retryCount 3 and no header: the waits are 2, 4, 8 and
                    // 16 seconds, and the last wait happens before the loop gives up and throws.
                    newDelay = newDelay * 2;
                }
                else throw;
            }
        }
        while (counter < retryCount);

        throw new DocSharePointMaximumRetryAttemptedException(
            string.Format(Messages.SharePointRetryPolicyExceeded, retryCount));
    }
}
