/*
 * Renders the pages of a fixed-layout document into image bytes with System.Drawing, producing
 * either a raster image or an EMF+ metafile per page. A caller drives it through IBuilder:
 * BeginPage creates a drawing surface and a Graphics measured in points, the Draw* calls paint
 * onto currentPageGraphics, EndPage encodes the surface into a PageImage, and EndDocument hands
 * the collected pages to the output, optionally merged into one multi-page TIFF. Clip, rotate and
 * scale calls push a GraphicsContainer onto a per-page stack and their Clear counterparts pop it,
 * so they must be paired in last-in, first-out order. Shape paths are evaluated into GraphicsPath
 * objects, and text falls back to drawing glyph outlines when no system font family resolves.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Saving.FixedDocument;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Expressions;
using Cyledex.Toolkit.Fonts;
using Cyledex.Utilities.NativeMethods;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using Brush = Cyledex.Toolkit.Documents.Brush;
using Brushes = Cyledex.Toolkit.Documents.Brushes;
using Color = Cyledex.Toolkit.Documents.Color;
using Font = Cyledex.Toolkit.Fonts.Font;
using FontStyle = Cyledex.Toolkit.Fonts.FontStyle;
using ImageFormat = Cyledex.Toolkit.Documents.ImageFormat;
using LinearGradientBrush = Cyledex.Toolkit.Documents.LinearGradientBrush;
using Path = Cyledex.Toolkit.Documents.Shapes.Path;
using Shape = Cyledex.Toolkit.Documents.Shapes.Shape;

/// <summary>
/// Implements a <see cref="IBuilder"/> for generating fixed layout document images in BMP, GIF, ICO, JPG, PNG, TIFF and EMF formats.
/// </summary>
internal sealed class FixedDocumentImageBuilder2 : IBuilder
{
    /// <summary>
    /// Pages in the order EndPage produced them; EndDocument reads them all at once, so nothing
    /// reaches the output before the document ends.
    /// </summary>
    List<PageImage> images = new List<PageImage>();
    Document document;
    SaveAsImageResult output;
    ImageSaveOptions options;
    /// <summary>
    /// Canvas of the page being drawn, kept from BeginPage so EndPage can stamp the page and
    /// section indexes on the finished image.
    /// </summary>
    PageCanvas pageInfo;
    /// <summary>
    /// Backing stream of the EMF recording, used only when the format is Emf; it is read after the
    /// metafile has been disposed.
    /// </summary>
    System.IO.MemoryStream metafileStream;
    /// <summary>
    /// Raster surface for every format except Emf; created in BeginPage and disposed at the end of
    /// EndPage.
    /// </summary>
    Bitmap bitmap;
    /// <summary>
    /// Target of every drawing call; it is replaced in each BeginPage and disposed in EndPage, so
    /// drawing outside a Begin/EndPage pair has no live surface.
    /// </summary>
    Graphics currentPageGraphics;
    /// <summary>
    /// Saved graphics states for nested clip, rotate and scale calls; recreated empty in each
    /// BeginPage so a page starts with no pending containers.
    /// </summary>
    Stack<GraphicsContainer> stateRestorationStack;
    System.Drawing.Imaging.Metafile metafile;
    /// <summary>
    /// Outline renderer for text whose font family is not installed; created on first need and
    /// reused for later text and pages.
    /// </summary>
    GlyphPathRenderer rsTypeface;

    /// <summary>
    /// Only stores its arguments; no surface exists until BeginPage runs.
    /// </summary>
    public FixedDocumentImageBuilder2(Document document, SaveAsImageResult output, ImageSaveOptions options)
    {
        this.document = document;
        this.output = output;
        this.options = options;
    }

    /// <summary>
    /// Nothing is prepared per document; all surface setup happens per page in BeginPage.
    /// </summary>
    public void BeginDocument()
    {
    }

    /// <summary>
    /// Publishes the pages collected by EndPage. The merge into one TIFF happens only when the
    /// format is Tiff and ProduceSingleMultiPageTiffImage is set; every other case adds each page's
    /// image separately, in page order.
    /// </summary>
    public void EndDocument()
    {
        if (options.ImageFormat == ImageFormat.Tiff && options.ProduceSingleMultiPageTiffImage)
        {
            var image = CreateMultiPageTiffFromImageRange(images);
            output.AddImage(image);
        }
        else
        {
            for (int i = 0; i < images.Count; i++)
            {
                output.AddImage(images[i]);
            }
        }
    }

    /// <summary>
    /// Starts a page: resets the transform stack, builds either a metafile or a bitmap surface
    /// sized to the page, and paints the background. Each BeginPage must be followed by EndPage,
    /// which encodes and releases this surface.
    /// </summary>
    public void BeginPage(PageCanvas format)
    {
        pageInfo = format;

        //state restoration related handling
        stateRestorationStack = new Stack<GraphicsContainer>();

        // EMF branch: drawing is recorded into an EMF+ metafile held in memory rather than
        // rasterized.
        if (options.ImageFormat == ImageFormat.Emf)
        {
            this.metafileStream = new System.IO.MemoryStream();

            // The 1×1 bitmap exists only to supply a reference device context to the Metafile
            // constructor; its handle is released right after the metafile is created.
            using (var bmpTest = new Bitmap(1, 1))
            {
                using (var graphicsTest = Graphics.FromImage(bmpTest))
                {
                    var pageWidth = Length.FromPoints((float)format.Width);
                    var pageHeight = Length.FromPoints((float)format.MaxHeight);

                    // Page size in inches times the user scale. For a 612 × 792 point page at
                    // ScaleX and ScaleY of 1, the frame is 8.5 × 11 inches.
                    var emfWidth = (float)pageWidth.Inches * options.ScaleX;
                    var emfHeight = (float)pageHeight.Inches * options.ScaleY;

                    // GdiCompatible frame units are hundredths of a millimetre, 2540 per inch, so
                    // an 8.5 inch width becomes a frame width of 21590.
                    var metafileFrame = new RectangleF(0.0f, 0.0f, (emfWidth * 2540f), (emfHeight * 2540f));

                    metafile = new Metafile(metafileStream,
                        graphicsTest.GetHdc(),
                        metafileFrame,
                        MetafileFrameUnit.GdiCompatible,
                        EmfType.EmfPlusOnly);

                    graphicsTest.ReleaseHdc();
                }
            }

            // A Graphics opened on the metafile records each call; setting PageUnit to Point lets
            // document coordinates, which are in points, be used as they are.
            currentPageGraphics = Graphics.FromImage(metafile);

            currentPageGraphics.PageUnit = GraphicsUnit.Point;

            // The recorded coordinates are corrected by the ratio of the metafile's DPI to the
            // Graphics DPI, multiplied by the screen scaling factor from GetDeviceResolutionsHack,
            // and then by the user scale.
            GetDeviceResolutionsHack(out float deviceHResolution, out float deviceVResolution);

            var metafileHeader = metafile.GetMetafileHeader();
            var xCoordinateScalingFactor = ((float)metafileHeader.DpiX / currentPageGraphics.DpiX) * deviceHResolution;
            var yCoordinateScalingFactor = ((float)metafileHeader.DpiY / currentPageGraphics.DpiY) * deviceVResolution;

            currentPageGraphics.ScaleTransform(xCoordinateScalingFactor * options.ScaleX, yCoordinateScalingFactor * options.ScaleY);
        }
        else
        {
            // Bitmap size in pixels is inches × DPI × scale, truncated. A 612 × 792 point page at
            // 96 DPI and scale 1 gives 8.5 × 96 = 816 by 11 × 96 = 1056 pixels.
            var width = Length.FromPoints((float)format.Width);
            var height = Length.FromPoints((float)format.MaxHeight);

            var deviceWidth = (int)((width.Inches * options.DpiX) * options.ScaleX);
            var deviceHeight = (int)((height.Inches * options.DpiY) * options.ScaleY);

            bitmap = new Bitmap(deviceWidth, deviceHeight);
            // Setting the bitmap resolution to the requested DPI makes a point in
            // GraphicsUnit.Point map to the same number of pixels that was used to size the
            // bitmap.
            bitmap.SetResolution(options.DpiX, options.DpiY);

            currentPageGraphics = Graphics.FromImage(bitmap);

            currentPageGraphics.PageUnit = GraphicsUnit.Point;
            currentPageGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            // The user scale is applied on top of the point-to-pixel mapping so drawn content
            // fills the enlarged or reduced bitmap.
            currentPageGraphics.ScaleTransform(options.ScaleX, options.ScaleY);
        }

        // The page background comes from the document's Background property; the options'
        // DefaultPageBackground is used only when the property is absent and that default is not
        // null. If pageColor ends up null, GetBrush turns it into a transparent fill.
        if (!document.TryGetValue3(Document.BackgroundProperty, out Brush pageColor)
            && (options.DefaultPageBackground != null))
        {
            pageColor = options.DefaultPageBackground;
        }

        // Fills the full page width and MaxHeight before any other drawing, so later content sits
        // on top of it.
        this.DrawRectangle(pageColor, 0, 0, (float)format.Width, (float)format.MaxHeight);
    }

    /// <summary>
    /// Encodes the current surface into bytes, releases the surface, and appends a PageImage
    /// carrying the page's indexes.
    /// </summary>
    public void EndPage()
    {

        byte[] imageData;

        // Disposing the Graphics and the Metafile first ends the recording, so the stream holds a
        // complete EMF when its bytes are copied.
        if (options.ImageFormat == ImageFormat.Emf)
        {
            currentPageGraphics.Dispose();
            metafile.Dispose();

            imageData = metafileStream.ToArray();
        }
        else
        {
            ImageCodecInfo pictureFormatEncoder;
            EncoderParameters encoderParameters;
            System.Drawing.Imaging.ImageFormat imageFormat;

            // Each encoder accepts different parameters: JPEG takes quality and color depth, PNG
            // takes color depth, TIFF takes color depth and compression, and BMP, GIF and Icon are
            // saved with no parameters.
            var encoderParametersList = new List<EncoderParameter>();

            var canPassColorDepthParameter = false;
            var canPassCompressionParameter = false;
            var canPassQualityParameter = false;

            switch (options.ImageFormat)
            {
                case ImageFormat.Bmp:
                    imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                    break;
                case ImageFormat.Gif:
                    imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
                    break;
                case ImageFormat.Icon:
                    imageFormat = System.Drawing.Imaging.ImageFormat.Icon;
                    break;
                case ImageFormat.Jpeg:
                    imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                    canPassColorDepthParameter = true;
                    canPassQualityParameter = true;
                    break;
                case ImageFormat.Png:
                    imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                    canPassColorDepthParameter = true;
                    break;
                case ImageFormat.Tiff:
                    imageFormat = System.Drawing.Imaging.ImageFormat.Tiff;
                    canPassColorDepthParameter = true;
                    canPassCompressionParameter = true;
                    break;
                default:
                    // Any other format value, including Emf which is handled above, stops the
                    // export with an exception whose message names the format.
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443603), options.ImageFormat));
            }

            // Picks the installed GDI+ encoder whose FormatID matches the format GUID;
            // FirstOrDefault yields null when none matches.
            pictureFormatEncoder = ImageCodecInfo.GetImageEncoders().Where(codec => codec.FormatID == imageFormat.Guid).FirstOrDefault();

            //encoderParameters are used to pass quality, color depth and compression parameters
            if (canPassQualityParameter)
            {
                encoderParametersList.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, Convert.ToInt64(options.Quality)));
            }

            // Color depth is passed only when it differs from Default, as the enum's numeric value
            // converted to a long.
            if (canPassColorDepthParameter &&
                this.options.ColorDepth != ImageColorDepth.Default)
            {
                encoderParametersList.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, Convert.ToInt64(options.ColorDepth)));
            }

            if (canPassCompressionParameter)
            {
                long? compressionArgument;

                // Maps the option to GDI+ compression values; MacintoshPackBits is written with
                // the RLE value, and an unlisted value adds no compression parameter so the
                // encoder's default applies.
                switch (options.TiffCompression)
                {
                    case TiffCompression.None:
                        compressionArgument = (long)EncoderValue.CompressionNone;
                        break;
                    case TiffCompression.Ccitt3:
                        compressionArgument = (long)EncoderValue.CompressionCCITT3;
                        break;
                    case TiffCompression.Ccitt4:
                        compressionArgument = (long)EncoderValue.CompressionCCITT4;
                        break;
                    case TiffCompression.Lzw:
                        compressionArgument = (long)EncoderValue.CompressionLZW;
                        break;
                    case TiffCompression.MacintoshPackBits:
                        compressionArgument = (long)EncoderValue.CompressionRle;
                        break;
                    default:
                        compressionArgument = null;
                        break;
                }

                if (compressionArgument.HasValue)
                {
                    encoderParametersList.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, compressionArgument.Value));
                }
            }

            // Stays null when no parameter applies, so Save uses the encoder's defaults and the
            // finally block's conditional dispose does nothing.
            encoderParameters = null;

            try
            {
                if (encoderParametersList.Count > 0)
                {
                    // Copies the collected parameters into the fixed-size EncoderParameters array
                    // that Bitmap.Save expects.
                    encoderParameters = new EncoderParameters(encoderParametersList.Count);
                    for (int i = 0; i < encoderParametersList.Count; i++)
                    {
                        encoderParameters.Param[i] = encoderParametersList[i];
                    }
                }

                using (var outStream = new System.IO.MemoryStream())
                {
                    bitmap.Save(outStream, pictureFormatEncoder, encoderParameters);
                    imageData = outStream.ToArray();
                }
            }
            finally
            {
                // Runs even when Save throws: each parameter, the container, the Graphics and the
                // bitmap are disposed, so no page surface outlives its EndPage call.
                if (encoderParametersList.Count > 0)
                {
                    for (int i = encoderParametersList.Count - 1; i >= 0; i--)
                    {
                        encoderParametersList[i].Dispose();
                        encoderParametersList[i] = null;
                    }
                }

                encoderParameters?.Dispose();

                currentPageGraphics?.Dispose();
                bitmap?.Dispose();
            }
        }

        // Page index, section page index and starting section are taken from the canvas given to
        // BeginPage, tying the image back to its place in the document.
        PageImage pageImage = new PageImage(pageInfo.PageIndex, pageInfo.SectionPageIndex, pageInfo.StartingSection, imageData);
        images.Add(pageImage);
    }

    /// <summary>
    /// Builds the parameter set for one step of writing a multi-frame TIFF: a SaveFlag chosen by
    /// stage (SaveFlush gives MultiFrame, SaveFlushPartial gives FrameDimensionPage, SaveAdd gives
    /// Flush) plus the compression option. The caller owns the result and releases it with
    /// DisposeEncoderParameters.
    /// </summary>
    private EncoderParameters GetImageSaveAddParams(TiffFrameStage tiffSaveAddImageFlags)
    {
        var lst = new List<EncoderParameter>();

        switch (tiffSaveAddImageFlags)
        {
            case TiffFrameStage.SaveFlush:
                lst.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame));
                break;
            case TiffFrameStage.SaveFlushPartial:
                lst.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage));
                break;
            case TiffFrameStage.SaveAdd:
                lst.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush));
                break;
        }

        // Same compression mapping as in EndPage, so the combined TIFF is written with the
        // compression chosen for single pages.
        long? compressionArgument;

        switch (options.TiffCompression)
        {
            case TiffCompression.None:
                compressionArgument = (long)EncoderValue.CompressionNone;
                break;
            case TiffCompression.Ccitt3:
                compressionArgument = (long)EncoderValue.CompressionCCITT3;
                break;
            case TiffCompression.Ccitt4:
                compressionArgument = (long)EncoderValue.CompressionCCITT4;
                break;
            case TiffCompression.Lzw:
                compressionArgument = (long)EncoderValue.CompressionLZW;
                break;
            case TiffCompression.MacintoshPackBits:
                compressionArgument = (long)EncoderValue.CompressionRle;
                break;
            default:
                compressionArgument = null;
                break;
        }

        if (compressionArgument.HasValue)
        {
            lst.Add(new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, compressionArgument.Value));
        }

        var encoderParameters = new EncoderParameters(lst.Count);
        for (int i = 0; i < lst.Count; i++)
        {
            encoderParameters.Param[i] = lst[i];
        }

        return encoderParameters;
    }

    /// <summary>
    /// Disposes each non-null parameter, clearing its slot, and then the container; a null argument
    /// is ignored. If Param is null, the lifted comparison with a null length is false and the loop
    /// body never runs.
    /// </summary>
    private void DisposeEncoderParameters(EncoderParameters encoderParameters)
    {
        if (encoderParameters != null)
        {
            int i = 0;

            while (i < encoderParameters.Param?.Length)
            {
                if (encoderParameters.Param[i] != null)
                {
                    encoderParameters.Param[i].Dispose();
                    encoderParameters.Param[i] = null;
                }

                i++;
            }

            encoderParameters.Dispose();
        }
    }

    /// <summary>
    /// Merges page images into one TIFF by appending every frame of every page. A single page is
    /// returned as it is, without decoding or re-encoding.
    /// </summary>
    private PageImage CreateMultiPageTiffFromImageRange(IList<PageImage> images)
    {
        //PLEASE NOTE! 
        //A TIFF format image with multiple pages (frames) is made by concatenating inner images.
        //However the method Bitmap.SaveAdd works properly if the bitmap is created from an inner TIFF image (and not from a different format with the same encoding, such as GIF),
        //even if we are providing the TIFF encoder as a parameter.

        if (images.Count == 1)
        {
            return images[0];
        }

        Bitmap multiPageBitmap = null;

        // The TIFF encoder is looked up once and used for the first frame; later frames go through
        // SaveAdd on the same bitmap.
        var pictureFormatEncoder = ImageCodecInfo.GetImageEncoders().Where(codec => codec.FormatID == System.Drawing.Imaging.ImageFormat.Tiff.Guid).FirstOrDefault();

        // All three parameter sets are created before the try so the finally block can dispose
        // each of them whatever happens while saving.
        var louncherEncoderParams = GetImageSaveAddParams(TiffFrameStage.SaveFlush);
        var appendEncoderParams = GetImageSaveAddParams(TiffFrameStage.SaveFlushPartial);
        var finalEncoderParams = GetImageSaveAddParams(TiffFrameStage.SaveAdd);

        byte[] combinedImage;

        try
        {
            multiPageBitmap = null;

            using (var ms = new System.IO.MemoryStream())
            {
                for (int i = 0; i < images.Count; i++)
                {
                    // Each page is decoded from its stored bytes, and every frame of every frame
                    // dimension is visited, so a page that already holds several frames
                    // contributes all of them.
                    using (var rawBmp = new System.IO.MemoryStream(images[i].Data))
                    using (var image = System.Drawing.Image.FromStream(rawBmp))
                    {
                        foreach(var guid in image.FrameDimensionsList)
                        {
                            var dimension = new FrameDimension(guid);

                            var frameCount = image.GetFrameCount(dimension);
                            for (var n = 0; n < frameCount; n++)
                            {
                                image.SelectActiveFrame(dimension, n);

                                // The first frame starts the file: it is re-encoded as TIFF and
                                // reloaded so multiPageBitmap is TIFF-based, then saved into ms
                                // with the MultiFrame flag. Every later frame is appended with
                                // SaveAdd.
                                if (multiPageBitmap == null)
                                {
                                    using (var msLauncher = new System.IO.MemoryStream())
                                    {
                                        image.Save(msLauncher, System.Drawing.Imaging.ImageFormat.Tiff);
                                        multiPageBitmap = (Bitmap)System.Drawing.Image.FromStream(msLauncher);
                                        multiPageBitmap.Save(ms, pictureFormatEncoder, louncherEncoderParams); //saves composed TIFF image (i.e. including all inner images)
                                    }
                                }
                                else
                                {
                                    multiPageBitmap.SaveAdd(image, appendEncoderParams);
                                }
                            }
                        }
                    }
                }

                // The final SaveAdd with the Flush flag closes the multi-frame file; ms holds the
                // complete TIFF only after this call, so it must come before ToArray.
                multiPageBitmap.SaveAdd(finalEncoderParams);

                combinedImage = ms.ToArray();
            }
        }
        finally
        {
            if (multiPageBitmap != null)
            {
                multiPageBitmap.Dispose();
                multiPageBitmap = null;
            }

            DisposeEncoderParameters(louncherEncoderParams);
            louncherEncoderParams = null;

            DisposeEncoderParameters(appendEncoderParams);
            appendEncoderParams = null;

            DisposeEncoderParameters(finalEncoderParams);
            finalEncoderParams = null;
        }

        // The combined image takes the indexes of the first page in the list.
        return new PageImage(images[0].PageIndex, images[0].RelatedSectionPageIndex, images[0].RelatedDocumentSection, combinedImage);
    }

    public void AddBookmark(string text, OutlineLevel level)
    {
        //do nothing. not applicable for image builder/writer.
    }

    /// <summary>
    /// Lines are always drawn with a solid pen, whatever dash style the caller uses elsewhere.
    /// </summary>
    public void DrawLine(Brush strokeBrush, double strokeThickness, double startX, double startY, double endX, double endY)
    {
        var pen = GetPenFromBrush(strokeBrush, strokeThickness, ShapeBorderDashType.Solid);
        currentPageGraphics.DrawLine(pen, (float)startX, (float)startY, (float)endX, (float)endY);
    }

    /// <summary>
    /// Fill only, with no border; default bounds are passed because GetBrush uses bounds only to
    /// place gradient end points.
    /// </summary>
    public void DrawRectangle(Brush brush, double x, double y, double width, double height)
    {
        currentPageGraphics.FillRectangle(GetBrush(brush, default(RectangleF)), (float)x, (float)y, (float)width, (float)height);
    }

    /// <summary>
    /// Fills first and then strokes, so the border is painted over the fill and, as GDI+ centres
    /// pen strokes on the edge, straddles the rectangle's outline.
    /// </summary>
    public void DrawRectangle(Brush fillBrush, Brush borderBrush, double borderThickness, double x, double y, double width, double height)
    {
        currentPageGraphics.FillRectangle(GetBrush(fillBrush, default(RectangleF)), (float)x, (float)y, (float)width, (float)height);
        currentPageGraphics.DrawRectangle(GetPenFromBrush(borderBrush, borderThickness, ShapeBorderDashType.Solid), (float)x, (float)y, (float)width, (float)height);
    }

    /// <summary>
    /// Converts each path of the shape into a GraphicsPath placed in the given box. The fill comes
    /// from RenderingHelper for that path, and its gradient spans the shape's box; the stroke is
    /// drawn only when the path has a stroke and strokeBrush is not null. A shape with no Paths
    /// draws nothing.
    /// </summary>
    public void DrawGeometryShape(Shape shape, Brush fillBrush, Brush strokeBrush, double strokeThickness, ShapeBorderDashType borderDashType, bool isFlipHorizontally, bool isFlipVertically, double x, double y, double width, double height)
    {
        if (shape.Paths == null)
            return;

        foreach (var path in shape.Paths)
        {
            var gPath = BuildPathGraphics(path, shape, isFlipHorizontally, isFlipVertically, x, y, width, height);
            var gBrush = RenderingHelper.GetGraphicsPathFillFromShapeFill(path, fillBrush);
            Pen gPen;
            if (path.HasStroke && strokeBrush != null)
            {
                gPen = GetPenFromBrush(strokeBrush, strokeThickness, borderDashType);
            }
            else
            {
                gPen = null;
            }

            if (gBrush != null)
                currentPageGraphics.FillPath(GetBrush(gBrush, RectangleF.FromLTRB((float)x, (float)y, (float)(x + width), (float)(y + height))), gPath);

            if (gPen != null)
                currentPageGraphics.DrawPath(gPen, gPath);
        }
    }

    /// <summary>
    /// Paints a border by clipping to a frame of four rectangles and filling inside it. For x = 0,
    /// y = 0, width 100, height 50 and thickness 4: left strip 0..4 full height, top strip 4..96 by
    /// 0..4, right strip 96..100 full height, bottom strip 4..96 by 46..50.
    /// </summary>
    public void DrawBorder(Brush borderBrush, double x, double y, double width, double height, double borderThickness, ShapeBorderJointType borderJoinType)
    {
        var clipPath = new GraphicsPath();
        clipPath.AddRectangle(new RectangleF((float)x, (float)y, (float)borderThickness, (float)height));
        clipPath.AddRectangle(new RectangleF((float)(x + borderThickness), (float)y, (float)(width - borderThickness * 2), (float)borderThickness));
        clipPath.AddRectangle(new RectangleF((float)(x + width - borderThickness), (float)y, (float)borderThickness, (float)height));
        clipPath.AddRectangle(new RectangleF((float)(x + borderThickness), (float)(y + height - borderThickness), (float)(width - borderThickness * 2), (float)borderThickness));

        // The saved state is restored at the end so the extra clip does not leak into later
        // drawing.
        var state = currentPageGraphics.Save();
        currentPageGraphics.IntersectClip(new Region(clipPath));
        switch (borderJoinType)
        {
            // Round and every unlisted join type fill the whole box, so within the frame clip the
            // corners come out square.
            case ShapeBorderJointType.Round:
                currentPageGraphics.FillRectangle(GetBrush(borderBrush, default(RectangleF)), (float)x, (float)y, (float)width, (float)height);
                break;
            case ShapeBorderJointType.Bevel:
                // Bevel fills an octagon whose corners are cut by half the border thickness; with
                // thickness 4 and the box above, the outline runs from (0,48) up to (0,2), then
                // (2,0) across to (98,0) and around.
                var corner = borderThickness / 2;
                var path = new GraphicsPath();
                path.AddLines(new PointF[]{
                    new PointF((float)x, (float)(y + height - corner)), new PointF((float)x, (float)(y + corner)),
                    new PointF((float)(x + corner), (float)y), new PointF((float)(x + width - corner), (float)y),
                    new PointF((float)(x + width), (float)(y + corner)), new PointF((float)(x + width), (float)(y + height - corner)),
                    new PointF((float)(x + width - corner), (float)(y + height)), new PointF((float)(x + corner), (float)(y + height))});
                currentPageGraphics.FillPath(GetBrush(borderBrush, default(RectangleF)), path);
                break;
            default:
                currentPageGraphics.FillRectangle(GetBrush(borderBrush, default(RectangleF)), (float)x, (float)y, (float)width, (float)height);
                break;
        }
        currentPageGraphics.Restore(state);
    }

    /// <summary>
    /// Narrows drawing to a rectangle. The clip intersects with the current one, so nested calls
    /// only shrink the visible area; the state before the call is pushed and comes back when
    /// ClearClipRegion pops it.
    /// </summary>
    public void SetClipRegion(double x, double y, double width, double height, bool isForHeaderOrFooter = false)
    {
        this.stateRestorationStack.Push(currentPageGraphics.BeginContainer());
        currentPageGraphics.PageUnit = GraphicsUnit.Point;
        currentPageGraphics.IntersectClip(RectangleF.FromLTRB((float)x, (float)y, (float)(x + width), (float)(y + height)));
    }

    public void SetClipRegion(List<Path> freeFormPaths, Path parentGroupShapePath, Shape parentGroupShape, double x, double y, double width, double height, bool isForHeaderOrFooter = false)
    {
        // Works on a copy so adding the helper rectangle leaves the caller's list unchanged.
        var paths = new List<Path>(freeFormPaths);

        if (isForHeaderOrFooter)
        {
            //go around "Do not allow shapes from body to appear in header/footer area" header/footer setting
            //by first clipping the area with the entire clipping path pasted away over the word document size

            var rectangleBeyondPage = new Path();
            // The helper square spans ±100000 points on each axis, far larger than any page.
            rectangleBeyondPage.StartingPointX = Argument.Literal(-100000d);
            rectangleBeyondPage.StartingPointY = Argument.Literal(-100000d);
            rectangleBeyondPage.Segments.Add(new LineToSegment(Argument.Literal(100000d), Argument.Literal(-100000d)));
            rectangleBeyondPage.Segments.Add(new LineToSegment(Argument.Literal(100000d), Argument.Literal(100000d)));
            rectangleBeyondPage.Segments.Add(new LineToSegment(Argument.Literal(-100000d), Argument.Literal(100000d)));

            // Added as one more figure of the same clip path; a new GraphicsPath fills in
            // alternate mode, so areas covered by both the square and a freeform path fall outside
            // the resulting region.
            paths.Add(rectangleBeyondPage);
        }

        this.stateRestorationStack.Push(currentPageGraphics.BeginContainer());
        // The clip path is built without flips, using the group shape's formulas and the given
        // box.
        currentPageGraphics.IntersectClip(new Region(BuildClipPath(paths, parentGroupShape, false, false, x, y, width, height)));
    }

    /// <summary>
    /// Ends the most recent container, undoing whatever call pushed it. Clip, suspend, rotate and
    /// scale share one stack, so this undoes the last of those calls, whichever it was.
    /// </summary>
    public void ClearClipRegion()
    {
        currentPageGraphics.EndContainer(this.stateRestorationStack.Pop());
    }

    /// <summary>
    /// Pushes a container and clips it to the rectangle from the page origin to 100000 points;
    /// undone by the next pop of the shared stack.
    /// </summary>
    public void SuspendClipRegion()
    {
        this.stateRestorationStack.Push(currentPageGraphics.BeginContainer());
        currentPageGraphics.PageUnit = GraphicsUnit.Point;
        currentPageGraphics.IntersectClip(RectangleF.FromLTRB(0.0f, 0.0f, (float)100000, (float)100000));
    }

    /// <summary>
    /// Rotates about (x, y) by moving that point to the origin, rotating and moving back. Radians
    /// become degrees: π/2 gives 90.
    /// </summary>
    public void SetRotateTransform(double angleInRadians, double x, double y)
    {
        this.stateRestorationStack.Push(currentPageGraphics.BeginContainer());
        currentPageGraphics.PageUnit = GraphicsUnit.Point;
        currentPageGraphics.TranslateTransform((float)x, (float)y);
        currentPageGraphics.RotateTransform((float)(angleInRadians * 180.0 / Math.PI));
        currentPageGraphics.TranslateTransform(-(float)x, -(float)y);
    }

    public void ClearRotateTransform()
    {
        currentPageGraphics.EndContainer(this.stateRestorationStack.Pop());
    }

    /// <summary>
    /// Scales about (scaleAtX, scaleAtY). With scaleX 2 at (10, 0), a point at x = 15 is drawn at
    /// 10 + 2 × 5 = 20.
    /// </summary>
    public void SetScaleAtTransform(double scaleX, double scaleY, double scaleAtX, double scaleAtY)
    {
        this.stateRestorationStack.Push(currentPageGraphics.BeginContainer());
        currentPageGraphics.PageUnit = GraphicsUnit.Point;
        currentPageGraphics.TranslateTransform((float)scaleAtX, (float)scaleAtY);
        currentPageGraphics.ScaleTransform((float)scaleX, (float)scaleY);
        currentPageGraphics.TranslateTransform(-(float)scaleAtX, -(float)scaleAtY);
    }

    public void ClearScaleTransform()
    {
        currentPageGraphics.EndContainer(this.stateRestorationStack.Pop());
    }

    /// <summary>
    /// Draws a text run starting at (x, y). When font.Scaling is not 1 the whole run is drawn
    /// inside a horizontal scale about (x, y), which is popped again at the end; measured widths
    /// are divided by Scaling to give lengths in that scaled space.
    /// </summary>
    public void DrawString(string text, Font font, Brush foreColor, Brush strikethroughColor, double x, double y, bool rightToLeft = false)
    {
        if (font.Scaling != 1.0)
            SetScaleAtTransform(font.Scaling, 1.0, x, y);

        // Underline and strikeout are left out of the GDI+ font and drawn as rectangles instead; a
        // null result sends drawing through the glyph outline renderer.
        var fnt = GetDrawingFont(font, true);

        // A missing foreground color is drawn as black.
        if (foreColor == null)
            foreColor = Brushes.Black; //not specified

        var brush = GetBrush(foreColor, default(RectangleF));
        var strikethroughBrush = GetBrush(strikethroughColor, default(RectangleF));

        // Typographic format without extra padding, with trailing spaces measured; right-to-left
        // text is aligned Far so the run ends at x.
        var stringFormat = StringFormat.GenericTypographic;
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

        if (rightToLeft)
            stringFormat.Alignment = StringAlignment.Far;
        else
            stringFormat.Alignment = StringAlignment.Near;

        // With no spacing and no kerning the run is drawn in one call, and any underline or
        // strikeout is drawn once across the measured width of the whole string.
        if (font.Spacing == 0.0 && font.Kerning == false)
        {
            //input sentence as-is if no spacing has been applied and kerning is disabled
            DrawStringInternal(text, font, fnt, brush, x, y, stringFormat);

            if ((font.Style & (FontStyle.Underline | FontStyle.Strikeout)) != 0)
            {
                var strWidth = font.MeasureStringWidth(text) / font.Scaling;
                DrawUnderlineAndStrikethroughLines(font, brush, strikethroughBrush, x, y, strWidth);
            }
        }
        else //apply tracking and/or kerning
        {
            // Otherwise each code point is drawn on its own and advanced by its measured width,
            // with the kerning distance added before every character but the first. If the first
            // character measures 7 and kerning returns -1 with Scaling 1, the second starts at x +
            // 6.
            var chars = UnicodeChar.ConvertStringToUtf32CodePoints(text);

            var startPositionX = x;

            var isKerningApplicable = font.Kerning;

            // Zero marks that no character precedes; a U+0000 in the text likewise gets no kerning
            // for the character that follows it.
            int prevChar = 0; //null

            for (var i = 0; i < chars.Length; i++)
            {
                if (isKerningApplicable)
                {
                    if (prevChar != 0)
                        startPositionX += font.GetKerningDistance(prevChar, chars[i]) / font.Scaling;
                }

                var tmp = char.ConvertFromUtf32(chars[i]);
                DrawStringInternal(tmp, font, fnt, brush, startPositionX, y, stringFormat);

                var charWidth = font.MeasureStringWidth(tmp) / font.Scaling;
                // Lines are drawn per character, each as wide as that character, so they do not
                // cover a kerning gap.
                DrawUnderlineAndStrikethroughLines(font, brush, strikethroughBrush, startPositionX, y, charWidth);

                prevChar = chars[i];

                startPositionX += charWidth;
            }
        }

        if (font.Scaling != 1.0)
            ClearScaleTransform();
    }

    /// <summary>
    /// Draws with the GDI+ font when one resolved; otherwise the shared outline renderer is created
    /// on first use and paints the glyphs itself. The GDI+ path shifts y up by the font's vertical
    /// offset before drawing.
    /// </summary>
    private void DrawStringInternal(string text, Font font, System.Drawing.Font fnt, System.Drawing.Brush brush, double x, double y, StringFormat stringFormat)
    {
        if (fnt == null)
        {
            if (rsTypeface == null)
            {
                rsTypeface = new GlyphPathRenderer();
            }

            rsTypeface.RenderText(currentPageGraphics, text, font, brush, x, y);
        }
        else
        {
            currentPageGraphics.DrawString(text, fnt, brush, new PointF((float)x, (float)(y - font.GetVerticalOffset())), stringFormat);
        }
    }

    /// <summary>
    /// Converts typeface metrics from font units to points as font height × metric ÷ CellSpace,
    /// then draws filled rectangles above y by that offset. With height 12, UnderlinePosition -100
    /// and CellSpace 1200, the offset is -1, so the underline sits 1 point below y.
    /// </summary>
    private void DrawUnderlineAndStrikethroughLines(Font font, System.Drawing.Brush foreColor, System.Drawing.Brush strikethroughBrush, double startPositionX, double y, double strWidth)
    {
        var fontHeight = font.GetHeight();
        if ((font.Style & FontStyle.Underline) == FontStyle.Underline)
        {
            var underlinePosition = (fontHeight * font.Typeface.Metrics.UnderlinePosition) / font.CellSpace;
            var underlineThickness = (fontHeight * font.Typeface.Metrics.UnderlineThickness) / font.CellSpace;

            currentPageGraphics.FillRectangle(strikethroughBrush, (float)startPositionX, (float)(y - underlinePosition), (float)strWidth, (float)underlineThickness);
        }

        if ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
        {
            var strikethroughPosition = (fontHeight * font.Typeface.Metrics.StrikethroughPosition) / font.CellSpace;
            var strikethroughThickness = (fontHeight * font.Typeface.Metrics.StrikethroughThickness) / font.CellSpace;

            currentPageGraphics.FillRectangle(foreColor, (float)startPositionX, (float)(y - strikethroughPosition), (float)strWidth, (float)strikethroughThickness);
        }
    }

    /// <summary>
    /// Draws nothing, so runs of empty space get no strikethrough on image output.
    /// </summary>
    public void DrawEmptySpaceString(double emptySpaceLength, Font font, Brush strikethroughColor, double startPositionX, double y, bool rightToLeft = false)
    {
    }

    /// <summary>
    /// Decodes the stored image bytes and stretches the picture into the given box.
    /// </summary>
    public void DrawImage(ImageInfo imageInfo, string imgFileName, double x, double y, double width, double height)
    {
        using (var output = new System.IO.MemoryStream(imageInfo.Data))
        using (var img = System.Drawing.Image.FromStream(output))
        {
            currentPageGraphics.DrawImage(img, (float)x, (float)y, (float)width, (float)height);
        }
    }

    public void AddHyperlink(HyperlinkInfo hyperlinkInfo, double x, double y, double width, double height)
    {
        //do nothing. not applicable for image builder/writer.
    }

    /// <summary>
    /// Maps bold and italic always, and strikeout and underline only when
    /// ignoreUnderLineAndStrikeout is false; DrawString passes true. Size is given in the page
    /// unit, which is points, and null is returned when the family is not found.
    /// </summary>
    private System.Drawing.Font GetDrawingFont(Font font, bool ignoreUnderLineAndStrikeout)
    {
        var fontStyle = System.Drawing.FontStyle.Regular;

        if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
            fontStyle |= System.Drawing.FontStyle.Bold;
        if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
            fontStyle |= System.Drawing.FontStyle.Italic;
        if ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout && !ignoreUnderLineAndStrikeout)
            fontStyle |= System.Drawing.FontStyle.Strikeout;
        if ((font.Style & FontStyle.Underline) == FontStyle.Underline && !ignoreUnderLineAndStrikeout)
            fontStyle |= System.Drawing.FontStyle.Underline;

        var fontFamily = FontFamilyResolver.GetFontFamily(font.FontFamily);

        if (fontFamily == null) //fallback to manual rendering, if the font is not present in the system
            return null;

        return new System.Drawing.Font(fontFamily, (float)font.Size, fontStyle, currentPageGraphics.PageUnit);
    }

    /// <summary>
    /// Converts a document brush to a GDI+ brush. A linear gradient keeps only its first and last
    /// stops and runs diagonally from the top-left to the bottom-right of bounds; any other brush
    /// type, or null, becomes transparent.
    /// </summary>
    private static System.Drawing.Brush GetBrush(Brush brush, RectangleF bounds)
    {
        var solidColorBrush = brush as SolidColorBrush;
        if (solidColorBrush != null)
        {
            Color color = solidColorBrush.Color;
            return new System.Drawing.SolidBrush(color.ToSystemDrawingColor());
        }

        var linearGradientBrush = brush as LinearGradientBrush;
        if (linearGradientBrush != null)
        {
            var startColor = linearGradientBrush.GradientStops.First().Color;
            var endColor = linearGradientBrush.GradientStops.Last().Color;

            return new System.Drawing.Drawing2D.LinearGradientBrush(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Bottom),
                startColor.ToSystemDrawingColor(), endColor.ToSystemDrawingColor());
        }

        return new System.Drawing.SolidBrush(System.Drawing.Color.Transparent);
    }

    /// <summary>
    /// Builds a pen of the given thickness. Zero thickness or a transparent solid color gives a
    /// transparent pen, and a non-solid brush is drawn black.
    /// </summary>
    private static System.Drawing.Pen GetPenFromBrush(Brush brush, double borderThickness, ShapeBorderDashType dashType)
    {
        if (borderThickness == 0.0)
        {
            return new System.Drawing.Pen(System.Drawing.Color.Transparent, (float)borderThickness);
        }

        System.Drawing.Pen pen;

        var solidColorBrush = brush as SolidColorBrush;
        if (solidColorBrush != null)
        {
            Color color = solidColorBrush.Color;

            if (color.IsTransparent())
            {
                return new System.Drawing.Pen(System.Drawing.Color.Transparent, (float)borderThickness);
            }

            pen = new System.Drawing.Pen(color.ToSystemDrawingColor(), (float)borderThickness);
        }
        else
        {
            pen = new System.Drawing.Pen(System.Drawing.Color.Black, (float)borderThickness);
        }


        switch (dashType)
        {
            case ShapeBorderDashType.Dash:
                pen.DashStyle = DashStyle.Dash;
                break;
            case ShapeBorderDashType.DashDot:
                pen.DashStyle = DashStyle.DashDot;
                break;
            // LongDashDotDot maps to the plain dash-dot-dot style.
            case ShapeBorderDashType.LongDashDotDot:
                pen.DashStyle = DashStyle.DashDotDot;
                break;
            case ShapeBorderDashType.RoundDot:
                // Round dots come from a near-zero dash with round caps; GDI+ measures dash
                // lengths in multiples of the pen width, so the gaps grow with thickness.
                pen.DashPattern = new float[] { 1e-06f, 2.1f };
                pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
                break;
            case ShapeBorderDashType.SquareDot:
                pen.DashStyle = DashStyle.Dot;
                break;
        }

        return pen;
    }

    /// <summary>
    /// Merges the outline of every path into one GraphicsPath, adding each as separate figures so
    /// no line joins one path to the next.
    /// </summary>
    public GraphicsPath BuildClipPath(List<Path> paths, Shape parentShape, bool isFlipHorizontally, 
        bool isFlipVertically, double x, double y, double width, double height)
    {
        var shapePath = new GraphicsPath();

        for (int i = 0; i < paths.Count; i++)
        {
            var path = BuildPathGraphics(paths[i], parentShape, isFlipHorizontally, isFlipVertically, x, y, width, height);
            shapePath.AddPath(path, false);
        }

        return shapePath;
    }


    /// <summary>
    /// Evaluates a shape path into page coordinates. Each value comes from the formula engine in
    /// the path's coordinate system, is multiplied by the horizontal or vertical multiplier, offset
    /// by x or y, then flipped within the box. nextX and nextY track the current point that the
    /// next segment starts from.
    /// </summary>
    public GraphicsPath BuildPathGraphics(Path path, Shape parentShape, bool isFlipHorizontally, 
        bool isFlipVertically, double x, double y, double width, double height)
    {
        var gPath = new GraphicsPath();

        gPath.StartFigure();

        double coordinateWidth, coordinateHeight, horizontalMultiplier, verticalMultiplier;
        RenderingHelper.GetShapePathCoordinateSystemProperties(width, height, path,
            out coordinateWidth, out coordinateHeight, out horizontalMultiplier, out verticalMultiplier);

        var engine = new FormulaExecutionEngine(parentShape, x, y, width, height, coordinateWidth, coordinateHeight);

        var nextX = x + (engine.CalculateValue(path.StartingPointX) * horizontalMultiplier);
        var nextY = y + (engine.CalculateValue(path.StartingPointY) * verticalMultiplier);

        RenderingHelper.FlipPointHorizontallyOrVertically(
            x, y, width, height, ref nextX, ref nextY, isFlipHorizontally, isFlipVertically);

        for (int i = 0; i < path.Segments.Count; i++)
        {
            var segment = path.Segments[i];

            if (segment is CloseSegment)
            {
                // Close ends the current figure and the next segment starts a new one.
                gPath.CloseFigure();
            }
            else if (segment is MoveToSegment)
            {
                var seg = (MoveToSegment)segment;

                var moveToX = x + (engine.CalculateValue(seg.X) * horizontalMultiplier);
                var moveToY = y + (engine.CalculateValue(seg.Y) * verticalMultiplier);

                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref moveToX, ref moveToY, isFlipHorizontally, isFlipVertically);

                // Starts a new figure at the moved point without drawing a line to it.
                gPath.StartFigure();

                nextX = moveToX;
                nextY = moveToY;
            }
            else if (segment is LineToSegment)
            {
                var seg = (LineToSegment)segment;

                var toX = x + (engine.CalculateValue(seg.X) * horizontalMultiplier);
                var toY = y + (engine.CalculateValue(seg.Y) * verticalMultiplier);

                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref toX, ref toY, isFlipHorizontally, isFlipVertically);

                gPath.AddLine((float)nextX, (float)nextY, (float)toX, (float)toY);

                nextX = toX;
                nextY = toY;
            }
            else if (segment is ArcToSegment)
            {
                var seg = (ArcToSegment)segment;

                var d1 = engine.CalculateValue(seg.WidthRadius);
                var d2 = engine.CalculateValue(seg.HeightRadius);
                var d3 = engine.CalculateValue(seg.StartAngle);
                var d4 = engine.CalculateValue(seg.SwingAngle);

                // Angles outside ±10 are treated as 60000ths of a degree, so 5400000 becomes 90;
                // smaller values are taken as degrees already.
                if ((d3 > 10) || (d3 < -10))
                    d3 = d3 / 60000d;

                if ((d4 > 10) || (d4 < -10))
                    d4 = d4 / 60000d;

                if (d4 == 360d) //For some reason DrawArc method does not work properly when SwipeAngle="360"
                {
                    d4 -= 0.05;
                }

                var startAngleRad = d3 * Math.PI / 180;
                // The end angle is wrapped into one turn; a start of 300 with a sweep of 90 ends
                // at 30 degrees.
                var endAngleRad = ((d3 + d4) % 360) * Math.PI / 180;
                var swingAngleRad = d4 * Math.PI / 180;

                double fx1, fy1, fx2, fy2, height2, length1;
                // The helper adjusts radii and angles for the multipliers and returns offsets from
                // the current point: fx1, fy1 for the arc's bounding box corner and fx2, fy2 for
                // the arc's end. Arc points are not flipped.
                RenderingHelper.ScaleEllipseAndCalculateMetrics(ref d1, ref d2, ref startAngleRad, ref endAngleRad, ref swingAngleRad,
                    horizontalMultiplier, verticalMultiplier,
                    out fx1, out fy1, out fx2, out fy2, out length1, out height2);

                fx1 += nextX;
                fy1 += nextY;
                fx2 += nextX;
                fy2 += nextY;

                d3 = startAngleRad * 180 / Math.PI;
                d4 = swingAngleRad * 180 / Math.PI;

                // AddArc takes the bounding box size, twice each radius, and angles in degrees.
                gPath.AddArc((float)fx1, (float)fy1, (float)d1 * 2, (float)d2 * 2, (float)d3, (float)d4);

                nextX = fx2;
                nextY = fy2;
            }
            else if (segment is QuadraticBezierToSegment)
            {
                var seg = (QuadraticBezierToSegment)segment;

                double x1 = x + (engine.CalculateValue(seg.X1) * horizontalMultiplier);
                double y1 = y + (engine.CalculateValue(seg.Y1) * verticalMultiplier);

                double x2 = x + (engine.CalculateValue(seg.X2) * horizontalMultiplier);
                double y2 = y + (engine.CalculateValue(seg.Y2) * verticalMultiplier);

                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref x1, ref y1, isFlipHorizontally, isFlipVertically);
                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref x2, ref y2, isFlipHorizontally, isFlipVertically);

                // Converts the quadratic to a cubic: each control point lies two thirds of the way
                // from an end point toward the quadratic control point.
                double px1 = nextX + (2.0 / 3.0) * (x1 - nextX);
                double py1 = nextY + (2.0 / 3.0) * (y1 - nextY);

                double px2 = x2 + (2.0 / 3.0) * (x1 - x2);
                double py2 = y2 + (2.0 / 3.0) * (y1 - y2);

                double finalX = x2;
                double finalY = y2;

                gPath.AddBezier((float)nextX, (float)nextY, (float)px1, (float)py1, (float)px2, (float)py2, (float)finalX, (float)finalY);

                nextX = finalX;
                nextY = finalY;
            }
            else if (segment is CubicBezierToSegment)
            {
                var seg = (CubicBezierToSegment)segment;

                var px1 = x + (engine.CalculateValue(seg.X1) * horizontalMultiplier);
                var py1 = y + (engine.CalculateValue(seg.Y1) * verticalMultiplier);

                var px2 = x + (engine.CalculateValue(seg.X2) * horizontalMultiplier);
                var py2 = y + (engine.CalculateValue(seg.Y2) * verticalMultiplier);

                var finalX = x + (engine.CalculateValue(seg.X3) * horizontalMultiplier);
                var finalY = y + (engine.CalculateValue(seg.Y3) * verticalMultiplier);

                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref px1, ref py1, isFlipHorizontally, isFlipVertically);
                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref px2, ref py2, isFlipHorizontally, isFlipVertically);
                RenderingHelper.FlipPointHorizontallyOrVertically(
                    x, y, width, height, ref finalX, ref finalY, isFlipHorizontally, isFlipVertically);

                gPath.AddBezier((float)nextX, (float)nextY, (float)px1, (float)py1, (float)px2, (float)py2, (float)finalX, (float)finalY);

                nextX = finalX;
                nextY = finalY;
            }
            else
            {
                // Any other segment type stops rendering with an exception naming that type.
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197442531), segment.GetType()));
            }
        }

        return gPath;
    }

    /// <summary>
    /// Computes the screen's scaling factor from the desktop device context: physical desktop width
    /// ÷ logical width × LOGPIXELSX ÷ Graphics DPI. A 1920-pixel desktop reported as 1536 logical
    /// at 96 DPI gives 1920 ÷ 1536 × 96 ÷ 96 = 1.25.
    /// </summary>
    private void GetDeviceResolutionsHack(out float deviceHResolution, out float deviceVResolution)
    {
        Graphics graphicsTest = Graphics.FromHwnd(IntPtr.Zero);
        var testHdc = graphicsTest.GetHdc();

        var wDeviceSize = Gdi.GetDeviceCaps(testHdc, DeviceSize.DESKTOPHORZRES);
        var hDeviceSize = Gdi.GetDeviceCaps(testHdc, DeviceSize.DESKTOPVERTRES);
        var wResolutionSize = Gdi.GetDeviceCaps(testHdc, DeviceSize.HORZRES);
        var hResolutionSize = Gdi.GetDeviceCaps(testHdc, DeviceSize.VERTRES);
        var hRes = Gdi.GetDeviceCaps(testHdc, DeviceSize.LOGPIXELSX);
        var vRes = Gdi.GetDeviceCaps(testHdc, DeviceSize.LOGPIXELSY);

        graphicsTest.ReleaseHdc();

        deviceHResolution = ((float)wDeviceSize / (float)wResolutionSize * hRes) / graphicsTest.DpiX;
        deviceVResolution = ((float)hDeviceSize / (float)hResolutionSize * vRes) / graphicsTest.DpiY;
    }

    /// <summary>
    /// Selects which SaveFlag value GetImageSaveAddParams writes for the start, middle or end of a
    /// multi-frame TIFF.
    /// </summary>
    private enum TiffFrameStage
    {
        SaveFlush,
        SaveFlushPartial,
        SaveAdd
    }

    /// <summary>
    /// Paints text from glyph outlines when no system font is available. Outline callbacks append
    /// to path, which BeginGlyph creates and FillGlyph paints, so the callbacks for one glyph must
    /// fall between those two.
    /// </summary>
    internal sealed class GlyphPathRenderer : GlyphOutlineSink
    {
        private Graphics graphics;
        private GraphicsPath path;
        private System.Drawing.Brush brush;
        private Font font;
        private float originX;
        private float originY;
        private float currentX;
        private float currentY;
        private float unitsPerEm;
        private float scale;

        /// <summary>
        /// Sets the brush, target and starting point, then draws each code point's glyph and
        /// advances the origin by its measured width divided by Scaling. A surrogate pair is read
        /// as one code point and its second unit skipped. Scale is points per font unit: 12 points
        /// with 2048 units per em gives about 0.00586.
        /// </summary>
        public void RenderText(Graphics graphics, string text, Font font, System.Drawing.Brush brush, double x, double y)
        {
            this.graphics = graphics;
            this.font = font;
            this.brush = brush;
            unitsPerEm = font.Typeface.Metrics.UnitsPerEm;
            scale = (float)(font.Size / unitsPerEm);
            originX = (float)x;
            originY = (float)y;

            for (int i = 0; i < text.Length; i++)
            {
                bool isSurrogatePair;
                int codePoint = UnicodeChar.Get(text, i, out isSurrogatePair);
                if (isSurrogatePair)
                {
                    i++;
                }

                var glyph = GlyphTable.Of(font.Typeface).GetGlyph(codePoint);
                ProcessGlyph(glyph);
                originX += (float)(font.MeasureStringWidth(char.ConvertFromUtf32(codePoint)) / font.Scaling);
            }
        }

        protected override void BeginGlyph()
        {
            path = new GraphicsPath();
        }

        protected override void FillGlyph()
        {
            // Simulated italic shears the outline, then shifts it back horizontally so the glyph's
            // origin point stays where it was before the shear.
            if ((font.Typeface.StyleSimulation & FontStyleSimulation.ItalicSimulation) != 0)
            {
                var matrix = new System.Drawing.Drawing2D.Matrix();
                matrix.Shear(-0.34202015f, 0f);
                var origin = new PointF[] { new PointF(originX, originY) };
                matrix.TransformPoints(origin);
                matrix.Translate(originX - origin[0].X, 0f);
                path.Transform(matrix);
            }

            graphics.FillPath(brush, path);

            // Simulated bold strokes the filled outline with a pen 2% of the font size, 0.24
            // points at 12 points.
            if ((font.Typeface.StyleSimulation & FontStyleSimulation.BoldSimulation) != 0)
            {
                graphics.DrawPath(new Pen(brush, (float)(font.Size * 0.02)), path);
            }
        }

        /// <summary>
        /// Only moves the current point; no line is added to the path.
        /// </summary>
        protected override void MoveTo(double x, double y)
        {
            x = TransformX(x);
            y = TransformY(y);
            currentX = (float)x;
            currentY = (float)y;
        }

        protected override void LineTo(double x, double y)
        {
            x = TransformX(x);
            y = TransformY(y);
            var start = new PointF(currentX, currentY);
            currentX = (float)x;
            currentY = (float)y;
            path.AddLine(start, new PointF(currentX, currentY));
        }

        /// <summary>
        /// Converts the quadratic curve to a cubic with control points two thirds of the way from
        /// each end point toward the quadratic control point.
        /// </summary>
        protected override void QuadraticTo(double x1, double y1, double x2, double y2)
        {
            x1 = TransformX(x1);
            y1 = TransformY(y1);
            x2 = TransformX(x2);
            y2 = TransformY(y2);

            float control1X = currentX + (float)(2f / 3f * (x1 - currentX));
            float control1Y = currentY + (float)(2f / 3f * (y1 - currentY));
            float control2X = (float)(x2 + 2f / 3f * (x1 - x2));
            float control2Y = (float)(y2 + 2f / 3f * (y1 - y2));

            var start = new PointF(currentX, currentY);
            currentX = (float)x2;
            currentY = (float)y2;
            path.AddBezier(start, new PointF(control1X, control1Y), new PointF(control2X, control2Y), new PointF(currentX, currentY));
        }

        protected override void CubicTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            x1 = TransformX(x1);
            y1 = TransformY(y1);
            x2 = TransformX(x2);
            y2 = TransformY(y2);
            x3 = TransformX(x3);
            y3 = TransformY(y3);

            var start = new PointF(currentX, currentY);
            currentX = (float)x3;
            currentY = (float)y3;
            path.AddBezier(start, new PointF((float)x1, (float)y1), new PointF((float)x2, (float)y2), new PointF(currentX, currentY));
        }

        protected override void ClosePath()
        {
            path.CloseFigure();
        }

        /// <summary>
        /// Maps a glyph x from font units to page points: origin plus units times scale.
        /// </summary>
        private double TransformX(double x)
        {
            return originX + x * scale;
        }

        /// <summary>
        /// Font outlines have y pointing up, so y is negated for the downward GDI+ axis; 700 units
        /// at scale 0.01 lands 7 points above originY.
        /// </summary>
        private double TransformY(double y)
        {
            return originY + -y * scale;
        }
    }
}
