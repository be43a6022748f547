/*
 * Represents a body-scope canvas for a section: the page size and margins go to Canvas, and only
 * whether the section is landscape is kept here and returned by IsFlagged.
 */
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class SectionCanvas : Canvas
{
    #region Constructors
    internal SectionCanvas(ProviderHost containerPageFrame, System.Collections.Generic.LinkedList<Canvas> canvasStack,
        Canvas parentCanvas, bool isLandscape, double pageWidth, double pageHeight, double margineLeft,
        double margineTop, double margineBottom)
        : base(containerPageFrame, canvasStack, parentCanvas, BreakScope.Body, pageWidth, pageHeight, margineLeft, margineTop, margineBottom)
    {
        this.isLandscape = isLandscape;
    }
    #endregion Constructors

    #region Public properties

    internal bool IsFlagged()
    {
        return isLandscape;
    }

    /// <summary>
    /// Reports the orientation followed by the inherited PageCanvas text, or empty quotes when
    /// there is none, as in "Landscape, WatermarkCanvas: ''".
    /// </summary>
    public override string ToString()
    {
        string s = (IsFlagged() ? "Landscape" : "Portrait");
        if (PageCanvas != null)
        {
            s += string.Format(", WatermarkCanvas: '{0}'", this.PageCanvas.ToString());
        }
        else
        {
            s += ", WatermarkCanvas: ''";
        }
        return s;
    }
    #endregion Public properties

    private bool isLandscape;
}
