/*
 * Caches one font resource per key for a PDF document: GetFontResource builds each key's resource
 * on first request, FindByName reads the cache by key, and PrepareAllForSave readies every cached
 * resource before saving.
 */
using System;
using System.Collections.Generic;
using Cyledex.Drawing;
using Font = Cyledex.Drawing.Font;

internal sealed class FontResourceCache : FontCacheBase
{
    private readonly Dictionary<string, IFontResource> resources = new Dictionary<string, IFontResource>();

    public FontResourceCache(PdfDocument document)
        : base(document)
    {
    }

    public IFontResource GetFontResource(Font font)
    {
        string key = BuildFontKey(font);
        IFontResource resource;
        // On a miss the resource is built once, and later requests with that key reuse it.
        if (!this.resources.TryGetValue(key, out resource))
        {
            // Embeddable fonts get an embedded resource and others a standard one.
            if (this.GetDocument().GetFontInfo(font).IsEmbeddable())
            {
                resource = new EmbeddedFontResource(this.GetDocument(), font, false);
            }
            else
            {
                resource = new StandardFontResource(this.GetDocument(), font);
            }
            this.resources[key] = resource;
        }
        return resource;
    }

    public IFontResource FindByName(string name)
    {
        IFontResource resource = null;
        // A null or unknown key returns null.
        if (name != null)
            this.resources.TryGetValue(name, out resource);
        return resource;
    }

    internal string BuildFontKey(Font font)
    {
        Typeface typeface = font.GetTypeface();
        // Lowercased family name, optional bold and italic suffixes, then the embeddable flag, so
        // a plain embeddable Arial gives "arial" + "True" = "arialTrue".
        return typeface.GetFontFamily().GetName().ToLowerInvariant() + (typeface.GetFontFamily().Style.IsBold() ? ResourceStrings.GetString(1626083379) : string.Empty) + (typeface.GetFontFamily().Style.IsItalic() ? ResourceStrings.GetString(1626083338) : string.Empty) + this.GetDocument().GetFontInfo(font).IsEmbeddable().ToString();
    }

    public void PrepareAllForSave()
    {
        foreach (IFontResource resource in this.resources.Values)
        {
            resource.PrepareForSave();
        }
    }
}
