/*
 * Loads a certificate that is stored as a base64-encoded secret in Azure Key Vault. GetCertificate
 * checks the URL and turns it into a parsed identifier through KeyVaultProtocolUtils. It then
 * removes cached items under the Key Vault authentication and certificate prefixes, opens a
 * connection with the application credentials and reads the secret value through the cache manager
 * before decoding it. Any failure is rethrown as a plain Exception whose message comes from a
 * localized template.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.Dynamics.AX.Application.Security;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

namespace Cyledex.AX.Security.Azure.KeyVault
{
    /// <summary>
    /// Provides methods that are used for acquiring Azure Key Vault certificates.
    /// </summary>
    public static class Certificate
    {
        /// <summary>
        /// Resolves the service from the Bootstrapper on every call; no instance is kept in a
        /// field.
        /// </summary>
        private static IAzureKeyVaultService GetKeyVaultService()
        {
            return Bootstrapper.GetService<IAzureKeyVaultService>();
        }

        /// <summary>
        /// Gets certificate specified in Azure Key Vault.
        /// </summary>
        /// <param name="applicationId">Application ID.</param>
        /// <param name="applicationSecret">Application secret.</param>
        /// <param name="secretUrl">
        /// Azure Key Vault secret Uri.
        /// Should be in the following format: https://{keyvault-name}.vault.azure.net/secrets/{secret-name}/{secret-version}
        /// The secret version is optional.
        /// </param>
        /// <returns>Certificate.</returns>
        public static X509Certificate2 GetCertificate(string applicationId, string applicationSecret, string secretUrl)
        {
            if (string.IsNullOrWhiteSpace(secretUrl))
            {
                throw new ArgumentNullException(nameof(secretUrl), Messages.AzureKeyVaultCertificateUrlMissing);
            }

            Uri secretUri;
            if (!Uri.TryCreate(secretUrl, UriKind.Absolute, out secretUri))
            {
                throw new ArgumentOutOfRangeException(nameof(secretUrl), string.Format(Messages.AzureKeyVaultCertificateUrlInvalid, secretUrl));
            }

            var keyVaultSecret = KeyVaultProtocolUtils.GetKeyVaultIdentifier(secretUrl, KeyVaultObjectType.Secret, null);

            DocCacheManager.RemoveItemsFromCacheByPrefix(DocGlobalCacheKey.AzureKeyVaultAuthentication);
            DocCacheManager.RemoveItemsFromCacheByPrefix(DocGlobalCacheKey.AzureKeyVaultCertificate);

            var cacheManager = DocCacheManager.GetInstance();

            try
            {
                var connectionDto = DocAzureSetupManagement.CreateConnection(applicationId, applicationSecret, keyVaultSecret);
                // The full secret URL is the cache key; the factory reads the secret by the name
                // and version taken from the parsed identifier.
                var base64CertValue = cacheManager.GetOrAddAzureKeyVaultCertificateFromCache(secretUrl, () =>
                {
                    return GetKeyVaultService().GetSecretValue(connectionDto, keyVaultSecret.Name, keyVaultSecret.Version);
                });

                // Text that is not valid base64 raises a FormatException, which the general
                // handler below wraps; the Exportable flag lets the private key be exported later.
                var certificate = new X509Certificate2(Convert.FromBase64String(base64CertValue),
                    string.Empty, X509KeyStorageFlags.Exportable);
                return certificate;
            }
            catch (KeyVaultOperationException ex)
            {
                throw new Exception(string.Format(Messages.AzureKeyVaultFailedToReadCertificate, ex.Message), null);
            }
            catch (Exception ex)
            {
                // An AggregateException is flattened first so its inner messages reach the new
                // text; the rethrown exception keeps the flattened one's inner exception.
                var aggregateException = ex as AggregateException;
                if (aggregateException != null)
                {
                    ex = aggregateException.FlattenWithMessages();
                }
                throw new Exception(string.Format(Messages.AzureKeyVaultFailedToReadCertificate, ex.Message), ex.InnerException);
            }
        }
    }
}
