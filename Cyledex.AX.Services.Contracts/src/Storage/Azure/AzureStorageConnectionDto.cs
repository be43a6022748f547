using System;
using System.Linq;

namespace Cyledex.AX.Services.Contracts.Storage.Azure
{
    /// <summary>
    /// Wire-level connection shape accepted by the Azure storage service verbs. Reference type
    /// (not struct) so the cross-AppDomain copy uses ordinary serialization.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <b>Two connection variants</b>, picked via <see cref="Kind"/>:
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <term><see cref="AzureStorageConnectionKind.ConnectionString"/></term>
    /// <description>Uses <see cref="ConnectionString"/>.</description>
    /// </item>
    /// <item>
    /// <term><see cref="AzureStorageConnectionKind.Entra"/></term>
    /// <description>Uses <see cref="TenantId"/> + <see cref="ApplicationId"/> +
    /// <see cref="ApplicationSecret"/> with <see cref="BlobServiceEndpoint"/> +
    /// <see cref="FileServiceEndpoint"/>.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [Serializable]
    internal sealed class AzureStorageConnectionDto
    {
        /// <summary>
        /// Selects which connection variant is used.
        /// </summary>
        public required AzureStorageConnectionKind Kind { get; init; }

        /// <summary>
        /// Azure Storage connection string.
        /// </summary>
        public required string ConnectionString { get; init; }

        /// <summary>
        /// Blob REST-API endpoint (e.g.
        /// <c>https://myaccount.blob.core.windows.net/</c>).
        /// </summary>
        public string? BlobServiceEndpoint { get; init; }

        /// <summary>
        /// File REST-API endpoint (e.g.
        /// <c>https://myaccount.file.core.windows.net/</c>).
        /// </summary>
        public string? FileServiceEndpoint { get; init; }

        /// <summary>
        /// Tenant (directory) ID from Microsoft Entra.
        /// </summary>
        public string? TenantId { get; init; }

        /// <summary>
        /// Application (client) ID from Microsoft Entra.
        /// </summary>
        public string? ApplicationId { get; init; }

        /// <summary>
        /// Client secret.
        /// </summary>
        public string? ApplicationSecret { get; init; }

        /// <summary>
        /// Optional pre-acquired Entra access token.
        /// </summary>
        public string? JwtToken { get; init; }

        /// <summary>
        /// Expiration timestamp carried alongside <see cref="JwtToken"/>.
        /// </summary>
        public DateTimeOffset JwtTokenExpiresOn { get; init; }

        /// <summary>
        /// Whether a user delegation key may be requested with this connection.
        /// </summary>
        public required bool CanCreateUserDelegationKey { get; init; }
    }
}
