/*
 * Remembers the graphics and text state last handed to a ContentWriter, so that line width, cap,
 * join, miter, dash, stroke and fill colour, overprint, render mode, character spacing and font
 * reach the writer only when they change. Numeric caches start at -1 so the first call differs
 * from ordinary values. ConcatenateMatrix only collects transforms in PendingMatrix, and
 * FlushTransform writes them; ApplyClip flushes before it writes the clip path. Duplicate makes a
 * shallow MemberwiseClone that keeps the same writer.
 */
using System;
using System.Globalization;
using System.Text;
using Cyledex.Pdf.Drawing;
using Cyledex.Toolkit.Fonts;

internal sealed class PdfStateTracker : ICloneable
{
	internal int Counter;

	internal TextState2 LayerState;

	/// <summary>
	/// At -1, no ordinary width, cap or join matches, so the first ApplyStroke writes each of them.
	/// </summary>
	private double lineWidth = -1.0;

	private int lineCap = -1;

	private int lineJoin = -1;

	private double miterLimit = -1.0;

	private LineStyle lineStyle = (LineStyle)(-1);

	/// <summary>
	/// Only stored after a Custom dash is built; it is never compared.
	/// </summary>
	private string dashPattern;

	private double dashWidth = -1.0;

	private ColorValue2 strokeColor = ColorValue2.hgj;

	private bool strokeOverprint;

	private readonly ContentWriter writer;

	private ColorValue2 fillColor = ColorValue2.hgj;

	private bool fillOverprint;

	/// <summary>
	/// Set to null and then filled through czb's out parameter on every SetFont.
	/// </summary>
	internal DocumentPart CurrentFont;

	private string fontName = string.Empty;

	private double fontSize;

	private int textRenderMode;

	private double characterSpacing;

	public XPoint Origin;

	public bool IsModified;

	/// <summary>
	/// Product of every flushed matrix; CurrentMatrix copies it, and WorkingMatrix is that copy
	/// after afhs().
	/// </summary>
	public XMatrix AccumulatedMatrix;

	/// <summary>
	/// Holds matrices concatenated since the last FlushTransform, which resets it to
	/// default(XMatrix) after writing it.
	/// </summary>
	public XMatrix PendingMatrix;

	public XMatrix CurrentMatrix;

	public XMatrix WorkingMatrix;

	/// <summary>
	/// Receives each matrix unchanged, even when PendingMatrix gets the adjusted one.
	/// </summary>
	public XMatrix InputMatrix;

	public PdfStateTracker(ContentWriter contentWriter)
	{
		writer = contentWriter;
	}

	public PdfStateTracker Duplicate()
	{
		return (PdfStateTracker)MemberwiseClone();
	}

	object ICloneable.Clone()
	{
		return Duplicate();
	}

	public void SaveGraphicsState()
	{
		writer.cyc(ResourceStrings2.GetString(1197390857));
	}

	public void RestoreGraphicsState()
	{
		writer.cyc(ResourceStrings2.GetString(1197390855));
	}

