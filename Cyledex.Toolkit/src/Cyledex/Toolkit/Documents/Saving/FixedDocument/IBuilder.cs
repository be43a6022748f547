/*
 * Defines the drawing target for fixed-document output. It covers document and page bracketing,
 * lines, rectangles, shapes, borders, text, images, bookmarks and hyperlinks, with positions and
 * sizes passed as doubles. Clip, rotate and scale state is set by calls that each have a matching
 * Clear call. SuspendClipRegion is a separate call.
 */
using System.Drawing;
using System.Xml.XPath;
using System.Net.Cache;
using System.Net.Security;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;
using Cyledex.Toolkit.Fonts;
using SixLabors.ImageSharp;

using DocumentFormat.OpenXml;

namespace Cyledex.Toolkit.Documents.Saving.FixedDocument
{
    internal interface IBuilder
    {
        void BeginDocument();

        /// <summary>
        /// Takes the PageCanvas of the page being opened; EndPage closes that page.
        /// </summary>
        void BeginPage(PageCanvas pageCanvas);

        void AddBookmark(string name, OutlineLevel outlineLevel);

        void DrawLine(Brush stroke, double strokeWidth, double x1, double y1, double x2, double y2);

        void DrawRectangle(Brush fill, double x, double y, double width, double height);

        /// <summary>
        /// Overload that adds a stroke brush and stroke width to the fill-only version above.
        /// </summary>
        void DrawRectangle(Brush fill, Brush stroke, double strokeWidth, double x, double y, double width, double height);

        void DrawGeometryShape(Shape shape, Brush fill, Brush stroke, double strokeWidth, ShapeBorderDashType dashType, bool isHorizontallyFlipped, bool isVerticallyFlipped, double x, double y, double width, double height);

        void DrawBorder(Brush fill, double x, double y, double width, double height, double borderWidth, ShapeBorderJointType borderJointType);

        /// <summary>
        /// isInverted defaults to false, so callers that omit it get a non-inverted clip.
        /// </summary>
        void SetClipRegion(double x, double y, double width, double height, bool isInverted = false);

        /// <summary>
        /// Path-based overload that takes a list of clip paths, a separate invertPath and the
        /// owning Shape, together with the bounding box.
        /// </summary>
        void SetClipRegion(System.Collections.Generic.List<Cyledex.Toolkit.Documents.Shapes.Path> clipPaths, Cyledex.Toolkit.Documents.Shapes.Path invertPath, Shape shape, double x, double y, double width, double height, bool isInverted = false);

        void ClearClipRegion();

        void SetRotateTransform(double angleRad, double x, double y);

        void ClearRotateTransform();

        void SuspendClipRegion();

        void SetScaleAtTransform(double scaleX, double scaleY, double x, double y);

        void ClearScaleTransform();

        /// <summary>
        /// Text and underline brushes are passed separately, so the underline colour can differ
        /// from the text colour; alignRight defaults to false.
        /// </summary>
        void DrawString(string text, Cyledex.Toolkit.Fonts.Font font, Brush foreground, Brush underlineBrush, double x, double y, bool alignRight = false);

        /// <summary>
        /// Takes a width instead of text, so a blank run can be drawn with a font and brush but no
        /// characters.
        /// </summary>
        void DrawEmptySpaceString(double width, Cyledex.Toolkit.Fonts.Font font, Brush foreground, double x, double y, bool alignRight = false);

        void DrawImage(ImageInfo imageInfo, string imageKey, double x, double y, double width, double height);

        void AddHyperlink(HyperlinkInfo hyperlinkInfo, double x, double y, double width, double height);

        void EndPage();

        void EndDocument();
    }
}
