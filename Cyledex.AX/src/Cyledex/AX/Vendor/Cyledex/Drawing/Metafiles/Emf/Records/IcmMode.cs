/*
 * Lists ICM modes 1 to 4; zero has no name, so default(IcmMode) is unnamed.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal partial class Enums
    {
        internal enum IcmMode
        {
            ICM_OFF = 1,
            ICM_ON = 2,
            ICM_QUERY = 3,
            ICM_DONE_OUTSIDEDC = 4,
        }
    }
}
