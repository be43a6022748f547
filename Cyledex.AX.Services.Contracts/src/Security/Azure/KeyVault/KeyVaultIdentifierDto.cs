using System;

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault
{
    /// <summary>
    /// A parsed Azure Key Vault identifier. Holds name, version and source URL.
    /// </summary>
    [Serializable]
    internal sealed class KeyVaultIdentifierDto
    {
        /// <summary>
        /// The URI of the Key Vault (for example: <c>https://my-vault.vault.azure.net</c>).
        /// </summary>
        public required string VaultUri { get; init; }

        /// <summary>
        /// The name of the Key Vault key.
        /// </summary>
        public required string Name { get; init; }

        /// <summary>
        /// The version of the Key Vault key. Can be <see langword="null"/> to signal 'latest version'.
        /// </summary>
        public string? Version { get; init; }

        /// <summary>
        /// The full URL of the key as it was given.
        /// </summary>
        public required string SourceId { get; init; }
    }
}
