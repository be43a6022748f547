using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes PDF objects as text; each object writes its own form through Write.
/// </summary>
internal sealed class ShapeVisitor
{
    private readonly TextWriter writer;

    internal ShapeVisitor(TextWriter writer)
    {
        this.writer = writer;
    }

    internal void Write(string text)
    {
        writer.Write(text);
    }
}

/// <summary>
/// The characters and glyph indices the text of one PDF font uses.
/// </summary>
internal sealed class GlyphIndexTable
{
    private readonly HashSet<char> characters = new HashSet<char>();
    private readonly HashSet<int> glyphIndices = new HashSet<int>();

    internal void AddChars(string text)
    {
        characters.UnionWith(text);
    }

    /// <summary>
    /// Each character of the string is one glyph index.
    /// </summary>
    internal void AddGlyphIndices(string indices)
    {
        foreach (char index in indices)
            glyphIndices.Add(index);
    }
}
