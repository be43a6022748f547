/*
 * Four uint digit substitution modes, 0 to 3; the user mode is zero and thus the default value.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum StringDigitSubstitution : uint
        {
            StringDigitSubstitutionUser = 0x00000000,
            StringDigitSubstitutionNone = 0x00000001,
            StringDigitSubstitutionNational = 0x00000002,
            StringDigitSubstitutionTraditional = 0x00000003,
        }
    }
}
