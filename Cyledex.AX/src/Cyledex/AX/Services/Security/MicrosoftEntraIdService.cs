using Azure.Core;
using Cyledex.AX.Dynamics.AX.Application.Security;
using Cyledex.AX.Services.Security;

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.Authentication
{
    /// <summary>
    /// Signs an application in to Microsoft Entra ID for a vault (the sign-in host is the setting
    /// CYLEDEX_AX_ENTRA_AUTHORITY_HOST, Azure's public cloud when unset).
    /// </summary>
    internal static class MicrosoftEntraIdService
    {
        /// <summary>
        /// Requests an access token for the vault with the application's id and secret and returns the
        /// connection to the vault; an unknown application or a wrong secret fails here.
        /// </summary>
        internal static KeyVaultConnectionDto GetAccessToken(string applicationId, string applicationSecret, KeyVaultIdentifierDto identifier)
        {
            KeyVaultConnectionDto connection = DocAzureSetupManagement.CreateConnection(applicationId, applicationSecret, identifier);

            // The vault's resource is its host less the vault's name (vault.azure.net for Azure's vaults).
            string host = new System.Uri(connection.VaultUri).Host;
            AzureKeyVaultService.SignInCredential(connection)
                .GetToken(new TokenRequestContext(new[] { "https://" + host.Substring(host.IndexOf('.') + 1) + "/.default" }), default);

            return connection;
        }
    }
}
