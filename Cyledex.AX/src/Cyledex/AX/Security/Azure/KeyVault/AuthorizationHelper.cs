using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.Framework.Exceptions;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.Utilities;

namespace Cyledex.AX.Security.Azure.KeyVault
{
    /// <summary>
    /// Finds the tenant that owns a vault by sending an unauthenticated request and reading the
    /// tenant from the bearer challenge in the 401 response.
    /// </summary>
    internal static class AuthorizationHelper
    {
        private const string Authorization = "authorization";
        private const string AuthorizationUri = "authorization_uri";
        private const string Bearer = "Bearer";
        private const string ApiVersion = "7.0";
        private const int AttemptDelay = 500;
        private const int MaxAttempts = 3;

        /// <summary>
        /// A single shared client is reused for every probe instead of being created per request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Gets the tenant identifier associated with an Azure Key Vault.
        /// </summary>
        /// <param name="keyVaultBaseUrl">The base URL of the Azure Key Vault (without the service or service relative paths).</param>
        /// <param name="keyVaultItemName">The name of the existing item in the Azure Key Vault.</param>
        /// <param name="keyVaultItemVersion">The optional version of the specified item in the Azure Key Vault.</param>
        /// <returns>The identifier of the tenant associated with the specified Azure Key Vault.</returns>
        /// <exception cref="Cyledex.AX.Framework.Exceptions.TenantIdNotFoundException">Thrown when the tenant identifier cannot be obtained.</exception>
        public static string GetKeyVaultTenantId(string keyVaultBaseUrl, string keyVaultItemName, string keyVaultItemVersion)
        {
            // Results are cached globally by base URL only, so the item name and version affect
            // only the first lookup for a vault.
            return DocCacheManager.GetInstance().GetOrAddAzureKeyVaultTenantIdFromCache(
                () => FetchKeyVaultTenantId(keyVaultBaseUrl, keyVaultItemName, keyVaultItemVersion),
                keyVaultBaseUrl);
        }

        /// <summary>
        /// Fetches the tenant identifier associated with an Azure Key Vault.
        /// </summary>
        /// <param name="keyVaultBaseUrl">The base URL of the Azure Key Vault (without the service or service relative paths).</param>
        /// <param name="keyVaultItemName">The name of the existing item in the Azure Key Vault.</param>
        /// <param name="keyVaultItemVersion">The version of the specified item in the Azure Key Vault.</param>
        /// <returns>The identifier of the tenant associated with the specified Azure Key Vault.</returns>
        /// <exception cref="Cyledex.AX.Framework.Exceptions.TenantIdNotFoundException">Thrown when the tenant identifier cannot be obtained.</exception>
        private static string FetchKeyVaultTenantId(string keyVaultBaseUrl, string keyVaultItemName, string keyVaultItemVersion)
        {
            keyVaultBaseUrl.ThrowIfNull(nameof(keyVaultBaseUrl));
            keyVaultItemName.ThrowIfNull(nameof(keyVaultItemName));

            if (keyVaultItemVersion == null)
            {
                keyVaultItemVersion = string.Empty;
            }

            // Trailing slashes are trimmed before the path is replaced; the path set below
            // overwrites any path the base URL had.
            var uriBuilder = new UriBuilder(keyVaultBaseUrl.TrimEnd('/'));
            // An absent version becomes empty, giving a path like "secrets/name/" that ends in a
            // slash.
            uriBuilder.Path = $"secrets/{Uri.EscapeDataString(keyVaultItemName)}/{Uri.EscapeDataString(keyVaultItemVersion)}";
            uriBuilder.Query = $"api-version={Uri.EscapeDataString(ApiVersion)}";
            var uri = uriBuilder.Uri;

            try
            {
                // Throwing for 5xx and 408 lets the retry helper try again, up to three attempts
                // 500 ms apart; any other status yields a result on the first try.
                string tenantId = RetryHelper.RetryOnException(() =>
                {
                    // A new request message is built on each attempt because a sent
                    // HttpRequestMessage cannot be sent again.
                    using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                    using (var response = AsyncHelper.RunSync(() => _httpClient.SendAsync(request)))
                    {
                        // The false argument is passed to IsBetween; whether the bounds 500 and
                        // 599 are included depends on that helper.
                        if (((int)response.StatusCode).IsBetween(500, 599, false) ||
                            response.StatusCode == HttpStatusCode.RequestTimeout)
                        {
                            throw new HttpResponseException(response.StatusCode);
                        }

                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Only the first WWW-Authenticate value is examined; a 401 with no
                            // such header makes ElementAt throw, which is wrapped below.
                            var challenge = response.Headers.WwwAuthenticate.ElementAt(0).ToString();
                            if (IsBearerChallenge(challenge))
                            {
                                return ParseChallenge(challenge);
                            }
                        }

                        // Any other status, including success, yields an empty string, which fails
                        // the Guid check and becomes TenantIdNotFoundException.
                        return string.Empty;
                    }
                }, MaxAttempts, TimeSpan.FromMilliseconds(AttemptDelay), true);

                Guid tenantIdGuid;
                // The value must parse as a Guid to count as a tenant id; a challenge whose last
                // path segment is not a Guid is rejected here.
                if (!Guid.TryParse(tenantId, out tenantIdGuid))
                {
                    throw new TenantIdNotFoundException(uri.AbsoluteUri);
                }

                return tenantId;
            }
            catch (Exception ex)
            {
                // Rethrowing as-is keeps the Guid failure from being wrapped a second time.
                if (ex is TenantIdNotFoundException)
                    throw;

                throw new TenantIdNotFoundException(uri.AbsoluteUri, ex);
            }
        }

