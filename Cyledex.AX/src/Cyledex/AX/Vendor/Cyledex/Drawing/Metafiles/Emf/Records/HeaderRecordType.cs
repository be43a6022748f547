/*
 * Numbers the header layouts 0 to 2: the base header and two extension forms.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal partial class Enums
    {
        internal enum HeaderRecordType
        {
            EmfMetafileHeader = 0,
            EmfMetafileHeaderExtension1 = 1,
            EmfMetafileHeaderExtension2 = 2
        }
    }
}
