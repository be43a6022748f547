/*
 * Draws a ruler-style grid over each page of a DocumentViewer that overlaps the visible vertical
 * range, with one tick per millimeter or per tenth of an inch. OnRender returns early when the
 * viewer's grid is switched off, reads the measurement unit once from the application controller
 * and keeps it, then calls RenderPage for every page. RenderPage places vertical and horizontal
 * lines from the page's on-screen position and the zoom, and labels the major lines. Page sizes
 * and offsets are converted between points and WPF device-independent pixels.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Fonts;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal class MeasurementGrid : UserControl
    {
        /// <summary>
        /// Null until the first OnRender, which fills it from OfficeApplicationController; later
        /// renders reuse the stored value.
        /// </summary>
        private MeasurementUnit? _measurementUnit;

        #region Draw measurement grid

        /// <summary>
        /// 96 / 72
        /// </summary> 
        private const double POINTS_TO_DIPS = 1.3333333333333333;

        private readonly Font _labelFont = new Font("Courier New", 7);

        private readonly SolidColorBrush _labelBrush = new SolidColorBrush(
            Color.FromArgb(255, Colors.DarkBlue.R, Colors.DarkBlue.G, Colors.DarkBlue.B));

        /// <summary>
        /// Major-line brush; the middle and small brushes share its color with lower alpha (23 and
        /// 12), so finer lines look fainter.
        /// </summary>
        private readonly SolidColorBrush _brush1 =
            new SolidColorBrush(Color.FromArgb(35, Colors.DarkBlue.R, Colors.DarkBlue.G, Colors.DarkBlue.B));

        private readonly SolidColorBrush _brush2 =
            new SolidColorBrush(Color.FromArgb(23, Colors.DarkBlue.R, Colors.DarkBlue.G, Colors.DarkBlue.B));

        private readonly SolidColorBrush _brush3 =
            new SolidColorBrush(Color.FromArgb(12, Colors.DarkBlue.R, Colors.DarkBlue.G, Colors.DarkBlue.B));

        private readonly double _penWidth1 = 1;
        private readonly double _penWidth2 = 0.7;
        private readonly double _penWidth3 = 0.5;

        #endregion

        /// <summary>
        /// Hit testing is off so mouse input reaches the page content under the grid.
        /// </summary>
        public MeasurementGrid()
        {
            IsHitTestVisible = false;
            UseLayoutRounding = true;
            //UseLayoutRounding and SnapsToDevicePixels should always be specified together to get better precision.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            SnapsToDevicePixels = true;
            RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
        }

        public DocumentViewer? DocumentViewer { get; set; }

        private UIServices? UIServices => AddInSettings.GetUIServices(this);

        protected override void OnRender(DrawingContext drawingContext)
        {
            // DocumentViewer must be assigned before the control is first rendered.
            if (DocumentViewer == null) throw new Exception($"{nameof(DocumentViewer)} is null.");

            base.OnRender(drawingContext);

            if (!DocumentViewer.ShowMeasurementGrid)
                return;

            if (_measurementUnit == null)
                _measurementUnit = OfficeApplicationController.This.MeasurementUnit;

            if (DocumentViewer.Pages != null)
                foreach (var page in DocumentViewer.Pages)
                    RenderPage(drawingContext, page);
        }

        private void RenderPage(DrawingContext drawingContext, DocumentViewerPage documentViewerPage)
        {
            if (DocumentViewer == null)
                throw new Exception($"{nameof(DocumentViewer)} is null.");

            // Page origin in this control's coordinates; every line and label is offset from it.
            Point pt = documentViewerPage.TranslatePoint(new Point(0, 0), this);
            double zoom = DocumentViewer.Zoom;

            // Unzoomed page size as a Length, used only to count ticks; dipsWidth and dipsHeight
            // below are the zoomed on-screen size.
            Length width = ConvertDipsToLenth(documentViewerPage.ActualWidth);
            Length height = ConvertDipsToLenth(documentViewerPage.ActualHeight);

            double dipsWidth = documentViewerPage.ActualWidth * zoom;
            double dipsHeight = documentViewerPage.ActualHeight * zoom;

            // A page is drawn when its span from pt.Y to pt.Y plus its zoomed height overlaps the
            // range from 0 to viewport height plus vertical offset; otherwise nothing is drawn for
            // it.
            if (!(pt.Y + dipsHeight > 0 &&
                  pt.Y < DocumentViewer.ScrollViewer.ViewportHeight + DocumentViewer.ScrollViewer.ContentVerticalOffset) &&
                !(pt.Y + dipsHeight < 0 &&
                  pt.Y > DocumentViewer.ScrollViewer.ViewportHeight + DocumentViewer.ScrollViewer.ContentVerticalOffset))
                return;

            // Tick count across the page: a 210 mm wide page gives ticks 0 to 210, an 8.5 inch
            // page gives 0 to 85 tenths.
            var lengthX = (_measurementUnit == MeasurementUnit.Millimeters)
                ? width.Millimeters
                : width.Inches * 10;

            var lengthY = (_measurementUnit == MeasurementUnit.Millimeters)
                ? height.Millimeters
                : height.Inches * 10;

            // Number of zoomed page widths that fit in the viewport, used to thin labels: a 1200
            // DIP viewport and a 400 DIP page give 3, so only labels 3, 6, 9 and so on are drawn;
            // a page wider than the viewport gives 1, so every label is drawn.
            var numOfXNumbers = Math.Ceiling(DocumentViewer.ScrollViewer.ViewportWidth / dipsWidth);

            // Every tenth tick is always drawn, every fifth only from zoom 0.8 up, and the rest
            // only above zoom 1.3.
            bool showMiddleLines = zoom >= 0.8;
            bool showSmallLines = zoom > 1.3;

            for (int i = 0; i <= (int)lengthX; i++)
            {
                string? labelText = null;
                double offsetVertically = 0;
                Brush currentBrush;
                double currentPenWidth;
                if (i % 10 == 0)
                {
                    currentBrush = _brush1;
                    currentPenWidth = _penWidth1;
                    labelText = (i / 10).ToString();
                    // Major lines start 10 DIPs below the page top, leaving room for the label.
                    offsetVertically = 10;
                }
                else if (showMiddleLines && i % 5 == 0)
                {
                    currentBrush = _brush2;
                    currentPenWidth = _penWidth2;
                }
                else if (showSmallLines)
                {
                    currentBrush = _brush3;
                    currentPenWidth = _penWidth3;
                }
                else
                    continue;

                // Document unit of measurement
                double lengthMultiplyer = _measurementUnit! == MeasurementUnit.Inches
                    ? Length.FromInches(i).Points / 10
                    : Length.FromMillimeters(i).Points;

                double valuePoints = lengthMultiplyer;
                double left = pt.X + ConvertLengthToDips(valuePoints) * zoom;

                // The tick at i = 0 lies on the page's left edge and gets no line.
                if (i > 0)
                    drawingContext.DrawRectangle(currentBrush, null,
                        new Rect(left - currentPenWidth / 2, offsetVertically + pt.Y, currentPenWidth,
                            dipsHeight - offsetVertically));

                if (labelText == null)
                    continue;

                // Labels stay at the top of the control when the page top has scrolled above it.
                double offsetToShow = pt.Y < 0 ? 0 : pt.Y;
                double textWidth = ConvertLengthToDips(_labelFont.MeasureStringWidth(labelText));
                // Centers the label horizontally on its line.
                double labelPoint = left - textWidth / 2;

                if (i <= 0 || !(i / 10 % numOfXNumbers == 0)) continue;

                var gr = WpfDrawingDocumentRenderer.DrawString_GetGlyphRun(labelText, _labelFont,
                    new(labelPoint, offsetToShow + _labelFont.Height));

                drawingContext.DrawGlyphRun(_labelBrush, gr);
            }

            for (int i = 0; i <= (int)lengthY; i++)
            {
                string? labelText = null;
                double offsetHorizontally = 0;
                Brush currentBrush;
                double currentPenWidth;

                // Unlike the horizontal loop, i = 0 is not a major line here, so the top edge gets
                // at most a middle or small line and no label.
                if (i % 10 == 0 && i > 0)
                {
                    currentBrush = _brush1;
                    currentPenWidth = _penWidth1;
                    labelText = (i / 10).ToString();
                    // Horizontal major lines start 15 DIPs in from the page's left edge, leaving
                    // room for the label.
                    offsetHorizontally = 15;
                }
                else if (showMiddleLines && i % 5 == 0)
                {
                    currentBrush = _brush2;
                    currentPenWidth = _penWidth2;
                }
                else if (showSmallLines)
                {
                    currentBrush = _brush3;
                    currentPenWidth = _penWidth3;
                }
                else
                    continue;

                double lengthMultiplyer = _measurementUnit! == MeasurementUnit.Inches
                    ? Length.FromInches(i).Points / 10
                    : Length.FromMillimeters(i).Points;

                double valuePoints = lengthMultiplyer;
                double top = pt.Y + ConvertLengthToDips(valuePoints) * zoom;

                drawingContext.DrawRectangle(currentBrush, null,
                    new Rect(offsetHorizontally + pt.X, top - currentPenWidth / 2, dipsWidth - offsetHorizontally,
                        currentPenWidth));

                // Vertical labels are thinned with the same count taken from the viewport width.
                if (labelText == null || i <= 0 || !(i / 10 % numOfXNumbers == 0)) continue;

                // Labels stay at the left of the control when the page's left edge has scrolled
                // past it.
                double offsetToShow = pt.X < 0 ? 0 : pt.X;

                var gr = WpfDrawingDocumentRenderer.DrawString_GetGlyphRun(labelText, _labelFont,
                    new(offsetToShow + 2, top + 1.5));

                drawingContext.DrawGlyphRun(_labelBrush, gr);
            }
        }

        internal static double ConvertLengthToDips(Length length)
        {
            return length.Points * POINTS_TO_DIPS;
        }

        /// <summary>
        /// For example, 96 DIPs divided by 96/72 gives 72 points, one inch.
        /// </summary>
        internal static Length ConvertDipsToLenth(double dips)
        {
            return Length.FromPoints(dips / POINTS_TO_DIPS);
        }
    }
}
