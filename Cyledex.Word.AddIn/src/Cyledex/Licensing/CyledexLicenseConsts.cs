/*
 * Holds the license file name and the evaluation period in days.
 */
namespace Cyledex.Licensing
{
    internal static class CyledexLicenseConsts
    {
        internal const string LICENSE_FILENAME = "license.licx";
        internal const int EVALUATION_PERIOD_IN_DAYS = 30;
    }
}
