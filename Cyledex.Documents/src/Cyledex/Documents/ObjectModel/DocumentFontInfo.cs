using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// A font of the document's font table, with its PANOSE bytes and the embedded font data
    /// (regular, bold, italic, bold italic; each may be null).
    /// </summary>
    internal sealed class DocumentFontInfo
    {
        private readonly byte[][] faces;

        public DocumentFontInfo(string name, byte[] panose, byte[] regular, byte[] bold, byte[] italic, byte[] boldItalic)
        {
            Name = name;
            Panose = panose;
            faces = new[] { regular, bold, italic, boldItalic };
        }

        public string Name { get; private set; }

        public byte[] Panose { get; private set; }

        /// <summary>
        /// The embedded faces that carry data.
        /// </summary>
        public IEnumerable<byte[]> GetRawData()
        {
            return faces.Where(f => f != null);
        }
    }

    internal sealed class DocumentFontInfoCollection : List<DocumentFontInfo>
    {
        internal DocumentFontInfoCollection(Document owner)
        {
        }
    }
}
