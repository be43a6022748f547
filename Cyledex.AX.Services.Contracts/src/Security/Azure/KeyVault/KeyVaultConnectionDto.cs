using System;
using System.Linq;

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault
{
    /// <summary>
    /// Immutable, serializable input object identifying an Azure Key Vault connection.
    /// </summary>
    [Serializable]
    internal sealed class KeyVaultConnectionDto
    {
        /// <summary>
        /// The URI of the Key Vault (for example: <c>https://my-vault.vault.azure.net</c>).
        /// </summary>
        public required string VaultUri { get; init; }

        /// <summary>
        /// The Azure AD (Entra ID) tenant that the application is registered in.
        /// </summary>
        public required string TenantId { get; init; }

        /// <summary>
        /// The application (client) ID used to authenticate against Azure AD.
        /// </summary>
        public required string ApplicationId { get; init; }

        /// <summary>
        /// The client secret corresponding to <see cref="ApplicationId"/>.
        /// </summary>
        public required string ApplicationSecret { get; init; }

        /// <summary>
        /// The session scope this vault connection belongs to. Used as a discriminator in
        /// <see cref="CacheKey"/>.
        /// </summary>
        public required Guid SessionScope { get; init; }

        /// <summary>
        /// A case-sensitive key uniquely identifying this connection for caches. Equal only when every
        /// field is equal.
        /// </summary>
        /// <remarks>
        /// Each part is length-prefixed before being concatenated so that two distinct tuples whose parts
        /// shift their boundaries can never collide (for example, <c>("ab", "c", ...)</c> and
        /// <c>("a", "bc", ...)</c> would otherwise both produce <c>"abc..."</c>).
        /// </remarks>
        public string CacheKey =>
            string.Concat(new[] { VaultUri, TenantId, ApplicationId, ApplicationSecret, SessionScope.ToString("N") }
                .Select(p => $"{p.Length}:{p}"));
    }
}
