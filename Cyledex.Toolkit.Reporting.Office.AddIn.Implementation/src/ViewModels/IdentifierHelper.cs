using System.Text.RegularExpressions;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Power Fx names in scripts.
    /// </summary>
    internal static class IdentifierHelper
    {
        private static readonly Regex PlainIdentifier = new Regex(@"^[\p{L}_][\p{L}\p{Nd}_]*$");

        /// <summary>
        /// A name as a script writes it: as it is when it is a plain identifier, otherwise in single quotes with
        /// inner quotes doubled, e.g. 'Order Date'.
        /// </summary>
        public static string EscapeName(string name) =>
            PlainIdentifier.IsMatch(name) ? name : "'" + name.Replace("'", "''") + "'";
    }
}
