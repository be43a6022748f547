/*
 * Defines the drawing surface that fixed-layout saving sends document and page content to, as
 * geometry, text, images, bookmarks and hyperlinks placed at explicit coordinates. Begin methods
 * are paired with End methods, and the clip and transform Set methods are paired with Clear
 * methods. SuspendClipRegion and the Clear methods end clip or transform state, so an
 * implementation holds that state across calls.
 */
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Drawing;
using System.Collections.Generic;

namespace Cyledex.Documents.ObjectModel.Saving.FixedDocument
{
	internal interface IBuilder
	{
		void BeginDocument();
		void BeginPage(SectionPage pageCanvas);
		void AddBookmark(string name, OutlineLevel outlineLevel);
		void DrawLine(Brush stroke, double strokeWidth, double x1, double y1, double x2, double y2);
		void DrawRectangle(Brush fill, double x, double y, double width, double height);
		void DrawRectangle(Brush fill, Brush stroke, double strokeWidth, double x, double y, double width, double height);
		void DrawGeometryShape(Shape shape, Brush fill, Brush stroke, double strokeWidth, ShapeBorderDashType dashType, bool isHorizontallyFlipped, bool isVerticallyFlipped, double x, double y, double width, double height);
		void DrawBorder(Brush fill, double x, double y, double width, double height, double borderWidth, ShapeBorderJointType borderJointType);
		/// <summary>
		/// isInverted defaults to false, so a caller that omits it gets a plain, non-inverted clip.
		/// </summary>
		void SetClipRegion(double x, double y, double width, double height, bool isInverted = false);
		void SetClipRegion(List<Path> clipPaths, Path invertPath, Shape shape, double x, double y, double width, double height, bool isInverted = false);
		void ClearClipRegion();
		void SetRotateTransform(double angleRad, double x, double y);
		void ClearRotateTransform();
		void SuspendClipRegion();
		void SetScaleAtTransform(double scaleX, double scaleY, double x, double y);
		void ClearScaleTransform();
		/// <summary>
		/// alignRight defaults to false here and in DrawEmptySpaceString when it is omitted.
		/// </summary>
		void DrawString(string text, Drawing.Font font, Brush foreground, Brush underlineBrush, double x, double y, bool alignRight = false);
		void DrawEmptySpaceString(double width, Drawing.Font font, Brush foreground, double x, double y, bool alignRight = false);
		void DrawImage(ImageInfo imageInfo, string imageKey, double x, double y, double width, double height);
		void AddHyperlink(HyperlinkInfo hyperlinkInfo, double x, double y, double width, double height);
		void EndPage();
		void EndDocument();
	}
}
