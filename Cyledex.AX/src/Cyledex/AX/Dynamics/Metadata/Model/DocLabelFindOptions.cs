/*
 * Text-matching modes for label searches, from prefix to exact match.
 */
namespace Cyledex.AX.Dynamics.Metadata.Model
{
    public enum DocLabelFindOptions
    {
        StartsWith = 0,
        Contains = 1,
        ContainsAllWords = 2,
        ExactMatch = 3
    }
}
