// Written for this build: the nested type FixedDocumentImageBuilder.cs names and does not hold.
internal sealed partial class FixedDocumentImageBuilder
{
    /// <summary>
    /// The stage of a multi-frame TIFF save: the first frame, each further page, the final flush.
    /// </summary>
    private enum EncoderSaveMode
    {
        MultiFrame,
        FrameDimensionPage,
        Flush,
    }
}
