using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

/// <summary>
/// Holds a Key Vault connection together with a secret identifier so the two are always passed as a
/// pair.
/// </summary>
internal sealed class KeyVaultSecretReference
{
    private readonly KeyVaultConnectionDto _connection;
    private readonly KeyVaultIdentifierDto _identifier;

    public KeyVaultSecretReference(KeyVaultConnectionDto connection, KeyVaultIdentifierDto identifier)
    {
        _connection = connection;
        _identifier = identifier;
    }

    internal KeyVaultConnectionDto GetConnection()
    {
        return _connection;
    }

    internal KeyVaultIdentifierDto GetIdentifier()
    {
        return _identifier;
    }
}
