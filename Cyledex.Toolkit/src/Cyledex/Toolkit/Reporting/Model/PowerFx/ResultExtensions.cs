/*
 * A plain cast from Result to PowerFxResult that throws InvalidCastException for any other Result
 * subtype.
 */
namespace Cyledex.Toolkit.Reporting.Model.PowerFx
{
    internal static class ResultExtensions
    {
        public static PowerFxResult AsPowerFx(this Result result)
        {
            return (PowerFxResult)result;
        }
    }
}
