/*
 * Each value equals one BarcodeFormat bit, but the type has no Flags attribute and has no members
 * for 8192 or 65536.
 */
namespace Cyledex.Barcodes
{
    internal enum Symbology
    {
        Aztec = 1,
        Codebar = 2,
        Code39 = 4,
        Code93 = 8,
        Code128 = 16,
        DataMatrix = 32,
        Ean8 = 64,
        Ean13 = 128,
        Interleaved2of5 = 256,
        MaxiCode = 512,
        Pdf417 = 1024,
        QrCode = 2048,
        Rss14 = 4096,
        UpcA = 16384,
        UpcE = 32768,
        Msi = 131072,
        Plessey = 262144,
    }
}
