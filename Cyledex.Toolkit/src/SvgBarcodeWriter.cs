/// <summary>
/// Barcode provider whose constructor installs a new SvgBarcode as its barcode.
/// </summary>
internal sealed class SvgBarcodeWriter : ProviderBase2<SvgBarcode.SvgBarcodeImage>, IResolverOfBvv
{
    public SvgBarcodeWriter()
    {
        SetBarcode(new SvgBarcode());
    }
}
