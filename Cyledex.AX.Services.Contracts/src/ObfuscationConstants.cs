/// <summary>
/// Holds one internal compile-time string constant named ShouldEncryptFile.
/// </summary>
internal static class ObfuscationConstants
{
    internal const string ShouldEncryptFile = "";
}
