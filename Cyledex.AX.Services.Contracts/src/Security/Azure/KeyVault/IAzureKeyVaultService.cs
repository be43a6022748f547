using Cyledex.IsolatedServices;

#nullable enable

namespace Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IAzureKeyVaultService
{
    KeyVaultIdentifierDto ParseIdentifier(string identifierUrl);
    string? GetSecretValue(KeyVaultConnectionDto connection, string name, string? version);
    byte[] SignHash(KeyVaultConnectionDto connection, string name, string? version, KeyVaultSignatureAlgorithm algorithm, byte[] digest);
}

internal enum KeyVaultSignatureAlgorithm
{
    RS256,
    RS384,
    RS512,
    ES256,
    ES256K,
    ES384,
    ES512
}

internal enum KeyVaultErrorCode
{
    ValidationError
}
