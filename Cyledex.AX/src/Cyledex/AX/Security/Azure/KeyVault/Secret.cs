using System;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.Authentication;

namespace Cyledex.AX.Security.Azure.KeyVault
{
    /// <summary>
    /// This class provides functionality for working with secrets in Azure Key Vault.
    /// </summary>
    public static class Secret
    {
        /// <summary>
        /// Gets a secret value from the Azure Key Vault.
        /// </summary>
        /// <param name="applicationId">The application ID of the Azure AD app registration.</param>
        /// <param name="applicationSecret">The secret of the Azure AD app registration.</param>
        /// <param name="secretUrl">The URL of the secret in Azure Key Vault.</param>
        /// <returns>The secret value as a string.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="secretUrl"/> is <c>null</c>, empty or contains only white-space characters.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="secretUrl"/> is not a valid URL.
        /// </exception>
        /// <exception cref="Exception">
        ///     A general error occurred while trying to get the secret value from Azure Key Vault.
        /// </exception>
        public static string GetSecret(string applicationId, string applicationSecret, string secretUrl)
        {
            if (string.IsNullOrWhiteSpace(secretUrl))
                throw new ArgumentNullException(nameof(secretUrl), Messages.AzureKeyVaultSecretUrlMissing);

            // Only absolute URLs pass; a relative path such as "secrets/name" is rejected here,
            // before the identifier is parsed.
            if (!Uri.TryCreate(secretUrl, UriKind.Absolute, out _))
                throw new ArgumentOutOfRangeException(nameof(secretUrl),
                    string.Format(Messages.AzureKeyVaultSecretUrlInvalid,
                        secretUrl));

            KeyVaultIdentifierDto secretDto = KeyVaultProtocolUtils.GetKeyVaultIdentifier(
                secretUrl,
                KeyVaultObjectType.Secret,
                null);

            // Both global cache keys are cleared before every lookup, so earlier authentication
            // and secret entries are not reused across calls.
            DocCacheManager.DeleteFromCacheIfKeyExists(DocGlobalCacheKey.AzureKeyVaultAuthentication);
            DocCacheManager.DeleteFromCacheIfKeyExists(DocGlobalCacheKey.AzureKeyVaultSecret);
            DocCacheManager cacheManager = DocCacheManager.GetInstance();

            try
            {
                // The token is requested before the cache is checked, so a sign-in failure is
                // raised even when a cached value exists.
                KeyVaultConnectionDto connection =
                    MicrosoftEntraIdService.GetAccessToken(applicationId, applicationSecret, secretDto);
                string entryKey = secretDto.SourceId;

                // The cache key is the secret's SourceId from the parsed URL, so two URLs that
                // parse to the same SourceId share one cached value.
                return cacheManager.GetFromCacheOrSet(entryKey,
                    () =>
                    {
                        IAzureKeyVaultService azureKeyVaultService = GetAzureKeyVaultService();

                        return azureKeyVaultService.GetSecretValue(
                            connection,
                            secretDto.Name,
                            secretDto.Version);
                    });
            }
            catch (KeyVaultOperationException e)
            {
                // Only the message is carried over here; the original exception is not attached as
                // the inner exception.
                throw new Exception(string.Format(Messages.AzureKeyVaultSecretGetFailed, e.Message));
            }
            catch (Exception e)
            {
                // Flattening turns nested task failures into a single message for the localized
                // error. The inner exception of the flattened result is kept as the cause.
                if (e is AggregateException ae)
                    e = ae.FlattenWithMessages();

                throw new Exception(string.Format(Messages.AzureKeyVaultSecretGetFailed, e.Message), e.InnerException);
            }
        }

        /// <summary>
        /// Resolves the service from the container on each cache miss, so it is created only when
        /// the secret value has to be fetched.
        /// </summary>
        private static IAzureKeyVaultService GetAzureKeyVaultService()
        {
            IAzureKeyVaultService azureKeyVaultService =
                Bootstrapper.GetService<IAzureKeyVaultService>();

            return azureKeyVaultService;
        }
    }
}
