using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Page size, orientation, margins, numbering, line numbering, text columns and borders of a
    /// section.
    /// </summary>
    [ComVisible(true)]
    public class PageSetup : DocumentObject
    {
        private static readonly PropertyKey<PageSize> PageSizeProperty = new PropertyKey<PageSize>("PageSize", PageSize.A4);
        private static readonly PropertyKey<Orientation> OrientationProperty = new PropertyKey<Orientation>("Orientation");
        private static readonly PropertyKey<PageMargins> PageMarginsProperty = new PropertyKey<PageMargins>("PageMargins", new PageMargins(Length.FromInches(1), Length.FromInches(1), Length.FromInches(1), Length.FromInches(1), Length.FromInches(0.5), Length.FromInches(0.5), Length.Zero));
        private static readonly PropertyKey<LineNumbersRestartType> LineNumbersRestartTypeProperty = new PropertyKey<LineNumbersRestartType>("LineNumbersRestartType");
        private static readonly PropertyKey<int> LineNumbersCountByProperty = new PropertyKey<int>("LineNumbersCountBy", 1);
        private static readonly PropertyKey<Length> LineNumbersDistanceFromTextProperty = new PropertyKey<Length>("LineNumbersDistanceFromText");
        private static readonly PropertyKey<int> LineNumbersStartingNumberProperty = new PropertyKey<int>("LineNumbersStartingNumber", 1);
        private static readonly PropertyKey<int?> PageNumbersStartingNumberProperty = new PropertyKey<int?>("PageNumbersStartingNumber");
        private static readonly PropertyKey<NumberStyle> PageNumbersStyleProperty = new PropertyKey<NumberStyle>("PageNumbersStyle");
        private static readonly PropertyKey<TextColumnCollection> TextColumnsProperty = new PropertyKey<TextColumnCollection>(o => new TextColumnCollection());
        private static readonly PropertyKey<bool> TextColumnsEvenlySpacedProperty = new PropertyKey<bool>("TextColumnsEvenlySpaced", true);
        private static readonly PropertyKey<bool> TextColumnsLineBetweenProperty = new PropertyKey<bool>("TextColumnsLineBetween");
        private static readonly PropertyKey<Length> TextColumnsSpaceAfterProperty = new PropertyKey<Length>("TextColumnsSpaceAfter", Length.FromInches(0.5));
        internal static readonly PropertyKey<PageBorders> PageBordersProperty = new PropertyKey<PageBorders>("PageBorders");

        public PageSetup()
        {
        }

        public PageSize PageSize { get => GetValue(PageSizeProperty); set => SetValue(PageSizeProperty, value); }

        public Orientation Orientation { get => GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

        public PageMargins PageMargins { get => GetValue(PageMarginsProperty); set => SetValue(PageMarginsProperty, value); }

        public LineNumbersRestartType LineNumbersRestartType { get => GetValue(LineNumbersRestartTypeProperty); set => SetValue(LineNumbersRestartTypeProperty, value); }

        public int LineNumbersCountBy { get => GetValue(LineNumbersCountByProperty); set => SetValue(LineNumbersCountByProperty, value); }

        public Length LineNumbersDistanceFromText { get => GetValue(LineNumbersDistanceFromTextProperty); set => SetValue(LineNumbersDistanceFromTextProperty, value); }

        public int LineNumbersStartingNumber { get => GetValue(LineNumbersStartingNumberProperty); set => SetValue(LineNumbersStartingNumberProperty, value); }

        /// <summary>
        /// Null continues the numbering of the previous section.
        /// </summary>
        public int? PageNumbersStartingNumber { get => GetValue(PageNumbersStartingNumberProperty); set => SetValue(PageNumbersStartingNumberProperty, value); }

        public NumberStyle PageNumbersStyle { get => GetValue(PageNumbersStyleProperty); set => SetValue(PageNumbersStyleProperty, value); }

        public TextColumnCollection TextColumns => GetValue(TextColumnsProperty);

        public bool TextColumnsEvenlySpaced { get => GetValue(TextColumnsEvenlySpacedProperty); set => SetValue(TextColumnsEvenlySpacedProperty, value); }

        public bool TextColumnsLineBetween { get => GetValue(TextColumnsLineBetweenProperty); set => SetValue(TextColumnsLineBetweenProperty, value); }

        public Length TextColumnsSpaceAfter { get => GetValue(TextColumnsSpaceAfterProperty); set => SetValue(TextColumnsSpaceAfterProperty, value); }

        public PageBorders PageBorders { get => GetValue(PageBordersProperty); set => SetValue(PageBordersProperty, value); }
    }

    /// <summary>
    /// The margins of a page, including the header and footer distances and the gutter.
    /// </summary>
    [ComVisible(true)]
    public struct PageMargins
    {
        public PageMargins(Length left, Length top, Length right, Length bottom, Length header, Length footer, Length gutter)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Header = header;
            Footer = footer;
            Gutter = gutter;
        }

        public Length Left { get; }

        public Length Top { get; }

        public Length Right { get; }

        public Length Bottom { get; }

        public Length Header { get; }

        public Length Footer { get; }

        public Length Gutter { get; }

        public GutterPosition GutterPosition { get; set; }
    }

    /// <summary>
    /// One text column of a section: its width and the space after it.
    /// </summary>
    [ComVisible(true)]
    public sealed class TextColumn
    {
        public Length Width { get; set; }

        public Length SpaceAfter { get; set; }
    }

    /// <summary>
    /// The text columns of a section; a section with no entry has one column.
    /// </summary>
    [ComVisible(true)]
    public sealed class TextColumnCollection : List<TextColumn>, IValueCollection
    {
    }

    /// <summary>
    /// The printer trays a section's first page and other pages are taken from.
    /// </summary>
    [ComVisible(true)]
    public class PaperSourceSettings : DocumentObject
    {
        internal static readonly PropertyKey<PaperSource> FirstPageProperty = new PropertyKey<PaperSource>("FirstPage");
        internal static readonly PropertyKey<PaperSource> OtherPagesProperty = new PropertyKey<PaperSource>("OtherPages");

        public PaperSource FirstPage { get => GetValue(FirstPageProperty); set => SetValue(FirstPageProperty, value); }

        public PaperSource OtherPages { get => GetValue(OtherPagesProperty); set => SetValue(OtherPagesProperty, value); }
    }

    /// <summary>
    /// A printer tray by its code.
    /// </summary>
    [ComVisible(true)]
    public struct PaperSource
    {
        public PaperSource(int code)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
