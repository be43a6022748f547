using System;
using System.Collections.Generic;
using PdfSharp.Drawing;

// Written for this build: the GDI+ font family the image builder draws text with.

/// <summary>
/// Finds the GDI+ (System.Drawing) family installed under a layout font's family name. When
/// there is none, the image builder draws the glyph outlines itself (GlyphPathRenderer).
/// </summary>
internal static class FontFamilyResolver
{
    private static readonly object SyncRoot = new object();
    private static Dictionary<string, System.Drawing.FontFamily> installed;

    internal static System.Drawing.FontFamily Resolve(XFontFamily family)
    {
        if (family == null)
            return null;
        lock (SyncRoot)
        {
            if (installed == null)
            {
                installed = new Dictionary<string, System.Drawing.FontFamily>(StringComparer.OrdinalIgnoreCase);
                try
                {
                    using (var collection = new System.Drawing.Text.InstalledFontCollection())
                    {
                        foreach (System.Drawing.FontFamily installedFamily in collection.Families)
                        {
                            if (!installed.ContainsKey(installedFamily.Name))
                                installed.Add(installedFamily.Name, installedFamily);
                        }
                    }
                }
                catch (Exception)
                {
                    // No GDI+ font list on this machine: every family falls back to glyph outlines.
                }
            }
            System.Drawing.FontFamily result;
            return installed.TryGetValue(family.Name, out result) ? result : null;
        }
    }
}
