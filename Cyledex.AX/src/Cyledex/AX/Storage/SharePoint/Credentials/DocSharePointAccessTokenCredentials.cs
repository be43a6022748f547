using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Credentials;

/// <summary>
/// The SharePoint authentication credentials using OAuth2 token.
/// </summary>
public class DocSharePointAccessTokenCredentials: DocSharePointCredentialsBase, ICsomCredentialsProvider, IDocSharePointFormsDigestCredentials
{
    private string _accessToken;

    /// <summary>
    /// Initializes a new instance of the <see cref="DocSharePointAccessTokenCredentials"/> class.
    /// </summary>
    /// <param name="accessToken">Current valid access token for SharePoint site.</param>
    public DocSharePointAccessTokenCredentials(string accessToken)
    {
        _accessToken = accessToken;
    }

    /// <inheritdoc />
    protected override void SetCredentialsCore(ClientContext clientContext)
    {
        // Subscribing adds the bearer header to every request this context sends; the base class
        // makes sure this runs once per context, otherwise each extra handler would set the header
        // again.
        clientContext.ExecutingWebRequest += ClientContextOnExecutingWebRequest;
    }

    // The REST calls the proxy sends itself (the file download) carry the same token.
    void IDocSharePointFormsDigestCredentials.SetFormsDigestCredentials(WebRequestExecutor requestExecutor) =>
        ((ICsomCredentialsProvider)this).SetCsomRequestCredentials(requestExecutor);

    void ICsomCredentialsProvider.SetCsomRequestCredentials(WebRequestExecutor requestExecutor)
    {
        // The token is taken as given and never refreshed here; an expired token fails the
        // request.
        requestExecutor.RequestHeaders["Authorization"] = "Bearer " + _accessToken;
    }

    private void ClientContextOnExecutingWebRequest(object? sender, WebRequestEventArgs e)
    {
        ((ICsomCredentialsProvider)this).SetCsomRequestCredentials(e.WebRequestExecutor);
    }
}
