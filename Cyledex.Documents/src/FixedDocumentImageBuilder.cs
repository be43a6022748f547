/*
 * Renders a laid-out document into page images with GDI+. BeginPage opens one drawing surface per
 * page, which is either an EMF+ metafile recorded into memory or a bitmap at the requested DPI,
 * and sets the shared pageGraphics to it. The drawing calls paint onto pageGraphics. EndPage
 * encodes the surface to bytes and appends a PageImage, and EndDocument hands all of them to the
 * result or merges them into one multi-page TIFF. Clip, rotate and scale calls each push a
 * GraphicsContainer that a Clear call pops, so these calls must nest strictly. Text is drawn as
 * glyph outlines whenever no GDI+ font family resolves.
 */
using System.Linq;

internal sealed partial class FixedDocumentImageBuilder : Cyledex.Documents.ObjectModel.Saving.FixedDocument.IBuilder
{
	private Cyledex.Documents.ObjectModel.Document document;

	private Cyledex.Documents.ObjectModel.SaveAsImageResult result;

	private Cyledex.Documents.ObjectModel.ImageSaveOptions options;

	/// <summary>
	/// The page being drawn. EndPage reads its page index, section page index and section for the
	/// PageImage.
	/// </summary>
	private SectionPage pageCanvas;

	/// <summary>
	/// Receives the EMF recording and is set only when the format is Emf.
	/// </summary>
	private System.IO.MemoryStream metafileStream;

	/// <summary>
	/// Set only for raster formats. While it is non-null, ApplyDrawingSettings turns on
	/// anti-aliasing.
	/// </summary>
	private System.Drawing.Bitmap pageBitmap;

	private System.Drawing.Graphics pageGraphics;

	/// <summary>
	/// Holds the containers opened by the clip and transform calls, most recent on top. A fresh
	/// stack is made for every page.
	/// </summary>
	private System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsContainer> containers;

	private System.Drawing.Imaging.Metafile metafile;

	/// <summary>
	/// Holds encoded pages in the order EndPage finished them. They stay in memory until
	/// EndDocument.
	/// </summary>
	private readonly System.Collections.Generic.List<Cyledex.Documents.ObjectModel.PageImage> pageImages = new System.Collections.Generic.List<Cyledex.Documents.ObjectModel.PageImage>();

	/// <summary>
	/// Created on first need and reused for every later outline-drawn run.
	/// </summary>
	private FixedDocumentImageBuilder.GlyphPathRenderer glyphRenderer;

	/// <summary>
	/// The page unit drawing happens in: points for EMF pages; for bitmaps, pixels with a
	/// points-to-pixels scale on the page transform (see BeginPage).
	/// </summary>
	private System.Drawing.GraphicsUnit drawingUnit = System.Drawing.GraphicsUnit.Point;

	public FixedDocumentImageBuilder(Cyledex.Documents.ObjectModel.Document document, Cyledex.Documents.ObjectModel.SaveAsImageResult result, Cyledex.Documents.ObjectModel.ImageSaveOptions options)
	{
		this.document = document;
		this.result = result;
		this.options = options;
	}

	public void BeginDocument()
	{
	}

	public void EndDocument()
	{
		// A single TIFF is produced only when both the format and the option ask for it. Otherwise
		// each page becomes its own result entry, in page order.
		if (options.ImageFormat == Cyledex.Documents.ObjectModel.ImageFormat.Tiff && options.ProduceSingleMultiPageTiffImage)
		{
			Cyledex.Documents.ObjectModel.PageImage pageImage = CombineIntoMultiPageTiff(pageImages);
			result.AddPage(pageImage);
		}
		else
		{
			for (int i = 0; i < pageImages.Count; i++)
			{
				result.AddPage(pageImages[i]);
			}
		}
	}

