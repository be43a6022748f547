/*
 * Post-processes the paragraph formats and tables held in the converter's paragraphFormats and
 * tables collections. ConvertParagraphsAndTables first resolves each paragraph format's list level
 * and turns its three spacing values into indents, then calls FormatInvisibleBorders on each
 * table. AdjustTablesInBody runs only when the compatibility mode is below 15, and moves every
 * body table left by the border and padding of its first cell. The static helpers parse
 * invariant-culture numbers and test compatibility settings and style properties.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using PageSize = Cyledex.Documents.ObjectModel.PageSize;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;
using Table = Cyledex.Documents.ObjectModel.Tables.Table;
using TableCell = Cyledex.Documents.ObjectModel.Tables.TableCell;

internal sealed partial class DocumentConverter
{
    private void ConvertParagraphsAndTables()
    {
        for (int i = 0; i < paragraphFormats.Count; ++i)
        {
            ApplyListLevelAndIndents(paragraphFormats[i]);
        }
        foreach (Table table in tables)
        {
            AdjustTable(table);
        }
    }

    /// <summary>
    /// Explicitly sets the list level of paragraph formats that reference a list.
    /// </summary>
    /// <param name="pgFmt">Format of a paragraph.</param>
    private void ApplyListLevelAndIndents(ParagraphFormat pgFmt)
    {
        // Only formats that set a list or a depth themselves are changed. A format whose list
        // definition resolves to null has its level cleared, so no stale level is kept.
        if (pgFmt.HasValue(ParagraphFormat.ListProperty) || pgFmt.HasValue(ParagraphFormat.ListDepthProperty))
        {
            List list = pgFmt.ListDefinition;

            if (list != null)
            {
                // ListDepthValue indexes Levels directly, so the depth must fall inside that
                // collection.
                ListLevel level = list.Levels[pgFmt.ListDepthValue];
                pgFmt.ListLevel = level;
            }
            else
            {
                pgFmt.ListLevel = null;
            }
        }

        // This block runs when any one of the three values is set; the other two come from the
        // format's getters.
        if (pgFmt.HasValue(ParagraphFormat.SpacingAmountProperty) ||
            pgFmt.HasValue(ParagraphFormat.SpacingOffsetProperty) ||
            pgFmt.HasValue(ParagraphFormat.SpacingScaleProperty))
        {
            double li = pgFmt.SpacingAmount;
            double fl = pgFmt.SpacingOffset;
            double ri = pgFmt.SpacingScale;
            // For a positive offset, the amount is the left indent as it stands. Otherwise the
            // offset is added to it: an amount of 720 and an offset of -360 give a left indent of
            // 360 twips, with the special indent at -360.
            if (fl > 0)
            {
                pgFmt.LeftIndentation = Length.FromTwips(li);
                pgFmt.SpecialIndentation = Length.FromTwips(fl);
            }
            else
            {
                pgFmt.LeftIndentation = Length.FromTwips(li + fl);
                pgFmt.SpecialIndentation = Length.FromTwips(fl);
            }
            pgFmt.RightIndentation = Length.FromTwips(ri);
        }
    }

    private void AdjustTable(Table table)
    {
        table.FormatInvisibleBorders();
    }

    private void AdjustTablesInBody()
    {
        // At compatibility mode 15 and above, table indents are kept as they were read.
        if (compatibilityMode < 15)
        {
            //fix left table indent
            foreach (Table table in document.Body.Range.Tables)
            {
                AdjustTableIndent(table);
            }
        }
    }

    private void AdjustTableIndent(Table table)
    {
        TableFormat tf = table.GetComputedFormat<TableFormat>(CharacterFormatResolveMode.Normal);
        // Border and padding come from the first cell of the first row, so the table needs at
        // least one row with one cell.
        TableCell tc = table.Rows[0].Cells[0];
        var tcf = tc.GetComputedFormat<TableCellFormat>(CharacterFormatResolveMode.Normal);
        double borderWidth;

        // A left border on the cell wins over the table's left border. With neither, the width
        // counts as 0.
        if (tcf.Borders != null && tcf.Borders.Left.HasBorder())
        {
            borderWidth = tcf.Borders.Left.Width.Points;
        }
        else if (tf.Borders != null)
        {
            borderWidth = tf.Borders.Left.Width.Points;
        }
        else
        {
            borderWidth = 0;
        }

        // Cell padding replaces the table's default cell padding only when the cell defines its
        // own.
        double paddingLeft = tcf.Padding != null ? tcf.Padding.Left.Points : tf.DefaultCellPadding.Left.Points;

        // Example without spacing: a 1pt border and 5pt padding move the table 0.5 + 5 = 5.5pt to
        // the left.
        if (tf.CellSpacing == 0)
        {
            // if there is no cell spacing then shift the table 
            // left by the half border width + padding value
            table.TableFormat.LeftIndentation -= (Length)(borderWidth / 2 + paddingLeft);
        }
        else
        {
            // Example with spacing: a table border of 1, spacing of 2, a cell border of 1 and
            // padding of 5 move the table 1 + 4 + 1 + 5 = 11pt to the left.
            var brdStart = tf.Borders != null ? tf.Borders.Left.Width.Points : 0;

            // if there is cell spacing then shift the table 
            // left by border width + (cell spacing * 2) + left padding value
            table.TableFormat.LeftIndentation -= (Length)(brdStart + 2 * tf.CellSpacing.Points + borderWidth + paddingLeft);
        }
    }

    internal static bool TryParseLength(string txt, out double value)
    {
        // NumberStyles.Number accepts a sign, surrounding whitespace, group separators and a
        // decimal point, but not exponents. So "1,234.5" gives 1234.5, while "1e3" fails and value
        // becomes 0.
        return double.TryParse(txt, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
    }
    
    private static bool IsCompatibilityModeSetting(CompatibilitySetting setting)
    {
        // A setting with a missing or unset name never matches.
        return (setting.Name != null) && setting.Name.HasValue && (setting.Name.Value == CompatSettingNameValues.CompatibilityMode);
    }

    #region Helper methods

    private static bool HasStyleName(Style w)
    {
        return w.StyleName != null && w.StyleName.Val != null;
    }

    private static string GetStyleId(Style w)
    {
        // Requires the style to carry a StyleId.
        return w.StyleId.Value;
    }
    
    private static Style AsStyle(Style w)
    {
        return w;
    }

    private static bool HasNoBasedOn(Style style)
    {
        return style.BasedOn == null;
    }

    private sealed class StyleContext
    {
        public Style TargetStyle;

        /// <summary>
        /// TargetStyle must be assigned first. The BasedOn value is compared by exact,
        /// case-sensitive string equality with the target's id.
        /// </summary>
        public bool IsBasedOnTargetStyle(Style style)
        {
            return style.BasedOn != null && style.BasedOn.Val != null && style.BasedOn.Val.HasValue &&
                   style.BasedOn.Val.Value.Equals(TargetStyle.StyleId.Value);
        }
    }

    #endregion
}
