namespace Cyledex.AX.Framework.Cache
{
    /// <summary>
    /// The cache regions shared with Dynamics AX (its DocGlobalCache holds one id for each).
    /// </summary>
    public enum DocGlobalCacheKey
    {
        AzureKeyVaultAuthentication,
        AzureKeyVaultCertificate,
        AzureKeyVaultSecret
    }

    internal static class DocCacheHelper
    {
        internal static string GetUniqueCacheKey(string area, string key) => area + "|" + key;
    }
}
