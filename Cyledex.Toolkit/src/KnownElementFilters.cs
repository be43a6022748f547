/*
 * Wraps an XML element name test: a nested filter, reached through its shared Instance, reports
 * whether an element's name is one of nine names from ElementNames.
 */
using System.Xml.Linq;

internal sealed class KnownElementFilters
{
    public KnownElementFilters()
    { }

    private sealed class ElementNameFilter
    {
        public static readonly ElementNameFilter Instance = new ElementNameFilter();

        public ElementNameFilter()
        { }

        /// <summary>
        /// XName equality compares namespace and local name together, so a matching local name in
        /// another namespace returns false.
        /// </summary>
        internal bool MatchesKnownName(XElement element)
        {
            return element.Name == ElementNames.pptNonVisualGroupShapeProperties ||
                   element.Name == ElementNames.xlsxNonVisualGroupDrawingShapeProperties ||
                   element.Name == ElementNames.pptNonVisualPictureProperties ||
                   element.Name == ElementNames.pptNonVisualShapeProperties ||
                   element.Name == ElementNames.xlsxNonVisualPictureProperties ||
                   element.Name == ElementNames.xlsxNonVisualDrawingShapeProperties ||
                   element.Name == ElementNames.docxNonVisualGraphicDrawingProperties ||
                   element.Name == ElementNames.docxNonVisualDrawingShapeProperties ||
                   element.Name == ElementNames.docxNonVisualContentPartProperties;
        }
    }
}
