namespace Cyledex.AX.Framework.Extensions
{
    public static class StringFormatExtensions
    {
        /// <summary>
        /// Formats the string with the arguments, as <see cref="string.Format(string, object[])"/>.
        /// </summary>
        public static string Format(this string format, params object[] args) => string.Format(format, args);
    }
}
