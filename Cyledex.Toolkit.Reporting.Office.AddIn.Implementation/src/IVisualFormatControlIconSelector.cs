/*
 * Contract that reports, for one element, which visual-format icons are set: one out flag per
 * format kind, plus an overall any-icon flag.
 */
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public interface IVisualFormatControlIconSelector
{
    void GetVisualFormatIconStatuses(Element element, out bool isAnyIconSet,
        out bool isBoldIconSet, out bool isItalicIconSet,
        out bool isShapeFillColorIconSet, out bool isBackgroundColorIconSet,
        out bool isForegroundColorIconSet, out bool isUnderlineIconSet,
        out bool isFontSizeIconSet, out bool isTableColumnVisibleIconSet);
}
