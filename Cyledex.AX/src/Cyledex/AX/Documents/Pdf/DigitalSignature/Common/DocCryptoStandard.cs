namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Common
{
    /// <summary>
    /// CMS is 0 and is the default standard.
    /// </summary>
    public enum DocCryptoStandard
    {
        CMS = 0,
        CADES = 1,
        // Plain signing, which is CMS.
        NONE = CMS
    }
}
