namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Concatenate
{
    /// <summary>
    /// Base of the document concatenation engines.
    /// </summary>
    internal abstract class DocumentConcatenateEngineBaseNetfx
    {
    }
}
