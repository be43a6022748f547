using System;
using Azure.Security.KeyVault.Certificates;
using Azure.Security.KeyVault.Keys;
using Azure.Security.KeyVault.Keys.Cryptography;
using Azure.Security.KeyVault.Secrets;
using Azure.Identity;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.Security.Azure.KeyVault;

/// <summary>
/// Helper class to do authentication with the Azure Key Vault
/// </summary>
internal sealed class KeyVaultClientFactory
{
    /// <summary>
    /// Helper method that authenticates with Azure Key Vault and returns client of the corresponding type.
    /// </summary>
    /// <typeparam name="T">A type of an Key Vault client loosely typed to either <c>KeyClient</c>, <c>SecretClient</c>, <c>CryptographyClient</c>, <c>CertificateClient</c>.</typeparam>
    /// <param name="applicationId">AD application id.</param>
    /// <param name="applicationSecret">AD application secret.</param>
    /// <param name="uriOrKey">AX Key or Azure Key Vault key's URI.</param>
    /// <returns>Client of the corresponding type.</returns>
    internal static T CreateClient<T>(string applicationId, string applicationSecret, KeyVaultKeyIdentifier uriOrKey) where T : class
    {
        // Whitespace-only values count as missing and raise ArgumentNullException, not
        // ArgumentException.
        if (string.IsNullOrWhiteSpace(applicationId))
        {
            throw new ArgumentNullException("applicationId", Messages.AzureKeyVaultApplicationIdMissing);
        }

        if (string.IsNullOrWhiteSpace(applicationSecret))
        {
            throw new ArgumentNullException("applicationSecret", Messages.AzureKeyVaultApplicationSecretIsMissing);
        }

        // Only these four types are accepted because the factory below builds the client by
        // reflection from a (Uri, credential) constructor, and any other type could fail only at
        // run time.
        if (typeof(T) != typeof(KeyClient) && typeof(T) != typeof(SecretClient) && typeof(T) != typeof(CryptographyClient) && typeof(T) != typeof(CertificateClient))
        {
            throw new NotSupportedException(string.Format(Messages.AzureKeyVaultClientNotSupported, nameof(T)));
        }
        
        // The cache region must exist before the shared instance is read from it.
        DocCacheManager.CreateCacheIfNotExists(DocGlobalCacheKey.AzureKeyVaultAuthentication);
        DocCacheManager cache = DocCacheManager.GetInstance();

        // The tenant is resolved before the cache lookup because it is one of the cache key parts
        // and the credential needs it.
        string tenantId = AuthorizationHelper.GetKeyVaultTenantId(uriOrKey.VaultUri.AbsoluteUri, uriOrKey.Name, uriOrKey.Version);
        var clientSecretCredential = new ClientSecretCredential(tenantId, applicationId, applicationSecret);

        // Vault URI, tenant, application id and secret are all passed as the cache key parts, so
        // clients built with other credentials or for another vault are kept apart.
        return cache.Get<T>(uriOrKey.VaultUri.AbsoluteUri, tenantId, applicationId, applicationSecret,
            () =>
            {
                // Activator.CreateInstance passes the vault URI and the credential to the matching
                // constructor of T.
                return (T)Activator.CreateInstance(typeof(T), uriOrKey.VaultUri, clientSecretCredential);
            });
    }

    /// <summary>
    /// Helper method that authenticates with Azure Key Vault and returns <see cref="KeyClient"/>.
    /// </summary>
    /// <param name="applicationId">AD application id.</param>
    /// <param name="applicationSecret">AD application secret.</param>
    /// <param name="uriOrKey">AX key or Azure Key Vault key's URI.</param>
    /// <returns>key client.</returns>
    internal static KeyClient CreateKeyClient(string applicationId, string applicationSecret, KeyVaultKeyIdentifier uriOrKey)
    {
        if (string.IsNullOrWhiteSpace(applicationId))
        {
            throw new ArgumentNullException("applicationId", Messages.AzureKeyVaultApplicationIdMissing);
        }

        if (string.IsNullOrWhiteSpace(applicationSecret))
        {
            throw new ArgumentNullException("applicationSecret", Messages.AzureKeyVaultApplicationSecretIsMissing);
        }

        DocCacheManager.CreateCacheIfNotExists(DocGlobalCacheKey.AzureKeyVaultAuthentication);
        DocCacheManager cache = DocCacheManager.GetInstance();

        // The tenant is looked up before the cache lookup, as in CreateClient, because it is part
        // of the cache key.
        string tenantId = AuthorizationHelper.GetKeyVaultTenantId(uriOrKey.VaultUri.AbsoluteUri, uriOrKey.Name, uriOrKey.Version);
        var clientSecretCredential = new ClientSecretCredential(tenantId, applicationId, applicationSecret);

        return cache.Get<KeyClient>(uriOrKey.VaultUri.AbsoluteUri, tenantId, applicationId, applicationSecret,
            () =>
            {
                return new KeyClient(uriOrKey.VaultUri, clientSecretCredential);
            });
    }

    /// <summary>
    /// Helper method that authenticates with Azure Key Vault and returns <see cref="SecretClient"/>.
    /// </summary>
    /// <param name="applicationId">AD application id.</param>
    /// <param name="applicationSecret">AD application secret.</param>
    /// <param name="uriOrKey">AX key or Azure Key Vault key's URI.</param>
    /// <returns>secret client.</returns>
    internal static SecretClient CreateSecretClient(string applicationId, string applicationSecret, KeyVaultKeyIdentifier uriOrKey)
    {
        if (string.IsNullOrWhiteSpace(applicationId))
        {
            throw new ArgumentNullException("applicationId", Messages.AzureKeyVaultApplicationIdMissing);
        }

        if (string.IsNullOrWhiteSpace(applicationSecret))
        {
            throw new ArgumentNullException("applicationSecret", Messages.AzureKeyVaultApplicationSecretIsMissing);
        }

        DocCacheManager.CreateCacheIfNotExists(DocGlobalCacheKey.AzureKeyVaultAuthentication);
        DocCacheManager cache = DocCacheManager.GetInstance();

        string tenantId = AuthorizationHelper.GetKeyVaultTenantId(uriOrKey.VaultUri.AbsoluteUri, uriOrKey.Name, uriOrKey.Version);
        var clientSecretCredential = new ClientSecretCredential(tenantId, applicationId, applicationSecret);

        // The same key parts as the other methods are used, so a change of secret or tenant is
        // keyed separately.
        return cache.Get<SecretClient>(uriOrKey.VaultUri.AbsoluteUri, tenantId, applicationId, applicationSecret,
            () =>
            {
                return new SecretClient(uriOrKey.VaultUri, clientSecretCredential);
            });
    }
}
