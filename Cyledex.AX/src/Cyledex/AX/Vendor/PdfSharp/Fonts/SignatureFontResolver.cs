using Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance;
using Cyledex.AX.Framework;
using Cyledex.AX.ResourceFiles;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using PdfSharp.Fonts;

namespace Cyledex.AX.Vendor.PdfSharp.Fonts
{
    /// <summary>
    /// Resolves the signature fonts embedded as resources.
    /// </summary>
    sealed class SignatureFontResolver : IFontResolver
    {
        private static SignatureFontResolver instance;
        private readonly ConcurrentDictionary<string, CachedFont> fonts = new ConcurrentDictionary<string, CachedFont>();

        public SignatureFontResolver()
        {
        }

        static readonly object syncRoot = new object();

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static SignatureFontResolver GetInstance()
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        var resolver = new SignatureFontResolver();
                        resolver.LoadFonts();
                        // Publish only after LoadFonts has finished, so a thread passing the
                        // unlocked check never sees a resolver with no fonts.
                        instance = resolver;
                    }
                }
            }
            return instance;
        }

        void LoadFonts()
        {
            var fonts = (DocSignatureFont[])System.Enum.GetValues(typeof(DocSignatureFont));
            // Blocks until every font is loaded. If any load throws, the call fails with an
            // AggregateException, instance stays null, and the next GetInstance call tries again.
            Parallel.ForEach(fonts, LoadFont);
        }

        /// <summary>
        /// <c>Returns</c> a <c>byte[]</c> if the font are successfully loaded.
        /// </summary>
        public byte[] GetFont(string faceName)
        {
            CachedFont value;
            // The face name is the FamilyName given out by ResolveTypeface, which is also the
            // dictionary key.
            if (fonts.TryGetValue(faceName, out value))
                return value.FontData;
            return null;
        }

        /// <summary>
        /// Resolves the specified font family.
        /// </summary>
        /// <param name="familyName">Name of the font family.</param>
        /// <param name="isBold">If set to <c>true</c> a bold font is requested.</param>
        /// <param name="isItalic">If set to <c>true</c> an italic font is requested.</param>
        /// <returns>
        /// <c>Returns</c> a <c>FontResolverInfo</c> if the typeface is loaded; otherwise <c>null</c>.
        /// </returns>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // For example, "Name", bold, not italic looks up "Name|b". LoadFont adds only plain
            // names, so any bold or italic request returns null.
            var key = familyName + (isBold ? "|b" : "") + (isItalic ? "|i" : "");
            CachedFont value;
            if (fonts.TryGetValue(key, out value))
            {
                return new FontResolverInfo(value.FamilyName,
                                            value.IsBold,
                                            value.IsItalic);
            }

            return null;
        }

        void LoadFont(DocSignatureFont font)
        {
            byte[] fontBytes = AssemblyHelper.GetResourceAsByteArray(
                AssemblyHelper.GetResourcePath(font.GetFontFileName(), ResourceNamespaceMarker.Fonts)
            );
            var fontName = font.GetFontName();

            // Loads run on several threads, hence the concurrent dictionary. If two enum values
            // share a font name, only one entry is kept, and which one depends on thread timing.
            fonts.TryAdd(fontName, new CachedFont
            {
                FamilyName = fontName,
                IsBold = false,
                IsItalic = false,
                FontData = fontBytes
            });
        }
        struct CachedFont
        {
            internal string FamilyName;
            internal byte[] FontData;
            internal bool IsBold;
            internal bool IsItalic;
        }
    }
}
