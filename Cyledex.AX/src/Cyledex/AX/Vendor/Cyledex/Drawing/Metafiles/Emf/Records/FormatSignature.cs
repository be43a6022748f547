/*
 * Holds two 32-bit signature values as int, for comparison with a signature field.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal partial class Enums
    {
        internal enum FormatSignature
        {
            ENHMETA_SIGNATURE = 0x464D4520,
            EPS_SIGNATURE = 0x46535045
        }
    }
}