        #region [Helper Methods]

        /// <summary>
        /// Parses the bearer challenge.
        /// </summary>
        /// <param name="challenge">The challenge.</param>
        /// <returns>The authorization URI as a string.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the challenge is invalid.</exception>
        private static string ParseChallenge(string challenge)
        {
            // Strips the "Bearer " prefix; throws if the scheme is missing.
            string subChallenge = ValidateChallenge(challenge);
            var valuePairs = new Dictionary<string, string>();

            // Parameters are split on commas, so a quoted value that contains a comma would be
            // broken apart.
            var tokens = subChallenge.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens != null && tokens.Length > 0)
            {
                foreach (string token in tokens)
                {
                    var splits = token.Split('=');
                    // Tokens with no '=' or more than one '=' are skipped, so a value containing
                    // '=' is ignored.
                    if (splits.Length == 2)
                    {
                        var kpName = splits[0].Trim().Trim('"');
                        if (!string.IsNullOrEmpty(kpName))
                        {
                            var kpValue = splits[1].Trim().Trim('"');
                            // A repeated parameter name keeps its last value.
                            valuePairs[kpName] = kpValue;
                        }
                    }
                }
            }

            if (valuePairs.Count < 1)
                throw new ArgumentException("Invalid challenge parameters", nameof(challenge));

            if (!valuePairs.ContainsKey(Authorization) && !valuePairs.ContainsKey(AuthorizationUri))
            {
                throw new ArgumentException("Invalid challenge parameters", nameof(challenge));
            }

            string value;
            if (valuePairs.TryGetValue(AuthorizationUri, out value))
                return value.Substring(value.LastIndexOf('/') + 1);

            if (valuePairs.TryGetValue(Authorization, out value))
                return value.Substring(value.LastIndexOf('/') + 1);

            return string.Empty;
        }

        /// <summary>
        /// Validates the challenge.
        /// </summary>
        /// <param name="challenge">The challenge.</param>
        /// <returns>The validated challenge as a string.</returns>
        /// <exception cref="System.ArgumentException">Challenge is not Bearer;response</exception>
        private static string ValidateChallenge(string challenge)
        {
            if (string.IsNullOrEmpty(challenge))
                throw new ArgumentNullException(nameof(challenge));

            string pageChallenge = challenge.Trim();
            // The check is case-sensitive and needs a space after "Bearer", so "bearer x" or a
            // bare "Bearer" is rejected.
            if (!pageChallenge.StartsWith($"{Bearer} "))
                throw new ArgumentException("Challenge is not Bearer", "response");

            return pageChallenge.Substring(Bearer.Length + 1);
        }

        /// <summary>
        /// Determines whether the specified challenge is a bearer challenge.
        /// </summary>
        /// <param name="challenge">The challenge.</param>
        /// <returns>true: if the specified challenge is a bearer challenge, false otherwise.</returns>
        private static bool IsBearerChallenge(string challenge)
        {
            if (string.IsNullOrEmpty(challenge))
                return false;

            return challenge.Trim().StartsWith($"{Bearer} ");
        }

        #endregion
    }
}
