/*
 * Lets each record object report its Size as an unsigned count.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal interface IObject
    {
        uint Size { get; }
    }
}
