/*
 * Builds a font part from a font. The three-argument constructor writes several key/value entries
 * through qok() and builds a glyph map from the font's typeface. It wires a FontResolver, a
 * GlyphIndexTable kept in ltk, a FontEmbedder and a GlyphOverlay kept in ltl to that map, and
 * registers the embedder and the overlay with the holder. The font name is read from and written
 * to a single qok() entry. Before save, PrepareForSave writes each collected glyph index with its
 * width into a string on the embedder, then prepares the embedder and the overlay. Metadata is
 * created on first use and cached in a static field.
 */
using Cyledex.Toolkit.Fonts;

internal sealed class FontPart : DocumentPart
{
    private FontResource _fontResource;
    private readonly FontEmbedder _embeddedFont;

    /// <summary>
    /// This constructor sets no fields of its own, so _fontResource and _embeddedFont stay null.
    /// </summary>
    public FontPart(ColorProfileHolder holder)
      : base(holder)
    {
    }

    public FontPart(ColorProfileHolder holder, Font font, bool isComplexScript)
      : base(holder)
    {
        qok().qpe(ResourceStrings2.DecodeString(1197374040), ResourceStrings2.DecodeString(1197374347));
        qok().qpe(ResourceStrings2.DecodeString(1197374343), ResourceStrings2.DecodeString(1197369322));
        qok().qpe(ResourceStrings2.DecodeString(1197369242), isComplexScript ? ResourceStrings2.DecodeString(1197369333) : ResourceStrings2.DecodeString(1197369319));
        GlyphMap glyphMap = font.Typeface.ahxd().umu();
        ltn(new FontResolver(holder, glyphMap));
        _fontResource = holder.jki(font);
        // The same GlyphIndexTable is passed to both the embedder and the overlay, so both work
        // from the indices collected in ltk.
        ltk = new GlyphIndexTable(glyphMap);
        _embeddedFont = new FontEmbedder(holder, ltm(), font);
        _embeddedFont.lts(ltk);
        ltl = new GlyphOverlay(holder, ltk);
        holder.jmc().zsg(ltl);
        qok().Add(ResourceStrings2.DecodeString(1197369307), ltl);
        // The name from the typeface is stored first and then replaced by DocumentPart.ltv applied
        // to it; the calls below read the final name back.
        SetFontName(font.GlyphTypeface.ahxk());
        SetFontName(DocumentPart.ltv(GetFontName()));
        ltm().mto(GetFontName());
        _embeddedFont.ehr(GetFontName());
        SectionContainer container = new SectionContainer(holder);
        // The embedder is registered with the holder before its adff() item becomes the only entry
        // of a new container, which is stored under a qok() key.
        __nb6d25cccc85ed7cdb7e7a103().jkd.nbw(_embeddedFont);
        container.acyd().Add(_embeddedFont.adff());
        qok()[ResourceStrings2.DecodeString(1197369128)] = container;
    }

    private FontResource GetFontResource()
    {
        return _fontResource;
    }

    public string GetFontName()
    {
        return qok().qpd(ResourceStrings2.DecodeString(1197374227));
    }

    public void SetFontName(string value)
    {
        qok().qpe(ResourceStrings2.DecodeString(1197374227), value);
    }

    internal FontEmbedder GetEmbeddedFont()
    {
        return _embeddedFont;
    }

    internal override void PrepareForSave()
    {
        base.PrepareForSave();
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings2.DecodeString(1197406716));
        if (ltk != null)
        {
            GlyphMap glyphMap = ltm().mtl;
            int[] glyphIndices = ltk.aejv();
            int length = glyphIndices.Length;
            // The widths are looked up in index order, so entry i of both arrays describes one
            // glyph; for example, indices {3, 7} give widths cqf(3) and cqf(7), two formatted
            // pairs, and then the closing bracket.
            var widths = new int[length];
            for (int index = 0; index < length; ++index)
            {
                widths[index] = glyphMap.cqf(glyphIndices[index]);
            }
            for (int index = 0; index < length; ++index)
            {
                stringBuilder.AppendFormat(ResourceStrings2.DecodeString(1197369139), glyphIndices[index], widths[index]);
            }
            stringBuilder.Append(']');
            _embeddedFont.qok().qps(ResourceStrings2.DecodeString(1197369090), new vi(stringBuilder.ToString()));
        }
        // The embedder and the overlay are prepared after the base part, and each is skipped when
        // null.
        _embeddedFont?.PrepareForSave();
        ltl?.PrepareForSave();
    }

    internal override MetaInfo Meta
    {
        get
        {
            return FontPart.Metadata.GetMetadata();
        }
    }

    public sealed class Metadata : DocumentPart.MetadataBase
    {
        private static MetaInfo _instance;

        public Metadata()
        {
        }

        internal static MetaInfo GetMetadata()
        {
            // The instance is built on the first call and reused afterwards.
            if (_instance == null)
                _instance = MetaFactory.zqr(typeof(FontPart.Metadata));
            return _instance;
        }
    }
}
