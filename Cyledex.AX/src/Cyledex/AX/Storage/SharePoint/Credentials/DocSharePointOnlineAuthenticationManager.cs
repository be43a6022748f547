using Cyledex.AX.Framework.Cache;
using Cyledex.AX.Framework.Extensions;
using Microsoft.Identity.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Framework;

namespace Cyledex.AX.Storage.SharePoint.Credentials
{
    /// <summary>
    /// Provides authentication management for SharePoint Online using the username/password OAuth flow.
    /// Handles multi-tenant scenarios, tenant discovery, and token caching.
    /// </summary>
    internal class DocSharePointOnlineAuthenticationManager
    {
        #region Constants

        /// <summary>
        /// The application identifier of the Cyledex.AX application in the Microsoft Entra ID configured for username/password OAuth credentials.
        /// </summary>
        internal const string CREDENTIALS_AUTH_APPLICATION_CLIENT_ID = "YOUR_APPLICATION_CLIENT_ID";

        /// <summary>
        /// Azure AD authority URI for public cloud SharePoint Online.
        /// </summary>
        private const string PUBLIC_CLOUD_AUTHORITY_URI = "https://login.microsoftonline.com";

        /// <summary>
        /// Azure AD authority URI for Gallatin sovereign cloud.
        /// </summary>
        private const string GALLATIN_AUTHORITY_URI = "https://login.chinacloudapi.cn";

        /// <summary>
        /// Azure AD authority URI for Blackforest sovereign cloud.
        /// </summary>
        private const string BLACKFOREST_AUTHORITY_URI = "https://login.microsoftonline.de";

        /// <summary>
        /// Azure AD authority URI for ITAR (government) cloud.
        /// </summary>
        private const string ITAR_AUTHORITY_URI = "https://login.microsoftonline.us";

        /// <summary>
        /// Azure AD authority URI for PPE (Private Preview Environment).
        /// </summary>
        private const string PPE_AUTHORITY_URI = "https://login.windows-ppe.net";

        #endregion

        #region Static Fields

        private static readonly DocCacheManager Cache = DocCacheManager.GetInstance();

        /// <summary>
        /// Thread-safe cache of tenant IDs per SharePoint site URIs.
        /// Each site may belong to different tenant, so the cache is per URI.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> TenantIdCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Regular expression used to extract tenant realm GUID from WWW-Authenticate header response.
        /// </summary>
        private static readonly Regex RealmRegex = new Regex("realm=\"(.+?)\"", RegexOptions.Compiled);

        /// <summary>
        /// Mapping of SharePoint domain suffixes to their corresponding Azure AD authority URIs.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> AuthorityMappings = new Dictionary<string, string>
        {
            { "sharepoint.com", PUBLIC_CLOUD_AUTHORITY_URI },
            { "sharepointonline.com", PUBLIC_CLOUD_AUTHORITY_URI },
            { "spoppe.com", PPE_AUTHORITY_URI },
            { "spgrid.com", PPE_AUTHORITY_URI },
            { "sharepoint-df.com", PPE_AUTHORITY_URI },
            { "sharepoint.us", ITAR_AUTHORITY_URI },
            { "sharepoint-mil.us", ITAR_AUTHORITY_URI },
            { "sharepoint.de", BLACKFOREST_AUTHORITY_URI },
            { "sharepoint.cn", GALLATIN_AUTHORITY_URI }
        };

        #endregion

        #region Instance Fields

        private string username;
        private string password;
        private readonly string EffectiveApplicationClientId;

        #endregion

        public DocSharePointOnlineAuthenticationManager(string username, string password, string applicationClientId)
        {
            this.username = username;
            this.password = password;
            EffectiveApplicationClientId = applicationClientId ?? CREDENTIALS_AUTH_APPLICATION_CLIENT_ID;
        }

        #region Properties

        /// <summary>
        /// Gets the application client ID used for authentication (user-defined or default).
        /// </summary>
        public string ApplicationClientId => EffectiveApplicationClientId;

