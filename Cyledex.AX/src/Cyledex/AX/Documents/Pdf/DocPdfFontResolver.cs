/*
 * Loads the embedded font file of each DocSignatureFont value once, on the first GetFontResolver
 * call, into a concurrent dictionary keyed by family name, and serves lookups from that
 * dictionary. GetFont returns raw bytes, ResolveTypeface matches a family-plus-style key, and
 * GetAllFonts copies every entry into FontDto objects.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance;
using Cyledex.AX.Framework;
using Cyledex.AX.ResourceFiles;
using Cyledex.AX.Services.Contracts.Documents;

namespace Cyledex.AX.Documents.Pdf
{
    internal class DocPdfFontResolver
    {
        private readonly ConcurrentDictionary<string, (string Name, byte[] Data, bool IsBold, bool IsItalic)> _fonts =
            new ConcurrentDictionary<string, (string Name, byte[] Data, bool IsBold, bool IsItalic)>();

        public DocPdfFontResolver()
        {
        }
        
        /// <summary>
        /// ExecutionAndPublication makes concurrent first callers share one construction, so
        /// LoadAllFonts runs once and every caller gets the same loaded resolver.
        /// </summary>
        static readonly Lazy<DocPdfFontResolver> Instance = new Lazy<DocPdfFontResolver>(() =>
        {
            DocPdfFontResolver resolver = new DocPdfFontResolver();
            resolver.LoadAllFonts();
            return resolver;
        }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        public static DocPdfFontResolver GetFontResolver()
        {
            return Instance.Value;
        }

        private void LoadAllFonts()
        {
            // Fonts load in parallel, which is why _fonts is a ConcurrentDictionary; TryAdd keeps
            // the first entry when two fonts map to the same family name.
            Parallel.ForEach(Enum.GetValues(typeof(DocSignatureFont)) as DocSignatureFont[], font => 
            {
                var fontData = AssemblyHelper.GetResourceAsByteArray(
                        AssemblyHelper.GetResourcePath(font.GetFontFileName(),
                                                        ResourceNamespaceMarker.Fonts));

                var fontName = font.GetFontName();

                _fonts.TryAdd(fontName, (fontName, fontData, false, false));

            });
        }

        public byte[] GetFont(string faceName)
        {
            // An unknown face name yields null rather than throwing.
            return _fonts.TryGetValue(faceName, out var font) ? font.Data : null;
        }

        public (string FamilyName, bool IsBold, bool IsItalic)? ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // Example: ("Arial", true, false) gives key "Arial|b", and with neither flag the key
            // is the plain family name that LoadAllFonts stores; no match returns null.
            var key = familyName + (isBold ? "|b" : "") + (isItalic ? "|i" : "");
            return _fonts.TryGetValue(key, out var f) ? (f.Name, f.IsBold, f.IsItalic) : ((string, bool, bool)?)null;
        }

        public FontDto[] GetAllFonts()
        {
            FontDto[] fonts = new FontDto[_fonts.Count];

            int i = 0;
            foreach (var font in _fonts)
            {
                fonts[i++] = new FontDto
                {
                    FamilyName = font.Key,
                    Data = font.Value.Data
                };
            }
            return fonts;
        }
    }
}
