/*
 * Walks a laid-out document and sends each element to the m_draw target, one output page per
 * laid-out page. Render builds the page layout, then passes each page's element list to
 * RenderElements, which picks a method by the element's runtime type; sections, paragraphs,
 * shapes, table segments and cells call back into RenderElements for their children.
 * m_currentSection and m_currentPara hold the enclosing section and paragraph only while their
 * children render. m_fieldStack and m_fieldStartPos track nested field results, so a width can be
 * measured at each paragraph or field boundary and handed to RenderFieldResult. Render has to run
 * first, because it is what creates the field stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using Cyledex.Pdf.Drawing;
using Cyledex.Pdf.Pdf;

internal sealed class DocumentRenderer
{
    #region Fields

    /// <summary>
    /// Set by RenderSection only while its children render; EndFieldMeasure reads it to get the
    /// second width it passes on.
    /// </summary>
    private db m_currentSection;
    /// <summary>
    /// Set by RenderParagraph only while its children render; field start and end elements pass it
    /// to the measure methods.
    /// </summary>
    private bh m_currentPara;
    /// <summary>
    /// Start position written by BeginFieldMeasure and subtracted in EndFieldMeasure; only one
    /// value is kept, so each begin overwrites the last one.
    /// </summary>
    private double m_fieldStartPos;
    private Document m_doc;
    private ey m_draw;
    private ev m_layout;
    /// <summary>
    /// Created in Render. Its adz() collection is pushed at a field start and popped at a field
    /// end, and a non-empty count is what turns on width measurement in paragraphs.
    /// </summary>
    private br m_fieldStack;

    #endregion

    /// <summary>
    /// Only stores its arguments; nothing is allocated or drawn until Render.
    /// </summary>
    public DocumentRenderer(Document doc, ey draw, ev layout)
    {
        m_doc = doc;
        m_draw = draw;
        m_layout = layout;
    }

    /// <summary>
    /// A null list does nothing. Type tests run in order, and that order matters: FieldEndElement
    /// derives from ElementBase, so it has to be tested before the ElementBase catch-all, or field
    /// ends would be silently skipped.
    /// </summary>
    public void RenderElements(IList<ChildItem> elements)
    {
        if (elements == null)
            return;

        for (int i = 0; i < elements.Count; i++)
        {
            ChildItem el = elements[i];

            if (el is db) RenderSection((db)el);
            else if (el is bh) RenderParagraph((bh)el);
            else if (el is ed) RenderText((ed)el);
            else if (el is FixedWidthElement) RenderTab((FixedWidthElement)el);
            else if (el is dn) RenderTextElement((dn)el);
            else if (el is dg) continue;
            else if (el is bs) RenderPicture((bs)el);
            else if (el is cb) RenderShape((cb)el);
            else if (el is bu)
            {
                // A field start with a null bze() never touches the stack. Otherwise any open
                // measurement is closed at this element, the bze() result is pushed, and a new
                // measurement starts here.
                FieldStart field = (FieldStart)((bu)el).axr();
                if (field.Field.bze() != null)
                {
                    // Nested example: outer start at 10 pushes A and starts at 10. An inner start
                    // at 40 closes A with a width of 30 before pushing B and restarting at 40. The
                    // inner end at 70 then reports 30 for B, pops it, and restarts at 70 for A.
                    if (m_fieldStack.adz().Count > 0) EndFieldMeasure(m_currentPara, (ElementBase)el);

                    m_fieldStack.adz().Push(field.Field.bze());
                    BeginFieldMeasure(m_currentPara, el);
                }
            }
            else if (el is FieldEndElement)
            {
                // Mirrors the start case. The open measurement is reported for the field on top of
                // the stack, the stack is popped, and if an enclosing field remains, measurement
                // resumes from this element.
                FieldEnd field = (FieldEnd)((FieldEndElement)el).axr();
                if (field.GetField().bze() != null)
                {
                    if (m_fieldStack.adz().Count > 0) EndFieldMeasure(m_currentPara, (ElementBase)el);

                    m_fieldStack.adz().Pop();
                    if (m_fieldStack.adz().Count > 0) BeginFieldMeasure(m_currentPara, el);
                }
            }
            else if (el is FormattedRun || el is ec || el is em || el is ElementBase) continue;
            else if (el is ba) RenderCheckBox((ba)el);
            else if (el is TableSegment) RenderTableSegment((TableSegment)el);
            else if (el is CellFragment) RenderCell((CellFragment)el);
            else throw new Exception(string.Format(StringTable.azt(-527946736), el.GetType().Name));
        }
    }

    /// <summary>
    /// With an element, measuring starts at its axz(). With null, which is the paragraph-start
    /// case, it starts at the axz() of the paragraph's first abd() child, so that list must not be
    /// empty.
    /// </summary>
    private void BeginFieldMeasure(bh paraBrick, ChildItem fieldEl)
    {
        if (fieldEl != null) m_fieldStartPos = fieldEl.axz();
        else m_fieldStartPos = paraBrick.abd()[0].axz();
    }

    /// <summary>
    /// The current width is the element's axz() minus the start. At a paragraph end it is instead
    /// the last child's axz() plus its ayd() minus the start: start 72, last child at 200 with
    /// ayd() 15 gives 143. The second width comes from m_currentSection.
    /// </summary>
    private void EndFieldMeasure(bh paraBrick, ElementBase fieldEl)
    {
        double tocEntryWidth;
        if (fieldEl != null) tocEntryWidth = fieldEl.axz() - m_fieldStartPos;
        else tocEntryWidth = paraBrick.abd()[paraBrick.abd().Count - 1].axz() + paraBrick.abd()[paraBrick.abd().Count - 1].ayd() - m_fieldStartPos;

        double origTocEntryWidth = m_currentSection.axt().qq(paraBrick.aat() - paraBrick.aav());
        RenderFieldResult(m_fieldStartPos, origTocEntryWidth, tocEntryWidth, paraBrick.ayf());
    }

    /// <summary>
    /// The background is passed to m_draw before the children, and column separators and borders
    /// after them.
    /// </summary>
    private void RenderSection(db sectionBrick)
    {
        if (sectionBrick.auy().Background != null) RenderSectionBackground(sectionBrick);

        // Valid only during the recursive call below; afterwards it is set to null rather than
        // restored.
        m_currentSection = sectionBrick;
        RenderElements(sectionBrick.aus().Cast<ChildItem>().ToArray());
        m_currentSection = null;

        if (sectionBrick.auw() != null) RenderColumnSeparators(sectionBrick);

        if (sectionBrick.auu() != null) RenderBorders(sectionBrick.auu());
    }

    /// <summary>
    /// The rectangle comes from the auu() frame when there is one, otherwise from the section's own
    /// axz/ayb/ayd/ayf values.
    /// </summary>
    private void RenderSectionBackground(db sectionBrick)
    {
        double brickX, brickY, brickWidth, brickHeight;

        if (sectionBrick.auu() != null)
        {
            brickX = sectionBrick.auu().axz();
            brickY = sectionBrick.auu().ayb();
            brickWidth = sectionBrick.auu().ayd();
            brickHeight = sectionBrick.auu().ayf();
        }
        else
        {
            brickX = sectionBrick.axz();
            brickY = sectionBrick.ayb();
            brickWidth = sectionBrick.ayd();
            brickHeight = sectionBrick.ayf();
        }

        m_draw.__n1adda42ed953e5b2347b0e26(sectionBrick.auy().Background, brickX, brickY, brickWidth, brickHeight);
    }

    /// <summary>
    /// Each auw() value is mapped through ayh() and gets a black strip 0.15 wide, shifted left by
    /// half its width so it is centred on that point: ayh() = 300 gives 299.925 to 300.075, over
    /// the section's full height.
    /// </summary>
    private void RenderColumnSeparators(db sectionBrick)
    {
        for (int i = 0; i < sectionBrick.auw().Length; i++)
        {
            double pos = sectionBrick.auw()[i];
            m_draw.__n1adda42ed953e5b2347b0e26((Brush)Colors.Black, sectionBrick.ayh(pos) - 0.075, sectionBrick.ayb(), 0.15, sectionBrick.ayf());
        }
    }

    /// <summary>
    /// If a field is open, measurement restarts at the first child and is closed at the paragraph
    /// end. A field spanning several paragraphs is therefore reported once per paragraph.
    /// </summary>
    private void RenderParagraph(bh paraBrick)
    {
        if (m_fieldStack.adz().Count > 0) BeginFieldMeasure(paraBrick, null);

        // Each abf() item's ate() value and bounds go to m_draw before any child element.
        foreach (cz cb in paraBrick.abf())
            m_draw.__n1adda42ed953e5b2347b0e26(cb.ate(), cb.axz(), cb.ayb(), cb.ayd(), cb.ayf());

        m_currentPara = paraBrick;
        RenderElements(paraBrick.abd());
        m_currentPara = null;

        if (m_fieldStack.adz().Count > 0) EndFieldMeasure(paraBrick, null);
    }

    /// <summary>
    /// The vertical argument is ayb() plus ayf() minus bew(): ayb 100, ayf 12 and bew 3 give 109.
    /// The horizontal argument adds bcb() to axz().
    /// </summary>
    private void RenderText(ed etb)
    {
        m_draw.__ne8b2dd0a26a1c829f23ebffd(etb.bbz(), etb.bes(), etb.bcf(), etb.axz() + etb.bcb(), etb.ayb() + etb.ayf() - etb.bew(), false);
    }

    /// <summary>
    /// One element can produce both outputs: first the leader and bfg() call when bfe() is true,
    /// then the ayz() text when it is non-empty.
    /// </summary>
    private void RenderTextElement(dn tb)
    {
        if (tb.bfe())
        {
            if (tb.bfi() != TabStopLeader.None) RenderTabLeader(tb, tb.azd());
            m_draw.__n4c2ab5d531743fb98335d9a4(tb.bfg(), tb.bes(), tb.azd(), tb.axz(), tb.ayb() + tb.ayf() - tb.bew(), true);
        }

        if (!string.IsNullOrEmpty(tb.ayz())) m_draw.__ne8b2dd0a26a1c829f23ebffd(tb.ayz(), tb.bes(), tb.azd(), tb.axz(), tb.ayb() + tb.ayf() - tb.bew(), false);
    }

    /// <summary>
    /// Only Dot, Hyphen and Underscore map to a character; any other value, None included, throws,
    /// so callers check for None first.
    /// </summary>
    private void RenderTabLeader(LayoutElementBase run, Brush foreground)
    {
        char leaderChar;
        switch (run.bfi())
        {
            case TabStopLeader.Dot:
                leaderChar = '.';
                break;
            case TabStopLeader.Hyphen:
                leaderChar = '-';
                break;
            case TabStopLeader.Underscore:
                leaderChar = '_';
                break;
            default:
                throw new Exception(string.Format(StringTable.azt(-527946548), run.bfi()));
        }

        // Count is floor((bfg() - 5) / charWidth): bfg 50 with charWidth 2.5 gives 18 characters,
        // starting 2.5 left of axz(). A count of zero or less emits nothing.
        double charWidth = FontMetrics.awb(new string(leaderChar, 1), run.bes());
        int charNum = (int)Math.Floor((run.bfg() - 5) / charWidth);
        if (charNum > 0) m_draw.__ne8b2dd0a26a1c829f23ebffd(new string(leaderChar, charNum), run.bes(), foreground, run.axz() - 2.5, run.ayb() + run.ayf() - run.bew(), true);
    }

    private void RenderTab(FixedWidthElement tab)
    {
        Brush foreground = tab.beq().Foreground;

        // The leader goes out before the tab's own string, and both use the beq() foreground.
        if (tab.bfi() != TabStopLeader.None) RenderTabLeader(tab, foreground);

        m_draw.__ne8b2dd0a26a1c829f23ebffd(StringTable.azt(-527954471), tab.bes(), foreground, tab.axz(), tab.ayb() + tab.ayf() - tab.bew(), false);
    }

    /// <summary>
    /// Order: the solid fill from drawShapeDefault, then the bitmap, then the outline from
    /// drawShapeAdditional. Decoding happens in EndInit, and a NotSupportedException there is
    /// rethrown with the original as its inner exception.
    /// </summary>
    private void RenderPicture(bs bs)
    {
        drawShapeDefault(bs);

        ImageData imageData = ((Picture)bs.axr()).ImageData;
        BitmapImage bitmapImage = new BitmapImage();
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(((Picture)bs.axr()).ImageData.cko());

        bitmapImage.BeginInit();
        bitmapImage.StreamSource = memoryStream;

        try
        {
            bitmapImage.EndInit();
        }
        catch (NotSupportedException ex)
        {
            throw new NotSupportedException(string.Format(StringTable.azt(-527946587), new object[0]), ex);
        }

        BitmapSource source = bitmapImage;
        // Crop values are percentages of the pixel size, and negative ones are set to zero on the
        // ImageData itself. A 1000 px width with CropLeft 10 and CropRight 20 gives x = 100 and
        // width = 1000 - 100 - 200 = 700.
        if (imageData.CropLeft != 0 || imageData.CropTop != 0 || imageData.CropRight != 0 || imageData.CropBottom != 0)
        {
            if (imageData.CropLeft < 0) imageData.CropLeft = 0;
            if (imageData.CropTop < 0) imageData.CropTop = 0;
            if (imageData.CropRight < 0) imageData.CropRight = 0;
            if (imageData.CropBottom < 0) imageData.CropBottom = 0;

            int croppedBitmapX = (int)((bitmapImage.PixelWidth) * imageData.CropLeft / 100);
            int croppedBitmapY = (int)((bitmapImage.PixelHeight) * imageData.CropTop / 100);
            int croppedBitmapWidth = bitmapImage.PixelWidth - croppedBitmapX - (int)(bitmapImage.PixelWidth * imageData.CropRight / 100);
            int croppedBitmapHeight = bitmapImage.PixelHeight - croppedBitmapY - (int)(bitmapImage.PixelHeight * imageData.CropBottom / 100);
            source = new CroppedBitmap(source, new Int32Rect(croppedBitmapX, croppedBitmapY, croppedBitmapWidth, croppedBitmapHeight));
        }

        Picture bShape = (Picture)bs.axr();

        // The outline width counts only when the property is set, the outline is non-null and its
        // cms() is true; otherwise it is 0.
        double outlineWidth = bShape.HasValue(ShapeBase.OutlineProperty) && bShape.Outline != null && bShape.Outline.cms() ? bShape.Outline.Width.Points : 0;

        double imgWidth = bShape.Width.Points;
        double imgHeight = bShape.Height.Points;
        // If the box is smaller than the shape in either direction, rows are cut from the top
        // using the height ratio only. ayf 50 against a height of 100 with no outline on 400 px
        // gives round(0.5 × 400) = 200 rows cut, keeping the bottom 200.
        if (bs.ayd() < imgWidth || bs.ayf() < imgHeight)
        {
            int croppedBitmapY = (int)Math.Round((1 - (bs.ayf() - outlineWidth) / (imgHeight - outlineWidth)) * source.PixelHeight);
            source = new CroppedBitmap(source, new Int32Rect(0, croppedBitmapY, source.PixelWidth, source.PixelHeight - croppedBitmapY));
        }

        // The bitmap is inset by the outline width on every side.
        m_draw.__n6bd642327fff6db1d942041e(source, bs.axz() + outlineWidth, bs.ayb() + outlineWidth, bs.ayd() - 2 * outlineWidth, bs.ayf() - 2 * outlineWidth);
        drawShapeAdditional(bs);
    }

    private void RenderShape(cb s)
    {
        Shape shape = (Shape)s.axr();
        // Both sets both flags.
        bool flipHorizontally = shape.FlipOrientation == FlipOrientation.Horizontal || shape.FlipOrientation == FlipOrientation.Both;
        bool flipVertically = shape.FlipOrientation == FlipOrientation.Vertical || shape.FlipOrientation == FlipOrientation.Both;
        Brush strokeBrush;
        double strokeWidth;
        // Without an outline property, a null brush and zero width are passed.
        if (shape.HasValue(ShapeBase.OutlineProperty))
        {
            strokeBrush = shape.Outline.Brush;
            strokeWidth = shape.Outline.Width.Points;
        }
        else
        {
            strokeBrush = null;
            strokeWidth = 0;
        }

        m_draw.__nff39cf23f17340521f262e9b(shape, shape.Fill, strokeBrush, strokeWidth, flipHorizontally, flipVertically, s.axz(), s.ayb(), s.ayd(), s.ayf());

        Shape ss = (Shape)s.axr();
        // This call and the one after the children form a pair around the shape's child elements
        // and must stay balanced. They use the shape's Width and Height, not the box size.
        m_draw.__ne3823043b712ffbf4163c4ec(s.axz(), s.ayb(), ss.Width.Points, ss.Height.Points);
        RenderElements(s.__n45386bc8c5dae30454487539());
        m_draw.__n72551de7af857d01d6dbbe21();
    }

    /// <summary>
    /// Only a SolidColorBrush fill is emitted, offset by the outline width and sized from the
    /// shape's Width and Height in points.
    /// </summary>
    private void drawShapeDefault(ChildItem bShape)
    {
        ShapeBase shape = (ShapeBase)bShape.axr();
        double outlineWidth = shape.Outline != null ? shape.Outline.Width.Points : 0;
        if (shape.Fill != null && shape.Fill is SolidColorBrush)
        {
            Color color = ((SolidColorBrush)shape.Fill).Color;
            m_draw.__n1adda42ed953e5b2347b0e26((Brush)color, bShape.axz() + outlineWidth, bShape.ayb() + outlineWidth, shape.Width.Points, shape.Height.Points);
        }
    }

    private void drawShapeAdditional(bs bs)
    {
        Picture pictureShape = (Picture)bs.axr();
        // Emitted only when clg() is positive and the outline brush is a SolidColorBrush.
        if (pictureShape.clg() > 0 && pictureShape.Outline != null && pictureShape.Outline.Brush != null && pictureShape.Outline.Brush is SolidColorBrush)
        {
            Color color = ((SolidColorBrush)pictureShape.Outline.Brush).Color;
            m_draw.__n181a5157d58f576011b51f85((Brush)color, bs.axz(), bs.ayb(), bs.ayd(), bs.ayf(), pictureShape.clg(), pictureShape.Outline.JointType);
        }
    }

    private void RenderFieldResult(double x, double origWidth, double currWidth, double height)
    {
        // Reports against the top of the stack; every caller of EndFieldMeasure checks that the
        // count is above zero first.
        FieldResult tab = m_fieldStack.adz().Peek();
        m_draw.__n5949ad182db06133cd3daa3c(tab, x, origWidth, currWidth, height);
    }

    /// <summary>
    /// Left and right borders sit outside the frame. Top and bottom are widened by both side widths
    /// so they also span the side borders: axz 100, ayd 200, left 2 and right 3 give a top strip
    /// from 98 with width 205.
    /// </summary>
    private void RenderBorders(SegmentFrame b)
    {
        double extraWidth = 0;
        if (b.ayo() != null)
        {
            Border left = b.ayo().Value;
            extraWidth = left.Width.Points;
            m_draw.__n1adda42ed953e5b2347b0e26((Brush)left.Color, b.axz() - left.Width.Points, b.ayb(), left.Width.Points, b.ayf());
        }

        double rightExtraWidth = 0;
        if (b.ays() != null)
        {
            Border right = b.ays().Value;
            rightExtraWidth = right.Width.Points;
            m_draw.__n1adda42ed953e5b2347b0e26((Brush)right.Color, b.axz() + b.ayd(), b.ayb(), right.Width.Points, b.ayf());
        }

        if (b.ayq() != null)
        {
            Border top = b.ayq().Value;
            m_draw.__n1adda42ed953e5b2347b0e26((Brush)top.Color, b.axz() - extraWidth, b.ayb() - top.Width.Points, b.ayd() + extraWidth + rightExtraWidth, top.Width.Points);
        }

        if (b.ayu() != null)
        {
            Border bottom = b.ayu().Value;
            m_draw.__n1adda42ed953e5b2347b0e26((Brush)bottom.Color, b.axz() - extraWidth, b.ayb() + b.ayf(), b.ayd() + extraWidth + rightExtraWidth, bottom.Width.Points);
        }
    }

    /// <summary>
    /// The square's side is ayd(), centred vertically in ayf(), and inset by half of the 0.75
    /// stroke. ayd 10 and ayf 14 give padding 2 and a 9.25 by 9.25 square.
    /// </summary>
    private void RenderCheckBox(ba box)
    {
        CheckBox checkBox = box.axr() as CheckBox;
        Brush foreground = box.beq().Foreground;
        double outlineThickness = 0.75;
        double z = box.ayd();
        double paddingY = (box.ayf() - z) / 2;
        double tlX = box.axz() + 0.5 * outlineThickness;
        double tlY = box.ayb() + 0.5 * outlineThickness + paddingY;
        double width = box.ayd() - outlineThickness;
        double height = box.ayf() - outlineThickness - 2 * paddingY;
        m_draw.__na4b9637766795faf8d54b07a(Brushes.White, foreground, outlineThickness, tlX, tlY, width, height);
        // An unchecked box stops here; a checked one adds two diagonals at 0.7 × 0.75 = 0.525
        // thickness.
        if (!checkBox.IsChecked) return;

        double p = 0.7 * outlineThickness;
        m_draw.__n64f290343471c3feeb999c07(foreground, p, tlX, tlY, tlX + width, tlY + height);
        m_draw.__n64f290343471c3feeb999c07(foreground, p, tlX + width, tlY, tlX, tlY + height);
    }

    private void RenderTableSegment(TableSegment tb)
    {
        // Child elements go first. Then either the yv() frame borders or, without a frame, each
        // yu() line in its za() color.
        RenderElements(tb.yt().Cast<ChildItem>().ToArray());
        if (tb.yv() != null)
            RenderBorders(tb.yv());
        else
        {
            foreach (BorderLine ouline in tb.yu())
            {
                Color c = ouline.za().Color;
                m_draw.__n1adda42ed953e5b2347b0e26((Brush)c, ouline.axz(), ouline.ayb(), ouline.ayd(), ouline.ayf());
            }
        }
    }

    private void RenderCell(CellFragment tableCell)
    {
        TableCell tableCellDoc = (TableCell)tableCell.axr();

        // Only a SolidColorBrush background is emitted.
        if (tableCell.bjt().Background != null)
        {
            SolidColorBrush background = tableCell.bjt().Background as SolidColorBrush;
            if (background != (SolidColorBrush)null) m_draw.__n1adda42ed953e5b2347b0e26((Brush)background.Color, tableCell.axz(), tableCell.ayb(), tableCell.ayd(), tableCell.ayf());
        }

        // bjo() is called for its effect before the children render; its result is not used.
        tableCell.bjo();

        // Balanced pair around the cell's children, using the cell's own bounds.
        m_draw.__ne3823043b712ffbf4163c4ec(tableCell.axz(), tableCell.ayb(), tableCell.ayd(), tableCell.ayf());
        if (tableCell != null) RenderElements(((IPositionedStory)tableCell).__n45386bc8c5dae30454487539());
        m_draw.__n72551de7af857d01d6dbbe21();

        if (tableCell.bjv() != null) RenderBorders(tableCell.bjv());
    }

    #region PageDocument creation

    /// <summary>
    /// A new field stack is made for each call. A page with no entry in bhn() is still started and
    /// ended, just with no elements.
    /// </summary>
    public void Render(Stream pdfStream)
    {
        ev pageLayout = new ak(m_doc, w.Document, m_layout).sh();

        m_draw.__nfaadf530148bf4382294b10c();
        m_fieldStack = new br();

        foreach (SectionPage page in pageLayout.bhk())
        {
            List<ChildItem> elements;
            if (!pageLayout.bhn().TryGetValue(page, out elements)) elements = null;

            m_draw.__nae662b2a1f3461c623289b12(page);

            if (elements != null) RenderElements(elements);

            m_draw.__n2d10f785f1c60e104daabfb7();
        }

        m_draw.__n19b377b2bf065c9ec4cedcbe();
    }

    internal PdfDocument CreatePdfDocument()
    {
        PdfDocument pdfDoc = new PdfDocument();
        // Creator is taken from the string table.
        pdfDoc.Info.Creator = StringTable.azt(-527946600);
        return pdfDoc;
    }

    internal PdfPage AddPdfPage(PdfDocument pdfDoc, LayoutNode docLayoutPage)
    {
        PdfPage pdfPage = pdfDoc.Pages.Add();
        // Size comes from qi() and qk(), converted through double to XUnit.
        pdfPage.Width = (XUnit)(double)docLayoutPage.qi();
        pdfPage.Height = (XUnit)(double)docLayoutPage.qk();

        return pdfPage;
    }

    #endregion
}
