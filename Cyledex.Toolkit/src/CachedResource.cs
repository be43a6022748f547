/*
 * Builds a page-content object that either starts with only two name entries or copies one page of
 * an external document so that page can be reused. The import constructor copies the page's
 * resources through the import table and sets a rectangle entry. For rotated pages it also sets a
 * compensating matrix, and it then takes over the page's merged content stream with its filter and
 * byte length. LoadResources lazily exposes the resources, and the IPageResourceProvider members
 * register fonts into them while refusing images and ICC colour spaces.
 */
#nullable enable
using System;
using Cyledex.Pdf.Drawing;
using Cyledex.Pdf.Pdf;
using Cyledex.Pdf.Pdf.Advanced;
using Cyledex.Toolkit.Fonts;

internal sealed class CachedResource : PageContentBase, IPageResourceProvider
{
    private PdfResources? _templateResources;
    private double _pageWidth = 72;
    private double _pageHeight = 72;

    internal CachedResource(ColorProfileHolder document)
        : base(document)
    {
        // Every constructor sets these two name entries before anything else, so even an empty
        // instance carries them.
        GetElements().SetName(ResourceStrings2.DecodeString(1197374040), ResourceStrings2.DecodeString(1197375060));
        GetElements().SetName(ResourceStrings2.DecodeString(1197374343), ResourceStrings2.DecodeString(1197375399));
    }

    internal CachedResource(ColorProfileHolder document, ObjectRef reference)
        : base(document)
    {
        GetElements().SetName(ResourceStrings2.DecodeString(1197374040), ResourceStrings2.DecodeString(1197375060));
        GetElements().SetName(ResourceStrings2.DecodeString(1197374343), ResourceStrings2.DecodeString(1197375399));
    }

    internal CachedResource(ColorProfileHolder document, ScopeCache importTable, ChildRef source)
        : base(document)
    {
        GetElements().SetName(ResourceStrings2.DecodeString(1197374040), ResourceStrings2.DecodeString(1197375060));
        GetElements().SetName(ResourceStrings2.DecodeString(1197374343), ResourceStrings2.DecodeString(1197375399));

        if (source.IsTemplate())
            return;

        PdfPages pages = importTable.GetExternalDocument().GetPages();
        // Page numbers are 1-based, which gives the range 1 to pages.Count and the index
        // GetPageNumber() - 1 below.
        if (source.GetPageNumber() < 1 || source.GetPageNumber() > pages.Count)
            ResourceStrings.PageNumberOutOfRange(source.GetPageNumber(), pages.Count, source.path);

        PdfPage page = pages[source.GetPageNumber() - 1];

        ContentItem item = page.GetElements()[ResourceStrings2.DecodeString(1197373805)];
        if (item != null)
        {
            DocumentPartNode resources;
            // The entry is either a ContentBox, whose GetValue yields the node to import, or a
            // ConfigStore used directly; any other type fails the cast.
            if (item is ContentBox)
                resources = ((ContentBox)item).GetValue();
            else
                resources = (ConfigStore)item;

            resources = DocumentPartNode.Import(importTable, document, resources);
            // An imported node without a reference is added to the document's object table, so the
            // entry below can store its reference.
            if (resources.GetReference() == null)
                document.objectTable.Add(resources);

            GetElements()[ResourceStrings2.DecodeString(1197373805)] = resources.GetReference();
        }

        PageRectangle mediaBox = page.GetElements().GetRectangle(ResourceStrings2.DecodeString(1197375411));
        int rotation = page.GetElements().GetInteger(ResourceStrings2.DecodeString(1197375363));
        if (rotation == 0)
        {
            GetElements()[ResourceStrings2.DecodeString(1197382488)] = mediaBox;
        }
        else
        {
            GetElements()[ResourceStrings2.DecodeString(1197382488)] = mediaBox;

            XMatrix matrix = default(XMatrix);
            double width = mediaBox.GetWidth();
            double height = mediaBox.GetHeight();
            // For a 612 by 792 rectangle with rotation 90, the matrix rotates by -90 around (306,
            // 396) and then translates by (792 - 612) / 2 = 90 on both axes. At 180 no shift is
            // applied, because a half turn about the centre maps the rectangle onto itself.
            matrix.RotateAt(-rotation, new XPoint(width / 2, height / 2));
            if (rotation != 180)
            {
                double offset = (height - width) / 2;
                if (height > width)
                    matrix.Translate(offset, offset);
                else
                    matrix.Translate(-offset, -offset);
            }

            GetElements().SetMatrix(ResourceStrings2.DecodeString(1197375389), matrix);
        }

        SectionDocument content = page.Contents.CreateSingleContent();
        // Compression is set on the content before its filter entry, stream and length are read,
        // so all three are taken after that setting.
        content.SetCompressed(true);

        ContentItem filter = content.GetElements()[ResourceStrings2.DecodeString(1197374275)];
        if (filter != null)
            GetElements()[ResourceStrings2.DecodeString(1197374275)] = filter.Clone();

        SetStream(content.GetStream());
        // The length entry is the byte count of the same stream passed to SetStream just above.
        GetElements().SetInteger(ResourceStrings2.DecodeString(1197373600), content.GetStream().GetBytes().Length);
    }

    internal double GetScaleX()
    {
        return _pageWidth;
    }

    internal void SetScaleX(double value)
    {
        _pageWidth = value;
    }

    internal double GetScaleY()
    {
        return _pageHeight;
    }

    internal void SetScaleY(double value)
    {
        _pageHeight = value;
    }

    public PdfResources LoadResources()
    {
        // The entry is fetched once with ValueCreation.Create and cached, so later calls and font
        // registrations share one resources object.
        if (this._templateResources == null)
            this._templateResources = (PdfResources)GetElements().GetValue(ResourceStrings2.DecodeString(1197373805), ValueCreation.Create);
        return this._templateResources;
    }

    PdfResources IPageResourceProvider.GetResources()
    {
        return this.LoadResources();
    }

    internal string RegisterFont(Font font, out DocumentPart pdfFont)
    {
        // The font object comes from the owning document's font table, and the returned string is
        // the name the resources give it when it is added.
        pdfFont = Owner.GetFontTable().GetFont(font);

        return LoadResources().AddFont(pdfFont);
    }

    string IPageResourceProvider.AddFont(Font font, out DocumentPart pdfFont)
    {
        return RegisterFont(font, out pdfFont);
    }

    string IPageResourceProvider.AddImage(ImageInfoHolder image)
    {
        throw new NotSupportedException();
    }

    string IPageResourceProvider.AddIccBasedColorSpace(ObjectRef colorSpace)
    {
        throw new NotSupportedException();
    }

    internal override MetaInfo Meta
    {
        get
        {
            return CachedResource.Metadata.GetMeta();
        }
    }

    public sealed class Metadata : PageContentBase.PageContentBaseMeta
    {
        private static MetaInfo? _meta;

        public Metadata()
        {
        }

        internal static MetaInfo GetMeta()
        {
            // The metadata is built on first use and then kept in a static field for every later
            // call.
            return _meta ?? (_meta = MetaFactory.CreateMeta(typeof(CachedResource.Metadata)));
        }
    }
}
