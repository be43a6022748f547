namespace Cyledex.Toolkit.Documents.Saving.FixedDocument
{
    /// <summary>
    /// The encoded bytes of an image a builder draws.
    /// </summary>
    internal sealed class ImageInfo
    {
        public ImageInfo(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