	public void ApplyStroke(StrokeState stroke, ColorSpaceKind colorSpace)
	{
		ColorValue2 color = stroke.ddl();
		bool overprint = stroke.deb();
		color = ColorConverter2.ToColorSpace(colorSpace, color);
		// Each property is compared with its cached value, passed to the writer only on change,
		// then cached.
		if (lineWidth != stroke.dda)
		{
			writer.cyd(ResourceStrings2.GetString(1197390877), new object[1] { stroke.dda });
			lineWidth = stroke.dda;
		}
		if (lineCap != (int)stroke.ddc)
		{
			writer.cyd(ResourceStrings2.GetString(1197390944), new object[1] { (int)stroke.ddc });
			lineCap = (int)stroke.ddc;
		}
		if (lineJoin != (int)stroke.ddb)
		{
			writer.cyd(ResourceStrings2.GetString(1197390973), new object[1] { (int)stroke.ddb });
			lineJoin = (int)stroke.ddb;
		}
		// Miter is checked only when the cached cap is 0 and ddd is nonzero; ddd is cut to int
		// first, so 4.5 and a cached 4 count as equal and nothing is written.
		if (lineCap == 0 && miterLimit != (int)stroke.ddd && (int)stroke.ddd != 0)
		{
			writer.cyg(ResourceStrings2.GetString(1197390926), (int)stroke.ddd);
			miterLimit = (int)stroke.ddd;
		}
		// Custom always rewrites, because its ddg entries are not cached and can change while the
		// style stays the same.
		if (lineStyle != stroke.dde || stroke.dde == LineStyle.Custom || dashWidth != stroke.ddn())
		{
			double width = stroke.ddn();
			// Dash and dash-dot forms pass three times the width with the width: width 2 passes 6
			// and 2. A zero width forces Solid.
			double dashLength = 3.0 * width;
			LineStyle style = stroke.ddv();
			if (width == 0.0)
			{
				style = LineStyle.Solid;
			}
			switch (style)
			{
			case LineStyle.Solid:
				writer.cyc(ResourceStrings2.GetString(1197390939));
				break;
			case LineStyle.Dash:
				writer.cyd(ResourceStrings2.GetString(1197390932), new object[2] { dashLength, width });
				break;
			case LineStyle.Dot:
				writer.cyd(ResourceStrings2.GetString(1197391286), new object[1] { width });
				break;
			case LineStyle.DashDot:
				writer.cyd(ResourceStrings2.GetString(1197391259), new object[2] { dashLength, width });
				break;
			case LineStyle.DashDotDot:
				writer.cyd(ResourceStrings2.GetString(1197391307), new object[2] { dashLength, width });
				break;
			case LineStyle.Custom:
			{
				StringBuilder stringBuilder = new StringBuilder(ResourceStrings2.GetString(1197406716), 256);
				// A null ddg gives no entries. Each entry is scaled by dda, and an odd count gets
				// an extra 0.2 × dda entry: {3,1,1} at dda 2 gives 6 2 2 0.4.
				int count = ((stroke.ddg == null) ? 0 : stroke.ddg.Length);
				for (int i = 0; i < count; i++)
				{
					if (i > 0)
					{
						stringBuilder.Append(' ');
					}
					stringBuilder.Append(ColorFormatter.jnc(stroke.ddg[i] * stroke.dda));
				}
				if (count > 0 && count % 2 == 1)
				{
					stringBuilder.Append(' ');
					stringBuilder.Append(ColorFormatter.jnc(0.2 * stroke.dda));
				}
				// Invariant culture keeps the appended ddf × dda value independent of the current
				// locale.
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings2.GetString(1197391113), stroke.ddf * stroke.dda);
				string text = stringBuilder.ToString();
				dashPattern = text;
				writer.cyc(text);
				break;
			}
			}
			lineStyle = style;
			dashWidth = width;
		}
		// The colour is already converted to colorSpace; non-CMYK compares hhs(), and CMYK uses
		// AreCmykEqual.
		if (colorSpace != ColorSpaceKind.Cmyk)
		{
			if (strokeColor.hhs() != color.hhs())
			{
				writer.cyc(ColorFormatter.jnc(color, ColorSpaceKind.Rgb));
				writer.cyc(ResourceStrings2.GetString(1197391133));
			}
		}
		else if (!ColorConverter2.AreCmykEqual(strokeColor, color))
		{
			writer.cyc(ColorFormatter.jnc(color, ColorSpaceKind.Cmyk));
			writer.cyc(ResourceStrings2.GetString(1197391208));
		}
		// When cyx().jkz() is at least 14 and hhj or overprint changed, an ExtGState resource is
		// added and its name passed to cye. An hhj below 1 also sets TransparencyUsed on cxk, if
		// present.
		if (writer.cyx().jkz() >= 14 && (strokeColor.hhj() != color.hhj() || strokeOverprint != overprint))
		{
			GraphicsStateObject graphicsState = writer.cyx().jma().sty(color.hhj(), overprint);
			string text2 = writer.cyz().AddExtGState(graphicsState);
			writer.cye(ResourceStrings2.GetString(1197391206), text2);
			if (writer.cxk != null && color.hhj() < 1.0)
			{
				writer.cxk.TransparencyUsed = true;
			}
		}
		// Caching the converted colour means the next call compares in the same space.
		strokeColor = color;
		strokeOverprint = overprint;
	}

	public void ApplyBrush(Brush2 brush, ColorSpaceKind colorSpace, int renderMode, double fontSize)
	{
		// Solid brushes accept render mode 0 (fill only) or 2 (fill, then stroke); any other mode
		// throws.
		SolidBrush solidBrush = brush as SolidBrush;
		if (solidBrush != null)
		{
			ColorValue2 color = solidBrush.aeyd();
			bool overprint = solidBrush.aeyf();
			if (renderMode == 0)
			{
				ApplyFill(color, overprint, colorSpace);
				return;
			}
			if (renderMode != 2)
			{
				throw new InvalidOperationException(ResourceStrings2.GetString(1197391216));
			}
			// Mode 2 fills without overprint, then strokes in the same colour with a StrokeState
			// built from fontSize × 0.02, which is 0.24 at size 12.
			ApplyFill(color, false, colorSpace);
			ApplyStroke(new StrokeState(color, fontSize * 0.02), colorSpace);
		}
		else
		{
			// Non-solid brushes allow only mode 0. A GradientShape becomes a pattern built with
			// writer.cxt combined with CurrentMatrix through afgr; other brush types write
			// nothing.
			if (renderMode != 0)
			{
				throw new InvalidOperationException(ResourceStrings2.GetString(1197384380));
			}
			GradientShape gradient = brush as GradientShape;
			if (gradient != null)
			{
				XMatrix matrix = writer.cxt;
				matrix.afgr(CurrentMatrix);
				PatternBuilder patternBuilder = new PatternBuilder(writer.cyx());
				patternBuilder.aafe(gradient, matrix, writer);
				string text = writer.cyz().AddPattern(patternBuilder);
				writer.cye(ResourceStrings2.GetString(1197384398), text);
				writer.cye(ResourceStrings2.GetString(1197384413), text);
				// Resetting the cache stops the next solid fill from being compared with the
				// colour used before the pattern.
				fillColor = ColorValue2.hgj;
			}
		}
	}

	private void ApplyFill(ColorValue2 color, bool overprint, ColorSpaceKind colorSpace)
	{
		color = ColorConverter2.ToColorSpace(colorSpace, color);
		if (colorSpace != ColorSpaceKind.Cmyk)
		{
			if (fillColor.hhb() || fillColor.hhs() != color.hhs())
			{
				writer.cyc(ColorFormatter.jnc(color, ColorSpaceKind.Rgb));
				writer.cyc(ResourceStrings2.GetString(1197384236));
			}
		}
		else if (fillColor.hhb() || !ColorConverter2.AreCmykEqual(fillColor, color))
		{
			writer.cyc(ColorFormatter.jnc(color, ColorSpaceKind.Cmyk));
			writer.cyc(ResourceStrings2.GetString(1197384251));
		}
		if (writer.cyx().jkz() >= 14 && (fillColor.hhj() != color.hhj() || fillOverprint != overprint))
		{
			GraphicsStateObject graphicsState = writer.cyx().jma().stz(color.hhj(), overprint);
			string text = writer.cyz().AddExtGState(graphicsState);
			writer.cye(ResourceStrings2.GetString(1197391206), text);
			if (writer.cxk != null && color.hhj() < 1.0)
			{
				writer.cxk.TransparencyUsed = true;
			}
		}
		fillColor = color;
		fillOverprint = overprint;
	}

	internal void ApplyFillOpacity(double opacity, ColorSpaceKind colorSpace)
	{
		// Reuses the cached fill colour and overprint, changed only by hhl(opacity), so the
		// opacity branch in ApplyFill is what can differ.
		ColorValue2 color = fillColor;
		color.hhl(opacity);
		ApplyFill(color, fillOverprint, colorSpace);
	}

	public void SetFont(Font font, Brush2 brush, int renderMode)
	{
		// The brush is applied in the writer's cxm colour space before render mode, spacing and
		// font.
		ApplyBrush(brush, writer.cxm, renderMode, font.Size);
		if (textRenderMode != renderMode)
		{
			writer.cyg(ResourceStrings2.GetString(1197384241), renderMode);
			textRenderMode = renderMode;
		}
		// Spacing is divided by Scaling, and for non-zero render modes it is raised to at least
		// Size × 0.02: size 10 with spacing 0 gives 0.2.
		double spacing = font.Spacing / font.Scaling;
		if (textRenderMode == 0)
		{
			if (characterSpacing != spacing)
			{
				writer.cyh(ResourceStrings2.GetString(1197384195), spacing);
				characterSpacing = spacing;
			}
		}
		else
		{
			double minimumSpacing = font.Size * 0.02;
			spacing = ((spacing > minimumSpacing) ? spacing : minimumSpacing);
			if (characterSpacing != spacing)
			{
				writer.cyh(ResourceStrings2.GetString(1197384195), spacing);
				characterSpacing = spacing;
			}
		}
		// The font command is written only when the name returned by czb or the size differs from
		// the cache.
		CurrentFont = null;
		string text = writer.czb(font, out CurrentFont);
		if (text != fontName || fontSize != font.Size)
		{
			writer.cyf(ResourceStrings2.GetString(1197384215), text, font.Size);
			fontName = text;
			fontSize = font.Size;
		}
	}

	public void ConcatenateMatrix(XMatrix matrix, RenderState renderState)
	{
		XMatrix adjusted = matrix;
		// When cyy().grs() is 0, afhv and afhx are negated into afhw and afhy of the copy before
		// it joins PendingMatrix.
		if ((int)writer.cyy().grs() == 0)
		{
			adjusted.afhw(-matrix.afhv());
			adjusted.afhy(-matrix.afhx());
		}
		PendingMatrix.afgr(adjusted);
		InputMatrix.afgr(matrix);
	}

	public void FlushTransform()
	{
		// Nothing is written while afgn() holds for PendingMatrix; otherwise its six entries are
		// passed to the writer and folded into AccumulatedMatrix.
		if (!PendingMatrix.afgn())
		{
			double[] array = PendingMatrix.afgo();
			writer.cyd(ResourceStrings2.GetString(1197384319), new object[6] { array[0], array[1], array[2], array[3], array[4], array[5] });
			AccumulatedMatrix.afgr(PendingMatrix);
			PendingMatrix = default(XMatrix);
			CurrentMatrix = AccumulatedMatrix;
			WorkingMatrix = CurrentMatrix;
			WorkingMatrix.afhs();
		}
	}

	public void ClipToRect(XRect rect)
	{
		ClipPath clipPath = new ClipPath();
		clipPath.hmp(rect);
		ApplyClip(clipPath);
	}

	public void ClipToPath(ClipPath clipPath)
	{
		ApplyClip(clipPath);
	}

	/// <summary>
	/// Order matters: cyq comes first, then the pending transform is flushed, then the hmh path is
	/// written, then a string chosen by whether the fill rule is Winding.
	/// </summary>
	private void ApplyClip(ClipPath clipPath)
	{
		LogDispatcher.Dispatch(ResourceStrings2.GetString(1197384601));
		writer.cyq();
		FlushTransform();
		writer.cyb(clipPath.hmh);
		writer.cyc((clipPath.hnb() == FillRule.Winding) ? ResourceStrings2.GetString(1197384703) : ResourceStrings2.GetString(1197384675));
	}
}
