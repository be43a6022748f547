/*
 * Compares Excel ranges as rectangles of cell indices. Each method derives the last row or column
 * as start plus count minus one, so all bounds are inclusive.
 */
using System;
using MsExcel = Microsoft.Office.Interop.Excel;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    internal static class RangeExtensions
    {
        /// <summary>
        /// True when every cell of otherRange lies inside thisRange; A1:C3 contains B2:C3 because
        /// rows 2..3 and columns 2..3 fall within 1..3.
        /// </summary>
        public static bool Contains(this MsExcel.Range thisRange, MsExcel.Range otherRange)
        {
            return thisRange.Row <= otherRange.Row &&
                thisRange.Row + (thisRange.Rows.Count - 1) >= otherRange.Row + (otherRange.Rows.Count - 1) &&
                thisRange.Column <= otherRange.Column &&
                thisRange.Column + (thisRange.Columns.Count - 1) >= otherRange.Column + (otherRange.Columns.Count - 1);
        }

        /// <summary>
        /// Because bounds are inclusive, ranges that share a single cell overlap: B2:C3 and C3:D4
        /// both hold C3, so 3 &lt;= 3 holds on both axes.
        /// </summary>
        public static bool OverlapsWith(this MsExcel.Range thisRange, MsExcel.Range otherRange)
        {
            var aLeft = thisRange.Column;
            var aRight = thisRange.Column + (thisRange.Columns.Count - 1);
            var aTop = thisRange.Row;
            var aBottom = thisRange.Row + (thisRange.Rows.Count - 1);

            var bLeft = otherRange.Column;
            var bRight = otherRange.Column + (otherRange.Columns.Count - 1);
            var bTop = otherRange.Row;
            var bBottom = otherRange.Row + (otherRange.Rows.Count - 1);

            return aLeft <= bRight && aRight >= bLeft && aTop <= bBottom && aBottom >= bTop;
        }

        /// <summary>
        /// Compares position and size only, not the worksheet.
        /// </summary>
        public static bool SameAs(this MsExcel.Range thisRange, MsExcel.Range otherRange)
        {
            return thisRange.Row == otherRange.Row &&
                thisRange.Rows.Count == otherRange.Rows.Count &&
                thisRange.Column == otherRange.Column &&
                thisRange.Columns.Count == otherRange.Columns.Count;
        }

        /// <summary>
        /// Orders ranges row-major by their top-left cells, so B1 comes before A2; equal top-left
        /// cells are not earlier in either direction.
        /// </summary>
        public static bool IsEarlierInElementDeclarationOrderThan(this MsExcel.Range thisRange, MsExcel.Range otherRange)
        {
            return thisRange.Row < otherRange.Row || (thisRange.Row == otherRange.Row && thisRange.Column < otherRange.Column);
        }
    }
}
