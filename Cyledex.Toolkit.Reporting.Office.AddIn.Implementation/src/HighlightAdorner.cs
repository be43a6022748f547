/*
 * Paints a highlight rectangle over the part of a TextBlock that matched the current tree filter.
 * The offset and width of the match are found by measuring the preceding text and the matched text
 * with the TextBlock's own font settings. Nothing is drawn unless the owning
 * HighlightableTextBlock is loaded, visible and in filter mode, and a match exists.
 */
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class HighlightAdorner : Adorner
    {
        private HighlightableTextBlock _highlightableTextBlock;
        public HighlightAdorner(TextBlock adornedElement, HighlightableTextBlock highlightableTextBlock) : base(adornedElement)
        {
            // Not hit-testable, so clicks and hover go through to the TextBlock below.
            IsHitTestVisible = false;
            _highlightableTextBlock = highlightableTextBlock;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!_highlightableTextBlock.IsLoaded || !_highlightableTextBlock.IsVisible)
                return;

            if (_highlightableTextBlock.ViewModel == null || !_highlightableTextBlock.ViewModel.IsInFilterMode)
                return;

            TreeViewItemFilteringResult filteringResult = _highlightableTextBlock.ViewModel.FilteringResult;

            // Item1 is the start index of the match and a negative value means no match; Item2 is
            // used as the match length in Substring.
            if (filteringResult.MatchedTextRange.Item1 < 0)
                return;

            TextBlock textBlock = (TextBlock)AdornedElement;
            var text = textBlock.Text;
            // The rectangle spans the full height the adorned element asked for during layout.
            var height = new Rect(AdornedElement.DesiredSize).Height;
            double precedingTextWidth;
            // For the text "Customer" with a match at (4, 3), "Cust" is measured to find the left
            // edge, and "ome" gives the width.
            if (filteringResult.MatchedTextRange.Item1 > 0)
            {
                var precedingTextFT = new FormattedText(text.Substring(0, filteringResult.MatchedTextRange.Item1), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), textBlock.FontSize, textBlock.Foreground);
                precedingTextWidth = precedingTextFT.Width;
            }
            else
            {
                precedingTextWidth = 0;
            }

            var matchedTextFT = new FormattedText(text.Substring(filteringResult.MatchedTextRange.Item1, filteringResult.MatchedTextRange.Item2), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), textBlock.FontSize, textBlock.Foreground);
            var matchedTextWidth = matchedTextFT.Width;
            
            // The x offset comes from measuring a single left-to-right run, so the rectangle
            // starts at the left edge of the text block.
            drawingContext.DrawRectangle(_highlightableTextBlock.HiglightBrush, null, new Rect(precedingTextWidth, 0, matchedTextWidth, height));
        }
    }
}
