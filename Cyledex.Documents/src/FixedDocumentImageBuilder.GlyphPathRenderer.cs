internal sealed partial class FixedDocumentImageBuilder
{
	/// <summary>
	/// Fills glyph outlines as GDI+ paths. DrawGlyphs stores the page graphics, font, brush and pen
	/// origin in fields, and the outline callbacks below read them. Each call overwrites the state
	/// left by the previous one.
	/// </summary>
	internal sealed class GlyphPathRenderer : GlyphOutlineSink
	{
		private System.Drawing.Graphics graphics;

		private System.Drawing.Drawing2D.GraphicsPath glyphPath;

		private System.Drawing.Brush brush;

		private Cyledex.Drawing.Font font;

		private float originX;

		private float originY;

		private float currentX;

		private float currentY;

		private float unitsPerEm;

		private float unitScale;

		public void DrawGlyphs(System.Drawing.Graphics graphics, string text, Cyledex.Drawing.Font font, System.Drawing.Brush brush, double x, double y)
		{
			this.graphics = graphics;
			this.font = font;
			this.brush = brush;
			unitsPerEm = font.Typeface.Metrics.UnitsPerEm;
			// Font units become page units by size over units per em. With size 12 and 2048 units
			// per em, the scale is about 0.00586, so an outline coordinate of 1024 lands 6 points
			// from the origin.
			unitScale = (float)(font.Size / (double)unitsPerEm);
			originX = (float)x;
			originY = (float)y;
			for (int i = 0; i < text.Length; i++)
			{
				bool surrogatePair;
				int utf32 = Cyledex.Drawing.Fonts.UnicodeChar.Get(text, i, out surrogatePair);
				// A surrogate pair yields one code point from two chars, so the low surrogate is
				// skipped.
				if (surrogatePair)
				{
					i++;
				}
				Cyledex.Drawing.GlyphIndex glyph = font.Typeface.GetGlyphIndex(utf32);
				RenderGlyph(glyph);
				// The advance is the measured width divided by Scaling, because DrawString already
				// stretches the run with a scale transform about its start.
				originX += (float)(font.MeasureStringWidth(char.ConvertFromUtf32(utf32)) / font.Scaling);
			}
		}

		protected override void BeginGlyph()
		{
			glyphPath = new System.Drawing.Drawing2D.GraphicsPath();
		}

		protected override void EndGlyph()
		{
			// The shear with factor k moves each point by -k × (y - originY). Points above the
			// baseline slide right, and the baseline itself stays fixed.
			if ((font.Typeface.StyleSimulation & Cyledex.Drawing.FontStyleSimulation.ItalicSimulation) != 0)
			{
				System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
				matrix.Shear(-0.342020153f, 0f);
				System.Drawing.PointF point = new System.Drawing.PointF(originX, originY);
				System.Drawing.PointF[] pts = new System.Drawing.PointF[1] { point };
				matrix.TransformPoints(pts);
				// This translation cancels the shift the shear gives the origin, so the glyph
				// slants about its own baseline point.
				matrix.Translate(originX - pts[0].X, 0f);
				glyphPath.Transform(matrix);
			}
			graphics.FillPath(brush, glyphPath);
			// Simulated bold strokes the filled outline with a pen of 2% of the font size, so 12
			// pt gives a 0.24 wide stroke.
			if ((font.Typeface.StyleSimulation & Cyledex.Drawing.FontStyleSimulation.BoldSimulation) != 0)
			{
				graphics.DrawPath(new System.Drawing.Pen(brush, (float)(font.Size * 0.02)), glyphPath);
			}
		}

		protected override void MoveTo(double x, double y)
		{
			x = ToPageX(x);
			y = ToPageY(y);
			currentX = (float)x;
			currentY = (float)y;
		}

		protected override void LineTo(double x, double y)
		{
			x = ToPageX(x);
			y = ToPageY(y);
			glyphPath.AddLine(new System.Drawing.PointF(currentX, currentY), new System.Drawing.PointF(currentX = (float)x, currentY = (float)y));
		}

		protected override void QuadraticCurveTo(double x1, double y1, double x, double y)
		{
			x1 = ToPageX(x1);
			y1 = ToPageY(y1);
			x = ToPageX(x);
			y = ToPageY(y);
			// A quadratic curve is drawn as a cubic whose control points lie two thirds of the way
			// toward the quadratic control point. From (0,0) with control (3,3) to (6,0), the
			// cubic controls are (2,2) and (4,2).
			float x2 = currentX + (float)(0.6666666865348816 * (x1 - currentX));
			float y2 = currentY + (float)(0.6666666865348816 * (y1 - currentY));
			float num = (float)(x + 0.6666666865348816 * (x1 - x));
			float num2 = (float)(y + 0.6666666865348816 * (y1 - y));
			glyphPath.AddBezier(new System.Drawing.PointF(currentX, currentY), new System.Drawing.PointF(x2, y2), new System.Drawing.PointF(num, num2), new System.Drawing.PointF(currentX = (float)x, currentY = (float)y));
		}

		protected override void CubicCurveTo(double x1, double y1, double x2, double y2, double x, double y)
		{
			x1 = ToPageX(x1);
			y1 = ToPageY(y1);
			x2 = ToPageX(x2);
			y2 = ToPageY(y2);
			x = ToPageX(x);
			y = ToPageY(y);
			glyphPath.AddBezier(new System.Drawing.PointF(currentX, currentY), new System.Drawing.PointF((float)x1, (float)y1), new System.Drawing.PointF((float)x2, (float)y2), new System.Drawing.PointF(currentX = (float)x, currentY = (float)y));
		}

		protected override void CloseGlyphFigure()
		{
			glyphPath.CloseFigure();
		}

		private double ToPageX(double x)
		{
			return originX + x * unitScale;
		}

		private double ToPageY(double y)
		{
			// Outline y grows upward and page y grows downward, so y is negated. At scale 0.006,
			// an outline y of 700 lands 4.2 above originY.
			return originY + (0.0 - y) * unitScale;
		}
	}
}
