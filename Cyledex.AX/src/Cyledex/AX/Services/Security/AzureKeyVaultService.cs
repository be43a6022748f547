using System;
using System.Collections.Concurrent;
using Azure.Core;
using Azure.Identity;
using Azure.Security.KeyVault.Keys.Cryptography;
using Azure.Security.KeyVault.Secrets;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

namespace Cyledex.AX.Services.Security
{
    /// <summary>
    /// Azure Key Vault on the Azure SDK; runs in the Services domain. The application signs in to
    /// Entra ID with its secret; the sign-in host is the setting CYLEDEX_AX_ENTRA_AUTHORITY_HOST
    /// (Azure's public cloud when unset).
    /// </summary>
    internal sealed class AzureKeyVaultService : IAzureKeyVaultService
    {
        private readonly ConcurrentDictionary<string, TokenCredential> _credentials = new ConcurrentDictionary<string, TokenCredential>();

        public KeyVaultIdentifierDto ParseIdentifier(string identifierUrl)
        {
            // {vault}/{secrets|keys|certificates}/{name}[/{version}]
            string[] segments = Uri.TryCreate(identifierUrl, UriKind.Absolute, out Uri uri)
                ? uri.AbsolutePath.Trim('/').Split('/')
                : Array.Empty<string>();
            if (segments.Length < 2 || segments.Length > 3 || segments[1].Length == 0)
                throw new KeyVaultOperationException(KeyVaultErrorCode.ValidationError, $"'{identifierUrl}' is not a Key Vault identifier.");

            return new KeyVaultIdentifierDto
            {
                VaultUri = uri.GetLeftPart(UriPartial.Authority) + "/",
                Name = segments[1],
                Version = segments.Length == 3 && segments[2].Length > 0 ? segments[2] : null,
                SourceId = identifierUrl
            };
        }

        public string GetSecretValue(KeyVaultConnectionDto connection, string name, string version) =>
            new SecretClient(new Uri(connection.VaultUri), Credential(connection)).GetSecret(name, version).Value.Value;

        public byte[] SignHash(KeyVaultConnectionDto connection, string name, string version, KeyVaultSignatureAlgorithm algorithm, byte[] digest) =>
            new CryptographyClient(new Uri($"{connection.VaultUri.TrimEnd('/')}/keys/{name}/{version}"), Credential(connection))
                .Sign(new SignatureAlgorithm(algorithm.ToString()), digest).Signature;

        private TokenCredential Credential(KeyVaultConnectionDto connection) =>
            _credentials.GetOrAdd(connection.CacheKey, _ => SignInCredential(connection));

        /// <summary>
        /// The application's credential for the connection's tenant, on the sign-in host.
        /// </summary>
        internal static ClientSecretCredential SignInCredential(KeyVaultConnectionDto connection)
        {
            var options = new ClientSecretCredentialOptions();
            string authorityHost = Environment.GetEnvironmentVariable("CYLEDEX_AX_ENTRA_AUTHORITY_HOST");
            if (!string.IsNullOrEmpty(authorityHost))
            {
                options.AuthorityHost = new Uri(authorityHost);
                options.DisableInstanceDiscovery = true;
            }

            return new ClientSecretCredential(connection.TenantId, connection.ApplicationId, connection.ApplicationSecret, options);
        }
    }
}
