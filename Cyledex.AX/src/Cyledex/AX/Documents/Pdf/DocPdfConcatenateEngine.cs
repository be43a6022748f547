namespace Cyledex.AX.Documents.Pdf
{
    /// <summary>
    /// Cyledex is 0 and is the default concatenation engine.
    /// </summary>
    public enum DocPdfConcatenateEngine
    {
        Cyledex = 0,
        ThirdParty = 1
    }
}
