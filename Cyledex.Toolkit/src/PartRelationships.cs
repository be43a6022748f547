using System.IO;
using DocumentFormat.OpenXml.Packaging;

/// <summary>
/// A relationship of a copied part: the part it points to, its id and its type.
/// </summary>
internal sealed class RelationshipEntry
{
    private OpenXmlPart part;
    private string relationshipId;
    private string relationshipType;

    public void SetPart(OpenXmlPart value) => part = value;

    public void SetRelationshipId(string value) => relationshipId = value;

    public void SetRelationshipType(string value) => relationshipType = value;
}

internal static class StreamExtensions
{
    /// <summary>
    /// Reads count bytes into buffer; a stream that ends first throws EndOfStreamException.
    /// </summary>
    internal static void ReadExactly(this Stream stream, byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            int read = stream.Read(buffer, offset, count);
            if (read == 0)
                throw new EndOfStreamException();
            offset += read;
            count -= read;
        }
    }
}
