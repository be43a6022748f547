namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    /// <summary>
    /// Provides extensions for the <see cref="Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance.DocSignatureFont"/> enumeration.
    /// </summary>
    public static class DocSignatureFontExtensions
    {
        /// <summary>
        /// Returns the font family name for the font represented by this <see cref="Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance.DocSignatureFont"/> instance.
        /// </summary>        
        /// <param name="font">The font to retrieve the family name for.</param>
        /// <returns>The font family name.</returns>
        public static string GetFontName(this DocSignatureFont font)
        {
            // The returned name is the key the font resolver stores embedded font data under, so
            // it must stay in step with the names requested when fonts are looked up.
            switch (font)
            {
                case DocSignatureFont.Arial:
                    return "Arial";
                case DocSignatureFont.Calibri:
                    return "Calibri";
                case DocSignatureFont.TimesNewRoman:
                    return "Times New Roman";
                case DocSignatureFont.Courier:
                    return "Courier New";
                case DocSignatureFont.Helvetica:
                    return "Helvetica";
                case DocSignatureFont.Verdana:
                    return "Verdana";
                // An enum value without a case yields an empty name rather than an exception, so a
                // newly added font is silently unnamed until a case is written for it.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the file name for the font represented by this <see cref="Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance.DocSignatureFont"/> instance.
        /// </summary>        
        /// <param name="font">The font to retrieve the file name for.</param>
        /// <returns>The font file name.</returns>
        public static string GetFontFileName(this DocSignatureFont font)
        {
            // Each file name is resolved as an embedded resource in the fonts namespace; renaming
            // a resource without updating this switch breaks loading of that font.
            switch (font)
            {
                case DocSignatureFont.Arial:
                    return "Arial.ttf";
                case DocSignatureFont.Calibri:
                    return "Calibri.ttf";
                case DocSignatureFont.TimesNewRoman:
                    return "TimesNewRoman.ttf";
                case DocSignatureFont.Courier:
                    return "CourierNew.ttf";
                case DocSignatureFont.Helvetica:
                    return "Helvetica.ttf";
                case DocSignatureFont.Verdana:
                    return "Verdana.ttf";
                // An unmatched value yields an empty file name, which the resolver still passes to
                // the resource lookup.
                default:
                    return "";
            }
        }
    }
}