        /// <summary>
        /// Gets the username for username/password authentication.
        /// </summary>
        public string Username => username;

        #endregion

        #region Public Sync Methods

        /// <summary>
        /// Synchronously acquires an OAuth access token for the specified SharePoint resource.
        /// Wraps the asynchronous token acquisition providing blocking behavior.
        /// </summary>
        /// <param name="resourceUri">The SharePoint site URI for which to acquire the token.</param>
        /// <returns>The OAuth access token to be used in subsequent requests to SharePoint.</returns>
        /// <remarks>
        /// This method blocks the calling thread indefinitely until the token acquisition completes.
        /// Use <see cref="GetAccessTokenAsync"/> for asynchronous scenarios.
        /// </remarks>
        public string GetAccessToken(Uri resourceUri)
        {
            return GetAuthenticationResult(resourceUri).AccessToken;
        }

        /// <summary>
        /// Synchronously acquires a SharePoint authentication result for the specified SharePoint resource.
        /// Wraps the asynchronous token acquisition providing blocking behavior.
        /// </summary>
        /// <param name="resourceUri">The SharePoint site URI for which to acquire the authentication result.</param>
        /// <returns>The OAuth access token with expiration details to be used in subsequent requests to SharePoint.</returns>
        /// <remarks>
        /// This method blocks the calling thread indefinitely until the authentication result acquisition completes.
        /// Use <see cref="GetAuthenticationResultAsync"/> for asynchronous scenarios.
        /// </remarks>
        public DocSharePointAuthenticationResult GetAuthenticationResult(Uri resourceUri)
        {
            // Task.Run makes the async chain start on a thread-pool thread, so its awaits do not
            // try to resume on the caller's synchronization context while that thread is blocked
            // in GetResult. GetAwaiter().GetResult() rethrows the original AuthenticationException
            // rather than wrapping it in an AggregateException.
            return Task.Run(() => GetAuthenticationResultAsync(resourceUri)).GetAwaiter().GetResult();
        }

        #endregion

        #region Public Async Methods

        /// <summary>
        /// Asynchronously acquires an OAuth access token for the specified SharePoint resource.
        /// </summary>
        /// <param name="resourceUri">The SharePoint site URI for which to acquire the token.</param>
        /// <returns>The OAuth access token.</returns>
        public async Task<string> GetAccessTokenAsync(Uri resourceUri)
        {
            var authResult = await GetAuthenticationResultAsync(resourceUri).ConfigureAwait(false);
            return authResult.AccessToken;
        }

