/*
 * Outcome of filtering one tree item, with the matched text range as index and length. The
 * constructor without a range stores (-1, -1), meaning no range.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public class TreeViewItemFilteringResult
    {
        public TreeViewItemFilteringResult(TreeViewItemFilteringResultType type, (int Index, int Length) matchedTextRange)
        {
            Type = type;
            MatchedTextRange = matchedTextRange;
        }

        public TreeViewItemFilteringResult(TreeViewItemFilteringResultType type) : this(type, (-1, -1))
        {
        }

        public TreeViewItemFilteringResultType Type { get; }
        public (int Index, int Length) MatchedTextRange { get; }
    }
}
