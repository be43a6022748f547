using System;
using System.Linq;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Dynamics.AX.Application.Security;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

namespace Cyledex.AX.Security.Azure.KeyVault
{
    /// <summary>
    /// Provides utility methods associated with the Azure Key Vault protocol.
    /// </summary>
    public static class KeyVaultProtocolUtils
    {
        private static IAzureKeyVaultService GetKeyVaultService()
        {
            return Bootstrapper.GetService<IAzureKeyVaultService>();
        }

        /// <summary>
        /// Gets the identifier (Azure Key Vault Secret, Key or Certificate) url from the Azure Key Vault protocol.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="type">The type of object (Azure Key Vault Secret, Key or Certificate) to get the URL for.</param>
        /// <param name="baseUrl">The Azure Key Vault base URL.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// In case the provided <paramref name="url"/> is invalid and is not a valid Azure Key Vault URI or if the base URL is invalid.
        /// </exception>
        public static string GetIdentifierUrlFromKeyVaultProtocol(string url, KeyVaultObjectType type, string baseUrl = null)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException(nameof(url), Messages.AzureKeyVaultUrlMissing);
            }

            Uri secretUri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out secretUri))
            {
                throw new ArgumentOutOfRangeException(nameof(url), string.Format(Messages.AzureKeyVaultUrlProtocolInvalid, type.GetName(), url));
            }

            // A base URL is checked here only when it has non-whitespace content; a
            // whitespace-only one skips this check.
            if (!string.IsNullOrWhiteSpace(baseUrl))
            {
                Uri baseSecretUri;

                if (!Uri.TryCreate(baseUrl, UriKind.Absolute, out baseSecretUri))
                {
                    throw new ArgumentOutOfRangeException(nameof(baseUrl), string.Format(Messages.AzureKeyVaultUrlProtocolInvalidBaseUrl, url, baseUrl));
                }
            }

            var actualUrl = url;
            if (url.Trim().StartsWith("vault://"))
            {
                var sections = actualUrl.Trim().Replace("vault://", "").Split('/');
                if (sections.Length < 2)
                {
                    throw new ArgumentOutOfRangeException(nameof(url), string.Format(Messages.AzureKeyVaultUrlProtocolInvalid, type.GetName(), url));
                }

                var keyVaultName = sections[0];
                var name = sections[1];
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException(nameof(url), string.Format(Messages.AzureKeyVaultUrlProtocolMissingName, type.GetName(), url));
                }
                var version = sections.Length >= 3 ? sections[2] : "";
                var objectType = type.GetObjectTypeUrlPart();

                if (!string.IsNullOrEmpty(keyVaultName))
                {
                    if (string.IsNullOrEmpty(baseUrl))
                    {
                        actualUrl = string.Format("https://{0}.vault.azure.net", keyVaultName) + "/" + objectType + "/" + name;
                    }
                    else
                    {
                        // Reached when baseUrl is whitespace only, since the check above uses
                        // IsNullOrEmpty; such a base URL is rejected here.
                        if (string.IsNullOrWhiteSpace(baseUrl))
                        {
                            throw new ArgumentOutOfRangeException(nameof(baseUrl), string.Format(Messages.AzureKeyVaultUrlProtocolMissingBaseUrl, url));
                        }

                        Uri baseSecretUri;

                        // A non-whitespace base URL was already validated above, so this parse
                        // succeeds.
                        if (Uri.TryCreate(baseUrl, UriKind.Absolute, out baseSecretUri))
                        {
                            if (baseSecretUri.Host.EndsWith(".vault.azure.net", StringComparison.InvariantCultureIgnoreCase))
                            {
                                actualUrl = "https://" + keyVaultName + ".vault.azure.net" + "/" + objectType + "/" + name;
                            }
                            else if (baseSecretUri.Host.EndsWith(".vault.azure.cn", StringComparison.InvariantCultureIgnoreCase))
                            {
                                actualUrl = "https://" + keyVaultName + ".vault.azure.cn" + "/" + objectType + "/" + name;
                            }
                            else if (baseSecretUri.Host.EndsWith(".vault.usgovcloudapi.net", StringComparison.InvariantCultureIgnoreCase))
                            {
                                actualUrl = "https://" + keyVaultName + ".vault.usgovcloudapi.net" + "/" + objectType + "/" + name;
                            }
                            else if (baseSecretUri.Host.EndsWith(".vault.microsoftazure.de", StringComparison.InvariantCultureIgnoreCase))
                            {
                                actualUrl = "https://" + keyVaultName + ".vault.microsoftazure.de" + "/" + objectType + "/" + name;
                            }
                            else if (baseSecretUri.Host.EndsWith(".managedhsm.azure.net", StringComparison.InvariantCultureIgnoreCase))
                            {
                                actualUrl = "https://" + keyVaultName + ".managedhsm.azure.net" + "/" + objectType + "/" + name;
                            }
                            else
                            {                                
                                var hostSections = baseSecretUri.Host.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                var authority = string.Join(".", hostSections, 1, hostSections.Length - 1);
                                actualUrl = "https://" + keyVaultName + "." + authority + "/" + objectType + "/" + name;
                            }
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(baseUrl))
                    {
                        throw new ArgumentNullException(nameof(baseUrl), string.Format(Messages.AzureKeyVaultUrlProtocolMissingBaseUrl, url));
                    }

                    Uri baseSecretUri;

                    if (Uri.TryCreate(baseUrl, UriKind.Absolute, out baseSecretUri))
                    {
                        actualUrl = baseUrl.TrimEnd('/', '\\') + "/" + objectType + "/" + name;
                    }
                }

                // The version is appended after either branch has built the object path.
                if (!string.IsNullOrEmpty(version))
                {
                    actualUrl = actualUrl + "/" + version;
                }
            }

            return actualUrl;
        }

        internal static KeyVaultIdentifierDto GetKeyVaultIdentifier(
            string url, KeyVaultObjectType type, string baseUrl)
        {
            try
            {
                var actualUrl = GetIdentifierUrlFromKeyVaultProtocol(url, type, baseUrl);
                return GetKeyVaultService().ParseIdentifier(actualUrl);
            }
            catch (KeyVaultOperationException ex)
            {
                // Only KeyVaultOperationException is converted; argument exceptions from the URL
                // expansion propagate unchanged.
                throw DocAzureSetupManagement.BuildException(ex);
            }
        }

        internal static string GetSecretReferenceCacheKey(KeyVaultIdentifierDto secretIdentifier)
        {
            var uri = new Uri(secretIdentifier.SourceId);
            var referenceUri = "vault://" +
                               uri.Host.Substring(0, uri.Host.IndexOf('.')) + "/" +
                               secretIdentifier.Name;

            // Without a version the key ends at the name, so versioned and unversioned references
            // get different keys.
            if (!string.IsNullOrEmpty(secretIdentifier.Version))
            {
                referenceUri = referenceUri + "/" + secretIdentifier.Version;
            }

            return referenceUri;
        }
        
    }
}
