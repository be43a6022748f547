/*
 * Ranks diagnostic messages, with Error as the most severe.
 */
namespace Cyledex.Dml
{
    public enum Severity
    {
        Error = 1,
        Warning = 2,
        Information = 3
    }
}
