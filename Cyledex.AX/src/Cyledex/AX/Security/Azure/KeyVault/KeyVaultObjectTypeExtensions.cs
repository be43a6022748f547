using System;

namespace Cyledex.AX.Security.Azure.KeyVault
{
    /// <summary>
    /// Provides extension methods to the <see cref="Cyledex.AX.Security.Azure.KeyVault.KeyVaultObjectType" /> enumeration.
    /// </summary>
    public static class KeyVaultObjectTypeExtensions
    {
        /// <summary>
        /// Gets the object type URL part.
        /// </summary>
        public static string GetObjectTypeUrlPart(this KeyVaultObjectType value)
        {
            // Maps each object type to the collection segment of a vault URL, e.g. Secret gives
            // "secrets".
            switch (value)
            {
                case KeyVaultObjectType.Secret:
                    return "secrets";
                case KeyVaultObjectType.Key:
                    return "keys";
                case KeyVaultObjectType.Certificate:
                    return "certificates";
                default:
                    // A value with no case below cannot be turned into a URL, so it is rejected.
                    throw new ArgumentOutOfRangeException(nameof(value), "The provided Azure Key Vault object type is not supported.");
            }
        }
    }
}
