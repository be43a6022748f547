using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Saving.FixedDocument;

/// <summary>
/// Progress of one save: the paragraphs written or drawn in the current pass.
/// </summary>
internal sealed class ExportContext
{
    private int paragraphsDone;

    public int GetParagraphsDone() => paragraphsDone;

    /// <summary>
    /// Starts the pass that writes the document.
    /// </summary>
    public void PrepareCompatibilityMode() => paragraphsDone = 0;

    /// <summary>
    /// Starts a pass that lays out or draws the pages.
    /// </summary>
    public void CheckHFTable() => paragraphsDone = 0;

    public void OnParagraphVisited(Paragraph paragraph) => paragraphsDone++;

    public void OnLaidOut(Paragraph paragraph) => paragraphsDone++;
}

/// <summary>
/// What a fixed-page save puts into the output besides the pages: outline entries from bookmarks
/// and from paragraphs with an outline level.
/// </summary>
internal sealed class ExportOptions
{
    private readonly PdfBookmarkCreation bookmarkCreation;

    public ExportOptions(SaveOptions saveOptions)
    {
        bookmarkCreation = (saveOptions as PdfSaveOptions)?.BookmarkCreation ?? PdfBookmarkCreation.None;
    }

    public bool IncludeBookmarks() => bookmarkCreation == PdfBookmarkCreation.FromDocumentBookmarks;

    public bool IncludeOutline() => bookmarkCreation == PdfBookmarkCreation.FromParagraphOutlines;
}

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// The pages rendered as images, in page order.
    /// </summary>
    public class SaveAsImageResult
    {
        private readonly List<PageImage> pageImages = new List<PageImage>();

        public ReadOnlyCollection<PageImage> PageImages => pageImages.AsReadOnly();

        internal void AddImage(PageImage pageImage) => pageImages.Add(pageImage);
    }

    /// <summary>
    /// One rendered page: its encoded image and where it stands in the document.
    /// </summary>
    public class PageImage
    {
        internal PageImage(int pageIndex, int relatedSectionPageIndex, Section relatedDocumentSection, byte[] data)
        {
            PageIndex = pageIndex;
            RelatedSectionPageIndex = relatedSectionPageIndex;
            RelatedDocumentSection = relatedDocumentSection;
            Data = data;
        }

        public int PageIndex { get; }

        public int RelatedSectionPageIndex { get; }

        public Section RelatedDocumentSection { get; }

        public byte[] Data { get; }
    }
}

/// <summary>
/// Stand-in for an SVG renderer: SVG pictures are drawn as an empty frame of their size.
/// </summary>
internal sealed class ImageDrawer
{
    private readonly IBuilder builder;
    private readonly double x, y, width, height;

    public ImageDrawer(IBuilder builder, byte[] svg, double x, double y, double width, double height)
    {
        this.builder = builder;
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public void Draw()
    {
        builder.DrawRectangle(null, Brushes.Black, 0.5, x, y, width, height);
    }
}

internal static partial class ImageInspector
{
    /// <summary>
    /// The image blurred with the radius given in pixels, as PNG.
    /// </summary>
    internal static byte[] ApplyBlur(byte[] data, double radius)
    {
        using (var image = SixLabors.ImageSharp.Image.Load(data))
        using (var stream = new System.IO.MemoryStream())
        {
            SixLabors.ImageSharp.Processing.ProcessingExtensions.Mutate(image, context => SixLabors.ImageSharp.Processing.GaussianBlurExtensions.GaussianBlur(context, (float)radius));
            SixLabors.ImageSharp.ImageExtensions.SaveAsPng(image, stream);
            return stream.ToArray();
        }
    }
}

namespace Cyledex.Toolkit.Compatibility
{
    /// <summary>
    /// Names reported by argument checks.
    /// </summary>
    internal static partial class Resources
    {
        internal const string ArgumentNull_RowRenderedCallback = "rowRenderedCallback";
    }
}