        /// <summary>
        /// Asynchronously acquires an access token and expiration details for a SharePoint resource using username/password OAuth flow.
        /// Performs tenant discovery, cached token retrieval, and silent token refresh as needed.
        /// </summary>
        /// <param name="resourceUri">SharePoint site or resource URI for which to acquire the token.</param>
        /// <returns>An authentication result containing the access token and its expiration timestamp.</returns>
        /// <exception cref="AuthenticationException">Thrown when authentication fails due to invalid credentials or network issues.</exception>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="resourceUri"/> is null.</exception>
        public async Task<DocSharePointAuthenticationResult> GetAuthenticationResultAsync(Uri resourceUri)
        {
            resourceUri.ThrowIfNull(nameof(resourceUri), nameof(GetAuthenticationResultAsync));

            // Extract the root SharePoint domain URI, e.g.: "https://tenant.sharepoint.com"
            Uri tenantUri = new Uri($"{resourceUri.Scheme}://{resourceUri.Host}");

            // Scopes must always use the site URI, e.g.: "https://tenant.sharepoint.com/.default"
            string[] scopes = new[] { $"{tenantUri}.default" };

            // Determine the correct authority for the resource; cache the tenant ID if not already cached.
            string tenantId = await GetOrAddTenantIdAsync(resourceUri).ConfigureAwait(false);
            // The authority includes the discovered tenant, so a token is requested from the
            // tenant that owns the site rather than from the user's home tenant.
            string authorityUrl = GetAuthorityForResource(resourceUri, tenantId);

            try
            {
                IPublicClientApplication app = GetOrCreateApplication(
                    EffectiveApplicationClientId, authorityUrl, username);

                // Try to get a cached token
                IEnumerable<IAccount> accounts = await app.GetAccountsAsync().ConfigureAwait(false);

                // The account name is matched ignoring case, so a stored user name that differs
                // only in casing from the cached account name still finds that account. With no
                // match, the silent attempt is skipped.
                IAccount account = accounts.FirstOrDefault(x =>
                    x.Username.Equals(username, StringComparison.OrdinalIgnoreCase));

                AuthenticationResult authResult = null;

                if (account != null)
                {
                    try
                    {
                        // This returns a cached access token if it is still valid, otherwise it
                        // tries to refresh it without sending the password.
                        authResult = await app
                            .AcquireTokenSilent(scopes, account)
                            .ExecuteAsync()
                            .ConfigureAwait(false);
                    }
                    catch (MsalUiRequiredException)
                    {
                        // No cached token available or user interaction is required,
                        // e.g. claim challenge received in the response.
                        // Fallthrough to username/password OAuth flow.
                    }
                }

                // authResult is still null here when there was no cached account or when the
                // silent call required interaction. Only then is the password sent.
                if (authResult == null)
                {
                    // NetworkCredential turns the plain password into the SecureString this MSAL
                    // overload requires. The using block disposes that copy once the request
                    // completes.
                    using (var securePassword = new System.Net.NetworkCredential("", password).SecurePassword)
                    {
                        authResult = await app
                            .AcquireTokenByUsernamePassword(scopes, username, securePassword)
                            .ExecuteAsync()
                            .ConfigureAwait(false);
                    }
                }

                // Only the access token and its expiry time are passed on. The rest of the MSAL
                // result stays inside this class.
                return new DocSharePointAuthenticationResult(authResult.AccessToken, authResult.ExpiresOn);
            }
            catch (MsalException ex)
            {
                // MSAL failures are reported by their error code only. Any other failure, such as
                // a network error, keeps the original exception as the inner exception.
                throw new AuthenticationException(
                    string.Format(Messages.SharePointUsernameAndPasswordOAuthLoginFailedWithErrorCode,
                                  username, resourceUri, ex.ErrorCode));
            }
            catch (Exception ex)
            {
                throw new AuthenticationException(
                    string.Format(Messages.SharePointUsernameAndPasswordOAuthLoginFailed,
                                  username, resourceUri), ex);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets or creates a cached <see cref="IPublicClientApplication"/> instance for the specified client ID, authority, and username.
        /// Instances are cached to avoid repeated construction overhead.
        /// </summary>    
        /// <param name="clientId">The application (client) ID registered in Azure AD.</param>
        /// <param name="authorityUrl">The authority URI (e.g., https://login.microsoftonline.com/tenant-id).</param>
        /// <param name="username">The username used as part of the cache key to avoid cross-user token conflicts.</param>
        /// <returns>A configured <see cref="IPublicClientApplication"/> instance.</returns>
        private static IPublicClientApplication GetOrCreateApplication(string clientId, string authorityUrl, string username)
        {
            string cacheKey = clientId + "_" + authorityUrl + "_" + username;

            // The application instance owns MSAL's in-memory token cache, so reusing it is what
            // lets GetAccountsAsync and AcquireTokenSilent find tokens from earlier calls. A new
            // instance would start with an empty cache and force the password flow every time.
            return Cache.GetOrAddSharePointPublicClientApplicationFromCache(cacheKey, () =>
                PublicClientApplicationBuilder
                    .Create(clientId)
                    .WithDefaultRedirectUri()
                    .WithAuthority(authorityUrl, true)
                .Build());
        }

        /// <summary>
        /// Gets the cached tenant id. If the cache does not contain a tenant id for
        /// the specified SharePoint site, retrieves it asynchronously and caches it.
        /// Each site might belong to different tenant.
        /// </summary>
        /// <param name="resourceUri">The URI of the resource for which to get the tenant id.</param>
        /// <returns>The tenant id of the specified resource URI.</returns>
        private static async Task<string> GetOrAddTenantIdAsync(Uri resourceUri)
        {
            // The key is the full resource URI, not just the host. Two paths on the same site each
            // run their own discovery request the first time they are used.
            string cacheKey = resourceUri.ToString();

            if (!TenantIdCache.TryGetValue(cacheKey, out string tenantId))
            {
                tenantId = await GetTenantIdFromResourceAsync(resourceUri)
                    .ConfigureAwait(false);

                if (!string.IsNullOrEmpty(tenantId))
                {
                    // Concurrent callers may both miss the cache and both run discovery. TryAdd
                    // keeps the first value and ignores the rest, which is harmless because both
                    // values come from the same site.
                    TenantIdCache.TryAdd(cacheKey, tenantId);
                }
            }

            // Discovery that yields null throws here. An empty tenant ID is returned but never
            // cached, so the next call for that URI repeats discovery.
            return tenantId ?? throw new AuthenticationException(
                string.Format(Messages.SharePointOAuthTenantIdRetrievalFailed, resourceUri));
        }

        /// <summary>
        /// Retrieves the tenant ID for a SharePoint resource by performing an unauthenticated discovery request using parsing the 401 response.
        /// </summary>
        /// <param name="resourceUri">SharePoint resource URI for which to retrieve the tenant ID.</param>
        /// <returns>
        /// The tenant GUID as a string if successfully extracted, otherwise <c>null</c>.
        /// </returns>
        private static async Task<string> GetTenantIdFromResourceAsync(Uri resourceUri)
        {
            // This request is sent without credentials. Its only purpose is to read the tenant
            // from the server's authentication challenge.
            var request = (HttpWebRequest)WebRequest.Create(resourceUri);
            request.Method = "GET";

            // Provide a dummy empty bearer token to force a 401 response from the authorization servers.
            request.Headers[HttpRequestHeader.Authorization] = "Bearer";

            try
            {
                // A successful response carries no challenge, so no tenant can be read from it.
                // Returning null makes the caller throw.
                using (var response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                {
                    // No tenant ID, invalid universal resource identifier (URI)?
                    return null;
                }
            }
            catch (WebException ex)
            {
                // Expected response is 401 Unauthorized, extract the tenant id.
                if (ex.Response is HttpWebResponse response)
                {
                    using (response)
                    {
                        // Only a 401 response is examined. Other status codes, or failures with no
                        // response at all such as DNS errors, fall through to return null.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            string authHeader = response.Headers["WWW-Authenticate"];
                            if (!string.IsNullOrWhiteSpace(authHeader))
                            {
                                Match match = RealmRegex.Match(authHeader);
                                if (match.Success)
                                {
                                    // The lazy pattern stops at the first closing quote, so only
                                    // the first realm value in the header is taken.
                                    return match.Groups[1].Value;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines the correct Azure AD authority for a SharePoint resource.
        /// Supports public cloud, sovereign clouds, and PPE environments.
        /// </summary>
        /// <param name="resourceUri">The URI of the SharePoint resource.</param>
        /// <param name="tenantId">Optional tenant ID to include in the authority path for single-tenant scenarios.</param>
        /// <returns>The full authority URI for the Azure AD authorization endpoint.</returns>
        private static string GetAuthorityForResource(Uri resourceUri, string tenantId = null)
        {
            string cloudAuthority = PUBLIC_CLOUD_AUTHORITY_URI;

            // The first suffix that matches wins. Hosts that match no entry keep the public cloud
            // authority.
            foreach (var mapping in AuthorityMappings)
            {
                // The test is a plain suffix match on the host, so any host ending in one of the
                // listed domains is mapped to that entry's authority.
                if (resourceUri.Host.EndsWith(mapping.Key, StringComparison.OrdinalIgnoreCase))
                {
                    cloudAuthority = mapping.Value;
                    break;
                }
            }

            return $"{cloudAuthority}/{(string.IsNullOrEmpty(tenantId) ? "organizations" : tenantId)}";
        }

        #endregion
    }
}