	public void BeginPage(SectionPage canvas)
	{
		pageCanvas = canvas;
		containers = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsContainer>();
		// Page size in points. Both branches below convert it through inches.
		float pageWidth = (float)canvas.GetWidth();
		float pageHeight = (float)canvas.GetHeight();
		if (options.ImageFormat == Cyledex.Documents.ObjectModel.ImageFormat.Emf)
		{
			metafileStream = new System.IO.MemoryStream();
			// The 1×1 bitmap only supplies a reference device context for the metafile. Its handle
			// is released before the bitmap is disposed.
			using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(1, 1))
			{
				using System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
				float widthInches = (float)Cyledex.Documents.ObjectModel.Length.FromPoints(pageWidth).Inches * options.ScaleX;
				float heightInches = (float)Cyledex.Documents.ObjectModel.Length.FromPoints(pageHeight).Inches * options.ScaleY;
				// The frame is in hundredths of a millimetre, the GdiCompatible unit, which is
				// 2540 per inch. A 612 pt wide page is 8.5 in, so at ScaleX 1 the frame is 21590
				// wide.
				System.Drawing.RectangleF frame = new System.Drawing.RectangleF(0f, 0f, widthInches * 2540f, heightInches * 2540f);
				metafile = new System.Drawing.Imaging.Metafile(metafileStream, graphics.GetHdc(), frame, System.Drawing.Imaging.MetafileFrameUnit.GdiCompatible, System.Drawing.Imaging.EmfType.EmfPlusOnly);
				graphics.ReleaseHdc();
			}
			pageGraphics = System.Drawing.Graphics.FromImage(metafile);
			pageGraphics.PageUnit = System.Drawing.GraphicsUnit.Point;
			GetDeviceScale(out float deviceScaleX, out float deviceScaleY);
			System.Drawing.Imaging.MetafileHeader metafileHeader = metafile.GetMetafileHeader();
			// Drawing is in points. This scale maps it onto the metafile's own resolution, times
			// the display scaling from GetDeviceScale, and the option scale is multiplied on top.
			float dpiScaleX = metafileHeader.DpiX / pageGraphics.DpiX * deviceScaleX;
			float dpiScaleY = metafileHeader.DpiY / pageGraphics.DpiY * deviceScaleY;
			pageGraphics.ScaleTransform(dpiScaleX * options.ScaleX, dpiScaleY * options.ScaleY);
		}
		else
		{
			// A 612 pt page at 96 DPI and scale 1 gives 8.5 × 96 = 816 pixels. The cast drops any
			// fraction.
			int width = (int)(Cyledex.Documents.ObjectModel.Length.FromPoints(pageWidth).Inches * options.DpiX * options.ScaleX);
			int height = (int)(Cyledex.Documents.ObjectModel.Length.FromPoints(pageHeight).Inches * options.DpiY * options.ScaleY);
			pageBitmap = new System.Drawing.Bitmap(width, height);
			pageBitmap.SetResolution(options.DpiX, options.DpiY);
			pageGraphics = System.Drawing.Graphics.FromImage(pageBitmap);
			// Drawing is in points, put on pixels by the page transform (DPI / 72) rather than by
			// PageUnit = Point: Mono's libgdiplus places text drawn with the Point page unit at
			// pixel coordinates (glyphs scaled, positions not), so text landed away from the lines
			// and outside its clip. Pixels plus the scale give the same page on Windows.
			drawingUnit = System.Drawing.GraphicsUnit.Pixel;
			ApplyDrawingSettings();
			pageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			// At 96 DPI and scale 1, this gives 1.333 pixels per point, so 612 points span the
			// 816-pixel bitmap exactly.
			pageGraphics.ScaleTransform(options.ScaleX * options.DpiX / 72f, options.ScaleY * options.DpiY / 72f);
		}
		// The document's own background wins, and the option default fills in only when the
		// document has none. If neither is set, background keeps whatever TryGetValue left, and
		// CreateGdiBrush turns a brush it does not recognise into a transparent fill.
		if (!document.TryGetValue<Cyledex.Documents.ObjectModel.Brush>(Cyledex.Documents.ObjectModel.Document.backgroundKey, out Cyledex.Documents.ObjectModel.Brush background) && options.DefaultPageBackground != null)
		{
			background = options.DefaultPageBackground;
		}
		// The background goes through DrawRectangle, so it uses the same brush conversion as every
		// other fill and covers the whole page in points.
		DrawRectangle(background, 0.0, 0.0, (double)pageWidth, (double)pageHeight);
	}

	public void EndPage()
	{
		Cyledex.Documents.ObjectModel.PageImage pageImage;
		byte[] imageData;
		if (options.ImageFormat == Cyledex.Documents.ObjectModel.ImageFormat.Emf)
		{
			// The recording is complete only once the Graphics and then the Metafile are disposed,
			// so the stream is read after both.
			pageGraphics.Dispose();
			metafile.Dispose();
			imageData = metafileStream.ToArray();
		}
		else
		{
			System.Drawing.Imaging.ImageFormat format;
			bool useQuality = false;
			bool useColorDepth = false;
			bool useCompression = false;
			// Each raster format picks a GDI+ format and which encoder parameters apply. Quality
			// is set only for JPEG, colour depth for JPEG, PNG and TIFF, and compression only for
			// TIFF. Any other format value throws.
			switch (options.ImageFormat)
			{
			case Cyledex.Documents.ObjectModel.ImageFormat.Bmp:
				format = System.Drawing.Imaging.ImageFormat.Bmp;
				break;
			case Cyledex.Documents.ObjectModel.ImageFormat.Gif:
				format = System.Drawing.Imaging.ImageFormat.Gif;
				break;
			case Cyledex.Documents.ObjectModel.ImageFormat.Icon:
				format = System.Drawing.Imaging.ImageFormat.Icon;
				break;
			case Cyledex.Documents.ObjectModel.ImageFormat.Jpeg:
				format = System.Drawing.Imaging.ImageFormat.Jpeg;
				useColorDepth = true;
				useQuality = true;
				break;
			case Cyledex.Documents.ObjectModel.ImageFormat.Png:
				format = System.Drawing.Imaging.ImageFormat.Png;
				useColorDepth = true;
				break;
			case Cyledex.Documents.ObjectModel.ImageFormat.Tiff:
				format = System.Drawing.Imaging.ImageFormat.Tiff;
				useColorDepth = true;
				useCompression = true;
				break;
			default:
				throw new System.Exception(string.Format(ResourceStrings.hwa(1626261717), options.ImageFormat));
			}
			// The encoder is found by matching the format's GUID against the installed GDI+
			// encoders.
			System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().Where((System.Drawing.Imaging.ImageCodecInfo v) => v.FormatID == format.Guid).FirstOrDefault();
			System.Collections.Generic.List<System.Drawing.Imaging.EncoderParameter> list = new System.Collections.Generic.List<System.Drawing.Imaging.EncoderParameter>();
			if (useQuality)
			{
				list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, System.Convert.ToInt64(options.Quality)));
			}
			// A ColorDepth of 0 adds no parameter, which leaves the depth to the encoder.
			if (useColorDepth && options.ColorDepth != 0)
			{
				list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, System.Convert.ToInt64(options.ColorDepth)));
			}
			if (useCompression)
			{
				Cyledex.Documents.ObjectModel.TiffCompression tiffCompression = options.TiffCompression;
				long? compression;
				// Known compression values map to GDI+ encoder values, with MacintoshPackBits
				// going to RLE. An unknown value adds no parameter and the encoder's default
				// applies.
				switch (tiffCompression)
				{
				case Cyledex.Documents.ObjectModel.TiffCompression.None:
					compression = (long)System.Drawing.Imaging.EncoderValue.CompressionNone;
					break;
				case Cyledex.Documents.ObjectModel.TiffCompression.Ccitt3:
					compression = (long)System.Drawing.Imaging.EncoderValue.CompressionCCITT3;
					break;
				case Cyledex.Documents.ObjectModel.TiffCompression.Ccitt4:
					compression = (long)System.Drawing.Imaging.EncoderValue.CompressionCCITT4;
					break;
				case Cyledex.Documents.ObjectModel.TiffCompression.Lzw:
					compression = (long)System.Drawing.Imaging.EncoderValue.CompressionLZW;
					break;
				case Cyledex.Documents.ObjectModel.TiffCompression.MacintoshPackBits:
					compression = (long)System.Drawing.Imaging.EncoderValue.CompressionRle;
					break;
				default:
					compression = null;
					break;
				}
				if (compression.HasValue)
				{
					list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, compression.Value));
				}
			}
			System.Drawing.Imaging.EncoderParameters encoderParameters = null;
			try
			{
				// With no parameters, encoderParameters stays null and Save receives null.
				if (list.Count > 0)
				{
					encoderParameters = new System.Drawing.Imaging.EncoderParameters(list.Count);
					for (int i = 0; i < list.Count; i++)
					{
						encoderParameters.Param[i] = list[i];
					}
				}
				using System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
				pageBitmap.Save(memoryStream, imageCodecInfo, encoderParameters);
				imageData = memoryStream.ToArray();
			}
			finally
			{
				// The parameters are disposed in reverse order, then their container, then the
				// page graphics and bitmap. This happens even when encoding threw.
				if (list.Count > 0)
				{
					for (int i = list.Count - 1; i >= 0; i--)
					{
						list[i].Dispose();
						list[i] = null;
					}
				}
				if (encoderParameters != null)
				{
					encoderParameters.Dispose();
				}
				if (pageGraphics != null)
				{
					pageGraphics.Dispose();
				}
				if (pageGraphics != null)
				{
					pageBitmap.Dispose();
				}
			}
		}
		// Each image records its page index, section page index and section, so the result can
		// relate it back to its page.
		pageImage = new Cyledex.Documents.ObjectModel.PageImage(pageCanvas.GetPageIndex(), pageCanvas.GetSectionPageIndex(), pageCanvas.GetSection(), imageData);
		pageImages.Add(pageImage);
	}

	/// <summary>
	/// Builds one stage's parameter set for a multi-frame TIFF save: a SaveFlag for the given mode
	/// plus the same compression mapping EndPage uses. A mode outside the three adds no flag. The
	/// array is sized to however many parameters were added.
	/// </summary>
	private System.Drawing.Imaging.EncoderParameters CreateTiffEncoderParameters(FixedDocumentImageBuilder.EncoderSaveMode saveMode)
	{
		System.Collections.Generic.List<System.Drawing.Imaging.EncoderParameter> list = new System.Collections.Generic.List<System.Drawing.Imaging.EncoderParameter>();
		switch (saveMode)
		{
		case FixedDocumentImageBuilder.EncoderSaveMode.MultiFrame:
			list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)System.Drawing.Imaging.EncoderValue.MultiFrame));
			break;
		case FixedDocumentImageBuilder.EncoderSaveMode.FrameDimensionPage:
			list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)System.Drawing.Imaging.EncoderValue.FrameDimensionPage));
			break;
		case FixedDocumentImageBuilder.EncoderSaveMode.Flush:
			list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)System.Drawing.Imaging.EncoderValue.Flush));
			break;
		}
		Cyledex.Documents.ObjectModel.TiffCompression tiffCompression = options.TiffCompression;
		long? compression;
		switch (tiffCompression)
		{
		case Cyledex.Documents.ObjectModel.TiffCompression.None:
			compression = (long)System.Drawing.Imaging.EncoderValue.CompressionNone;
			break;
		case Cyledex.Documents.ObjectModel.TiffCompression.Ccitt3:
			compression = (long)System.Drawing.Imaging.EncoderValue.CompressionCCITT3;
			break;
		case Cyledex.Documents.ObjectModel.TiffCompression.Ccitt4:
			compression = (long)System.Drawing.Imaging.EncoderValue.CompressionCCITT4;
			break;
		case Cyledex.Documents.ObjectModel.TiffCompression.Lzw:
			compression = (long)System.Drawing.Imaging.EncoderValue.CompressionLZW;
			break;
		case Cyledex.Documents.ObjectModel.TiffCompression.MacintoshPackBits:
			compression = (long)System.Drawing.Imaging.EncoderValue.CompressionRle;
			break;
		default:
			compression = null;
			break;
		}
		if (compression.HasValue)
		{
			list.Add(new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, compression.Value));
		}
		System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			encoderParameters.Param[i] = list[i];
		}
		return encoderParameters;
	}

	/// <summary>
	/// Disposes every parameter and clears its slot, then disposes the container. A null container
	/// or a null Param array is allowed.
	/// </summary>
	private void DisposeEncoderParameters(System.Drawing.Imaging.EncoderParameters parameters)
	{
		if (parameters != null)
		{
			for (int i = 0; i < (parameters.Param?.Length ?? 0); i++)
			{
				if (parameters.Param[i] != null)
				{
					parameters.Param[i].Dispose();
					parameters.Param[i] = null;
				}
			}
			parameters.Dispose();
		}
	}

	private Cyledex.Documents.ObjectModel.PageImage CombineIntoMultiPageTiff(System.Collections.Generic.IList<Cyledex.Documents.ObjectModel.PageImage> pages)
	{
		// A lone page was already encoded as TIFF by EndPage, so it is returned unchanged.
		if (pages.Count == 1)
		{
			return pages[0];
		}
		System.Drawing.Imaging.ImageCodecInfo codecInfo = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().Where((System.Drawing.Imaging.ImageCodecInfo v) => v.FormatID == System.Drawing.Imaging.ImageFormat.Tiff.Guid).FirstOrDefault();
		// GDI+ writes a multi-frame TIFF in three stages. The first frame is saved with
		// MultiFrame, each later frame is added with FrameDimensionPage, and a final Flush closes
		// the file. Each stage gets its own parameter set.
		System.Drawing.Imaging.EncoderParameters firstFrameParameters = CreateTiffEncoderParameters(FixedDocumentImageBuilder.EncoderSaveMode.MultiFrame);
		System.Drawing.Imaging.EncoderParameters nextFrameParameters = CreateTiffEncoderParameters(FixedDocumentImageBuilder.EncoderSaveMode.FrameDimensionPage);
		System.Drawing.Imaging.EncoderParameters flushParameters = CreateTiffEncoderParameters(FixedDocumentImageBuilder.EncoderSaveMode.Flush);
		System.Drawing.Bitmap tiff = null;
		try
		{
			using System.IO.MemoryStream output = new System.IO.MemoryStream();
			for (int pageIndex = 0; pageIndex < pages.Count; pageIndex++)
			{
				using System.IO.MemoryStream stream = new System.IO.MemoryStream(pages[pageIndex].Data);
				using System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
				// Every frame of every frame dimension of each page is copied, so a page image
				// with several frames contributes all of them in order.
				System.Drawing.Imaging.FrameDimension[] frameDimensions = image.FrameDimensionsList.Select((System.Guid v) => new System.Drawing.Imaging.FrameDimension(v)).ToArray();
				foreach (System.Drawing.Imaging.FrameDimension frameDimension in frameDimensions)
				{
					int frameCount = image.GetFrameCount(frameDimension);
					for (int frameIndex = 0; frameIndex < frameCount; frameIndex++)
					{
						image.SelectActiveFrame(frameDimension, frameIndex);
						// The first frame is re-encoded as TIFF and reloaded, so the Bitmap that
						// starts the multi-frame save into output is itself a TIFF. Every later
						// frame is appended to it with SaveAdd.
						if (tiff == null)
						{
							using System.IO.MemoryStream frameStream = new System.IO.MemoryStream();
							image.Save(frameStream, System.Drawing.Imaging.ImageFormat.Tiff);
							tiff = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(frameStream);
							tiff.Save(output, codecInfo, firstFrameParameters);
						}
						else
						{
							tiff.SaveAdd(image, nextFrameParameters);
						}
					}
				}
			}
			// Flush ends the multi-frame file, so output holds the full TIFF only after this call.
			tiff.SaveAdd(flushParameters);
			byte[] data = output.ToArray();
			// The merged image takes the first page's indices and section.
			return new Cyledex.Documents.ObjectModel.PageImage(pages[0].PageIndex, pages[0].RelatedSectionPageIndex, pages[0].RelatedDocumentSection, data);
		}
		finally
		{
			// The tiff bitmap and all three parameter sets are disposed even when loading or
			// saving a frame throws.
			if (tiff != null)
			{
				tiff.Dispose();
				tiff = null;
			}
			DisposeEncoderParameters(firstFrameParameters);
			firstFrameParameters = null;
			DisposeEncoderParameters(nextFrameParameters);
			nextFrameParameters = null;
			DisposeEncoderParameters(flushParameters);
			flushParameters = null;
		}
	}

	public void AddBookmark(string title, Cyledex.Documents.ObjectModel.OutlineLevel level)
	{
	}

	public void DrawLine(Cyledex.Documents.ObjectModel.Brush brush, double thickness, double x1, double y1, double x2, double y2)
	{
		// Lines always use a solid pen. A brush that is not a solid colour strokes in black, as
		// decided in CreateGdiPen.
		System.Drawing.Pen pen = CreateGdiPen(brush, thickness, Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Solid);
		pageGraphics.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
	}

	public void DrawRectangle(Cyledex.Documents.ObjectModel.Brush fill, double x, double y, double width, double height)
	{
		// The brush bounds are the rectangle itself, so a gradient spans exactly the filled area.
		pageGraphics.FillRectangle(CreateGdiBrush(fill, new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height)), (float)x, (float)y, (float)width, (float)height);
	}

	public void DrawRectangle(Cyledex.Documents.ObjectModel.Brush fill, Cyledex.Documents.ObjectModel.Brush stroke, double strokeWidth, double x, double y, double width, double height)
	{
		pageGraphics.FillRectangle(CreateGdiBrush(fill, new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height)), (float)x, (float)y, (float)width, (float)height);
		// The stroke is drawn after the fill so it lies on top. GDI+ centres the pen on the
		// rectangle's edges.
		pageGraphics.DrawRectangle(CreateGdiPen(stroke, strokeWidth, Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Solid), (float)x, (float)y, (float)width, (float)height);
	}

	public void DrawGeometryShape(Cyledex.Documents.ObjectModel.Shapes.Shape shape, Cyledex.Documents.ObjectModel.Brush fill, Cyledex.Documents.ObjectModel.Brush stroke, double strokeWidth, Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType dashType, bool flipHorizontal, bool flipVertical, double left, double top, double width, double height)
	{
		// A shape with no paths draws nothing.
		if (shape.Paths == null)
		{
			return;
		}
		foreach (Cyledex.Documents.ObjectModel.Shapes.Path path in shape.Paths)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = BuildPath(path, shape, flipHorizontal, flipVertical, left, top, width, height);
			// PathHelper decides the fill per path, so some paths of one shape may be filled and
			// others not. A null result skips the fill for that path.
			Cyledex.Documents.ObjectModel.Brush brush = PathHelper.GetFillBrush(path, fill);
			System.Drawing.Pen pen;
			// A path is stroked only when it is marked HasStroke and a stroke brush was given.
			if (path.HasStroke && stroke != null)
			{
				pen = CreateGdiPen(stroke, strokeWidth, dashType);
			}
			else
			{
				pen = null;
			}
			if (brush != null)
			{
				// Gradient bounds are the shape's whole box, not the single path, so all paths of
				// one shape share one gradient.
				pageGraphics.FillPath(CreateGdiBrush(brush, System.Drawing.RectangleF.FromLTRB((float)left, (float)top, (float)(left + width), (float)(top + height))), graphicsPath);
			}
			if (pen != null)
			{
				pageGraphics.DrawPath(pen, graphicsPath);
			}
		}
	}

	public void DrawBorder(Cyledex.Documents.ObjectModel.Brush brush, double left, double top, double width, double height, double thickness, Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType jointType)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// The four rectangles form a frame inside the box. The left and right strips run the full
		// height, and the top and bottom strips fit between them. For left 0, top 0, width 100,
		// height 50 and thickness 2, the strips are x 0–2, x 98–100, and x 2–98 at y 0–2 and y
		// 48–50.
		graphicsPath.AddRectangle(new System.Drawing.RectangleF((float)left, (float)top, (float)thickness, (float)height));
		graphicsPath.AddRectangle(new System.Drawing.RectangleF((float)(left + thickness), (float)top, (float)(width - 2.0 * thickness), (float)thickness));
		graphicsPath.AddRectangle(new System.Drawing.RectangleF((float)(left + width - thickness), (float)top, (float)thickness, (float)height));
		graphicsPath.AddRectangle(new System.Drawing.RectangleF((float)(left + thickness), (float)(top + height - thickness), (float)(width - 2.0 * thickness), (float)thickness));
		// The frame becomes a clip, so the fill below shows only on the border. Save and Restore
		// bring back the earlier clip afterwards.
		System.Drawing.Drawing2D.GraphicsState gstate = pageGraphics.Save();
		pageGraphics.IntersectClip(new System.Drawing.Region(graphicsPath));
		switch (jointType)
		{
		// Round and the default case both fill the whole box, and the clip cuts that fill to the
		// square-cornered frame.
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType.Round:
			pageGraphics.FillRectangle(CreateGdiBrush(brush, new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height)), (float)left, (float)top, (float)width, (float)height);
			break;
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType.Bevel:
		{
			// Bevel fills an octagon whose corners are cut by half the thickness along each side.
			// Inside the clip, each outer corner of the frame loses a small diagonal triangle;
			// with thickness 2, the cut runs from (left, top + 1) to (left + 1, top).
			double half = thickness / 2.0;
			System.Drawing.Drawing2D.GraphicsPath bevelPath = new System.Drawing.Drawing2D.GraphicsPath();
			bevelPath.AddLines(new System.Drawing.PointF[8]
			{
				new System.Drawing.PointF((float)left, (float)(top + height - half)),
				new System.Drawing.PointF((float)left, (float)(top + half)),
				new System.Drawing.PointF((float)(left + half), (float)top),
				new System.Drawing.PointF((float)(left + width - half), (float)top),
				new System.Drawing.PointF((float)(left + width), (float)(top + half)),
				new System.Drawing.PointF((float)(left + width), (float)(top + height - half)),
				new System.Drawing.PointF((float)(left + width - half), (float)(top + height)),
				new System.Drawing.PointF((float)(left + half), (float)(top + height))
			});
			pageGraphics.FillPath(CreateGdiBrush(brush, new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height)), bevelPath);
			break;
		}
		default:
			pageGraphics.FillRectangle(CreateGdiBrush(brush, new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height)), (float)left, (float)top, (float)width, (float)height);
			break;
		}
		pageGraphics.Restore(gstate);
	}

	public void SetClipRegion(double left, double top, double width, double height, bool invert = false)
	{
		// Opening a container lets a later Clear call drop this clip by popping it. The clip is
		// intersected with the current one, so it can only narrow the visible area.
		containers.Push(pageGraphics.BeginContainer());
		ApplyDrawingSettings();
		pageGraphics.IntersectClip(System.Drawing.RectangleF.FromLTRB((float)left, (float)top, (float)(left + width), (float)(top + height)));
	}

	public void SetClipRegion(System.Collections.Generic.List<Cyledex.Documents.ObjectModel.Shapes.Path> paths, Cyledex.Documents.ObjectModel.Shapes.Path path, Cyledex.Documents.ObjectModel.Shapes.Shape shape, double left, double top, double width, double height, bool invert = false)
	{
		// The list is copied, so the outer square added for invert never ends up in the caller's
		// list.
		System.Collections.Generic.List<Cyledex.Documents.ObjectModel.Shapes.Path> list = new System.Collections.Generic.List<Cyledex.Documents.ObjectModel.Shapes.Path>(paths);
		if (invert)
		{
			// For invert, a square from -100000 to 100000 is added around the paths. The combined
			// path uses the default alternate fill mode, so the areas inside the shape's paths
			// become holes and the clip keeps everything outside them.
			Cyledex.Documents.ObjectModel.Shapes.Path outerPath = new Cyledex.Documents.ObjectModel.Shapes.Path();
			outerPath.SetStartingPointX(Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(-100000.0));
			outerPath.SetStartingPointY(Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(-100000.0));
			outerPath.Segments.Add(new Cyledex.Documents.ObjectModel.Shapes.LineToSegment(Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(100000.0), Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(-100000.0)));
			outerPath.Segments.Add(new Cyledex.Documents.ObjectModel.Shapes.LineToSegment(Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(100000.0), Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(100000.0)));
			outerPath.Segments.Add(new Cyledex.Documents.ObjectModel.Shapes.LineToSegment(Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(-100000.0), Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument.Literal(100000.0)));
			list.Add(outerPath);
		}
		containers.Push(pageGraphics.BeginContainer());
		ApplyDrawingSettings();
		// BuildClipPath lays every path out in the box given by left, top, width and height.
		pageGraphics.IntersectClip(new System.Drawing.Region(BuildClipPath(list, shape, false, false, left, top, width, height)));
	}

	public void ClearClipRegion()
	{
		// Pops whichever container is on top, so clip and transform calls must be closed in the
		// reverse order they were opened.
		pageGraphics.EndContainer(containers.Pop());
	}

	public void SuspendClipRegion()
	{
		containers.Push(pageGraphics.BeginContainer());
		ApplyDrawingSettings();
		// Opens a container with a 100000-point square clip from the page corner. Like the other
		// container calls, it lasts until a Clear call pops it.
		pageGraphics.IntersectClip(System.Drawing.RectangleF.FromLTRB(0f, 0f, 100000f, 100000f));
	}

	public void SetRotateTransform(double angle, double centerX, double centerY)
	{
		containers.Push(pageGraphics.BeginContainer());
		ApplyDrawingSettings();
		pageGraphics.TranslateTransform((float)centerX, (float)centerY);
		// The angle arrives in radians and GDI+ wants degrees, so π/2 becomes 90. GDI+ prepends
		// each of these three transforms, so points are first moved to put the centre at the
		// origin, then rotated, then moved back. The result turns about (centerX, centerY).
		pageGraphics.RotateTransform((float)(angle * 180.0 / System.Math.PI));
		pageGraphics.TranslateTransform(0f - (float)centerX, 0f - (float)centerY);
	}

	public void ClearRotateTransform()
	{
		pageGraphics.EndContainer(containers.Pop());
	}

	public void SetScaleAtTransform(double scaleX, double scaleY, double centerX, double centerY)
	{
		containers.Push(pageGraphics.BeginContainer());
		ApplyDrawingSettings();
		// The same translate, scale, translate pattern keeps (centerX, centerY) fixed. With scaleX
		// 0.5 about x 100, a point at x 140 is drawn at 120.
		pageGraphics.TranslateTransform((float)centerX, (float)centerY);
		pageGraphics.ScaleTransform((float)scaleX, (float)scaleY);
		pageGraphics.TranslateTransform(0f - (float)centerX, 0f - (float)centerY);
	}

	public void ClearScaleTransform()
	{
		pageGraphics.EndContainer(containers.Pop());
	}

	public void DrawString(string text, Cyledex.Drawing.Font font, Cyledex.Documents.ObjectModel.Brush foreground, Cyledex.Documents.ObjectModel.Brush underlineBrush, double x, double y, bool rightAligned = false)
	{
		// Horizontal scaling is applied as a transform about the text origin. Widths the font
		// measures are therefore divided by Scaling below to stay in unscaled units, and the
		// container is popped at the end.
		if (font.Scaling != 1.0)
		{
			SetScaleAtTransform(font.Scaling, 1.0, x, y);
		}
		// Underline and strikeout are left off the GDI+ font because DrawTextDecorations draws
		// them. A null font sends the text to the glyph outline renderer.
		System.Drawing.Font gdiFont = CreateGdiFont(font, true);
		if (foreground == null)
		{
			foreground = Cyledex.Documents.ObjectModel.Brushes.Black;
		}
		// The gradient bounds match the text box. The top is y minus the top indentation, the
		// width is the unscaled measured width, and the height is the font height.
		System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF((float)x, (float)(y - font.GetTopIndentation()), (float)(font.MeasureStringWidth(text) / font.Scaling), (float)font.GetHeight());
		System.Drawing.Brush brush = CreateGdiBrush(foreground, textBounds);
		// A null underline brush becomes a transparent brush through CreateGdiBrush.
		System.Drawing.Brush brush2 = CreateGdiBrush(underlineBrush, textBounds);
		System.Drawing.StringFormat stringFormat = System.Drawing.StringFormat.GenericTypographic;
		stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
		if (rightAligned)
		{
			stringFormat.Alignment = System.Drawing.StringAlignment.Far;
		}
		else
		{
			stringFormat.Alignment = System.Drawing.StringAlignment.Near;
		}
		// With no extra spacing and no kerning, the whole run is drawn in one call and decorated
		// once across its full width.
		if (font.Spacing == 0.0 && !font.Kerning)
		{
			DrawText(text, font, gdiFont, brush, x, y, stringFormat);
			if ((font.Style & (Cyledex.Drawing.FontStyle.Underline | Cyledex.Drawing.FontStyle.Strikeout)) != 0)
			{
				double textWidth = font.MeasureStringWidth(text) / font.Scaling;
				DrawTextDecorations(font, brush, brush2, x, y, textWidth);
			}
		}
		else
		{
			// Otherwise each code point is drawn at its own x. currentX advances by each
			// character's measured width, and with kerning the pair distance from the previous
			// code point is added first. previousCodePoint starts at 0, so the first character
			// gets no kerning. Decorations are drawn per character at the same positions.
			int[] codePoints = Cyledex.Drawing.Fonts.UnicodeChar.ConvertStringToUtf32CodePoints(text);
			double currentX = x;
			bool kerning = font.Kerning;
			int previousCodePoint = 0;
			for (int i = 0; i < codePoints.Length; i++)
			{
				if (kerning && previousCodePoint != 0)
				{
					currentX += font.GetKerningDistance(previousCodePoint, codePoints[i]) / font.Scaling;
				}
				string character = char.ConvertFromUtf32(codePoints[i]);
				DrawText(character, font, gdiFont, brush, currentX, y, stringFormat);
				double characterWidth = font.MeasureStringWidth(character) / font.Scaling;
				DrawTextDecorations(font, brush, brush2, currentX, y, characterWidth);
				previousCodePoint = codePoints[i];
				currentX += characterWidth;
			}
		}
		if (font.Scaling != 1.0)
		{
			ClearScaleTransform();
		}
	}

	private void DrawText(string text, Cyledex.Drawing.Font font, System.Drawing.Font gdiFont, System.Drawing.Brush brush, double x, double y, System.Drawing.StringFormat format)
	{
		// Without a resolved GDI+ font, the glyph renderer draws at (x, y) as given. The GDI+
		// branch instead raises y by the top indentation, because DrawString places text by the
		// top of its layout box.
		if (gdiFont == null)
		{
			if (glyphRenderer == null)
			{
				glyphRenderer = new FixedDocumentImageBuilder.GlyphPathRenderer();
			}
			glyphRenderer.DrawGlyphs(pageGraphics, text, font, brush, x, y);
		}
		else
		{
			pageGraphics.DrawString(text, gdiFont, brush, new System.Drawing.PointF((float)x, (float)(y - font.GetTopIndentation())), format);
		}
	}

	private void DrawTextDecorations(Cyledex.Drawing.Font font, System.Drawing.Brush strikeoutBrush, System.Drawing.Brush underlineBrush, double x, double y, double width)
	{
		double height = font.GetHeight();
		if ((font.Style & Cyledex.Drawing.FontStyle.Underline) == Cyledex.Drawing.FontStyle.Underline)
		{
			// Font metrics are scaled to page units by height over CellSpace. With height 12,
			// CellSpace 1800 and UnderlinePosition -150, the position is -1, so the bar starts at
			// y + 1; an UnderlineThickness of 90 gives 0.6.
			double underlinePosition = height * (double)font.Typeface.Metrics.UnderlinePosition / (double)font.CellSpace;
			double underlineThickness = height * (double)font.Typeface.Metrics.UnderlineThickness / (double)font.CellSpace;
			pageGraphics.FillRectangle(underlineBrush, (float)x, (float)(y - underlinePosition), (float)width, (float)underlineThickness);
		}
		// Strikeout uses the foreground brush passed first, while underline uses the separate
		// underline brush.
		if ((font.Style & Cyledex.Drawing.FontStyle.Strikeout) == Cyledex.Drawing.FontStyle.Strikeout)
		{
			double strikeoutPosition = height * (double)font.Typeface.Metrics.StrikethroughPosition / (double)font.CellSpace;
			double strikeoutThickness = height * (double)font.Typeface.Metrics.StrikethroughThickness / (double)font.CellSpace;
			pageGraphics.FillRectangle(strikeoutBrush, (float)x, (float)(y - strikeoutPosition), (float)width, (float)strikeoutThickness);
		}
	}

	public void DrawEmptySpaceString(double width, Cyledex.Drawing.Font font, Cyledex.Documents.ObjectModel.Brush brush, double x, double y, bool rightAligned = false)
	{
	}

	public void DrawImage(Cyledex.Documents.ObjectModel.Saving.FixedDocument.ImageInfo image, string name, double x, double y, double width, double height)
	{
		using System.IO.MemoryStream imageStream = new System.IO.MemoryStream(image.Data);
		using System.Drawing.Image gdiImage = System.Drawing.Image.FromStream(imageStream);
		// The image is decoded from its bytes and stretched to fill the given box exactly.
		pageGraphics.DrawImage(gdiImage, (float)x, (float)y, (float)width, (float)height);
	}

	public void AddHyperlink(Cyledex.Documents.ObjectModel.Fields.HyperlinkInfo hyperlink, double x, double y, double width, double height)
	{
	}

	private System.Drawing.Font CreateGdiFont(Cyledex.Drawing.Font font, bool omitLineDecorations)
	{
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if ((font.Style & Cyledex.Drawing.FontStyle.Bold) == Cyledex.Drawing.FontStyle.Bold)
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if ((font.Style & Cyledex.Drawing.FontStyle.Italic) == Cyledex.Drawing.FontStyle.Italic)
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		if ((font.Style & Cyledex.Drawing.FontStyle.Strikeout) == Cyledex.Drawing.FontStyle.Strikeout && !omitLineDecorations)
		{
			fontStyle |= System.Drawing.FontStyle.Strikeout;
		}
		if ((font.Style & Cyledex.Drawing.FontStyle.Underline) == Cyledex.Drawing.FontStyle.Underline && !omitLineDecorations)
		{
			fontStyle |= System.Drawing.FontStyle.Underline;
		}
		// A null family tells DrawText to draw outlines instead.
		System.Drawing.FontFamily fontFamily = FontFamilyResolver.Resolve(font.FontFamily);
		if (fontFamily == null)
		{
			return null;
		}
		// The size is in the current page unit. For bitmaps that unit is pixels, which the DPI/72
		// page scale turns into points, so size 12 ends as 12 pt, or 16 px at 96 DPI.
		return new System.Drawing.Font(fontFamily, (float)font.Size, fontStyle, pageGraphics.PageUnit);
	}

	private static System.Drawing.Brush CreateGdiBrush(Cyledex.Documents.ObjectModel.Brush brush, System.Drawing.RectangleF bounds)
	{
		if (brush is Cyledex.Documents.ObjectModel.SolidColorBrush)
		{
			Cyledex.Documents.ObjectModel.Color color = ((Cyledex.Documents.ObjectModel.SolidColorBrush)brush).Color;
			return new System.Drawing.SolidBrush(color.ToDrawingColor());
		}
		if (brush is Cyledex.Documents.ObjectModel.LinearGradientBrush)
		{
			System.Collections.Generic.IEnumerable<Cyledex.Documents.ObjectModel.GradientStop> gradientStops = ((Cyledex.Documents.ObjectModel.LinearGradientBrush)brush).GradientStops;
			// Only the first and last stops are used, and the gradient runs along the diagonal
			// from the top-left to the bottom-right of bounds.
			Cyledex.Documents.ObjectModel.GradientStop gradientStop = gradientStops.First();
			Cyledex.Documents.ObjectModel.Color startColor = gradientStop.Color;
			Cyledex.Documents.ObjectModel.GradientStop gradientStop2 = gradientStops.Last();
			Cyledex.Documents.ObjectModel.Color endColor = gradientStop2.Color;
			return new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(bounds.Left, bounds.Top), new System.Drawing.PointF(bounds.Right, bounds.Bottom), startColor.ToDrawingColor(), endColor.ToDrawingColor());
		}
		// A null brush or any other brush type fills transparent.
		return new System.Drawing.SolidBrush(System.Drawing.Color.Transparent);
	}

	private static System.Drawing.Pen CreateGdiPen(Cyledex.Documents.ObjectModel.Brush brush, double width, Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType dashType)
	{
		// GDI+ draws a zero-width pen as the thinnest visible line, so width 0 returns a
		// transparent pen to keep the stroke unseen.
		if (width == 0.0)
		{
			return new System.Drawing.Pen(System.Drawing.Color.Transparent, (float)width);
		}
		System.Drawing.Pen pen;
		if (brush is Cyledex.Documents.ObjectModel.SolidColorBrush)
		{
			Cyledex.Documents.ObjectModel.Color color = ((Cyledex.Documents.ObjectModel.SolidColorBrush)brush).Color;
			// A transparent colour returns at once with a transparent pen, and the dash type is
			// not applied.
			if (color.IsTransparent())
			{
				return new System.Drawing.Pen(System.Drawing.Color.Transparent, (float)width);
			}
			pen = new System.Drawing.Pen(color.ToDrawingColor(), (float)width);
		}
		else
		{
			// Brushes other than a solid colour stroke in black.
			pen = new System.Drawing.Pen(System.Drawing.Color.Black, (float)width);
		}
		// Solid and any unlisted dash type keep the pen's default solid line.
		switch (dashType)
		{
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Dash:
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			break;
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.DashDot:
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
			break;
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.LongDashDotDot:
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
			break;
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.RoundDot:
			// Near-zero dashes with round caps draw as round dots. Dash pattern values are
			// multiples of the pen width, so the dots repeat about 2.1 widths apart.
			pen.DashPattern = new float[2]
			{
				1E-06f,
				2.1f
			};
			pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.DashCap.Round);
			break;
		case Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.SquareDot:
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			break;
		}
		return pen;
	}

	public System.Drawing.Drawing2D.GraphicsPath BuildClipPath(System.Collections.Generic.List<Cyledex.Documents.ObjectModel.Shapes.Path> paths, Cyledex.Documents.ObjectModel.Shapes.Shape shape, bool flipHorizontal, bool flipVertical, double left, double top, double width, double height)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		for (int i = 0; i < paths.Count; i++)
		{
			System.Drawing.Drawing2D.GraphicsPath path = BuildPath(paths[i], shape, flipHorizontal, flipVertical, left, top, width, height);
			// connect false keeps each path's figures separate, with no joining line between
			// paths.
			graphicsPath.AddPath(path, connect: false);
		}
		return graphicsPath;
	}

	public System.Drawing.Drawing2D.GraphicsPath BuildPath(Cyledex.Documents.ObjectModel.Shapes.Path path, Cyledex.Documents.ObjectModel.Shapes.Shape shape, bool flipHorizontal, bool flipVertical, double left, double top, double width, double height)
	{
		// PathHelper supplies the reference size the path's coordinates are measured in and the
		// scale from it to the box. PathTransform evaluates the path's arguments against the
		// shape. Every point below is evaluated, scaled, offset by left and top, and then flipped
		// within the box.
		PathHelper.GetPathSizeAndScaling(width, height, path, out double referenceWidth, out double referenceHeight, out double scaleX, out double scaleY);
		PathTransform transform = new PathTransform(shape, left, top, width, height, referenceWidth, referenceHeight);
		double currentX = left + transform.Transform(path.StartingPointX) * scaleX;
		double currentY = top + transform.Transform(path.StartingPointY) * scaleY;
		PathHelper.FlipPoint(left, top, width, height, ref currentX, ref currentY, flipHorizontal, flipVertical);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// currentX and currentY track the pen position, which is where each line or curve starts.
		graphicsPath.StartFigure();
		for (int i = 0; i < path.Segments.Count; i++)
		{
			Cyledex.Documents.ObjectModel.Shapes.PathSegment pathSegment = path.Segments[i];
			// A close segment ends the current figure, and the next segment begins a new one.
			if (pathSegment is Cyledex.Documents.ObjectModel.Shapes.CloseSegment)
			{
				graphicsPath.CloseFigure();
				continue;
			}
			// A move starts a new figure and moves the pen without drawing.
			if (pathSegment is Cyledex.Documents.ObjectModel.Shapes.MoveToSegment moveToSegment)
			{
				double moveX = left + transform.Transform(moveToSegment.X) * scaleX;
				double moveY = top + transform.Transform(moveToSegment.Y) * scaleY;
				PathHelper.FlipPoint(left, top, width, height, ref moveX, ref moveY, flipHorizontal, flipVertical);
				graphicsPath.StartFigure();
				currentX = moveX;
				currentY = moveY;
				continue;
			}
			if (pathSegment is Cyledex.Documents.ObjectModel.Shapes.LineToSegment lineToSegment)
			{
				double lineX = left + transform.Transform(lineToSegment.X) * scaleX;
				double lineY = top + transform.Transform(lineToSegment.Y) * scaleY;
				PathHelper.FlipPoint(left, top, width, height, ref lineX, ref lineY, flipHorizontal, flipVertical);
				graphicsPath.AddLine((float)currentX, (float)currentY, (float)lineX, (float)lineY);
				currentX = lineX;
				currentY = lineY;
				continue;
			}
			if (pathSegment is Cyledex.Documents.ObjectModel.Shapes.ArcToSegment arcToSegment)
			{
				double radiusX = transform.Transform(arcToSegment.WidthRadius);
				double radiusY = transform.Transform(arcToSegment.HeightRadius);
				double startAngle = transform.Transform(arcToSegment.StartAngle);
				double swingAngle = transform.Transform(arcToSegment.SwingAngle);
				// Angle values beyond ±10 are divided by 60000, so 5400000 becomes 90, while 5
				// stays 5.
				if (startAngle > 10.0 || startAngle < -10.0)
				{
					startAngle /= 60000.0;
				}
				if (swingAngle > 10.0 || swingAngle < -10.0)
				{
					swingAngle /= 60000.0;
				}
				// A swing of exactly 360 becomes 359.95.
				if (swingAngle == 360.0)
				{
					swingAngle -= 0.05;
				}
				// The end angle wraps at 360, so a start of 90 with a swing of 270 ends at 0.
				double endAngle = (startAngle + swingAngle) % 360.0;
				double startRadians = startAngle * System.Math.PI / 180.0;
				double endRadians = endAngle * System.Math.PI / 180.0;
				double swingRadians = swingAngle * System.Math.PI / 180.0;
				// As the additions below show, the corner and end point come back as offsets from
				// the current point. The radii are not shifted by left or top because they are
				// lengths.
				PathHelper.GetEllipseBoundaries(ref radiusX, ref radiusY, ref startRadians, ref endRadians, ref swingRadians, scaleX, scaleY, out var arcX, out var arcY, out var endX, out var endY, out var _, out var _);
				arcX += currentX;
				arcY += currentY;
				endX += currentX;
				endY += currentY;
				startAngle = startRadians * 180.0 / System.Math.PI;
				swingAngle = swingRadians * 180.0 / System.Math.PI;
				// AddArc takes a bounding box and degrees, so the radii are doubled and the angles
				// are converted back from the radians GetEllipseBoundaries may have adjusted.
				graphicsPath.AddArc((float)arcX, (float)arcY, (float)radiusX * 2f, (float)radiusY * 2f, (float)startAngle, (float)swingAngle);
				currentX = endX;
				currentY = endY;
				continue;
			}
			if (pathSegment is Cyledex.Documents.ObjectModel.Shapes.QuadraticBezierToSegment quadraticBezierToSegment)
			{
				double controlX = left + transform.Transform(quadraticBezierToSegment.X1) * scaleX;
				double controlY = top + transform.Transform(quadraticBezierToSegment.Y1) * scaleY;
				double endX = left + transform.Transform(quadraticBezierToSegment.X2) * scaleX;
				double endY = top + transform.Transform(quadraticBezierToSegment.Y2) * scaleY;
				PathHelper.FlipPoint(left, top, width, height, ref controlX, ref controlY, flipHorizontal, flipVertical);
				PathHelper.FlipPoint(left, top, width, height, ref endX, ref endY, flipHorizontal, flipVertical);
				// The quadratic is raised to a cubic with controls two thirds of the way toward
				// the quadratic control point. From (0,0) with control (3,3) to (6,0), the
				// controls are (2,2) and (4,2).
				double control1X = currentX + 2.0 / 3.0 * (controlX - currentX);
				double control1Y = currentY + 2.0 / 3.0 * (controlY - currentY);
				double control2X = endX + 2.0 / 3.0 * (controlX - endX);
				double control2Y = endY + 2.0 / 3.0 * (controlY - endY);
				graphicsPath.AddBezier((float)currentX, (float)currentY, (float)control1X, (float)control1Y, (float)control2X, (float)control2Y, (float)endX, (float)endY);
				currentX = endX;
				currentY = endY;
				continue;
			}
			if (pathSegment is Cyledex.Documents.ObjectModel.Shapes.CubicBezierToSegment cubicBezierToSegment)
			{
				double control1X = left + transform.Transform(cubicBezierToSegment.X1) * scaleX;
				double control1Y = top + transform.Transform(cubicBezierToSegment.Y1) * scaleY;
				double control2X = left + transform.Transform(cubicBezierToSegment.X2) * scaleX;
				double control2Y = top + transform.Transform(cubicBezierToSegment.Y2) * scaleY;
				double endX = left + transform.Transform(cubicBezierToSegment.X3) * scaleX;
				double endY = top + transform.Transform(cubicBezierToSegment.Y3) * scaleY;
				PathHelper.FlipPoint(left, top, width, height, ref control1X, ref control1Y, flipHorizontal, flipVertical);
				PathHelper.FlipPoint(left, top, width, height, ref control2X, ref control2Y, flipHorizontal, flipVertical);
				PathHelper.FlipPoint(left, top, width, height, ref endX, ref endY, flipHorizontal, flipVertical);
				graphicsPath.AddBezier((float)currentX, (float)currentY, (float)control1X, (float)control1Y, (float)control2X, (float)control2Y, (float)endX, (float)endY);
				currentX = endX;
				currentY = endY;
				continue;
			}
			// Any other segment type throws, with the type written into the message.
			throw new System.Exception(string.Format(ResourceStrings.hwa(1626261730), pathSegment.GetType()));
		}
		return graphicsPath;
	}

	/// <summary>
	/// A new graphics container starts from default settings, so each one opened here gets the
	/// page unit and, for bitmaps, the anti-aliasing the page was begun with. Shapes on bitmaps
	/// are anti-aliased like the text: borders are often thinner than a pixel (0.5 pt is 0.67 px
	/// at 96 DPI), and without anti-aliasing libgdiplus drops such a fill whenever it covers no
	/// pixel centre, so table rules went missing.
	/// </summary>
	private void ApplyDrawingSettings()
	{
		pageGraphics.PageUnit = drawingUnit;
		if (pageBitmap != null)
		{
			pageGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		}
	}

	private void GetDeviceScale(out float scaleX, out float scaleY)
	{
		// Off Windows there is no desktop device context (Mono's Graphics.FromHwnd needs an X
		// display) and no gdi32 to read the display scaling from, so EMF pages are recorded with
		// no display scaling there.
		if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
		{
			scaleX = 1f;
			scaleY = 1f;
			return;
		}
		// On Windows, the desktop device context is queried to measure the display scaling.
		System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero);
		System.IntPtr hdc = graphics.GetHdc();
		int desktopWidth = Cyledex.Utilities.NativeMethods.Gdi.GetDeviceCaps(hdc, Cyledex.Utilities.NativeMethods.DeviceCap.DESKTOPHORZRES);
		int desktopHeight = Cyledex.Utilities.NativeMethods.Gdi.GetDeviceCaps(hdc, Cyledex.Utilities.NativeMethods.DeviceCap.DESKTOPVERTRES);
		int horizontalResolution = Cyledex.Utilities.NativeMethods.Gdi.GetDeviceCaps(hdc, Cyledex.Utilities.NativeMethods.DeviceCap.HORZRES);
		int verticalResolution = Cyledex.Utilities.NativeMethods.Gdi.GetDeviceCaps(hdc, Cyledex.Utilities.NativeMethods.DeviceCap.VERTRES);
		int logPixelsX = Cyledex.Utilities.NativeMethods.Gdi.GetDeviceCaps(hdc, Cyledex.Utilities.NativeMethods.DeviceCap.LOGPIXELSX);
		int logPixelsY = Cyledex.Utilities.NativeMethods.Gdi.GetDeviceCaps(hdc, Cyledex.Utilities.NativeMethods.DeviceCap.LOGPIXELSY);
		graphics.ReleaseHdc();
		// The scale is physical desktop pixels over reported resolution, times logical DPI over
		// the Graphics DPI. A desktop 3840 wide reported as 2560, with 96 logical DPI and DpiX 96,
		// gives 1.5; without display scaling it is 1.
		scaleX = (float)desktopWidth / (float)horizontalResolution * logPixelsX / graphics.DpiX;
		scaleY = (float)desktopHeight / (float)verticalResolution * logPixelsY / graphics.DpiY;
	}
}
