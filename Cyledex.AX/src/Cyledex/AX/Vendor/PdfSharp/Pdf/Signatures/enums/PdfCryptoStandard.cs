namespace Cyledex.AX.Vendor.PdfSharp.Pdf.Signatures.enums
{
    /// <summary>
    /// The container of a PDF signature: plain CMS or CAdES.
    /// </summary>
    internal enum PdfCryptoStandard
    {
        CMS,
        CADES
    }
}
