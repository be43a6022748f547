/*
 * Turns a bool into lowercase text, "true" or "false".
 */
namespace Cyledex.AX.Framework.Extensions
{
    public static class BooleanExtensions
    {
        public static string ToLowerString(this bool value)
        {
            return value.ToString().ToLower();
        }
    }
}
