using System;

namespace Cyledex.AX.Framework.Exceptions
{
    /// <summary>
    /// The tenant that owns a Key Vault could not be read from the vault's sign-in challenge.
    /// </summary>
    public class TenantIdNotFoundException : Exception
    {
        public TenantIdNotFoundException(string keyVaultUrl, Exception innerException = null)
            : base($"The tenant of the Azure Key Vault could not be found from '{keyVaultUrl}'.", innerException)
        {
        }
    }
}
