using System;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Microsoft.SharePoint.Client;
using ResourceFiles = Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Storage.SharePoint.Credentials
{
    /// <summary>
    /// Represents the credentials needed to authenticate to SharePoint running in Dynamics 365 environment using SharePoint on-premise container.
    /// </summary>
    [Obsolete("This class is obsolete and will be removed by the end of 2025 (when 10.0.42 is obsolete). Use DocSharePointAccessTokenCredentials instead.", false)]
    public class DocSharePointDynamicsInternalCredentials : DocSharePointCredentialsBase, IDocSelfAuthenticatedClientContext, IDocSharePointFormsDigestCredentials
    {
        /// <summary>
        /// Host, site and user id together form the cache key for the user token, so all three are
        /// fixed once the constructor finishes.
        /// </summary>
        private readonly string _hostName;
        private readonly string _siteName;
        private readonly string _externalUserId;
        private string _accessToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointDynamicsInternalCredentials"/> class.
        /// </summary>
        /// <param name="siteHostNameOrUrl">Specifies a full site URL (e.g. https://contoso.sharepoint.com/) or a host name only (e.g. contoso.sharepoint.com)</param>
        /// <param name="externalUserId">Specifies the external user id of the SharePoint user needed to get user access token.</param>
        /// <exception cref="DocSharePointUnauthorizedAccessException">Unsupported SharePoint site name.</exception>
        public DocSharePointDynamicsInternalCredentials(string siteHostNameOrUrl, string externalUserId)
        {
            siteHostNameOrUrl.ThrowIfNullOrWhiteSpace(nameof(siteHostNameOrUrl));
            if (Uri.IsWellFormedUriString(siteHostNameOrUrl, UriKind.Relative)) //host name
                siteHostNameOrUrl = "https://" + siteHostNameOrUrl;
            if (Uri.TryCreate(siteHostNameOrUrl, UriKind.Absolute, out var url))
            {
                _hostName = url.Host;
                _siteName = url.LocalPath;
            }
            else
            {
                throw new DocSharePointUnauthorizedAccessException(
                    string.Format(ResourceFiles.Localization.Messages.SharePointInvalidUrlSpecified, siteHostNameOrUrl));
            }

            _externalUserId = externalUserId;

            // A token is fetched while the object is built, so a failed lookup throws
            // DocSharePointUnauthorizedAccessException from the constructor.
            SetAccessToken();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointDynamicsInternalCredentials"/> class.
        /// </summary>
        /// <param name="hostName">Specifies the host name (e.g. contoso.sharepoint.com)</param>
        /// <param name="siteName">Specifies a site name without host name (e.g. contoso_11). Empty string is used to identify root web.</param>
        /// <param name="externalUserId">Specifies the external user id of the SharePoint user needed to get user access token.</param>
        public DocSharePointDynamicsInternalCredentials(string hostName, string siteName, string externalUserId)
        {
            hostName.ThrowIfNullOrWhiteSpace(nameof(hostName));
            _hostName = hostName;
            _siteName = siteName;
            _externalUserId = externalUserId;

            SetAccessToken();
        }

        /// <summary>
        /// Gets the SharePoint access token.
        /// </summary>
        public string AccessToken => _accessToken;

        private void SetAccessToken(string accessToken)
        {
            _accessToken = accessToken;
        }

        private void SetAccessToken()
        {
            // The cache calls the factory only on a miss, so the ERP application is asked for a
            // token only when no cached one exists for this host, site and user.
            SetAccessToken(DocCacheManager.GetInstance().GetOrAddSharePointAuthenticationFromCache(_hostName, _siteName, _externalUserId, () => GetAccessToken()));
        }

        private string GetAccessToken()
        {
            try
            {
                const string className = "Dynamics.AX.Application.DocSharePointHelperV3, Dynamics.AX.CyledexAX";
                const string methodName = "getAccessToken";
                // A null result is read as the ERP type or method not being found and is turned
                // into an error here.
                var token = ReflectionHelper.InvokeStaticMethod(className, methodName, new object[] { _hostName, _siteName, _externalUserId })
                            ?? throw new Exception($"Type '{className}' or method '{methodName}' is missing.");

                // A result that is not a string becomes null after the cast and takes the same
                // empty-token path as a blank string.
                string accessToken = token as string;
                if (!string.IsNullOrWhiteSpace(accessToken))
                {
                    return (string) token;
                }
                    
                throw new Exception("An empty access token was returned. Authorization to SharePoint not possible.");
            }
            catch (Exception ex)
            {
                // Every failure, including the missing-method and empty-token cases, leaves this
                // method as DocSharePointUnauthorizedAccessException carrying only the inner
                // message.
                throw new DocSharePointUnauthorizedAccessException(
                    $"Unable to obtain SharePoint access token. Details: {ex.Message}");
            }
        }

        /// <summary>
        /// Sets the CSOM <see cref="T:Microsoft.SharePoint.Client.ClientContext" /> credentials
        /// </summary>
        /// <param name="clientContext">Instance of the <see cref="T:Microsoft.SharePoint.Client.ClientContext" /> whose credentials to set.</param>
        protected override void SetCredentialsCore(ClientContext clientContext)
        {
            // The header is attached per request rather than once, so a token renewed in the cache
            // is picked up by later requests on the same context.
            clientContext.ExecutingWebRequest += OnExecutingWebRequest;
        }

        // The REST calls the proxy sends itself (the file download) carry the same token.
        void IDocSharePointFormsDigestCredentials.SetFormsDigestCredentials(WebRequestExecutor requestExecutor) =>
            ((IDocSelfAuthenticatedClientContext)this).SetAuthorization(requestExecutor);

        void IDocSelfAuthenticatedClientContext.SetAuthorization(WebRequestExecutor webRequestExecutor)
        {
            // The token is read from the cache again before each request, not taken from the field
            // set at construction, so an entry renewed by the cache is used.
            SetAccessToken(DocCacheManager.GetInstance().GetOrAddSharePointAuthenticationFromCache(_hostName, _siteName, _externalUserId, () => GetAccessToken()));
            webRequestExecutor.RequestHeaders["Authorization"] = "Bearer " + AccessToken;
        }

        private void OnExecutingWebRequest(object sender, WebRequestEventArgs e)
        {
            ((IDocSelfAuthenticatedClientContext)this).SetAuthorization(e.WebRequestExecutor);
        }
    }
}
