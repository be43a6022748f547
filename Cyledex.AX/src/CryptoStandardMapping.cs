/*
 * Extension method that converts DocCryptoStandard to the PdfSharp signature enum; only CMS and
 * CADES are mapped.
 */
using System;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Vendor.PdfSharp.Pdf.Signatures.enums;

internal static class CryptoStandardMapping
{
    internal static PdfCryptoStandard ToPdfCryptoStandard(this DocCryptoStandard value)
    {
        if (value == DocCryptoStandard.CMS)
        {
            return PdfCryptoStandard.CMS;
        }

        if (value == DocCryptoStandard.CADES)
        {
            return PdfCryptoStandard.CADES;
        }

        // Any other value, including an integer cast to the enum, fails here instead of falling
        // back to a default.
        throw new ArgumentOutOfRangeException("value", string.Format("The DocCryptoStandard value ({0}) is not implemented.", value));
    }
}
