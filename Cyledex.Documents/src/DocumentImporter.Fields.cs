using System.Collections.Generic;
using Cyledex.Documents.ObjectModel;
using A = DocumentFormat.OpenXml.Drawing;

// Written for this build: the members of the DOCX importer (DocumentImporter and its nested
// readers) that its parts call and that no part holds.
internal sealed partial class DocumentImporter
{
    /// <summary>Paragraph formats whose list and level are resolved after the whole document is read.</summary>
    private List<ParagraphFormat> _paraFormatsWithNumbering = new List<ParagraphFormat>();

    /// <summary>Paragraph formats marked while reading, handed on after the body is read.</summary>
    private List<ParagraphFormat> markedParagraphFormats;

    private sealed partial class ColorResolver
    {
        /// <summary>Theme colour by scheme name, built on first use (BuildColorMap).</summary>
        private Dictionary<A.SchemeColorValues, A.Color2Type> schemeColors;
    }
}
