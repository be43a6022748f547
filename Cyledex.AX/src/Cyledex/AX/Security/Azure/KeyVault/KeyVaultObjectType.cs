namespace Cyledex.AX.Security.Azure.KeyVault
{
    public enum KeyVaultObjectType
    {
        Secret,
        Key,
        Certificate
    }
}
