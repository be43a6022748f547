/*
 * Applies settings to a SharePoint client library WebRequestExecutor.
 */
using Microsoft.SharePoint.Client;

internal interface IWebRequestExecutorConfigurator
{
    void Configure(WebRequestExecutor executor);
}
