/*
 * An abstract model node over BarcodeElement that adds no members of its own.
 */
using Cyledex.Toolkit.Reporting.Model;

internal abstract class ICursor : ModelNode<BarcodeElement>
{
    protected ICursor()
    {
    }
}
