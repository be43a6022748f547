// The signing code names this pair by what it is used for; one class holds it.
global using AzureKeyVaultSigningKey = KeyVaultSecretReference;
global using KeyVaultCertificateInfo = KeyVaultSecretReference;
global using KeyVaultClientHandler = KeyVaultSecretReference;
global using KeyVaultHelper = Cyledex.AX.Dynamics.AX.Application.Security.DocAzureSetupManagement;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

/// <summary>
/// Holds a Key Vault connection and an identifier, fixed at construction; the global aliases above
/// expose this one type under three signing names.
/// </summary>
internal sealed class KeyVaultSecretReference
{
    private readonly KeyVaultConnectionDto _connection;
    private readonly KeyVaultIdentifierDto _identifier;

    public KeyVaultSecretReference(KeyVaultConnectionDto connection, KeyVaultIdentifierDto identifier)
    {
        // Both arguments are stored as given, with no null checks.
        _connection = connection;
        _identifier = identifier;
    }

    /// <summary>
    /// Returns the whole connection object, not a URL string, despite the method name.
    /// </summary>
    internal KeyVaultConnectionDto GetKeyVaultUrl()
    {
        return _connection;
    }

    internal KeyVaultIdentifierDto GetKeyIdentifier()
    {
        return _identifier;
    }
}
