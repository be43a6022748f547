/*
 * Names comment record kinds as int values; the first, at zero, is also the enum's default.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal partial class Enums
    {
        internal enum CommentRecordType
        {
            EMR_COMMENT_EMFSPOOL = 0x00000000,
            EMR_COMMENT_EMFPLUS = 0x2B464D45,
            EMR_COMMENT_PUBLIC = 0x43494447
        }
    }
}
