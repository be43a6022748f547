/*
 * Converts a BarcodeSymbology value to its serialized text for the generic EnumSerialization base,
 * which takes this class and the enum as its two type arguments and declares the Map hook
 * overridden here. Each named symbology has its own case, which returns
 * ResourceStrings2.DecodeString applied to a fixed code. A value that matches no case ends in an
 * InvalidValueException and gets no fallback string.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Xml;

internal sealed class BarcodeSymbologySerializer: EnumSerialization<BarcodeSymbologySerializer, BarcodeSymbology>
{
    /// <summary>
    /// There are seventeen cases, one per named member, and no two of them pass the same code to
    /// DecodeString. A member added to the enum needs its own case here, or Map throws for it.
    /// </summary>
    protected override string Map(BarcodeSymbology symbology)
    {
        switch (symbology)
        {
            // None gets a string of its own instead of being rejected, so an unset symbology still
            // serializes.
            case BarcodeSymbology.None:
            {
                return ResourceStrings2.DecodeString(1197356900);
            }

            case BarcodeSymbology.Aztec:
            {
                return ResourceStrings2.DecodeString(1197256384);
            }

            case BarcodeSymbology.Codabar:
            {
                return ResourceStrings2.DecodeString(1197256412);
            }

            case BarcodeSymbology.Code39:
            {
                return ResourceStrings2.DecodeString(1197256238);
            }

            case BarcodeSymbology.Code128:
            {
                return ResourceStrings2.DecodeString(1197256251);
            }

            case BarcodeSymbology.DataMatrix:
            {
                return ResourceStrings2.DecodeString(1197256245);
            }

            case BarcodeSymbology.Ean8:
            {
                return ResourceStrings2.DecodeString(1197256218);
            }

            case BarcodeSymbology.Ean13:
            {
                return ResourceStrings2.DecodeString(1197256209);
            }

            case BarcodeSymbology.Interleaved2of5:
            {
                return ResourceStrings2.DecodeString(1197256301);
            }

            case BarcodeSymbology.Pdf417:
            {
                return ResourceStrings2.DecodeString(1197256311);
            }

            case BarcodeSymbology.QrCode:
            {
                return ResourceStrings2.DecodeString(1197256256);
            }

            case BarcodeSymbology.UpcA:
            {
                return ResourceStrings2.DecodeString(1197256285);
            }

            case BarcodeSymbology.Msi:
            {
                return ResourceStrings2.DecodeString(1197256616);
            }

            case BarcodeSymbology.Plessey:
            {
                return ResourceStrings2.DecodeString(1197256614);
            }

            case BarcodeSymbology.Gs1Code128:
            {
                return ResourceStrings2.DecodeString(1197256624);
            }

            case BarcodeSymbology.Gs1DataMatrix:
            {
                return ResourceStrings2.DecodeString(1197256577);
            }

            case BarcodeSymbology.Gs1QrCode:
            {
                return ResourceStrings2.DecodeString(1197256597);
            }
        }

        // Reached only when no case matched, for example when an integer outside the named members
        // is cast to BarcodeSymbology. The value itself is handed to the exception.
        throw new InvalidValueException<BarcodeSymbology>(symbology);
    }
}
