using System;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Security.Azure.KeyVault;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

namespace Cyledex.AX.Dynamics.AX.Application.Security
{
	/// <summary>
	/// Contains methods for DocAzureSetup functionality.
	/// </summary>
	internal static class DocAzureSetupManagement
	{
		/// <summary>
		/// Prepares an instance of <see cref="KeyVaultConnectionDto"/>.
		/// </summary>
		/// <param name="applicationId">The application ID of an Azure application with access to the vault.</param>
		/// <param name="applicationSecret">The secret of the application (password).</param>
		/// <param name="keyIdentifier">The identifier of the key with the vault.</param>
		/// <returns>The prepared instance of <see cref="KeyVaultConnectionDto"/>.</returns>
		internal static KeyVaultConnectionDto CreateConnection(string applicationId, string applicationSecret, KeyVaultIdentifierDto keyIdentifier)
		{
			// Whitespace-only values are rejected too, and they raise ArgumentNullException even
			// when the argument is not null.
			if (string.IsNullOrWhiteSpace(applicationId))
			{
				throw new ArgumentNullException(nameof(applicationId), Messages.AzureKeyVaultApplicationIdMissing);
			}

			if (string.IsNullOrWhiteSpace(applicationSecret))
			{
				throw new ArgumentNullException(nameof(applicationSecret), Messages.AzureKeyVaultApplicationSecretIsMissing);
			}

			// The cached session token is read before the connection is built and is attached to
			// it as its session scope.
			var azureAuthenticationSessionToken = DocCacheManager.GetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultAuthentication);
			// The tenant is resolved from the vault URI and the key's name and version, so
			// keyIdentifier must not be null.
			string keyVaultTenantId = AuthorizationHelper.GetKeyVaultTenantId(keyIdentifier.VaultUri, keyIdentifier.Name, keyIdentifier.Version);

			var connection = new KeyVaultConnectionDto
			{
				VaultUri = keyIdentifier.VaultUri,
				TenantId = keyVaultTenantId,
				ApplicationId = applicationId,
				ApplicationSecret = applicationSecret,
				SessionScope = azureAuthenticationSessionToken
			};

			return connection;
		}

		/// <summary>
		/// Builds an exception from <see cref="KeyVaultOperationException"/> exception.
		/// </summary>
		/// <param name="exception">The source exception.</param>
		/// <returns>The new instance of <see cref="Exception"/>.</returns>
		internal static Exception BuildException(KeyVaultOperationException exception)
		{
			// Only validation errors map to ArgumentException; every other error code becomes a
			// plain Exception that carries only the cause message.
			if (exception.ErrorCode == KeyVaultErrorCode.ValidationError)
			{
				// A validation error raised during retrieving the key.
				return new ArgumentException(exception.CauseMessage);
			}

			return new Exception(exception.CauseMessage);
		}
	}
}
