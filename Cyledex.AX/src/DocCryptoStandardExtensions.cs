/*
 * Converts a document crypto standard into its PDF signature counterpart through an extension
 * method on the enum.
 */
using System;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Vendor.PdfSharp.Pdf.Signatures.enums;

static class DocCryptoStandardExtensions
{
 internal static PdfCryptoStandard GetPdfCrypoStandard(this DocCryptoStandard value)
 {
  switch (value)
  {
   // NONE maps to plain CMS rather than to no standard.
   case DocCryptoStandard.NONE:
    return PdfCryptoStandard.CMS;
   case DocCryptoStandard.CADES:
    return PdfCryptoStandard.CADES;
   // Any value without a mapping throws instead of falling back to a default.
   default:
    throw new ArgumentOutOfRangeException(nameof(value), string.Format($"The {nameof(DocCryptoStandard)} value ({{0}}) is not implemented.", value));
  }
 }
}
