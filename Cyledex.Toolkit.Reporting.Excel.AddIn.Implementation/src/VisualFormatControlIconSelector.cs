/*
 * Works out which visual-format icons to show for an element by scanning its property overrides
 * and raising one flag per recognized Excel property code, plus a flag that is set whenever any of
 * them is found. A single shared instance is exposed through Instance.
 */
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    /// <summary>
    /// Implements the <see cref="IVisualFormatControlIconSelector"/> interface for Excel.
    /// </summary>
    public class VisualFormatControlIconSelector : IVisualFormatControlIconSelector
    {
        /// <summary>
        /// Gets the single instance of the <see cref="VisualFormatControlIconSelector"/> class.
        /// </summary>
        public static VisualFormatControlIconSelector Instance { get; } = new VisualFormatControlIconSelector();

        /// <inheritdoc/>
        public void GetVisualFormatIconStatuses(
            Element element,
            out bool isAnyIconSet,
            out bool isBoldIconSet,
            out bool isItalicIconSet,
            out bool isShapeFillColorIconSet,
            out bool isBackgroundColorIconSet,
            out bool isForegroundColorIconSet,
            out bool isUnderlineIconSet,
            out bool isFontSizeIconSet,
            out bool isTableColumnVisibleIconSet)
        {
            // Every out flag starts false, so an element with no overrides shows no icons.
            isAnyIconSet = false;
            isBoldIconSet = false;
            isItalicIconSet = false;
            isShapeFillColorIconSet = false;
            isBackgroundColorIconSet = false;
            isForegroundColorIconSet = false;
            isUnderlineIconSet = false;
            isFontSizeIconSet = false;
            isTableColumnVisibleIconSet = false;

            // Each override raises at most one flag, and a repeated property just sets the same
            // flag again.
            foreach (DocumentObjectPropertyOverride documentObjectPropertyOverride in element.DocumentObjectPropertyOverrides)
            {
                // Overrides whose target property is not an Excel document object property are
                // skipped.
                if (documentObjectPropertyOverride.TargetProperty is ExcelDocumentObjectProperty excelDocumentObjectProperty)
                {
                    // Codes not listed here leave every flag as it is. For example, overrides for
                    // FontBold and FontSize set isBoldIconSet, isFontSizeIconSet and isAnyIconSet
                    // to true, and the rest stay false.
                    switch (excelDocumentObjectProperty.Code)
                    {
                        case ExcelDocumentObjectPropertyCode.FontBold:
                            isBoldIconSet = true;
                            isAnyIconSet = true;
                            break;

                        case ExcelDocumentObjectPropertyCode.FontItalic:
                            isItalicIconSet = true;
                            isAnyIconSet = true;
                            break;

                        case ExcelDocumentObjectPropertyCode.InteriorBackgroundColor:
                            isBackgroundColorIconSet = true;
                            isAnyIconSet = true;
                            break;

                        case ExcelDocumentObjectPropertyCode.FontForegroundColor:
                            isForegroundColorIconSet = true;
                            isAnyIconSet = true;
                            break;

                        case ExcelDocumentObjectPropertyCode.FontUnderline:
                            isUnderlineIconSet = true;
                            isAnyIconSet = true;
                            break;

                        case ExcelDocumentObjectPropertyCode.FontSize:
                            isFontSizeIconSet = true;
                            isAnyIconSet = true;
                            break;
                    }
                }
            }
        }
    }
}
