/*
 * Wraps font bytes with a caller-given name. ApplyFontNames lets FontFile.AddFonts append faces
 * read from those bytes. It then sets the family name of the last faces in the list, as many as
 * AddFonts returns, to that name.
 */
using System.Collections.Generic;

using Cyledex.Drawing;

internal sealed class FontSource : MemoryFontSource
{
    private string fontName;

    public FontSource(string fontName, byte[] bytes) : base(bytes)
    {
        SetFontName(fontName);
    }

    public string FontName()
    {
        return this.fontName;
    }

    private void SetFontName(string name)
    {
        this.fontName = name;
    }

    internal override void ApplyFontNames(List<FontFace> fonts)
    {
        int num = FontFile.AddFonts(fonts, Bytes, this);
        for (int i = fonts.Count - 1; i >= fonts.Count - num; i--)
        {
            if (!fonts[i].FamilyName.Equals(this.FontName()))
            {
                fonts[i].FamilyName = this.FontName();
            }
        }
    }
}
