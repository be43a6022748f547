/*
 * Converts Open XML drawing content into toolkit shapes. A chart reference is followed through its
 * relationship id to a chart part and imported into a new shape container. An inline drawing's
 * text distances and extent are converted from EMUs and copied onto an existing shape.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Drawing.Charts;

internal sealed partial class OpenXmlConverter
{
    #region Charts

    private sealed partial class DrawingElementConverter
    {
        /// <summary>
        /// Returns null when the reference or its id is null or empty.
        /// </summary>
        private ShapeContainer ResolveChartModel(ChartReference openXmlChart, OpenXmlPart mainPart)
        {
            string chartId = openXmlChart?.Id?.Value;
            if (string.IsNullOrEmpty(chartId))
                return null;

            // A related part that is not a ChartPart also yields null.
            if (!(mainPart.GetPartById(chartId) is ChartPart part))
                return null;

            ShapeContainer newChart = new ShapeContainer();
            var chartConverter = new ChartConverter(owner, part, this, newChart);
            // The converter was given newChart at construction and fills it here, so the container
            // is returned already populated.
            chartConverter.ImportChart();
            return newChart;
        }

        public void ApplyInlineLayout(DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline openXmlInline, ShapeBase cyledexShape)
        {
            // Each side starts at zero, so an absent attribute gives a zero side. For example,
            // only distL of 914400 EMU gives a one-inch left margin and zero elsewhere.
            Length distLeft = (Length)0;
            Length distTop = (Length)0;
            Length distRight = (Length)0;
            Length distBottom = (Length)0;
            if (openXmlInline.DistanceFromLeft != null && openXmlInline.DistanceFromLeft.HasValue)
                distLeft = Length.FromEmu(openXmlInline.DistanceFromLeft.Value);
            if (openXmlInline.DistanceFromTop != null && openXmlInline.DistanceFromTop.HasValue)
                distTop = Length.FromEmu(openXmlInline.DistanceFromTop.Value);
            if (openXmlInline.DistanceFromRight != null && openXmlInline.DistanceFromRight.HasValue)
                distRight = Length.FromEmu(openXmlInline.DistanceFromRight.Value);
            if (openXmlInline.DistanceFromBottom != null && openXmlInline.DistanceFromBottom.HasValue)
                distBottom = Length.FromEmu(openXmlInline.DistanceFromBottom.Value);

            cyledexShape.DistanceFromText = new Margin(distLeft, distTop, distRight, distBottom);

            // Width and Height keep their previous values when the extent or its cx or cy is
            // absent, whereas DistanceFromText is always replaced.
            if (openXmlInline.Extent != null)
            {
                if (openXmlInline.Extent.Cx != null && openXmlInline.Extent.Cx.HasValue)
                    cyledexShape.Width = Length.FromEmu(openXmlInline.Extent.Cx.Value);
                if (openXmlInline.Extent.Cy != null && openXmlInline.Extent.Cy.HasValue)
                    cyledexShape.Height = Length.FromEmu(openXmlInline.Extent.Cy.Value);
            }
        }
    }
    #endregion
}
