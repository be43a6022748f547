using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Credentials
{
    /// <summary>
    /// Signs a client context in to SharePoint.
    /// </summary>
    public interface IDocSharePointCredentials
    {
        void SetCredentials(ClientContext clientContext);
    }

    /// <summary>
    /// Credentials that put an access token on each CSOM request.
    /// </summary>
    internal interface ICsomCredentialsProvider
    {
        void SetCsomRequestCredentials(WebRequestExecutor requestExecutor);
    }

    internal interface IDocSelfAuthenticatedClientContext
    {
        void SetAuthorization(WebRequestExecutor webRequestExecutor);
    }

    internal interface IDocRequestHeadersUpdater
    {
        void UpdateRequestHeaders(WebRequestExecutor requestExecutor);
    }
}

namespace Cyledex.AX.Storage.SharePoint.Credentials
{
    /// <summary>
    /// Credentials that sign a request with a forms-based authentication digest.
    /// </summary>
    internal interface IDocSharePointFormsDigestCredentials
    {
        void SetFormsDigestCredentials(WebRequestExecutor requestExecutor);
    }
}
