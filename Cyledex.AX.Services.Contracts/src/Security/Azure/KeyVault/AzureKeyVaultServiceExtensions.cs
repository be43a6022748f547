/*
 * Lets callers sign with a parsed KeyVaultIdentifierDto: only its Name and Version are passed on,
 * and the vault comes from the connection.
 */
using System;

#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault
{
    internal static class AzureKeyVaultServiceExtensions
    {
        internal static byte[] SignHash(this IAzureKeyVaultService service, KeyVaultConnectionDto connection, KeyVaultIdentifierDto identifier, KeyVaultSignatureAlgorithm algorithm, byte[] digest)
            => service.SignHash(connection, identifier.Name, identifier.Version, algorithm, digest);
    }
}
