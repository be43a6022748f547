/// <summary>
/// Decodes a code sequence from the render context at the given offset using a fixed pattern. It
/// then asks the primary resolver and, only if that returns null, the fallback. It returns null
/// when decoding yields nothing.
/// </summary>
internal sealed class ObjectResolver
{
    private readonly FallbackResolver fallbackResolver = new FallbackResolver();
    private readonly PrimaryResolver primaryResolver = new PrimaryResolver();

    public ObjectResolver()
    {
    }

    /// <summary>
    /// The same array is passed to every Decode call made by every instance.
    /// </summary>
    private static readonly int[] pattern = new int[] { 1, 1, 2 };

    internal BarcodeResult2 Resolve(int index, RenderContext context, int offset)
    {
        int[] codes = BarcodeReaderBase.Decode(context, offset, false, pattern);

        // Without codes, neither resolver is tried.
        if (codes == null)
            return null;
        
        BarcodeResult2 result = primaryResolver.TryResolve(index, context, codes);

        // The primary resolver takes precedence; the fallback sees the same codes only when the
        // primary returns null.
        if (result == null)
            result = fallbackResolver.TryResolve(index, context, codes);

        return result;
    }
}
